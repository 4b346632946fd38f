/*
 * Builds and animates a boss made of separate Cship segments arranged as arms around a centre
 * point that drifts toward the nearer player. init allocates the grid and must run before anything
 * else. fire then spawns numArms times numSegmentsPerArm segment ships in one contiguous
 * ship-index block and returns the first index. process runs each frame and takes one of two
 * paths. While alive, it chains each segment's position from the one before it, so the arms curl,
 * wave, open and close. Once checkDeath finds every segment dead, it kills one segment per arm per
 * frame, from the outermost segment inward, then awards points and goes inactive. Segment ships
 * call back into canDamageSegment and fireSegment, which read and set the per-arm armCurl timers
 * that process also drives.
 */
using System;
using Microsoft.Xna.Framework;

namespace Beat_Hazard_XNA
{
    public class CflockBoss
    {
        Game1 game;
        /// <summary>
        /// Wraps from 0.5 back to 0 each cycle in process; drawTip shows its text only while this
        /// is above 0.1, so the tip blinks.
        /// </summary>
        float flash;

        public bool active;
        public bool isDead;
        public Vector2 pos;

        /// <summary>
        /// Indexed [arm, segment], with segment 0 nearest the centre because process places each
        /// segment relative to the one before it. Only the first numArms by numSegmentsPerArm
        /// entries are used.
        /// </summary>
        public Cship[,] shipIds;
        /// <summary>
        /// Bend of each segment relative to the previous one, in radians; process adds these up
        /// along the arm to get each segment's heading.
        /// </summary>
        public float[,] armAngle;
        /// <summary>
        /// Per-arm countdown: while positive the arm curls up; process holds it at 0.5 while the
        /// boss is closed, fireSegment sets it to 0.4, and canDamageSegment needs it at or below
        /// -0.25.
        /// </summary>
        public float[] armCurl;
        /// <summary>
        /// Phase of each arm's wave motion, advanced each frame by a music-driven moving average.
        /// </summary>
        public float[] armAge;

        public int numArms;
        public int numSegmentsPerArm;

        /// <summary>
        /// Cursor for the death sequence: the next segment killed is shipIds[deathArm,
        /// deathSegment].
        /// </summary>
        public int deathArm;
        public int deathSegment;

        public bool bossOpen;
        /// <summary>
        /// Time since the boss last switched between open and closed; scales arm extension during
        /// the first second after a switch.
        /// </summary>
        public float modeTimer;
        public float fireTimer;

        /// <summary>
        /// Grace period set to 2 by fire; the boss cannot open until this drops below zero.
        /// </summary>
        public float startTimer;
        /// <summary>
        /// Time spent closed; drawTip waits until it exceeds 5.
        /// </summary>
        public float curlTimer;

        public CflockBoss()
        {
            active = false;
        }

        /// <summary>
        /// Allocates the grids at their maximum size once, so later bosses reuse them; reset and
        /// fire write into shipIds, so this must come first.
        /// </summary>
        public void init(Game1 gamePtr)
        {
            shipIds = new Cship[Enums.MaxFlockArms, Enums.MaxFlockSegments];
            armAngle = new float[Enums.MaxFlockArms, Enums.MaxFlockSegments];
            armCurl = new float[Enums.MaxFlockArms];
            armAge = new float[Enums.MaxFlockArms];

            game = gamePtr;
            reset();
        }

        public void process()
        {
            Vector2 d = new Vector2();
            Vector2 d2 = new Vector2();

            flash += game.frameTimeX;
            if (flash > 0.5f)
            {
                flash = 0;
            }
            
            // While alive, checkDeath may switch the boss into the death sequence, which then
            // starts on the next frame.
            if (!isDead)
            {
                checkDeath();
            }
            else
            {
                // Only the offline game or the host kills segments, but every peer advances the
                // cursor so the sequence ends on the same frame everywhere.
                if (!game.online || game.onlineMgr.isHost())
                {
                    shipIds[deathArm, deathSegment].killShip(0, true);
                }
                deathArm++;

                // Walks arms first, then segments inward. For example, with 3 arms and 10 segments
                // it kills arms 0, 1, 2 at segment 9, then moves to segment 8, and so on: 30
                // frames in all until deathSegment reaches -1.
                if (deathArm == numArms)
                {
                    deathArm = 0;
                    deathSegment--;
                    if (deathSegment == -1)
                    {
                        // Awards 8 super-boss kills spaced 20 units apart, at X offsets from -60
                        // to +80 around pos, because the step is added before each call.
                        d = pos;
                        d.X -= 80;
                        for (int i = 0, imax = 8; i < imax; i++)
                        {
                            d.X += 20;
                            game.multiplierMgr.shipKilled(d, Enums.EshipType.EshipType_SuperBoss, true);
                        }

                        game.audioMgr.playBigExplosion(pos);
                        game.vibeMgr[0].doKillRumble(0.1f);
                        game.vibeMgr[1].doKillRumble(0.1f);
                        Vector2 initVel = new Vector2(0, 0);
                        game.effectMgr.debris(pos, initVel, 200, false);
                        game.effectMgr.debris(pos, initVel, 200, false);
                        game.effectMgr.flash(pos);
                        game.doMotionBlur(pos, 0.2f);
                        game.debugMsg("*** Freed flock boss\n");

                        if (!game.coop)
                        {
                        game.achievementMgr.checkKill8Bosses();
                        }

                        active = false;
                    }
                }

                // Shakes the screen on every frame of the death sequence; the return skips
                // movement and arm posing.
                game.doScreenShake(0.2f);
                return;
            }

            startTimer -= game.frameTimeX;

            // d becomes the vector from player 0 to the boss; in coop it is replaced by player 1's
            // vector when that one is shorter.
            d.X = pos.X;
            d.Y = pos.Y;

            d.X -= game.shipMgr.ship[0].getPos().X;
            d.Y -= game.shipMgr.ship[0].getPos().Y;
            if (game.coop)
            {
                d2.X = pos.X;
                d2.Y = pos.Y;
                d2.X -= game.shipMgr.ship[1].getPos().X;
                d2.Y -= game.shipMgr.ship[1].getPos().Y;
                if (d2.Length() < d.Length())
                {
                    d.X = d2.X;
                    d.Y = d2.Y;
                }
            }

            // Moves 0.1% of the gap toward the nearest player each frame, not scaled by frame
            // time; at 500 units away it moves 0.5 units.
            pos.X -= d.X * 0.001f;
            pos.Y -= d.Y * 0.001f;

            float armAngle1;
            float a;
            float a2;

            // Music-driven value that drives both the wave speed (through armAge) and the segment
            // spacing (through a2).
            float interval = game.gameMgr.getUnclampedMovingAve(0.01f, 5.8f);
            float v = 2f;
            float amp = 0.1f;
            float amp2 = 0.4f;
            float amp3 = 0.3f;
            for (int j = 0; j < numArms; j++)
            {
                armCurl[j] -= game.frameTimeX;
                armAge[j] += (interval * 0.01f);

                d2.X = 0;
                d2.Y = 0;

                // Arms start evenly spaced; with 6 arms, arm j starts at j times 60 degrees.
                armAngle1 = (float)(j * Math.PI * 2.0 / numArms);

                // a2 is the spacing between segments. It ramps from 0 to full over the first
                // second after opening and from full to 0 over the first second after closing. The
                // floor of 15 applied below still keeps a closed boss's segments 15 units apart.
                a2 = 1+ (interval * 3.5f);

                if (!bossOpen)
                {
                    if (modeTimer < 1f)
                    {
                        a2 *= (1f - modeTimer);
                    }
                    else
                    {
                        a2 *= 0;
                    }
                }
                else
                {
                    if (modeTimer < 1f)
                    {
                        a2 *= (modeTimer);
                    }
                }

                a2 = Math.Max(15, a2);

                for (int k = 0; k < numSegmentsPerArm; k++)
                {

                    // While the arm is curling, each bend steps 0.022 toward the 0.6 to 0.63 band.
                    // At 0.6 per segment, 10 segments turn about 6 radians in total, nearly a full
                    // circle, so the arm rolls up.
                    if (armCurl[j] > 0f)
                    {
                        if (armAngle[j, k] < 0.6f)
                        {
                            armAngle[j, k] += 0.022f;
                        }
                        else if (armAngle[j, k] > 0.63f)
                        {
                            armAngle[j, k] -= 0.022f;
                        }
                    }
                    else
                    {
                        // Odd arms follow a sine and even arms a cosine, with amplitudes k*0.03
                        // and k*0.0288. The target grows with k, so outer segments swing further.
                        if (j % 2 != 0)
                        {
                            a = k*amp * (float)Math.Sin(armAge[j] * v + k * amp2) * amp3;
                        }
                        else
                        {
                            a = k * amp * 0.8f * (float)Math.Cos(armAge[j] * v + k * amp2) * amp3 * 1.2f;
                        }

                        // Eases 10% of the way toward the target each frame; only increases are
                        // capped at 0.03, while decreases are not limited.
                        armAngle[j, k] += Math.Min(0.03f, (a - armAngle[j, k]) * 0.1f);
                    }

                    // Heading is cumulative: the arm's base angle plus the bends of this segment
                    // and every inner segment.
                    armAngle1 += armAngle[j, k];


                    Cship snake = shipIds[j, k];
                    // A null slot leaves d2 unchanged, so the next segment chains from the last
                    // one placed.
                    if (snake != null)
                    {

                        d.X = a2;
                        d.Y = 0;
                        // Rotates a vector of length a2 by the heading plus 90 degrees, then adds
                        // it to the previous segment's offset d2. d2 starts at zero, so segment 0
                        // sits a2 from the centre.
                        d = Vector2.Transform(d, Matrix.CreateRotationZ(armAngle1 + (float)(Math.PI * 0.5f)));
                        d.X += d2.X;
                        d.Y += d2.Y;

                        snake.rot = armAngle1;
                        snake.pos.X = d.X + pos.X;
                        snake.pos.Y = d.Y + pos.Y;


                        d2.X = d.X;
                        d2.Y = d.Y;
                    }
                }
            }

            // Recomputes the nearest-player vector after the boss has moved, for the open/close
            // decision.
            d.X = pos.X;
            d.Y = pos.Y;

            d.X -= game.shipMgr.ship[0].getPos().X;
            d.Y -= game.shipMgr.ship[0].getPos().Y;
            if (game.coop)
            {
                d2.X = pos.X;
                d2.Y = pos.Y;
                d2.X -= game.shipMgr.ship[1].getPos().X;
                d2.Y -= game.shipMgr.ship[1].getPos().Y;
                if (d2.Length() < d.Length())
                {
                    d.X = d2.X;
                    d.Y = d2.Y;
                }
            }

            // Opens only when the nearest player is more than 350 units away and the grace period
            // has ended. On the switching frame both timers restart, so the first volley comes
            // just over 1 second later. Each volley sets fireTimer to -5, giving 6 seconds between
            // volleys.
            if (d.Length() > 350 && startTimer < 0f)
            {
                if (!bossOpen)
                {
                    fireTimer = 0f;
                    modeTimer = 0f;
                }
                bossOpen = true;
                modeTimer += game.frameTimeX;
                fireTimer += game.frameTimeX;
                if (fireTimer > 1f)
                {
                    fireTimer = -5f;
                    fireAll();
                }
            }
            else
            {
                // Closing resets the timers, switches turrets off and holds every arm at 0.5.
                // After reopening, arms uncurl 0.5 seconds later and become damageable after a
                // further 0.25 seconds.
                if (bossOpen)
                {
                    modeTimer = 0f;
                    curlTimer = 0f;
                }
                bossOpen = false;
                modeTimer += game.frameTimeX;
                curlTimer += game.frameTimeX;
                stopFiring();

                for (int j = 0; j < numArms; j++)
                {
                    armCurl[j] = 0.5f;
                }
            }
        }

        /// <summary>
        /// Returns the first ship index of the block, or -1 if shipMgr has no contiguous room. With
        /// x and y both -1, the boss spawns at a random angle on a circle of radius 1.2 times
        /// width2 around (width2, height2). A startIdx of -1 allocates a new block; any other value
        /// is used as the block's start.
        /// </summary>
        public int fire(int nArms, int startIdx, int x, int y)
        {
            int i, j;
            int id;
            
            reset();
            curlTimer = 0f;

            active = true;
            isDead = false;
            if (x == -1 && y == -1)
            {
                pos.X = game.width2 * 1.2f;
                pos.Y = 0;
                pos = Vector2.Transform(pos, Matrix.CreateRotationZ((float)game.rand.NextDouble() * (float)Math.PI * 2f));

                pos.X += game.width2;
                pos.Y += game.height2;
            }
            else
            {
                pos.X = x;
                pos.Y = y;
            }

            startTimer = 2f;

            bossOpen = false;
            modeTimer = 0f;
            fireTimer = 0.5f;

            // Boss rush grows the boss every 5 waves, from 3x10 below wave 5 to 8x15 from wave 30;
            // wave 12, for example, gives 5 arms of 12, which is 60 ships. If no difficulty branch
            // matches, the counts from the previous fire stay in place.
            if (game.bossRush)
            {
                if (game.gameMgr.getBossRushWave() >= 30)
                {
                    numArms = 8;
                    numSegmentsPerArm = 15;
                }
                else if (game.gameMgr.getBossRushWave() >= 25)
                {
                    numArms = 8;
                    numSegmentsPerArm = 12;
                }
                else if (game.gameMgr.getBossRushWave() >= 20)
                {
                    numArms = 7;
                    numSegmentsPerArm = 14;
                }
                else if (game.gameMgr.getBossRushWave() >= 15)
                {
                    numArms = 6;
                    numSegmentsPerArm = 13;
                }
                else if (game.gameMgr.getBossRushWave() >= 10)
                {
                    numArms = 5;
                    numSegmentsPerArm = 12;
                }
                else if (game.gameMgr.getBossRushWave() >= 5)
                {
                    numArms = 4;
                    numSegmentsPerArm = 11;
                }
                else
                {
                    numArms = 3;
                    numSegmentsPerArm = 10;
                }
            }
            else
            {
                if (game.gameMgr.gameDifficulty == Enums.Edifficulty.Edifficulty_Easy)
                {
                    numArms = 5;
                    numSegmentsPerArm = 8;
                }
                else if (game.gameMgr.gameDifficulty == Enums.Edifficulty.Edifficulty_Medium)
                {
                    numArms = 6;
                    numSegmentsPerArm = 11;
                }
                else if (game.gameMgr.gameDifficulty == Enums.Edifficulty.Edifficulty_Hard)
                {
                    numArms = 7;
                    numSegmentsPerArm = 12;
                }
                else if (game.gameMgr.gameDifficulty == Enums.Edifficulty.Edifficulty_Insane)
                {
                    numArms = 8;
                    numSegmentsPerArm = 13;
                }
                else if (game.gameMgr.gameDifficulty == Enums.Edifficulty.Edifficulty_Suicidal)
                {
                    numArms = 8;
                    numSegmentsPerArm = 15;
                }
            }

            for (i = 0; i < Enums.MaxFlockArms; i++)
            {
                for (j = 0; j < Enums.MaxFlockSegments; j++)
                {
                    shipIds[i,j] = null;
                }
            }

            int startingId;
            int numShips;
            if (startIdx == -1)
            {
                numShips = numSegmentsPerArm * numArms;
                id = game.shipMgr.getContinuousIdxBlock(numShips);
                // On failure the boss is left inactive and marked dead, so process's callers see
                // no live boss.
                if (id == -1) //no room
                {
                    reset();
                    active = false;
                    isDead = true;
                    return -1;
                }
            }
            else
            {
                id = startIdx;
            }
            startingId = id;

            // Creation is segment-major, so the ship for arm j, segment k has index start +
            // k*numArms + j. With 6 arms, arm 2 segment 3 is start+20. Each ship gets a
            // back-reference to this boss.
            for (int k = 0; k < numSegmentsPerArm; k++)
            {
                for (j = 0; j < numArms; j++)
                {
                    armCurl[j] = 0f;
                    armAge[j] = 0f;
                    armAngle[j, k] = 0;
                    game.shipMgr.onlineCreateShip(id, Enums.EshipType.EshipType_FlockBossArmSegment, false, (int)pos.X, (int)pos.Y, 0, 0, false);
                    shipIds[j, k] = game.shipMgr.ship[id];
                    shipIds[j, k].flockBoss = this;
                    id++;
                }
            }

            return startingId;

        }

        /// <summary>
        /// Called with one of this boss's segments. If its arm's armCurl is exactly 0.75 and an
        /// inner neighbour exists that is still a live segment, that neighbour is killed. The whole
        /// arm then curls for 0.4 seconds and every live segment on it flashes.
        /// </summary>
        public void fireSegment(Cship ship)
        {
            for (int j = 0; j < numArms; j++)
            {
                for (int k = 0; k < numSegmentsPerArm; k++)
                {
                    if (shipIds[j, k] == ship)
                    {
                        if (armCurl[j] == 0.75f)
                        {
                            if (k > 0)
                            {
                                if (shipIds[j, k-1].shipType == Enums.EshipType.EshipType_FlockBossArmSegment)
                                {
                                    shipIds[j, k-1].killShip(0, true);
                                }
                            }
                        }
                        armCurl[j] = 0.4f;
                        for (int i = 0; i < numSegmentsPerArm; i++)
                        {
                            if (shipIds[j,i].shipType == Enums.EshipType.EshipType_FlockBossArmSegment)
                            {
                                shipIds[j,i].elementInst[0].flash = 1;
                                shipIds[j,i].elementInst[1].flash = 1;
                            }
                        }

                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Returns true once the boss is dead and false while it is closed. While open, it returns
        /// false for a segment whose arm is still curled or within 0.25 seconds of uncurling, and
        /// true otherwise, including for a ship not found in the grid.
        /// </summary>
        public bool canDamageSegment(Cship ship)
        {
            if (isDead)
            {
                return true;
            }

            if (!bossOpen)
            {
                return false;
            }

            for (int j = 0; j < numArms; j++)
            {
                for (int k = 0; k < numSegmentsPerArm; k++)
                {
                    if (shipIds[j, k] == ship)
                    {
                        if (armCurl[j] > -0.25f)
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        public void drawTip()
        {
            // Shown only after more than 5 seconds closed, and only in the 0.1 to 0.5 part of each
            // flash cycle; the two lines sit 20 units above and 10 units below the centre.
            if (!bossOpen && curlTimer > 5 && flash > 0.1f)
            {
                Vector2 d = new Vector2();
                Color c = Color.White;
                c.A = 255;

                d.X = pos.X;
                d.Y = pos.Y;
                d.Y -= 20;
                game.drawString(game.strings.SpiderTip1, d, 0, c, 0.7f, true, false, true, false, false);
                d.Y += 30;
                game.drawString(game.strings.SpiderTip2, d, 0, c, 0.6f, true, false, true, false, false);
            }
        }

        void stopFiring()
        {
            // Turret state is changed only offline or on the host.
            if (game.online && !game.onlineMgr.isHost())
            {
                return;
            }

            for (int j = 0; j < numArms; j++)
            {
                for (int k = 0; k < numSegmentsPerArm; k++)
                {
                    if (shipIds[j, k] != null)
                    {
                        shipIds[j, k].deactivateTurrets();
                    }

                }
            }
        }

        void fireAll()
        {
            if (game.online && !game.onlineMgr.isHost())
            {
                return;
            }
            // Arms still curled are skipped. For the others, the last live segment found, which is
            // the outermost, gets its turrets activated, so each arm fires from its tip.
            for (int j = 0; j < numArms; j++)
            {
                if (armCurl[j] <= 0)
                {
                    Cship s = null;
                    for (int k = 0; k < numSegmentsPerArm; k++)
                    {
                        if (shipIds[j, k] != null)
                        {
                            if (shipIds[j, k].shipType == Enums.EshipType.EshipType_FlockBossArmSegment)
                            {
                                s = shipIds[j, k];
                            }
                        }
                    }
                    if (s != null)
                    {
                        s.activateTurrets();
                    }

                }
            }
        }

        void checkDeath()
        {
            for (int j = 0; j < numArms; j++)
            {
                for (int k = 0; k < numSegmentsPerArm; k++)
                {
                    // Stops at the first segment not yet in the dead snake-body state, so death is
                    // declared only when all segments are dead.
                    if (shipIds[j, k].shipType != Enums.EshipType.EshipType_SnakeBodyDead)
                    {
                        return;
                    }
                }
            }
            isDead = true;
            // Reports the death with the id of segment [0,0], then starts the death cursor at arm
            // 0's outermost segment.
            game.onlineMgr.sendFlockBossDead(shipIds[0, 0].id);
            deathArm = 0;
            deathSegment = numSegmentsPerArm - 1;
        }


        /// <summary>
        /// Clears the whole maximum-size grid, not just the slots in use.
        /// </summary>
        void reset()
        {
            int i, j;
            for (i = 0; i < Enums.MaxFlockArms; i++)
            {
                for (j = 0; j < Enums.MaxFlockSegments; j++)
                {
                    shipIds[i, j] = null;
                }
            }
        }

    }

}
