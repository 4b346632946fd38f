/*
 * Drives a snake boss: a head ship followed by segment ships that trail it. Each frame the head's
 * position and rotation go into circular history arrays, and each follower reads back the entry at
 * its own offset, so followers replay the head's path after a fixed delay. When offline or
 * hosting, it switches between aiming at the player and wandering, and sweeps a firing cursor
 * along the body to trigger segment turrets. Once all but two segments are destroyed, it kills the
 * rest one by one from tail to head. Host decisions are broadcast through onlineMgr.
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

namespace Beat_Hazard_XNA
{
    public class CsnakeBoss
    {
        private Game1 game;
        /// <summary>
        /// The head ship; its position and rotation feed the history buffers, and its id is used in
        /// the network messages.
        /// </summary>
        private Cship ship;
        public bool active;
        public bool isDead;
        public bool isTiny;
        public bool aimAtPlayer;
        public float aimTimer;
        public int fireIdx;
        public float fireTimer;
        public float fireDelay;
        public int numSegments;
        /// <summary>
        /// Ship index per segment, with index 0 as the head; an entry becomes -1 once that segment
        /// is killed.
        /// </summary>
        public int[] shipIds;
        /// <summary>
        /// Ring buffer of head positions; column 0 holds X and column 1 holds Y.
        /// </summary>
        public float[,] positions;
        public float[] rotations;
        /// <summary>
        /// Per-segment read cursor into the ring buffers. All cursors advance together, so each
        /// segment's lag behind the head stays constant.
        /// </summary>
        public int[] positionsOffset;
        public int numSegmentsDestroyed;
        public CsnakeBoss()
        {
                shipIds = new int[Enums.MaxSnakeSegments];
                positions = new float[Enums.MaxSnakePositions, 2];
                rotations = new float[Enums.MaxSnakePositions];
                positionsOffset = new int[Enums.MaxSnakeSegments];
                active = false;
        }
        public void init(Game1 gamePtr, Cship shipPtr)
        {
                game = gamePtr;
                ship = shipPtr;
        }
        public void process()
        {
            int i;
            if ((!game.online) || (game.onlineMgr.isHost()))
            {
                // The death sequence starts only when exactly numSegments - 2 segments are
                // destroyed.
                if (numSegmentsDestroyed == numSegments - 2)
                {
                    if (!isDead)
                    {
                        // On the first frame the cursor moves to the tail, and a zero delay lets
                        // the first kill happen on the next frame.
                        isDead = true;
                        fireDelay = 0;
                        fireIdx = numSegments - 1;
                        if (game.online)
                        {
                            game.onlineMgr.sendSnakeBossDead(ship.id);
                        }
                    }
                    else
                    {
                        // Kills one segment every 0.1 of frame time, moving toward the head. With
                        // 12 segments, index 11 dies first and the head dies after 12 kills.
                        fireDelay -= game.frameTimeX;
                        if (fireDelay < 0)
                        {
                            fireDelay = 0.1f;
                            killSegment(fireIdx);

                            // The head is index 0, so reaching it ends the boss. The boss-kill
                            // achievement counts only in single play and for a full-size snake.
                            if(fireIdx == 0)
                            {
                                if (!game.coop)
                                {
                                    if (!isTiny)
                                    {
                                        game.achievementMgr.checkKill8Bosses();
                                    }
                                }
                                active = false;
                                return;
                            }

                            fireIdx--;
                        }
                    }
                }
            }
            // Runs on every peer, so clients move followers locally without needing position
            // messages.
            for (i = 0; i < numSegments; i++)
            {
                positionsOffset[i] = (positionsOffset[i] + 1) % Enums.MaxSnakePositions;
            }
            //store position and rotations
            int o = positionsOffset[0];
            // The head's state goes into the slot its cursor just advanced to, so followers with
            // cursors behind it read older entries.
            positions[o, 0] = ship.getPos().X;
            positions[o, 1] = ship.getPos().Y;
            rotations[o] = ship.getRot();

            //update all snake follwers with data
            for (i = 1; i < numSegments; i++)
            {
                if (shipIds[i] != -1)
                {
                    Cship s = game.shipMgr.ship[shipIds[i]];
                    // For example, if the head cursor is 10 and this segment's cursor is 4, the
                    // segment takes the pose from six updates ago.
                    int j = positionsOffset[i];
                    s.pos.X = positions[j,0];
                    s.pos.Y = positions[j,1];
                    s.rot = rotations[j];
                }
            }

            // A dying snake keeps trailing but no longer steers or fires.
            if (isDead)
            {
                return;
            }

            if (!isTiny)
            {
                // Once more than 60% of segments are gone, the head always faces the player. With
                // 10 segments that takes 7 destroyed.
                if (numSegmentsDestroyed > numSegments * 0.6f)
                {
                    ship.behFacePlayer = true;
                }
            }

            if ((game.online) && (!game.onlineMgr.isHost()))
            {
                //non host, quit out here
                return;
            }

            aimTimer -= game.frameTimeX;
            if (aimTimer < 0f)
            {
                // The aim phase lasts 2 to 3, the wander phase 2 to 6. The 60% rule below can
                // still force facing during a wander phase.
                aimAtPlayer = !aimAtPlayer;
                if (aimAtPlayer)
                {
                    aimTimer = 2f + (float)game.rand.NextDouble() * 1f;
                    ship.behFacePlayer = true;
                }
                else
                {
                    aimTimer = 2f + (float)game.rand.NextDouble() * 4f;
                    ship.behFacePlayer = false;
                }
                if (!isTiny)
                {
                    if (numSegmentsDestroyed > numSegments * 0.6f)
                    {
                        ship.behFacePlayer = true;
                    }
                }
                if (game.online)
                {
                    game.onlineMgr.sendSnakeAimAtPlayer(ship.id, ship.behFacePlayer);
                }
            }

            // While wandering, about 5% of frames pick a new turn rate in -0.1..0.1, and it is
            // sent so clients steer the same way.
            if ((!aimAtPlayer) && (game.rand.NextDouble() > 0.95))
            {
                ship.rotRate = (float)(game.rand.NextDouble() - 0.5f) * 0.2f;
                if (game.online)
                {
                    game.onlineMgr.sendSnakeRot(ship.id, ship.rotRate, ship.rot);
                }
            }

            // The cooldown drains faster when the moving average is higher. At an average of 2, a
            // full-size snake drains 1 per unit of frame time, so a cooldown of 5 lasts 5.
            if (fireTimer > 0f)
            {
                //head is not shooting
                if (isTiny)
                {
                    fireTimer -= game.gameMgr.getMovingAve() * 0.3f * game.frameTimeX;
                }
                else
                {
                    fireTimer -= game.gameMgr.getMovingAve() * 0.5f * game.frameTimeX;
                }
                return;
            }

            // Every 0.06 the cursor fires one body segment and then jumps ahead.
            fireDelay -= game.frameTimeX;
            if (fireDelay < 0)
            {
                int id = shipIds[fireIdx];

                // Only body segments fire. The entry at the cursor may be -1 once that segment is
                // destroyed, so it is checked before the ship array is read.
                if ((id != -1) && (game.shipMgr.ship[id].shipType == Enums.EshipType.EshipType_SnakeBody))
                {
                    game.shipMgr.ship[id].activateTurrets();
                    game.effectMgr.ring(game.shipMgr.ship[id].getPos());
                    for (i = 0; i < 10; i++)
                    {
                        game.effectMgr.thrustExplo(game.shipMgr.ship[id].getPos(), (float)game.rand.NextDouble() * 6.2f);
                    }
                }

                //fire another shot
                fireDelay = 0.06f;
                // The step is 5 minus the truncated moving average, at least 1. An average of 1
                // steps 4 segments; 4.5 or more steps 1, so every segment fires.
                fireIdx += Math.Max(1, 5 - (int)game.gameMgr.getMovingAve());
                // After passing the tail, the sweep waits out a cooldown of 5 and restarts at
                // index 1, skipping the head.
                if (fireIdx >= numSegments)
                {
                    fireTimer = 5;
                    fireIdx = 1;
                }
            }
        }
        /// <summary>
        /// Kills one segment by index. Index 0 is the head and gets the full death treatment; other
        /// indices only kill their ship if it still exists.
        /// </summary>
        public void killSegment(int segmentIdx)
        {
            if (segmentIdx == 0)
            {
                if (!isTiny)
                {
                    game.doMotionBlur(new Vector2(game.width2, game.height2), 0.2f);
                    game.doScreenShake(1.5f);

                    //kill whole snake
                    int i;
                    // Eight kill rewards are credited for the head, at 20-pixel steps to the right
                    // from the head's X, which covers head X through X + 140.
                    int t = 8;
                    Vector2 pos = game.shipMgr.ship[shipIds[segmentIdx]].getPos();
                    pos.X -= 20f;
                    for (i = 0; i < t; i++)
                    {
                        pos.X += 20f;
                        game.multiplierMgr.shipKilled(pos, Enums.EshipType.EshipType_SnakeHead, true);
                    }
                    
                }

                // The boss deactivates whenever the head dies, even for a tiny snake.
                active = false;

                    //last segment of all
                    game.effectMgr.flash(game.shipMgr.ship[shipIds[segmentIdx]].getPos());
                    game.audioMgr.playBigExplosion(null);

                    game.effectMgr.debris(game.shipMgr.ship[shipIds[segmentIdx]].getPos(), game.shipMgr.ship[shipIds[segmentIdx]].getVel(), 200f, true);
                    game.shipMgr.ship[shipIds[segmentIdx]].killShip(0, true);
                    // Marks the head slot as empty after its ship is killed.
                    shipIds[segmentIdx] = -1;
            }
            else
            {
                if (shipIds[segmentIdx] != -1)
                {
                    game.shipMgr.ship[shipIds[segmentIdx]].killShip(0, true);
                }
                // Setting -1 even when the entry was already empty keeps repeated kills of the
                // same index harmless here.
                shipIds[segmentIdx] = -1;
            }

            //kill just with this index
            game.onlineMgr.sendSnakeKillSegment(ship.id, segmentIdx);
        }
    }
}
