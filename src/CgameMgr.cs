/*
 * Runs a play session: it keeps each player's score, lives and super bombs, turns music-driven
 * bullet counts into a moving average, and schedules enemy waves. process is called every frame;
 * it handles song endings and track changes, multiplier decay and the wave countdown, then either
 * calls launchWave or steps the running patterns with processPat. launchWave turns the bullet
 * average into a difficulty and picks a wave rank and template. prepareWavesForLaunch then queues
 * pattern instances through firePat, and processPat later spawns their ships one tick at a time
 * along paths built by createPattern and createBossPattern. Pattern, rank and template choices
 * draw from patMagicNumber through incPatMagicNum, which is seeded from the song, while game.rand
 * supplies some positions and velocities. init must run once before reset or any pattern method,
 * because it allocates the arrays they use.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Input.Touch;

namespace Beat_Hazard_XNA
{
    /// <summary>
    /// Several methods reach this manager back through game.gameMgr for the moving average, boss
    /// rush wave, difficulty and survival timer, so that field must refer to this instance for
    /// those reads to see its state.
    /// </summary>
    public class CgameMgr
    {
        /// <summary>
        /// Set by both preinit and init; the music state, frame time and every other manager are
        /// reached through it, so most methods here need one of those two calls first.
        /// </summary>
        Game1 game;
        /// <summary>
        /// Seconds until the next wave launch. process decrements it each frame and launchWave
        /// refills it from the rank's wave timer. In boss rush the same value is the boss countdown
        /// exposed by getBossRushTimer and setBossRushTimer, and processInvadesMode reuses it for
        /// its own cycle.
        /// </summary>
        float timer;
        /// <summary>
        /// Online boss rush only: counts down between flat score awards and is refilled by adding
        /// 0.3, so leftover frame time carries into the next interval.
        /// </summary>
        float bossRushScoreTimer;
        /// <summary>
        /// Once true, process returns at its first check, so no timers, song changes or waves
        /// advance until reset clears it.
        /// </summary>
        bool gameOver;
        /// <summary>
        /// Fraction recorded by setGameOver: 1.0 when the song had finished, otherwise the music's
        /// getSongFloatLeft value at that moment.
        /// </summary>
        float percentComplete;
        /// <summary>
        /// Copied into each pattern instance as its patId. processPat passes that value to
        /// createShip for the first ship and patId + 1 for the reflected second ship.
        /// </summary>
        int patNum;
        /// <summary>
        /// Set in reset and resetSurvivor to 3 plus the magic number modulo 4, giving 3 to 6 for a
        /// non-negative magic number.
        /// </summary>
        int songWaveNum;
        /// <summary>
        /// Waves left before launchWave drops a super-bomb pickup; refilled to 4 plus magic modulo
        /// 4, so a pickup comes every 4 to 7 waves.
        /// </summary>
        int wavesToBombPickup;
        /// <summary>
        /// Ranks of the previous wave and the one before it; launchWave's rank choice branches on
        /// this pair and shifts it along after every launch.
        /// </summary>
        Enums.EwaveRank lastWave, lastlastWave;
        /// <summary>
        /// Flipped once per launchWave call.
        /// </summary>
        bool aimAtPlayer1;

        /// <summary>
        /// Spawn path template. Ship number n of a pattern instance starts at start + n × startInc,
        /// heads toward end + n × endInc and moves at startVel + n × incVel, with fireDelay seconds
        /// between consecutive ships.
        /// </summary>
        public class Spattern
        {
            public float startVelX, startVelY, incVelX, incVelY;
            public int startX, startY, startXinc, startYinc;
            public int endX, endY, endXinc, endYinc;
            public float fireDelay;
            /// <summary>
            /// MemberwiseClone makes a shallow copy, and every field here is a value type, so
            /// processPat can negate and reflect the copy without touching the shared template in
            /// pat.
            /// </summary>
            public Spattern Clone()
            {
                return (Spattern)this.MemberwiseClone();
            }
        }

        /// <summary>
        /// One running use of a path template, held in the patInst ring. processPat counts its
        /// timer down and handles template slot shipNum each time the timer goes below zero, until
        /// shipNum reaches maxShips.
        /// </summary>
        public class SpatternInst
        {
            public bool inUse;
            public Enums.EpatternType type;
            public float timer;
            public int difficulty;
            /// <summary>
            /// flip and mirror reflect the first path vertically and horizontally. flipX2 and
            /// flipY2 pick how the second, reflected copy is mirrored; when both are false,
            /// processPat mirrors it on both axes.
            /// </summary>
            public bool flip, mirror, flipX2, flipY2;
            public int waveTemplateNum;
            /// <summary>
            /// Counts spawn ticks; it indexes the template's six slots modulo 6 and scales every
            /// per-ship step.
            /// </summary>
            public int shipNum;
            public int maxShips;
            /// <summary>
            /// Passed to createShip and toggled after each ordinary ship, so successive ships of
            /// one instance alternate between the two aim choices.
            /// </summary>
            public bool aimAtPlayer1;
            public int patId;
        }

        /// <summary>
        /// Five path templates, one per pattern type 0 to 4; createPattern fills all five and
        /// createBossPattern rewrites the start and end fields of index 4.
        /// </summary>
        Spattern[] pat;
        /// <summary>
        /// Fixed ring of Enums.numPatInst instances. firePat advances patInstIdx and takes the next
        /// slot whether or not it is still in use, so with more live patterns than slots the oldest
        /// is overwritten.
        /// </summary>
        SpatternInst[] patInst;
        int patInstIdx;

        /// <summary>
        /// Base seconds between launches for ship, asteroid and boss waves; launchWave scales these
        /// per rank when refilling timer.
        /// </summary>
        float waveTimerShip, waveTimerAsteroid, waveTimerMiniBoss;
        /// <summary>
        /// Range for the average bullets per sample before launchWave maps it onto 0..1: anything
        /// at or below 0.7 counts as easiest, and anything at or above 5.0 counts as hardest.
        /// </summary>
        float minDiff, maxDiff;

        /// <summary>
        /// Indexed by EshipType. chooseWaveTemplate accepts a template only when its slot 0 type is
        /// allowed here, so this table decides which templates can appear in a session.
        /// </summary>
        bool[] shipAllowed;

        /// <summary>
        /// Builds the 22 wave templates. A slot holding EshipType_NumTypes spawns nothing:
        /// processPat spends the tick and its delay and moves on, so templates with alternating
        /// empty slots release ships at half the rate set by the pattern's fireDelay.
        /// </summary>
        public CgameMgr()
        {
            waveTemplate = new SwaveTemplate[NumWaveTemplates];

            // Asteroid templates 0 to 2 unlock at difficulty 0, 50 and 98. launchWave caps wave
            // difficulty at 99, so template 2 is eligible only at 98 or 99. Template 0 is also the
            // index chooseWaveTemplate returns when nothing matches.
            waveTemplate[0] = new SwaveTemplate();
            waveTemplate[0].rank = Enums.EwaveRank.EwaveRank_Asteroid;
            waveTemplate[0].minDifficulty = 0;
            waveTemplate[0].boost = 1.0f;
            waveTemplate[0].ship[0] = Enums.EshipType.EshipType_AsteroidB;
            waveTemplate[0].ship[1] = Enums.EshipType.EshipType_AsteroidB;
            waveTemplate[0].ship[2] = Enums.EshipType.EshipType_MagAsteroidB;
            waveTemplate[0].ship[3] = Enums.EshipType.EshipType_NumTypes;
            waveTemplate[0].ship[4] = Enums.EshipType.EshipType_NumTypes;
            waveTemplate[0].ship[5] = Enums.EshipType.EshipType_NumTypes;


            waveTemplate[1] = new SwaveTemplate();
            waveTemplate[1].rank = Enums.EwaveRank.EwaveRank_Asteroid;
            waveTemplate[1].minDifficulty = 50;
            waveTemplate[1].boost = 1.0f;
            waveTemplate[1].ship[0] = Enums.EshipType.EshipType_MagAsteroidB;
            waveTemplate[1].ship[1] = Enums.EshipType.EshipType_MagAsteroidB;
            waveTemplate[1].ship[2] = Enums.EshipType.EshipType_NumTypes;
            waveTemplate[1].ship[3] = Enums.EshipType.EshipType_NumTypes;
            waveTemplate[1].ship[4] = Enums.EshipType.EshipType_NumTypes;
            waveTemplate[1].ship[5] = Enums.EshipType.EshipType_NumTypes;


            waveTemplate[2] = new SwaveTemplate();
            waveTemplate[2].rank = Enums.EwaveRank.EwaveRank_Asteroid;
            waveTemplate[2].minDifficulty = 98;
            waveTemplate[2].boost = 1.0f;
            waveTemplate[2].ship[0] = Enums.EshipType.EshipType_AsteroidB;
            waveTemplate[2].ship[1] = Enums.EshipType.EshipType_AsteroidB;
            waveTemplate[2].ship[2] = Enums.EshipType.EshipType_AsteroidB;
            waveTemplate[2].ship[3] = Enums.EshipType.EshipType_MagAsteroidB;
            waveTemplate[2].ship[4] = Enums.EshipType.EshipType_NumTypes;
            waveTemplate[2].ship[5] = Enums.EshipType.EshipType_NumTypes;

            waveTemplate[3] = new SwaveTemplate();
            // Basic templates 3 to 9 unlock in steps from 0 to 70, moving from all plain scouts
            // toward all fighters. chooseWaveTemplate draws at random among every unlocked one, so
            // higher difficulty widens the choice rather than replacing the easier sets.
            waveTemplate[3].rank = Enums.EwaveRank.EwaveRank_Basic;
            waveTemplate[3].minDifficulty = 0;
            waveTemplate[3].boost = 1.0f;
            waveTemplate[3].ship[0] = Enums.EshipType.EshipType_Scout;
            waveTemplate[3].ship[1] = Enums.EshipType.EshipType_Scout;
            waveTemplate[3].ship[2] = Enums.EshipType.EshipType_Scout;
            waveTemplate[3].ship[3] = Enums.EshipType.EshipType_Scout;
            waveTemplate[3].ship[4] = Enums.EshipType.EshipType_Scout;
            waveTemplate[3].ship[5] = Enums.EshipType.EshipType_Scout;

            waveTemplate[4] = new SwaveTemplate();
            waveTemplate[4].rank = Enums.EwaveRank.EwaveRank_Basic;
            waveTemplate[4].minDifficulty = 20;
            waveTemplate[4].boost = 1.0f;
            waveTemplate[4].ship[0] = Enums.EshipType.EshipType_Scout;
            waveTemplate[4].ship[1] = Enums.EshipType.EshipType_ArmedScout;
            waveTemplate[4].ship[2] = Enums.EshipType.EshipType_Scout;
            waveTemplate[4].ship[3] = Enums.EshipType.EshipType_Scout;
            waveTemplate[4].ship[4] = Enums.EshipType.EshipType_ArmedScout;
            waveTemplate[4].ship[5] = Enums.EshipType.EshipType_Scout;

            waveTemplate[5] = new SwaveTemplate();
            waveTemplate[5].rank = Enums.EwaveRank.EwaveRank_Basic;
            waveTemplate[5].minDifficulty = 30;
            waveTemplate[5].boost = 1.0f;
            waveTemplate[5].ship[0] = Enums.EshipType.EshipType_Scout;
            waveTemplate[5].ship[1] = Enums.EshipType.EshipType_ArmedScout;
            waveTemplate[5].ship[2] = Enums.EshipType.EshipType_Scout;
            waveTemplate[5].ship[3] = Enums.EshipType.EshipType_ArmedScout;
            waveTemplate[5].ship[4] = Enums.EshipType.EshipType_Scout;
            waveTemplate[5].ship[5] = Enums.EshipType.EshipType_ArmedScout;

            waveTemplate[6] = new SwaveTemplate();
            waveTemplate[6].rank = Enums.EwaveRank.EwaveRank_Basic;
            waveTemplate[6].minDifficulty = 40;
            waveTemplate[6].boost = 1.0f;
            waveTemplate[6].ship[0] = Enums.EshipType.EshipType_ArmedScout;
            waveTemplate[6].ship[1] = Enums.EshipType.EshipType_ArmedScout;
            waveTemplate[6].ship[2] = Enums.EshipType.EshipType_ArmedScout;
            waveTemplate[6].ship[3] = Enums.EshipType.EshipType_ArmedScout;
            waveTemplate[6].ship[4] = Enums.EshipType.EshipType_ArmedScout;
            waveTemplate[6].ship[5] = Enums.EshipType.EshipType_ArmedScout;

            waveTemplate[7] = new SwaveTemplate();
            waveTemplate[7].rank = Enums.EwaveRank.EwaveRank_Basic;
            waveTemplate[7].minDifficulty = 50;
            waveTemplate[7].boost = 1.0f;
            waveTemplate[7].ship[0] = Enums.EshipType.EshipType_ArmedScout;
            waveTemplate[7].ship[1] = Enums.EshipType.EshipType_Fighter;
            waveTemplate[7].ship[2] = Enums.EshipType.EshipType_ArmedScout;
            waveTemplate[7].ship[3] = Enums.EshipType.EshipType_ArmedScout;
            waveTemplate[7].ship[4] = Enums.EshipType.EshipType_Fighter;
            waveTemplate[7].ship[5] = Enums.EshipType.EshipType_ArmedScout;

            waveTemplate[8] = new SwaveTemplate();
            waveTemplate[8].rank = Enums.EwaveRank.EwaveRank_Basic;
            waveTemplate[8].minDifficulty = 60;
            waveTemplate[8].boost = 1.0f;
            waveTemplate[8].ship[0] = Enums.EshipType.EshipType_ArmedScout;
            waveTemplate[8].ship[1] = Enums.EshipType.EshipType_Fighter;
            waveTemplate[8].ship[2] = Enums.EshipType.EshipType_ArmedScout;
            waveTemplate[8].ship[3] = Enums.EshipType.EshipType_Fighter;
            waveTemplate[8].ship[4] = Enums.EshipType.EshipType_ArmedScout;
            waveTemplate[8].ship[5] = Enums.EshipType.EshipType_Fighter;

            waveTemplate[9] = new SwaveTemplate();
            waveTemplate[9].rank = Enums.EwaveRank.EwaveRank_Basic;
            waveTemplate[9].minDifficulty = 70;
            waveTemplate[9].boost = 1.0f;
            waveTemplate[9].ship[0] = Enums.EshipType.EshipType_Fighter;
            waveTemplate[9].ship[1] = Enums.EshipType.EshipType_Fighter;
            waveTemplate[9].ship[2] = Enums.EshipType.EshipType_Fighter;
            waveTemplate[9].ship[3] = Enums.EshipType.EshipType_Fighter;
            waveTemplate[9].ship[4] = Enums.EshipType.EshipType_Fighter;
            waveTemplate[9].ship[5] = Enums.EshipType.EshipType_Fighter;

            waveTemplate[10] = new SwaveTemplate();
            // Attack templates 10 to 17 all unlock at difficulty 0, so for this rank only
            // shipAllowed limits the choice. processPat adds 2 seconds to the delay after every
            // tick of an Attack instance.
            waveTemplate[10].rank = Enums.EwaveRank.EwaveRank_Attack;
            waveTemplate[10].minDifficulty = 0;
            waveTemplate[10].boost = 1.0f;
            waveTemplate[10].ship[0] = Enums.EshipType.EshipType_BullDog;
            waveTemplate[10].ship[1] = Enums.EshipType.EshipType_BullDog;
            waveTemplate[10].ship[2] = Enums.EshipType.EshipType_BullDog;
            waveTemplate[10].ship[3] = Enums.EshipType.EshipType_BullDog;
            waveTemplate[10].ship[4] = Enums.EshipType.EshipType_BullDog;
            waveTemplate[10].ship[5] = Enums.EshipType.EshipType_BullDog;

            waveTemplate[11] = new SwaveTemplate();
            waveTemplate[11].rank = Enums.EwaveRank.EwaveRank_Attack;
            waveTemplate[11].minDifficulty = 0;
            waveTemplate[11].boost = 1.0f;
            // Only even slots hold a ship here, so an instance given maxShips ticks spawns about
            // half that many ships.
            waveTemplate[11].ship[0] = Enums.EshipType.EshipType_Repulser;
            waveTemplate[11].ship[1] = Enums.EshipType.EshipType_NumTypes;
            waveTemplate[11].ship[2] = Enums.EshipType.EshipType_Repulser;
            waveTemplate[11].ship[3] = Enums.EshipType.EshipType_NumTypes;
            waveTemplate[11].ship[4] = Enums.EshipType.EshipType_Repulser;
            waveTemplate[11].ship[5] = Enums.EshipType.EshipType_NumTypes;

            waveTemplate[12] = new SwaveTemplate();
            waveTemplate[12].rank = Enums.EwaveRank.EwaveRank_Attack;
            waveTemplate[12].minDifficulty = 0;
            waveTemplate[12].boost = 1.0f;
            waveTemplate[12].ship[0] = Enums.EshipType.EshipType_MineShip;
            waveTemplate[12].ship[1] = Enums.EshipType.EshipType_NumTypes;
            waveTemplate[12].ship[2] = Enums.EshipType.EshipType_MineShip;
            waveTemplate[12].ship[3] = Enums.EshipType.EshipType_NumTypes;
            waveTemplate[12].ship[4] = Enums.EshipType.EshipType_MineShip;
            waveTemplate[12].ship[5] = Enums.EshipType.EshipType_NumTypes;

            waveTemplate[13] = new SwaveTemplate();
            waveTemplate[13].rank = Enums.EwaveRank.EwaveRank_Attack;
            waveTemplate[13].minDifficulty = 0;
            waveTemplate[13].boost = 1.0f;
            waveTemplate[13].ship[0] = Enums.EshipType.EshipType_Reaper;
            waveTemplate[13].ship[1] = Enums.EshipType.EshipType_NumTypes;
            waveTemplate[13].ship[2] = Enums.EshipType.EshipType_Reaper;
            waveTemplate[13].ship[3] = Enums.EshipType.EshipType_NumTypes;
            waveTemplate[13].ship[4] = Enums.EshipType.EshipType_Reaper;
            waveTemplate[13].ship[5] = Enums.EshipType.EshipType_NumTypes;

            waveTemplate[14] = new SwaveTemplate();
            waveTemplate[14].rank = Enums.EwaveRank.EwaveRank_Attack;
            waveTemplate[14].minDifficulty = 0;
            waveTemplate[14].boost = 1.0f;
            // Pulsar, mini-snake and flock-blob slots do not spawn one ship each: processPat hands
            // them to firePulsars, fireSnakeBoss or fireFlockBlobs, which place a whole group at
            // once.
            waveTemplate[14].ship[0] = Enums.EshipType.EshipType_MiniSnake;
            waveTemplate[14].ship[1] = Enums.EshipType.EshipType_NumTypes;
            waveTemplate[14].ship[2] = Enums.EshipType.EshipType_MiniSnake;
            waveTemplate[14].ship[3] = Enums.EshipType.EshipType_NumTypes;
            waveTemplate[14].ship[4] = Enums.EshipType.EshipType_MiniSnake;
            waveTemplate[14].ship[5] = Enums.EshipType.EshipType_NumTypes;

            waveTemplate[15] = new SwaveTemplate();
            waveTemplate[15].rank = Enums.EwaveRank.EwaveRank_Attack;
            waveTemplate[15].minDifficulty = 0;
            waveTemplate[15].boost = 1.0f;
            waveTemplate[15].ship[0] = Enums.EshipType.EshipType_Pulsar;
            waveTemplate[15].ship[1] = Enums.EshipType.EshipType_NumTypes;
            waveTemplate[15].ship[2] = Enums.EshipType.EshipType_NumTypes;
            waveTemplate[15].ship[3] = Enums.EshipType.EshipType_NumTypes;
            waveTemplate[15].ship[4] = Enums.EshipType.EshipType_NumTypes;
            waveTemplate[15].ship[5] = Enums.EshipType.EshipType_NumTypes;

            waveTemplate[16] = new SwaveTemplate();
            waveTemplate[16].rank = Enums.EwaveRank.EwaveRank_Attack;
            waveTemplate[16].minDifficulty = 0;
            waveTemplate[16].boost = 1.0f;
            waveTemplate[16].ship[0] = Enums.EshipType.EshipType_Stalker;
            waveTemplate[16].ship[1] = Enums.EshipType.EshipType_NumTypes;
            waveTemplate[16].ship[2] = Enums.EshipType.EshipType_Stalker;
            waveTemplate[16].ship[3] = Enums.EshipType.EshipType_NumTypes;
            waveTemplate[16].ship[4] = Enums.EshipType.EshipType_Stalker;
            waveTemplate[16].ship[5] = Enums.EshipType.EshipType_NumTypes;

            waveTemplate[17] = new SwaveTemplate();
            waveTemplate[17].rank = Enums.EwaveRank.EwaveRank_Attack;
            waveTemplate[17].minDifficulty = 0;
            waveTemplate[17].boost = 1.0f;
            waveTemplate[17].ship[0] = Enums.EshipType.EshipType_FlockBlob;
            waveTemplate[17].ship[1] = Enums.EshipType.EshipType_NumTypes;
            waveTemplate[17].ship[2] = Enums.EshipType.EshipType_NumTypes;
            waveTemplate[17].ship[3] = Enums.EshipType.EshipType_NumTypes;
            waveTemplate[17].ship[4] = Enums.EshipType.EshipType_NumTypes;
            waveTemplate[17].ship[5] = Enums.EshipType.EshipType_NumTypes;

            waveTemplate[18] = new SwaveTemplate();
            // Boss templates 18 to 21. prepareWavesForLaunch gives a MiniBoss template twice the
            // ship count, matching its two MiniBoss slots. The snake and flock boss heads are
            // spawned through fireSnakeBoss and fireFlockBoss instead of createShip.
            waveTemplate[18].rank = Enums.EwaveRank.EwaveRank_Boss;
            waveTemplate[18].minDifficulty = 0;
            waveTemplate[18].boost = 1.0f;
            waveTemplate[18].ship[0] = Enums.EshipType.EshipType_MiniBoss;
            waveTemplate[18].ship[1] = Enums.EshipType.EshipType_MiniBoss;
            waveTemplate[18].ship[2] = Enums.EshipType.EshipType_NumTypes;
            waveTemplate[18].ship[3] = Enums.EshipType.EshipType_NumTypes;
            waveTemplate[17].ship[4] = Enums.EshipType.EshipType_NumTypes;
            waveTemplate[17].ship[5] = Enums.EshipType.EshipType_NumTypes;

            waveTemplate[19] = new SwaveTemplate();
            waveTemplate[19].rank = Enums.EwaveRank.EwaveRank_Boss;
            waveTemplate[19].minDifficulty = 0;
            waveTemplate[19].boost = 1.0f;
            waveTemplate[19].ship[0] = Enums.EshipType.EshipType_SuperBoss;
            waveTemplate[19].ship[1] = Enums.EshipType.EshipType_NumTypes;
            waveTemplate[19].ship[2] = Enums.EshipType.EshipType_NumTypes;
            waveTemplate[19].ship[3] = Enums.EshipType.EshipType_NumTypes;
            waveTemplate[17].ship[4] = Enums.EshipType.EshipType_NumTypes;
            waveTemplate[17].ship[5] = Enums.EshipType.EshipType_NumTypes;

            waveTemplate[20] = new SwaveTemplate();
            waveTemplate[20].rank = Enums.EwaveRank.EwaveRank_Boss;
            waveTemplate[20].minDifficulty = 0;
            waveTemplate[20].boost = 1.0f;
            waveTemplate[20].ship[0] = Enums.EshipType.EshipType_SnakeHead;
            waveTemplate[20].ship[1] = Enums.EshipType.EshipType_NumTypes;
            waveTemplate[20].ship[2] = Enums.EshipType.EshipType_NumTypes;
            waveTemplate[20].ship[3] = Enums.EshipType.EshipType_NumTypes;
            waveTemplate[17].ship[4] = Enums.EshipType.EshipType_NumTypes;
            waveTemplate[17].ship[5] = Enums.EshipType.EshipType_NumTypes;

            waveTemplate[21] = new SwaveTemplate();
            waveTemplate[21].rank = Enums.EwaveRank.EwaveRank_Boss;
            waveTemplate[21].minDifficulty = 0;
            waveTemplate[21].boost = 1.0f;
            waveTemplate[21].ship[0] = Enums.EshipType.EshipType_FlockBossMiddle;
            waveTemplate[21].ship[1] = Enums.EshipType.EshipType_NumTypes;
            waveTemplate[21].ship[2] = Enums.EshipType.EshipType_NumTypes;
            waveTemplate[21].ship[3] = Enums.EshipType.EshipType_NumTypes;
            waveTemplate[17].ship[4] = Enums.EshipType.EshipType_NumTypes;
            waveTemplate[17].ship[5] = Enums.EshipType.EshipType_NumTypes;
        }

        /// <summary>
        /// Per-player counters, two entries each. In coop without head-to-head, every getter and
        /// setter below folds the index to 0, so both players share slot 0 and slot 1 is left
        /// alone.
        /// </summary>
        int[] currScore, currNumLives, currNumSuperBombs;
        /// <summary>
        /// Ring of per-sample bullet counts. addMovingAveBullet accumulates into moveBulletCount;
        /// each calcMovingAve call stores that count at moveAveIdx, zeroes it and advances the
        /// index modulo moveAverageWindow.
        /// </summary>
        int[] moveAveBulletArray;
        int moveBulletCount, moveAveIdx;
        /// <summary>
        /// unclampedMovingAve is the raw windowed average; movingAve is the same value after
        /// calcMovingAve clamps it for the game mode and difficulty.
        /// </summary>
        float movingAve, unclampedMovingAve;
        /// <summary>
        /// Seconds given to each boss rush wave: 40 after reset, one more per incBossRushTime call,
        /// and reduced after each boss rush launch down to a floor of 14.
        /// </summary>
        float bossRushTimeMax;
        int bossRushWave;

        /// <summary>
        /// Seconds since reset, advanced on every process call that gets past the game-over and
        /// song-end checks. Boss rush awards waiting points only after 5 seconds, and survival mode
        /// raises wave size by 1 difficulty point per 30 seconds.
        /// </summary>
        public float survivalModeTimer;
        /// <summary>
        /// Per-player countdown to the next multiplier decrement while that player's multiplier is
        /// above 250.
        /// </summary>
        public float[] survivalModeDecTimer;
        public int survivalSongIdx;
        /// <summary>
        /// The state that the deterministic choices draw from. incPatMagicNum advances it and
        /// launchWave restores a saved value afterwards, so pattern, rank and template draws follow
        /// a sequence seeded by the song's magic number rather than by game.rand.
        /// </summary>
        public int patMagicNumber;
        public Enums.EgameOverState gameOverState;
        /// <summary>
        /// Waves launched since reset. It also feeds incPatMagicNum, forces the first two wave
        /// ranks and adds up to 30 points of difficulty.
        /// </summary>
        public int waveNum;
        /// <summary>
        /// numBulletsTotal / numSamples is the average that launchWave turns into difficulty; both
        /// are zeroed after every launch, so each wave measures only the interval before it.
        /// </summary>
        public int numBulletsTotal;
        public int numSamples;
        /// <summary>
        /// Difficulty 0 to 99 of the last launched wave; it also sizes pulsar rings and flock blob
        /// groups.
        /// </summary>
        public int gDifficulty;
        public Enums.Edifficulty gameDifficulty;
        /// <summary>
        /// Number of samples averaged by calcMovingAve; it must stay at or below 60, the length
        /// reset gives the ring array.
        /// </summary>
        public static int moveAverageWindow = 30;
        public int rank;
        /// <summary>
        /// Must match the number of templates the constructor fills; chooseWaveTemplate draws
        /// indices modulo this count.
        /// </summary>
        public static int NumWaveTemplates = 22;

        /// <summary>
        /// One wave recipe: the rank it belongs to, the lowest launch difficulty that may pick it,
        /// and six ship slots that processPat cycles through modulo 6.
        /// </summary>
        public class SwaveTemplate
        {
            public Enums.EwaveRank rank;
            public int minDifficulty;
            public float boost;
            public SwaveTemplate()
            {
                ship = new Enums.EshipType[6];
            }
            public Enums.EshipType[] ship;
        }
        SwaveTemplate[] waveTemplate;

        /// <summary>
        /// Stores only the Game1 reference; the arrays and patterns still need init.
        /// </summary>
        public void preinit(Game1 gamePtr)
        {
            game = gamePtr;
        }

        /// <summary>
        /// Allocates the per-player arrays, sets the fixed timers and difficulty range, and creates
        /// the five templates and the instance pool before reset fills them. Reset and every
        /// pattern method therefore require init to have run once.
        /// </summary>
        public void init(Game1 gamePtr)
        {
            currScore = new int[2];
            currNumLives = new int[2];
            currNumSuperBombs = new int[2];

            game = gamePtr;

            waveTimerShip = 14.0f;
            waveTimerAsteroid = 24.0f;
            waveTimerMiniBoss = 28.0f;

            minDiff = 0.7f;
            maxDiff = 5.0f;

            pat = new Spattern[5];
            for (int i = 0; i < 5; ++i)
            {
                pat[i] = new Spattern();
            }

            patInst = new SpatternInst[Enums.numPatInst];
            for (int i = 0; i < Enums.numPatInst; ++i)
            {
                patInst[i] = new SpatternInst();
                patInst[i].inUse = false;
            }
            // reset reads the music, rank and perk managers through game, so those must already be
            // usable when init is called.
            reset();
        }

        public bool isGameOver()
        {
            return gameOver;
        }

        /// <summary>
        /// Starts a new session. It clears the bullet average, seeds patMagicNumber from the song,
        /// restores lives and bombs with perk bonuses, resets wave bookkeeping, recomputes the
        /// allowed ship types and regenerates all five paths. The order of the magic-number draws
        /// fixes which values each step sees.
        /// </summary>
        public void reset()
        {
            numBulletsTotal = 0;
            numSamples = 0;
            // calcMovingAve only touches the first moveAverageWindow entries of this array.
            moveAveBulletArray = new int[60];
            for (int i = 0; i < moveAverageWindow; ++i)
            {
                moveAveBulletArray[i] = 0;
            }
            moveAveIdx = 0;
            moveBulletCount = 0;
            // The averages start at 0.001 instead of 0, the same value calcMovingAve starts its
            // sum from.
            movingAve = 0.001f;
            unclampedMovingAve = 0.001f;

            // Half a second until the first launchWave call from process.
            timer = 0.5f;
            patMagicNumber = game.music.getSongMagicNumber();

            survivalModeTimer = 0.0f;
            survivalModeDecTimer = new float[2];
            survivalModeDecTimer[0] = 0.0f;
            survivalModeDecTimer[1] = 0.0f;



            setCurrScore(0,0);
            setCurrScore(1,0);
            rank = game.rankMgr.getCurrentRank();
            // Lives are 3 plus the extra-life perk bonus truncated to int, so a bonus of 1.0 gives
            // 4 and 0.5 still gives 3; bombs below use a base of 2. In shared coop both writes of
            // each pair land in slot 0, so player 1's bonus decides the shared count.
            float extraLives0 = game.perkMgr.getPerkBonus(game.perkMgr.getOnlineIdx(0), Enums.Eperk.Eperk_ExtraLife);
            setCurrNumLives(0, (int)(3.0f + extraLives0));
            float extraLives1 = game.perkMgr.getPerkBonus(game.perkMgr.getOnlineIdx(1), Enums.Eperk.Eperk_ExtraLife);
            setCurrNumLives(1, (int)(3.0f + extraLives1));
            float extraSuperBombs0 = game.perkMgr.getPerkBonus(game.perkMgr.getOnlineIdx(0), Enums.Eperk.Eperk_ExtraSuperBomb);
            setCurrNumSuperBombs(0, (int)(2.0f + extraSuperBombs0));
            float extraSuperBombs1 = game.perkMgr.getPerkBonus(game.perkMgr.getOnlineIdx(1), Enums.Eperk.Eperk_ExtraSuperBomb);
            setCurrNumSuperBombs(1, (int)(2.0f + extraSuperBombs1));

            gameOver = false;
            gameOverState = Enums.EgameOverState.EgameOverState_Lost;
            waveNum = 0;
            patNum = 0;
            // Starting from a boss history makes the first launchWave subtract 30 from difficulty
            // and use the after-boss branch, though wave 0 then forces an asteroid wave anyway.
            lastWave = Enums.EwaveRank.EwaveRank_Boss;
            lastlastWave = Enums.EwaveRank.EwaveRank_Asteroid;
            percentComplete = 0.0f;
            gDifficulty = 0;
            // Each incPatMagicNum call moves the sequence once before its value is read. If it
            // reads 13, songWaveNum becomes 3 + 1 = 4; the next draw sets the first bomb pickup 4
            // to 7 waves away.
            incPatMagicNum();
            songWaveNum = 3 + (patMagicNumber) % 4;
            incPatMagicNum();
            wavesToBombPickup = 4 + (patMagicNumber % 4);

            // In ultra mode resetShipTypes draws from the same sequence, so it must follow the two
            // draws above for a given song to yield the same allowed set.
            resetShipTypes();

            // Dropping every instance stops any pattern left from the last session from spawning.
            for (int i = 0; i < Enums.numPatInst; ++i)
            {
                patInst[i].inUse = false;
            }
            for (int i = 0; i < 5; ++i)
            {
                createPattern((Enums.EpatternType)i);
            }

            // Boss rush starts with 40 seconds per wave and no waves played.
            bossRushTimeMax = 40.0f;
            bossRushWave = 0;
            bossRushScoreTimer = 0.0f;

        }

        /// <summary>
        /// Per-frame game driver. In order it handles song end, multiplier decay, song rollover for
        /// endless modes and the wave or boss rush timer. After that only the host continues: it
        /// checks the trial limit and either launches a wave or steps the running patterns.
        /// </summary>
        public void process()
        {
            if (gameOver)
            {
                return;
            }

            // After more than 5 seconds of play, a finished song in a normal mode triggers super
            // bombs for the players and ends the game; endless modes fall through and roll to
            // another song below.
            if (game.music.getSongTimePlayedInSecs() > 5.0f && game.music.songFinished())
            {
                if (!game.bossRush && !game.survivalMode && !game.chillMode)
                {
                    game.shipMgr.ship[0].doSuperBomb();
                    if (game.coop)
                    {
                        game.shipMgr.ship[1].doSuperBomb();
                    }
                    setGameOver(true);
                    return;
                }
            }


            bool bPlayedCompletely = false;

            // Accumulates in every mode, not only survival.
            survivalModeTimer += game.frameTimeX;

            float endTime;
            // Above a multiplier of 250 it decays by one each time the countdown expires, and the
            // countdown restarts at 5 - (m - 250) / 50 seconds. So 300 gives 4 s, 450 gives 1 s,
            // and 500 or more gives 0 or less, making it drop every frame. At 250 or below the
            // countdown is parked at 10 s, which delays the first decrement after the threshold is
            // crossed.
            if (game.multiplierMgr.getMultiplier(0) > 250)
            {
                survivalModeDecTimer[0] -= game.frameTimeX;
                if (survivalModeDecTimer[0] < 0.0f)
                {
                    endTime = game.multiplierMgr.getMultiplier(0);
                    endTime = 5.0f - (endTime - 250.0f) / 50.0f;
                    game.multiplierMgr.decMultiplierBy1(0);
                    survivalModeDecTimer[0] = endTime;
                }
            }
            else
            {
                survivalModeDecTimer[0] = 10.0f;
            }

            // Same decay for the second player, applied only in coop.
            if (game.coop && game.multiplierMgr.getMultiplier(1) > 250)
            {
                survivalModeDecTimer[1] -= game.frameTimeX;
                if (survivalModeDecTimer[1] < 0.0f)
                {
                    endTime = game.multiplierMgr.getMultiplier(1);
                    endTime = 5.0f - (endTime - 250.0f) / 50.0f;
                    game.multiplierMgr.decMultiplierBy1(1);
                    survivalModeDecTimer[1] = endTime;
                }
            }
            else
            {
                survivalModeDecTimer[1] = 10.0f;
            }

            // Endless modes switch tracks when less than 0.5 s remains. The next song is the
            // lobby's choice online, the next saved song when tracks are chosen, an unplayed one,
            // or a random one. Colours and background then reset for the new track.
            float threshold = 0.5f;
            if (game.bossRush || game.survivalMode || game.chillMode)
            {
                if (game.music.getSongFloatLeftInSecs(true) < threshold)
                {
                    game.statsMgr.incTracksCleared();
                    if (game.online)
                    {
                        survivalSongIdx = game.lobbyRoomUI.getNextSongIndex();
                        CsongSave s = game.playerMgr.getSongSave(survivalSongIdx);
                        game.music.setCurrSong(s, s.score, s.percentComplete);
                    }
                    else if (game.playType == Enums.EplayType.EplayType_ChooseTrack)
                    {
                        survivalSongIdx = game.playerMgr.getNextSongSave(survivalSongIdx);
                        CsongSave s = game.playerMgr.getSongSave(survivalSongIdx);
                        game.music.setCurrSong(s, s.score, s.percentComplete);
                    }
                    else if (game.playType == Enums.EplayType.EplayType_NotPlayedYet)
                    {
                        int idx = game.playerMgr.getNotPlayedYetSongSave();
                        CsongSave s = game.playerMgr.getSongSave(idx);
                        game.music.setCurrSong(s, s.score, s.percentComplete);
                    }
                    else
                    {
                        int idx = game.playerMgr.getRandomSongSave(false);
                        CsongSave s = game.playerMgr.getSongSave(idx);
                        game.music.setCurrSong(s, s.score, s.percentComplete);
                    }
                    game.music.playSong();
                    // Volume is master × (0.3 + 0.14 per volume pickup), so 5 pickups reach full
                    // master volume.
                    game.music.setMusicVolume(game.masterVolume * (0.3f + game.multiplierMgr.getMaxVolPickups() * 0.14f));
                    game.colourMgr.reset(false, false);
                    game.backgroundMgr.reset();
                    // Online, the new track is paused at once and an intro sync is sent to the
                    // other players.
                    if (game.online)
                    {
                        game.music.pauseSong();
                        game.onlineMgr.sendIntroSync();
                    }
                }
            }



            // In boss rush timer is the boss countdown. While a boss is active it drains at
            // frameTimeX × clamped raw average / 4, so an average of 2 halves the speed and 5.5
            // runs it 1.375 times faster.
            if (game.bossRush)
            {
                if (game.shipMgr.bossActive)
                {
                    timer -= game.frameTimeX * game.gameMgr.getUnclampedMovingAve(0.01f, 5.5f) / 4.0f;
                }
                else
                {
                    // With no boss and more than 6 s left, the wait drains ten times faster.
                    // Either way, after the first 5 seconds, waiting earns points: online 90 ×
                    // multiplier every 0.3 s, offline 5 × multiplier every frame.
                    if (timer > 6.0f)
                    {
                        timer -= game.frameTimeX * 10.0f;
                        if (survivalModeTimer > 5.0f)
                        {
                            if (game.online)
                            {
                                bossRushScoreTimer -= game.frameTimeX;
                                if (bossRushScoreTimer < 0.0f)
                                {
                                    incScore(0, (int)(90.0f * game.multiplierMgr.getMultiplier(0)));
                                    bossRushScoreTimer += 0.3f;
                                }
                            }
                            else
                            {
                                incScore(0, (int)(5.0f * game.multiplierMgr.getMultiplier(0)));
                            }
                        }
                    }
                    else
                    {
                        timer -= game.frameTimeX;
                        if (survivalModeTimer > 5.0f)
                        {
                            if (game.online)
                            {
                                bossRushScoreTimer -= game.frameTimeX;
                                if (bossRushScoreTimer < 0.0f)
                                {
                                    incScore(0, (int)(90.0f * game.multiplierMgr.getMultiplier(0)));
                                    bossRushScoreTimer += 0.3f;
                                }
                            }
                            else
                            {
                                incScore(0, (int)(5.0f * game.multiplierMgr.getMultiplier(0)));
                            }
                        }
                    }
                }
            }
            else
            {
                timer -= game.frameTimeX;
            }

            // Clients stop here. Timers and track changes above run everywhere, but only the host
            // or an offline game checks the trial limit and spawns waves.
            if (game.online)
            {
                if (!game.onlineMgr.isHost())
                {
                    return;
                }
            }

            if (!bPlayedCompletely)
            {
                if (game.isTrialMode)
                {
                    // Trial games end with a super bomb once more than 5 seconds have played and
                    // getSongFloatLeft passes 0.7.
                    if (game.music.getSongTimePlayedInSecs() > 5.0f && game.music.getSongFloatLeft() > 0.7f)
                    {
                        game.shipMgr.ship[0].doSuperBomb();
                        setGameOver(true);
                        return;
                    }
                }
            }

            // Invaders mode uses its own timer cycle and skips bullet sampling and the pattern
            // system.
            if (game.invadersMode)
            {
                processInvadesMode();
                return;
            }

            // Counted once per frame here; launchWave divides numBulletsTotal by it.
            numSamples++;

            // When the countdown passes zero it is refilled with the ship timer, and launchWave
            // normally overwrites it with the rank's own value; processPat does not run on that
            // frame.
            if (timer < 0.0f)
            {
                timer = waveTimerShip;
                launchWave();
            }
            else
            {
                processPat();
            }
        }

        /// <summary>
        /// Takes one sample of music-driven bullet pressure, stores it in the ring and recomputes
        /// both averages. Every call advances the window by one slot, so the time the window covers
        /// depends on how often this is called.
        /// </summary>
        public void calcMovingAve()
        {
            bool playerIsBH = game.multiplierMgr.isPlayerBeatHazard(0);
            int maxEngPlayer = Math.Max(game.multiplierMgr.getNumPowPickups(0),game.multiplierMgr.getNumPowPickups(1));

            int spawnBulletEdgyTimer = 0;
            // Each threshold the music passes adds to the pending count. Low-band power adds one
            // and shot power over freqThreshold adds one. Over freqThresholdHigh adds one more,
            // plus another if either player has two or more power pickups, and over
            // freqThresholdHigh2 adds two more.
            if (game.music.getFreqPower(0) > Enums.freqThresholdHigh)
            {
                game.gameMgr.addMovingAveBullet();
            }
            if (game.music.getShotPower() > Enums.freqThreshold)
            {
                spawnBulletEdgyTimer++;
                if (spawnBulletEdgyTimer % 3 == 0)
                {
                    game.gameMgr.addMovingAveBullet();
                }
            }
            if (game.music.getShotPower() > Enums.freqThreshold)
            {
                game.gameMgr.addMovingAveBullet();
            }
            if (game.music.getShotPower() > Enums.freqThresholdHigh)
            {
                if (maxEngPlayer >= 2)
                {
                    game.gameMgr.addMovingAveBullet();
                }
                game.gameMgr.addMovingAveBullet();
            }
            if (game.music.getShotPower() > Enums.freqThresholdHigh2)
            {
                game.gameMgr.addMovingAveBullet();
                game.gameMgr.addMovingAveBullet();
            }

            // The sum doubles each count and divides by the window, so 30 samples of 3 bullets
            // give (0.001 + 180) / 30, about 6.0, before clamping.
            moveAveBulletArray[moveAveIdx] = moveBulletCount;
            moveBulletCount = 0;
            moveAveIdx = (moveAveIdx + 1) % moveAverageWindow;
            movingAve = 0.001f;

            for (int i = 0; i < moveAverageWindow; ++i)
            {
                movingAve += (float)moveAveBulletArray[i] * 2.0f;
            }
            movingAve /= moveAverageWindow;
            unclampedMovingAve = movingAve;


            // Clamping applies only while playing; in other modes both averages stay raw.
            if (game.gameMode == Enums.EgameMode.EgameMode_Playing)
            {
                // Boss rush ranges grow with the wave: wave 20 gives 0.5 to 3.5, and wave 100
                // gives 2.5 to 5.5; beyond that only the minimum keeps rising.
                if (game.bossRush)
                {
                    float BossRushMin = (bossRushWave / 40.0f);
                    float BossRushMax = 3.0f + (bossRushWave / 40.0f);
                    BossRushMin = Math.Max(BossRushMin, 0.001f);
                    BossRushMax = Math.Min(BossRushMax, 5.5f);

                    movingAve = Math.Min(BossRushMax, movingAve);
                    movingAve = Math.Max(BossRushMin, movingAve);
                }
                else
                {
                    // Each difficulty has its own floor and ceiling, from 0.001..2 on Easy to
                    // 2..5.5 on Suicidal, so harder settings never drop below a baseline pressure.
                    switch (gameDifficulty)
                    {
                        case Enums.Edifficulty.Edifficulty_Easy:
                            movingAve = Math.Min(2.0f, movingAve);
                            movingAve = Math.Max(0.001f, movingAve);
                            break;
                        case Enums.Edifficulty.Edifficulty_Medium:
                            movingAve = Math.Min(3.0f, movingAve);
                            movingAve = Math.Max(0.001f, movingAve);
                            break;
                        case Enums.Edifficulty.Edifficulty_Hard:
                            movingAve = Math.Min(4.0f, movingAve);
                            movingAve = Math.Max(0.5f, movingAve);
                            break;
                        case Enums.Edifficulty.Edifficulty_Insane:
                            movingAve = Math.Min(5.0f, movingAve);
                            movingAve = Math.Max(1.0f, movingAve);
                            break;
                        case Enums.Edifficulty.Edifficulty_Suicidal:
                            movingAve = Math.Min(5.5f, movingAve);
                            movingAve = Math.Max(2.0f, movingAve);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// A life count of 0 means the player is on the last life: the death that finds it at 0
        /// ends the game, and every other death removes one. Head-to-head games never lose lives
        /// here.
        /// </summary>
        public void decLives(int idx)
        {
            if (game.head2head)
            {
                return;
            }
            game.achievementMgr.incLivesLost();
            if (getCurrNumLives(idx) == 0)
            {
                if (game.head2head)
                {
                    int otheridx = 1 - idx;
                    if (game.isPlayerDead(otheridx))
                    {
                        setGameOver(true);                        
                    }
                }
                else
                {
                    setGameOver(true);
                }
            }
            else
            {
                setCurrNumLives(idx,getCurrNumLives(idx) - 1);
            }
        }

        /// <summary>
        /// Scores a kill: a per-type base times the player's multiplier, scaled by difficulty,
        /// intensity and mode factors, raised by the score perk and floored at 1 point. For
        /// example, a Scout at multiplier 4 on Medium with intensity 0.6, in twin-stick ultra
        /// single-player, gives 40 × 1 × 0.9 × 0.5 = 18.
        /// </summary>
        public void incScore(int idx, Enums.EshipType shipType, Cship ship)
        {
            // Only the machine that owns the player index scores it. No points are awarded while a
            // relevant player is dying: in head-to-head only the scorer's own ship counts,
            // otherwise either player's.
            if (!game.onlineMgr.indexIsLocal(idx))
            {
                return;
            }
            if (idx < 0 || idx > 1)
            {
                return;
            }

            if (game.head2head)
            {
                if (game.shipMgr.ship[idx].isDying)
                {
                    return;
                }
            }
            else if (game.isEitherPlayersDying())
            {
                return;
            }

            // Types with a base of 0, such as the mini snake, still earn 1 point through the floor
            // below; a snake segment with no snakeBoss also keeps 0 until that floor.
            float inc = 0.0f;
            switch (shipType)
            {
                case Enums.EshipType.EshipType_AsteroidB:
                    inc = 1.0f * game.multiplierMgr.getMultiplier(idx);
                    break;
                case Enums.EshipType.EshipType_AsteroidM:
                    inc = 2.0f * game.multiplierMgr.getMultiplier(idx);
                    break;
                case Enums.EshipType.EshipType_AsteroidS:
                    inc = 5.0f * game.multiplierMgr.getMultiplier(idx);
                    break;
                case Enums.EshipType.EshipType_MagAsteroidB:
                    inc = 1.0f * game.multiplierMgr.getMultiplier(idx);
                    break;
                case Enums.EshipType.EshipType_MagAsteroidM:
                    inc = 2.0f * game.multiplierMgr.getMultiplier(idx);
                    break;
                case Enums.EshipType.EshipType_MagAsteroidS:
                    inc = 5.0f * game.multiplierMgr.getMultiplier(idx);
                    break;

                case Enums.EshipType.EshipType_FlockBlob:
                    inc = 1.0f * game.multiplierMgr.getMultiplier(idx);
                    break;

                case Enums.EshipType.EshipType_Scout:
                    inc = 10.0f * game.multiplierMgr.getMultiplier(idx);
                    break;
                case Enums.EshipType.EshipType_ArmedScout:
                    inc = 25.0f * game.multiplierMgr.getMultiplier(idx);
                    break;
                case Enums.EshipType.EshipType_Fighter:
                    inc = 30.0f * game.multiplierMgr.getMultiplier(idx);
                    break;
                case Enums.EshipType.EshipType_BullDog:
                    inc = 500.0f * game.multiplierMgr.getMultiplier(idx);
                    break;
                case Enums.EshipType.EshipType_MineShip:
                    inc = 500.0f * game.multiplierMgr.getMultiplier(idx);
                    break;
                case Enums.EshipType.EshipType_Reaper:
                    inc = 500.0f * game.multiplierMgr.getMultiplier(idx);
                    break;
                case Enums.EshipType.EshipType_Pulsar:
                    inc = 50.0f * game.multiplierMgr.getMultiplier(idx);
                    break;
                case Enums.EshipType.EshipType_Stalker:
                    inc = 500.0f * game.multiplierMgr.getMultiplier(idx);
                    break;
                case Enums.EshipType.EshipType_Repulser:
                    inc = 500.0f * game.multiplierMgr.getMultiplier(idx);
                    break;
                case Enums.EshipType.EshipType_MiniSnake:
                    inc = 0.0f * game.multiplierMgr.getMultiplier(idx);
                    break;
                case Enums.EshipType.EshipType_MiniBoss:
                    inc = 1.25f * game.multiplierMgr.getMultiplier(idx);
                    break;
                case Enums.EshipType.EshipType_SuperBoss:
                    inc = 0.555f * game.multiplierMgr.getMultiplier(idx);
                    break;
                case Enums.EshipType.EshipType_SnakeHead:
                    if (ship.snakeBoss != null)
                    {
                        if (ship.snakeBoss.isTiny)
                        {
                            inc = 500.0f * game.multiplierMgr.getMultiplier(idx);
                        }
                        else
                        {
                            inc = 0.0f * game.multiplierMgr.getMultiplier(idx);
                        }
                    }
                    break;
                case Enums.EshipType.EshipType_FlockBossMiddle:
                    inc = 0.0f * game.multiplierMgr.getMultiplier(idx);
                    break;
                case Enums.EshipType.EshipType_FlockBossArmSegment:
                    inc = 62.5f * game.multiplierMgr.getMultiplier(idx);
                    break;
                case Enums.EshipType.EshipType_SnakeBody:
                    if (ship.snakeBoss != null)
                    {
                        if (!ship.snakeBoss.isTiny)
                        {
                            inc = 0.937f * game.multiplierMgr.getMultiplier(idx);
                        }
                    }
                    break;
                case Enums.EshipType.EshipType_SnakeBodyDead:
                    inc = 0.0f * game.multiplierMgr.getMultiplier(idx);
                    break;
                case Enums.EshipType.EshipType_SnakeTail:
                    inc = 0.0f * game.multiplierMgr.getMultiplier(idx);
                    break;
                case Enums.EshipType.EshipType_Mine:
                    inc = 5.0f * game.multiplierMgr.getMultiplier(idx);
                    break;
                case Enums.EshipType.EshipType_Missile:
                    inc = 1.0f * game.multiplierMgr.getMultiplier(idx);
                    break;
                case Enums.EshipType.EshipType_Disc:
                    inc = 1.0f * game.multiplierMgr.getMultiplier(idx);
                    break;
                case Enums.EshipType.EshipType_WingmanMissile:
                    inc = 0.0f;
                    break;
                case Enums.EshipType.EshipType_InvaderLine:
                    inc = 1.0f * game.multiplierMgr.getMultiplier(idx);
                    break;
                case Enums.EshipType.EshipType_InvaderCircle:
                    inc = 1.0f * game.multiplierMgr.getMultiplier(idx);
                    break;
                case Enums.EshipType.EshipType_InvaderChevron:
                    inc = 1.0f * game.multiplierMgr.getMultiplier(idx);
                    break;
                case Enums.EshipType.EshipType_InvaderTwister:
                    inc = 1.0f * game.multiplierMgr.getMultiplier(idx);
                    break;
                case Enums.EshipType.EshipType_InvaderDead:
                    inc = 1.0f * game.multiplierMgr.getMultiplier(idx);
                    break;

                // An unknown type reports through game.error and otherwise scores as 0 before the
                // floor.
                default:
                    game.error("Unknown Ship Type");
                    break;
            }

            switch (gameDifficulty)
            {
                case Enums.Edifficulty.Edifficulty_Easy:
                    inc *= 0.5f;
                    break;
                case Enums.Edifficulty.Edifficulty_Medium:
                    inc *= 1.0f;
                    break;
                case Enums.Edifficulty.Edifficulty_Hard:
                    inc *= 1.5f;
                    break;
                case Enums.Edifficulty.Edifficulty_Insane:
                    inc *= 2.5f;
                    break;
                case Enums.Edifficulty.Edifficulty_Suicidal:
                    inc *= 4.0f;
                    break;
            }

            // Intensity scaling is 0.7 at or below 0.25, rising by 0.1 per band to 1.2 up to 2.0;
            // above 2.0 no branch matches and the score is left unchanged.
            if (game.currIntensity <= 0.25f)
            {
                inc *= 0.7f;
            }
            else if (game.currIntensity <= 0.5f)
            {
                inc *= 0.8f;
            }
            else if (game.currIntensity <= 0.75f)
            {
                inc *= 0.9f;
            }
            else if (game.currIntensity <= 1.0f)
            {
                inc *= 1.0f;
            }
            else if (game.currIntensity <= 1.5f)
            {
                inc *= 1.1f;
            }
            else if (game.currIntensity <= 2.0f)
            {
                inc *= 1.2f;
            }


            // Every kill is halved. Non-twin-stick play then takes 0.75, non-ultra 0.7, survival
            // 0.3 and shared coop another half, so the Scout kill of 18 becomes 18 × 0.75 × 0.7 =
            // 9.45, stored as 9, in a non-ultra, non-twin-stick game.
            inc *= 0.5f;

            if (!game.twinStick)
            {
                inc *= 0.75f;
            }
            if (!game.ultra)
            {
                inc *= 0.7f;
            }
            if (game.survivalMode)
            {
                inc *= 0.3f;
            }
            if (game.coop)
            {
                if (!game.head2head)
                {
                    inc /= 2.0f;
                }
            }

            // The perk adds its bonus fraction: a bonus of 0.2 turns 9.45 into 11.34.
            if (game.perkMgr.isEnabled(game.perkMgr.getOnlineIdx(idx), Enums.Eperk.Eperk_MoreScore, false, false))
            {
                inc += inc * (game.perkMgr.getPerkBonus(game.perkMgr.getOnlineIdx(idx), Enums.Eperk.Eperk_MoreScore));
            }
            // The floor guarantees at least one point per scored kill.
            inc = Math.Max(1.0f, inc);

            // A banned audio state wipes the score to 0 instead of adding.
            if (game.audioMgr.banned)
            {
                setCurrScore(idx, 0);
            }
            else
            {
                setCurrScore(idx,(int)(getCurrScore(idx) + inc));
            }
            // Online head-to-head sends the player's running total; other online games send only
            // this increment.
            if (game.online)
            {
                if (game.head2head)
                {
                    game.onlineMgr.sendNewScore(getCurrScore(idx));
                    
                }
                else
                {
                    game.onlineMgr.sendNewScore((long)inc);
                }
            }
            if (game.achievementMgr.isIdxValid(idx))
            {
                game.statsMgr.incPointsScored(inc);
            }
        }

        /// <summary>
        /// Adds a flat amount with no multiplier, difficulty or mode scaling, subject to the same
        /// ownership and dying checks. The score perk here adds its bonus plus 0.05, so 100 points
        /// with a 0.2 bonus become 125. No floor applies, and a total that would go negative is
        /// ignored by setCurrScore.
        /// </summary>
        public void incScore(int idx, int inc)
        {
            if (!game.onlineMgr.indexIsLocal(idx))
            {
                return;
            }
            if (idx < 0 || idx > 1)
            {
                return;
            }
            if (game.head2head)
            {
                if (game.shipMgr.ship[idx].isDying)
                {
                    return;
                }
            }
            else if (game.isEitherPlayersDying())
            {
                return;
            }

            if (game.perkMgr.isEnabled(game.perkMgr.getOnlineIdx(idx), Enums.Eperk.Eperk_MoreScore, false, false))
            {
                inc = (int)(inc + ((float)inc * (game.perkMgr.getPerkBonus(game.perkMgr.getOnlineIdx(idx), Enums.Eperk.Eperk_MoreScore) + 0.05f)));
            }
            setCurrScore(idx, getCurrScore(idx) + inc);
            if (game.achievementMgr.isIdxValid(idx))
            {
                game.statsMgr.incPointsScored(inc);
            }
            if (game.online)
            {
                if (game.head2head)
                {
                    game.onlineMgr.sendNewScore(getCurrScore(idx));
                }
                else
                {
                    game.onlineMgr.sendNewScore((long)inc);
                }
            }
        }

        /// <summary>
        /// Records the end of play. A finished song sets completion to 1 and counts as Perfect when
        /// player 0's remaining lives equal exactly 3, otherwise Completed. An unfinished song
        /// records the music position and Lost. Only the online host broadcasts the result.
        /// </summary>
        public void setGameOver(bool state)
        {
            gameOver = state;
            if (game.music.songFinished())
            {
                percentComplete = 1.0f;
                if (game.gameMgr.getCurrNumLives(0) == 3)
                {
                    gameOverState = Enums.EgameOverState.EgameOverState_Perfect;
                }
                else
                {
                    gameOverState = Enums.EgameOverState.EgameOverState_Completed;
                }
            }
            else
            {
                percentComplete = game.music.getSongFloatLeft();
                gameOverState = Enums.EgameOverState.EgameOverState_Lost;
            }

            if (game.online)
            {
                if (game.onlineMgr.isHost())
                {
                    game.onlineMgr.sendGameOver();
                }
            }
        }

        public float getPercentComplete()
        {
            return percentComplete;
        }

        public int getMagicNum()
        {
            return patMagicNumber;
        }

        /// <summary>
        /// Advances the shared sequence: n becomes (int)(n × 1.3) + 1 + song magic + waveNum. With
        /// song magic 7 at wave 0, 10 becomes 13 + 1 + 7 = 21, then 27 + 1 + 7 = 35. Values grow
        /// about 30% per call, and a negative result restarts from (|song magic| + 33 × waveNum) ×
        /// 5.
        /// </summary>
        public void incPatMagicNum()
        {
            patMagicNumber = (int)((float)patMagicNumber * 1.3f);
            patMagicNumber++;
            patMagicNumber += game.music.getSongMagicNumber() + waveNum;
            if (patMagicNumber < 0)
            {
                patMagicNumber = Math.Abs(game.music.getSongMagicNumber()) + (waveNum * 33);
                patMagicNumber *= 5;
            }
        }

        public void setSurvivalSongIndex(int idx)
        {
            survivalSongIdx = idx;
        }

        /// <summary>
        /// Returns null for any difficulty outside the five named ones; the overload below falls
        /// back to EASY instead.
        /// </summary>
        public string getDifficultyString()
        {
            switch (gameDifficulty)
            {
                case Enums.Edifficulty.Edifficulty_Easy:
                    return game.strings.EASY;
                case Enums.Edifficulty.Edifficulty_Medium:
                    return game.strings.NORMAL;
                case Enums.Edifficulty.Edifficulty_Hard:
                    return game.strings.HARDCORE;
                case Enums.Edifficulty.Edifficulty_Insane:
                    return game.strings.INSANE;
                case Enums.Edifficulty.Edifficulty_Suicidal:
                    return game.strings.SUICIDAL;
            }
            return null;
        }

        public string getDifficultyString(Enums.Edifficulty diff)
        {
            switch (diff)
            {
                case Enums.Edifficulty.Edifficulty_Easy:
                    return game.strings.EASY;
                case Enums.Edifficulty.Edifficulty_Medium:
                    return game.strings.NORMAL;
                case Enums.Edifficulty.Edifficulty_Hard:
                    return game.strings.HARDCORE;
                case Enums.Edifficulty.Edifficulty_Insane:
                    return game.strings.INSANE;
                case Enums.Edifficulty.Edifficulty_Suicidal:
                    return game.strings.SUICIDAL;
            }
			return game.strings.EASY;
        }

        /// <summary>
        /// Adds one second to every later boss rush wave's allowance; launchWave's per-wave
        /// reduction and the floor of 14 still apply.
        /// </summary>
        public void incBossRushTime()
        {
            bossRushTimeMax++;
        }


        /// <summary>
        /// Returns the shared wave timer, which in boss rush is the boss countdown.
        /// </summary>
        public float getBossRushTimer()
        {
            return timer;
        }

        public int getBossRushWave()
        {
            return bossRushWave;
        }

        /// <summary>
        /// Overwrites the shared wave timer, so outside boss rush it also moves the next wave
        /// launch.
        /// </summary>
        public void setBossRushTimer(float t)
        {
            timer = t;
        }

        public void setBossRushWave(int w)
        {
            bossRushWave = w;
        }

        /// <summary>
        /// In shared coop the index folds to 0, so both players read one score; in head-to-head
        /// each reads its own.
        /// </summary>
        public int getCurrScore(int idx)
        {
            if (game.coop)
            {
                if (!game.head2head)
                {
                    idx = 0;
                }
            }
            return currScore[idx];
        }

        /// <summary>
        /// Negative totals are ignored and the old score is kept. game.setHacks is called after
        /// each accepted write, as in the other setters.
        /// </summary>
        public void setCurrScore(int idx, int n)
        {
            if (game.coop)
            {
                if (!game.head2head)
                {
                    idx = 0;
                }
            }
            if (n < 0)
            {
                return;
            }

            currScore[idx] = n;
            game.setHacks();
        }

        public int getCurrNumLives(int idx)
        {
            if (game.coop)
            {
                if (!game.head2head)
                {
                    idx = 0;
                }
            }
            return currNumLives[idx];
        }

        /// <summary>
        /// Chill mode always stores 1 life, whatever value is passed.
        /// </summary>
        public void setCurrNumLives(int idx, int n)
        {
            if (game.coop)
            {
                if (!game.head2head)
                {
                    idx = 0;
                }
            }
            if (game.chillMode)
            {
                n = 1;
            }

            currNumLives[idx] = n;
            game.setHacks();
        }

        public int getCurrNumSuperBombs(int idx)
        {
            if (game.coop)
            {
                if (!game.head2head)
                {
                    idx = 0;
                }
            }
            return currNumSuperBombs[idx];
        }

        /// <summary>
        /// No lower bound is applied to the bomb count.
        /// </summary>
        public void setCurrNumSuperBombs(int idx, int n)
        {
            if (game.coop)
            {
                if (!game.head2head)
                {
                    idx = 0;
                }
            }
            currNumSuperBombs[idx] = n;

            game.setHacks();
        }

        /// <summary>
        /// Spawns a snake boss into a contiguous block of ship slots. It returns 2 when no snake
        /// object is free, -1 when no block of the needed length exists, and otherwise the first
        /// slot index. Passing startIdx skips the block search, and inx and iny fix the start
        /// point; the host broadcasts the chosen slot and point to the other players.
        /// </summary>
        public int fireSnakeBoss(bool tiny, int startIdx, int inx, int iny)
        {
            int i, startX;
            float fx, fy;

            int initialShipIdx;

            CsnakeBoss snake = game.shipMgr.getFreeSnake();
            Vector2 vec = new Vector2();

            if (snake == null)
            {
                return 2;
            }

            snake.active = true;
            snake.isDead = false;
            snake.isTiny = tiny;

            if (inx != -1 && iny != -1)
            {
                vec.X = inx;
                vec.Y = iny;
            }
            else
            {
                // Without given coordinates, the start lies on a circle of radius 1.3 × width2
                // around (width2, height2) at a random angle.
                vec.X = game.width2 * 1.3f;
                vec.Y = 0.0f;
                vec = Vector2.Transform(vec, Matrix.CreateRotationZ((float)game.rand.NextDouble() * (float)Math.PI * 2.0f));
                vec.X += game.width2;
                vec.Y += game.height2;
            }
            fx = vec.X;
            fy = vec.Y;

            float scale;
            // Tiny snakes have 10 segments at 0.6 scale. Full bosses in boss rush use 3 segments
            // per wave clamped to 5..50, so wave 4 gives 12; otherwise they use 30, 40, 45, 50 and
            // 50 by difficulty.
            if (tiny)
            {
                snake.numSegments = 10;
                scale = 0.6f;
            }
            else
            {
                if (game.bossRush)
                {
                    snake.numSegments = game.gameMgr.getBossRushWave() * 3;
                    snake.numSegments = Math.Min(50, snake.numSegments);
                    snake.numSegments = Math.Max(5, snake.numSegments);
                }
                else
                {
                    if (game.gameMgr.gameDifficulty == Enums.Edifficulty.Edifficulty_Easy)
                    {
                        snake.numSegments = 30;
                    }
                    else if (game.gameMgr.gameDifficulty == Enums.Edifficulty.Edifficulty_Medium)
                    {
                        snake.numSegments = 40;
                    }
                    else if (game.gameMgr.gameDifficulty == Enums.Edifficulty.Edifficulty_Hard)
                    {
                        snake.numSegments = 45;
                    }
                    else if (game.gameMgr.gameDifficulty == Enums.Edifficulty.Edifficulty_Insane)
                    {
                        snake.numSegments = 50;
                    }
                    else if (game.gameMgr.gameDifficulty == Enums.Edifficulty.Edifficulty_Suicidal)
                    {
                        snake.numSegments = 50;
                    }
                }
                scale = 1.0f;
            }
            snake.numSegmentsDestroyed = 0;

            if (startIdx == -1)
            {
                // Segments must occupy consecutive ship slots; on failure the snake is marked
                // inactive and dead again before returning.
                initialShipIdx = game.shipMgr.getContinuousIdxBlock(snake.numSegments);
                if (initialShipIdx == -1)
                {
                    snake.active = false;
                    snake.isDead = true;
                    return -1;
                }
                startX = initialShipIdx;
            }
            else
            {
                initialShipIdx = startIdx;
                startX = initialShipIdx;
            }

            // Slot 0 is the head and also initialises the snake from that ship, the last slot is
            // the tail, and the rest are body segments.
            for (i = 0; i < snake.numSegments; ++i)
            {
                if (i == 0)
                {
                    game.shipMgr.onlineCreateShip(initialShipIdx, Enums.EshipType.EshipType_SnakeHead, false, (int)fx, (int)fy, 0, 0.0f, false);
                    snake.init(game, game.shipMgr.ship[initialShipIdx]);
                }
                else if (i == snake.numSegments - 1)
                {
                    game.shipMgr.onlineCreateShip(initialShipIdx, Enums.EshipType.EshipType_SnakeTail, false, (int)fx, (int)fy, 0, 0.0f, false);
                }
                else
                {
                    game.shipMgr.onlineCreateShip(initialShipIdx, Enums.EshipType.EshipType_SnakeBody, false, (int)fx, (int)fy, 0, 0.0f, false);
                }

                game.shipMgr.ship[initialShipIdx].snakeBoss = snake;
                game.shipMgr.ship[initialShipIdx].setScale(scale);
                if (tiny)
                {
                    game.shipMgr.ship[initialShipIdx].behDebrisOnHit = false;
                    game.shipMgr.ship[initialShipIdx].behDrawFirst = false;
                }

                snake.shipIds[i] = initialShipIdx;
                if (tiny)
                {
                    // Segment offsets fall off linearly toward the tail, 5 per step for tiny
                    // snakes and 10 otherwise: with 40 segments the head gets 400 and the tail 10.
                    snake.positionsOffset[i] = (snake.numSegments - i) * 5;
                }
                else
                {
                    snake.positionsOffset[i] = (snake.numSegments - i) * 10;
                }
                initialShipIdx++;
            }

            // The snake begins with every recorded position at the spawn point.
            for (i = 0; i < Enums.MaxSnakePositions; ++i)
            {
                snake.positions[i, 0] = fx;
                snake.positions[i, 1] = fy;
            }

            snake.aimAtPlayer = true;
            snake.aimTimer = 6.0f;
            snake.fireIdx = 0;
            // The first shot comes after 5 to 10 seconds.
            snake.fireTimer = 5.0f + (float)game.rand.NextDouble() * 5.0f;
            snake.fireDelay = 0.0f;

            game.achievementMgr.check5Bosses();

            if (game.online)
            {
                if (game.onlineMgr.isHost())
                {
                    game.onlineMgr.sendFireSnakeBoss(tiny, startX, (int)fx, (int)fy);
                }
            }

            return startX;
        }

        /// <summary>
        /// Fires a free flock boss, passing 8 as its first argument. A result of -1 stops before
        /// the achievement check and network message; otherwise res is the ship slot whose position
        /// the host broadcasts. Nothing happens when no flock is free.
        /// </summary>
        public void fireFlockBoss(int startIdx, int x, int y)
        {
            int res;

            CflockBoss flock = game.shipMgr.getFreeFlock();
            if (flock != null)
            {
                game.debugMsg("Message: *** Flock boss\n");
                res = flock.fire(8, startIdx, x, y);
                if (res == -1)
                {
                    return;
                }
                game.achievementMgr.check5Bosses();

                if (game.online)
                {
                    if (game.onlineMgr.isHost())
                    {
                        game.onlineMgr.sendFireFlockBoss(res, game.shipMgr.ship[res].getPos());
                    }
                }
            }
        }
        /// <summary>
        /// Creates a ring of pulsars in consecutive slots. Launched locally with startIdx -1, it
        /// spawns 20 + gDifficulty ships (60 at difficulty 40) and sends the block first; with a
        /// given start it builds the ring at that index. Ship i starts at angle 2π × i / numShips,
        /// spacing them evenly.
        /// </summary>
        public void firePulsars(int startIdx, int numShips)
        {
            int i, idx;

            if (startIdx == -1)
            {
                numShips = 20 + gDifficulty;

                idx = game.shipMgr.getContinuousIdxBlock(numShips);
                if (idx == -1)
                {
                    return;
                }
                game.onlineMgr.sendFirePulsars(idx, numShips);
            }
            else
            {
                idx = startIdx;
            }

            for (i = 0; i < numShips; ++i)
            {
                game.shipMgr.onlineCreateShip(idx, Enums.EshipType.EshipType_Pulsar, false, 0, 0, 0, 0.0f, false);
                game.shipMgr.ship[idx].behOrbitCurrAngle = ((float)Math.PI * 2.0f / (float)numShips) * i;
                idx++;
            }
        }

        public void addMovingAveBullet()
        {
            moveBulletCount++;
        }

        public float getMovingAve()
        {
            return movingAve;
        }

        /// <summary>
        /// Clamps the raw average without changing the stored value; the defaults keep it in
        /// 0.01..5.8.
        /// </summary>
        public float getUnclampedMovingAve(float min=0.01f, float max=5.8f)
        {
            float retAve = unclampedMovingAve;

            retAve = Math.Min(retAve, max);
            retAve = Math.Max(retAve, min);

            return retAve;
        }

        /// <summary>
        /// Squares the raw average and divides by 5, clamped to 1..5.8: 3 gives 1.8, 5 gives 5, 6
        /// gives 7.2 clipped to 5.8, and 2 gives 0.8 raised to 1. Intro and pause return a fixed
        /// 3.5.
        /// </summary>
        public float getUnclampedMovingAveSquared()
        {
            if (game.gameMode == Enums.EgameMode.EgameMode_Intro || game.gameMode == Enums.EgameMode.EgameMode_Paused)
            {
                return 3.5f;
            }

            float retAve = unclampedMovingAve * unclampedMovingAve;
            retAve /= 5.0f;

            retAve = Math.Min(5.8f, retAve);
            retAve = Math.Max(1.0f, retAve);

            return retAve;
        }

        /// <summary>
        /// Restarts the wave sequence for a new survival stretch: it reseeds the magic number,
        /// clears wave history and every pattern instance, resets turrets and builds new paths.
        /// Scores, lives, bombs, timers and the allowed ship set are left as they are.
        /// </summary>
        public void resetSurvivor()
        {
            patMagicNumber = game.music.getSongMagicNumber();
            waveNum = 0;
            patNum = 0;
            lastWave = Enums.EwaveRank.EwaveRank_Boss;
            lastlastWave = Enums.EwaveRank.EwaveRank_Asteroid;
            percentComplete = 0.0f;
            gDifficulty = 0;
            incPatMagicNum();
            songWaveNum = 3 + (patMagicNumber) % 4;
            incPatMagicNum();
            wavesToBombPickup = 4 + (patMagicNumber % 4);
            game.turretLib.reset();

            for (int i = 0; i < Enums.numPatInst; ++i)
            {
                patInst[i].inUse = false;
            }
            for (int i = 0; i < 5; ++i)
            {
                createPattern((Enums.EpatternType)i);
            }
        }

        /// <summary>
        /// Rebuilds the allowed ship table. The asteroid and scout types start enabled. Ultra games
        /// then enable four distinct indices from 10 to 16 and two from 17 to 20, drawing from the
        /// magic sequence until enough new ones appear, while other games use a fixed set. Index 20
        /// ends up allowed in every game, and boss rush allows all of 17 to 20.
        /// </summary>
        public void resetShipTypes()
        {
            shipAllowed = new bool[(int)Enums.EshipType.EshipType_NumTypes];
            int i;

            for (i = 0; i < (int)Enums.EshipType.EshipType_NumTypes; ++i)
            {
                shipAllowed[i] = false;
            }
            shipAllowed[(int)Enums.EshipType.EshipType_AsteroidB] = true;
            shipAllowed[(int)Enums.EshipType.EshipType_MagAsteroidB] = true;
            shipAllowed[(int)Enums.EshipType.EshipType_FlockBlob] = true;
            shipAllowed[(int)Enums.EshipType.EshipType_Scout] = true;
            shipAllowed[(int)Enums.EshipType.EshipType_ArmedScout] = true;
            shipAllowed[(int)Enums.EshipType.EshipType_Fighter] = true;

            int cnt = 0;
            int x;
            if (game.ultra)
            {
                while (true)
                {
                    x = 10;
                    x += patMagicNumber % 7;
                    incPatMagicNum();
                    // In trial mode this loop never enables index 10.
                    if (game.isTrialMode == false || x != 10)
                    {
                        if (!shipAllowed[x])
                        {
                            shipAllowed[x] = true;
                            cnt++;
                        }
                    }
                    if (cnt == 4)
                    {
                        break;
                    }
                }
            }
            // Non-ultra games drop the magnetic asteroid and flock blob types and add the BullDog.
            if (!game.ultra)
            {
                shipAllowed[(int)Enums.EshipType.EshipType_MagAsteroidB] = false;
                shipAllowed[(int)Enums.EshipType.EshipType_FlockBlob] = false;
                shipAllowed[(int)Enums.EshipType.EshipType_BullDog] = true;
            }

            if (game.ultra)
            {
                cnt = 0;
                while (true)
                {
                    x = 17;
                    x += (patMagicNumber % 4);
                    incPatMagicNum();
                    if (!shipAllowed[x])
                    {
                        shipAllowed[x] = true;
                        cnt++;
                    }
                    if (cnt == 2)
                    {
                        break;
                    }
                }
            }
            else
            {
                shipAllowed[19] = false;
                shipAllowed[20] = false;
                shipAllowed[17] = true;
                shipAllowed[18] = true;
            }
            shipAllowed[20] = true;

            if (game.bossRush)
            {
                shipAllowed[19] = true;
                shipAllowed[20] = true;
                shipAllowed[17] = true;
                shipAllowed[18] = true;
            }
        }

        /// <summary>
        /// Queues a new pattern instance in the next ring slot with its start delay. In
        /// head-to-head it aims at the surviving player; when both are dead, the second check
        /// leaves it false. Outside invaders mode, the current magic number modulo 3 picks the
        /// second-path reflection: 0 mirrors both axes in processPat, 1 only X, and 2 only Y.
        /// </summary>
        void firePat(Enums.EpatternType type, int waveTemplateNum, int difficulty, int maxShips, float startDelay, bool flip, bool mirror, bool bAimAtPlayer1)
        {
            if (game.invadersMode)
            {
                flip = false;
            }
            patInstIdx = (patInstIdx + 1) % Enums.numPatInst;
            int x = patInstIdx;
            patInst[x].inUse = true;
            patInst[x].patId = patNum;
            patInst[x].timer = 0.0f;
            patInst[x].type = type;
            patInst[x].shipNum = 0;
            patInst[x].mirror = mirror;
            patInst[x].flip = flip;
            patInst[x].difficulty = difficulty;
            patInst[x].waveTemplateNum = waveTemplateNum;
            patInst[x].timer = startDelay;
            patInst[x].maxShips = maxShips;
            if (game.head2head)
            {
                if (game.isPlayerDead(0))
                {
                    bAimAtPlayer1 = true;
                }
                if (game.isPlayerDead(1))
                {
                    bAimAtPlayer1 = false;
                }
            }
            patInst[x].aimAtPlayer1 = bAimAtPlayer1;


            patInst[x].flipX2 = false;
            patInst[x].flipY2 = false;
            if (!game.invadersMode)
            {
                switch (patMagicNumber % 3)
                {
                    case 0:
                        break;
                    case 1:
                        patInst[x].flipX2 = true;
                        break;
                    case 2:
                        patInst[x].flipY2 = true;
                        break;
                }
            }
        }

        /// <summary>
        /// Steps every live pattern instance. On each expiry it builds two reflected paths from the
        /// instance's template and reads the next template slot. That slot yields one ship with a
        /// reflected twin, a whole group through a fire method, or nothing for an empty slot;
        /// shipNum then advances, and the instance is freed when it reaches maxShips.
        /// </summary>
        void processPat()
        {
            int x, y;
            float velX, velY;
            Enums.EshipType shipType;
            Vector2 vec = new Vector2();
            int newSpawnedShipId = 0;
            bool skipExtra;

            int patInstCount = 0;
            int patInstCountX = 0;
            for (patInstCount = 0; patInstCount < Enums.numPatInst; ++patInstCount)
            {
                SpatternInst si = patInst[patInstCountX];
                if (si.inUse)
                {
                    int type = (int)si.type;
                    si.timer -= game.frameTimeX;
                    if (si.timer < 0.0f)
                    {
                        // Works on a copy so that mirroring and flipping never alter the shared
                        // template. Mirroring maps x to width - x and negates every X step and
                        // velocity; flipping does the same on Y.
                        Spattern sPat = pat[type].Clone();
                        Spattern sPat2 = new Spattern();

                        if (si.mirror)
                        {
                            sPat.endX = game.width - sPat.endX;
                            sPat.endXinc = -sPat.endXinc;
                            sPat.incVelX = -sPat.incVelX;
                            sPat.startVelX = -sPat.startVelX;
                            sPat.startX = game.width - sPat.startX;
                            sPat.startXinc = -sPat.startXinc;

                        }
                        if (si.flip)
                        {
                            sPat.endY = game.height - sPat.endY;
                            sPat.endYinc = -sPat.endYinc;
                            sPat.incVelY = -sPat.incVelY;
                            sPat.startVelY = -sPat.startVelY;
                            sPat.startY = game.height - sPat.startY;
                            sPat.startYinc = -sPat.startYinc;
                        }

                        // The second path starts from the already mirrored or flipped first one
                        // and is reflected again.
                        sPat2 = sPat.Clone();
                        if (sPat2 == null)
                        {
                            sPat2 = new Spattern();
                        }

                        if (si.flipX2)
                        {
                            sPat2.endX = game.width - sPat2.endX;
                            sPat2.endXinc = -sPat2.endXinc;
                            sPat2.incVelX = -sPat2.incVelX;
                            sPat2.startVelX = -sPat2.startVelX;
                            sPat2.startX = game.width - sPat2.startX;
                            sPat2.startXinc = -sPat2.startXinc;
                        }
                        else if (si.flipY2)
                        {
                            sPat2.endY = game.height - sPat2.endY;
                            sPat2.endYinc = -sPat2.endYinc;
                            sPat2.incVelY = -sPat2.incVelY;
                            sPat2.startVelY = -sPat2.startVelY;
                            sPat2.startY = game.height - sPat2.startY;
                            sPat2.startYinc = -sPat2.startYinc;
                        }
                        else
                        {
                            sPat2.endX = game.width - sPat2.endX;
                            sPat2.endXinc = -sPat2.endXinc;
                            sPat2.incVelX = -sPat2.incVelX;
                            sPat2.startVelX = -sPat2.startVelX;
                            sPat2.startX = game.width - sPat2.startX;
                            sPat2.startXinc = -sPat2.startXinc;

                            sPat2.endY = game.height - sPat2.endY;
                            sPat2.endYinc = -sPat2.endYinc;
                            sPat2.incVelY = -sPat2.incVelY;
                            sPat2.startVelY = -sPat2.startVelY;
                            sPat2.startY = game.height - sPat2.startY;
                            sPat2.startYinc = -sPat2.startYinc;
                        }


                        // The second path's delay sets the next tick; Attack waves wait 2 seconds
                        // longer between ticks.
                        si.timer = sPat2.fireDelay;

                        if (waveTemplate[si.waveTemplateNum].rank == Enums.EwaveRank.EwaveRank_Attack)
                        {
                            si.timer += 2.0f;
                        }

                        // An empty slot still uses up a tick and its delay, and can be the tick
                        // that ends the instance.
                        shipType = waveTemplate[si.waveTemplateNum].ship[si.shipNum % 6];
                        if (shipType == Enums.EshipType.EshipType_NumTypes)
                        {
                            si.shipNum++;
                            if (si.shipNum == si.maxShips)
                            {
                                si.inUse = false;
                            }
                        }
                        else
                        {
                            // When either player's total daredevil time exceeds 20 s, every third
                            // tick of a Basic wave spawns a Fighter instead.
                            float maxDaDTimer = Math.Max(game.multiplierMgr.getTotalDareDevilTimer(0), game.multiplierMgr.getTotalDareDevilTimer(1));
                            if (maxDaDTimer > 20.0f)
                            {
                                if (si.shipNum % 3 == 0)
                                {
                                    if (waveTemplate[si.waveTemplateNum].rank == Enums.EwaveRank.EwaveRank_Basic)
                                    {
                                        shipType = Enums.EshipType.EshipType_Fighter;
                                    }
                                }
                            }


                            // Position steps scale with the tick count, so each later ship of the
                            // instance starts further along the start line.
                            x = sPat.startX + sPat.startXinc * si.shipNum;
                            y = sPat.startY + sPat.startYinc * si.shipNum;

                            // For Attack and Boss ranks, clampOffscreen replaces both coordinates
                            // with a random point just outside a screen edge.
                            if (waveTemplate[si.waveTemplateNum].rank == Enums.EwaveRank.EwaveRank_Attack ||
                                waveTemplate[si.waveTemplateNum].rank == Enums.EwaveRank.EwaveRank_Boss)
                            {
                                x += sPat.startXinc * si.shipNum * 180;
                                y += sPat.startXinc * si.shipNum * 180;
                                clampOffscreen(ref x, ref y);
                            }

                            // A start point inside the screen is pushed past the nearer edge on
                            // both axes: with width 1280 and safeX 50, x = 300 becomes -50 and x =
                            // 900 becomes 1330.
                            if (x > 0 && x < game.width && y > 0 && y < game.height)
                            {
                                if (x < game.width / 2)
                                {
                                    x = Math.Min(x, -game.safeX);
                                }
                                else
                                {
                                    x = Math.Max(x, game.width + game.safeX);
                                }
                                if (y < game.height / 2)
                                {
                                    y = Math.Min(y, -game.safeY);
                                }
                                else
                                {
                                    y = Math.Max(y, game.height + game.safeY);
                                }
                            }

                            // Group types spawn through their own fire methods and skip the aim,
                            // velocity and twin setup below.
                            skipExtra = false;
                            if (shipType == Enums.EshipType.EshipType_SnakeHead)
                            {
                                fireSnakeBoss(false, -1, -1, -1);
                                skipExtra = true;
                            }
                            else if (shipType == Enums.EshipType.EshipType_MiniSnake)
                            {
                                fireSnakeBoss(true, -1, -1, -1);
                                skipExtra = true;
                            }
                            else if (shipType == Enums.EshipType.EshipType_FlockBossMiddle)
                            {
                                fireFlockBoss(-1, -1, -1);
                                skipExtra = true;
                            }
                            else if (shipType == Enums.EshipType.EshipType_Pulsar)
                            {
                                firePulsars(-1, -1);
                                skipExtra = true;
                            }
                            else if (shipType == Enums.EshipType.EshipType_FlockBlob)
                            {
                                fireFlockBlobs(false);
                                fireFlockBlobs(true);
                                skipExtra = true;
                            }
                            else
                            {
                                newSpawnedShipId = game.shipMgr.createShip(shipType, false, x, y, si.patId, 0.0f, si.aimAtPlayer1);
                                // Alternates the aim choice for the next ship of this instance.
                                si.aimAtPlayer1 = !si.aimAtPlayer1;

                            }

                            if (skipExtra)
                            {
                                si.shipNum++;
                                if (si.shipNum == si.maxShips)
                                {
                                    si.inUse = false;
                                }
                            }
                            else
                            {

                                x = sPat.endX + sPat.endXinc * si.shipNum;
                                y = sPat.endY + sPat.endYinc * si.shipNum;

                                if (waveTemplate[si.waveTemplateNum].rank == Enums.EwaveRank.EwaveRank_Attack ||
                                    waveTemplate[si.waveTemplateNum].rank == Enums.EwaveRank.EwaveRank_Boss)
                                {
                                    x += sPat.endXinc * si.shipNum * 27;
                                    y += sPat.endXinc * si.shipNum * 27;
                                }

                                // The aim point is folded into the band 100 pixels inside each
                                // edge by stepping width2 or height2; with width 1280 and width2
                                // 640, x = 1500 becomes 860.
                                while (x > game.width - 100)
                                {
                                    x = (int)(x - game.width2);
                                }
                                while (x < 100)
                                {
                                    x = (int)(x + game.width2);
                                }

                                while (y > game.height - 100)
                                {
                                    y = (int)(y - game.height2);
                                }

                                while (y < 100)
                                {
                                    y = (int)(y + game.height2);
                                }


                                vec.X = x;
                                vec.Y = y;

                                game.shipMgr.ship[newSpawnedShipId].setAimPos(vec);

                                velX = sPat.startVelX + sPat.incVelX * si.shipNum;
                                velY = sPat.startVelY + sPat.incVelY * si.shipNum;

                                // Asteroids keep the velocity createShip gave them; other ships
                                // take the path velocity. Either way the vector is capped at
                                // length 5, so (6, 8) becomes (3, 4).
                                if (shipType == Enums.EshipType.EshipType_AsteroidB || shipType == Enums.EshipType.EshipType_MagAsteroidB)
                                {
                                    velX = game.shipMgr.ship[newSpawnedShipId].getVel().X;
                                    velY = game.shipMgr.ship[newSpawnedShipId].getVel().Y;
                                }

                                vec.X = velX;
                                vec.Y = velY;
                                if (vec.Length() > 5)
                                {
                                    vec.Normalize();
                                    vec *= 5.0f;
                                }

                                game.shipMgr.ship[newSpawnedShipId].setVel(vec);
                                bool setMorePats = true;

                                // Boss instances spawn a twin only when mirrored, and
                                // prepareWavesForLaunch always passes mirror as false, so boss
                                // waves spawn single ships; invaders mode never spawns twins.
                                if (waveTemplate[si.waveTemplateNum].rank == Enums.EwaveRank.EwaveRank_Boss)
                                {
                                    if (si.mirror==false)
                                    {
                                        setMorePats = false;
                                    }
                                }
                                if (game.invadersMode)
                                {
                                    setMorePats = false;
                                }
                                if (setMorePats)
                                {
                                    // The twin's start uses the second path's base with the first
                                    // path's step. It is always pushed past the nearer edges,
                                    // without the inside-the-screen check used for the first ship.
                                    x = sPat2.startX + sPat2.startXinc * si.shipNum;
                                    y = sPat2.startY + sPat2.startYinc * si.shipNum;

                                    if (waveTemplate[si.waveTemplateNum].rank == Enums.EwaveRank.EwaveRank_Attack ||
                                        waveTemplate[si.waveTemplateNum].rank == Enums.EwaveRank.EwaveRank_Boss)
                                    {
                                        x += sPat.startXinc * si.shipNum * 180;
                                        y += sPat.startXinc * si.shipNum * 180;
                                        clampOffscreen(ref x, ref y);
                                    }

                                    // resuse newSpawnedShipId!
                                    if (x < game.width / 2)
                                    {
                                        x = Math.Min(x, -game.safeX);
                                    }
                                    else
                                    {
                                        x = Math.Max(x, game.width + game.safeX);
                                    }
                                    if (y < game.height / 2)
                                    {
                                        y = Math.Min(y, -game.safeY);
                                    }
                                    else
                                    {
                                        y = Math.Max(y, game.height + game.safeY);
                                    }

                                    // The twin carries patId + 1 and the aim choice already
                                    // toggled after the first ship, so the pair aims differently.
                                    newSpawnedShipId = game.shipMgr.createShip(shipType, false, x, y, si.patId + 1, 0.0f, si.aimAtPlayer1);

                                    x = sPat2.endX + sPat2.endXinc * si.shipNum;
                                    y = sPat2.endY + sPat2.endYinc * si.shipNum;

                                    if (waveTemplate[si.waveTemplateNum].rank == Enums.EwaveRank.EwaveRank_Attack ||
                                        waveTemplate[si.waveTemplateNum].rank == Enums.EwaveRank.EwaveRank_Boss)
                                    {
                                        x += sPat.endXinc * si.shipNum * 27;
                                        y += sPat.endXinc * si.shipNum * 27;
                                    }

                                    while (x > game.width - 100)
                                    {
                                        x = (int)(x - game.width2);
                                    }
                                    while (x < 100)
                                    {
                                        x = (int)(x + game.width2);
                                    }

                                    while (y > game.height - 100)
                                    {
                                        y = (int)(y - game.height2);
                                    }

                                    while (y < 100)
                                    {
                                        y = (int)(y + game.height2);
                                    }

                                    vec.X = x;
                                    vec.Y = y;

                                    game.shipMgr.ship[newSpawnedShipId].setAimPos(vec);

                                    velX = sPat2.startVelX + sPat2.incVelX * si.shipNum;
                                    velY = sPat2.startVelY + sPat2.incVelY * si.shipNum;

                                    if (shipType == Enums.EshipType.EshipType_AsteroidB || shipType == Enums.EshipType.EshipType_MagAsteroidB)
                                    {
                                        // Asteroid twins get random components in -1.6..3.4
                                        // instead, from (r + 0.2) × 5 - 2.6 for r in 0..1. The
                                        // twin's velocity is not length-capped.
                                        velX = (float)(game.rand.NextDouble() + (1.0f * 0.2f)) * 5.0f - 2.6f;
                                        velY = (float)(game.rand.NextDouble() + (1.0f * 0.2f)) * 5.0f - 2.6f;
                                    }

                                    vec.X = velX;
                                    vec.Y = velY;
                                    game.shipMgr.ship[newSpawnedShipId].setVel(vec);
                                }
                                si.shipNum++;
                                if (si.shipNum == si.maxShips)
                                {
                                    si.inUse = false;
                                }
                            }
                        }
                    }
                }
                // The loop visits every slot of the ring in index order.
                patInstCountX++;
            }
        }

        /// <summary>
        /// Chooses and queues the next wave. It measures difficulty from the bullet average and
        /// picks a rank from the previous two ranks and the magic sequence. It then applies the
        /// special cases for boss timing, the first two waves and boss rush, sets the next
        /// countdown, queues one or two template launches and updates the bookkeeping.
        /// </summary>
        void launchWave()
        {
            int i;
            int difficulty;
            float fDiff;
            Enums.EwaveRank wave = Enums.EwaveRank.EwaveRank_Asteroid;
            int x;
            int numPatPlayed;
            bool twoWaves = false;


            // Every sixth launch (waveNum 5, 11, 17, ...) rebuilds the five paths and drops every
            // running instance.
            if (waveNum % 6 == 5)
            {
                makeNewPatterns();
            }

            // numPatPlayed is restored at the end through setPatMagicNum, so the sequence after
            // this launch continues from this value however many draws the launch itself made.
            incPatMagicNum();
            numPatPlayed = patMagicNumber;

            incPatMagicNum();
            x = patMagicNumber % 2;
            // The parity of this draw decides twoWaves, which prepareWavesForLaunch passes on to
            // firePat as the flip flag.
            incPatMagicNum();

            if ((patMagicNumber % 2) == 1)
            {
                twoWaves = true;
            }



            game.colourMgr.createNewColours();
            // Difficulty maps the bullet average from 0.7..5.0 onto 0..145, so an average of 2.85
            // gives (2.85 - 0.7) / 4.3 = 0.5, or 72. After a boss wave it loses 30; it always
            // loses 10, gains 5 per wave up to 30, and ends clamped to 0..99. At wave 2 after a
            // Basic wave, 72 stays 72.
            fDiff = (float)numBulletsTotal / (float)numSamples;
            fDiff = Math.Min(fDiff, maxDiff);
            fDiff = Math.Max(fDiff, minDiff);
            fDiff = (fDiff - minDiff) / (maxDiff - minDiff);

            difficulty = (int)(fDiff * 145.0f);

            if (lastWave == Enums.EwaveRank.EwaveRank_Boss)
            {
                difficulty -= 30;
            }
            difficulty -= 10;
            difficulty += Math.Min(waveNum*5, 30);
            difficulty = Math.Min(99, difficulty);
            difficulty = Math.Max(0, difficulty);
            gDifficulty = difficulty;

            // The rank comes from magic modulo 100. After a Boss or Attack wave, 41..99 give
            // Basic, 21..40 Attack and 0..20 Asteroid. When both previous waves were Basic or
            // Asteroid, 56..99 give Boss and the rest Attack. Otherwise, 31..99 give Basic, 21..30
            // Attack and 0..20 Asteroid.
            if (lastWave == Enums.EwaveRank.EwaveRank_Boss ||
                lastWave == Enums.EwaveRank.EwaveRank_Attack)
            {
                incPatMagicNum();
                if (patMagicNumber % 100 > 40)
                {
                    wave = Enums.EwaveRank.EwaveRank_Basic;
                }
                else if (patMagicNumber % 100 > 20)
                {
                    wave = Enums.EwaveRank.EwaveRank_Attack;
                }
                else
                {
                    wave = Enums.EwaveRank.EwaveRank_Asteroid;
                }
            }
            else if (lastlastWave == Enums.EwaveRank.EwaveRank_Basic ||
                     lastlastWave == Enums.EwaveRank.EwaveRank_Asteroid)
            {
                incPatMagicNum();
                if (patMagicNumber % 100 > 55)
                {
                    wave = Enums.EwaveRank.EwaveRank_Boss;
                }
                else
                {
                    wave = Enums.EwaveRank.EwaveRank_Attack;
                }
            }
            else
            {
                incPatMagicNum();
                if (patMagicNumber % 100 > 30)
                {
                    wave = Enums.EwaveRank.EwaveRank_Basic;
                }
                else if (patMagicNumber % 100 > 20)
                {
                    wave = Enums.EwaveRank.EwaveRank_Attack;
                }
                else
                {
                    wave = Enums.EwaveRank.EwaveRank_Asteroid;
                }
            }

            // A Boss pick becomes Attack when under 40 seconds of song remain, before the fourth
            // wave, or below difficulty 40; boss rush then forces Boss regardless.
            if (wave == Enums.EwaveRank.EwaveRank_Boss)
            {
                if (game.music.getSongFloatLeftInSecs(false) < 40.0f)
                {
                    wave = Enums.EwaveRank.EwaveRank_Attack;
                }
            }
            if (wave == Enums.EwaveRank.EwaveRank_Boss)
            {
                if (waveNum < 3)
                {
                    wave = Enums.EwaveRank.EwaveRank_Attack;
                }
            }
            if (wave == Enums.EwaveRank.EwaveRank_Boss)
            {
                if (difficulty < 40)
                {
                    wave = Enums.EwaveRank.EwaveRank_Attack;
                }
            }

            if (game.bossRush)
            {
                wave = Enums.EwaveRank.EwaveRank_Boss;
            }

            // Next countdown per rank with the init values: Asteroid 7.2 s on the first wave and
            // 12 s later, Basic 14 s, Attack 18.2 s and Boss 28 s.
            switch (wave)
            {
                case Enums.EwaveRank.EwaveRank_Asteroid:
                    if (waveNum == 0)
                    {
                        timer = waveTimerAsteroid * 0.3f;
                    }
                    else
                    {
                        timer = waveTimerAsteroid * 0.5f;
                    }
                    break;
                case Enums.EwaveRank.EwaveRank_Basic:
                    timer = waveTimerShip;
                    break;
                case Enums.EwaveRank.EwaveRank_Attack:
                    timer = waveTimerShip * 1.3f;
                    break;
                case Enums.EwaveRank.EwaveRank_Boss:
                    timer = waveTimerMiniBoss;
                    break;
            }


            // Outside boss rush the first wave is always a 10 second Asteroid wave and the second
            // an Attack wave, both capped at difficulty 45.
            if (waveNum == 0 && !game.bossRush)
            {
                wave = Enums.EwaveRank.EwaveRank_Asteroid;
                timer = 10.0f;
                difficulty = Math.Min(45, difficulty);
            }
            if (waveNum == 1 && !game.bossRush)
            {
                wave = Enums.EwaveRank.EwaveRank_Attack;
                timer = timer = waveTimerShip * 1.3f;
                difficulty = Math.Min(45, difficulty);
            }

            // Boss rush overrides the countdown with the current allowance, counts the wave and
            // informs online players.
            if (game.bossRush)
            {
                timer = bossRushTimeMax;
                bossRushWave++;
                if (game.online)
                {
                    game.onlineMgr.sendBossRushWave(bossRushWave, timer);
                }
                // The achievement fires once, when the boss rush wave counter reaches exactly 30.
                if (bossRushWave == 30)
                {
                    game.achievementMgr.setWave50();
                }
            }
            float fTimeOffset;
            // Boss waves flash the warning text twice near the bottom centre in the first two
            // palette colours, the second 0.1 s shorter; boss rush shortens it to 0.2 s.
            if (wave == Enums.EwaveRank.EwaveRank_Boss)
            {
                game.vecTmp.X = game.width / 2.0f;
                game.vecTmp.Y = game.height - ((float)game.safeY + 50);
                float time = 2.0f;
                if (game.bossRush)
                {
                    time = 0.2f;
                }
                game.spotEffectMgr.doStampOutEffect(game.strings.WARNING, null, game.vecTmp, game.colourMgr.getColour(0), 0.0f, 1.0f, time, false);
                game.spotEffectMgr.doStampOutEffect(game.strings.WARNING, null, game.vecTmp, game.colourMgr.getColour(1), 0.0f, 1.0f, time-0.1f, true);
                if (game.online)
                {
                    game.onlineMgr.sendBossWarning();
                }
            }
            // The chosen template launches with no extra offset; the cases below can queue a
            // second template in the same wave.
            int wt = chooseWaveTemplate(wave, difficulty);
            fTimeOffset = 0.0f;
            prepareWavesForLaunch(wave, wt, difficulty, timer, twoWaves, fTimeOffset);

            // Attack waves above difficulty 60 add a different Attack template at 90% difficulty 3
            // s later, trying up to 100 draws for one that differs; easier Attack waves add a
            // Basic template at half difficulty. Basic waves above 95 add an Attack template at
            // difficulty 40, 2 s later.
            if (wave == Enums.EwaveRank.EwaveRank_Attack)
            {
                if (difficulty > 60)
                {
                    int wt2 = 0;
                    for (i = 0; i < 100; ++i)
                    {
                        wt2 = chooseWaveTemplate(Enums.EwaveRank.EwaveRank_Attack, difficulty);
                        if (wt2 != wt)
                        {
                            break;
                        }
                    }
                    prepareWavesForLaunch(Enums.EwaveRank.EwaveRank_Attack, wt2, (int)((float)difficulty * 0.9f), timer, twoWaves, 3.0f);
                }
                else
                {
                    wt = chooseWaveTemplate(Enums.EwaveRank.EwaveRank_Basic, difficulty);
                    prepareWavesForLaunch(Enums.EwaveRank.EwaveRank_Basic, wt, (int)((float)difficulty * 0.5f), timer, twoWaves, 3.0f);
                }
            }
            else if (wave == Enums.EwaveRank.EwaveRank_Basic)
            {
                if (difficulty > 95)
                {
                    wt = chooseWaveTemplate(Enums.EwaveRank.EwaveRank_Attack, 40);
                    prepareWavesForLaunch(Enums.EwaveRank.EwaveRank_Attack, wt, 40, timer, twoWaves, 2.0f);
                }
            }

            // Sampling restarts, so the next wave's difficulty reflects only play since this
            // launch.
            aimAtPlayer1 = !aimAtPlayer1;
            numSamples = 0;
            numBulletsTotal = 0;
            waveNum++;

            wavesToBombPickup--;
            // A super-bomb pickup appears at the top centre, and the countdown refills from the
            // current magic number, which has not yet been restored.
            if (wavesToBombPickup == 0)
            {
                game.vecTmp.X = game.width / 2.0f;
                game.vecTmp.Y = 0;
                game.multiplierMgr.addPickUp(game.vecTmp, Enums.EpickupType.EpickupType_superBomb, true, true);
                wavesToBombPickup = 4 + (patMagicNumber % 4);
            }

            setPatMagicNum(numPatPlayed);
            lastlastWave = lastWave;
            lastWave = wave;

            // Boss rush shortens the next allowance by tier: 1 s at 30 or more, 0.75 s from 20,
            // 0.5 s from 15 and 0.2 s below, never going under 14. From 40 it takes ten launches
            // to reach 30, then 29, 28.25 and so on. Offline, turrets are also reset.
            if (game.bossRush)
            {
                if (!game.online)
                {
                    game.turretLib.reset();
                }
                if (bossRushTimeMax < 15.0f)
                {
                    bossRushTimeMax -= 0.2f;
                }
                else if (bossRushTimeMax < 20.0f)
                {
                    bossRushTimeMax -= 0.5f;
                }
                else if (bossRushTimeMax < 30.0f)
                {
                    bossRushTimeMax -= 0.75f;
                }
                else
                {
                    bossRushTimeMax -= 1.0f;
                }

                bossRushTimeMax = Math.Max(14, bossRushTimeMax);
            }


        }

        /// <summary>
        /// Rewrites only the start and end of pattern 4, leaving its steps, velocities and
        /// fireDelay as createPattern last set them. The start is either past the top edge at x =
        /// magic modulo a third of the width, or past the left edge at y = magic modulo a third of
        /// the height, and may be reflected vertically. The end is a quarter point, or for the
        /// super boss a point at height2 on a quarter line, reflected by further draws; the super
        /// boss start may also be reflected on both axes.
        /// </summary>
        void createBossPattern(bool superBoss)
        {
            int idx = 4;
            incPatMagicNum();
            if (patMagicNumber % 2 == 0)
            {
                pat[idx].startX = patMagicNumber % (game.width / 3);
                pat[idx].startY = -game.safeY * 2;
            }
            else
            {
                pat[idx].startX = -game.safeX * 2;
                pat[idx].startY = patMagicNumber % (game.height / 3);
            }
            incPatMagicNum();
            if (patMagicNumber % 2 == 0)
            {
                pat[idx].startY = game.height - pat[idx].startY;
            }
            if (superBoss)
            {
                pat[idx].endX = game.width / 4;
                pat[idx].endY = (int)game.height2;
                incPatMagicNum();
                if (patMagicNumber % 2 == 0)
                {
                    pat[idx].endX = game.width - pat[idx].endX;
                }
                incPatMagicNum();
                if (patMagicNumber % 2 == 0)
                {
                    pat[idx].endY = game.height - pat[idx].endY;
                }
                incPatMagicNum();
                if (patMagicNumber % 2 == 0)
                {
                    pat[idx].startX = game.width - pat[idx].startX;
                }
                incPatMagicNum();
                if (patMagicNumber % 2 == 0)
                {
                    pat[idx].startY = game.height - pat[idx].startY;
                }
            }
            else
            {
                pat[idx].endX = game.width / 4;
                pat[idx].endY = game.height / 4;
                incPatMagicNum();
                if (patMagicNumber % 2 == 0)
                {
                    pat[idx].endX = game.width - pat[idx].endX;
                }
                incPatMagicNum();
                if (patMagicNumber % 2 == 0)
                {
                    pat[idx].endY = game.height - pat[idx].endY;
                }
            }
        }

        /// <summary>
        /// Builds one random path from the magic sequence. For a non-negative magic number, start
        /// steps fall in -25..24, and velocities and their steps in -2.5..2.0 in 0.5 increments.
        /// The end point lies at least 200 pixels inside each edge and end steps fall in -75..74.
        /// fireDelay is 0.11 plus up to 11/27, so a residue of 9 gives 0.11 + 0.333 = 0.443 s.
        /// Width and height must exceed 400 for the end-point modulus.
        /// </summary>
        void createPattern(Enums.EpatternType type)
        {
            int idx = (int)type;
            
            incPatMagicNum();
            if (patMagicNumber % 2 == 0)
            {
                incPatMagicNum();
                pat[idx].startX = patMagicNumber % game.width;
                pat[idx].startY = -game.safeY * 2;

                incPatMagicNum();
                if (patMagicNumber % 2 == 0)
                {
                    pat[idx].startY = game.height - pat[idx].startY;
                }
            }
            else
            {
                incPatMagicNum();
                pat[idx].startX = -game.safeX * 2;
                pat[idx].startY = patMagicNumber % game.height;
                incPatMagicNum();
                if (patMagicNumber % 2 == 0)
                {
                    pat[idx].startX = game.width - pat[idx].startY;
                }
            }

            incPatMagicNum();
            pat[idx].startXinc = patMagicNumber % 50;
            pat[idx].startXinc -= 25;

            incPatMagicNum();
            pat[idx].startYinc = patMagicNumber % 50;
            pat[idx].startYinc -= 25;

            incPatMagicNum();
            pat[idx].startVelX = patMagicNumber % 10;
            pat[idx].startVelX -= 5;
            pat[idx].startVelX /= 2.0f;

            incPatMagicNum();
            pat[idx].incVelX = patMagicNumber % 10;
            pat[idx].incVelX -= 5;
            pat[idx].incVelX /= 2.0f;

            incPatMagicNum();
            pat[idx].startVelY = patMagicNumber % 10;
            pat[idx].startVelY -= 5;
            pat[idx].startVelY /= 2.0f;

            incPatMagicNum();
            pat[idx].incVelY = patMagicNumber % 10;
            pat[idx].incVelY -= 5;
            pat[idx].incVelY /= 2.0f;

            incPatMagicNum();
            pat[idx].endX = 200 + patMagicNumber % (game.width - 400);

            incPatMagicNum();
            pat[idx].endY = 200 + patMagicNumber % (game.height - 400);

            incPatMagicNum();
            pat[idx].endXinc = patMagicNumber % 150 - 75;

            incPatMagicNum();
            pat[idx].endYinc = patMagicNumber % 150 - 75;

            incPatMagicNum();
            pat[idx].fireDelay = patMagicNumber % 12;
            pat[idx].fireDelay /= 27.0f;
            pat[idx].fireDelay += 0.11f;
        }

        /// <summary>
        /// Used by launchWave to restore the value saved before its draws.
        /// </summary>
        void setPatMagicNum(int n)
        {
            patMagicNumber = n;
        }

        /// <summary>
        /// Shifts the sequence by the song duration cast to int, drops every running instance,
        /// including ones still mid-wave, and rebuilds all five paths.
        /// </summary>
        void makeNewPatterns()
        {
            patMagicNumber += (int)game.music.getCurrSongDurationFloat();

            for (int i = 0; i < Enums.numPatInst; ++i)
            {
                patInst[i].inUse = false;
            }
            for (int i = 0; i < 5; ++i)
            {
                createPattern((Enums.EpatternType)i);
            }
        }

        /// <summary>
        /// Draws up to 500 template indices from the magic sequence and returns the first whose
        /// rank matches, whose minDifficulty is at most the given difficulty and whose slot-0 ship
        /// is allowed. If none turns up, it scans in index order for the first match; if there is
        /// still none, it returns 0, an Asteroid template, whatever rank was asked.
        /// </summary>
        int chooseWaveTemplate(Enums.EwaveRank wave, int difficulty)
        {
            int idx=0;
            int i;
            bool found = false;

            for (i = 0; i < 500; ++i)
            {
                incPatMagicNum();
                idx = patMagicNumber % NumWaveTemplates;
                if (waveTemplate[idx].rank == wave)
                {
                    if (waveTemplate[idx].minDifficulty <= difficulty)
                    {
                        if (shipAllowed[(int)waveTemplate[idx].ship[0]])
                        {
                            found = true;
                            break;
                        }
                    }
                }
            }

            if (!found)
            {
                for (i = 0; i < NumWaveTemplates; ++i)
                {
                    idx = i;
                    if (waveTemplate[idx].rank == wave)
                    {
                        if (waveTemplate[idx].minDifficulty <= difficulty)
                        {
                            if (shipAllowed[(int)waveTemplate[idx].ship[0]])
                            {
                                found = true;
                                break;
                            }
                        }
                    }
                }
                if (!found)
                {
                    idx = 0;
                }
            }
            return idx;
        }

        /// <summary>
        /// Sizes a wave. Difficulty is shifted by the game setting: Easy -60, Medium -30, Hard -10,
        /// Insane +30 (+40 in ultra) and Suicidal +45 (+80 in ultra). Survival adds 1 per 30 s, the
        /// result is clamped to 0..180, and both outputs are at least 1.
        /// </summary>
        void getNumShipsAndWaves(Enums.EwaveRank wave, int difficulty, out int numShips, out int numWaves)
        {
            int shipMin = 5;
            int shipMax = 50;
            int shipDiff = shipMax - shipMin;

            switch (gameDifficulty)
            {
                case Enums.Edifficulty.Edifficulty_Easy:
                    difficulty -= 60;
                    break;
                case Enums.Edifficulty.Edifficulty_Medium:
                    difficulty -= 30;
                    break;
                case Enums.Edifficulty.Edifficulty_Hard:
                    difficulty -= 10;
                    break;
                case Enums.Edifficulty.Edifficulty_Insane:
                    if (game.ultra)
                    {
                        difficulty += 40;
                    }
                    else
                    {
                        difficulty += 30;
                    }
                    break;
                case Enums.Edifficulty.Edifficulty_Suicidal:
                    if (game.ultra)
                    {
                        difficulty += 80;
                    }
                    else
                    {
                        difficulty += 45;
                    }
                    break;
            }

            if (game.survivalMode)
            {
                difficulty += (int)(game.gameMgr.survivalModeTimer / 30.0f);
            }

            difficulty = Math.Min(180, difficulty);
            difficulty = Math.Max(0, difficulty);

            // Asteroid waves are difficulty / 9 single-ship launches. Basic waves split 5 + 45 × d
            // / 70 ships, with d at least 20, over three launches: Medium at difficulty 72 gives d
            // = 42, so 32 ships and 10 per launch. Attack waves get 1 + d / 20 ships, so 42 gives
            // 3, and Boss is one ship.
            switch (wave)
            {
                case Enums.EwaveRank.EwaveRank_Asteroid:
                    numShips = 1;
                    numWaves = difficulty / 9;
                    break;
                case Enums.EwaveRank.EwaveRank_Basic:
                    difficulty = Math.Max(20, difficulty);
                    numShips = (int)((float)shipMin + ((float)shipDiff * (float)difficulty / 70.0f));
                    numWaves = 3;
                    numShips = numShips / numWaves;
                    break;
                case Enums.EwaveRank.EwaveRank_Attack:
                    numShips = (int)(1.0f + ((5.0f * (float)difficulty) / 100.0f));
                    numWaves = 1;
                    break;
                case Enums.EwaveRank.EwaveRank_Boss:
                    numShips = 1;
                    numWaves = 1;
                    break;
                default:
                    numShips = 0;
                    numWaves = 0;
                    break;
            }
            numShips = Math.Max(1, numShips);
            numWaves = Math.Max(1, numWaves);
        }

        /// <summary>
        /// Queues numWaves instances of one template, spaced evenly across timer: timer 14 with
        /// three launches gives offsets 0, 3.5 and 7 seconds plus timeOffset. The flip argument is
        /// launchWave's twoWaves flag, and mirror is always false.
        /// </summary>
        void prepareWavesForLaunch(Enums.EwaveRank wave, int waveTemplateNum, int difficulty, float timer, bool flip, float timeOffset)
        {
            Enums.EshipType shipType = waveTemplate[waveTemplateNum].ship[0];

            float offset;
            int numShips;
            int w;
            int idx;
            int numWaves;
            bool mirror;

            getNumShipsAndWaves(wave, difficulty, out numShips, out numWaves);
            offset = (timer / (float)(numWaves + 1));

                // Boss patterns start after 5 s, or at once in boss rush, and ignore offset and
                // timeOffset.
                float delayLaunch = 5.0f;
                if (game.bossRush)
                {
                    delayLaunch = 0.0f;
                }
            for (w = 0; w < numWaves; ++w)
            {

                mirror = false;

                // Each boss launch rebuilds pattern 4 first, so the boss path is new every time;
                // MiniBoss templates get double the ship count to cover their two MiniBoss slots.
                if (wave == Enums.EwaveRank.EwaveRank_Boss)
                {
                    if (shipType == Enums.EshipType.EshipType_SuperBoss)
                    {
                        createBossPattern(true);
                        firePat(Enums.EpatternType.EpatternType_bossPat, waveTemplateNum, difficulty, numShips, delayLaunch, flip, mirror, false);
                    }
                    else if (shipType == Enums.EshipType.EshipType_MiniBoss)
                    {
                        createBossPattern(false);
                        firePat(Enums.EpatternType.EpatternType_bossPat, waveTemplateNum, difficulty, numShips * 2, delayLaunch, flip, mirror, false);
                    }
                    else
                    {
                        createBossPattern(false);
                        firePat(Enums.EpatternType.EpatternType_bossPat, waveTemplateNum, difficulty, numShips, delayLaunch, flip, mirror, false);
                    }
                }
                else if (wave == Enums.EwaveRank.EwaveRank_Attack)
                {
                    // Attack and Basic launches each draw one of the four ordinary paths 0..3.
                    incPatMagicNum();
                    idx = patMagicNumber % 4;
                    firePat((Enums.EpatternType)idx, waveTemplateNum, difficulty, numShips, offset * w + timeOffset, flip, mirror, false);
                }
                else
                {
                    incPatMagicNum();
                    idx = patMagicNumber % 4;
                    firePat((Enums.EpatternType)idx, waveTemplateNum, difficulty, numShips, offset * w + timeOffset, flip, mirror, false);
                }
            }
        }

        /// <summary>
        /// Spawns a group of 5 + gDifficulty / 2 flock blobs (25 at difficulty 40) at one random
        /// point 50 pixels past a random edge. All share one small random velocity with components
        /// in -0.5..0.5, and magnetism rises by 0.01 per blob from 0.3. It does nothing in online
        /// games.
        /// </summary>
        void fireFlockBlobs(bool aimAtPlayer1)
        {
            if (game.online)
            {
                return;
            }
            int shipId;
            int x = 0;
            int y = 0;
            int numShips;
            int idx;            
            Vector2 vel = new Vector2();

            idx = game.rand.Next(4);

            numShips = 5 + gDifficulty / 2;

            switch (idx)
            {
                case 0:
                    x = -50;
                    y = (int)(game.rand.NextDouble() * (double)game.height);
                    break;
                case 1:
                    x = 50 + game.width;
                    y = (int)(game.rand.NextDouble() * (double)game.height);
                    break;
                case 2:
                    x = (int)(game.rand.NextDouble() * (double)game.width);
                    y = -50;
                    break;
                case 3:
                    x = (int)(game.rand.NextDouble() * (double)game.width);
                    y = 50 + game.height;
                    break;
            }
            vel.X = (float)(game.rand.NextDouble() - 0.5);
            vel.Y = (float)(game.rand.NextDouble() - 0.5);

            for (int i = 0; i < numShips; ++i)
            {
                shipId = game.shipMgr.createShip(Enums.EshipType.EshipType_FlockBlob, false, x, y, 0, 0.0f, aimAtPlayer1);
                
                game.shipMgr.ship[shipId].behMagnetic = 0.3f + ((float)i / 100.0f);
                if (game.online)
                {
                    game.onlineMgr.sendShipMag(shipId, game.shipMgr.ship[shipId].behMagnetic);
                }
                game.shipMgr.ship[shipId].setVel(vel);

            }
        }

        /// <summary>
        /// Ignores the incoming values and picks a random point. Two coin flips choose the right,
        /// left, bottom or top side, 100 pixels outside; the bottom and top are adjusted by
        /// gameWideScreenY, and the other coordinate is random across the screen.
        /// </summary>
        void clampOffscreen(ref int x, ref int y)
        {
            int coin = 0;

            if (game.rand.NextDouble() > 0.5)
            {
                coin = 1;
            }

            if (game.rand.NextDouble() > 0.5)
            {
                if (coin > 0)
                {
                    x = game.width + 100;
                    y = (int)(game.rand.NextDouble() * game.height);
                    return;
                }
                else
                {
                    x = -100;
                    y = (int)(game.rand.NextDouble() * game.height);
                    return;
                }
            }
            else
            {
                if (coin > 0)
                {
                    y = (int)(game.height + 100 - game.gameWideScreenY);
                    x = (int)(game.rand.NextDouble() * game.width);
                    return;
                }
                else
                {
                    y = (int)(-100.0f + game.gameWideScreenY);
                    x = (int)(game.rand.NextDouble() * game.width);
                    return;
                }
            }
        }

        /// <summary>
        /// Counts the shared timer down and restarts it at 10 seconds each time it expires.
        /// </summary>
        void processInvadesMode()
        {
            timer -= game.frameTimeX;
            if (timer > 0.0f)
            {
                return;
            }
            timer = 10.0f;

        }

    }
}
