/*
 * Tracks per-achievement state and unlocks achievements once gameplay reports that their
 * conditions are met. The constructor allocates one AcInfo per EAcType. init then stores the Game1
 * reference and fills titles, descriptions and scores, and it must run before LoadContent or any
 * check, since every one of them reaches through game. Set methods award straight away, while
 * check methods first update private per-run counters that reset() zeroes. Every unlock goes
 * through awardAchievement, which applies the global gates, marks the entry and adds its score to
 * ac_score. process() is meant to run once per frame and drives the time-based checks, including
 * tug of war, which relies on checkTugOfWar setting a flag during the same frame.
 */
namespace Beat_Hazard_XNA
{
    #region using statements
    using Microsoft.Xna.Framework;
    #endregion

    /// <summary>
    /// One achievement's display data and unlocked flag; entries live in CachievementsMgr.info at
    /// the index equal to their type.
    /// </summary>
    public class AcInfo
    {
        /// <summary>
        /// Set by the CachievementsMgr constructor to the entry's own array index, so
        /// info[(int)t].type equals t for every entry.
        /// </summary>
        public Enums.EAcType type;
        public bool achieved;
        public string title;				// Achievement Title
        public string subTitle;				// Achievement Description
        public int score;					// Achievement Score
        public hgeSprite sprite;			// Achieved Sprite
        public hgeSprite notGotSprite;		// Achievement unachieved sprite
    }

    /// <summary>
    /// Owns the achievement table and the per-run counters behind each award; the counters are
    /// private and change only through the check, inc, clear and reset methods.
    /// </summary>
    public class CachievementsMgr
    {
        // Achievements
        public AcInfo[] info;

        /// <summary>
        /// Per-run counters, all zeroed by reset(); the check methods increment them and compare
        /// against fixed thresholds before awarding.
        /// </summary>
        int numBossesKilled;
        int numKillsInStreak;
        int numDareDevils;
        int numUltraBeamKills;
        int numReflects;
        int numLivesLost;
        int numMinesHit;
        /// <summary>
        /// tugOfWarTime accumulates frame time while contact lasts and through short gaps;
        /// tugOfWarTime2 measures the current gap without contact and clears tugOfWarTime once it
        /// passes 0.75.
        /// </summary>
        float tugOfWarTime;
        float tugOfWarTime2;
        /// <summary>
        /// Set by checkTugOfWar and cleared at the end of process() while playing, so it only
        /// reflects contact reported since the previous process() call.
        /// </summary>
        bool tugOfWarContact;
        /// <summary>
        /// Scratch string: holds sprite names while loading and the title of the last awarded
        /// achievement.
        /// </summary>
        string txt;

        float stripTeaseTimer;

        /// <summary>
        /// Null until init runs, so any method that touches game before init throws
        /// NullReferenceException.
        /// </summary>
        Game1 game = null;			// Reference to game

        // Achievement Score
        public int ac_score;

        public bool nuke;

        /// <summary>
        /// Single path for unlocking. It returns with no effect in the demo version, for an entry
        /// already achieved, in chill mode, when audioMgr.banned is set, or when saves are
        /// disabled. The already-achieved test is what keeps ac_score from counting an entry twice.
        /// Otherwise it marks the entry, adds its score, shows the spot effect with the title and
        /// sprite, and plays the UI sound.
        /// </summary>
        void awardAchievement(Enums.EAcType a)
        {
            if (game.demoVersion)
                return;

            if (info[(int)a].achieved)
                return;

            if (game.chillMode)
                return;

            if (game.audioMgr.banned)
                return;

            if (game.savesDisabled)
                return;

            // The flag is set before the effect and the sound, so a second call for the same type,
            // even in the same frame, stops at the achieved check.
            info[(int)a].achieved = true;
            ac_score += info[(int)a].score;
            txt = info[(int)(a)].title;

            game.spotEffectMgr.doAchievement(txt, info[(int)(a)].sprite);

            game.audioMgr.playUiAchievement();
        }

        //-------------------------------------------------------------------
        //
        // Constructor
        //
        public CachievementsMgr()
        {
            // Sized by EAcType_numTypes so that an EAcType value cast to int indexes its own entry
            // directly.
            info = new AcInfo[(int)Enums.EAcType.EAcType_numTypes];


            for (int i = 0; i < (int)Enums.EAcType.EAcType_numTypes; i++)
            {
                // Every slot gets an object here, so init and LoadContent can assign fields into
                // it without creating entries themselves.
                info[i] = new AcInfo();
                info[i].achieved = false;
                info[i].type = (Enums.EAcType)i;
            }

            nuke = false;
        }

        /// <summary>
        /// Loads a sprite pair per achievement, "ach01".."ach42" plus "ach01x".."ach42x" for the
        /// locked look. Index i uses number i + 1, zero-padded below 10.
        /// </summary>
        public bool LoadContent()
        {
            //
            // Load all achievement sprites
            // 
            for (int i = 0; i < (int)Enums.EAcType.EAcType_numTypes; i++)
            {
                // Example: i = 4 loads "ach05" and "ach05x", while i = 11 loads "ach12" and
                // "ach12x".
                if (i + 1 < 10)
                {
                    txt = "ach0" + (i + 1);											// Load gotAchievement Sprite
                    info[i].sprite = game.spriteMgr.loadSprite(txt);

                    txt = "ach0" + (i + 1) + "x";									// Load notGetAchievement Sprite
                    info[i].notGotSprite = game.spriteMgr.loadSprite(txt);
                }
                else
                {
                    txt = "ach" + (i + 1);											// Load gotAchievement Sprite
                    info[i].sprite = game.spriteMgr.loadSprite(txt);

                    txt = "ach" + (i + 1) + "x";									// Load notGetAchievement Sprite
                    info[i].notGotSprite = game.spriteMgr.loadSprite(txt);
                }
            }

            // Returns true whatever loadSprite returned for each name.
            return true;
        }

        //-------------------------------------------------------------------
        //
        // Setup Achievements and their strings
        //
        public void init(Game1 gamePtr)
        {
            // Must come first, because everything below and every other method depends on game.
            game = gamePtr;

            // Entries are filled strictly in index order, so block N here must correspond to
            // EAcType value N - 1; reordering the enum without reordering these blocks mismatches
            // titles and scores. Indices 0 to 41 are written, so the table needs at least 42
            // entries.
            int i = 0;

            info[i].title = game.strings.Ach1_Title;
            info[i].subTitle = game.strings.Ach1_Decs;
            // The first two entries are worth 5, the third 10, and every later one 20; these
            // values are what awardAchievement adds to ac_score.
            info[i++].score = 5;

            info[i].title = game.strings.Ach2_Title;
            info[i].subTitle = game.strings.Ach2_Decs;
            info[i++].score = 5;

            info[i].title = game.strings.Ach3_Title;
            info[i].subTitle = game.strings.Ach3_Decs;
            info[i++].score = 10;

            info[i].title = game.strings.Ach4_Title;
            info[i].subTitle = game.strings.Ach4_Decs;
            info[i++].score = 20;
 
            info[i].title = game.strings.Ach5_Title;
            info[i].subTitle = game.strings.Ach5_Decs;
            info[i++].score = 20;

            info[i].title = game.strings.Ach6_Title;
            info[i].subTitle = game.strings.Ach6_Decs;
            info[i++].score = 20;

            info[i].title = game.strings.Ach7_Title;
            info[i].subTitle = game.strings.Ach7_Decs;
            info[i++].score = 20;

            info[i].title = game.strings.Ach8_Title;
            info[i].subTitle = game.strings.Ach8_Decs;
            info[i++].score = 20;

            info[i].title = game.strings.Ach9_Title;
            info[i].subTitle = game.strings.Ach9_Decs;
            info[i++].score = 20;

            info[i].title = game.strings.Ach10_Title;
            info[i].subTitle = game.strings.Ach10_Decs;
            info[i++].score = 20;

            info[i].title = game.strings.Ach11_Title;
            info[i].subTitle = game.strings.Ach11_Decs;
            info[i++].score = 20;

            info[i].title = game.strings.Ach12_Title;
            info[i].subTitle = game.strings.Ach12_Decs;
            info[i++].score = 20;

            info[i].title = game.strings.Ach13_Title;
            info[i].subTitle = game.strings.Ach13_Decs;
            info[i++].score = 20;

            info[i].title = game.strings.Ach14_Title;
            info[i].subTitle = game.strings.Ach14_Decs;
            info[i++].score = 20;

            info[i].title = game.strings.Ach15_Title;
            info[i].subTitle = game.strings.Ach15_Decs;
            info[i++].score = 20;

            info[i].title = game.strings.Ach16_Title;
            info[i].subTitle = game.strings.Ach16_Decs;
            info[i++].score = 20;

            info[i].title = game.strings.Ach17_Title;
            info[i].subTitle = game.strings.Ach17_Decs;
            info[i++].score = 20;

            info[i].title = game.strings.Ach18_Title;
            info[i].subTitle = game.strings.Ach18_Decs;
            info[i++].score = 20;

            info[i].title = game.strings.Ach19_Title;
            info[i].subTitle = game.strings.Ach19_Decs;
            info[i++].score = 20;

            info[i].title = game.strings.Ach20_Title;
            info[i].subTitle = game.strings.Ach20_Decs;
            info[i++].score = 20;

            info[i].title = game.strings.Ach21_Title;
            info[i].subTitle = game.strings.Ach21_Decs;
            info[i++].score = 20;

            info[i].title = game.strings.Ach22_Title;
            info[i].subTitle = game.strings.Ach22_Decs;
            info[i++].score = 20;

            info[i].title = game.strings.Ach23_Title;
            info[i].subTitle = game.strings.Ach23_Decs;
            info[i++].score = 20;

            info[i].title = game.strings.Ach24_Title;
            info[i].subTitle = game.strings.Ach24_Decs;
            info[i++].score = 20;

            info[i].title = game.strings.Ach25_Title;
            info[i].subTitle = game.strings.Ach25_Decs;
            info[i++].score = 20;

            info[i].title = game.strings.Ach26_Title;
            info[i].subTitle = game.strings.Ach26_Decs;
            info[i++].score = 20;

            info[i].title = game.strings.Ach27_Title;
            info[i].subTitle = game.strings.Ach27_Decs;
            info[i++].score = 20;

            info[i].title = game.strings.Ach28_Title;
            info[i].subTitle = game.strings.Ach28_Decs;
            info[i++].score = 20;

            info[i].title = game.strings.Ach29_Title;
            info[i].subTitle = game.strings.Ach29_Decs;
            info[i++].score = 20;

            info[i].title = game.strings.Ach30_Title;
            info[i].subTitle = game.strings.Ach30_Decs;
            info[i++].score = 20;

            info[i].title = game.strings.Ach31_Title;
            info[i].subTitle = game.strings.Ach31_Decs;
            info[i++].score = 20;

            info[i].title = game.strings.Ach32_Title;
            info[i].subTitle = game.strings.Ach32_Decs;
            info[i++].score = 20;

            info[i].title = game.strings.Ach33_Title;
            info[i].subTitle = game.strings.Ach33_Decs;
            info[i++].score = 20;

            info[i].title = game.strings.Ach34_Title;
            info[i].subTitle = game.strings.Ach34_Decs;
            info[i++].score = 20;

            info[i].title = game.strings.Ach35_Title;
            info[i].subTitle = game.strings.Ach35_Decs;
            info[i++].score = 20;

            info[i].title = game.strings.Ach36_Title;
            info[i].subTitle = game.strings.Ach36_Decs;
            info[i++].score = 20;

            info[i].title = game.strings.Ach37_Title;
            info[i].subTitle = game.strings.Ach37_Decs;
            info[i++].score = 20;

            info[i].title = game.strings.Ach38_Title;
            info[i].subTitle = game.strings.Ach38_Decs;
            info[i++].score = 20;

            info[i].title = game.strings.Ach39_Title;
            info[i].subTitle = game.strings.Ach39_Decs;
            info[i++].score = 20;

            info[i].title = game.strings.Ach40_Title;
            info[i].subTitle = game.strings.Ach40_Decs;
            info[i++].score = 20;

            info[i].title = game.strings.Ach41_Title;
            info[i].subTitle = game.strings.Ach41_Decs;
            info[i++].score = 20;

            info[i].title = game.strings.Ach42_Title;
            info[i].subTitle = game.strings.Ach42_Decs;
            info[i++].score = 20;

            numKillsInStreak = 0;
            // Starts all per-run counters from zero so the first game begins with no partial
            // progress.
            reset();
        }

        //
        // Reset
        //
        public void reset()
        {
            // Reset some achievement values
            timeNotFired = 0.0f;
            // Only the per-run counters and timers are zeroed, along with the tug-of-war contact
            // flag; achieved flags and ac_score are untouched, so unlocks survive a reset.
            numBossesKilled = 0;
            numDareDevils = 0;
            numKillsInStreak = 0;
            numUltraBeamKills = 0;
            numReflects = 0;
            numLivesLost = 0;
            numMinesHit = 0;
            tugOfWarTime = 0;
            tugOfWarTime2 = 0;
            tugOfWarContact = false;
            stripTeaseTimer = 0;
        }

        //-------------------------------------------------------------------
        //
        // process()
        //
        public void process()
        {
            // Outside the Playing mode nothing accumulates and tugOfWarContact is not cleared.
            if (game.gameMode == Enums.EgameMode.EgameMode_Playing)
            {
                checkDontFireFor1Min();
                checkStriptease();

                // Example: contact for 6 units, a 0.5 gap, then more contact keeps one total
                // running, and it awards once it passes 10; a gap longer than 0.75 zeroes
                // tugOfWarTime, and counting restarts at the next contact.
                if (tugOfWarContact)
                {
                    // Any contact ends the current gap, so the grace period starts over.
                    tugOfWarTime2 = 0;
                    tugOfWarTime += game.frameTimeX;
                    if (tugOfWarTime > 10.0f)
                        awardAchievement(Enums.EAcType.EAcType_TugOfWar);
                }
                else
                {
                    // During a gap the total keeps growing only if a streak is already under way,
                    // so short breaks still count toward the 10.
                    if (tugOfWarTime > 0)
                        tugOfWarTime += game.frameTimeX;

                    tugOfWarTime2 += game.frameTimeX;
                    if (tugOfWarTime2 > 0.75f)
                        tugOfWarTime = 0;
                }

                // Consumes the flag, so contact has to be reported again every frame for the
                // streak to continue.
                tugOfWarContact = false;
            }
        }

        /// <summary>
        /// Tells whether player index idx is one whose actions count toward achievements: any index
        /// outside coop, index 0 in local coop, and in online coop index 0 on the host or index 1
        /// on the other machine.
        /// </summary>
        public bool isIdxValid(int idx)
        {
            if (!game.coop)
                return true;

            if (game.online)
            {
                if (game.onlineMgr.isHost() && idx == 0)
                    return true;
                if (!game.onlineMgr.isHost() && idx == 1)
                    return true;
            }
            else if (game.coop && idx == 0)
                return true;

            return false;
        }

        // Achievement set methods
        public void setFirstTrackCleared()
        {
            // Awards only if at least 30 seconds of the current song, as returned by
            // getSongTimePlayedInSecs, have played.
            if (game.music.getSongTimePlayedInSecs() < 30)
                return;

            awardAchievement(Enums.EAcType.EAcType_firstTrackPassed);
        }

        public void set1MillionTrack()
        {
            // Never awarded in survival mode.
            if (game.survivalMode)
                return;

            awardAchievement(Enums.EAcType.EAcType_platinum);
        }

        public void checkPerfectTrack()
        {
            // The early exit skips the song-time query once the achievement is unlocked;
            // awardAchievement would refuse a repeat anyway.
            if (info[(int)Enums.EAcType.EAcType_perfectTrack].achieved)
                return;

            // Requires at least 180 seconds of song time and no lives lost since the last reset();
            // incLivesLost feeds this counter.
            if (game.music.getSongTimePlayedInSecs() < 180)
                return;

            if (numLivesLost != 0)
                return;

            awardAchievement(Enums.EAcType.EAcType_perfectTrack);
        }

        public void set1HourOfPlay()
        {
            // When hackCheckSumOk2 is false, the game is switched to the Exit mode and nothing is
            // awarded; setScore5Million and set25tracksCleared apply the same gate.
            if (!game.hackCheckSumOk2)
            {
                game.setGameMode(Enums.EgameMode.EgameMode_Exit);
                return;
            }

            awardAchievement(Enums.EAcType.EAcType_oneHourOfPlay);
        }

        public void set5HoursOfPlay()
        {
            awardAchievement(Enums.EAcType.EAcType_fiveHoursOfPlay);
        }

        public void set10HoursOfPlay()
        {
            awardAchievement(Enums.EAcType.EAcType_tenHoursOfPlay);
        }

        public void setScore1Million()
        {
            if (info[(int)Enums.EAcType.EAcType_scoreOneMillion].achieved)
                return;

            awardAchievement(Enums.EAcType.EAcType_scoreOneMillion);
        }

        public void setScore5Million()
        {
            if (!game.hackCheckSumOk2)
            {
                game.setGameMode(Enums.EgameMode.EgameMode_Exit);
                return;
            }

            if (info[(int)Enums.EAcType.EAcType_scoreFiveMillion].achieved)
                return;

            awardAchievement(Enums.EAcType.EAcType_scoreFiveMillion);
        }

        public void setScore10Million()
        {
            if (info[(int)Enums.EAcType.EAcType_scoreTenMillion].achieved)
                return;

            awardAchievement(Enums.EAcType.EAcType_scoreTenMillion);
        }

        /// <summary>
        /// Declared here beside its two methods; reset() also zeroes it.
        /// </summary>
        float timeNotFired = 0.0f;
        /// <summary>
        /// Outside coop, adds this frame's time to the running total and awards once the total
        /// reaches 60. The total restarts only through clearDontFireFor1Min or reset(). It is
        /// called from process(), so it advances only while playing.
        /// </summary>
        public void checkDontFireFor1Min()
        {
            if (info[(int)Enums.EAcType.EAcType_dontFireForOneMin].achieved)
                return;

            if (game.coop)
                return;

            timeNotFired += game.frameTimeX;

            if (timeNotFired < 60.0f)
                return;

            awardAchievement(Enums.EAcType.EAcType_dontFireForOneMin);
        }

        public void clearDontFireFor1Min()
        {
            timeNotFired = 0.0f;
        }

        public void setTimes100Mul()
        {
            awardAchievement(Enums.EAcType.EAcType_hundredMul);
        }

        /// <summary>
        /// Counts calls since reset() and awards on the eighth. Example: calls 1 to 7 return early,
        /// and the 8th raises numBossesKilled to 8 and passes.
        /// </summary>
        public void checkKill8Bosses()
        {
            if (info[(int)Enums.EAcType.EAcType_killBosses].achieved)
                return;

            numBossesKilled++;

            if (numBossesKilled < 8)
                return;

            awardAchievement(Enums.EAcType.EAcType_killBosses);
        }

        /// <summary>
        /// Counts calls outside survival and boss-rush modes and awards on the tenth since reset();
        /// once the achievement is held, the counter stops changing.
        /// </summary>
        public void checkDareDevil()
        {
            if (game.survivalMode)
                return;

            if (game.bossRush)
                return;

            if (info[(int)Enums.EAcType.EAcType_dareDevil].achieved)
                return;

            numDareDevils++;

            if (numDareDevils < 10)
                return;

            awardAchievement(Enums.EAcType.EAcType_dareDevil);
        }

        public void clearKillStreak()
        {
            numKillsInStreak = 0;
        }

        /// <summary>
        /// The counter goes up by one per call and restarts only through clearKillStreak or
        /// reset(); in chill mode calls neither count nor award.
        /// </summary>
        public void check100KillStreak()
        {
            if (info[(int)Enums.EAcType.EAcType_killStreak].achieved)
                return;

            if (game.chillMode)
                return;

            numKillsInStreak++;

            if (numKillsInStreak < 1000)
                return;

            awardAchievement(Enums.EAcType.EAcType_killStreak);
        }

        public void set25tracksCleared()
        {
            if (!game.hackCheckSumOk2)
            {
                game.setGameMode(Enums.EgameMode.EgameMode_Exit);
                return;
            }

            awardAchievement(Enums.EAcType.EAcType_25TracksCleared);
        }

        public void set50tracksCleared()
        {
            awardAchievement(Enums.EAcType.EAcType_50TracksCleared);
        }

        public void set100tracksCleared()
        {
            awardAchievement(Enums.EAcType.EAcType_100TracksCleared);
        }

        public void setLevelUp()
        {
            awardAchievement(Enums.EAcType.EAcType_levelUp);
        }

        public void setLevelHalfWay()
        {
            awardAchievement(Enums.EAcType.EAcType_levelHalfWay);
        }

        public void setLevelElite()
        {
            awardAchievement(Enums.EAcType.EAcType_levelElite);
        }

        public void setFastBossKill()
        {
            awardAchievement(Enums.EAcType.EAcType_fastBossKill);
        }

        public void setSurvive5mins()
        {
            awardAchievement(Enums.EAcType.EAcType_survival5Mins);
        }

        public void setSurvive10mins()
        {
            awardAchievement(Enums.EAcType.EAcType_survival10Mins);
        }

        public void setSurvive15mins()
        {
            awardAchievement(Enums.EAcType.EAcType_survival15Mins);
        }

        public void setSurvive20mins()
        {
            awardAchievement(Enums.EAcType.EAcType_survival20Mins);
        }

        /// <summary>
        /// Counts the entries whose achieved flag is set, giving a value from 0 up to
        /// EAcType_numTypes.
        /// </summary>
        public int getNumComplete()
        {
            int i;
            int idx = 0;

            for (i = 0; i < (int)Enums.EAcType.EAcType_numTypes; i++)
            {
                if (info[i].achieved)
                    idx++;
            }

            return idx;
        }

        public void setUnlockAllPerks()
        {
            awardAchievement(Enums.EAcType.EAcType_unlockAllPerks);
        }

        public void setMaxOutAPerk()
        {
            awardAchievement(Enums.EAcType.EAcType_allUpgradesForAPerk);
        }

        public void setMaxOutAllPerks()
        {
            awardAchievement(Enums.EAcType.EAcType_maxOutAllPerks);
        }

        public void setCashGrab()
        {
            awardAchievement(Enums.EAcType.EAcType_collect10000);
        }

        /// <summary>
        /// Requires Insane difficulty, no chill mode, no head-to-head, and at least 240 seconds of
        /// song time; checkSuicideTrack applies the same rules for Suicidal.
        /// </summary>
        public void checkInsaneTrack()
        {
            if (info[(int)Enums.EAcType.EAcType_completeInsaneTrack].achieved)
                return;

            if (game.chillMode)
                return;

            if (game.gameMgr.gameDifficulty != Enums.Edifficulty.Edifficulty_Insane)
                return;

            if (game.head2head)
                return;

            if (game.music.getSongTimePlayedInSecs() < 240)
                return;

            awardAchievement(Enums.EAcType.EAcType_completeInsaneTrack);
        }

        public void checkSuicideTrack()
        {
            if (info[(int)Enums.EAcType.EAcType_completeSuicidalTrack].achieved)
                return;

            if (game.chillMode)
                return;

            if (game.head2head)
                return;

            if (game.music.getSongTimePlayedInSecs() < 240)
                return;

            if (game.gameMgr.gameDifficulty != Enums.Edifficulty.Edifficulty_Suicidal)
                return;

            awardAchievement(Enums.EAcType.EAcType_completeSuicidalTrack);
        }

        public void setMissileKills()
        {
            awardAchievement(Enums.EAcType.EAcType_1000KillsWithMissiles);
        }

        public void setBeamKills()
        {
            awardAchievement(Enums.EAcType.EAcType_1000KillsWithUltraBeam);
        }

        public void setNumReflects()
        {
            awardAchievement(Enums.EAcType.EAcType_1000Reflects);
        }

        /// <summary>
        /// hitId indexes shipMgr.ship, and -1 means no hit. A hit counts as a kill only when that
        /// ship is no longer in use and is dying, and chill mode counts nothing.
        /// </summary>
        public void checkUltraBeamKills(int hitId)
        {
            if (game.chillMode)
                return;

            if (hitId == -1)
                return;

            Cship s = game.shipMgr.ship[hitId];
            if ((s.inUse) || (!s.isDying))
                return;

            // The lifetime stat in statsMgr keeps rising even after the achievement is held,
            // unlike the per-run numUltraBeamKills below, which clearUltraBeamKills or reset()
            // zeroes.
            game.statsMgr.setBeamKills(game.statsMgr.getBeamKills() + 1);

            if (info[(int)Enums.EAcType.EAcType_Kill20WithUltraBeam].achieved)
                return;

            numUltraBeamKills++;

            if (numUltraBeamKills > 150)
            {
                awardAchievement(Enums.EAcType.EAcType_Kill20WithUltraBeam);
            }
        }

        public void clearUltraBeamKills()
        {
            numUltraBeamKills = 0;
        }

        public void checkNumReflects()
        {
            if (info[(int)Enums.EAcType.EAcType_Reflect30WithShield].achieved)
                return;

            if (game.chillMode)
                return;

            // Per-run reflect counter, zeroed by clearNumReflects or reset(); chill mode neither
            // counts nor awards.
            numReflects++;

            if (numReflects > 150)
            {
                awardAchievement(Enums.EAcType.EAcType_Reflect30WithShield);
            }
        }

        public void clearNumReflects()
        {
            numReflects = 0;
        }

        public void setVisitMusicWebsite()
        {
            if (info[(int)Enums.EAcType.EAcType_VisitMusiciansSite].achieved)
                return;

            awardAchievement(Enums.EAcType.EAcType_VisitMusiciansSite);
            // A save is requested right after the award attempt, so a fresh unlock is persisted at
            // once; the request is made even when awardAchievement refused.
            game.saveMgr.requestSave();
        }

        public void checkMusicTour()
        {
            if (info[(int)Enums.EAcType.EAcType_CompleteBuiltInTracks].achieved)
                return;

            // The decision rests entirely on playerMgr's check over the built-in tracks.
            if (game.playerMgr.checkBuiltInScoreOverAMillion())
            {
                awardAchievement(Enums.EAcType.EAcType_CompleteBuiltInTracks);
            }
        }

        public void incLivesLost()
        {
            numLivesLost++;
        }

        public void incMinesHit()
        {
            numMinesHit++;
        }

        public void checkMineSweeper()
        {
            if (info[(int)Enums.EAcType.EAcType_50Mines].achieved)
                return;

            // Needs at least 50 mine hits with no lives lost since reset(); incMinesHit and
            // incLivesLost feed the two counters.
            if (numLivesLost == 0 && numMinesHit >= 50)
            {
                awardAchievement(Enums.EAcType.EAcType_50Mines);
            }
        }

        public void checkTugOfWar()
        {
            if (info[(int)Enums.EAcType.EAcType_TugOfWar].achieved)
                return;

            // Only flags contact for the current frame; the timing and the award happen in
            // process().
            tugOfWarContact = true;
        }

        public void check5Bosses()
        {
            if (info[(int)Enums.EAcType.EAcType_5BossesOnScreen].achieved)
                return;

            // Only counts in boss-rush mode.
            if (!game.bossRush)
                return;


            int numBosses = 0;
            int i, j;
            j = 0;

            // j advances in step with i, so each ship slot from 0 to MaxShips - 1 is examined
            // once. In-use ships of the snake head, super boss and mini boss types each add one,
            // and the active flocks from shipMgr are added afterwards.
            for (i = 0; i < Enums.MaxShips; i++)
            {
                Cship ship = game.shipMgr.ship[j];

                if (ship.inUse)
                {
                    if (ship.shipType == Enums.EshipType.EshipType_SnakeHead)
                        numBosses++;
                    if (ship.shipType == Enums.EshipType.EshipType_SuperBoss)
                        numBosses++;
                    if (ship.shipType == Enums.EshipType.EshipType_MiniBoss)
                        numBosses++;
                }

                j++;
            }

            numBosses += game.shipMgr.getNumFlocksActive();

            if (numBosses == 4)
            {
                awardAchievement(Enums.EAcType.EAcType_5BossesOnScreen);
            }
        }

        public void setWave50()
        {
            awardAchievement(Enums.EAcType.EAcType_Wave50BossRush);
        }

        public void checkStriptease()
        {

        }
    }
}
