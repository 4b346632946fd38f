/*
 * Models one pooled projectile slot through its life. fire resets the slot and sets its velocity
 * from a per-type speed turned by the firing angle. process moves it and retires it once it is off
 * screen after a short grace age. process also runs ship collisions, which can remove the shot,
 * bounce it off a closed flock boss or reflect it for a shielded ship. draw sizes and tints it
 * from the music. init must run once before fire, because fire fills the rand array. The owning
 * manager reads inUse to choose which slots to process, draw and reuse.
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
    /// <summary>
    /// One reusable shot; the manager allocates these once and recycles them by toggling inUse
    /// rather than creating new objects.
    /// </summary>
    public class Cmissile
    {
        /// <summary>
        /// Public so the manager can free slots directly on reset or when removing blobs, without
        /// going through this class.
        /// </summary>
        public bool inUse;
        private Enums.EMissleType type;
        /// <summary>
        /// Screen-space position, compared against 0..game.width and 0..game.height to retire the
        /// shot.
        /// </summary>
        private Vector2 pos;
        /// <summary>
        /// Displacement added to pos on each process call; public so the manager can scale it right
        /// after fire.
        /// </summary>
        public Vector2 vel;
        private float rot;
        /// <summary>
        /// Accumulates game.frameTimeX on each process call; gates the off-screen test and drives
        /// the beam fade-in and the blob's shrink-in when drawn.
        /// </summary>
        private float age;
        /// <summary>
        /// Damage handed to the ship collision check; recomputed on every process call.
        /// </summary>
        private float currentPower;
        /// <summary>
        /// Random value in 0..254 picked at fire; selects which music band drives this shot's scale
        /// and colour.
        /// </summary>
        private int soundBand;
        /// <summary>
        /// Index of the ship that owns the shot; passed to the collision check and replaced when a
        /// reflect shield sends the shot back.
        /// </summary>
        private int firedFromId;
        /// <summary>
        /// Ten random values in 0..254 rolled at fire; the blob drawing uses the first five for
        /// flare size, spin speed and colour band.
        /// </summary>
        private int[] rand;
        private Color col;
        /// <summary>
        /// Scratch scale reused and overwritten by several steps of draw.
        /// </summary>
        private float s;
        /// <summary>
        /// Alternates 0 and 1 on each process call; non-beam shots test collisions only while it is
        /// 0, which halves their collision cost.
        /// </summary>
        private int collCheck;
        private Vector2 vecTmp;
        /// <summary>
        /// Passed to the ship collision check; fire resets it to Kill on every launch.
        /// </summary>
        public Enums.ECollisionEffect behCollisionEffect;
        public Game1 game;

        public bool getInUse()
        {
            return inUse;
        }
        public Enums.EMissleType getType()
        {
            return type;
        }

        //################################################################
        public Cmissile()
        {
        }
        //################################################################
        public void init(Game1 gamePtr)
        {
            // Allocated once here; fire only overwrites the ten entries, so fire must not be
            // called before init.
            rand = new int[10];
            game = gamePtr;
            collCheck = 0;
        }
        //################################################################
        public void fire(Enums.EMissleType Mtype, Vector2 Mpos, float Mang, int firedFrom)
        {
            // Everything set here is per-shot state, so a recycled slot carries nothing over from
            // its previous shot.
            inUse = true;
            age = 0;
            type = Mtype;
            pos = Mpos;
            soundBand = game.rand.Next(255);
            firedFromId = firedFrom;
            // Starting at 0 makes the first process call after launch test for collisions.
            collCheck = 0;
            // Velocity starts as the unit vector (0,1) scaled by the type speed. X stays 0, so
            // only Y matters before rotation.
            vel = Vector2.Zero;
            vel.Y = 1;
            vel.X *= getSpeed(type);
            vel.Y *= getSpeed(type);
            rot = Mang;
            // Rotating by Mang turns the shot toward the firing angle. For example, a laser with
            // frameComp and gameScaleVel of 1 gets (0,10), and Mang = pi/2 turns that into about
            // (-10,0).
            vel = Vector2.Transform(vel, Matrix.CreateRotationZ(Mang));
            int i;
            // Fresh random values on each launch give every shot its own flare pattern.
            for (i = 0; i < 10; i++)
            {
                rand[i] = game.rand.Next(255);
            }
            behCollisionEffect = Enums.ECollisionEffect.ECollisionEffect_Kill;
        }


        //################################################################
        public void process(int count)
        {
            if (type == Enums.EMissleType.EMissleType_AIBlob)
            {
                // Blob speed follows the game's moving-average level divided by 4 and clamped to
                // 0.4..1.3. An average of 2 gives 0.5× speed, and 8 gives 2, which is clamped to
                // 1.3×.
                float modVel = Math.Max(0.4f, Math.Min(1.3f, game.gameMgr.getUnclampedMovingAve(0.01f, 5.8f) / 4));
                pos.X += vel.X * modVel;
                pos.Y += vel.Y * modVel;
            }
            else
            {
                pos.X += vel.X;
                pos.Y += vel.Y;
            }

            //age + pos check
            age += game.frameTimeX;
            // Missiles speed up by 2% on each process call and compound, so after about 35 calls
            // they move twice as fast.
            if (type == Enums.EMissleType.EMissleType_Missile)
            {
                vel.X *= 1.02f;
                vel.Y *= 1.02f;
            }
            // During its first 0.3 of age a shot can sit outside the screen without being retired,
            // so shots launched at or beyond an edge get time to come in.
            if (age > 0.3f)
            {
                if (pos.X < 0)
                {
                    inUse = false;
                }
                if (pos.Y < 0)
                {
                    inUse = false;
                }
                if (pos.X > game.width)
                {
                    inUse = false;
                }
                if (pos.Y > game.height)
                {
                    inUse = false;
                }
            }

            
            // Base damage is 10, doubled if the owner has the ultra beam. Super bombs override
            // either value with 1000.
            currentPower = 10;
            if (game.powerupMgr[0].isUltraBeam(firedFromId))
            {
                currentPower = 20;
            }
            if ((type == Enums.EMissleType.EMissleType_SuperBomb)
                || (type == Enums.EMissleType.EMissleType_SuperBomb2))
            {
                currentPower = 1000;
            }
            // Beams test for a hit on every call; every other type tests only on alternate calls
            // because of collCheck.
            if ((collCheck == 0)
                || (type == Enums.EMissleType.EMissleType_Beam))
            {
                // Stays -1 unless the collision check reports which ship was struck through the
                // ref argument.
                int shipHit = -1;
                if (game.shipMgr.checkCollisions(
                  pos, firedFromId, currentPower, type, behCollisionEffect, ref shipHit))
                {
                    // Ultra-beam kill tracking runs only when the owner index is one the
                    // achievement manager accepts.
                    if ((shipHit != -1)
                        && (game.achievementMgr.isIdxValid(firedFromId))
                        && (game.powerupMgr[0].isUltraBeam(firedFromId)))
                    {
                        game.achievementMgr.checkUltraBeamKills(shipHit);
                    }
                    // A flock boss that is not open bounces the shot. The shot steps back three
                    // velocity steps, turns by a random angle up to 6.2 radians, doubles its speed
                    // unless it is a beam, and faces its new heading. The early return skips the
                    // collCheck toggle, so the next call tests collisions again.
                    if ((shipHit != -1)
                        && (game.shipMgr.ship[shipHit] != null)
                        && (game.shipMgr.ship[shipHit].flockBoss != null)
                        && (game.shipMgr.ship[shipHit].flockBoss.bossOpen == false))
                    {
                        //bounce off the wall instead of killing
                        pos.X -= vel.X * 3;
                        pos.Y -= vel.Y * 3;
                        vel = Vector2.Transform(vel,
                            Matrix.CreateRotationZ((float)game.rand.NextDouble() * 6.2f));

                        if (type != Enums.EMissleType.EMissleType_Beam)
                        {
                            vel.X *= 2;
                            vel.Y *= 2;
                        }
                        rot = Game1.Angle(vel) + (float)Math.PI;

                        // The ring and sound play on only about 5% of bounces, so repeated bounces
                        // stay quiet.
                        if (game.rand.NextDouble() > 0.95)
                        {
                            game.effectMgr.ring(pos);
                            game.audioMgr.playPowerupShieldReflect(pos);
                        }
                        return;
                    }
                    // A ship with an active reflect shield takes ownership of the shot. Its later
                    // hits count for that ship, and the shot can then strike its former owner.
                    // Unlike a boss bounce, position is not stepped back, and the shot stays live.
                    if ((shipHit != -1)
                        && (game.powerupMgr[0].isReflectActive(shipHit)))
                    {
                        //hit a guy who has the reflect powerup on
                        firedFromId = shipHit;

                        vel = Vector2.Transform(vel,
                            Matrix.CreateRotationZ((float)game.rand.NextDouble() * 6.2f));

                        if (type != Enums.EMissleType.EMissleType_Beam)
                        {
                            vel.X *= 2;
                            vel.Y *= 2;
                        }
                        rot = Game1.Angle(vel) + (float)Math.PI;

                        game.effectMgr.ring(pos);
                        // Reflect statistics and achievements update only for indices the
                        // achievement manager accepts.
                        if (game.achievementMgr.isIdxValid(shipHit))
                        {
                            game.statsMgr.setNumReflects(
                                game.statsMgr.getNumReflects() + 1);
                            game.achievementMgr.checkNumReflects();
                        }
                        game.audioMgr.playPowerupShieldReflect(pos);
                    }
                    else
                    {
                        //remove missile
                        inUse = false;
                    }
                }
            }
            // Runs after every pass except a boss bounce, flipping 0 and 1 so non-beam collision
            // tests happen on alternate calls.
            collCheck = (collCheck + 1) % 2;
        }

        //################################################################
        public void draw(int count)
        {
            // Default tint; each type branch below replaces it.
            col = Color.White;
            col.A = 150;
            // Type 0 and super bombs size from sample power, the rest from exponential frequency
            // power; super bombs then ignore the music and take a random 0..0.5.
            if (((int)type == 0) ||
                (type == Enums.EMissleType.EMissleType_SuperBomb) ||
                (type == Enums.EMissleType.EMissleType_SuperBomb2))
            {
                s = game.music.getSamplePower(soundBand);
            }
            else
            {
                s = game.music.getFreqPowerExp(soundBand, 2);
            }
            if ((type == Enums.EMissleType.EMissleType_SuperBomb2) ||
                (type == Enums.EMissleType.EMissleType_SuperBomb))
            {
                s = (float)game.rand.NextDouble() * 0.5f;
            }

            // Scale is tripled then clamped to 0.1..1.5. A power of 0.2 gives 0.6, 0.7 gives 2.1
            // clamped to 1.5, and 0.01 rises to 0.1.
            s = s * 3;
            if (s < 0.1f)
            {
                s = 0.1f;
            }
            if (s > 1.5f)
            {
                s = 1.5f;
            }

            if ((type == Enums.EMissleType.EMissleType_AIBlob) && (s < 0.5f))
            {
                s = 0.5f;
            }


            // Colour source depends on type: type 0 uses frequency colour, a blob uses the game's
            // blob colour while playing, a beam alternates sample colour sets, and the rest use
            // sample colour set 1.
            if ((int)type == 0) //normal laser
            {
                col = game.music.getFreqPowerColor(soundBand, 0, false);
            }
            else
                if (type == Enums.EMissleType.EMissleType_AIBlob) //AI blob
                {
                    if (game.gameMode == Enums.EgameMode.EgameMode_Playing)
                    {
                        col = game.blobCol;
                    }
                    else
                    {
                        col = game.music.getFreqPowerColor(soundBand, 1, false);
                    }
                }
            else
                if (type == Enums.EMissleType.EMissleType_Beam)
                {
                    // count is the slot index, so beams in every third slot use colour set 0 and
                    // the rest use set 1.
                    if (count % 3 == 0)
                    {
                        col = game.music.getSamplePowerColor(soundBand, 0, false);
                    }
                    else
                    {
                        col = game.music.getSamplePowerColor(soundBand, 1, false);
                    }
                }
            else
                {
                    col = game.music.getSamplePowerColor(soundBand, 1, false);
                }

            if ((type == Enums.EMissleType.EMissleType_SuperBomb) ||
                (type == Enums.EMissleType.EMissleType_SuperBomb2))
            {
                // Super bombs grow by 10% and fade as they grow. At s = 1.65 alpha becomes 137,
                // and at s = 0.11 it is about 214.
                s *= 1.1f;
                col.A = (byte)(220 - s * 50);

                //thrust
                if (game.rand.Next(8) == 0)
                {
                    Vector2 v = vel;
                    v.X = -v.X;
                    v.Y = -v.Y;
                    game.effectMgr.thrustDebris(pos, v);
                }
            }
            if (((int)type == 0) ||
                (type == Enums.EMissleType.EMissleType_Missile))
            {
                // Larger shots draw more transparently. An s of 1.5 gives alpha 50, and 0.1 gives
                // 190.
                col.A = (byte)(200 - s * 100);
            }

            if (type == Enums.EMissleType.EMissleType_AIBlob) //AI blob
            {
                // Blobs spin 0.2 radians on each draw, whether or not the game is processing them.
                rot += 0.2f;
                s = 1;
                if (age < 0.3f)
                {
                    // Young blobs draw enlarged and shrink in as they age. At age 0 the scale is
                    // 6, and at age 0.2 it is 2.
                    s *= (0.3f - age) * 20;
                }
                if (game.gameMode == Enums.EgameMode.EgameMode_Playing)
                {
                    col = game.blobCol;
                }
                else
                {
                    col = game.music.getFreqPowerColor(soundBand, 1, false);
                }

                
                // A blob is built from layers: a faint glow, a line sprite pulsing with frequency
                // band 50, then two photon sprites spinning at different rates.
                col.A = 40;
                // The glow and line sizes are capped at 15 so the enlarged young blob stays
                // bounded.
                game.spriteDraw(null, pos, col, 0, Math.Min(15, s * 1.5f), false, Enums.Esprite.Esprite_glow);
                col.A = 120;
                game.spriteDraw(null, pos, col, 0, Math.Min(15, s * 5 * (game.music.getFreqPower(50) + 0.5f)), false, Enums.Esprite.Esprite_Line);
                // While the blob is still enlarged, the photon layers are more transparent.
                if (s > 1)
                {
                    col.A = 100;
                }
                game.spriteDraw(null, pos, col, rot, s * 1.2f * 0.5f, false, Enums.Esprite.Esprite_photon3);
                col = Color.White;
                if (s > 1)
                {
                    col.A = 100;
                }
                game.spriteDraw(null, pos, col, rot * 1.5f, s * 0.75f * 0.5f, false, Enums.Esprite.Esprite_photon3);
                int i;
                float s2;
                float a;
                for (i = 0; i < 5; i++)
                {
                    // Each flare uses one of rand[0..4]. The value a lies in 0..0.51. Odd flares
                    // spin the other way, and t scales the spin. For example, rand 250 gives a =
                    // 0.5 and t = 1.1.
                    a = (float)rand[i] / 500;
                    float t = 0.6f + a;
                    if (i % 2 == 1)
                    {
                        t = -t;
                    }
                    // Flare size follows the sample power of the band chosen by this flare's
                    // random value, so each flare pulses separately.
                    s = 0.5f + game.music.getSamplePower(rand[i]) * 7 + a;

                    if (game.gameMode == Enums.EgameMode.EgameMode_Playing)
                    {
                        col = game.blobCol;
                    }
                    else
                    {
                        col = game.music.getFreqPowerColor(rand[i], 1, false);
                    }
                    col.A = 160;
                    game.spriteDraw(null, pos, col, rot * t, (s + a) * 0.7f, false, Enums.Esprite.Esprite_flare);
                }
            }
            else
            {
                if (type == Enums.EMissleType.EMissleType_Beam)
                {
                    if (game.powerupMgr[0].isUltraBeam(firedFromId))
                    {
                        // An ultra beam never draws smaller than scale 1.
                        s = Math.Max(1, s);
                    }
                    if (age < 0.05f)
                    {
                        // A new beam fades in over its first 0.05 of age. At age 0.025 its scale
                        // is at most 0.5.
                        s = Math.Min(age / 0.05f, s);
                    }

                    col.A -= 50;
                    if ((game.multiplierMgr.isPlayerBeatHazard(0))
                        || (game.multiplierMgr.isPlayerBeatHazard(1))
                        || (game.powerupMgr[0].isUltraBeam(firedFromId)))
                    {
                        // The last argument is true for every beam normally, but while either
                        // player is in beat-hazard mode or ultra beam is on, it is true only for
                        // beams in every eighth slot.
                        game.spriteDraw(
                        null, pos, col, rot, s * 1, count % 8 == 0, game.missileMgr.spriteType[(int)type]);
                    }
                    else
                    {
                        game.spriteDraw(
                        null, pos, col, rot, s * 1, true, game.missileMgr.spriteType[(int)type]);
                    }
                    //foreground
                    col = Color.White;
                    col.A = 170;
                    // A white core at half scale is drawn over the coloured beam.
                    game.spriteDraw(
                        null, pos, col, rot, s * 0.5f, false, game.missileMgr.spriteType[(int)type]);

                    // Beams in slots whose index is a multiple of 15 shed debris on each draw, in
                    // a random direction with components in -0.5..0.5.
                    if (count % 15 == 0)
                    {
                        vecTmp.X = (float)game.rand.NextDouble() - 0.5f;
                        vecTmp.Y = (float)game.rand.NextDouble() - 0.5f;
                        game.effectMgr.thrustDebris(pos, vecTmp);
                    }
                }
                else
                {
                    //laser
                    int mult = 20;
                    // mult is 12 in beat-hazard mode and 8 otherwise, and it doubles in co-op.
                    // Only shots whose slot index is a multiple of it pass true as the sprite flag
                    // below.
                    if ((game.multiplierMgr.isPlayerBeatHazard(0))
                        || (game.multiplierMgr.isPlayerBeatHazard(1)))
                    {
                        mult = 12;
                    }
                    else
                    {
                        mult = 8;
                    }
                    if (game.coop)
                    {
                        mult *= 2;
                    }

                    col.A = 40;
                    col.A = (byte)Math.Min(127.5f, (float)col.A);
                    //background
                    if ((game.multiplierMgr.isPlayerBeatHazard(0))
                        || (game.multiplierMgr.isPlayerBeatHazard(1)))
                    {
                        game.spriteDraw(
                        null, pos, col, rot, s * 1.5f * 0.6f, count % mult == 0, game.missileMgr.spriteType[(int)type]);
                    }
                    else
                    {
                        game.spriteDraw(
                        null, pos, col, rot, s * 1.5f * 0.6f, count % mult == 0, game.missileMgr.spriteType[(int)type]);
                    }
                    //foreground
                    col = Color.White;
                    col.A = 150;
                    // A fixed-size 0.15 white core sits on top, whatever the music scale.
                    game.spriteDraw(
                        null, pos, col, rot, 0.15f, false, game.missileMgr.spriteType[(int)type]);
                }
            }
        }

        /// <summary>
        /// Draws a dark marker under a blob. Alpha is 229 after byte truncation, and its size
        /// jitters randomly between 0.04 and 0.14 on each call.
        /// </summary>
        public void drawBlob()
        {
            float r = 0.04f + (float)game.rand.NextDouble() / 10;
            col = Color.Black;
            col.A = (byte)(0.9f * 255);
            game.spriteDraw(null, pos, col, rot, r, false, Enums.Esprite.Esprite_PowPickup);
        }

        //return the speed based on the passed in type
        private float getSpeed(Enums.EMissleType Mtype)
        {
            switch (Mtype)
            {
                case Enums.EMissleType.EMissleType_Laser:
                    return 10 * game.frameComp * game.gameScaleVel;
                case Enums.EMissleType.EMissleType_Missile:
                    return 5 * game.frameComp * game.gameScaleVel;
                case Enums.EMissleType.EMissleType_AIBlob:
                    return 4 * game.frameComp * game.gameScaleVel;
                case Enums.EMissleType.EMissleType_Flare:
                    return 4 * game.frameComp * game.gameScaleVel;
                case Enums.EMissleType.EMissleType_SuperBomb:
                    return 6 * game.frameComp * game.gameScaleVel;
                case Enums.EMissleType.EMissleType_SuperBomb2:
                    return 6 * game.frameComp * game.gameScaleVel;
                case Enums.EMissleType.EMissleType_Beam:
                    return 25 * game.frameComp * game.gameScaleVel;
            }
            return 0;
        }

        /// <summary>
        /// Returns a fixed age per listed type; any other type gives 0.
        /// </summary>
        private float getMaxAge(Enums.EMissleType Mtype)
        {
            switch (Mtype)
            {
                case Enums.EMissleType.EMissleType_Laser:
                    return 3;
                case Enums.EMissleType.EMissleType_Missile:
                    return 2;
                case Enums.EMissleType.EMissleType_AIBlob:
                    return 8;
                case Enums.EMissleType.EMissleType_Flare:
                    return 1;
                case Enums.EMissleType.EMissleType_SuperBomb:
                    return 5;
                case Enums.EMissleType.EMissleType_SuperBomb2:
                    return 5;
                case Enums.EMissleType.EMissleType_Beam:
                    return 2;
            }
            return 0;
        }
    }
}
