/*
 * Keeps a fixed table of perk definitions (number of levels, base price per level, bonus step per
 * level, edition flags) and two rows of per-player perk state, and answers the game's questions
 * about unlocks, levels, enabling, slots, bonuses and display text. The constructor fills the
 * table. init must then be called with the game object; it allocates the player rows and clears
 * them through reset, and most other methods read those rows or the game's mode flags.
 * getLevelBought and isEnabled apply overrides for chill mode, the demo, vanilla and online perk
 * settings on top of the stored rows, unless savingGame asks for the raw stored values.
 * getNextLevelCost, getPerkBonus and getPerkLevelText build on those two queries. Buying,
 * unlocking and enabling write the rows directly; a purchase can also raise achievements, and
 * disabling a weapon's enable perk also disables its two upgrades.
 */
namespace Beat_Hazard_XNA
{
    /// <summary>
    /// The table and the rows are indexed by the perk enum cast to int. The loops in reset,
    /// checkMaxOutAllPerks, incNumUnlocks and others visit every index below Eperk_NumTypes, so the
    /// constructor must create a perkInfo entry for each of those indices.
    /// </summary>
    public class CperkMgr
    {
        #region Fields

        /// <summary>
        /// Two rows, index 0 and index 1, each holding one entry per perk: unlocked, enabled and
        /// levelBought. In levelBought, -1 means nothing bought and numLevels-1 is the top level.
        /// The field stays null until init, so any method that reads it must be called after init.
        /// </summary>
        SplayerPerks[,] playerPerks;

        /// <summary>
        /// Fixed perk definitions shared by both players. They are written once in the constructor
        /// and only read afterwards.
        /// </summary>
        public SperkInfo[] perkInfo;
        /// <summary>
        /// Set by init. Supplies the mode flags (vanilla, ultra, chillMode, online, gameMode,
        /// onlinePerkMode), the localized strings and the achievement manager. isEnabled returns
        /// false while this is still null.
        /// </summary>
        Game1 game;
        /// <summary>
        /// Counter that only incNumUnlocks, decNumUnlocks and reset change. getNumUnlocks reports
        /// it.
        /// </summary>
        int numUnlocks;

        #endregion

        #region Public Methods

        /// <summary>
        /// Builds only the static definitions. The player rows and the game link come later, from
        /// init.
        /// </summary>
        public CperkMgr()
        {
            // Each block below fills one entry. numLevels is how many levels can be bought, and
            // cost[i] is the base price of level i, with index 0 being the first purchase. Every
            // slot from numLevels upward is 0; getNextLevelCost reads cost[numLevels] when a perk
            // is at its top level, so it gets that zero. getPerkBonus and getPerkLevelText
            // multiply levelStep by levelBought+1. ultraOnly makes isUnlocked and isEnabled report
            // false in vanilla games and keeps the perk out of incNumUnlocks outside ultra.
            // alwaysEnabled is only handed back by isAlwaysEnabled.
            perkInfo = new SperkInfo[(int)Enums.Eperk.Eperk_NumTypes];

            //// set default values for perkInfo 

            // Eperk_ExtraMultiplier
            perkInfo[(int)Enums.Eperk.Eperk_ExtraMultiplier] = new SperkInfo();
            // Five levels, so levelBought runs from -1 to 4.
            perkInfo[(int)Enums.Eperk.Eperk_ExtraMultiplier].numLevels = 5;
            // Prices stored here are base values. getNextLevelCost triples them, so the first
            // level of this perk costs 50 × 3 = 150.
            perkInfo[(int)Enums.Eperk.Eperk_ExtraMultiplier].cost[0] = 50;
            perkInfo[(int)Enums.Eperk.Eperk_ExtraMultiplier].cost[1] = 100 ;
            perkInfo[(int)Enums.Eperk.Eperk_ExtraMultiplier].cost[2] = 150 ;
            perkInfo[(int)Enums.Eperk.Eperk_ExtraMultiplier].cost[3] = 200 ;
            perkInfo[(int)Enums.Eperk.Eperk_ExtraMultiplier].cost[4] = 250;
            perkInfo[(int)Enums.Eperk.Eperk_ExtraMultiplier].cost[5] = 0;
            perkInfo[(int)Enums.Eperk.Eperk_ExtraMultiplier].cost[6] = 0;
            perkInfo[(int)Enums.Eperk.Eperk_ExtraMultiplier].cost[7] = 0;
            perkInfo[(int)Enums.Eperk.Eperk_ExtraMultiplier].cost[8] = 0;
            perkInfo[(int)Enums.Eperk.Eperk_ExtraMultiplier].cost[9] = 0;
            perkInfo[(int)Enums.Eperk.Eperk_ExtraMultiplier].ultraOnly = true;
            perkInfo[(int)Enums.Eperk.Eperk_ExtraMultiplier].alwaysEnabled = false;
            // A fractional step: getPerkBonus gives (level+1) × 0.04, so level 2 gives 0.12 and
            // the top level 4 gives 0.2.
            perkInfo[(int)Enums.Eperk.Eperk_ExtraMultiplier].levelStep = 0.04f;
            

            // Eperk_InsaneMode
            perkInfo[(int)Enums.Eperk.Eperk_InsaneMode] = new SperkInfo();
            // Two levels priced 500 and 2000, which become 1500 and 6000 after tripling.
            // canBeUnlocked allows SuicidalMode only once this perk is unlocked.
            perkInfo[(int)Enums.Eperk.Eperk_InsaneMode].numLevels = 2;
            perkInfo[(int)Enums.Eperk.Eperk_InsaneMode].cost[0] = 500 ;
            perkInfo[(int)Enums.Eperk.Eperk_InsaneMode].cost[1] = 2000 ;
            perkInfo[(int)Enums.Eperk.Eperk_InsaneMode].cost[2] = 0;
            perkInfo[(int)Enums.Eperk.Eperk_InsaneMode].cost[3] = 0;
            perkInfo[(int)Enums.Eperk.Eperk_InsaneMode].cost[4] = 0;
            perkInfo[(int)Enums.Eperk.Eperk_InsaneMode].cost[5] = 0;
            perkInfo[(int)Enums.Eperk.Eperk_InsaneMode].cost[6] = 0;
            perkInfo[(int)Enums.Eperk.Eperk_InsaneMode].cost[7] = 0;
            perkInfo[(int)Enums.Eperk.Eperk_InsaneMode].cost[8] = 0;
            perkInfo[(int)Enums.Eperk.Eperk_InsaneMode].cost[9] = 0;
            perkInfo[(int)Enums.Eperk.Eperk_InsaneMode].ultraOnly = true;
            perkInfo[(int)Enums.Eperk.Eperk_InsaneMode].alwaysEnabled = false;
            // With a step of 1 the bonus equals the number of levels owned: level 0 gives 1 and
            // level 1 gives 2.
            perkInfo[(int)Enums.Eperk.Eperk_InsaneMode].levelStep = 1;


            // Eperk_SuicidalMode
            perkInfo[(int)Enums.Eperk.Eperk_SuicidalMode] = new SperkInfo();
            // SuicidalMode is the only perk in this table that is not ultra-only yet has a
            // prerequisite, and that prerequisite (InsaneMode) is ultra-only. In a vanilla game
            // isUnlocked therefore reports InsaneMode as locked, and canBeUnlocked returns false
            // for this perk.
            perkInfo[(int)Enums.Eperk.Eperk_SuicidalMode].numLevels = 3;
            perkInfo[(int)Enums.Eperk.Eperk_SuicidalMode].cost[0] =  100;
            perkInfo[(int)Enums.Eperk.Eperk_SuicidalMode].cost[1] =  250;
            perkInfo[(int)Enums.Eperk.Eperk_SuicidalMode].cost[2] = 500;
            perkInfo[(int)Enums.Eperk.Eperk_SuicidalMode].cost[3] = 0;
            perkInfo[(int)Enums.Eperk.Eperk_SuicidalMode].cost[4] = 0;
            perkInfo[(int)Enums.Eperk.Eperk_SuicidalMode].cost[5] = 0;
            perkInfo[(int)Enums.Eperk.Eperk_SuicidalMode].cost[6] = 0;
            perkInfo[(int)Enums.Eperk.Eperk_SuicidalMode].cost[7] = 0;
            perkInfo[(int)Enums.Eperk.Eperk_SuicidalMode].cost[8] = 0;
            perkInfo[(int)Enums.Eperk.Eperk_SuicidalMode].cost[9] = 0;
            perkInfo[(int)Enums.Eperk.Eperk_SuicidalMode].ultraOnly = false;
            perkInfo[(int)Enums.Eperk.Eperk_SuicidalMode].alwaysEnabled = false;
            perkInfo[(int)Enums.Eperk.Eperk_SuicidalMode].levelStep = 1;



            // Eperk_ExtraDareDevil
            perkInfo[(int)Enums.Eperk.Eperk_ExtraDareDevil] = new SperkInfo();
            // The price rises steeply: the top level costs 1200 base, or 3600 after tripling.
            perkInfo[(int)Enums.Eperk.Eperk_ExtraDareDevil].numLevels = 5;
            perkInfo[(int)Enums.Eperk.Eperk_ExtraDareDevil].cost[0] =  20;
            perkInfo[(int)Enums.Eperk.Eperk_ExtraDareDevil].cost[1] =  80 ;
            perkInfo[(int)Enums.Eperk.Eperk_ExtraDareDevil].cost[2] =  150 ;
            perkInfo[(int)Enums.Eperk.Eperk_ExtraDareDevil].cost[3] =  350 ; 
            perkInfo[(int)Enums.Eperk.Eperk_ExtraDareDevil].cost[4] = 1200;
            perkInfo[(int)Enums.Eperk.Eperk_ExtraDareDevil].cost[5] = 0;
            perkInfo[(int)Enums.Eperk.Eperk_ExtraDareDevil].cost[6] = 0;
            perkInfo[(int)Enums.Eperk.Eperk_ExtraDareDevil].cost[7] = 0;
            perkInfo[(int)Enums.Eperk.Eperk_ExtraDareDevil].cost[8] = 0;
            perkInfo[(int)Enums.Eperk.Eperk_ExtraDareDevil].cost[9] = 0;
            perkInfo[(int)Enums.Eperk.Eperk_ExtraDareDevil].ultraOnly = false;
            perkInfo[(int)Enums.Eperk.Eperk_ExtraDareDevil].alwaysEnabled = false;
            // getPerkLevelText shows "+" followed by (level+1) × 3, so level 2 reads "+9".
            perkInfo[(int)Enums.Eperk.Eperk_ExtraDareDevil].levelStep = 3;


            // Eperk_ExtraSurvivor
            perkInfo[(int)Enums.Eperk.Eperk_ExtraSurvivor] = new SperkInfo();
            // Eight levels, so the top levelBought is 7. cost[8] holds the zero that
            // getNextLevelCost returns at that level.
            perkInfo[(int)Enums.Eperk.Eperk_ExtraSurvivor].numLevels = 8;
            perkInfo[(int)Enums.Eperk.Eperk_ExtraSurvivor].cost[0] = 20 ;
            perkInfo[(int)Enums.Eperk.Eperk_ExtraSurvivor].cost[1] = 30 ;
            perkInfo[(int)Enums.Eperk.Eperk_ExtraSurvivor].cost[2] =  40;
            perkInfo[(int)Enums.Eperk.Eperk_ExtraSurvivor].cost[3] = 100 ;
            perkInfo[(int)Enums.Eperk.Eperk_ExtraSurvivor].cost[4] = 200;
            perkInfo[(int)Enums.Eperk.Eperk_ExtraSurvivor].cost[5] = 300 ;
            perkInfo[(int)Enums.Eperk.Eperk_ExtraSurvivor].cost[6] = 400 ;
            perkInfo[(int)Enums.Eperk.Eperk_ExtraSurvivor].cost[7] = 500 ;
            perkInfo[(int)Enums.Eperk.Eperk_ExtraSurvivor].cost[8] = 0 ; 
            perkInfo[(int)Enums.Eperk.Eperk_ExtraSurvivor].cost[9] = 0;
            perkInfo[(int)Enums.Eperk.Eperk_ExtraSurvivor].ultraOnly = false;
            perkInfo[(int)Enums.Eperk.Eperk_ExtraSurvivor].alwaysEnabled = false;
            perkInfo[(int)Enums.Eperk.Eperk_ExtraSurvivor].levelStep = 1;


            // Eperk_ExtraLife
            perkInfo[(int)Enums.Eperk.Eperk_ExtraLife] = new SperkInfo();
            // Five levels. Its text in getPerkLevelText has no "+" prefix.
            perkInfo[(int)Enums.Eperk.Eperk_ExtraLife].numLevels = 5;
            perkInfo[(int)Enums.Eperk.Eperk_ExtraLife].cost[0] = 10 ;
            perkInfo[(int)Enums.Eperk.Eperk_ExtraLife].cost[1] = 20 ;
            perkInfo[(int)Enums.Eperk.Eperk_ExtraLife].cost[2] =  30 ;
            perkInfo[(int)Enums.Eperk.Eperk_ExtraLife].cost[3] =  130 ;
            perkInfo[(int)Enums.Eperk.Eperk_ExtraLife].cost[4] = 300;
            perkInfo[(int)Enums.Eperk.Eperk_ExtraLife].cost[5] = 0;
            perkInfo[(int)Enums.Eperk.Eperk_ExtraLife].cost[6] = 0;
            perkInfo[(int)Enums.Eperk.Eperk_ExtraLife].cost[7] = 0;
            perkInfo[(int)Enums.Eperk.Eperk_ExtraLife].cost[8] = 0;
            perkInfo[(int)Enums.Eperk.Eperk_ExtraLife].cost[9] = 0;
            perkInfo[(int)Enums.Eperk.Eperk_ExtraLife].ultraOnly = false;
            perkInfo[(int)Enums.Eperk.Eperk_ExtraLife].alwaysEnabled = false;
            // A step of 3 per level: level 0 gives 3 and level 4 gives 15.
            perkInfo[(int)Enums.Eperk.Eperk_ExtraLife].levelStep = 3;



            // Eperk_ExtraSuperBomb
            perkInfo[(int)Enums.Eperk.Eperk_ExtraSuperBomb] = new SperkInfo();
            // Seven levels, ultra-only. cost[7] is the zero slot read at the top level, 6.
            perkInfo[(int)Enums.Eperk.Eperk_ExtraSuperBomb].numLevels = 7;
            perkInfo[(int)Enums.Eperk.Eperk_ExtraSuperBomb].cost[0] = 5 ;
            perkInfo[(int)Enums.Eperk.Eperk_ExtraSuperBomb].cost[1] = 50 ;
            perkInfo[(int)Enums.Eperk.Eperk_ExtraSuperBomb].cost[2] =  75 ;
            perkInfo[(int)Enums.Eperk.Eperk_ExtraSuperBomb].cost[3] =  100 ;
            perkInfo[(int)Enums.Eperk.Eperk_ExtraSuperBomb].cost[4] =  150;
            perkInfo[(int)Enums.Eperk.Eperk_ExtraSuperBomb].cost[5] = 200 ;
            perkInfo[(int)Enums.Eperk.Eperk_ExtraSuperBomb].cost[6] = 250 ;
            perkInfo[(int)Enums.Eperk.Eperk_ExtraSuperBomb].cost[7] = 0 ;
            perkInfo[(int)Enums.Eperk.Eperk_ExtraSuperBomb].cost[8] = 0;
            perkInfo[(int)Enums.Eperk.Eperk_ExtraSuperBomb].cost[9] = 0;
            perkInfo[(int)Enums.Eperk.Eperk_ExtraSuperBomb].ultraOnly = true;
            perkInfo[(int)Enums.Eperk.Eperk_ExtraSuperBomb].alwaysEnabled = false;
            perkInfo[(int)Enums.Eperk.Eperk_ExtraSuperBomb].levelStep = 1;



            // Eperk_PerkSlot
            perkInfo[(int)Enums.Eperk.Eperk_PerkSlot] = new SperkInfo();
            // getNumSlots adds levelBought+1 of this perk to a base of 5 in ultra games that are
            // not vanilla. With five levels that gives at most 10 slots.
            perkInfo[(int)Enums.Eperk.Eperk_PerkSlot].numLevels = 5;
            perkInfo[(int)Enums.Eperk.Eperk_PerkSlot].cost[0] =  75;
            perkInfo[(int)Enums.Eperk.Eperk_PerkSlot].cost[1] =  100;
            perkInfo[(int)Enums.Eperk.Eperk_PerkSlot].cost[2] =  150;
            perkInfo[(int)Enums.Eperk.Eperk_PerkSlot].cost[3] =  200;
            perkInfo[(int)Enums.Eperk.Eperk_PerkSlot].cost[4] = 250;
            perkInfo[(int)Enums.Eperk.Eperk_PerkSlot].cost[5] = 0;
            perkInfo[(int)Enums.Eperk.Eperk_PerkSlot].cost[6] = 0;
            perkInfo[(int)Enums.Eperk.Eperk_PerkSlot].cost[7] = 0;
            perkInfo[(int)Enums.Eperk.Eperk_PerkSlot].cost[8] = 0;
            perkInfo[(int)Enums.Eperk.Eperk_PerkSlot].cost[9] = 0;
            perkInfo[(int)Enums.Eperk.Eperk_PerkSlot].ultraOnly = true;
            // This flag is only reported through isAlwaysEnabled; nothing in this class reads it.
            perkInfo[(int)Enums.Eperk.Eperk_PerkSlot].alwaysEnabled = true;
            perkInfo[(int)Enums.Eperk.Eperk_PerkSlot].levelStep = 1;


            // Eperk_GoodieBag
            perkInfo[(int)Enums.Eperk.Eperk_GoodieBag] = new SperkInfo();
            // Five levels, ultra-only. The demo's preset mode and the online preset mode both
            // force this perk enabled at its top level.
            perkInfo[(int)Enums.Eperk.Eperk_GoodieBag].numLevels = 5;
            perkInfo[(int)Enums.Eperk.Eperk_GoodieBag].cost[0] = 50 ;
            perkInfo[(int)Enums.Eperk.Eperk_GoodieBag].cost[1] = 100 ;
            perkInfo[(int)Enums.Eperk.Eperk_GoodieBag].cost[2] =  150 ;
            perkInfo[(int)Enums.Eperk.Eperk_GoodieBag].cost[3] =  200 ;
            perkInfo[(int)Enums.Eperk.Eperk_GoodieBag].cost[4] = 250;
            perkInfo[(int)Enums.Eperk.Eperk_GoodieBag].cost[5] = 0;
            perkInfo[(int)Enums.Eperk.Eperk_GoodieBag].cost[6] = 0;
            perkInfo[(int)Enums.Eperk.Eperk_GoodieBag].cost[7] = 0;
            perkInfo[(int)Enums.Eperk.Eperk_GoodieBag].cost[8] = 0;
            perkInfo[(int)Enums.Eperk.Eperk_GoodieBag].cost[9] = 0;
            perkInfo[(int)Enums.Eperk.Eperk_GoodieBag].ultraOnly = true;
            perkInfo[(int)Enums.Eperk.Eperk_GoodieBag].alwaysEnabled = false;
            // getPerkBonus gives (level+1) × 0.08, so level 2 gives 0.24.
            perkInfo[(int)Enums.Eperk.Eperk_GoodieBag].levelStep = 0.08f;


            // Eperk_StartWithNumVol
            perkInfo[(int)Enums.Eperk.Eperk_StartWithNumVol] = new SperkInfo();
            // A step of 2, so the top level 4 gives 5 × 2 = 10, shown as "+10".
            perkInfo[(int)Enums.Eperk.Eperk_StartWithNumVol].numLevels = 5;
            perkInfo[(int)Enums.Eperk.Eperk_StartWithNumVol].cost[0] = 5 ;
            perkInfo[(int)Enums.Eperk.Eperk_StartWithNumVol].cost[1] =  10;
            perkInfo[(int)Enums.Eperk.Eperk_StartWithNumVol].cost[2] =  15 ;
            perkInfo[(int)Enums.Eperk.Eperk_StartWithNumVol].cost[3] =  35 ;
            perkInfo[(int)Enums.Eperk.Eperk_StartWithNumVol].cost[4] = 180;
            perkInfo[(int)Enums.Eperk.Eperk_StartWithNumVol].cost[5] = 0;
            perkInfo[(int)Enums.Eperk.Eperk_StartWithNumVol].cost[6] = 0;
            perkInfo[(int)Enums.Eperk.Eperk_StartWithNumVol].cost[7] = 0;
            perkInfo[(int)Enums.Eperk.Eperk_StartWithNumVol].cost[8] = 0;
            perkInfo[(int)Enums.Eperk.Eperk_StartWithNumVol].cost[9] = 0;
            perkInfo[(int)Enums.Eperk.Eperk_StartWithNumVol].ultraOnly = false;
            perkInfo[(int)Enums.Eperk.Eperk_StartWithNumVol].alwaysEnabled = false;
            perkInfo[(int)Enums.Eperk.Eperk_StartWithNumVol].levelStep = 2;


            // Eperk_StartWithNumPow
            perkInfo[(int)Enums.Eperk.Eperk_StartWithNumPow] = new SperkInfo();
            // The cheapest first level in the table (5 base, 15 after tripling). The top level
            // costs 500 base.
            perkInfo[(int)Enums.Eperk.Eperk_StartWithNumPow].numLevels = 5;
            perkInfo[(int)Enums.Eperk.Eperk_StartWithNumPow].cost[0] =  5;
            perkInfo[(int)Enums.Eperk.Eperk_StartWithNumPow].cost[1] = 25 ;
            perkInfo[(int)Enums.Eperk.Eperk_StartWithNumPow].cost[2] =  50 ;
            perkInfo[(int)Enums.Eperk.Eperk_StartWithNumPow].cost[3] =  100 ;
            perkInfo[(int)Enums.Eperk.Eperk_StartWithNumPow].cost[4] =  500;
            perkInfo[(int)Enums.Eperk.Eperk_StartWithNumPow].cost[5] = 0;
            perkInfo[(int)Enums.Eperk.Eperk_StartWithNumPow].cost[6] = 0;
            perkInfo[(int)Enums.Eperk.Eperk_StartWithNumPow].cost[7] = 0;
            perkInfo[(int)Enums.Eperk.Eperk_StartWithNumPow].cost[8] = 0;
            perkInfo[(int)Enums.Eperk.Eperk_StartWithNumPow].cost[9] = 0;
            perkInfo[(int)Enums.Eperk.Eperk_StartWithNumPow].ultraOnly = false;
            perkInfo[(int)Enums.Eperk.Eperk_StartWithNumPow].alwaysEnabled = false;
            perkInfo[(int)Enums.Eperk.Eperk_StartWithNumPow].levelStep = 1;


            // Eperk_MicroMissiles_Enable
            perkInfo[(int)Enums.Eperk.Eperk_MicroMissiles_Enable] = new SperkInfo();
            // A single-level switch. Its levelStep of 0 keeps getPerkBonus at 0 at any level.
            // Single-level perks are skipped by both achievement checks. Its unlock is the
            // prerequisite for ExtraMicroMissile and IncreaseMicroMissilePower, and disabling it
            // also disables both of them.
            perkInfo[(int)Enums.Eperk.Eperk_MicroMissiles_Enable].numLevels = 1;
            perkInfo[(int)Enums.Eperk.Eperk_MicroMissiles_Enable].cost[0] =  50;
            perkInfo[(int)Enums.Eperk.Eperk_MicroMissiles_Enable].cost[1] =  0;
            perkInfo[(int)Enums.Eperk.Eperk_MicroMissiles_Enable].cost[2] =  0;
            perkInfo[(int)Enums.Eperk.Eperk_MicroMissiles_Enable].cost[3] =  0;
            perkInfo[(int)Enums.Eperk.Eperk_MicroMissiles_Enable].cost[4] =  0;
            perkInfo[(int)Enums.Eperk.Eperk_MicroMissiles_Enable].cost[5] = 0;
            perkInfo[(int)Enums.Eperk.Eperk_MicroMissiles_Enable].cost[6] = 0;
            perkInfo[(int)Enums.Eperk.Eperk_MicroMissiles_Enable].cost[7] = 0;
            perkInfo[(int)Enums.Eperk.Eperk_MicroMissiles_Enable].cost[8] = 0;
            perkInfo[(int)Enums.Eperk.Eperk_MicroMissiles_Enable].cost[9] = 0;
            perkInfo[(int)Enums.Eperk.Eperk_MicroMissiles_Enable].ultraOnly = true;
            perkInfo[(int)Enums.Eperk.Eperk_MicroMissiles_Enable].alwaysEnabled = false;
            perkInfo[(int)Enums.Eperk.Eperk_MicroMissiles_Enable].levelStep = 0;


            // Eperk_ExtraMicroMissile
            perkInfo[(int)Enums.Eperk.Eperk_ExtraMicroMissile] = new SperkInfo();
            // Nine levels, the most in the table. This entry uses every cost slot, and cost[9] is
            // the zero read at the top level, 8.
            perkInfo[(int)Enums.Eperk.Eperk_ExtraMicroMissile].numLevels = 9;
            perkInfo[(int)Enums.Eperk.Eperk_ExtraMicroMissile].cost[0] = 10 ;
            perkInfo[(int)Enums.Eperk.Eperk_ExtraMicroMissile].cost[1] = 20 ;
            perkInfo[(int)Enums.Eperk.Eperk_ExtraMicroMissile].cost[2] =  50 ;
            perkInfo[(int)Enums.Eperk.Eperk_ExtraMicroMissile].cost[3] = 100 ;
            perkInfo[(int)Enums.Eperk.Eperk_ExtraMicroMissile].cost[4] =  125;
            perkInfo[(int)Enums.Eperk.Eperk_ExtraMicroMissile].cost[5] =  150 ;
            perkInfo[(int)Enums.Eperk.Eperk_ExtraMicroMissile].cost[6] =  175 ;
            perkInfo[(int)Enums.Eperk.Eperk_ExtraMicroMissile].cost[7] =  200 ;
            perkInfo[(int)Enums.Eperk.Eperk_ExtraMicroMissile].cost[8] =  300 ; 
            perkInfo[(int)Enums.Eperk.Eperk_ExtraMicroMissile].cost[9] = 0;
            perkInfo[(int)Enums.Eperk.Eperk_ExtraMicroMissile].ultraOnly = true;
            perkInfo[(int)Enums.Eperk.Eperk_ExtraMicroMissile].alwaysEnabled = false;
            perkInfo[(int)Enums.Eperk.Eperk_ExtraMicroMissile].levelStep = 1;


            // Eperk_IncreaseMicroMissilePower
            perkInfo[(int)Enums.Eperk.Eperk_IncreaseMicroMissilePower] = new SperkInfo();
            // Shown with the fractional bonusFlt: level 1 gives 2 × 0.1 = 0.2, displayed as
            // "+0.2".
            perkInfo[(int)Enums.Eperk.Eperk_IncreaseMicroMissilePower].numLevels = 5;
            perkInfo[(int)Enums.Eperk.Eperk_IncreaseMicroMissilePower].cost[0] = 10 ;
            perkInfo[(int)Enums.Eperk.Eperk_IncreaseMicroMissilePower].cost[1] = 50 ;
            perkInfo[(int)Enums.Eperk.Eperk_IncreaseMicroMissilePower].cost[2] =  150 ;
            perkInfo[(int)Enums.Eperk.Eperk_IncreaseMicroMissilePower].cost[3] =  500 ;
            perkInfo[(int)Enums.Eperk.Eperk_IncreaseMicroMissilePower].cost[4] = 1000;
            perkInfo[(int)Enums.Eperk.Eperk_IncreaseMicroMissilePower].cost[5] = 0;
            perkInfo[(int)Enums.Eperk.Eperk_IncreaseMicroMissilePower].cost[6] = 0;
            perkInfo[(int)Enums.Eperk.Eperk_IncreaseMicroMissilePower].cost[7] = 0;
            perkInfo[(int)Enums.Eperk.Eperk_IncreaseMicroMissilePower].cost[8] = 0; 
            perkInfo[(int)Enums.Eperk.Eperk_IncreaseMicroMissilePower].cost[9] = 0;
            perkInfo[(int)Enums.Eperk.Eperk_IncreaseMicroMissilePower].ultraOnly = true;
            perkInfo[(int)Enums.Eperk.Eperk_IncreaseMicroMissilePower].alwaysEnabled = false;
            perkInfo[(int)Enums.Eperk.Eperk_IncreaseMicroMissilePower].levelStep = 0.1f;


            // Eperk_ReflectShield_Enable
            perkInfo[(int)Enums.Eperk.Eperk_ReflectShield_Enable] = new SperkInfo();
            // Same shape as MicroMissiles_Enable: one level, a step of 0, and the prerequisite for
            // its two upgrades.
            perkInfo[(int)Enums.Eperk.Eperk_ReflectShield_Enable].numLevels = 1;
            perkInfo[(int)Enums.Eperk.Eperk_ReflectShield_Enable].cost[0] = 50 ;
            perkInfo[(int)Enums.Eperk.Eperk_ReflectShield_Enable].cost[1] =  0 ;
            perkInfo[(int)Enums.Eperk.Eperk_ReflectShield_Enable].cost[2] =  0;
            perkInfo[(int)Enums.Eperk.Eperk_ReflectShield_Enable].cost[3] =  0 ;
            perkInfo[(int)Enums.Eperk.Eperk_ReflectShield_Enable].cost[4] = 0;
            perkInfo[(int)Enums.Eperk.Eperk_ReflectShield_Enable].cost[5] = 0;
            perkInfo[(int)Enums.Eperk.Eperk_ReflectShield_Enable].cost[6] = 0;
            perkInfo[(int)Enums.Eperk.Eperk_ReflectShield_Enable].cost[7] = 0;
            perkInfo[(int)Enums.Eperk.Eperk_ReflectShield_Enable].cost[8] = 0;
            perkInfo[(int)Enums.Eperk.Eperk_ReflectShield_Enable].cost[9] = 0;
            perkInfo[(int)Enums.Eperk.Eperk_ReflectShield_Enable].ultraOnly = true;
            perkInfo[(int)Enums.Eperk.Eperk_ReflectShield_Enable].alwaysEnabled = false;
            perkInfo[(int)Enums.Eperk.Eperk_ReflectShield_Enable].levelStep = 0;


            // Eperk_ExtraReflectShield
            perkInfo[(int)Enums.Eperk.Eperk_ExtraReflectShield] = new SperkInfo();
            // Same nine-level price curve as ExtraMicroMissile. It requires ReflectShield_Enable
            // to be unlocked before it can be unlocked, and enabled before it can be enabled.
            perkInfo[(int)Enums.Eperk.Eperk_ExtraReflectShield].numLevels = 9;
            perkInfo[(int)Enums.Eperk.Eperk_ExtraReflectShield].cost[0] = 10 ;
            perkInfo[(int)Enums.Eperk.Eperk_ExtraReflectShield].cost[1] =  20;
            perkInfo[(int)Enums.Eperk.Eperk_ExtraReflectShield].cost[2] =  50 ;
            perkInfo[(int)Enums.Eperk.Eperk_ExtraReflectShield].cost[3] =  100 ;
            perkInfo[(int)Enums.Eperk.Eperk_ExtraReflectShield].cost[4] =  125 ;
            perkInfo[(int)Enums.Eperk.Eperk_ExtraReflectShield].cost[5] =  150;
            perkInfo[(int)Enums.Eperk.Eperk_ExtraReflectShield].cost[6] = 175;
            perkInfo[(int)Enums.Eperk.Eperk_ExtraReflectShield].cost[7] = 200;
            perkInfo[(int)Enums.Eperk.Eperk_ExtraReflectShield].cost[8] = 300; 
            perkInfo[(int)Enums.Eperk.Eperk_ExtraReflectShield].cost[9] = 0;
            perkInfo[(int)Enums.Eperk.Eperk_ExtraReflectShield].ultraOnly = true;
            perkInfo[(int)Enums.Eperk.Eperk_ExtraReflectShield].alwaysEnabled = false;
            perkInfo[(int)Enums.Eperk.Eperk_ExtraReflectShield].levelStep = 1;


            // Eperk_IncreaseReflectShieldPower
            perkInfo[(int)Enums.Eperk.Eperk_IncreaseReflectShieldPower] = new SperkInfo();
            // Five levels with the same price curve as the other Increase…Power perks.
            perkInfo[(int)Enums.Eperk.Eperk_IncreaseReflectShieldPower].numLevels = 5;
            perkInfo[(int)Enums.Eperk.Eperk_IncreaseReflectShieldPower].cost[0] = 10 ;
            perkInfo[(int)Enums.Eperk.Eperk_IncreaseReflectShieldPower].cost[1] = 50 ;
            perkInfo[(int)Enums.Eperk.Eperk_IncreaseReflectShieldPower].cost[2] =  150 ;
            perkInfo[(int)Enums.Eperk.Eperk_IncreaseReflectShieldPower].cost[3] =  500 ;
            perkInfo[(int)Enums.Eperk.Eperk_IncreaseReflectShieldPower].cost[4] = 1000;
            perkInfo[(int)Enums.Eperk.Eperk_IncreaseReflectShieldPower].cost[5] = 0;
            perkInfo[(int)Enums.Eperk.Eperk_IncreaseReflectShieldPower].cost[6] = 0;
            perkInfo[(int)Enums.Eperk.Eperk_IncreaseReflectShieldPower].cost[7] = 0;
            perkInfo[(int)Enums.Eperk.Eperk_IncreaseReflectShieldPower].cost[8] = 0; 
            perkInfo[(int)Enums.Eperk.Eperk_IncreaseReflectShieldPower].cost[9] = 0;
            perkInfo[(int)Enums.Eperk.Eperk_IncreaseReflectShieldPower].ultraOnly = true;
            perkInfo[(int)Enums.Eperk.Eperk_IncreaseReflectShieldPower].alwaysEnabled = false;
            // A step of 0.2, so the top level 4 gives 5 × 0.2 = 1.0.
            perkInfo[(int)Enums.Eperk.Eperk_IncreaseReflectShieldPower].levelStep = 0.2f;



            // Eperk_UltraBeam_Enable
            perkInfo[(int)Enums.Eperk.Eperk_UltraBeam_Enable] = new SperkInfo();
            // The third enable perk. Disabling it also disables ExtraUltraBeam and
            // IncreaseUltraBeamPower.
            perkInfo[(int)Enums.Eperk.Eperk_UltraBeam_Enable].numLevels = 1;
            perkInfo[(int)Enums.Eperk.Eperk_UltraBeam_Enable].cost[0] = 50;
            perkInfo[(int)Enums.Eperk.Eperk_UltraBeam_Enable].cost[1] = 0;
            perkInfo[(int)Enums.Eperk.Eperk_UltraBeam_Enable].cost[2] = 0;
            perkInfo[(int)Enums.Eperk.Eperk_UltraBeam_Enable].cost[3] = 0 ;
            perkInfo[(int)Enums.Eperk.Eperk_UltraBeam_Enable].cost[4] = 0;
            perkInfo[(int)Enums.Eperk.Eperk_UltraBeam_Enable].cost[5] = 0;
            perkInfo[(int)Enums.Eperk.Eperk_UltraBeam_Enable].cost[6] = 0;
            perkInfo[(int)Enums.Eperk.Eperk_UltraBeam_Enable].cost[7] = 0;
            perkInfo[(int)Enums.Eperk.Eperk_UltraBeam_Enable].cost[8] = 0;
            perkInfo[(int)Enums.Eperk.Eperk_UltraBeam_Enable].cost[9] = 0;
            perkInfo[(int)Enums.Eperk.Eperk_UltraBeam_Enable].ultraOnly = true;
            perkInfo[(int)Enums.Eperk.Eperk_UltraBeam_Enable].alwaysEnabled = false;
            perkInfo[(int)Enums.Eperk.Eperk_UltraBeam_Enable].levelStep = 0;



            // Eperk_ExtraUltraBeam
            perkInfo[(int)Enums.Eperk.Eperk_ExtraUltraBeam] = new SperkInfo();
            // Nine levels, gated on UltraBeam_Enable.
            perkInfo[(int)Enums.Eperk.Eperk_ExtraUltraBeam].numLevels = 9;
            perkInfo[(int)Enums.Eperk.Eperk_ExtraUltraBeam].cost[0] = 10 ;
            perkInfo[(int)Enums.Eperk.Eperk_ExtraUltraBeam].cost[1] =  20 ;
            perkInfo[(int)Enums.Eperk.Eperk_ExtraUltraBeam].cost[2] =  50 ;
            perkInfo[(int)Enums.Eperk.Eperk_ExtraUltraBeam].cost[3] =  100 ;
            perkInfo[(int)Enums.Eperk.Eperk_ExtraUltraBeam].cost[4] =  125 ;
            perkInfo[(int)Enums.Eperk.Eperk_ExtraUltraBeam].cost[5] =  150 ;
            perkInfo[(int)Enums.Eperk.Eperk_ExtraUltraBeam].cost[6] =  175 ;
            perkInfo[(int)Enums.Eperk.Eperk_ExtraUltraBeam].cost[7] =  200 ;
            perkInfo[(int)Enums.Eperk.Eperk_ExtraUltraBeam].cost[8] =  300;
            perkInfo[(int)Enums.Eperk.Eperk_ExtraUltraBeam].cost[9] =  0;
            perkInfo[(int)Enums.Eperk.Eperk_ExtraUltraBeam].ultraOnly = true;
            perkInfo[(int)Enums.Eperk.Eperk_ExtraUltraBeam].alwaysEnabled = false;
            perkInfo[(int)Enums.Eperk.Eperk_ExtraUltraBeam].levelStep = 1;


            // Eperk_IncreaseUltraBeamPower
            perkInfo[(int)Enums.Eperk.Eperk_IncreaseUltraBeamPower] = new SperkInfo();
            // A step of 0.2 like the reflect-shield power perk. It requires UltraBeam_Enable to be
            // unlocked and enabled.
            perkInfo[(int)Enums.Eperk.Eperk_IncreaseUltraBeamPower].numLevels = 5;
            perkInfo[(int)Enums.Eperk.Eperk_IncreaseUltraBeamPower].cost[0] = 10 ;
            perkInfo[(int)Enums.Eperk.Eperk_IncreaseUltraBeamPower].cost[1] = 50 ;
            perkInfo[(int)Enums.Eperk.Eperk_IncreaseUltraBeamPower].cost[2] =  150 ;
            perkInfo[(int)Enums.Eperk.Eperk_IncreaseUltraBeamPower].cost[3] =  500 ;
            perkInfo[(int)Enums.Eperk.Eperk_IncreaseUltraBeamPower].cost[4] = 1000;
            perkInfo[(int)Enums.Eperk.Eperk_IncreaseUltraBeamPower].cost[5] = 0;
            perkInfo[(int)Enums.Eperk.Eperk_IncreaseUltraBeamPower].cost[6] = 0;
            perkInfo[(int)Enums.Eperk.Eperk_IncreaseUltraBeamPower].cost[7] = 0;
            perkInfo[(int)Enums.Eperk.Eperk_IncreaseUltraBeamPower].cost[8] = 0; 
            perkInfo[(int)Enums.Eperk.Eperk_IncreaseUltraBeamPower].cost[9] = 0;
            perkInfo[(int)Enums.Eperk.Eperk_IncreaseUltraBeamPower].ultraOnly = true;
            perkInfo[(int)Enums.Eperk.Eperk_IncreaseUltraBeamPower].alwaysEnabled = false;
            perkInfo[(int)Enums.Eperk.Eperk_IncreaseUltraBeamPower].levelStep = 0.2f;


            // Eperk_MultiplierRain
            perkInfo[(int)Enums.Eperk.Eperk_MultiplierRain] = new SperkInfo();
            // One level, available outside ultra, and flagged alwaysEnabled. Its levelStep of 0
            // keeps getPerkBonus at 0 even when it is enabled.
            perkInfo[(int)Enums.Eperk.Eperk_MultiplierRain].numLevels = 1;
            perkInfo[(int)Enums.Eperk.Eperk_MultiplierRain].cost[0] =  100;
            perkInfo[(int)Enums.Eperk.Eperk_MultiplierRain].cost[1] =  0;
            perkInfo[(int)Enums.Eperk.Eperk_MultiplierRain].cost[2] =  0;
            perkInfo[(int)Enums.Eperk.Eperk_MultiplierRain].cost[3] =  0;
            perkInfo[(int)Enums.Eperk.Eperk_MultiplierRain].cost[4] =  0;
            perkInfo[(int)Enums.Eperk.Eperk_MultiplierRain].cost[5] = 0;
            perkInfo[(int)Enums.Eperk.Eperk_MultiplierRain].cost[6] = 0;
            perkInfo[(int)Enums.Eperk.Eperk_MultiplierRain].cost[7] = 0;
            perkInfo[(int)Enums.Eperk.Eperk_MultiplierRain].cost[8] = 0; 
            perkInfo[(int)Enums.Eperk.Eperk_MultiplierRain].cost[9] = 0;
            perkInfo[(int)Enums.Eperk.Eperk_MultiplierRain].ultraOnly = false;
            perkInfo[(int)Enums.Eperk.Eperk_MultiplierRain].alwaysEnabled = true;
            perkInfo[(int)Enums.Eperk.Eperk_MultiplierRain].levelStep = 0;


            // Eperk_MoreScore
            perkInfo[(int)Enums.Eperk.Eperk_MoreScore] = new SperkInfo();
            // Same flags as MultiplierRain but a higher base price, 200 (600 after tripling).
            perkInfo[(int)Enums.Eperk.Eperk_MoreScore].numLevels = 1;
            perkInfo[(int)Enums.Eperk.Eperk_MoreScore].cost[0] =  200;
            perkInfo[(int)Enums.Eperk.Eperk_MoreScore].cost[1] =  0;
            perkInfo[(int)Enums.Eperk.Eperk_MoreScore].cost[2] =  0;
            perkInfo[(int)Enums.Eperk.Eperk_MoreScore].cost[3] =  0;
            perkInfo[(int)Enums.Eperk.Eperk_MoreScore].cost[4] =  0;
            perkInfo[(int)Enums.Eperk.Eperk_MoreScore].cost[5] = 0;
            perkInfo[(int)Enums.Eperk.Eperk_MoreScore].cost[6] = 0;
            perkInfo[(int)Enums.Eperk.Eperk_MoreScore].cost[7] = 0;
            perkInfo[(int)Enums.Eperk.Eperk_MoreScore].cost[8] = 0; 
            perkInfo[(int)Enums.Eperk.Eperk_MoreScore].cost[9] = 0;
            perkInfo[(int)Enums.Eperk.Eperk_MoreScore].ultraOnly = false;
            perkInfo[(int)Enums.Eperk.Eperk_MoreScore].alwaysEnabled = true;
            perkInfo[(int)Enums.Eperk.Eperk_MoreScore].levelStep = 0;


            // Eperk_MoreMultipliers
            perkInfo[(int)Enums.Eperk.Eperk_MoreMultipliers] = new SperkInfo();
            // Five levels, not ultra-only. getPerkLevelText shows the bonus × 100 as a percentage,
            // so level 0 reads "+100 percent".
            perkInfo[(int)Enums.Eperk.Eperk_MoreMultipliers].numLevels = 5;
            perkInfo[(int)Enums.Eperk.Eperk_MoreMultipliers].cost[0] =  5;
            perkInfo[(int)Enums.Eperk.Eperk_MoreMultipliers].cost[1] =  25;
            perkInfo[(int)Enums.Eperk.Eperk_MoreMultipliers].cost[2] =  50;
            perkInfo[(int)Enums.Eperk.Eperk_MoreMultipliers].cost[3] =  100;
            perkInfo[(int)Enums.Eperk.Eperk_MoreMultipliers].cost[4] =  500;
            perkInfo[(int)Enums.Eperk.Eperk_MoreMultipliers].cost[5] = 0;
            perkInfo[(int)Enums.Eperk.Eperk_MoreMultipliers].cost[6] = 0;
            perkInfo[(int)Enums.Eperk.Eperk_MoreMultipliers].cost[7] = 0;
            perkInfo[(int)Enums.Eperk.Eperk_MoreMultipliers].cost[8] = 0; 
            perkInfo[(int)Enums.Eperk.Eperk_MoreMultipliers].cost[9] = 0;
            perkInfo[(int)Enums.Eperk.Eperk_MoreMultipliers].ultraOnly = false;
            perkInfo[(int)Enums.Eperk.Eperk_MoreMultipliers].alwaysEnabled = false;
            perkInfo[(int)Enums.Eperk.Eperk_MoreMultipliers].levelStep = 1;

        }

        /// <summary>
        /// Must run after construction and before any method that touches player state. Calling it
        /// again throws away every stored unlock, enable and level.
        /// </summary>
        public void init(Game1 gamePtr)
        {
            // The rows are created here and not in the constructor, so reset and every row read
            // would fail before init.
            playerPerks = new SplayerPerks[2, (int)Enums.Eperk.Eperk_NumTypes];
            game = gamePtr;
            reset();
        }

        /// <summary>
        /// Puts both players back to nothing unlocked, nothing enabled and nothing bought, and
        /// zeroes numUnlocks. Every entry is replaced with a new SplayerPerks.
        /// </summary>
        public void reset()
        {
            for (int i = 0; i < (int)Enums.Eperk.Eperk_NumTypes; i++)
            {
                playerPerks[0, i] = new SplayerPerks();
                playerPerks[0, i].unlocked = false;
                playerPerks[0, i].enabled = false;
                // -1 is the value for "nothing bought". getNextLevelCost turns it into a lookup of
                // cost[0], and getPerkLevelText turns it into the Desc2 text.
                playerPerks[0, i].levelBought = -1;

                playerPerks[1, i] = new SplayerPerks();
                playerPerks[1, i].unlocked = false;
                playerPerks[1, i].enabled = false;
                playerPerks[1, i].levelBought = -1;
            }

            numUnlocks = 0;
        }

        /// <summary>
        /// Returns the price of the next purchase, tripled. The level comes from the mode-aware
        /// getLevelBought, so chill mode, the demo and online overrides change which level is
        /// priced. Example: ExtraLife with levelBought 1 reads cost[2] = 30 and returns 90; with -1
        /// it reads cost[0] = 10 and returns 30.
        /// </summary>
        public int getNextLevelCost(int playerIDx, Enums.Eperk p)
        {
            int ret;
            int level = getLevelBought(playerIDx, p);
            int numLevels = getNumLevels(p);

            // A perk at its top level, numLevels-1, goes to the else branch and reads
            // cost[numLevels]. The constructor sets that slot to 0 for every perk, so the price
            // comes out as 0.
            if (level == numLevels)
                return 0;
            else
                ret = perkInfo[(int)p].cost[level + 1];

            // Applied after the lookup, so the table holds one third of the price the player is
            // charged.
            ret *= 3; // makes stuff cost three times as much

            return ret;
        }

        public int getNumLevels(Enums.Eperk p)
        {
            return perkInfo[(int)p].numLevels;
        }

        /// <summary>
        /// This is the raw per-level unit. Callers multiply it by levelBought+1.
        /// </summary>
        public float getLevelStep(Enums.Eperk p)
        {
            return perkInfo[(int)p].levelStep;
        }

        /// <summary>
        /// Vanilla games and non-ultra games always get 5 slots. Otherwise the result is 5 plus the
        /// number of PerkSlot levels this player owns, read straight from the row so no mode
        /// override applies: levelBought -1 gives 5, level 2 gives 8, and level 4 gives 10.
        /// </summary>
        public int getNumSlots(int playerIDx)
        {
            if ( game.vanilla || !game.ultra )
                return 5;

            return 5 + (playerPerks[playerIDx, (int)Enums.Eperk.Eperk_PerkSlot].levelBought + 1);
        }

        /// <summary>
        /// In vanilla games ultra-only perks report locked whatever the row says. With savingGame
        /// set, that check is skipped and the stored flag itself is returned.
        /// </summary>
        public bool isUnlocked(int playerIdx, Enums.Eperk p, bool savingGame = false)
        {
            if( !savingGame && game.vanilla == true && isUltraOnly(p) == true ) // always lock ultra perks regardless of save data
                return false;

            return playerPerks[playerIdx, (int)p].unlocked;
        }

        /// <summary>
        /// Checks prerequisites only; it does not check whether p itself is already unlocked. Base
        /// perks return true. Each upgrade returns true only when its enable perk is unlocked, and
        /// SuicidalMode needs InsaneMode. Any value outside the listed cases, such as
        /// Eperk_NumTypes, returns false.
        /// </summary>
        public bool canBeUnlocked(int playerIdx, Enums.Eperk p )
        {
            bool ret;

            switch (p)
            {
                case Enums.Eperk.Eperk_ExtraMultiplier:
                    ret = true;
                    break;
                case Enums.Eperk.Eperk_ExtraDareDevil:
                    ret = true;
                    break;
                case Enums.Eperk.Eperk_ExtraSurvivor:
                    ret = true;
                    break;
                case Enums.Eperk.Eperk_ExtraLife:
                    ret = true;
                    break;
                case Enums.Eperk.Eperk_ExtraSuperBomb:
                    ret = true;
                    break;
                case Enums.Eperk.Eperk_PerkSlot:
                    ret = true;
                    break;
                case Enums.Eperk.Eperk_GoodieBag:
                    ret = true;
                    break;
                case Enums.Eperk.Eperk_StartWithNumVol:
                    ret = true;
                    break;
                case Enums.Eperk.Eperk_StartWithNumPow:
                    ret = true;
                    break;
                case Enums.Eperk.Eperk_MicroMissiles_Enable:
                    ret = true;
                    break;
                case Enums.Eperk.Eperk_MoreMultipliers:
                    ret = true;
                    break;
                case Enums.Eperk.Eperk_MoreScore:
                    ret = true;
                    break;
                case Enums.Eperk.Eperk_MultiplierRain:
                    ret = true;
                    break;
                case Enums.Eperk.Eperk_ExtraMicroMissile:
                    // This goes through isUnlocked, so in a vanilla game the ultra-only enable
                    // perk counts as locked and this upgrade cannot be unlocked.
                    ret = isUnlocked(playerIdx, Enums.Eperk.Eperk_MicroMissiles_Enable) ? true : false;
                    break;
                case Enums.Eperk.Eperk_IncreaseMicroMissilePower:
                    ret = isUnlocked(playerIdx, Enums.Eperk.Eperk_MicroMissiles_Enable) ? true : false;
                    break;
                case Enums.Eperk.Eperk_ReflectShield_Enable:
                    ret = true;
                    break;
                case Enums.Eperk.Eperk_ExtraReflectShield:
                    ret = isUnlocked(playerIdx, Enums.Eperk.Eperk_ReflectShield_Enable) ? true : false;
                    break;
                case Enums.Eperk.Eperk_IncreaseReflectShieldPower:
                    ret = isUnlocked(playerIdx, Enums.Eperk.Eperk_ReflectShield_Enable) ? true : false;
                    break;
                case Enums.Eperk.Eperk_UltraBeam_Enable:
                    ret = true;
                    break;
                case Enums.Eperk.Eperk_ExtraUltraBeam:
                    ret = isUnlocked(playerIdx, Enums.Eperk.Eperk_UltraBeam_Enable) ? true : false;
                    break;
                case Enums.Eperk.Eperk_IncreaseUltraBeamPower:
                    ret = isUnlocked(playerIdx, Enums.Eperk.Eperk_UltraBeam_Enable) ? true : false;
                    break;
                case Enums.Eperk.Eperk_InsaneMode:
                    ret = true;
                    break;
                case Enums.Eperk.Eperk_SuicidalMode:
                    // This prerequisite uses the same mode-aware isUnlocked, so it also fails in
                    // vanilla games.
                    ret = isUnlocked(playerIdx, Enums.Eperk.Eperk_InsaneMode) ? true : false;
                    break;
                default:
                    ret = false;
                    break;
            }

            return ret;
        }
        

        /// <summary>
        /// Writes the flag directly, with no prerequisite or edition check. Passing val as false
        /// locks the perk again.
        /// </summary>
        public void unlock(int playerIdx, Enums.Eperk p, bool val)
        {
            playerPerks[playerIdx,(int)p].unlocked = val;
        }

        /// <summary>
        /// Works out the level that counts, checking in this order: savingGame returns the stored
        /// value; chill mode during play or intro; the demo with preset perks; online perk settings
        /// during play or intro; and otherwise row 0. The first rule that applies wins, so where a
        /// new rule is placed decides what it overrides.
        /// </summary>
        public int getLevelBought(int playerIDx, Enums.Eperk p, bool savingGame = false)
        {
            if (savingGame)
                return playerPerks[playerIDx, (int)p].levelBought;

            if (game.chillMode)
            {
                // During play or intro, chill mode gives every perk its top level, except
                // ultra-only perks outside ultra, which get 0.
                if (game.gameMode == Enums.EgameMode.EgameMode_Playing || game.gameMode == Enums.EgameMode.EgameMode_Intro)
                {
                    if (game.ultra == false && isUltraOnly(p) == true)
                        return 0;

                    // Example: ExtraSurvivor has 8 levels, so this returns 7.
                    return perkInfo[(int)p].numLevels - 1;
                }
            }

            // This is checked before gameMode. In the demo with preset perks, the four listed
            // perks are at their top level and every other perk reads -1 (nothing bought),
            // whatever the game mode.
            if (game.ultraDemoVersion && game.onlinePerkMode == Enums.EperkMode.EperkMode_Preset) // custom perks action
            {
                switch (p)
                {
                    case Enums.Eperk.Eperk_MicroMissiles_Enable:
                    case Enums.Eperk.Eperk_ReflectShield_Enable:
                    case Enums.Eperk.Eperk_UltraBeam_Enable:
                    case Enums.Eperk.Eperk_GoodieBag:
                        {
                            return perkInfo[(int)p].numLevels - 1; 
                        }
                    default:
                        return -1;
                }

            }

            // The online branches below only apply while gameMode is Playing or Intro.
            if (game.gameMode == Enums.EgameMode.EgameMode_Playing || game.gameMode == Enums.EgameMode.EgameMode_Intro) // fixes getNumRocketsHeld in fallin...
            {
                if (game.online) // custom perks action
                {
                    if (game.onlinePerkMode == Enums.EperkMode.EperkMode_Off)
                    {
                        // Returns level 0, not -1. isEnabled returns false in this mode, which
                        // keeps getPerkBonus at 0.
                        return 0;
                    }
                    else if (game.onlinePerkMode == Enums.EperkMode.EperkMode_On) // perks must be unlocked and levelled up
                    {
                        // Perks are on: each player's own purchases are used, picked by playerIDx.
                        return playerPerks[playerIDx, (int)p].levelBought;
                    }
                    else if (game.onlinePerkMode == Enums.EperkMode.EperkMode_Preset)
                    {
                        // The preset gives these ten perks their top level for every player, and
                        // every other perk level 0.
                        switch (p)
                        {
                            case Enums.Eperk.Eperk_MicroMissiles_Enable:
                            case Enums.Eperk.Eperk_ReflectShield_Enable:
                            case Enums.Eperk.Eperk_UltraBeam_Enable:
                            case Enums.Eperk.Eperk_GoodieBag:
                            case Enums.Eperk.Eperk_ExtraMultiplier:
                            case Enums.Eperk.Eperk_ExtraDareDevil:
                            case Enums.Eperk.Eperk_ExtraSurvivor:
                            case Enums.Eperk.Eperk_StartWithNumPow:
                            case Enums.Eperk.Eperk_StartWithNumVol:
                            case Enums.Eperk.Eperk_MultiplierRain:
                                {
                                    return perkInfo[(int)p].numLevels - 1; 
                                }
                            default:
                                return 0;
                        }
                    }
                    else
                    {
                        // Any other perk mode reads the player's own row.
                        return playerPerks[playerIDx, (int)p].levelBought;
                    }
                }
                else // playerIDx = 0 can only be used in non-online games
                {
                    // Offline play always reads row 0, so a playerIDx of 1 here still gets player
                    // 0's purchases.
                    return playerPerks[0, (int)p].levelBought;
                }
                
            }
            else
            {
                // Outside play and intro, row 0 is used whatever playerIDx is passed.
                return playerPerks[0, (int)p].levelBought; 
            }
        }

        /// <summary>
        /// Raw write with no range check. -1 means nothing bought.
        /// </summary>
        public void setLevelBought(int playerIdx, Enums.Eperk p, int level)
        {
            playerPerks[playerIdx, (int)p].levelBought = level;
        }

        /// <summary>
        /// Moves the stored level up by one. No price is charged in this method.
        /// </summary>
        public void buyNextLevel(int playerIdx, Enums.Eperk p)
        {
            playerPerks[playerIdx, (int)p].levelBought++;

            // Single-level perks never trigger the max-out achievement. For the others it fires on
            // reaching numLevels-1, for example reaching level 4 of a five-level perk.
            if( perkInfo[(int)p].numLevels > 1 && playerPerks[playerIdx, (int)p].levelBought == (perkInfo[(int)p].numLevels-1) )
                game.achievementMgr.setMaxOutAPerk();

            // Runs after every purchase, so the all-perks achievement fires on the purchase that
            // maxes the last multi-level perk.
            checkMaxOutAllPerks(playerIdx);
        }

        /// <summary>
        /// Raw table flag. isUnlocked, isEnabled, getLevelBought and incNumUnlocks combine it with
        /// the game's vanilla and ultra flags.
        /// </summary>
        public bool isUltraOnly(Enums.Eperk p)
        {
            return perkInfo[(int)p].ultraOnly;
        }

        /// <summary>
        /// Returns the table flag only. No method in this class acts on it.
        /// </summary>
        public bool isAlwaysEnabled( Enums.Eperk p )
        {
            return perkInfo[(int)p].alwaysEnabled; 
        }

        /// <summary>
        /// Scans every perk on the given row. Single-level perks are skipped, and any multi-level
        /// perk below its top level blocks the achievement. It reads stored levels directly rather
        /// than the mode-aware getLevelBought, and it counts ultra-only perks whatever the edition.
        /// </summary>
        public void checkMaxOutAllPerks( int playerIdx )
        {
            int i;
            bool maxOut = true;

            for (i = 0; i < (int)Enums.Eperk.Eperk_NumTypes; i++)
            {
                if (perkInfo[i].numLevels > 1 && playerPerks[playerIdx, i].levelBought < (perkInfo[i].numLevels - 1))
                    maxOut = false;
            }


            if (maxOut)
            {
                game.achievementMgr.setMaxOutAllPerks();

            }
        }

        /// <summary>
        /// Sets the stored flag. Disabling one of the three enable perks also disables its Extra
        /// and Increase upgrades, so no upgrade stays enabled without its base. Enabling does not
        /// cascade. The recursion goes only one level deep, because the upgrades are not enable
        /// perks.
        /// </summary>
        public void enablePerk(int playerIdx, Enums.Eperk p, bool val)
        {
            playerPerks[playerIdx, (int)p].enabled = val;

            if (val == false)
            {
                if (p == Enums.Eperk.Eperk_MicroMissiles_Enable)
                {
                    enablePerk(playerIdx, Enums.Eperk.Eperk_ExtraMicroMissile, false);
                    enablePerk(playerIdx, Enums.Eperk.Eperk_IncreaseMicroMissilePower, false);
                }

                if (p == Enums.Eperk.Eperk_ReflectShield_Enable)
                {
                    enablePerk(playerIdx, Enums.Eperk.Eperk_ExtraReflectShield, false);
                    enablePerk(playerIdx, Enums.Eperk.Eperk_IncreaseReflectShieldPower, false);
                }

                if (p == Enums.Eperk.Eperk_UltraBeam_Enable)
                {
                    enablePerk(playerIdx, Enums.Eperk.Eperk_ExtraUltraBeam, false);
                    enablePerk(playerIdx, Enums.Eperk.Eperk_IncreaseUltraBeamPower, false);
                }
            }
        }

        /// <summary>
        /// Uses the same override order as getLevelBought, with three differences. A null game
        /// returns false. Vanilla games force ultra-only perks off. ignoreSetting skips the online
        /// perk-mode branch and falls through to row 0, as offline play does.
        /// </summary>
        public bool isEnabled(int playerIdx, Enums.Eperk p, bool ignoreSetting = false, bool savingGame = false)
        {
            if (game == null)
                return false;

            // savingGame returns the stored flag before any mode rule, so the saved state is not
            // altered by the current session.
            if (savingGame)
                return playerPerks[playerIdx, (int)p].enabled;


            // During play or intro, chill mode switches every perk on, except ultra-only perks
            // outside ultra. It makes its own ultra test and comes before the vanilla check below.
            if (game.chillMode)
            {
                if (game.gameMode == Enums.EgameMode.EgameMode_Playing || game.gameMode == Enums.EgameMode.EgameMode_Intro)
                {
                    if (game.ultra == false && isUltraOnly(p) == true)
                        return false;

                    return true;
                }
            }

            // Placed after chill mode, so a chill-mode session during play or intro never reaches
            // this check.
            if (game.vanilla == true && isUltraOnly(p) == true)
                return false;

            // In the demo with preset perks, only these six perks count as on, in every game mode.
            if (game.ultraDemoVersion && game.onlinePerkMode == Enums.EperkMode.EperkMode_Preset) // custom perks action
            {
                switch (p)
                {
                    case Enums.Eperk.Eperk_MicroMissiles_Enable:
                    case Enums.Eperk.Eperk_ReflectShield_Enable:
                    case Enums.Eperk.Eperk_UltraBeam_Enable:
                    case Enums.Eperk.Eperk_GoodieBag:
                    case Enums.Eperk.Eperk_StartWithNumPow:
                    case Enums.Eperk.Eperk_StartWithNumVol:
                        {
                            return true; 
                        }
                    default:
                        return false;
                }

            }

            if (game.gameMode == Enums.EgameMode.EgameMode_Playing || game.gameMode == Enums.EgameMode.EgameMode_Intro) // fixes getNumRocketsHeld in fallin...
            {
                // Online games honour the host's perk setting unless ignoreSetting is set.
                if (game.online && !ignoreSetting) // custom perks action
                {
                    if (game.onlinePerkMode == Enums.EperkMode.EperkMode_Off)
                    {
                        return false;
                    }
                    else if (game.onlinePerkMode == Enums.EperkMode.EperkMode_On) // perks must be unlocked and levelled up
                    {
                        return playerPerks[playerIdx, (int)p].enabled;
                    }
                    else if (game.onlinePerkMode == Enums.EperkMode.EperkMode_Preset)
                    {
                        // Matches getLevelBought's preset list, so these ten perks are on and at
                        // their top level.
                        switch (p)
                        {
                            case Enums.Eperk.Eperk_MicroMissiles_Enable:
                            case Enums.Eperk.Eperk_ReflectShield_Enable:
                            case Enums.Eperk.Eperk_UltraBeam_Enable:
                            case Enums.Eperk.Eperk_GoodieBag:
                            case Enums.Eperk.Eperk_ExtraMultiplier:
                            case Enums.Eperk.Eperk_ExtraDareDevil:
                            case Enums.Eperk.Eperk_ExtraSurvivor:
                            case Enums.Eperk.Eperk_StartWithNumPow:
                            case Enums.Eperk.Eperk_StartWithNumVol:
                            case Enums.Eperk.Eperk_MultiplierRain:
                                {
                                    return true; 
                                }
                            default:
                                return false;
                        }
                    }
                    else
                    {
                        return playerPerks[playerIdx, (int)p].enabled;
                    }
                }
                else // playerIDx = 0 can only be used in non-online games
                {
                    // Offline play, or online play with ignoreSetting, reads row 0 whatever
                    // playerIdx is passed.
                    return playerPerks[0, (int)p].enabled;
                }
                
            }
            else
            {
                // Outside play and intro, row 0 is used.
                return playerPerks[0, (int)p].enabled; 
            }
        }

        /// <summary>
        /// Each upgrade needs its enable perk enabled, checked through the mode-aware isEnabled.
        /// Every other perk, the enable perks included, returns true. Unlock state and free slots
        /// are not checked here.
        /// </summary>
        public bool canBeEnabled(int playerIdx, Enums.Eperk p) // used to grey out perks in perk selection screen
        {
            if (p == Enums.Eperk.Eperk_IncreaseMicroMissilePower && !isEnabled(playerIdx, Enums.Eperk.Eperk_MicroMissiles_Enable))
                return false;

            if (p == Enums.Eperk.Eperk_ExtraMicroMissile && !isEnabled(playerIdx, Enums.Eperk.Eperk_MicroMissiles_Enable))
                return false;

            if (p == Enums.Eperk.Eperk_IncreaseReflectShieldPower && !isEnabled(playerIdx, Enums.Eperk.Eperk_ReflectShield_Enable))
                return false;

            if (p == Enums.Eperk.Eperk_ExtraReflectShield && !isEnabled(playerIdx, Enums.Eperk.Eperk_ReflectShield_Enable))
                return false;

            if (p == Enums.Eperk.Eperk_IncreaseUltraBeamPower && !isEnabled(playerIdx, Enums.Eperk.Eperk_UltraBeam_Enable))
                return false;

            if (p == Enums.Eperk.Eperk_ExtraUltraBeam && !isEnabled(playerIdx, Enums.Eperk.Eperk_UltraBeam_Enable))
                return false;


            return true;
        }

        /// <summary>
        /// Returns (levelBought+1) × levelStep when the perk is enabled, and 0 otherwise. Examples:
        /// ExtraMultiplier at level 2 gives 3 × 0.04 = 0.12; IncreaseReflectShieldPower at level 4
        /// gives 5 × 0.2 = 1.0; an enabled perk with levelBought -1 gives 0.
        /// </summary>
        public float getPerkBonus(int playerIdx, Enums.Eperk p)
        {
            if( isEnabled(playerIdx, p, false) == false )
                return 0;

            // Both the enabled test above and this level come from the mode-aware queries, so
            // presets and chill mode change the bonus without touching the stored rows.
            float bonus = ((float)(getLevelBought(playerIdx, p) + 1) * getLevelStep(p));

            return bonus;
        }

        /// <summary>
        /// Counts the stored enabled flags on the given row with no mode overrides. Chill mode and
        /// presets do not change the count, and ultra-only perks enabled in the row still count in
        /// vanilla.
        /// </summary>
        public int getNumEnabled(int playerIdx)
        {
            int i;
            int ret = 0;

            for (i = 0; i < (int)Enums.Eperk.Eperk_NumTypes; i++)
            {
                if (playerPerks[playerIdx,i].enabled == true)
                    ret++;
            }

            return ret;
        }

        /// <summary>
        /// Maps each perk to its localized title on game.strings, or "--" for a value outside the
        /// listed cases. It reads game, so it needs init first.
        /// </summary>
        public string getPerkTitle(Enums.Eperk p)
        {
            string ret;

            switch (p)
            {
                case Enums.Eperk.Eperk_ExtraMultiplier:
                    ret = game.strings.perk_ExtraMultiplier;
                    break;
                case Enums.Eperk.Eperk_ExtraDareDevil:
                    ret = game.strings.perk_ExtraDareDevil;
                    break;
                case Enums.Eperk.Eperk_ExtraSurvivor:
                    ret = game.strings.perk_ExtraSurvivor;
                    break;
                case Enums.Eperk.Eperk_ExtraLife:
                    ret = game.strings.perk_ExtraLife;
                    break;
                case Enums.Eperk.Eperk_ExtraSuperBomb:
                    ret = game.strings.perk_ExtraSuperBomb;
                    break;
                case Enums.Eperk.Eperk_PerkSlot:
                    ret = game.strings.perk_PerkSlot;
                    break;
                case Enums.Eperk.Eperk_InsaneMode:
                    ret = game.strings.perk_InsaneMode;
                    break;
                case Enums.Eperk.Eperk_SuicidalMode:
                    ret = game.strings.perk_SuicidalMode;
                    break;
                case Enums.Eperk.Eperk_GoodieBag:
                    ret = game.strings.perk_GoodieBag;
                    break;
                case Enums.Eperk.Eperk_StartWithNumVol:
                    ret = game.strings.perk_StartWithNumVol;
                    break;
                case Enums.Eperk.Eperk_StartWithNumPow:
                    ret = game.strings.perk_StartWithNumPow;
                    break;
                case Enums.Eperk.Eperk_MicroMissiles_Enable:
                    ret = game.strings.perk_MicroMissiles_Enable;
                    break;
                case Enums.Eperk.Eperk_ExtraMicroMissile:
                    ret = game.strings.perk_ExtraMicroMissile;
                    break;
                case Enums.Eperk.Eperk_IncreaseMicroMissilePower:
                    ret = game.strings.perk_IncreaseMicroMissilePower;
                    break;
                case Enums.Eperk.Eperk_ReflectShield_Enable:
                    ret = game.strings.perk_ReflectShield_Enable;
                    break;
                case Enums.Eperk.Eperk_ExtraReflectShield:
                    ret = game.strings.perk_ExtraReflectShield;
                    break;
                case Enums.Eperk.Eperk_IncreaseReflectShieldPower:
                    ret = game.strings.perk_IncreaseReflectShieldPower;
                    break;
                case Enums.Eperk.Eperk_UltraBeam_Enable:
                    ret = game.strings.perk_UltraBeam_Enable;
                    break;
                case Enums.Eperk.Eperk_ExtraUltraBeam:
                    ret = game.strings.perk_ExtraUltraBeam;
                    break;
                case Enums.Eperk.Eperk_IncreaseUltraBeamPower:
                    ret = game.strings.perk_IncreaseUltraBeamPower;
                    break;
                case Enums.Eperk.Eperk_MultiplierRain:
                    ret = game.strings.perk_MultiplierRain_Enable;
                    break;
                case Enums.Eperk.Eperk_MoreScore:
                    ret = game.strings.perk_MoreScore_Enable;
                    break;
                case Enums.Eperk.Eperk_MoreMultipliers:
                    ret = game.strings.perk_MoreMultiplier_Enable;
                    break;
                default:
                    ret = "--";
                    break;
            }

            return ret;
        }

        /// <summary>
        /// Same mapping as getPerkTitle, but returns the description field for each perk.
        /// </summary>
        public string getPerkDesc(Enums.Eperk p)
        {
            string ret;

            switch (p)
            {
                case Enums.Eperk.Eperk_ExtraMultiplier:
                    ret = game.strings.perk_ExtraMultiplierDesc;
                    break;
                case Enums.Eperk.Eperk_ExtraDareDevil:
                    ret = game.strings.perk_ExtraDareDevilDesc;
                    break;
                case Enums.Eperk.Eperk_ExtraSurvivor:
                    ret = game.strings.perk_ExtraSurvivorDesc;
                    break;
                case Enums.Eperk.Eperk_ExtraLife:
                    ret = game.strings.perk_ExtraLifeDesc;
                    break;
                case Enums.Eperk.Eperk_ExtraSuperBomb:
                    ret = game.strings.perk_ExtraSuperBombDesc;
                    break;
                case Enums.Eperk.Eperk_PerkSlot:
                    ret = game.strings.perk_PerkSlotDesc;
                    break;
                case Enums.Eperk.Eperk_InsaneMode:
                    ret = game.strings.perk_InsaneModeDesc;
                    break;
                case Enums.Eperk.Eperk_SuicidalMode:
                    ret = game.strings.perk_SuicidalModeDesc;
                    break;
                case Enums.Eperk.Eperk_GoodieBag:
                    ret = game.strings.perk_GoodieBagDesc;
                    break;
                case Enums.Eperk.Eperk_StartWithNumVol:
                    ret = game.strings.perk_StartWithNumVolDesc;
                    break;
                case Enums.Eperk.Eperk_StartWithNumPow:
                    ret = game.strings.perk_StartWithNumPowDesc;
                    break;
                case Enums.Eperk.Eperk_MicroMissiles_Enable:
                    ret = game.strings.perk_MicroMissiles_EnableDesc;
                    break;
                case Enums.Eperk.Eperk_ExtraMicroMissile:
                    ret = game.strings.perk_ExtraMicroMissileDesc;
                    break;
                case Enums.Eperk.Eperk_IncreaseMicroMissilePower:
                    ret = game.strings.perk_IncreaseMicroMissilePowerDesc;
                    break;
                case Enums.Eperk.Eperk_ReflectShield_Enable:
                    ret = game.strings.perk_ReflectShield_EnableDesc;
                    break;
                case Enums.Eperk.Eperk_ExtraReflectShield:
                    ret = game.strings.perk_ExtraReflectShieldDesc;
                    break;
                case Enums.Eperk.Eperk_IncreaseReflectShieldPower:
                    ret = game.strings.perk_IncreaseReflectShieldPowerDesc;
                    break;
                case Enums.Eperk.Eperk_UltraBeam_Enable:
                    ret = game.strings.perk_UltraBeam_EnableDesc;
                    break;
                case Enums.Eperk.Eperk_ExtraUltraBeam:
                    ret = game.strings.perk_ExtraUltraBeamDesc;
                    break;
                case Enums.Eperk.Eperk_IncreaseUltraBeamPower:
                    ret = game.strings.perk_IncreaseUltraBeamPowerDesc;
                    break;
                case Enums.Eperk.Eperk_MultiplierRain:
                    ret = game.strings.perk_MultiplierRain_EnableDesc;
                    break;
                case Enums.Eperk.Eperk_MoreScore:
                    ret = game.strings.perk_MoreScore_EnableDesc;
                    break;
                case Enums.Eperk.Eperk_MoreMultipliers:
                    ret = game.strings.perk_MoreMultiplier_EnableDesc;
                    break;
                default:
                    ret = "--";
                    break;
            }

            return ret;
        }

        /// <summary>
        /// A second description per perk. getPerkLevelText returns this text when no level has been
        /// bought.
        /// </summary>
        public string getPerkDesc2(Enums.Eperk p)
        {
            string ret;

            switch (p)
            {
                case Enums.Eperk.Eperk_ExtraMultiplier:
                    ret = game.strings.perk_ExtraMultiplierDesc2;
                    break;
                case Enums.Eperk.Eperk_ExtraDareDevil:
                    ret = game.strings.perk_ExtraDareDevilDesc2;
                    break;
                case Enums.Eperk.Eperk_ExtraSurvivor:
                    ret = game.strings.perk_ExtraSurvivorDesc2;
                    break;
                case Enums.Eperk.Eperk_ExtraLife:
                    ret = game.strings.perk_ExtraLifeDesc2;
                    break;
                case Enums.Eperk.Eperk_ExtraSuperBomb:
                    ret = game.strings.perk_ExtraSuperBombDesc2;
                    break;
                case Enums.Eperk.Eperk_PerkSlot:
                    ret = game.strings.perk_PerkSlotDesc2;
                    break;
                case Enums.Eperk.Eperk_InsaneMode:
                    ret = game.strings.perk_InsaneModeDesc2;
                    break;
                case Enums.Eperk.Eperk_SuicidalMode:
                    ret = game.strings.perk_SuicidalModeDesc2;
                    break;
                case Enums.Eperk.Eperk_GoodieBag:
                    ret = game.strings.perk_GoodieBagDesc2;
                    break;
                case Enums.Eperk.Eperk_StartWithNumVol:
                    ret = game.strings.perk_StartWithNumVolDesc2;
                    break;
                case Enums.Eperk.Eperk_StartWithNumPow:
                    ret = game.strings.perk_StartWithNumPowDesc2;
                    break;
                case Enums.Eperk.Eperk_MicroMissiles_Enable:
                    ret = game.strings.perk_MicroMissiles_EnableDesc2;
                    break;
                case Enums.Eperk.Eperk_ExtraMicroMissile:
                    ret = game.strings.perk_ExtraMicroMissileDesc2;
                    break;
                case Enums.Eperk.Eperk_IncreaseMicroMissilePower:
                    ret = game.strings.perk_IncreaseMicroMissilePowerDesc2;
                    break;
                case Enums.Eperk.Eperk_ReflectShield_Enable:
                    ret = game.strings.perk_ReflectShield_EnableDesc2;
                    break;
                case Enums.Eperk.Eperk_ExtraReflectShield:
                    ret = game.strings.perk_ExtraReflectShieldDesc2;
                    break;
                case Enums.Eperk.Eperk_IncreaseReflectShieldPower:
                    ret = game.strings.perk_IncreaseReflectShieldPowerDesc2;
                    break;
                case Enums.Eperk.Eperk_UltraBeam_Enable:
                    ret = game.strings.perk_UltraBeam_EnableDesc2;
                    break;
                case Enums.Eperk.Eperk_ExtraUltraBeam:
                    ret = game.strings.perk_ExtraUltraBeamDesc2;
                    break;
                case Enums.Eperk.Eperk_IncreaseUltraBeamPower:
                    ret = game.strings.perk_IncreaseUltraBeamPowerDesc2;
                    break;
                case Enums.Eperk.Eperk_MultiplierRain:
                    ret = game.strings.perk_MultiplierRain_EnableDesc2;
                    break;
                case Enums.Eperk.Eperk_MoreScore:
                    ret = game.strings.perk_MoreScore_EnableDesc2;
                    break;
                case Enums.Eperk.Eperk_MoreMultipliers:
                    ret = game.strings.perk_MoreMultiplier_EnableDesc2;
                    break;
                default:
                    ret = "--";
                    break;
            }

            return ret;
        }

        /// <summary>
        /// Always describes player 0 and goes through the mode-aware getLevelBought. With nothing
        /// bought it returns the Desc2 text; otherwise it formats the current total bonus followed
        /// by the perk's suffix string.
        /// </summary>
        public string getPerkLevelText(Enums.Eperk p)
        {
            string perkLevelStr;

            int levelBought = getLevelBought(0, p);

            if( levelBought == -1 )
                return getPerkDesc2(p);

            float levelStep = getLevelStep(p);
            // bonusInt truncates toward zero and is used for counts. bonusFlt keeps the fraction
            // and is used for the Increase…Power perks and the percent lines. Example:
            // StartWithNumVol at level 4 gives 5 × 2 = 10, shown as "+10". The float text follows
            // the current culture's number format.
            int bonusInt = (int)((float)(levelBought + 1) * levelStep);
            float bonusFlt = (float)(levelBought + 1) * levelStep;

            switch (p)
            {
                case Enums.Eperk.Eperk_ExtraMultiplier:
                    perkLevelStr = "+" + bonusInt.ToString() + " " + game.strings.perk_ExtraMultiplier_SubTxt;
                    break;
                case Enums.Eperk.Eperk_ExtraDareDevil:
                    perkLevelStr = "+" + bonusInt.ToString() + " " + game.strings.perk_ExtraDareDevil_SubTxt;
                    break;
                case Enums.Eperk.Eperk_ExtraSurvivor:
                    perkLevelStr = "+" + bonusInt.ToString() + " " + game.strings.perk_ExtraSurvivor_SubTxt;
                    break;
                case Enums.Eperk.Eperk_ExtraLife:
                    // ExtraLife, ExtraSuperBomb, PerkSlot and GoodieBag show a bare number,
                    // without the "+" sign.
                    perkLevelStr = bonusInt.ToString() + " " + game.strings.perk_ExtraLife_SubTxt;
                    break;
                case Enums.Eperk.Eperk_ExtraSuperBomb:
                    perkLevelStr = bonusInt.ToString() + " " + game.strings.perk_ExtraSuperBomb_SubTxt;
                    break;
                case Enums.Eperk.Eperk_PerkSlot:
                    perkLevelStr = bonusInt.ToString() + " " + game.strings.perk_PerkSlot_SubTxt;
                    break;
                case Enums.Eperk.Eperk_InsaneMode:
                    // The mode perks and the three enable perks show only their suffix text, with
                    // no number.
                    perkLevelStr = "" + game.strings.perk_InsaneMode_SubTxt;
                    break;
                case Enums.Eperk.Eperk_SuicidalMode:
                    perkLevelStr = "" + game.strings.perk_SuicidalMode_SubTxt;
                    break;
                case Enums.Eperk.Eperk_GoodieBag:
                    perkLevelStr = bonusInt.ToString() + " " + game.strings.perk_GoodieBag_SubTxt;
                    break;
                case Enums.Eperk.Eperk_StartWithNumVol:
                    perkLevelStr = "+" + bonusInt.ToString() + " " + game.strings.perk_StartWithNumVol_SubTxt;
                    break;
                case Enums.Eperk.Eperk_StartWithNumPow:
                    perkLevelStr = "+" + bonusInt.ToString() + " " + game.strings.perk_StartWithNumPow_SubTxt;
                    break;
                case Enums.Eperk.Eperk_MicroMissiles_Enable:
                    perkLevelStr = "" + game.strings.perk_MicroMissiles_Enable_SubTxt;
                    break;
                case Enums.Eperk.Eperk_ExtraMicroMissile:
                    perkLevelStr = "+"+bonusInt.ToString() + " " + game.strings.perk_ExtraMicroMissile_SubTxt;
                    break;
                case Enums.Eperk.Eperk_IncreaseMicroMissilePower:
                    perkLevelStr = "+"+bonusFlt.ToString() + " " + game.strings.perk_IncreaseMicroMissilePower_SubTxt;
                    break;
                case Enums.Eperk.Eperk_ReflectShield_Enable:
                    perkLevelStr = "" + game.strings.perk_ReflectShield_Enable_SubTxt;
                    break;
                case Enums.Eperk.Eperk_ExtraReflectShield:
                    perkLevelStr = "+" + bonusInt.ToString() + " " + game.strings.perk_ExtraReflectShield_SubTxt;
                    break;
                case Enums.Eperk.Eperk_IncreaseReflectShieldPower:
                    perkLevelStr = "+"+bonusFlt.ToString() + " " + game.strings.perk_IncreaseReflectShieldPower_SubTxt;
                    break;
                case Enums.Eperk.Eperk_UltraBeam_Enable:
                    perkLevelStr = "" + game.strings.perk_UltraBeam_Enable_SubTxt;
                    break;
                case Enums.Eperk.Eperk_ExtraUltraBeam:
                    perkLevelStr = "+" + bonusInt.ToString() + " " + game.strings.perk_ExtraUltraBeam_SubTxt;
                    break;
                case Enums.Eperk.Eperk_IncreaseUltraBeamPower:
                    perkLevelStr = "+"+bonusFlt.ToString() + " " + game.strings.perk_IncreaseUltraBeamPower_SubTxt;
                    break;
                case Enums.Eperk.Eperk_MultiplierRain:
                    // MultiplierRain is the only perk prefixed with "-" instead of "+".
                    perkLevelStr = "-" + bonusInt.ToString() + " " + game.strings.perk_MultiplierRain_Enable_SubTxt;
                    break;
                case Enums.Eperk.Eperk_MoreScore:
                    // The bonus is scaled by 100 to read as a percentage. The " percent " word is
                    // a literal here, not taken from game.strings.
                    perkLevelStr = "+" + (bonusFlt * 100 ).ToString() + " percent " + game.strings.perk_MoreScore_Enable_SubTxt;
                    break;
                case Enums.Eperk.Eperk_MoreMultipliers:
                    perkLevelStr = "+" + ((bonusFlt * 100)).ToString() + " percent " + game.strings.perk_MoreMultiplier_Enable_SubTxt;
                    break;
                default:
                    perkLevelStr = "--";
                    break;
            }

            return perkLevelStr;
        }

        /// <summary>
        /// Raises numUnlocks by one only if player 0 has a perk that is still locked, has its
        /// prerequisite met, and belongs to this edition (an ultra game, or a perk that is not
        /// ultra-only). It stops at the first such perk, so each call adds at most 1. When nothing
        /// is left to unlock, the count stays the same.
        /// </summary>
        public void incNumUnlocks()
        {
            for (int i = 0; i < (int)Enums.Eperk.Eperk_NumTypes; i++)
            {
                // Both checks are mode-aware, so in vanilla an ultra-only perk reads as locked
                // here and is then ruled out by the ultra test that follows.
                if (isUnlocked(0, (Enums.Eperk)i) == false && canBeUnlocked(0, (Enums.Eperk)i))
                {
                    if (game.ultra == true || isUltraOnly((Enums.Eperk)i) == false)
                    {
                        numUnlocks++;
                        return;
                    }
                }
            }
            
        }

        /// <summary>
        /// Subtracts one with no lower limit, so the count only stays meaningful if calls stay in
        /// step with incNumUnlocks.
        /// </summary>
        public void decNumUnlocks()
        {
            numUnlocks--;
        }

        public int getNumUnlocks()
        {
            return numUnlocks;
        }

        /// <summary>
        /// Maps a local player index to the row to use in online play. Offline games, a null game,
        /// and the head-to-head host return idx unchanged.
        /// </summary>
        public int getOnlineIdx(int idx)
        {
            if (game != null && game.online && game.head2head && !game.onlineMgr.isHost())
            {
                // On the non-host in head-to-head, rows swap: 0 becomes 1 and 1 becomes 0.
                idx = 1 - idx;
            }
            else if (game != null && game.online && !game.head2head && !game.onlineMgr.isHost())
            {
                // On the non-host outside head-to-head, every index maps to row 1.
                idx = 1;
            }
            else if (game != null && game.online && !game.head2head && game.onlineMgr.isHost())
            {
                // On the host outside head-to-head, every index maps to row 0.
                idx = 0;
            }


            return idx;
        }

        /// <summary>
        /// Overwrites player 2's unlocked, enabled and levelBought values with player 0's, one perk
        /// at a time. The two rows stay separate, so later changes to row 0 do not reach row 1.
        /// </summary>
        public void copyPerksToPlayer2()
        {
            // The counter is named level but walks perk indices, not levels.
            for (int level = 0; level < (int)Enums.Eperk.Eperk_NumTypes; level++)
            {
                playerPerks[1, level].unlocked = playerPerks[0, level].unlocked;
                playerPerks[1, level].enabled = playerPerks[0, level].enabled;
                playerPerks[1, level].levelBought = playerPerks[0, level].levelBought;
            }
        }

        /// <summary>
        /// Vanilla games only. Keeps at most three of player 0's enabled perks, in enum order, and
        /// disables the rest. Example: with perks 0, 2, 5 and 7 enabled, 0, 2 and 5 stay on and 7
        /// is switched off.
        /// </summary>
        public void setVanillaSlots()
        {
            if (game.vanilla == false)
                return;


            int i;
            int slots = 0;

            for (i = 0; i < (int)Enums.Eperk.Eperk_NumTypes; i++)
            {
                // Queried through game.perkMgr's mode-aware isEnabled. In vanilla, ultra-only
                // perks read false there, so they neither count toward the three nor get switched
                // off.
                if (game.perkMgr.isEnabled(0, (Enums.Eperk)i) == true)
                {
                    // Once three perks are counted, each further enabled perk is switched off with
                    // enablePerk, which also disables an enable perk's upgrades.
                    if (slots == 3)
                        enablePerk( 0, (Enums.Eperk)i, false);
                    else
                        slots++;
                }
            }
        }

        #endregion

    }
}
