/*
 * Keeps, for each player slot, a score multiplier, counts of collected volume and power pickups,
 * stocks and charge of three fireable powerups, and the timers that raise the multiplier for
 * surviving and for holding fire. It also owns a fixed ring of floating pickup slots that killed
 * ships fill and players empty by touching them. The game calls init once, then resetMultiplier
 * when play starts, then process and draw every frame. Inside process, shipKilled rolls drops into
 * addPickUp, and grabPickup applies the effect and frees the slot. Outside head-to-head most
 * methods fold any player index onto slot 0, so co-op players share one multiplier and one set of
 * counts; online, only the host creates pickups and each machine changes only its own player's
 * multiplier, sending the value to the peer.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Net;

namespace Beat_Hazard_XNA
{
    public class CmultiplierMgr
    {
        /// <summary>
        /// Owning game object, set by init; every other subsystem and all screen, mode and timing
        /// values are reached through it.
        /// </summary>
        private Game1 game;
        /// <summary>
        /// Dare-devil time built up since the last reset, read through getTotalDareDevilTimer;
        /// unlike dareDevilTimer it keeps growing when a reward is paid.
        /// </summary>
        private float[] totalDareDevilTimer;
        /// <summary>
        /// Running dare-devil time; each time it passes 5 the multiplier rises and it restarts from
        /// 0.
        /// </summary>
        private float[] dareDevilTimer;
        /// <summary>
        /// Time survived since the last death or reset; passing 30 awards multiplier and restarts
        /// it.
        /// </summary>
        private float[] survivorTimer;
        /// <summary>
        /// Multiplier per slot; the decrements clamp it at 1 and process pulls anything above 600
        /// back to 600.
        /// </summary>
        private int[] currMultiplier;
        /// <summary>
        /// Volume pickups collected per slot; together with a full power count this makes the slot
        /// a Beat Hazard, and the larger count sets the music loudness.
        /// </summary>
        private int[] numVolPickups;
        private int[] numPowPickups;
        /// <summary>
        /// Stock of each fireable powerup as [slot, pickup type value]; only the three powerup type
        /// values are used as the second index, so they must stay below 4.
        /// </summary>
        private int[,] numPowerups;
        /// <summary>
        /// Charge per powerup, rising by 5 per second in processPowerups and zeroed on firing;
        /// firing needs at least 1, so a powerup can fire again 0.2 seconds after use.
        /// </summary>
        private float[,] powerupCharge;
        /// <summary>
        /// Size pulse of the multiplier readout: set to 3 on every change and decayed back to 1 by
        /// process.
        /// </summary>
        private float[] pulse;
        /// <summary>
        /// Fixed pool of pickup slots, reused in ring order instead of being allocated per drop.
        /// </summary>
        private CpickUp[] pickup;
        /// <summary>
        /// Last slot written; it is advanced before each write, so the slot after it is overwritten
        /// next whether or not it is still live.
        /// </summary>
        private int pickUpIdx;
        /// <summary>
        /// Blink clock for draw: counts down from 0.2 and wraps, and pickups in their last second
        /// show only while it is at least 0.1.
        /// </summary>
        private float flash;
        /// <summary>
        /// Angle of the spark pair emitted around each pickup; grows 0.1 radian per process call
        /// and is kept within one turn.
        /// </summary>
        private float sparkRot;
        /// <summary>
        /// Whether each slot currently holds full volume and power counts; checkBeatHazard keeps it
        /// so the entry effect fires once per entry.
        /// </summary>
        private bool[] isBeatHazard;
        /// <summary>
        /// Countdown to the next multiplier rain for a slot whose player has that perk.
        /// </summary>
        private float[] rainTimer;
        /// <summary>
        /// Acceptance weight per pickup type value for the retry loop in shipKilled: a drawn type
        /// is kept only when its weight exceeds a fresh roll in [0, 1), so a weight of 0 never
        /// passes.
        /// </summary>
        private float[] pickupRelativeProb;
        /// <summary>
        /// Drop chance per ship type, doubled before the roll in shipKilled.
        /// </summary>
        private float[] shipDropProb;

        /// <summary>
        /// Reads the slot exactly as given, with none of the head-to-head folding used by the other
        /// getters.
        /// </summary>
        public float getPulse(int idx) { return pulse[idx]; }

        /// <summary>
        /// Loudness follows the best volume count: with 3 volume pickups the factor is 0.3 + 3 x
        /// 0.14 = 0.72 of master volume, and with none it is 0.3.
        /// </summary>
        public void resetMusicVolume() { game.music.setMusicVolume(game.masterVolume * (0.3f + (getMaxVolPickups() * 0.14f))); }

        /// <summary>
        /// Allocates nothing; init must run before any other method touches the arrays.
        /// </summary>
        public CmultiplierMgr()
        {
        }

        /// <summary>
        /// Builds every per-player array with two entries, marks all pickup slots free and starts
        /// both rain countdowns at 30. Multipliers stay at 0 and pickup counts at 0 until
        /// resetMultiplier runs.
        /// </summary>
        public void init(Game1 gamePtr)
        {
            game = gamePtr;

            pickup = new CpickUp[Enums.numPickUps];
            for (int idx = 0; idx < Enums.numPickUps; idx++)
            {
                pickup[idx] = new CpickUp();
                pickup[idx].inUse = false;
            }

            pulse = new float[2];
            pulse[0] = 1.0f;
            pulse[1] = 1.0f;

            sparkRot = 0.0f;
            rainTimer = new float[2];
            rainTimer[0] = 30.0f;
            rainTimer[1] = 30.0f;

            numVolPickups = new int[2];
            totalDareDevilTimer = new float[2];
            dareDevilTimer = new float[2];
            survivorTimer = new float[2];

            currMultiplier = new int[2];
            numPowPickups = new int[2];
            numPowerups = new int[2, 4];
            powerupCharge = new float[2, 4];
            isBeatHazard = new bool[2];

            // The initializer length must equal EpickupType_numTypes or the array does not
            // compile, so adding a pickup type means adding a weight here at its enum position.
            pickupRelativeProb = new float[(int)Enums.EpickupType.EpickupType_numTypes] {    0.1f,  //Enums.EpickupType.EpickupType_reflectFire
                                                    0.15f,  //Enums.EpickupType.EpickupType_missileWingman
                                                    0.15f,  //Enums.EpickupType.EpickupType_ultraBeam
                                                    0.8f,   //Enums.EpickupType.EpickupType_multiplier
                                                    0.2f,   //Enums.EpickupType.EpickupType_multiplier5
                                                    0.05f,   //Enums.EpickupType.EpickupType_multiplier10
                                                    0.0f,   //Enums.EpickupType.EpickupType_score10k,
                                                    0.0f,   //Enums.EpickupType.EpickupType_score50k,
                                                    0.0f,   //Enums.EpickupType.EpickupType_score100k,
                                                    0.0f,   //Enums.EpickupType.EpickupType_superBomb
                                                    1.0f,   //Enums.EpickupType.EpickupType_powPickup,
                                                    1.0f,    //Enums.EpickupType.EpickupType_volPickup,
                                                    0.9f,   //Enums.EpickupType.EpickupType_cashPickup,
                                                    0.0f};  //Enums.EpickupType.EpickupType_timePickup

            #region shipDropProb

            // Indexed by the ship type cast to int, so entries must stay in ship enum order and
            // the count must equal EshipType_NumTypes.
            shipDropProb = new float[(int)Enums.EshipType.EshipType_NumTypes] {
                0.3f,   //EshipType_AsteroidB
                0.0f,   //EshipType_AsteroidM
                0.0f,   //EshipType_AsteroidS
                0.3f,   //EshipType_MagAsteroidB
                0.0f,   //EshipType_MagAsteroidM
                0.0f,   //EshipType_MagAsteroidS
                0.0f,   //EshipType_FlockBlob
                0.05f,  //EshipType_Scout
                0.05f,  //EshipType_ArmedScout
                0.05f,  //EshipType_Fighter
                0.4f,   //EshipType_BullDog
                0.4f,   //EshipType_MineShip
                0.4f,   //EshipType_Reaper
                0.01f,  //EshipType_Pulsar
                0.4f,   //EshipType_Stalker
                0.4f,   //EshipType_Repulser
                0.4f,   //EshipType_MiniSnake
                1.0f,   //EshipType_MiniBoss
                1.0f,   //EshipType_SuperBoss
                1.0f,   //EshipType_SnakeHead
                0.0f,   //EshipType_FlockBossMiddle
                0.1f,   //EshipType_InvaderLine
                0.0f,   //EshipType_InvaderCircle
                0.0f,   //EshipType_InvaderChevron
                0.0f,   //EshipType_InvaderTwister
                0.0f,   //EshipType_InvaderDead
                0.0f,   //EshipType_SnakeBody
                0.0f,   //EshipType_SnakeBodyDead
                0.0f,   //EshipType_SnakeTail
                0.0f,   //EshipType_FlockBossArmSegment
                0.0f,   //EshipType_Mine
                0.0f,   //EshipType_Missile
                0.0f,   //EshipType_Disc
                0.0f    //EshipType_WingmanMissile
            };

            #endregion
        }

        public void loadContent()
        {
        }

        /// <summary>
        /// Runs once per frame. The first loop covers two slots only in head-to-head and handles
        /// the readout pulse and both multiplier timers; the second covers two slots only in co-op
        /// and handles powerup buttons, pickup movement and collection, and the 600 cap. The rain
        /// loop reuses the co-op count.
        /// </summary>
        public void process()
        {
            int idxMax = 1;
            sparkRot += 0.1f;
            if (sparkRot > 2 * MathHelper.Pi)
                sparkRot -= 2 * MathHelper.Pi;
            if (game.head2head == true) idxMax = 2;
            for (int idx = 0; idx < idxMax; idx++)
            {
                // The pulse shrinks 1% per frame, so from 3 it needs about 110 frames to reach 1;
                // the floor keeps it from settling below 1.
                if (pulse[idx] > 1.0f)
                {
                    pulse[idx] *= 0.99f;
                    if (pulse[idx] < 1.0f) pulse[idx] = 1.0f;
                }
                processNoFireTimer(idx);
                processSurvivorTimer(idx);
            }
            if (game.coop == true) idxMax = 2; else idxMax = 1;
            for (int idx = 0; idx < idxMax; idx++)
            {
                processPowerups(idx);
                processPickUps(idx);
                // The cap is applied here rather than in incMultiplier, so a value above 600 can
                // exist, and be sent online, until this check runs.
                int maxMultiplier = 600;
                if (currMultiplier[idx] > maxMultiplier)
                {
                    currMultiplier[idx] = maxMultiplier;
                    game.setHacks();
                }
            }

            for (int idx = 0; idx < idxMax; idx++)
            {
                // After the first rain, showers repeat every 30 seconds minus the perk bonus; a
                // bonus of 10 gives one every 20 seconds.
                if (game.perkMgr.isEnabled(game.perkMgr.getOnlineIdx(idx), Enums.Eperk.Eperk_MultiplierRain, false, false))
                {
                    rainTimer[idx] -= game.frameTimeX;
                    if (rainTimer[idx] < 0.0f)
                    {
                        rainTimer[idx] = 30.0f - game.perkMgr.getPerkBonus(game.perkMgr.getOnlineIdx(idx), Enums.Eperk.Eperk_MultiplierRain);
                        for (int n = 0; n < 4; n++)
                        {
                            Vector2 pos = new Vector2();
                            // Four pickups start on the top edge at X from 300 to width - 301; the
                            // first is worth 5 and the others 1, and the rain and override flags
                            // let them skip the active-pickup limit and the edge clamp.
                            pos.X = 300.0f + (float)game.rand.Next(game.width - 600);
                            pos.Y = 0;
                            if (n == 0)
                                game.multiplierMgr.addPickUp(pos, Enums.EpickupType.EpickupType_multiplier5, true, true);
                            else
                                game.multiplierMgr.addPickUp(pos, Enums.EpickupType.EpickupType_multiplier, true, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Outside head-to-head every caller reads slot 0, the shared multiplier.
        /// </summary>
        public int getMultiplier(int idx)
        {
            if (game.head2head == false)
                idx = 0;
            return currMultiplier[idx];
        }

        /// <summary>
        /// Starts play for a slot: multiplier 1 plus the ExtraMultiplier bonus, all timers zero,
        /// pickup counts at their start perk bonuses, every pickup slot freed, all powerups fully
        /// charged and stocks set from their enabling perks.
        /// </summary>
        public void resetMultiplier(int idx)
        {
            if (game.head2head == false)
                idx = 0;
            currMultiplier[idx] = 1 + (int)game.perkMgr.getPerkBonus(game.perkMgr.getOnlineIdx(idx), Enums.Eperk.Eperk_ExtraMultiplier);
            game.setHacks();
            dareDevilTimer[idx] = 0.0f;
            survivorTimer[idx] = 0.0f;
            totalDareDevilTimer[idx] = 0.0f;
            numVolPickups[idx] = (int)game.perkMgr.getPerkBonus(game.perkMgr.getOnlineIdx(idx), Enums.Eperk.Eperk_StartWithNumVol);
            numPowPickups[idx] = (int)game.perkMgr.getPerkBonus(game.perkMgr.getOnlineIdx(idx), Enums.Eperk.Eperk_StartWithNumPow);
            isBeatHazard[idx] = false;
            // The flag is cleared first so that starting with full counts counts as a fresh entry
            // and plays the stamp effect.
            checkBeatHazard(idx);
            if (idx == 0)   //Only need to do this once as we have only one music player.
                game.music.setMusicVolume(game.masterVolume * (0.3f + (getMaxVolPickups() * 0.14f)));
            
            // Frees every slot in the pool, including pickups near the other player, because both
            // players share it.
            int n = 0;
            int idx2 = 0;
            while (n < Enums.numPickUps)
            {
                CpickUp pickup2 = pickup[idx2];
                pickup2.inUse = false;
                n++;
                idx2++;
            }

            game.setHacks();
            // The first shower comes sooner than later ones, after 3 - 2 x bonus seconds; a bonus
            // of 1 gives 1 second, and any result at or below 0 rains on the next process call.
            rainTimer[idx] = 3.0f - (game.perkMgr.getPerkBonus(game.perkMgr.getOnlineIdx(idx), Enums.Eperk.Eperk_MultiplierRain) * 2.0f);

            // A charge of 1 lets each powerup fire at once, provided a stock is present.
            powerupCharge[idx, (int)Enums.EpickupType.EpickupType_missileWingman] = 1.0f;
            powerupCharge[idx, (int)Enums.EpickupType.EpickupType_reflectFire] = 1.0f;
            powerupCharge[idx, (int)Enums.EpickupType.EpickupType_ultraBeam] = 1.0f;
            numPowerups[idx, (int)Enums.EpickupType.EpickupType_missileWingman] = 0;
            numPowerups[idx, (int)Enums.EpickupType.EpickupType_reflectFire] = 0;
            numPowerups[idx, (int)Enums.EpickupType.EpickupType_ultraBeam] = 0;

            // Each enabling perk grants one stock plus its Extra perk bonus; without the perk the
            // stock stays 0, so processPowerups never fires it.
            if (game.perkMgr.isEnabled(game.perkMgr.getOnlineIdx(idx), Enums.Eperk.Eperk_MicroMissiles_Enable, false, false) == true)
            {
                numPowerups[idx, (int)Enums.EpickupType.EpickupType_missileWingman] = 1;
                numPowerups[idx, (int)Enums.EpickupType.EpickupType_missileWingman] += (int)game.perkMgr.getPerkBonus(game.perkMgr.getOnlineIdx(idx), Enums.Eperk.Eperk_ExtraMicroMissile);
            }

            if (game.perkMgr.isEnabled(game.perkMgr.getOnlineIdx(idx), Enums.Eperk.Eperk_ReflectShield_Enable, false, false) == true)
            {
                numPowerups[idx, (int)Enums.EpickupType.EpickupType_reflectFire] = 1;
                numPowerups[idx, (int)Enums.EpickupType.EpickupType_reflectFire] += (int)game.perkMgr.getPerkBonus(game.perkMgr.getOnlineIdx(idx), Enums.Eperk.Eperk_ExtraReflectShield);
            }

            if (game.perkMgr.isEnabled(game.perkMgr.getOnlineIdx(idx), Enums.Eperk.Eperk_UltraBeam_Enable, false, false) == true)
            {
                numPowerups[idx, (int)Enums.EpickupType.EpickupType_ultraBeam] = 1;
                numPowerups[idx, (int)Enums.EpickupType.EpickupType_ultraBeam] += (int)game.perkMgr.getPerkBonus(game.perkMgr.getOnlineIdx(idx), Enums.Eperk.Eperk_ExtraUltraBeam);
            }
        }

        /// <summary>
        /// Penalty path: takes 20 off the multiplier but not below 1 (15 becomes 1), restarts the
        /// dare-devil and survivor timers and pulses the readout.
        /// </summary>
        public void decMultiplier(int idx)
        {
            // Online, the host changes only slot 0 and a client only slot 1, so each machine
            // alters its own player's value and sends it with sendMultiplierValue.
            if (game.online == true)
            {
                if (game.onlineMgr.isHost() == true && idx == 1)
                    return;
                if (game.onlineMgr.isHost() == false && idx == 0)
                    return;
            }
            if (game.head2head == false)
                idx = 0;
            pulse[idx] = 3.0f;
            currMultiplier[idx] -= 20;
            currMultiplier[idx] = Math.Max(1, currMultiplier[idx]);
            totalDareDevilTimer[idx] = 0.0f;
            dareDevilTimer[idx] = 0.0f;
            survivorTimer[idx] = 0.0f;
            game.setHacks();
            // The value goes over the network as a short, after the clamp to at least 1.
            if (game.online == true)
                game.onlineMgr.sendMultiplierValue((short)currMultiplier[idx]);
        }

        /// <summary>
        /// Same guards and floor of 1 as decMultiplier, but takes off 1 and leaves the timers and
        /// pulse as they are.
        /// </summary>
        public void decMultiplierBy1(int idx)
        {
            if (game.online == true)
            {
                if (game.onlineMgr.isHost() == true && idx == 1)
                    return;
                if (game.onlineMgr.isHost() == false && idx == 0)
                    return;
            }

            if (game.head2head == false)
                idx = 0;
            currMultiplier[idx] -= 1;
            currMultiplier[idx] = Math.Max(1, currMultiplier[idx]);
            game.setHacks();
            if (game.online == true)
                game.onlineMgr.sendMultiplierValue((short)currMultiplier[idx]);
        }

        /// <summary>
        /// Has no upper bound of its own; process caps at 600 on its next pass. While slot 0 is at
        /// or above 100, every increase calls the achievement check again.
        /// </summary>
        public void incMultiplier(int idx, int amount)
        {
            if (game.online == true)
            {
                if (game.onlineMgr.isHost() == true && idx == 1)
                    return;
                if (game.onlineMgr.isHost() == false && idx == 0)
                    return;
            }

            if (game.head2head == false)
                idx = 0;
            currMultiplier[idx] += amount;
            pulse[idx] = 3.0f;
            if (currMultiplier[idx] >= 100 && idx == 0)
                game.achievementMgr.setTimes100Mul();
            game.setHacks();
            if (game.online == true)
                game.onlineMgr.sendMultiplierValue((short)currMultiplier[idx]);
        }

        /// <summary>
        /// Writes the given slot directly, with no online guard and no head-to-head folding, so it
        /// can set the slot that the guarded methods skip on this machine.
        /// </summary>
        public void onlineSetMultiplier(int idx, int amount)
        {
            currMultiplier[idx] = amount;
            game.setHacks();
        }

        /// <summary>
        /// Holding fire starts the dare-devil count again from nothing, so both the running and
        /// total times go to 0.
        /// </summary>
        public void clearDareDevilTimer(int idx)
        {
            if (game.head2head == false)
                idx = 0;
            dareDevilTimer[idx] = 0.0f;
            totalDareDevilTimer[idx] = 0.0f;
        }

        public float getDareDevilTimer(int idx)
        {
            if (game.head2head == false)
                idx = 0;
            return dareDevilTimer[idx];
        }

        public float getSurvivorTimer(int idx)
        {
            if (game.head2head == false)
                idx = 0;
            return survivorTimer[idx];
        }

        /// <summary>
        /// Places a pickup in the next ring slot. Normal drops are clamped 50 pixels inside the
        /// screen and drift toward the centre; rain drops keep their given position and fall.
        /// </summary>
        public void addPickUp(Vector2 pos, Enums.EpickupType type, bool overRideAmount, bool rain = false)
        {
            // Clients never create pickups here; the host reports each one with sendAddPickup.
            if (game.online == true && game.onlineMgr.isHost() == false)
                return;

            // Super bombs, override calls and any frame where a player is dying skip the limit;
            // otherwise a drop is refused once four pickups are live, so a fourth is accepted but
            // not a fifth.
            if (type != Enums.EpickupType.EpickupType_superBomb && overRideAmount == false)
            {
                if (game.isEitherPlayersDying() == false)
                {
                    if (numActivePickups() > 3)
                        return;
                }
            }
            // Because the index moves first, the first drop after init lands in slot 1, and a full
            // pool overwrites the oldest slot even if it is still live.
            pickUpIdx = (pickUpIdx + 1) % Enums.numPickUps;

            int idx = pickUpIdx;

            pickup[idx].inUse = true;
            pickup[idx].type = type;
            pickup[idx].pos = pos;
            pickup[idx].age = 0.0f;
            if (rain == false)
            {
                pickup[idx].pos.X = Math.Min(game.width - 50, pickup[idx].pos.X);
                pickup[idx].pos.X = Math.Max(50, pickup[idx].pos.X);
                pickup[idx].pos.Y = Math.Min(game.height - 50, pickup[idx].pos.Y);
                pickup[idx].pos.Y = Math.Max(50, pickup[idx].pos.Y);
            }
            // Lifetime of 7.5; processPickUps frees the slot when it runs out and draw blinks it
            // during the last 1.
            pickup[idx].timer = 7.5f;
            pickup[idx].vel.X = (float)((game.rand.NextDouble() - 0.5));    //range -0.5 to +0.5
            pickup[idx].vel.Y = (float)((game.rand.NextDouble() - 0.5));    //range -0.5 to +0.5
            // Rain falls straight down at 2 plus a random -0.2 to 0.3 per frame; super bombs fall
            // at exactly 2.
            if (rain == true)
            {
                pickup[idx].vel.X = 0;
                pickup[idx].vel.Y = 2;
                if (type != Enums.EpickupType.EpickupType_superBomb)
                {
                    pickup[idx].vel.Y += (float)((game.rand.NextDouble() * 0.5) - 0.2);
                }
            }
            else
            {
                // Each component is turned toward the screen centre: with width 1280, X 1000 and
                // vel.X 0.3, the velocity becomes -0.3. A pickup exactly on a centre line keeps
                // its sign.
                if (pickup[idx].pos.X > game.width / 2 && pickup[idx].vel.X > 0)
                    pickup[idx].vel.X *= -1.0f;
                if (pickup[idx].pos.Y > game.height / 2 && pickup[idx].vel.Y > 0)
                    pickup[idx].vel.Y *= -1.0f;
                if (pickup[idx].pos.X < game.width / 2 && pickup[idx].vel.X < 0)
                    pickup[idx].vel.X *= -1.0f;
                if (pickup[idx].pos.Y < game.height / 2 && pickup[idx].vel.Y < 0)
                    pickup[idx].vel.Y *= -1.0f;
            }
            // Invaders mode overrides the vertical speed with a steady fall of 2, whatever was
            // chosen above.
            if (game.invadersMode == true)
            {
                pickup[idx].vel.Y = 2.0f;
            }
            if (game.online == true)
                game.onlineMgr.sendAddPickup(idx, pickup[idx].type, pickup[idx].timer, pickup[idx].pos, pickup[idx].vel);

            // Either player's MoreMultipliers perk can add a bonus multiplier at the same spot;
            // with a bonus of 0.25 a dice below 0.25 adds one. The recursive call passes rain
            // true, so the extra pickup falls and cannot trigger another.
            if (rain == false)
            {
                if (game.perkMgr.isEnabled(game.perkMgr.getOnlineIdx(0), Enums.Eperk.Eperk_MoreMultipliers, false, false) ||
                    game.perkMgr.isEnabled(game.perkMgr.getOnlineIdx(1), Enums.Eperk.Eperk_MoreMultipliers, false, false))
                {
                    float dice = (float)game.rand.NextDouble();
                    if (dice < game.perkMgr.getPerkBonus(game.perkMgr.getOnlineIdx(0), Enums.Eperk.Eperk_MoreMultipliers) ||
                        dice < game.perkMgr.getPerkBonus(game.perkMgr.getOnlineIdx(1), Enums.Eperk.Eperk_MoreMultipliers))
                    {
                        addPickUp(pos, Enums.EpickupType.EpickupType_multiplier, true, true);
                    }
                }
            }
        }

        /// <summary>
        /// Same placement, drift and network report as the normal path of addPickUp, but with no
        /// active-pickup limit, no rain handling and no bonus multiplier.
        /// </summary>
        public void reallyAddPickUp(Vector2 pos, Enums.EpickupType type)
        {
            if (game.online == true && game.onlineMgr.isHost() == false)
                return;

            pickUpIdx = (pickUpIdx + 1) % Enums.numPickUps;

            int idx = pickUpIdx;

            pickup[idx].inUse = true;
            pickup[idx].type = type;
            pickup[idx].pos = pos;
            pickup[idx].age = 0.0f;
            pickup[idx].pos.X = Math.Min(game.width - 50, pickup[idx].pos.X);
            pickup[idx].pos.X = Math.Max(50, pickup[idx].pos.X);
            pickup[idx].pos.Y = Math.Min(game.height - 50, pickup[idx].pos.Y);
            pickup[idx].pos.Y = Math.Max(50, pickup[idx].pos.Y);
            pickup[idx].timer = 7.5f;
            pickup[idx].vel.X = (float)((game.rand.NextDouble() - 0.5));    //range -0.5 to +0.5
            pickup[idx].vel.Y = (float)((game.rand.NextDouble() - 0.5));    //range -0.5 to +0.5
            
            if (pickup[idx].pos.X > game.width / 2 && pickup[idx].vel.X > 0)
                pickup[idx].vel.X *= -1.0f;
            if (pickup[idx].pos.Y > game.height / 2 && pickup[idx].vel.Y > 0)
                pickup[idx].vel.Y *= -1.0f;
            if (pickup[idx].pos.X < game.width / 2 && pickup[idx].vel.X < 0)
                pickup[idx].vel.X *= -1.0f;
            if (pickup[idx].pos.Y < game.height / 2 && pickup[idx].vel.Y < 0)
                pickup[idx].vel.Y *= -1.0f;
            
            if (game.invadersMode == true)
            {
                pickup[idx].vel.Y = 2.0f;
            }
            if (game.online == true)
                game.onlineMgr.sendAddPickup(idx, pickup[idx].type, pickup[idx].timer, pickup[idx].pos, pickup[idx].vel);
        }

        /// <summary>
        /// Fills the slot at the index given instead of the next ring slot, and does not move
        /// pickUpIdx or clamp the position.
        /// </summary>
        public void addPickupOnline(int idx, Enums.EpickupType type, float timer, Vector2 pos, Vector2 vel)
        {
            CpickUp pickup2 = pickup[idx];
            pickup2.inUse = true;
            pickup2.age = 0.0f;
            pickup2.pos.X = pos.X;
            pickup2.pos.Y = pos.Y;
            pickup2.vel.X = vel.X;
            pickup2.vel.Y = vel.Y;
            pickup2.timer = timer;
            pickup2.type = type;
        }

        /// <summary>
        /// Draws in two passes so every pickup's glow and flares lie under every pickup icon.
        /// </summary>
        public void draw()
        {
            Color col = Color.White;
            int idx;
            int idx2 = 0;
            float rot;
            float intensity = 0.0f;

            // The blink clock wraps from below 0 back to 0.2, so each blink cycle lasts 0.2
            // seconds.
            flash -= game.frameTimeX; if (flash < 0.0f) flash = 0.2f;

            idx = 0;
            idx2 = 0;

            CpickUp pickup2;
            while (idx2 < Enums.numPickUps)
            {
                pickup2 = pickup[idx];
                if (pickup2.inUse == true)
                {
                    // On about half of all frames each live pickup emits two sparks on opposite
                    // sides at sparkRot.
                    if (game.rand.NextDouble() > 0.5)
                    {
                        game.effectMgr.thrustExplo(pickup2.pos, sparkRot);
                        game.effectMgr.thrustExplo(pickup2.pos, sparkRot + (float)Math.PI);
                    }
                    // A pickup with less than 1 left on its timer is drawn only while flash is at
                    // least 0.1, so it blinks before it expires.
                    if (pickup2.timer >= 1.0f || flash >= 0.1f)
                    {
                        for (int n2 = 0; n2 < 5; n2++)
                        {
                            // Flare angle in [0, 6) is offset by 0.6 and mirrored on odd flares;
                            // brightness adds the music sample power at n2 x 20, so the flares
                            // move with the song.
                            float ang = (float)game.rand.NextDouble() * 6;//0 - 6
                            rot = 0.6f + ang;        //0.6 - 6.6
                            if (n2 % 2 == 1) rot = -rot;
                            intensity = 0.05f + game.music.getSamplePower(n2 * 20) + ang;
                            col = Color.Orange; col.A = 220;
                            game.spriteDraw(null, pickup2.pos, col, rot, intensity * 0.4f, false, Enums.Esprite.Esprite_flare);
                        }
                        // Fades in over the first 0.2 of age: an age of 0.1 gives half strength.
                        intensity = Math.Min(1.0f, pickup2.age * 5);
                        // col still holds the last flare's orange with alpha 220, so the glow is
                        // drawn orange.
                        game.spriteDraw(null, pickup2.pos, col, 0.0f, intensity*1.5f*0.4f, true, Enums.Esprite.Esprite_glow);
                    }
                }
                idx2++;
                idx++;
            }

            idx = 0;
            idx2 = 0;
            while (idx2 < Enums.numPickUps)
            {
                pickup2 = pickup[idx];
                if (pickup2.inUse == true)
                {
                    if (pickup2.timer >= 1.0f || flash >= 0.1f)
                    {
                        // Score pickups and any unlisted type fall back to the plain multiplier
                        // icon.
                        Enums.Esprite spriteIdx = Enums.Esprite.Esprite_Multiplier;
                        col = Color.White;
                        switch (pickup2.type)
                        {
                            case Enums.EpickupType.EpickupType_reflectFire:
                                spriteIdx = Enums.Esprite.Esprite_PowerupReflectFire;
                                break;
                            case Enums.EpickupType.EpickupType_missileWingman:
                                spriteIdx = Enums.Esprite.Esprite_PowerupMissileWingman;
                                break;
                            case Enums.EpickupType.EpickupType_ultraBeam:
                                spriteIdx = Enums.Esprite.Esprite_PowerupUltraBeam;
                                break;
                            case Enums.EpickupType.EpickupType_multiplier:
                                spriteIdx = Enums.Esprite.Esprite_Multiplier;
                                break;
                            case Enums.EpickupType.EpickupType_multiplier5:
                                spriteIdx = Enums.Esprite.Esprite_Multiplier5;
                                break;
                            case Enums.EpickupType.EpickupType_multiplier10:
                                spriteIdx = Enums.Esprite.Esprite_Multiplier10;
                                break;
                            case Enums.EpickupType.EpickupType_score10k:
                                spriteIdx = Enums.Esprite.Esprite_Multiplier;
                                break;
                            case Enums.EpickupType.EpickupType_score50k:
                                spriteIdx = Enums.Esprite.Esprite_Multiplier;
                                break;
                            case Enums.EpickupType.EpickupType_score100k:
                                spriteIdx = Enums.Esprite.Esprite_Multiplier;
                                break;
                            case Enums.EpickupType.EpickupType_superBomb:
                                spriteIdx = Enums.Esprite.Esprite_BombPickup;
                                break;
                            case Enums.EpickupType.EpickupType_powPickup:
                                spriteIdx = Enums.Esprite.Esprite_PowPickup;
                                break;
                            case Enums.EpickupType.EpickupType_volPickup:
                                spriteIdx = Enums.Esprite.Esprite_VolPickup;
                                break;
                            case Enums.EpickupType.EpickupType_cashPickup:
                                spriteIdx = Enums.Esprite.Esprite_CashPickup;
                                break;
                            default:
                                spriteIdx = Enums.Esprite.Esprite_Multiplier;
                                break;
                        }
                                            
                        intensity = Math.Min(1.0f, pickup2.age * 5);
                        game.spriteDraw(null, pickup2.pos, col, 0.0f, 0.55f * intensity, false, spriteIdx);                       
                    }
                }
                idx2++;
                idx++;
            }
        }

        /// <summary>
        /// On death both pickup counts fall to a perk floor of level bought / 2 + 1 (level 3 gives
        /// 2) when the start perk is enabled, and to 0 when it is not. Eight drops with super-boss
        /// odds are then rolled down the middle of the screen, and the music loudness and colours
        /// are refreshed.
        /// </summary>
        public void playerDied(int idx)
        {
            if (game.head2head == false)
                idx = 0;
            int n2;
            int val = numPowPickups[idx] + numVolPickups[idx];
            numVolPickups[idx] = 0;
            numPowPickups[idx] = 0;
            if (game.perkMgr.isEnabled(game.perkMgr.getOnlineIdx(idx), Enums.Eperk.Eperk_StartWithNumVol, false, false))
            {
                val = game.perkMgr.getLevelBought(game.perkMgr.getOnlineIdx(idx), Enums.Eperk.Eperk_StartWithNumVol, false);
                val /= 2;
                val += 1;
                numVolPickups[idx] = val;
            }
            if (game.perkMgr.isEnabled(game.perkMgr.getOnlineIdx(idx), Enums.Eperk.Eperk_StartWithNumPow, false, false))
            {
                val = game.perkMgr.getLevelBought(game.perkMgr.getOnlineIdx(idx), Enums.Eperk.Eperk_StartWithNumPow, false);
                val /= 2;
                val += 1;
                numPowPickups[idx] = val;
            }
            checkBeatHazard(idx);

            // Drop points run from 150 above the centre to 200 below in steps of 50; the override
            // flag skips the active-pickup limit, but each still passes through the client guard
            // and the drop roll in shipKilled.
            val = 8;
            Vector2 pos = Vector2.Zero;
            pos.X = game.width / 2.0f;
            pos.Y = game.height / 2.0f;
            pos.Y -= 200;
            for (n2 = 0; n2 < val; n2++)
            {
                pos.Y += 50;
                shipKilled(pos, Enums.EshipType.EshipType_SuperBoss, true);
            }
            game.music.setMusicVolume(game.masterVolume * (0.3f + (getMaxVolPickups() * 0.14f)));
            game.colourMgr.createNewColours();
        }

        /// <summary>
        /// Outside Playing and Intro every count getter reports the maximum instead of a stored
        /// count.
        /// </summary>
        public int getNumVolPickups(int idx)
        {
            if (game.head2head == false)
                idx = 0;
            if (game.gameMode == Enums.EgameMode.EgameMode_Playing || game.gameMode == Enums.EgameMode.EgameMode_Intro)
                return numVolPickups[idx];
            return Enums.MaxVolPickups;
        }

        /// <summary>
        /// In head-to-head a dead player is ignored and otherwise the larger count wins, so music
        /// loudness follows the stronger player; other modes use slot 0.
        /// </summary>
        public int getMaxVolPickups()
        {
            if (game.gameMode == Enums.EgameMode.EgameMode_Playing || game.gameMode == Enums.EgameMode.EgameMode_Intro)
            {
                if (game.head2head == true)
                {
                    if (game.isPlayerDead(0))
                        return numVolPickups[1];
                    if (game.isPlayerDead(1))
                        return numVolPickups[0];
                    return Math.Max(numVolPickups[0], numVolPickups[1]);
                }
                else
                {
                    return numVolPickups[0];
                }
            }

            return Enums.MaxVolPickups;
        }

        /// <summary>
        /// shipKilled uses the smaller count, so volume drops keep coming until both head-to-head
        /// players are full.
        /// </summary>
        public int getMinVolPickups()
        {
            if (game.gameMode == Enums.EgameMode.EgameMode_Playing || game.gameMode == Enums.EgameMode.EgameMode_Intro)
            {
                if (game.head2head == true)
                {
                    if (game.isPlayerDead(0))
                        return numVolPickups[1];
                    if (game.isPlayerDead(1))
                        return numVolPickups[0];
                    return Math.Min(numVolPickups[0], numVolPickups[1]);
                }
                else
                {
                    return numVolPickups[0];
                }
            }

            return Enums.MaxVolPickups;
        }

        public int getNumPowPickups(int idx)
        {
            if (game.head2head == false)
                idx = 0;
            if (game.gameMode == Enums.EgameMode.EgameMode_Playing || game.gameMode == Enums.EgameMode.EgameMode_Intro)
                return numPowPickups[idx];
            return Enums.MaxPowPickups;
        }

        /// <summary>
        /// Same rules as getMaxVolPickups, applied to the power counts.
        /// </summary>
        public int getMaxPowPickups()
        {
            if (game.gameMode == Enums.EgameMode.EgameMode_Playing || game.gameMode == Enums.EgameMode.EgameMode_Intro)
            {
                if (game.head2head == true)
                {
                    if (game.isPlayerDead(0))
                        return numPowPickups[1];
                    if (game.isPlayerDead(1))
                        return numPowPickups[0];
                    return Math.Max(numPowPickups[0], numPowPickups[1]);
                }
                else
                {
                    return numPowPickups[0];
                }
            }

            return Enums.MaxPowPickups;
        }

        /// <summary>
        /// Same rules as getMinVolPickups; shipKilled uses it to force and to stop power drops.
        /// </summary>
        public int getMinPowPickups()
        {
            if (game.gameMode == Enums.EgameMode.EgameMode_Playing || game.gameMode == Enums.EgameMode.EgameMode_Intro)
            {
                if (game.head2head == true)
                {
                    if (game.isPlayerDead(0))
                        return numPowPickups[1];
                    if (game.isPlayerDead(1))
                        return numPowPickups[0];
                    return Math.Min(numPowPickups[0], numPowPickups[1]);
                }
                else
                {
                    return numPowPickups[0];
                }
            }

            return Enums.MaxPowPickups;
        }


        /// <summary>
        /// Any type other than the three powerups leaves charge at 0 and returns false.
        /// </summary>
        public bool isPowerupCharged(int playerIdx, Enums.EpickupType type)
        {
            float charge = 0.0f;
            if (game.head2head == false)
                playerIdx = 0;
            switch (type)
            {
                case Enums.EpickupType.EpickupType_reflectFire:
                    charge = powerupCharge[playerIdx, (int)Enums.EpickupType.EpickupType_reflectFire];
                    break;
                case Enums.EpickupType.EpickupType_missileWingman:
                    charge = powerupCharge[playerIdx, (int)Enums.EpickupType.EpickupType_missileWingman];
                    break;
                case Enums.EpickupType.EpickupType_ultraBeam:
                    charge = powerupCharge[playerIdx, (int)Enums.EpickupType.EpickupType_ultraBeam];
                    break;
            }
            if (charge >= 1.0f)
                return true;
            return false;
        }

        /// <summary>
        /// Types with no stock return 0.
        /// </summary>
        public int getNumPowerups(int playerIdx, Enums.EpickupType type)
        {
            if (game.head2head == false)
                playerIdx = 0;
            switch (type)
            {
                case Enums.EpickupType.EpickupType_reflectFire:
                    return numPowerups[playerIdx, (int)Enums.EpickupType.EpickupType_reflectFire];
                case Enums.EpickupType.EpickupType_missileWingman:
                    return numPowerups[playerIdx, (int)Enums.EpickupType.EpickupType_missileWingman];
                case Enums.EpickupType.EpickupType_ultraBeam:
                    return numPowerups[playerIdx, (int)Enums.EpickupType.EpickupType_ultraBeam];
                default:
                    break;
            }
            return 0;
        }

        /// <summary>
        /// Any other type returns the white pixel sprite.
        /// </summary>
        public Enums.Esprite getPowerupSprite(Enums.EpickupType type)
        {
            switch (type)
            {
                case Enums.EpickupType.EpickupType_reflectFire:
                    return Enums.Esprite.Esprite_PowerupReflectFire; 
                case Enums.EpickupType.EpickupType_missileWingman:
                    return Enums.Esprite.Esprite_PowerupMissileWingman;                
                case Enums.EpickupType.EpickupType_ultraBeam:
                    return Enums.Esprite.Esprite_PowerupUltraBeam;
                default:
                    break;
            }
            return Enums.Esprite.Esprite_whitePixel;
        }

        public float getTotalDareDevilTimer(int idx)
        {
            if (game.head2head == false)
                idx = 0;
            return totalDareDevilTimer[idx];
        }

        public void addAsteroidPickUp(Vector2 pos)
        {
        }

        /// <summary>
        /// Fills both counts and sets the music straight to full master volume; checkBeatHazard
        /// then plays the entry effect if the slot was not already a Beat Hazard.
        /// </summary>
        public void makeBeatHazard(int idx)
        {
            if (game.head2head == false)
                idx = 0;
            numPowPickups[idx] = Enums.MaxPowPickups;
            numVolPickups[idx] = Enums.MaxVolPickups;
            game.music.setMusicVolume(1.0f * game.masterVolume);
            checkBeatHazard(idx);
        }

        /// <summary>
        /// Returns false outside Playing, even when the counts are full.
        /// </summary>
        public bool isPlayerBeatHazard(int idx)
        {
            if (game.gameMode != Enums.EgameMode.EgameMode_Playing)
                return false;
            if (game.head2head == false)
                idx = 0;
            return isBeatHazard[idx];
        }

        /// <summary>
        /// Applies a touched pickup to playerIdx, then frees its slot. With sendMsg false,
        /// sendGrabbedPickup is skipped and no grab is sent to the peer.
        /// </summary>
        public void grabPickup(int playerIdx, int pickupIdx, bool sendMsg)
        {
            CpickUp pickup2 = pickup[pickupIdx];
            Vector2 vel;
            vel = Vector2.Zero;
            // Ten debris sparks burst out with random velocities of up to 2.5 in each direction.
            for (int n = 0; n < 10; n++)
            {
                vel.X = ((float)game.rand.NextDouble() - 0.5f) * 5.0f;
                vel.Y = ((float)game.rand.NextDouble() - 0.5f) * 5.0f;
                game.effectMgr.thrustDebris(pickup2.pos, vel);
            }
            if (game.online == true)
            {
                if (sendMsg == true)
                    game.onlineMgr.sendGrabbedPickup(pickupIdx);
            }
            game.audioMgr.playBackWoosh(pickup2.pos);
            game.effectMgr.ring(pickup2.pos);
            switch (pickup2.type)
            {
                case Enums.EpickupType.EpickupType_multiplier:
                    // Multiplier pickups go through incMultiplier, so its online guard and
                    // head-to-head folding apply.
                    game.multiplierMgr.incMultiplier(playerIdx, 1);
                    break;
                case Enums.EpickupType.EpickupType_multiplier5:
                    game.multiplierMgr.incMultiplier(playerIdx, 5);
                    break;
                case Enums.EpickupType.EpickupType_multiplier10:
                    game.multiplierMgr.incMultiplier(playerIdx, 10);
                    break;
                case Enums.EpickupType.EpickupType_score10k:
                    game.gameMgr.incScore(playerIdx, 10000);
                    break;
                case Enums.EpickupType.EpickupType_score50k:
                    game.gameMgr.incScore(playerIdx, 50000);
                    break;
                case Enums.EpickupType.EpickupType_score100k:
                    game.gameMgr.incScore(playerIdx, 100000);
                    break;
                case Enums.EpickupType.EpickupType_superBomb:
                    game.gameMgr.setCurrNumSuperBombs(playerIdx, game.gameMgr.getCurrNumSuperBombs(playerIdx)+1);
                    break;
                case Enums.EpickupType.EpickupType_powPickup:
                    pickupPow(playerIdx);
                    break;
                case Enums.EpickupType.EpickupType_volPickup:
                    pickupVol(playerIdx);
                    break;
                case Enums.EpickupType.EpickupType_reflectFire:
                case Enums.EpickupType.EpickupType_missileWingman:
                case Enums.EpickupType.EpickupType_ultraBeam:
                    // Powerup stocks use slot 0 outside head-to-head and stop growing at 50.
                    int ourIdx = playerIdx;
                    if (game.head2head == false)
                        ourIdx = 0;
                    if (numPowerups[ourIdx, (int)pickup2.type] < 50)
                        numPowerups[ourIdx, (int)pickup2.type]++;
                    break;
                case Enums.EpickupType.EpickupType_cashPickup:
                    // Cash adds 10 to a single stored total, and only when the achievement manager
                    // accepts the player index.
                    if (game.achievementMgr.isIdxValid(playerIdx) == true)
                    {
                        game.statsMgr.setCash(game.statsMgr.getCash() + 10);
                    }
                    break;
                case Enums.EpickupType.EpickupType_timePickup:
                    game.gameMgr.incBossRushTime();
                    break;
            }
            pickup2.timer = 0.0f;
            pickup2.inUse = false;
        }

        /// <summary>
        /// Decides whether a destroyed ship drops a pickup and which type. Once the drop chance
        /// passes, it keeps drawing types until one passes every check and then calls addPickUp
        /// once.
        /// </summary>
        public void shipKilled(Vector2 pos, Enums.EshipType shipType, bool overrideAmmount = false)
        {
            if (game.online == true && game.onlineMgr.isHost() == false)
                return;

            // Each ship type's drop chance is doubled before the roll. A big asteroid at 0.3 drops
            // on 60% of kills, and types at 0.5 or more always drop. A 0.0 entry only drops when
            // NextDouble returns exactly 0.
            if ((float)(game.rand.NextDouble()) > shipDropProb[(int)shipType]*2)
                return;

            int val;
            float roll;
            while (true)
            {
                roll = (float)game.rand.NextDouble();
                // When the weaker player has at most one power pickup and no pickup is live, a
                // roll above 0.3 forces a power pickup, which is kept if its weight exceeds that
                // same roll.
                if (getMinPowPickups() <= 1 && numActivePickups() == 0 && roll > 0.3f)
                {
                    val = (int)Enums.EpickupType.EpickupType_powPickup;
                }
                else
                {
                    // Next(13) draws type values 0 to 12, so type value 13, the last weight in the
                    // table, is never drawn here.
                    val = game.rand.Next(13);
                }

                float prob = pickupRelativeProb[val];

                // A type with weight 0.8 is kept on rolls below 0.8: a roll of 0.5 keeps it, while
                // 0.9 starts a fresh roll and type draw.
                if (prob > roll)
                {
                    // Without ultra mode, the three powerups and the three score pickups are
                    // always rejected and redrawn.
                    if (game.ultra == false)
                    {
                        //Ultra switch
                        if (val == (int)Enums.EpickupType.EpickupType_reflectFire)
                            continue;
                        if (val == (int)Enums.EpickupType.EpickupType_missileWingman)
                            continue;
                        if (val == (int)Enums.EpickupType.EpickupType_ultraBeam)
                            continue;
                        if (val == (int)Enums.EpickupType.EpickupType_score10k)
                            continue;
                        if (val == (int)Enums.EpickupType.EpickupType_score50k)
                            continue;
                        if (val == (int)Enums.EpickupType.EpickupType_score100k)
                            continue;
                    }

                    //other maxes
                    if (val == (int)Enums.EpickupType.EpickupType_powPickup)
                    {
                        // Power and volume drops stop once the weaker player, or the only player,
                        // is at the maximum.
                        if (getMinPowPickups() == Enums.MaxPowPickups)
                            continue;
                    }
                    if (val == (int)Enums.EpickupType.EpickupType_volPickup)
                    {
                        if (getMinVolPickups() == Enums.MaxVolPickups)
                            continue;
                    }
                    if (val == (int)Enums.EpickupType.EpickupType_cashPickup)
                    {
                        if (game.chillMode == true)
                            continue;
                    }
                    // Cash and the two smaller score pickups need 5 seconds of song, and the x5
                    // and x10 multipliers need 30 seconds.
                    if (val == (int)Enums.EpickupType.EpickupType_cashPickup || val==(int)Enums.EpickupType.EpickupType_score10k || val == (int)Enums.EpickupType.EpickupType_score50k)
                    {
                        if (game.music.getSongTimePlayedInSecs() < 5.0f)
                            continue;
                    }
                    if (val == (int)Enums.EpickupType.EpickupType_multiplier5 || val == (int)Enums.EpickupType.EpickupType_multiplier10)
                    {
                        if (game.music.getSongTimePlayedInSecs() < 30.0f)
                            continue;
                    }
                    // The x5 and x10 multipliers are never given in head-to-head.
                    if (val == (int)Enums.EpickupType.EpickupType_multiplier5)
                    {
                        if (game.head2head == true)
                            continue;
                    }
                    if (val == (int)Enums.EpickupType.EpickupType_multiplier10)
                    {
                        if (game.head2head == true)
                            continue;
                    }
                    // Each powerup drop needs its enabling perk, checked for index 0 and for
                    // getOnlineIdx(1); if neither has it, the type is redrawn.
                    if (val == (int)Enums.EpickupType.EpickupType_missileWingman)
                    {
                        if (game.perkMgr.isEnabled(0, Enums.Eperk.Eperk_MicroMissiles_Enable, false, false) == false)
                        {
                            if (game.perkMgr.isEnabled(game.perkMgr.getOnlineIdx(1), Enums.Eperk.Eperk_MicroMissiles_Enable, false, false) == false)
                                continue;
                        }
                    }
                    if (val == (int)Enums.EpickupType.EpickupType_reflectFire)
                    {
                        if (game.perkMgr.isEnabled(0, Enums.Eperk.Eperk_ReflectShield_Enable, false, false) == false)
                        {
                            if (game.perkMgr.isEnabled(game.perkMgr.getOnlineIdx(1), Enums.Eperk.Eperk_ReflectShield_Enable, false, false) == false)
                                continue;
                        }
                    }
                    if (val == (int)Enums.EpickupType.EpickupType_ultraBeam)
                    {
                        if (game.perkMgr.isEnabled(0, Enums.Eperk.Eperk_UltraBeam_Enable, false, false) == false)
                        {
                            if (game.perkMgr.isEnabled(game.perkMgr.getOnlineIdx(1), Enums.Eperk.Eperk_UltraBeam_Enable, false, false) == false)
                                continue;
                        }
                    }
                    // The loop exits only after this call, so exactly one pickup comes from each
                    // successful drop roll.
                    addPickUp(pos, (Enums.EpickupType)val, overrideAmmount);
                    break;
                }
            }
        }

        /// <summary>
        /// Fires a powerup for player idx. In co-op outside head-to-head the charge and stock come
        /// from slot 0 while powerupMgr[idx] fires for the actual player. A running
        /// disableWeaponsTimer blocks it entirely. The stock is decremented without a check, so
        /// callers test it first, as processPowerups does.
        /// </summary>
        public void doPowerups(int idx, Enums.EpickupType type, bool sendMsg)
        {
            int playerIdx = idx;
            if (game.coop == true && game.head2head == false)
                playerIdx = 0;
            if (game.shipMgr.ship[playerIdx].disableWeaponsTimer > 0.0f)
                return;
            game.multiplierMgr.clearDareDevilTimer(idx);
            game.powerupMgr[idx].firePowerup(type);
            powerupCharge[playerIdx, (int)type] = 0.0f;
            numPowerups[playerIdx, (int)type]--;

            if (game.online == true)
            {
                if (sendMsg == true)
                    game.onlineMgr.sendDoPowerup(type);
            }
        }

        /// <summary>
        /// Adds 1 plus the ExtraSurvivor bonus each time 30 passes without a reset; a bonus of 2
        /// gives +3. The count pauses, without resetting, while a player is dying or the song has
        /// ended, and in head-to-head while that player has no lives.
        /// </summary>
        private void processSurvivorTimer(int idx)
        {
            if (game.head2head == false)
                idx = 0;
            if (game.head2head == false)
            {
                if (game.isEitherPlayersDying() == true || game.music.songFinished() == true)
                    return;
            }
            else if (game.gameMgr.getCurrNumLives(idx) == 0 || game.music.songFinished() == true)
                return;
            survivorTimer[idx] += game.frameTimeX;
            if (survivorTimer[idx] > 30.0f)
            {
                game.audioMgr.playUih2hChange();
                incMultiplier(idx, 1 + (int)game.perkMgr.getPerkBonus(game.perkMgr.getOnlineIdx(idx), Enums.Eperk.Eperk_ExtraSurvivor));
                survivorTimer[idx] = 0.0f;
                // On an online client a survivor award also asks the colour manager for new
                // colours.
                if (game.online == true && game.onlineMgr.isHost() == false)
                    game.colourMgr.createNewColours();
            }
        }

        /// <summary>
        /// Dare-devil count: grows while the right thumbstick X reads exactly 0, at a rate of the
        /// moving average / 5 held between 0.1 and 1 per second. An average of 2.5 gives 0.5 per
        /// second, so passing 5 takes 10 seconds. A negative average neither grows nor resets it.
        /// </summary>
        private void processNoFireTimer(int idx)
        {
            // idx2 picks the input device; an online client reads it at 1 - idx.
            int idx2 = idx;
            if (game.online == true && game.onlineMgr.isHost() == false)
                idx2 = 1 - idx;
            if (game.head2head == false)
                idx = 0;
            // In co-op both pads must be idle; any stick movement, a dying player or the end of
            // the song resets both timers.
            if (game.coop == true && game.head2head == false)
            {
                if (game.inputMgr.input[0].getThumbRightX() == 0.0f && game.inputMgr.input[1].getThumbRightX() == 0.0f)
                {
                    if (game.isEitherPlayersDying() == false && game.music.songFinished() == false)
                    {
                        if (game.gameMgr.getUnclampedMovingAve(0.01f, 5.8f) >= 0.0f)
                        {
                            float scale = Math.Min(1.0f, game.gameMgr.getUnclampedMovingAve(0.01f, 5.8f)/5);
                            scale = Math.Max(0.1f, scale);
                            scale *= game.frameTimeX;
                            dareDevilTimer[idx] += scale;
                            totalDareDevilTimer[idx] += scale;
                        }
                    }
                    else
                    {
                        dareDevilTimer[idx] = 0.0f;
                        totalDareDevilTimer[idx] = 0.0f;
                    }
                }
                else
                {
                    dareDevilTimer[idx] = 0.0f;
                    totalDareDevilTimer[idx] = 0.0f;
                }
            }
            else
            {
                // Otherwise one pad and one ship decide: stick movement, a dying ship or the end
                // of the song resets both timers.
                if (game.inputMgr.input[idx2].getThumbRightX() == 0.0f && game.shipMgr.ship[idx].isDying == false && game.music.songFinished() == false)
                {
                    if (game.gameMgr.getUnclampedMovingAve(0.01f, 5.8f) >= 0.0f)
                    {
                        float scale = Math.Min(1.0f, game.gameMgr.getUnclampedMovingAve(0.01f, 5.8f) / 5);
                        scale = Math.Max(0.1f, scale);
                        scale *= game.frameTimeX;
                        dareDevilTimer[idx] += scale;
                        totalDareDevilTimer[idx] += scale;
                    }
                }
                else
                {
                    dareDevilTimer[idx] = 0.0f;
                    totalDareDevilTimer[idx] = 0.0f;
                }
            }

            // The running time restarts after each award while the total keeps growing; only slot
            // 0 calls the dare-devil achievement check.
            if (dareDevilTimer[idx] > 5.0f)
            {
                incMultiplier(idx, 1 + (int)game.perkMgr.getPerkBonus(game.perkMgr.getOnlineIdx(idx), Enums.Eperk.Eperk_ExtraDareDevil));
                game.audioMgr.playUih2hChange();
                dareDevilTimer[idx] = 0.0f;
                if (idx == 0)
                    game.achievementMgr.checkDareDevil();
            }
        }

        /// <summary>
        /// For one player slot, marks each live pickup as collectable or not and grabs it when a
        /// ship that is not dying is within 60 pixels. Movement and ageing happen only on the slot
        /// 0 pass, so each pickup moves once per frame even with two players, and in co-op slot 0
        /// wins a tie because it runs first.
        /// </summary>
        private void processPickUps(int idx)
        {
            Vector2 shipPos = game.shipMgr.ship[idx].getPos();
            Vector2 vec;
            vec = Vector2.Zero;
            bool killPickup = false;
            bool killPickup2 = true;
            int idx2 = 0;
            int idx3 = 0;
            int n;
            n = 0;
            while (n < Enums.numPickUps)
            {
                CpickUp pickup2 = pickup[idx3];
                killPickup2 = true;
                if (pickup2.inUse == true)
                {
                    // A slot that is not local never collects here.
                    if (game.onlineMgr.indexIsLocal(idx) == false)
                        killPickup2 = false;
                    // Powerup pickups are collectable only by players whose perk enables that
                    // powerup; others leave them in place.
                    if (pickup2.type == Enums.EpickupType.EpickupType_reflectFire)
                    {
                        if (game.perkMgr.isEnabled(game.perkMgr.getOnlineIdx(idx), Enums.Eperk.Eperk_ReflectShield_Enable, false, false) == false)
                            killPickup2 = false;
                    }
                    if (pickup2.type == Enums.EpickupType.EpickupType_missileWingman)
                    {
                        if (game.perkMgr.isEnabled(game.perkMgr.getOnlineIdx(idx), Enums.Eperk.Eperk_MicroMissiles_Enable, false, false) == false)
                            killPickup2 = false;
                    }
                    if (pickup2.type == Enums.EpickupType.EpickupType_ultraBeam)
                    {
                        if (game.perkMgr.isEnabled(game.perkMgr.getOnlineIdx(idx), Enums.Eperk.Eperk_UltraBeam_Enable, false, false) == false)
                            killPickup2 = false;
                    }
                    // In online head-to-head a player already at the maximum cannot take that
                    // pickup, so it stays for the opponent.
                    if (game.online == true && game.head2head == true)
                    {
                        if (pickup2.type == Enums.EpickupType.EpickupType_volPickup && numVolPickups[idx] == Enums.MaxVolPickups)
                            killPickup2 = false;
                        if (pickup2.type == Enums.EpickupType.EpickupType_powPickup && numPowPickups[idx] == Enums.MaxPowPickups)
                            killPickup2 = false;
                    }
                    killPickup = false;
                    if (killPickup2 == true)
                    {
                        vec.X = pickup2.pos.X - shipPos.X;
                        vec.Y = pickup2.pos.Y - shipPos.Y;
                        if (game.shipMgr.ship[idx].isDying == false && vec.Length() < 60.0f)
                            killPickup = true;
                    }
                    if (killPickup == true)
                    {
                        // idx2 always equals idx3 here, the slot being examined.
                        grabPickup(idx, idx2, true);
                    }
                    // A grabbed pickup still moves and ages on this pass, but its inUse flag is
                    // already false, so it is neither drawn nor collected again.
                    if (idx == 0)
                    {
                        pickup2.pos.X += pickup2.vel.X;
                        pickup2.pos.Y += pickup2.vel.Y;
                        pickup2.age += game.frameTimeX;
                        pickup2.timer -= game.frameTimeX;
                        // A pickup ends when its 7.5-second timer goes below zero. grabPickup frees
                        // the slot straight away.
                        if (pickup2.timer < 0.0f)
                            pickup2.inUse = false;
                    }
                }
                n++;
                idx3++;
                idx2++;
            }
        }

        private void pickupVol(int idx)
        {
            if (game.head2head == false)
                idx = 0;
            // Capped at the maximum; each gain raises the music loudness, picks new colours,
            // flashes the HUD volume marker and rechecks Beat Hazard.
            if (numVolPickups[idx] < Enums.MaxVolPickups)
            {
                numVolPickups[idx]++;
                game.music.setMusicVolume(game.masterVolume * (0.3f + (getMaxVolPickups() * 0.14f)));
                game.colourMgr.createNewColours();
                game.HUDMgr.volUpTimer[idx] = 1.0f;
                checkBeatHazard(idx);
            }
        }

        private void pickupPow(int idx)
        {
            if (game.head2head == false)
                idx = 0;
            // Capped at the maximum; each gain flashes the HUD power marker and rechecks Beat
            // Hazard, with no change to music or colours.
            if (numPowPickups[idx] < Enums.MaxPowPickups)
            {
                numPowPickups[idx]++;
                game.HUDMgr.powUpTimer[idx] = 1.0f;
                checkBeatHazard(idx);
            }
        }

        private void checkBeatHazard(int idx)
        {
            if (game.head2head == false)
                idx = 0;
            
            bool wasBeatHazard = isBeatHazard[idx];

            // Beat Hazard means both counts are at their maximum; losing either count clears it at
            // once.
            if (numPowPickups[idx] == Enums.MaxPowPickups && numVolPickups[idx] == Enums.MaxVolPickups)
                isBeatHazard[idx] = true;
            else
                isBeatHazard[idx] = false;

            // Only the change from false to true plays the entry effect: the small logo and the
            // text stamped at bottom centre, above the safe margin, with the text coloured by the
            // music's frequency power.
            if (isBeatHazard[idx] == true && wasBeatHazard == false)
            {                
                Vector2 pos = Vector2.Zero;
                pos.X = game.width / 2.0f;
                pos.Y = game.height - game.safeY;
                game.spotEffectMgr.doStampOutEffect("", game.spriteMgr.getSprite(Enums.Esprite.Esprite_LogoSmall), pos, Color.White, 0.0f, 1.0f, 0.5f, false);

                Color colDest = game.music.getFreqPowerColor(20, 0, false);
                game.spotEffectMgr.doStampOutEffect("BEAT HAZARD", null, pos, colDest, 0.0f, 1.0f, 0.0f, false);
            }
        }

        /// <summary>
        /// addPickUp uses this count for its limit of four, and shipKilled uses it to force power
        /// drops onto an empty screen.
        /// </summary>
        private int numActivePickups()
        {
            int count = 0;
            int n;
            int idx = 0;
            n = 0;
            while (n < Enums.numPickUps)
            {
                CpickUp pickup2 = pickup[idx];
                if (pickup2.inUse == true)
                    count++;
                n++;
                idx++;
            }
            return count;
        }

        /// <summary>
        /// Charge for all four entries of the slot rises by 5 per second, even while the ship is
        /// dying. For a living ship, each button then fires its powerup when it is charged and
        /// stocked: right bumper for ultra beam, powerup button for reflect fire, left bumper for
        /// missile wingman.
        /// </summary>
        private void processPowerups(int idx)
        {
            int n;
            // idx2 selects the charge and stock, which is slot 0 in co-op outside head-to-head;
            // idx3 selects the input device, swapped to 1 - idx on an online client.
            int idx2 = idx;
            int idx3 = idx;
            if (game.coop == true && game.head2head == false)
                idx2 = 0;
            if (game.online == true && game.onlineMgr.isHost() == false)
                idx3 = 1 - idx3;
            for (n = 0; n < 4; n++)
            {
                powerupCharge[idx, n] += game.frameTimeX * 5.0f;
            }

            // The charge still builds while dying, but no button is read until the ship is alive
            // again.
            if (game.shipMgr.ship[idx].isDying == true)
                return;

            if (game.inputMgr.input[idx3].isBumpRPressed() == true)
            {
                if (isPowerupCharged(idx2, Enums.EpickupType.EpickupType_ultraBeam) == true)
                {
                    if (getNumPowerups(idx2, Enums.EpickupType.EpickupType_ultraBeam) > 0)
                        doPowerups(idx, Enums.EpickupType.EpickupType_ultraBeam, true);
                }
            }
            if (game.inputMgr.input[idx3].isPowerupPressed() == true)
            {
                if (isPowerupCharged(idx2, Enums.EpickupType.EpickupType_reflectFire) == true)
                {
                    if (getNumPowerups(idx2, Enums.EpickupType.EpickupType_reflectFire) > 0)
                        doPowerups(idx, Enums.EpickupType.EpickupType_reflectFire, true);
                }
            }
            if (game.inputMgr.input[idx3].isBumpLPressed() == true)
            {
                if (isPowerupCharged(idx2, Enums.EpickupType.EpickupType_missileWingman) == true)
                {
                    if (getNumPowerups(idx2, Enums.EpickupType.EpickupType_missileWingman) > 0)
                        doPowerups(idx, Enums.EpickupType.EpickupType_missileWingman, true);
                }
            }
        }
    }
}
