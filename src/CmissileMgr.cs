/*
 * Owns a fixed pool of Enums.NumMissiles shot slots and fires shots into free slots, processes
 * them each frame and draws them. process must run before the draw and counting methods each
 * frame. It records lastMissileIdx, the highest slot still in use, and those loops stop after that
 * slot. Online, a non-host may fire only for player ids 0 and 1. Shots fired for other ids are
 * sent to peers, and fireMissileOnline places a received shot in the same slot index. Blob drawing
 * is split: draw(true) counts the blobs it draws, so drawBlobMarker can stop once it has marked
 * that many.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Beat_Hazard_XNA
{
    public class CmissileMgr
    {
        private Game1 game;
        private Cmissile[] missile;
        /// <summary>
        /// Highest slot index found still in use by the last process call; 0 when none are. Loops
        /// use it as an inclusive upper bound.
        /// </summary>
        private int lastMissileIdx;
        /// <summary>
        /// Set by draw(true) and consumed by drawBlobMarker, which counts it back down to zero.
        /// </summary>
        private int numAiBlobs;
        /// <summary>
        /// Maps (int)missile type to its sprite; Cmissile.draw indexes it by its own type.
        /// </summary>
        public Enums.Esprite[] spriteType;

        //###################################################################
        public CmissileMgr()
        {
        }
        //###################################################################
        public void init(Game1 gamePtr)
        {
            spriteType = new Enums.Esprite[76];
            game = gamePtr;
            // Every slot is created and initialised up front, so fire never allocates during play.
            missile = new Cmissile[Enums.NumMissiles];
            for (int i = 0; i < Enums.NumMissiles; i++)
            {
                missile[i] = new Cmissile();
                missile[i].init(game);
                missile[i].inUse = false;
            }
            lastMissileIdx = 0;
        }
        //###################################################################
        public void reset()
        {
            int index;
            for (index = 0; index < Enums.NumMissiles; index++)
            {
                missile[index].inUse = false;
            }
            // Freeing every slot makes the next getFreeMissileIdx return 0.
            lastMissileIdx = 0;
        }
        //########################
        public Cmissile getMissile(int idx)
        {
            return missile[idx];
        }
        //###################################################################
        public void loadContent()
        {
                spriteType[0] = Enums.Esprite.Esprite_photon3;
                spriteType[1] = Enums.Esprite.Esprite_photon3;
                spriteType[2] = Enums.Esprite.Esprite_preFire;
                spriteType[3] = Enums.Esprite.Esprite_photon3;
                spriteType[4] = Enums.Esprite.Esprite_photon3;
                spriteType[5] = Enums.Esprite.Esprite_photon2;

                // The beam entry is indexed by its enum value, so it lands wherever that value
                // falls in the 76 entries.
                spriteType[(int)(Enums.EMissleType.EMissleType_Beam)] = Enums.Esprite.Esprite_beam;

        }

        //###################################################################
        public void process()
        {
            int count = 0;
            // Rebuilt on every call. A shot that retires during its own process call does not
            // count, so the bound only covers shots still alive.
            lastMissileIdx = 0;
            foreach (Cmissile m in missile)
            {
                if (m.inUse)
                {
                    m.process(count);
                    if (m.inUse)
                    {
                        lastMissileIdx = count;
                    }
                }
                count++;
            }
        }
        //###################################################################
        //draw AI blob first
        //then draw rest
        public void draw(bool drawAIBlobs)
        {
            // Only the blob pass resets the counter, so the non-blob pass leaves the count for
            // drawBlobMarker.
            if (drawAIBlobs)
            {
                numAiBlobs = 0;
            }
            int count = 0;
            foreach (Cmissile m in missile)
            {
                // Slots past the recorded bound are treated as empty without checking inUse.
                if (count > lastMissileIdx)
                {
                    return;
                }
                if (m.inUse)
                {
                    if (m.getType() == Enums.EMissleType.EMissleType_AIBlob)
                    {
                        if (drawAIBlobs)
                        {
                            numAiBlobs++;
                            m.draw(count);
                        }
                    }
                    else
                    {
                        if (!drawAIBlobs)
                        {
                            m.draw(count);
                        }
                    }
                }
                count++;
            }
        }
        //###################################################################
        public void drawBlobMarker()
        {
            // Skips the scan entirely when the last blob pass drew none; a second call in the same
            // frame also does nothing, because the first one counts down to zero.
            if (numAiBlobs == 0)
            {
                return;
            }
            int count = 0;
            foreach (Cmissile m in missile)
            {
                if (count > lastMissileIdx)
                {
                    return;
                }
                if (m.inUse)
                {
                    if (m.getType() == Enums.EMissleType.EMissleType_AIBlob)
                    {
                        m.drawBlob();
                        numAiBlobs--;
                        if (numAiBlobs == 0)
                        {
                            break;
                        }
                    }
                }
                count++;
            }
        }

        //###################################################################
        public void draw()
        {
            int count = 0;
            foreach (Cmissile m in missile)
            {
                if (count > lastMissileIdx)
                {
                    return;
                }
                if (m.inUse)
                {
                    m.draw(count);
                }
                count++;
            }
        }
        //###################################################################
        public int getNumAiMissiles()
        {
            // Counts live blobs only up to the bound set by the last process call.
            int i = 0;
            int retVal = 0;
            foreach (Cmissile m in missile)
            {
                if (i > lastMissileIdx)
                {
                    break;
                }
                if (m.inUse)
                {
                    if (m.getType() == Enums.EMissleType.EMissleType_AIBlob)
                    {
                        retVal++;
                    }
                }
                i++;
            }
            return retVal;
        }
        //################
        public int getNumMissiles()
        {
            int i = 0;
            int retVal = 0;
            foreach (Cmissile m in missile)
            {
                if (i > lastMissileIdx)
                {
                    break;
                }
                if (m.inUse)
                {
                    retVal++;
                }
                i++;
            }
            return retVal;
        }

        //###################################################################
        public void fireMissile(
            Enums.EMissleType type, Vector2 pos, float ang, int firedFromId, float velocity = 1)
        {
            // No shots are created once the game is over, including enemy shots.
            if (game.gameMgr.isGameOver())
            {
                return;
            }
            // On a non-host, only shots owned by local player ids 0 and 1 are created; shots of
            // other owners come from the host through fireMissileOnline.
            if ((game.online)
                && (!game.onlineMgr.isHost()))
            {
                //remote user, only fire their own missiles
                if ((firedFromId != 0)
                    && (firedFromId != 1))
                {
                    return;
                }
            }
            // When every slot is busy this returns 0, and the shot in slot 0 is overwritten.
            int idx = getFreeMissileIdx();
            Cmissile m = missile[idx];
            m.fire(type, pos, ang, firedFromId);
            // The speed multiplier is applied after fire sets the base velocity. For example, 0.5
            // halves it, and the default of 1 leaves it unchanged.
            m.vel.X *= velocity;
            m.vel.Y *= velocity;

            // Only shots from owners other than players 0 and 1 are sent, and only a host reaches
            // this point with such ids. The slot index is sent so peers fill the same slot.
            if ((game.online)
                && (firedFromId != 0)
                && (firedFromId != 1))
            {
               game.onlineMgr.sendCreateMissile(idx, type, pos, ang, firedFromId);
            }
        }
        //#################################
        public void fireMissileOnline(int idx, Enums.EMissleType type, Vector2 pos, float ang, int firedFromId)
        {
            // Writes straight into the sender's slot index without velocity scaling or sending
            // anything on, so peers keep matching slot numbers.
            missile[idx].fire(type, pos, ang, firedFromId);
        }

        //#################################################################
        public void removeAIBlobs()
        {
            // Frees live blobs up to the bound set by the last process call.
            int index = 0;
            foreach (Cmissile m in missile)
            {
                if (index > lastMissileIdx)
                {
                    return;
                }
                if (m.inUse)
                {
                    if (m.getType() == Enums.EMissleType.EMissleType_AIBlob)
                    {
                        m.inUse = false;
                    }
                }
                index++;
            }
        }
        //#################################################################
        public int getFreeMissileIdx()
        {
            // Linear scan for the lowest free slot. It returns 0 when the pool is full, so a
            // caller then reuses slot 0.
            int count = 0;
            foreach (Cmissile m in missile)
            {
                if (!m.inUse)
                {
                    return count;
                }
                count++;
            }
            return 0; //ran out!
        }
    }
}
