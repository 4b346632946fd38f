/*
 * Runs one player's timed power-ups (reflect shield, missile wingmen, ultra beam) out of a fixed
 * pool of slots. firePowerup claims a free slot or lengthens an active one, process counts every
 * slot's timer down each frame, runs each type's per-frame behaviour and frees expired slots, and
 * draw renders only the shield. Missile wingmen orbit the player's ship on the shared wingmanAng
 * and spawn WingmanMissile ships, which processWingmanMissile steers by scoring targets, while
 * reflectShip pushes away ships that meet an active shield. The reflectActive and ultraBeamActive
 * flags are set and cleared alongside their slots, and init must run first because it creates the
 * pool and stores game.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Beat_Hazard_XNA
{
    public class CpowerupMgr
    {
        // useful defines

        private static float reflectTime = 3f;
        private static float ultraBeamTime = 1.2f;
        private static float wingmanTime = 1f;
        /// <summary>
        /// Interval between missiles from one wingman slot, refilled from the slot's missileTimer
        /// each time it runs out.
        /// </summary>
        private static float missileTime = 0.05f;
        /// <summary>
        /// Damage handed to checkCollisions by a homing missile; processWingmanMissile doubles it
        /// for reflected projectiles, giving 600.
        /// </summary>
        private static float MissileDamage = 300f;


        // locals

        private Game1 game;
        /// <summary>
        /// Player index this manager serves, used to index shipMgr.ship and vibeMgr and passed as
        /// the owner id of spawned and reflected ships.
        /// </summary>
        private int idx;
        /// <summary>
        /// Fixed pool of Enums.MaxPowerups slots; inUse marks a taken slot and a request is dropped
        /// when none is free.
        /// </summary>
        private Cpowerup[] powerup;

        /// <summary>
        /// Shared orbit angle for all wingmen, advanced in process and kept within 0..2π; each
        /// wingman adds its own offset to it.
        /// </summary>
        private float wingmanAng;
        private int numMissileWingmen; // number of missile wingmen
        /// <summary>
        /// Set to 5 when missile wingmen are fired and decremented in process, so anyPowerupActive
        /// stays true after the one-unit wingman slot has expired.
        /// </summary>
        private float wingmanActiveTimer;
        /// <summary>
        /// Set when an ultra beam slot is claimed and cleared when it expires or on reset;
        /// isUltraBeam reads it from the manager of the given index.
        /// </summary>
        private bool ultraBeamActive;
        /// <summary>
        /// Set when a reflect slot is claimed and cleared on expiry or reset; draw and reflectShip
        /// do nothing while it is false.
        /// </summary>
        private bool reflectActive;

        /// <summary>
        /// Sawtooth from 0 to 0.2 driven by frame time; values above 0.1 make up the half of the
        /// cycle used to blink the shield and pace the warning sound.
        /// </summary>
        private float flash;
        /// <summary>
        /// Shield sprite rotation, advanced by 0.2 on every draw call rather than by frame time.
        /// </summary>
        private float shRot;

        /// <summary>
        /// Passing the numTypes sentinel asks for the first free slot, while any real type returns
        /// the first in-use slot of that type; firePowerup lengthens reflect and ultra beam slots
        /// instead of adding more, so those two have at most one slot each.
        /// </summary>
        private Cpowerup getPowerup(Enums.EpickupType type)
        {
            for (int i = 0; i < Enums.MaxPowerups; i++)
            {

                if (type == Enums.EpickupType.EpickupType_numTypes)
                {
                    if (!powerup[i].inUse)
                    {
                        return powerup[i];
                    }
                } else
                {
                    if (powerup[i].inUse && powerup[i].type == type)
                    {
                        return powerup[i];
                    }

                }
            }

            // Null means the pool is full (sentinel) or no slot of that type is active, and every
            // caller checks for it.
            return null;
        }

        // process an active reflect power up
        private void processReflectFire(Cpowerup p)
        {
            // reflectPulse climbs at 0.8 per frame-time unit and drops back to 0 once it passes
            // 0.2, so stored values stay in 0..0.2; for example 0.19 plus 0.8 × 0.025 gives 0.21,
            // which resets to 0. draw uses it for ring size and fade.
            p.reflectPulse += game.frameTimeX * 0.8f;
            if (p.reflectPulse > 0.2f)
            {
                p.reflectPulse = 0;
            }

            // Shield sounds are placed at the screen centre (width2, height2), not at the ship.
            Vector2 pos = new Vector2(game.width2, game.height2);
            game.audioMgr.playPowerupShieldActiveLoop(pos);

            // In the last timer unit the warning plays only while flash is above 0.1, the same
            // half-cycle in which draw hides the shield.
            if ((p.timer < 1f) && (flash > 0.1f))
            {
                game.audioMgr.playPowerupShieldWarning(pos);
            }
        }

        // process wingmen missiles
        private void processMissileWingman(Cpowerup p)
        {
            Vector2 pos = new Vector2();

            float wingmanAngleSep;

            // numMissileWingmen is at least 1 here, because setWingmanIdx counted this slot when
            // it was claimed; three wingmen give 2π / 3 ≈ 2.094 rad between them.
            wingmanAngleSep = (float)(MathHelper.TwoPi / numMissileWingmen);
            // Each wingman's angle is the shared orbit angle plus its index times the spacing, so
            // the group spins together while staying evenly spread.
            p.wingmanAng = wingmanAng + (p.wingmanIdx * wingmanAngleSep);

            // missileTimer is 0 on a fresh slot, so the first missile comes on the first processed
            // frame; adding missileTime instead of assigning it keeps the cadence, for example
            // −0.01 becomes 0.04.
            p.missileTimer -= game.frameTimeX;
            if (p.missileTimer <= 0)
            {
                p.missileTimer += missileTime;

                // The missile starts at the wingman's orbit position, owned by idx and facing the
                // wingman's angle.
                calcWingmanPos(p, ref pos);

                // create missile
                game.shipMgr.createShip(Enums.EshipType.EshipType_WingmanMissile, false,
                    (int)pos.X, (int)pos.Y, idx, p.wingmanAng, false);

                game.effectMgr.reverseLine(pos);
                game.audioMgr.playPowerupFireMissile(pos);
            }
        }

        /// <summary>
        /// Builds (0, r) with radius 50 for missile wingmen and 80 otherwise, rotates it by the
        /// wingman angle and adds the player ship's position; at angle π/2, (0, 50) becomes (−50,
        /// 0) before the offset.
        /// </summary>
        private void calcWingmanPos(Cpowerup p, ref Vector2 pos)
        {
            // calc missile wingmen pos

            if (p.type == Enums.EpickupType.EpickupType_missileWingman)
            {
                pos.Y = 50f;

            } else
            {
                pos.Y = 80;
            }

            pos.X = 0f;
            pos = Vector2.Transform(pos, Matrix.CreateRotationZ(p.wingmanAng));

            pos.X += game.shipMgr.ship[idx].getPos().X;
            pos.Y += game.shipMgr.ship[idx].getPos().Y;
        }

        /// <summary>
        /// Numbers the in-use missile wingman slots 0..n−1 in slot order and recounts n; slots 1
        /// and 4 in use give indices 0 and 1 and a count of 2. It runs after every claim and every
        /// expiry so the spacing stays even.
        /// </summary>
        private void setWingmanIdx()
        {
            // setup wingman ids

            int i;
            int j = 0;


            numMissileWingmen = 0;
            for (i = 0; i < Enums.MaxPowerups; i++)
            {
                if ((powerup[i].inUse) && (powerup[i].type == Enums.EpickupType.EpickupType_missileWingman))
                {
                    powerup[i].wingmanIdx = j++;
                    numMissileWingmen++;
                }
            }

        }

        // Methods

        public CpowerupMgr()
        {
        }

        /// <summary>
        /// Creates the slot objects, stores the player index and game, then clears state; no other
        /// method can run before this, because powerup and game are unset until then.
        /// </summary>
        public void init(Game1 gamePtr, int _idx)
        {
            // create power up classes
            powerup = new Cpowerup[Enums.MaxPowerups];

            // constructor
            for (int i = 0; i < Enums.MaxPowerups; i++)
            {
                powerup[i] = new Cpowerup();
            }

            idx = _idx;

            game = gamePtr;

            reset();
        }


        /// <summary>
        /// Frees every slot and clears the flags, the orbit angle and the wingman counter; slot
        /// timers are left as they are because firePowerup sets them again when a slot is claimed.
        /// </summary>
        public void reset()
        {
            // start with no powerups
            for (int i = 0; i < Enums.MaxPowerups; i++)
            {
                powerup[i].inUse = false;
            }

            wingmanAng = 0f;
            numMissileWingmen = 0;
            ultraBeamActive = false;
            reflectActive = false;
            wingmanActiveTimer = 0f;
        }

        /// <summary>
        /// Per-frame update that ticks shared timers and then each slot in turn.
        /// </summary>
        public void process()
        {
            // Outside co-op the second player's manager does nothing.
            if ((!game.coop) && (idx == 1)) return;

            int j;
            int i;
            Cpowerup p;

            // decay HUD warning timer
            wingmanActiveTimer -= game.frameTimeX;

            // Orbit speed is 5 rad per frame-time unit; subtracting 2π after it passes 2π keeps
            // the angle small while keeping the motion smooth.
            wingmanAng += game.frameTimeX * 5f;
            if (wingmanAng > MathHelper.TwoPi)
            {
                wingmanAng -= MathHelper.TwoPi;
            }

            flash += game.frameTimeX;
            if (flash > 0.2f)
            {
                flash = 0;
            }

            // i and j advance together, so j always equals i.
            j = 0;
            for (i = 0; i < Enums.MaxPowerups; i++, j++)
            {
                p = powerup[j];
                if (p.inUse)
                {
                    // An expired slot clears the matching flag and achievement counter, is freed
                    // and renumbers the wingmen; a live slot runs its per-type behaviour below.
                    p.timer -= game.frameTimeX;
                    if (p.timer <= 0)
                    {
                        // power up has expired
                        if (p.type == Enums.EpickupType.EpickupType_ultraBeam)
                        {
                            ultraBeamActive = false;

                            // zero ultrabeam achievement
                            game.achievementMgr.clearUltraBeamKills();
                        }

                        if (p.type == Enums.EpickupType.EpickupType_reflectFire)
                        {
                            reflectActive = false;

                            // zero reflect achievement
                            game.achievementMgr.clearNumReflects();
                        }

                        p.inUse = false;
                        // Freeing a wingman slot changes the count and indices, so the survivors
                        // are respaced.
                        setWingmanIdx();

                    }
                    else
                    {
                        switch (p.type)
                        {
                            case Enums.EpickupType.EpickupType_reflectFire:

                                processReflectFire(p);
                                break;

                            case Enums.EpickupType.EpickupType_missileWingman:
                                processMissileWingman(p);
                                break;

                            case Enums.EpickupType.EpickupType_ultraBeam:
                                // While the ultra beam lasts, the only per-frame work here is
                                // rumble on this player's controller.
                                game.vibeMgr[idx].doKillRumble(0.5f);
                                break;
                        }

                    }
                }
            }

        }

        /// <summary>
        /// Draws only the reflect shield, and only when a reflect slot is in use and reflectActive
        /// is set.
        /// </summary>
        public void draw()
        {
            float pulse;
            Vector2 pos;

            Cpowerup p = getPowerup(Enums.EpickupType.EpickupType_reflectFire);


            if ((p != null) && (reflectActive))
            {
                // draw reflect power up

                Color color = new Color();

                // r0g1b1
                color.R = 0;
                color.G = 255;
                color.B = 255;

                // With under one timer unit left, nothing is drawn during half of the flash cycle
                // and the shield turns red during the other half, giving a blinking warning.
                if (p.timer < 1f)
                {
                    if (flash > 0.1f) return;

                    color.R = 255;
                    color.G = 0;
                    color.B = 0;
                }

                shRot += 0.2f;

                pos = game.shipMgr.ship[idx].getPos();

                pulse = p.reflectPulse;
                

                // Alpha falls as the pulse grows: pulse 0 gives 255, 0.1 gives 127 after the byte
                // cast and 0.2 gives 0, while scale grows from 0.7 to 1.9.
                color.A = (byte) ( 255f  * (0.2f - pulse) * 5);

                game.sysSpriteDraw(game.spriteMgr.getSprite(Enums.Esprite.Esprite_ring),
                        pos, color, shRot, 0.7f + pulse * 6);

                // far out ring
                pulse = p.reflectPulse + 0.1f;
                // The second ring runs half a cycle ahead, wrapped back into 0..0.2 (0.15 becomes
                // 0.25 and then 0.05), and spins the other way, so one ring fades in as the other
                // fades out.
                if (pulse > 0.2f)
                {
                    pulse -= 0.2f;
                }

                color.A = (byte) (255f * (0.2f - pulse) * 5);
                game.sysSpriteDraw(game.spriteMgr.getSprite(Enums.Esprite.Esprite_ring),
                        pos, color, -shRot, 0.7f + pulse * 6);


                // stand graident
                color.A = 127;

                // Glow and flares use half alpha in the shield colour, cyan or red in the last
                // unit.
                game.sysSpriteDraw(game.spriteMgr.getSprite(Enums.Esprite.Esprite_glow),
                        pos, color, 0f, 1.5f);

                // the flares
                game.sysSpriteDraw(game.spriteMgr.getSprite(Enums.Esprite.Esprite_flare),
                        pos, color, shRot, 3f);

                game.sysSpriteDraw(game.spriteMgr.getSprite(Enums.Esprite.Esprite_flare),
                        pos, color, -shRot, 3f);

                // white diffraction burst
                
                color = Color.White;
                
                // The white flares are turned by π from the coloured ones, so they do not sit
                // exactly on top of them.
                color.A = 127;


                game.sysSpriteDraw(game.spriteMgr.getSprite(Enums.Esprite.Esprite_flare),
                        pos, color, shRot + (float)Math.PI, 2f);

                game.sysSpriteDraw(game.spriteMgr.getSprite(Enums.Esprite.Esprite_flare),
                        pos, color, -shRot + (float)Math.PI, 2f);


            }


        }

        /// <summary>
        /// Activates a power-up for this player: reflect and ultra beam lengthen an active slot
        /// when there is one, and anything else claims a free slot and sets its timer and flag.
        /// </summary>
        public void firePowerup(Enums.EpickupType type)
        {
            // decrement power up
            if (!game.coop)
            {
                // In single player a used count is lowered only while its show flag is set, and
                // the flag is then cleared, so each flag allows one decrement; index 0 matches
                // reflect, 1 missile wingmen and 2 ultra beam.
                if ((type == Enums.EpickupType.EpickupType_reflectFire) && (game.usedPowerUp[0] > 0) && (game.showUsedPowerUp[0] == true))
                {
                    game.usedPowerUp[0]--;
                    game.showUsedPowerUp[0] = false;
                }

                if ((type == Enums.EpickupType.EpickupType_missileWingman) && (game.usedPowerUp[1] > 0) && (game.showUsedPowerUp[1] == true))
                {
                    game.usedPowerUp[1]--;
                    game.showUsedPowerUp[1] = false;
                }

                if ((type == Enums.EpickupType.EpickupType_ultraBeam) && (game.usedPowerUp[2] > 0) && (game.showUsedPowerUp[2] == true))
                {
                    game.usedPowerUp[2]--;
                    game.showUsedPowerUp[2] = false;
                }
            }

            Cpowerup p;

            // see if we already have this type of power up
            if (type == Enums.EpickupType.EpickupType_reflectFire)
            {
                // only one shield sound playing at a time
                game.audioMgr.playPowerupShieldActive(null);

                // A second reflect adds its full duration to the running timer (1.5 left plus 3
                // plus a bonus of 0 gives 4.5) and keeps the single slot; the sound above plays
                // either way.
                p = getPowerup(type);
                if (p != null)
                {
                    p.timer += reflectTime + game.perkMgr.getPerkBonus(game.perkMgr.getOnlineIdx(idx), Enums.Eperk.Eperk_IncreaseReflectShieldPower);
                    return;
                }
            }


            if (type == Enums.EpickupType.EpickupType_ultraBeam)
            {
                game.audioMgr.playPowerupFireUltrBeam(null);

                // The ultra beam lengthens its one slot the same way; missile wingmen have no such
                // branch, so every fire adds one more wingman slot.
                p = getPowerup(type);
                if (p != null)
                {
                    p.timer += ultraBeamTime + game.perkMgr.getPerkBonus(game.perkMgr.getOnlineIdx(idx), Enums.Eperk.Eperk_IncreaseUltraBeamPower);
                    return;
                }
            }
            
            // With no free slot the request is dropped, after any sound above has already played.
            p = getPowerup(Enums.EpickupType.EpickupType_numTypes);
            if (p == null)
            {
                // we don't have any free slots, exit!
                return;
            }

            p.inUse = true;
            p.type = type;

            switch (type)
            {
                case Enums.EpickupType.EpickupType_reflectFire:
                    p.timer = reflectTime + game.perkMgr.getPerkBonus(game.perkMgr.getOnlineIdx(idx), Enums.Eperk.Eperk_IncreaseReflectShieldPower);
                    reflectActive = true;
                    break;

                case Enums.EpickupType.EpickupType_missileWingman:
                    wingmanActiveTimer = 5f; //so that the HUD will show the cube....

                    // Wingman lifetime is 1 plus the micro-missile perk bonus, far shorter than
                    // the 5 set for the HUD timer.
                    p.timer = wingmanTime + game.perkMgr.getPerkBonus(game.perkMgr.getOnlineIdx(idx), Enums.Eperk.Eperk_IncreaseMicroMissilePower);
                    // Zero makes processMissileWingman fire on the first frame.
                    p.missileTimer = 0f;
                    break;

                case Enums.EpickupType.EpickupType_ultraBeam:
                    p.timer = ultraBeamTime + game.perkMgr.getPerkBonus(game.perkMgr.getOnlineIdx(idx), Enums.Eperk.Eperk_IncreaseUltraBeamPower);
                    ultraBeamActive = true;
                    break;


            }

            // Respaces the wingmen now that a slot has been taken.
            setWingmanIdx();

        }

        // MISSILES
        public void processWingmanMissile(Cship ship)
        {

            // Steers a homing ship: a target still alive and not dying is chased and hit-tested,
            // otherwise every on-screen enemy is scored and the best is chosen, with ties broken
            // at random; with no candidate the ship heads back to its owner or dies.
            int i;
            float score;
            float best;
            // Holds the ids tied for the best score; a new best restarts it.
            int[] targets = new int[Enums.MaxShips];
            int numTargets = 0;

            Cship sp;

            // already have a target?
            if (ship.targetShipId != -1)
            {
                // The target is dropped when its ship is gone or dying, or when a chosen element
                // (index above 0) is no longer in use.
                sp = game.shipMgr.ship[ship.targetShipId];
                if ((!sp.inUse) || (sp.isDying))
                {
                    ship.targetShipId = -1;
                }

                if ((ship.targetElementIdx > 0) && (!sp.elementInst[ship.targetElementIdx].inUse))
                {
                    ship.targetShipId = -1;
                }
            }
            

            if (ship.targetShipId != -1)
            {
                // chase target's position
                sp = game.shipMgr.ship[ship.targetShipId];

                // Element 0 means aim at the ship's position; any other index aims at that
                // element's draw position.
                if (ship.targetElementIdx == 0)
                {
                    ship.behAimPos.X = sp.getPos().X;
                    ship.behAimPos.Y = sp.getPos().Y;
                } else
                {
                    ship.behAimPos.X = sp.elementInst[ship.targetElementIdx].drawPos.X;
                    ship.behAimPos.Y = sp.elementInst[ship.targetElementIdx].drawPos.Y;
                    
                }

                float factor = 1f;

                // Ships whose first element is not a WingmanMissile are reflected projectiles and
                // hit twice as hard.
                if (ship.elementInst[0].type != Enums.EshipElement.EshipElement_WingmanMissile)
                {
                    // it was a reflected mine
                    // do more damage
                    factor = 2f;
                }

                // explode if hit target
                if (sp.checkCollisions(ship.getPos(), MissileDamage * factor, ship.patId,
                    Enums.ECollisionEffect.ECollisionEffect_Kill, ship.id))
                {
                    // A hit kills the homing ship and credits patId, its owner.
                    ship.killShip(ship.patId, true);
                }

                // Whether or not it hit, the current target is kept for the next frame.
                return;
            }


            // find a new target to fly at...

            best = 0.1f;

            // With best starting at 0.1, only types scoring above 0.1 can be picked, so every
            // zero-score type is ignored.
            ship.targetShipId = -1;
            ship.targetElementIdx = 0;

            for (i = 0; i < Enums.MaxShips; i++)
            {
                // Only living, non-human, non-dying ships inside the screen rectangle (0..width,
                // 0..height, bounds included) count.
                sp = game.shipMgr.ship[i];

                // consider only ships in game area
                if (  (sp.inUse) && (!sp.isHuman) && (!sp.isDying) &&
                    (sp.getPos().X >= 0) && (sp.getPos().Y >= 0) &&
                    (sp.getPos().X <= game.width) && (sp.getPos().Y <= game.height))
                {
                    // Higher scores win; a BullDog (12) is picked over a Scout (10), and equal
                    // scores form the tie list.
                    switch(sp.shipType)
                    {
                        case Enums.EshipType.EshipType_AsteroidB:
                            score = 1f;
                            break;
                        case Enums.EshipType.EshipType_AsteroidM:
                            score = 1f;
                            break;
                        case Enums.EshipType.EshipType_AsteroidS:
                            score = 1f;
                            break;
                        case Enums.EshipType.EshipType_MagAsteroidB:
                            score = 1.1f;
                            break;
                        case Enums.EshipType.EshipType_MagAsteroidM:
                            score = 1.1f;
                            break;
                        case Enums.EshipType.EshipType_MagAsteroidS:
                            score = 1.1f;
                            break;
                        case Enums.EshipType.EshipType_FlockBlob:
                            score = 1.5f;
                            break;

                        case Enums.EshipType.EshipType_Scout:
                            score = 10f;
                            break;
                        case Enums.EshipType.EshipType_ArmedScout:
                            score = 10f;
                            break;
                        case Enums.EshipType.EshipType_Fighter:
                            score = 10f;
                            break;
                        case Enums.EshipType.EshipType_BullDog:
                            score = 12f;
                            break;
                        case Enums.EshipType.EshipType_MineShip:
                            score = 14f;
                            break;
                        case Enums.EshipType.EshipType_Reaper:
                            score = 2f;
                            break;
                        case Enums.EshipType.EshipType_Pulsar:
                            score = 8f;
                            break;
                        case Enums.EshipType.EshipType_Stalker:
                            score = 15f;       
                            break;
                        case Enums.EshipType.EshipType_Repulser:
                            score = 15f;
                            break;
                        case Enums.EshipType.EshipType_MiniSnake:
                            score = 0f;
                            break;
                        case Enums.EshipType.EshipType_SnakeBody:
                            score = 20f;
                            break;
                        case Enums.EshipType.EshipType_FlockBossArmSegment:
                            score = 20f;
                            break;
                        case Enums.EshipType.EshipType_MiniBoss:
                            score = 22f;
                            break;
                        case Enums.EshipType.EshipType_SuperBoss:
                            score = 21f;
                            break;

                        case Enums.EshipType.EshipType_SnakeHead:
                            score = 0f;
                            break;

                        case Enums.EshipType.EshipType_FlockBossMiddle:
                            score = 0f;
                            break;

                        case Enums.EshipType.EshipType_Mine:
                            score = 7f;
                            break;

                        case Enums.EshipType.EshipType_Missile:
                            // The check is on the chasing ship, not on the target: a launched
                            // wingman missile scores enemy missiles at 24, above every other type,
                            // while a reflected one scores them at 0.5, below every other nonzero
                            // type.
                            if (ship.elementInst[0].type == Enums.EshipElement.EshipElement_WingmanMissile)
                            {
                                score = 24f;
                                break;
                            }
                            score = 0.5f;
                            break;

                        case Enums.EshipType.EshipType_Disc:
                            if (ship.elementInst[0].type == Enums.EshipElement.EshipElement_WingmanMissile)
                            {
                                score = 24f;
                                break;
                            }
                            score = 0.5f;
                            break;

                        case Enums.EshipType.EshipType_SnakeBodyDead:
                            score = 0f;
                            break;

                        case Enums.EshipType.EshipType_SnakeTail:
                            score = 0f;
                            break;

                        case Enums.EshipType.EshipType_WingmanMissile:
                            score = 0f;
                            break;

                        case Enums.EshipType.EshipType_InvaderLine:
                            score = 1f;
                            break;
                        case Enums.EshipType.EshipType_InvaderCircle:
                            score = 1f;
                            break;
                        case Enums.EshipType.EshipType_InvaderChevron:
                            score = 1f;
                            break;
                        case Enums.EshipType.EshipType_InvaderTwister:
                            score = 4f;   
                            break;
                        case Enums.EshipType.EshipType_InvaderDead:
                            score = 0f;
                            break;

                        // Types not listed score 0 and are never picked.
                        default:
                            score = 0f;
                            break;



                    }

                    // best so far?
                    if (score > best)
                    {
                        // A new best restarts the candidate list at slot 0, and numTargets
                        // holds the index of the last filled slot.
                        best = score;
                        // targetShipId doubles as the found flag checked after the loop.
                        ship.targetShipId = sp.id;

                        numTargets = 0;
                        targets[numTargets] = sp.id;
                    }

                    else if (score == best)
                    {
                        // rand choose
                        numTargets++;
                        targets[numTargets] = sp.id;
                    }
               }
            }

            // Without a target, a ship older than 2 is destroyed; a younger one flies toward its
            // owner's ship.
            if (ship.targetShipId == -1)
            {

                // found no target, abort!
                if (ship.age > 2f)
                {
                    ship.killShip(ship.patId, true);
                }
                else
                {
                    // chase position we failed to find a target
                    ship.behAimPos.X = game.shipMgr.ship[ship.patId].getPos().X;
                    ship.behAimPos.Y = game.shipMgr.ship[ship.patId].getPos().Y;
                }
                return;
            }

            if (numTargets > 0)
            {
                // numTargets is the index of the last filled slot, so the tied candidates sit in
                // targets[0..numTargets] and Next(numTargets + 1) returns 0..numTargets.
                ship.targetShipId = targets[game.rand.Next(numTargets + 1)];
            }

            // A turret replaces any earlier pick, but a non-turret is taken only while the pick is
            // still 0, so the result is the last in-use turret above index 0, else the first
            // in-use element above 0, else 0 (the ship itself).
            sp = game.shipMgr.ship[ship.targetShipId];
            

            for (i = 0; i < Enums.MaxElementsInst; i++)
            {
                if (sp.elementInst[i].inUse)
                {

                    if (sp.elementInst[i].isTurret)
                    {
                        ship.targetElementIdx = i;
                    } else
                    {
                        if (ship.targetElementIdx == 0)
                        {
                            ship.targetElementIdx = i;
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Reacts to a ship meeting the shield only while reflectActive is set; asteroids, missiles
        /// and discs, small fighters, and blobs and mines each get their own push, and other types
        /// are ignored.
        /// </summary>
        public void reflectShip(Cship s)
        {
            // Base hit is 20; asteroids take three times that, 60.
            float damage = 20f;

            if (!reflectActive)
            {
                return;
            }

            // how hard we hit depends on the ship type

            if ((s.shipType == Enums.EshipType.EshipType_AsteroidB) ||
                (s.shipType == Enums.EshipType.EshipType_AsteroidM) ||
                (s.shipType == Enums.EshipType.EshipType_AsteroidS) ||
                (s.shipType == Enums.EshipType.EshipType_MagAsteroidB) ||
                (s.shipType == Enums.EshipType.EshipType_MagAsteroidM) ||
                (s.shipType == Enums.EshipType.EshipType_MagAsteroidS))
            {

                s.damageShip(s.getPos(), damage * 3f, idx, s.id, Enums.ECollisionEffect.ECollisionEffect_Kill, true);

                game.vibeMgr[idx].doKillRumble(0.2f);

                // The angle from the player's ship to the other ship points straight outward, the
                // direction every branch pushes along.
                Vector2 pos = s.getPos();
                pos.X -= game.shipMgr.ship[idx].getPos().X;
                pos.Y -= game.shipMgr.ship[idx].getPos().Y;
                float ang = Game1.Angle(pos);

                // reflect speed from angle to planet
                s.vel.X = Math.Min(8f, s.vel.Length() * 2f);
                // Speed becomes double the current speed, capped at 8 (3 becomes 6, 5 becomes 8),
                // laid along x and rotated onto the outward angle.
                s.vel.Y = 0f;
                s.vel = Vector2.Transform(s.vel, Matrix.CreateRotationZ(ang));

                int i;

                for (i = 0; i < 20; i++)
                {
                    game.effectMgr.thrustExplo(s.getPos(), ang);
                }


                game.effectMgr.ring(s.getPos());

                // reset achievement?
                if (game.achievementMgr.isIdxValid(idx))
                {
                    // The reflect stat is raised and checked only when the achievement manager
                    // accepts this index; each branch repeats this step.
                    game.statsMgr.setNumReflects(game.statsMgr.getNumReflects() +
                        1);
                    game.achievementMgr.checkNumReflects();
                }

                game.audioMgr.playPowerupShieldReflect(s.getPos());

            }
            else
            {
                // rockets, discs
                if ((s.shipType == Enums.EshipType.EshipType_Missile) ||
                    (s.shipType == Enums.EshipType.EshipType_Disc))
                {
                    // Missiles and discs are not damaged but turned around: their homing
                    // behaviours are cleared and the ship is retyped as a WingmanMissile owned by
                    // this player, with no target and high turn rate and speed; its elements are
                    // left as they were, and processWingmanMissile checks element 0 for its damage
                    // factor and target scores.
                    game.vibeMgr[idx].doKillRumble(0.2f);

                    Vector2 pos = s.getPos();
                    pos.X -= game.shipMgr.ship[idx].getPos().X;
                    pos.Y -= game.shipMgr.ship[idx].getPos().Y;
                    float ang = Game1.Angle(pos);

                    s.behMagnetic = 0;
                    s.behAimAtPlayer = false;
                    s.behFacePlayer = false;
                    s.behFlyDownRot = true;
                    s.behWrapPos = false;
                    s.behFaceAimPos = true;
                    s.rotRate = 0;
                    s.rot = ang;

                    // reflect speed from angle to planet

                    s.vel.X = 2f;
                    s.vel.Y = 0f;
                    // Reflected projectiles leave at a fixed speed of 2 along the outward angle.
                    s.vel = Vector2.Transform(s.vel, Matrix.CreateRotationZ(ang));
                    s.shipType = Enums.EshipType.EshipType_WingmanMissile;
                    s.targetShipId = -1;
                    s.patId = idx;
                    s.behTurnRate = Enums.EmagnatudeType.EmagnatudeType_High;
                    s.behMaxSpeed = Enums.EmagnatudeType.EmagnatudeType_VeryHigh;

                    int i;
                    for (i = 0; i < 10; i++)
                    {
                        game.effectMgr.thrustDebris(s.getPos(), s.getVel());
                    }

                    game.effectMgr.ring(s.getPos());
                    game.effectMgr.reverseLine(s.getPos());

                    // reset achievement?
                    if (game.achievementMgr.isIdxValid(idx))
                    {
                        game.statsMgr.setNumReflects(game.statsMgr.getNumReflects() +
                            1);
                        game.achievementMgr.checkNumReflects();
                    }

                    game.audioMgr.playPowerupShieldReflect(s.getPos());

                } else
                {
                    // small ship
                    if ((s.shipType == Enums.EshipType.EshipType_ArmedScout) ||
                        (s.shipType == Enums.EshipType.EshipType_Fighter) ||
                        (s.shipType == Enums.EshipType.EshipType_Scout))
                    {
                        // Small fighters take the base 20 damage and are thrown outward at double
                        // their speed, with no cap.
                        game.vibeMgr[idx].doKillRumble(0.2f);

                        s.damageShip(s.getPos(), damage, idx, s.id, Enums.ECollisionEffect.ECollisionEffect_Kill, true);

                        Vector2 pos = s.getPos();
                        pos.X -= game.shipMgr.ship[idx].getPos().X;
                        pos.Y -= game.shipMgr.ship[idx].getPos().Y;
                        float ang = Game1.Angle(pos);

                        // reflect speed from angle to planet

                        s.vel.X = s.vel.Length() * 2f;
                        s.vel.Y = 0f;
                        s.vel = Vector2.Transform(s.vel, Matrix.CreateRotationZ(ang));

                        int i;
                        for (i = 0; i < 10; i++)
                        {
                            game.effectMgr.thrustDebris(s.getPos(), s.getVel());
                        }

                        game.effectMgr.ring(s.getPos());
                        game.effectMgr.reverseLine(s.getPos());

                        // reset achievement?
                        if (game.achievementMgr.isIdxValid(idx))
                        {
                            game.statsMgr.setNumReflects(game.statsMgr.getNumReflects() +
                                1);
                            game.achievementMgr.checkNumReflects();
                        }

                        game.audioMgr.playPowerupShieldReflect(s.getPos());

                    }
                    else
                    {
                        // blob, mine
                        if ((s.shipType == Enums.EshipType.EshipType_FlockBlob) ||
                            (s.shipType == Enums.EshipType.EshipType_Mine))
                        {
                            // only get blobs in deep space
                            if (s.behMagnetic == 0)
                            {
                                // Blobs and mines with behMagnetic at 0 get no damage, push, sound
                                // or stat.
                                return;
                            }


                            game.vibeMgr[idx].doKillRumble(0.2f);

                            Vector2 pos = s.getPos();
                            pos.X -= game.shipMgr.ship[idx].getPos().X;
                            pos.Y -= game.shipMgr.ship[idx].getPos().Y;
                            float ang = Game1.Angle(pos);

                            // Magnetism and player tracking are cut and the ship is thrown outward
                            // at speed 10, with no damage.
                            s.behMagnetic = 0;
                            s.behAimAtPlayer = false;
                            s.behFacePlayer = false;
                            s.behFlyDownRot = true;
                            s.behWrapPos = false;
                            s.rotRate = 0;
                            s.rot = ang;

                            // shoot away from player

                            s.vel.X = 10f;
                            s.vel.Y = 0f;
                            s.vel = Vector2.Transform(s.vel, Matrix.CreateRotationZ(ang));

                            int i;
                            for (i = 0; i < 20; i++)
                            {
                                game.effectMgr.thrustDebris(s.getPos(), s.getVel());
                            }

                            game.effectMgr.ring(s.getPos());

                            // reset achievement?
                            if (game.achievementMgr.isIdxValid(idx))
                            {
                                game.statsMgr.setNumReflects(game.statsMgr.getNumReflects() +
                                    1);
                                game.achievementMgr.checkNumReflects();
                            }

                            game.audioMgr.playPowerupShieldReflect(s.getPos());


                        }
                    }
                }
            }
        }

        // access functions

        // only should use for own idx
        public bool isUltraBeam(int firedFromId)
        {
            // Reads the flag from the manager of the given index rather than from this one; any id
            // other than 0 or 1 gives false.
            if ((firedFromId == 0) || (firedFromId == 1))
            {
                return game.powerupMgr[firedFromId].ultraBeamActive;
            }
            return false;
        }

        public bool isReflectActive(int firedFromId)
        {
            if ((firedFromId == 0) || (firedFromId == 1))
            {
                return game.powerupMgr[firedFromId].reflectActive;
            }
            return false;
        }

        // using this just to know wether to show the cube on the HUD
        public bool anyPowerupActive()
        {
            // test the wingman counter first, since it will be the quickest since it's not an loop thingie
            if (wingmanActiveTimer > 0f)
            {
                return true;
            }

            for (int i = 0; i < Enums.MaxPowerups; i++)
            {
                // Otherwise any occupied slot of any type counts.
                if (powerup[i].inUse == true) return true;
            }

            return false;
        }



    }
}
