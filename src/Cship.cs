/*
 * Models one pooled game entity, which may be a player ship, an enemy, an asteroid, a boss segment
 * or a projectile ship, as a small tree of parts held in elementInst: slot 0 is the body, and
 * wings and turrets hang off it by array index. createShip wipes the slot, then a per-type builder
 * sets up the parts and the beh* flags that steer it. Each frame, process runs either the player
 * path (stick input and music-timed shots) or the AI path (movement driven by the flags, then
 * firing and turret updates). drawElement walks the part tree from the body and records each
 * part's drawPos; both hit tests and turret fire read those positions, so a part must be drawn
 * before it can be hit or can shoot. A hit runs from checkCollisions into damageElement or
 * damageShip, then into killShip and processDyingAIShip, which ends in freeShip; in online play
 * the host or the owning side sends each change through onlineMgr.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace Beat_Hazard_XNA
{
	/// <summary>
	/// Each instance is a reusable slot. init builds it once, createShip fills it, and freeShip
	/// clears inUse so the slot can be filled again. process, draw and drawAlpha do nothing while
	/// inUse is false.
	/// </summary>
	public class Cship
	{
		/// <summary>
		/// Set only by init. Almost every method reaches the game through it, so init has to run
		/// before createShip or any per-frame call.
		/// </summary>
		private Game1 game;

		/// <summary>
		/// Slot number. Slots 0 and 1 are read as the two players throughout (ship[0], ship[1],
		/// goldShip[id], warning[id]). For enemies, the parity of the slot picks which player to
		/// target in coop.
		/// </summary>
		public int id;
		/// <summary>
		/// When set, processAI turns rot toward a player each frame at the behTurnRate speed;
		/// bosses use their own slower fixed rates instead.
		/// </summary>
		public bool behFacePlayer; 
		/// <summary>
		/// Like behFacePlayer, but turns toward behAimPos instead of a player; WingmanMissile
		/// relies on it.
		/// </summary>
		public bool behFaceAimPos; 
		/// <summary>
		/// When set, processAI accelerates vel toward behAimPos each frame and then limits speed by
		/// behMaxSpeed.
		/// </summary>
		private bool behUseAimPos; 
		/// <summary>
		/// Target point. It is written by setAimPos, by the orbit step and by follow-the-leader in
		/// processAI, and read by the aim-pull and facing steps.
		/// </summary>
		public Vector2 behAimPos; 
		/// <summary>
		/// When set, processAI copies the targeted player's position into behAimPos at the start of
		/// each frame.
		/// </summary>
		public bool behAimAtPlayer; 
		/// <summary>
		/// Wraps the position to the far side once the ship goes 100 px past any screen edge.
		/// </summary>
		public bool behWrapPos; 
		/// <summary>
		/// Each frame, vel is turned to point along rot while keeping its length, and it grows 5% a
		/// frame while below the behMaxSpeed limit.
		/// </summary>
		public bool behFlyDownRot; 
		/// <summary>
		/// rot is taken from the direction of vel each frame; MineShip uses this so it faces along
		/// its orbit.
		/// </summary>
		private bool behFaceDownVel; 
		/// <summary>
		/// On a kill, and on about one hit in twenty, debris is spawned at the ship.
		/// </summary>
		public bool behDebrisOnHit; 
		/// <summary>
		/// Each registered hit slows vel by 3% and jitters pos by up to 1 px on each axis.
		/// </summary>
		private bool behPosKnockOnHit;
		/// <summary>
		/// Spawns a thrust particle behind the ship on about a quarter of AI frames.
		/// </summary>
		private bool behEngineThrust;
		/// <summary>
		/// Strength of the pull toward the targeted player in processAI; zero turns the pull off. A
		/// non-zero value also keeps FlockBlob and Mine from being killed when they leave the
		/// screen.
		/// </summary>
		public float behMagnetic; 
		/// <summary>
		/// When set, pos is placed on an ellipse around behOrbitPoint, or around a player if
		/// behOrbitTrackPlayer is set, every frame instead of moving freely.
		/// </summary>
		private bool  behOrbitAimPoint; 
		private bool  behOrbitTrackPlayer;
		/// <summary>
		/// Half-widths of the orbit ellipse in pixels. Pulsar shrinks them over time and widens
		/// them on hits; MineShip shrinks them until the X radius reaches 600.
		/// </summary>
		private float behOrbitRadiusX; 
		private float behOrbitRadiusY; 
		/// <summary>
		/// Current angle on the orbit ellipse in radians. It advances each frame by
		/// behOrbitAngularSpeed scaled by game intensity.
		/// </summary>
		public float behOrbitCurrAngle; 
		private float behOrbitAngularSpeed; 
		private Vector2 behOrbitPoint; 
		/// <summary>
		/// Amplitudes of the positional wobble, applied in the ship's own rotated frame; with both
		/// at zero the wobble step is skipped.
		/// </summary>
		private float behOccilateAmpX; 
		private float behOccilateAmpY; 
		private float behOccilateSpeed; 
		private float behOccilateCurrAngle; 
		/// <summary>
		/// Rotational wobble; the step in processAI runs only while this amplitude is above zero.
		/// </summary>
		private float behAngOccilateAmp; 
		private float behAngOccilateSpeed; 
		private float behAngOccilateCurrAngle; 
		/// <summary>
		/// When set, behAimPos tracks the nearest lower-numbered live ship of the same type, or a
		/// player if there is none, so ships of one type line up in a chain.
		/// </summary>
		private bool  behFollowTheLeader; 
		private bool behFlock; 
		/// <summary>
		/// Read through getDrawFirst. Bosses, mines and other large ships set it.
		/// </summary>
		public bool behDrawFirst; 
		/// <summary>
		/// With this set, startScale begins at 0 and process grows it by 0.02 per frame up to
		/// scale.
		/// </summary>
		private bool behGrowOnSpawn; 
		/// <summary>
		/// Sectioned damage as for bosses: only parts with no links left can be hit, and hits on
		/// parts other than the body go to damageElement.
		/// </summary>
		private bool behKillSections;
		/// <summary>
		/// Returned by getCollisionEffect. Mine and FlockBlob set DisableWeapons; every other
		/// builder keeps the Kill set by createShip.
		/// </summary>
		private Enums.ECollisionEffect behCollisionEffect;
		/// <summary>
		/// Mapped in processAI to a turn of 0.005, 0.02, 0.05, 0.1 or 0.2 of the remaining angle
		/// per frame.
		/// </summary>
		public Enums.EmagnatudeType behTurnRate;
		/// <summary>
		/// Mapped in processAI to a speed limit of 0.5, 1.2, 3, 4 or 8 px per frame, times
		/// frameComp and gameScaleVel.
		/// </summary>
		public Enums.EmagnatudeType behMaxSpeed;
		/// <summary>
		/// Boss firing state: Entrance first, then alternating Waiting and Firing, driven by
		/// processMiniBossFiring.
		/// </summary>
		private Enums.EbossMode bossMode;
		/// <summary>
		/// Seconds spent in the current bossMode; it runs faster once movingAve exceeds 1.
		/// </summary>
		private float bossModeTimer;
		private float bossMissileTimer;
		private bool bossFiredSalvo; 
		private float bossFireAng;
		/// <summary>
		/// Which turret pair fires next: it cycles 0..1 for MiniBoss and 0..2 for SuperBoss.
		/// </summary>
		private int bossTurretNum;

		/// <summary>
		/// Fixed pool of parts. Links between parts are indexes into this same array, with -1
		/// meaning none. addElement takes the first free slot, so the order of builder calls fixes
		/// each part's index.
		/// </summary>
		public SshipElementInst[] elementInst;

		public float rot; // in radians, using unit circle to determine direction, so 0 degree heading is an angle of Math.PI/2 radians
		/// <summary>
		/// Added to rot each frame for free-spinning AI ships; for players it is damped by 15% a
		/// frame before being added.
		/// </summary>
		public float rotRate; 
		public Vector2 pos; 
		/// <summary>
		/// Outstanding network correction; process moves pos along it a little each frame.
		/// </summary>
		private Vector2 netPosDiff; 
		public Vector2 vel; 
		/// <summary>
		/// Secondary velocity for pushes from bounces and lightning turrets. process adds it to pos
		/// after the main movement and shrinks it by 5% per frame.
		/// </summary>
		private Vector2 vel2; 
		/// <summary>
		/// Target size. startScale is the size actually drawn, and drawElement also scales part
		/// offsets by it.
		/// </summary>
		private float scale;
		/// <summary>
		/// Spin angle of the Disc flare, advanced in drawAlpha.
		/// </summary>
		private float spitAng;
		/// <summary>
		/// Index of the player credited with the kill. killShip stores it; processDyingAIShip uses
		/// it for scoring and for the kill message.
		/// </summary>
		private int shotById;
		/// <summary>
		/// Seconds since a player death, counted in processDyingHumanShip; the player respawns once
		/// it passes 2.
		/// </summary>
		public float deathTimer;
		/// <summary>
		/// Blink phase during player invincibility: drawElement tints red above 0.05 and cyan
		/// otherwise.
		/// </summary>
		private float flash;
		/// <summary>
		/// Pattern number handed on to asteroid fragments when they split. For WingmanMissile it
		/// selects the powerupMgr entry that steers it.
		/// </summary>
		public int patId; 

		private int missileCycle;
		private int steadyShotCycle;
		private int turretAlternate;
		/// <summary>
		/// Counts frames on which the beat-hazard beam was allowed; every third one adds to
		/// numBulletsTotal.
		/// </summary>
		private int hazCycle;
		private Vector2 miscDp; //dont use between calls
		private SshipElement miscSe; //doesnt need to share data between calls

		/// <summary>
		/// Size actually drawn; equal to scale unless behGrowOnSpawn is still growing it.
		/// </summary>
		public float startScale; 
		/// <summary>
		/// MineShip launch countdown. createShip seeds it with a random 0..4 so mine ships do not
		/// launch in step.
		/// </summary>
		private float mineDropTimer;
		public int targetShipId;
		public int targetElementIdx;

		public Enums.EshipType shipType;
		public bool inUse;
		public float age;
		public bool isHuman;
		/// <summary>
		/// For AI ships this is set and resolved inside killShip. For players it stays set across
		/// frames until processDyingHumanShip respawns them.
		/// </summary>
		public bool isDying;
		/// <summary>
		/// True for both MiniBoss and SuperBoss. It switches on the boss hit rules, boss firing and
		/// the larger death effects.
		/// </summary>
		public bool isMiniBoss;
		/// <summary>
		/// Cleared on creation and set whenever a boss turret fires; a boss killed while it is
		/// still false triggers setFastBossKill.
		/// </summary>
		public bool miniBossFired;
		/// <summary>
		/// True means this ship targets ship[1], the second player; false means it targets ship[0].
		/// </summary>
		public bool aimAtPlayer1;
		/// <summary>
		/// Seconds of player invincibility; set to 4 on respawn and after a super bomb.
		/// </summary>
		public float invincibleTimer;
		/// <summary>
		/// Seconds with weapons disabled. It counts down in processHuman for players and in
		/// processFiring for AI ships.
		/// </summary>
		public float disableWeaponsTimer;
		static float lastmx=0f;
		public CsnakeBoss snakeBoss;
		public CflockBoss flockBoss;

		/// <summary>
		/// Static and shared by all ships, indexed by player id. init allocates a new array each
		/// time it runs on any slot.
		/// </summary>
		static float[] warning;
		/// <summary>
		/// Static scratch vector used inside single steps of processAI; no value is carried from
		/// one step to the next.
		/// </summary>
		static Vector2 vec;

		/// <summary>
		/// Only clears the boss links; the parts and the game reference come from init.
		/// </summary>
		public Cship()
		{
			snakeBoss = null;
			flockBoss = null;
		}

		/// <summary>
		/// Must run once per slot before createShip. It builds the part pool with every link set to
		/// -1.
		/// </summary>
		public void init(Game1 gamePtr, int shipId)
		{
			warning = new float[2];
			id = shipId;

            inUse = false;
			elementInst = new SshipElementInst[Enums.MaxElementsInst];
			for (int i=0; i< Enums.MaxElementsInst; i++)
			{ 
				elementInst[i] = new SshipElementInst();
				elementInst[i].inUse = false; 
				elementInst[i].turretConnect1 = -1; 
				elementInst[i].turretConnect2 = -1; 
				elementInst[i].wingConnect1 = -1; 
				elementInst[i].wingConnect2 = -1;
				elementInst[i].damage = 0;
				elementInst[i].scale = 1;
			} 

		    game = gamePtr;
		    pos.X = 0;
		    pos.Y = 0;
            netPosDiff.X = 0;
            netPosDiff.Y = 0;
		    vel2.X = 0;
		    vel2.Y = 0;
		    rot = (float)Math.PI;
		    startScale = 0;

			snakeBoss = null;
			flockBoss = null;
			// createShip resets age to 0 when the slot is filled.
			age = 10;
        }

        public Vector2 getVel()
        {
            return vel;
        }
        /// <summary>
        /// Online, only the host broadcasts the new velocity; a client just sets it locally.
        /// </summary>
        public void setVel(Vector2 v)
        {
            vel.X = v.X;
            vel.Y = v.Y;
			if ((game.online) && (game.onlineMgr.isHost()))
			{
				game.onlineMgr.sendShipVel(id, v);
			}
        }
        public Vector2 getVel2()
        {
            return vel2;
        }
        public void setVel2(Vector2 v)
        {
            vel2.X = v.X;
            vel2.Y = v.Y;
        }
        public Vector2 getPos()
        {
            return pos;
        }
        public void setPos(Vector2 npos)
        {
            pos.X = npos.X;
            pos.Y = npos.Y;
        }
        public Vector2 getNetPosDiff()
        {
            return netPosDiff;
        }
        public void setNetPosDiff(Vector2 npos)
        {
            netPosDiff.X = npos.X;
            netPosDiff.Y = npos.Y;
        }
        public float getRot()
        {
            return rot;
        }
        public void setRot(float _rot)
        {
            rot = _rot;
        }
        public float getRotRate()
        {
            return rotRate;
        }
        public void setRotRate(float _rotRate)
        {
            rotRate = _rotRate;
        }
        public int getId()
        {
            return id;
        }

		/// <summary>
		/// Online, only the host sends the new aim point to the other side.
		/// </summary>
		public void setAimPos(Vector2 pos)
		{
			behAimPos = pos;
			if ((game.online) && (game.onlineMgr.isHost()))
			{
				game.onlineMgr.sendShipAimPos(id, pos);
			}
		}

		/// <summary>
		/// Sets both values, so no grow-in animation follows this call.
		/// </summary>
		public void setScale(float s)
		{
			scale = s;
			startScale = s;
		}
		public Enums.ECollisionEffect getCollisionEffect()
		{
			return(behCollisionEffect);
		}
		public bool getDrawFirst()
		{
			return(behDrawFirst);
		}

		/// <summary>
		/// Per-frame update. A dying ship runs its dying step and then still runs the normal player
		/// or AI step in the same frame.
		/// </summary>
		public void process()
		{
			if (inUse == false)
			{
				return;
			}
            if (isDying == true)
            {
                if (isHuman)
                {
                    processDyingHumanShip();
                }
                else
                {
                    processDyingAIShip(true);

                }
            }
			if (isHuman)
			{
				processHuman();
			}
			else
			{
				processAI();
			}
            if (game.online)
            {
                // A correction larger than 200 on either axis is applied at once. Smaller ones are
                // eased in at 1% per frame, so a 100 px gap moves pos by 1 and leaves 99.
                if ((Math.Abs(netPosDiff.X) > 200) || (Math.Abs(netPosDiff.Y) > 200))
                {
                    pos.X += netPosDiff.X;
                    pos.Y += netPosDiff.Y;
                    netPosDiff.X = 0;
                    netPosDiff.Y = 0;
                }
                else
                {
                    pos.X += netPosDiff.X * 0.01f;
                    pos.Y += netPosDiff.Y * 0.01f;
                    netPosDiff.X -= netPosDiff.X * 0.01f;
                    netPosDiff.Y -= netPosDiff.Y * 0.01f;
                }
            }
            // vel2 is applied to every ship after its own movement. A 10 px push falls to about 6
            // after 10 frames, since 0.95^10 is about 0.6.
            pos.X += vel2.X;
            pos.Y += vel2.Y;
            vel2.X *= 0.95f;
            vel2.Y *= 0.95f;

			// At 0.02 per frame, a MiniBoss with scale 0.75 reaches full size in 38 frames.
			if (behGrowOnSpawn)
		    {
                if (startScale < scale)
                {
                    startScale += 0.02f;
                    if (startScale > scale)
                    {
                        startScale = scale;
                    }
                }
            }
        }

		/// <summary>
		/// Dead players draw nothing; their ship reappears once processDyingHumanShip clears
		/// isDying.
		/// </summary>
		public void draw()
		{
			if (inUse == false)
			{
				return;
			}
			if ((isHuman) && (isDying))
			{
                return;
			}
			

			// When the link drops, the remote player's ship is marked dying: slot 1 on the host
			// and slot 0 on a client.
			if ((game.online) && (game.onlineMgr.connectionDropped()))
			{
				if ((game.onlineMgr.isHost()) && (id == 1))
				{
					isDying = true;
					return;
				}
				if ((game.onlineMgr.isHost() == false) && (id == 0))
				{
					isDying = true;
					return;
				}
			}

            // Discs draw only their body, at a random angle each frame, and skip the gold effects.
            if (shipType == Enums.EshipType.EshipType_Disc)
            {
                drawElement(0, pos, (float)game.rand.NextDouble() * (float)Math.PI * 2.0f);
                return;
            }
            bool isGold = false;
			// Online, goldShip[0] belongs to this machine's player, which is slot 0 on the host
			// and slot 1 on a client, so the lookup is swapped on a client.
			if (game.online)
			{
				if (game.onlineMgr.isHost())
				{
					if ((id == 0)&&(game.goldShip[0])) isGold = true;
					if ((id == 1)&&(game.goldShip[1])) isGold = true;
				}
				else
				{
					if ((id == 0)&&(game.goldShip[1])) isGold = true;
					if ((id == 1)&&(game.goldShip[0])) isGold = true;
				}
			}
			else
			{
				if ((id == 0) && (game.goldShip[0])) isGold = true;
				if ((id == 1) && (game.goldShip[1])) isGold = true;
			}

            Color colLight;

			// Ten flares sized and faded by music power at frequency bins 0, 20 ... 180, half of
			// them mirrored by the sign flip. After the loop, freqPower still holds the last
			// flare's value, which sizes the line sprite below.
			if (isGold == true)
			{
                float freqPower = 0;
                colLight = Color.Orange;
                for (int x = 0; x < 10; x++)
                {                    
                    float ang = rot * 2 + x;
                    float ang2 = 0.6f + ang;
                    if (x % 2 == 1)
                    {
                        ang2 = -ang2;
                    }

                    freqPower = (0.1f + game.music.getFreqPower(x * 20) * game.music.getFreqPower(x * 20) * 6.0f);
                    freqPower += game.music.getSamplePower(x * 20);
                    colLight = Color.Orange;
                    colLight.A = (byte)(50 + freqPower * 40);

                    game.spriteDraw(null, pos, colLight, ang2, freqPower * 0.5f, false, Enums.Esprite.Esprite_flare);
                }


                game.sysSpriteDraw(game.spriteMgr.getSprite(Enums.Esprite.Esprite_Line), pos, colLight, 0.0f, freqPower * 1.5f, freqPower);

                freqPower = 1.5f;
                colLight.A = 50;
                game.spriteDraw(null, pos, colLight, 0.0f, freqPower * 1.5f * 0.4f, true, Enums.Esprite.Esprite_glow);
				
            }
			// Draws the hull and all attached parts through the recursive drawElement, with the
			// body turned by pi.
			drawElement(0, pos, rot + (float)Math.PI);
			// && binds tighter than ||, so this reads as (slot 0 and goldShip[0]) or (slot 1 and
			// goldShip[1]), taking the flags by slot without the online swap above. The overlay
			// lands on top of the hull.
			if ((id == 0)&&(game.goldShip[0])||(id == 1)&&(game.goldShip[1]))
			{
				colLight = Color.Orange; 
				colLight.A = 50;
                game.sysSpriteDraw(game.spriteMgr.getSprite(Enums.Esprite.Esprite_Line), pos, colLight, 0.0f, 2.5f, 1.0f);    
                float freqPower = 1.5f;                
                game.spriteDraw(null, pos, colLight, 0.0f, freqPower * 0.5f * 0.4f, true, Enums.Esprite.Esprite_glow);
			}
    			
		}

		/// <summary>
		/// Extra glow for Missile, WingmanMissile and Disc only, sized by music sample power at bin
		/// 70; other types draw nothing here.
		/// </summary>
		public void drawAlpha()
		{
			if (inUse == false)
			{
				return;
            }


            Color colFlare = new Color();
            if (shipType == Enums.EshipType.EshipType_Missile)
            {
                float scale = 0.5f + game.music.getSamplePower(70) * 2.0f;
                colFlare = game.music.getFreqPowerColor(20, 1);
                colFlare.A = 80;
                game.spriteDraw(null, pos, colFlare, rot, scale * 1.2f * 0.5f, false, Enums.Esprite.Esprite_photon3);

                colFlare = Color.White;
                colFlare.A = 100;
                game.spriteDraw(null, pos, colFlare, rot * 1.5f, scale * 0.75f * 0.5f, false, Enums.Esprite.Esprite_photon3);
            }
            if (shipType == Enums.EshipType.EshipType_WingmanMissile)
            {
                colFlare.R = 0;
                colFlare.G = (byte)(255.0f * (0.0f + game.music.getSamplePower(70)));
                colFlare.B = 255;
                float scale = 1.5f + game.music.getSamplePower(70) * 3.0f; ;
                colFlare.A = (byte)(40);
                game.spriteDraw(null, pos, colFlare, 0.0f, scale * 0.5f * 0.5f, false, Enums.Esprite.Esprite_glow);
                colFlare.A = (byte)(70);
                game.spriteDraw(null, pos, colFlare, 0.0f, scale * 1.5f, false, Enums.Esprite.Esprite_Line);

                colFlare = Color.White;
                colFlare.A = 40;
                game.spriteDraw(null, pos, colFlare, 0.0f, scale * 0.7f, false, Enums.Esprite.Esprite_Line);
            }
            if (shipType == Enums.EshipType.EshipType_Disc)
            {
                float scale = 0.7f + game.music.getSamplePower(70) * 3.0f;
                colFlare = game.music.getFreqPowerColor(20, 1);
                colFlare.A = 120;
                game.spriteDraw(null, pos, colFlare, this.spitAng, scale, false, Enums.Esprite.Esprite_flare);

                // Advanced once per call, so the Disc flare turns 0.5 rad every time drawAlpha
                // runs.
                spitAng += 0.5f;
                colFlare = game.music.getSamplePowerColor(20, 2);
                colFlare.A = 150;
                game.spriteDraw(null, pos, colFlare, 0.0f, scale * 1.5f, false, Enums.Esprite.Esprite_Line);
            }
		}
		/// <summary>
		/// Draws a beam for every live turret firing LighteningPush or LighteningPull.
		/// drawLightening also decides whether each beam connects, and processTurret reads that
		/// decision later.
		/// </summary>
		public void drawAllLightening()
		{
			for (int i=0; i<Enums.MaxElementsInst; i++)
			{
				if (elementInst[i].isTurret)
				{
					if (elementInst[i].inUse == true)
					{
						if ((elementInst[i].turretProjectileType == Enums.EturretProjectileType.EturretProjectileType_LighteningPush)||
							(elementInst[i].turretProjectileType == Enums.EturretProjectileType.EturretProjectileType_LighteningPull))
						{
							drawLightening(i);
						}
					}
				}
			}
		}

		public void drawMagAsteroid()
		{
			Color colCircle;
			colCircle = new Color();
			colCircle.A = 127;
			colCircle.R = 255;
			colCircle.G = 0;
			colCircle.B = 0;

			// Fractional part of age*3, so the ring shrinks from 1 to 0 three times per unit of
			// age. At age 0.5 the fraction is 0.5, giving a scale of 0.5, or 0.6 for MagAsteroidB.
			float scale = age * 3 - (int)(age * 3);

			scale = 1.0f - scale;

			if (shipType == Enums.EshipType.EshipType_MagAsteroidB)
			{
				scale *= 1.2f;
			}
			if (shipType == Enums.EshipType.EshipType_MagAsteroidM)
			{
				scale *= 0.8f;
			}
			if (shipType == Enums.EshipType.EshipType_MagAsteroidS)
			{
				scale *= 0.5f;
			}
			if (shipType == Enums.EshipType.EshipType_Mine)
			{
				scale *= 0.5f;
			}


			game.spriteDraw(null, pos, colCircle, (float)game.rand.NextDouble() * 6.2f, scale, false, Enums.Esprite.Esprite_ring);
		}

		/// <summary>
		/// Resets the slot and builds one entity of the given type at (x, y) facing shipRot; the
		/// last argument is replaced at once by the rules below.
		/// </summary>
		public void createShip(Enums.EshipType type, bool humanControl, int x, int y, int npatId, float shipRot, bool bAimAtPlayer1)
		{
			// aimAtPlayer1 is derived here. In coop, even slots target ship[1]. In head-to-head
			// the surviving player is targeted, and the ship[1] death check runs last, so it
			// decides when both are dead.
			bAimAtPlayer1 = false;
			if ((game.coop) && ((id % 2) == 0))
			{
				bAimAtPlayer1 = true;
			}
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

				
			

			// Every part is freed and unlinked. drawPos -100 keeps fresh parts out of hit tests
			// and stops turret fire (fireTurret rejects a negative X) until drawElement places
			// them.
			for (int i = 0; i < Enums.MaxElementsInst; i++)
			{
				elementInst[i].inUse = false;
				elementInst[i].turretConnect1 = -1;
				elementInst[i].turretConnect2 = -1;
				elementInst[i].wingConnect1 = -1;
				elementInst[i].wingConnect2 = -1;
				elementInst[i].damage = 0;
				elementInst[i].drawPos.X = -100;
				elementInst[i].drawPos.Y = -100;
			}
			shipType = type;
			isDying = false;
			inUse = true;
			age = 0;
			isHuman = humanControl;
            scale = 1;
            startScale = 0;
			pos.X = x;
            pos.Y = y;
			netPosDiff.X = 0;
			netPosDiff.Y = 0;
            patId = npatId;
            isMiniBoss = false;
			rot = shipRot;
			aimAtPlayer1 = bAimAtPlayer1;
			// Random 0..4 start for the MineShip launch countdown.
			mineDropTimer = (float)game.rand.NextDouble()*4.0f;
			// Defaults before the type builder runs: wrap on, Kill on collision, high turn rate
			// and speed, no orbit or wobble. Each builder overrides only what it needs.
			behFaceDownVel = false;
			behFacePlayer = false;
			behFaceAimPos = false;
			behUseAimPos = false;
			behFlyDownRot = false;
			behWrapPos = true;
			behMagnetic = 0.0f;
			behDebrisOnHit = false;
			behPosKnockOnHit = false;
			behEngineThrust = false;
			behAimAtPlayer = false;
			behOrbitAimPoint = false;
			behOrbitTrackPlayer = false;
			behOrbitRadiusX = 0f;
			behOrbitRadiusY = 0f;
			behOrbitCurrAngle = 0f;
			behOrbitAngularSpeed = 0f;
			behOccilateAmpX = 0f;
			behOccilateAmpY = 0f;
			behOccilateSpeed = 0f;
			behOccilateCurrAngle = 0f;
			behAngOccilateAmp = 0f;
			behAngOccilateSpeed = 0f;
			behAngOccilateCurrAngle = 0f;
			behFollowTheLeader = false;
			behFlock = false;
			behTurnRate = Enums.EmagnatudeType.EmagnatudeType_High;
			behMaxSpeed = Enums.EmagnatudeType.EmagnatudeType_High;
			behCollisionEffect = Enums.ECollisionEffect.ECollisionEffect_Kill;
			behDrawFirst = false;
			behGrowOnSpawn = false;
			behKillSections = false;
			targetShipId = -1;
			targetElementIdx = 0;
			disableWeaponsTimer = 0;
			invincibleTimer = 0;

			vel.X = 0;
			vel.Y = 0;

			// Fighter, Scout and ArmedScout are built one way for players and another for AI.
			if ((type == Enums.EshipType.EshipType_Fighter)||
				(type == Enums.EshipType.EshipType_Scout)||
				(type == Enums.EshipType.EshipType_ArmedScout))
			{
				if (isHuman)
				{
					createPlayerFighter(type);
				}
				else
				{
					createFighter(type);
				}
			}
			else if (type == Enums.EshipType.EshipType_AsteroidB)
			{
				createAsteroid(1);
			}
			else if (type == Enums.EshipType.EshipType_AsteroidM)
			{
				createAsteroid(0.85f);
			}
			else if (type == Enums.EshipType.EshipType_AsteroidS)
			{
				createAsteroid(0.7f);
			}
			else if (type == Enums.EshipType.EshipType_BullDog)
			{
				createBullDog();
			}
			else if (type == Enums.EshipType.EshipType_MiniBoss)
			{
				isMiniBoss = true;
				miniBossFired = false;
				createMiniBoss();
			}
			else if (type == Enums.EshipType.EshipType_SuperBoss)
			{
				isMiniBoss = true;
				miniBossFired = false;
				createSuperBoss();
			}
			else if (type == Enums.EshipType.EshipType_Missile)
			{
				createMissile();
			}
			else if (type == Enums.EshipType.EshipType_WingmanMissile)
			{
				createWingmanMissile();
			}
            else if (type == Enums.EshipType.EshipType_Disc)
			{
				createDisc();
			}
			else if (type == Enums.EshipType.EshipType_Mine)
			{
				createMine();
			}
			else if (type == Enums.EshipType.EshipType_MineShip)
			{
				createMineShip();
			}
			else if (type == Enums.EshipType.EshipType_Reaper)
			{
				createReaper();
			}
			else if (type == Enums.EshipType.EshipType_Pulsar)
			{
				createPulsar();				
			}
			else if (type == Enums.EshipType.EshipType_Stalker)
			{
				createStalker();	
			}
			else if (type == Enums.EshipType.EshipType_Repulser)
			{
				createRepulser();				
			}
			else if ((type == Enums.EshipType.EshipType_SnakeHead)||
					 (type == Enums.EshipType.EshipType_SnakeBody)||
					 (type == Enums.EshipType.EshipType_SnakeTail))
			{
				createSnakeBoss(type);
			}
			else if ((type == Enums.EshipType.EshipType_FlockBossMiddle) ||
					 (type == Enums.EshipType.EshipType_FlockBossArmSegment))
			{
				createFlockBoss(type);
			}
			else if (type == Enums.EshipType.EshipType_MiniSnake)
			{
				// MiniSnake is only reported here; no parts are set up for it in this branch.
				game.debugMsg("ERROR **** SHOULD NEVER GET HERE - MiniSnake");
			}
			else if (type == Enums.EshipType.EshipType_FlockBlob)
			{
				createFlockBlob();
			}
			else if ((type == Enums.EshipType.EshipType_MagAsteroidB) ||
					 (type == Enums.EshipType.EshipType_MagAsteroidM) ||
					 (type == Enums.EshipType.EshipType_MagAsteroidS))
			{
				createMagAsteroid(type);
			}
			else if ((type == Enums.EshipType.EshipType_InvaderLine) ||
					 (type == Enums.EshipType.EshipType_InvaderCircle) ||
					 (type == Enums.EshipType.EshipType_InvaderChevron) ||
					 (type == Enums.EshipType.EshipType_InvaderTwister))				
			{
				createInvader(type);
			}
			else
			{
				// Unknown types are reported, and the slot stays in use with only the defaults
				// above.
				game.error("unknown ship type");
			}

			// Types without grow-in appear at full size at once.
			if (behGrowOnSpawn == false)
			{
				startScale = scale;
			}
		}

		/// <summary>
		/// Offline, only goldShip[0] is checked, whatever the slot. Online it uses the same
		/// local/remote swap as draw.
		/// </summary>
		public void createPlayerFighter(Enums.EshipType stype)
		{
			int wingIdx;
			int turretIdx;

			bool isgold = false;
			if (game.online == false)
			{
				isgold = game.goldShip[0];
			}
			else
			{
				if (game.onlineMgr.isHost())
				{
					if ((id == 0)&&(game.goldShip[0])) isgold = true;
					if ((id == 1)&&(game.goldShip[1])) isgold = true;
				}
				else
				{
					if ((id == 0)&&(game.goldShip[1])) isgold = true;
					if ((id == 1)&&(game.goldShip[0])) isgold = true;
				}
			}

			if (isgold)
			{
				scale = 0.8f;
				elementInst[0].type = Enums.EshipElement.EshipElement_GoldBody;
				elementInst[0].inUse = true;
				elementInst[0].scale = 1;
				elementInst[0].damage = 0;
				miscSe = game.shipMgr.element[(int)Enums.EshipElement.EshipElement_GoldBody];	
				// screenSize is half the sprite width at the ship's scale, which is the half-size
				// of its square hit box; a 100 px wide sprite at 0.4 gives 20.
				elementInst[0].screenSize = game.spriteMgr.getSprite(miscSe.esprite).GetWidth()*scale / 2.0f;
			}
			else
			{
				scale = 0.4f;
				elementInst[0].type = Enums.EshipElement.EshipElement_Body;
				elementInst[0].inUse = true;
				elementInst[0].scale = 1;
				elementInst[0].damage = 0;
				miscSe = game.shipMgr.element[(int)Enums.EshipElement.EshipElement_Body];
				elementInst[0].screenSize = game.spriteMgr.getSprite(miscSe.esprite).GetWidth()*scale / 2.0f;
			}

			behFacePlayer = true;
			behWrapPos = false;

			if (stype == Enums.EshipType.EshipType_Scout)
			{
				behUseAimPos = true;

				scale = 0.4f;
				// The Scout body gets one turret linked directly. Player shots go through
				// firePlayerTurret, which fires from every live LaserTurret by part type and
				// ignores the turret settings.
				turretIdx = addElement(Enums.EshipElement.EshipElement_LaserTurret);
				setTurretType(turretIdx, false, Enums.EturretAimType.EturretAimType_Fixed, Enums.EturretProjectileType.EturretProjectileType_Ship, Enums.EturretSalvoType.EturretSalvoType_Salvo);
				elementInst[0].turretConnect1 = turretIdx;
			}

			if (stype == Enums.EshipType.EshipType_ArmedScout)
			{
				behUseAimPos = true;
				vel.Y = 0;
				vel.X = 5;
				turretIdx = addElement(Enums.EshipElement.EshipElement_LaserTurret);
				setTurretType(turretIdx, false, Enums.EturretAimType.EturretAimType_Fixed, Enums.EturretProjectileType.EturretProjectileType_AiBlob, Enums.EturretSalvoType.EturretSalvoType_1Shot);
				elementInst[0].turretConnect1 = turretIdx;
				scale = 0.4f;
			}

			if (stype == Enums.EshipType.EshipType_Fighter)
			{
				behUseAimPos = true;

				// Fighter: two wings, each with a LaserTurret on link 1 and a MissileTurret on
				// link 2. firePlayerTurret and firePlayerMissile find them by part type.
				wingIdx = addElement(Enums.EshipElement.EshipElement_RightWing);
				if (isgold)
				{
					// Gold ships shrink the wings and turrets to 0.001 so they vanish from view
					// while staying live; the gold hull therefore still fires from their
					// positions.
					elementInst[wingIdx].scale = 0.001f;
				}
				elementInst[0].wingConnect1 = wingIdx;

				turretIdx = addElement(Enums.EshipElement.EshipElement_LaserTurret);
				setTurretType(turretIdx, false, Enums.EturretAimType.EturretAimType_Fixed, Enums.EturretProjectileType.EturretProjectileType_AiBlob, Enums.EturretSalvoType.EturretSalvoType_1Shot);
				elementInst[turretIdx].scale = 0.5f;
				elementInst[wingIdx].turretConnect1 = turretIdx;
				if (isgold)
				{
					elementInst[turretIdx].scale = 0.001f;
				}

				turretIdx = addElement(Enums.EshipElement.EshipElement_MissileTurret);
				setTurretType(turretIdx, false, Enums.EturretAimType.EturretAimType_Fixed, Enums.EturretProjectileType.EturretProjectileType_AiBlob, Enums.EturretSalvoType.EturretSalvoType_1Shot);
				elementInst[turretIdx].scale = 0.5f;
				elementInst[wingIdx].turretConnect2 = turretIdx;
				if (isgold)
				{
					elementInst[turretIdx].scale = 0.001f;
				}

				wingIdx = addElement(Enums.EshipElement.EshipElement_LeftWing);
				elementInst[0].wingConnect2 = wingIdx;
				if (isgold)
				{
					elementInst[wingIdx].scale = 0.001f;
				}

				turretIdx = addElement(Enums.EshipElement.EshipElement_LaserTurret);
				setTurretType(turretIdx, false, Enums.EturretAimType.EturretAimType_Fixed, Enums.EturretProjectileType.EturretProjectileType_AiBlob, Enums.EturretSalvoType.EturretSalvoType_1Shot);
				elementInst[turretIdx].scale = 0.5f;
				elementInst[wingIdx].turretConnect1 = turretIdx;
				if (isgold)
				{
					elementInst[turretIdx].scale = 0.001f;
				}

				turretIdx = addElement(Enums.EshipElement.EshipElement_MissileTurret);
				setTurretType(turretIdx, false, Enums.EturretAimType.EturretAimType_Fixed, Enums.EturretProjectileType.EturretProjectileType_AiBlob, Enums.EturretSalvoType.EturretSalvoType_1Shot);
				elementInst[turretIdx].scale = 0.5f;
				elementInst[wingIdx].turretConnect2 = turretIdx;
				if (isgold)
				{
					elementInst[turretIdx].scale = 0.001f;
				}
			}
		}

		/// <summary>
		/// AI versions of the fighter family. createShip has already set aimAtPlayer1, and it is
		/// recomputed here with the coop rule only.
		/// </summary>
		public void createFighter(Enums.EshipType stype)
		{
			aimAtPlayer1 = false;
			if ((game.coop) && ((id % 2) == 0))
			{
				aimAtPlayer1 = true;
			}

			scale = 0.3f;
			elementInst[0].type = Enums.EshipElement.EshipElement_FighterBody;
			elementInst[0].inUse = true;
            elementInst[0].scale = 1;
            elementInst[0].damage = 0;
            miscSe = game.shipMgr.element[(int)Enums.EshipElement.EshipElement_FighterBody];
            elementInst[0].screenSize = game.spriteMgr.getSprite(miscSe.esprite).GetWidth() * scale / 2.0f;

			behFacePlayer = true;
			behWrapPos = false;
			behTurnRate = Enums.EmagnatudeType.EmagnatudeType_High;
			behMaxSpeed = Enums.EmagnatudeType.EmagnatudeType_High;

			int wingIdx;
			// Scouts get wings but no turrets, so activateTurrets finds nothing to start and they
			// never fire.
			if (stype == Enums.EshipType.EshipType_Scout)
			{
				behUseAimPos = true;
				scale = 0.26f;
				wingIdx = addElement(Enums.EshipElement.EshipElement_ScoutWingRight);
				elementInst[0].wingConnect1 = wingIdx;
				wingIdx = addElement(Enums.EshipElement.EshipElement_ScoutWingLeft);
				elementInst[0].wingConnect2 = wingIdx;
			}

			int turretIdx;
			if (stype == Enums.EshipType.EshipType_ArmedScout)
			{
				behUseAimPos = true;
				scale = 0.3f;
				wingIdx = addElement(Enums.EshipElement.EshipElement_FighterWingRight);
				elementInst[0].wingConnect1 = wingIdx;
				turretIdx = addElement(Enums.EshipElement.EshipElement_LaserTurret);
				setTurretType(turretIdx, aimAtPlayer1, Enums.EturretAimType.EturretAimType_Fixed, Enums.EturretProjectileType.EturretProjectileType_AiBlob, Enums.EturretSalvoType.EturretSalvoType_1Shot);
				elementInst[wingIdx].turretConnect1 = turretIdx;

				wingIdx = addElement(Enums.EshipElement.EshipElement_FighterWingLeft);
				elementInst[0].wingConnect2 = wingIdx;
				turretIdx = addElement(Enums.EshipElement.EshipElement_LaserTurret);
				setTurretType(turretIdx, aimAtPlayer1, Enums.EturretAimType.EturretAimType_Fixed, Enums.EturretProjectileType.EturretProjectileType_AiBlob, Enums.EturretSalvoType.EturretSalvoType_1Shot);
				elementInst[wingIdx].turretConnect1 = turretIdx;


			}

			// Bomber build: each wing carries a MissileTurret that launches Missile ships toward
			// the player chosen by aimAtPlayer1.
			if (stype == Enums.EshipType.EshipType_Fighter)
			{
				scale = 0.4f;
				behUseAimPos = true;

                wingIdx = addElement(Enums.EshipElement.EshipElement_BomberWingRight);
                elementInst[wingIdx].scale = 2.0f;
				elementInst[0].wingConnect1 = wingIdx;

				turretIdx = addElement(Enums.EshipElement.EshipElement_MissileTurret);
				setTurretType(turretIdx, aimAtPlayer1, Enums.EturretAimType.EturretAimType_Fixed, Enums.EturretProjectileType.EturretProjectileType_Missile, Enums.EturretSalvoType.EturretSalvoType_1Shot);
				elementInst[wingIdx].turretConnect2 = turretIdx;

                wingIdx = addElement(Enums.EshipElement.EshipElement_BomberWingLeft);
                elementInst[wingIdx].scale = 2.0f;
				elementInst[0].wingConnect2 = wingIdx;

				turretIdx = addElement(Enums.EshipElement.EshipElement_MissileTurret);
				setTurretType(turretIdx, aimAtPlayer1, Enums.EturretAimType.EturretAimType_Fixed, Enums.EturretProjectileType.EturretProjectileType_Missile, Enums.EturretSalvoType.EturretSalvoType_1Shot);
				elementInst[wingIdx].turretConnect2 = turretIdx;
			}
		}

		/// <summary>
		/// Starts at 0.1 px per frame along rot; the fly-down-rot step then adds 5% a frame. With
		/// frameComp and gameScaleVel at 1, it takes about 76 frames to reach the High limit of 4,
		/// before the per-slot adjustment in processAI.
		/// </summary>
		public void createMissile()
		{
			scale = 0.4f;
			elementInst[0].type = Enums.EshipElement.EshipElement_Missile;
			elementInst[0].inUse = true;
            elementInst[0].scale = 1;
            elementInst[0].damage = 0;
            miscSe = game.shipMgr.element[(int)Enums.EshipElement.EshipElement_Missile];
            elementInst[0].screenSize = game.spriteMgr.getSprite(miscSe.esprite).GetWidth() * scale / 2.0f;

			behFacePlayer = true;
			behFlyDownRot = true;
			behWrapPos = false;
			behUseAimPos = false;
			behEngineThrust = true;
			behTurnRate = Enums.EmagnatudeType.EmagnatudeType_Low;
			behMaxSpeed = Enums.EmagnatudeType.EmagnatudeType_High;

			vel.X = 0;
			vel.Y = 0.1f;
			vel = Vector2.Transform(vel, Matrix.CreateRotationZ(rot));

		}
		/// <summary>
		/// Homes on behAimPos rather than on a player, under the VeryHigh speed limit; turning is
		/// held off for its first 0.1 of age.
		/// </summary>
		public void createWingmanMissile()
		{
			scale = 0.35f;
			elementInst[0].type = Enums.EshipElement.EshipElement_WingmanMissile;
			elementInst[0].inUse = true;
            elementInst[0].scale = 1;
            elementInst[0].damage = 0;
            miscSe = game.shipMgr.element[(int)Enums.EshipElement.EshipElement_WingmanMissile];
            elementInst[0].screenSize = game.spriteMgr.getSprite(miscSe.esprite).GetWidth() * scale / 2.0f;

			behFacePlayer = false;
			behFlyDownRot = true;
			behWrapPos = false;
			behUseAimPos = false;
			behFaceAimPos = true;
			behTurnRate = Enums.EmagnatudeType.EmagnatudeType_High;
			behMaxSpeed = Enums.EmagnatudeType.EmagnatudeType_VeryHigh;

			vel.X = 0;
			vel.Y = 1.5f;
			vel = Vector2.Transform(vel, Matrix.CreateRotationZ(rot));
		}
		public void createDisc()
		{
			scale = 0.3f;
			elementInst[0].type = Enums.EshipElement.EshipElement_Disc;
			elementInst[0].inUse = true;
			elementInst[0].scale = 1;
			elementInst[0].damage = 0;
			miscSe = game.shipMgr.element[(int)Enums.EshipElement.EshipElement_Disc];
			elementInst[0].screenSize = game.spriteMgr.getSprite(miscSe.esprite).GetWidth()*scale / 2.0f;

			behFacePlayer = true;
			behFlyDownRot = true;
			behWrapPos = false;
			behUseAimPos = false;
			behTurnRate = Enums.EmagnatudeType.EmagnatudeType_Medium;
			behMaxSpeed = Enums.EmagnatudeType.EmagnatudeType_Medium;
			// A wobble amplitude of 50, scaled by 0.1 in processAI, shifts the disc up to 5 px
			// sideways per frame, repeating about every 63 frames (2*pi / 0.1).
			behOccilateAmpX = 50.0f;
			behOccilateAmpY = 0.0f;
			behOccilateSpeed = 0.1f;
			behOccilateCurrAngle = 0.0f;

            vel.X = 0;
            vel.Y = 0.1f;
            vel = Vector2.Transform(vel, Matrix.CreateRotationZ(rot));
		}

		/// <summary>
		/// Parts are added in a fixed order, giving slots: body 0, right wing 1, turrets 2 and 3,
		/// left wing 4, turrets 5 and 6. processMiniBossFiring hard-codes the pairs 2/5 and 3/6.
		/// </summary>
		public void createMiniBoss()
		{
			scale = 0.75f;
			elementInst[0].type = Enums.EshipElement.EshipElement_BossBody;
			elementInst[0].inUse = true;
			elementInst[0].scale = 1;
			elementInst[0].damage = 0;
			miscSe = game.shipMgr.element[(int)Enums.EshipElement.EshipElement_BossBody];
			elementInst[0].screenSize = game.spriteMgr.getSprite(miscSe.esprite).GetWidth()*scale / 2.0f;

			behFacePlayer = true;
			behWrapPos = false;	
			behDrawFirst = true;
			behGrowOnSpawn = true;
			behTurnRate = Enums.EmagnatudeType.EmagnatudeType_Low;
			behMaxSpeed = Enums.EmagnatudeType.EmagnatudeType_Low;
			behUseAimPos = true;
			bossMode = Enums.EbossMode.EbossMode_Entrance;
			bossModeTimer = 0.0f;
			bossMissileTimer = 0.0f;
			bossTurretNum = 0;

			int wingIdx = addElement(Enums.EshipElement.EshipElement_BossWingRight);
			elementInst[0].wingConnect1 = wingIdx;
			int turret1Idx = addElement(Enums.EshipElement.EshipElement_LaserTurret);
			elementInst[wingIdx].turretConnect1 = turret1Idx;
			int turret2Idx = addElement(Enums.EshipElement.EshipElement_LaserTurret);
			elementInst[wingIdx].turretConnect2 = turret2Idx;

			wingIdx = addElement(Enums.EshipElement.EshipElement_BossWingLeft);
			elementInst[0].wingConnect2 = wingIdx;
			int turret3Idx = addElement(Enums.EshipElement.EshipElement_LaserTurret);
			elementInst[wingIdx].turretConnect1 = turret3Idx;
			int turret4Idx = addElement(Enums.EshipElement.EshipElement_LaserTurret);
			elementInst[wingIdx].turretConnect2 = turret4Idx;

			// Each setNewTurret is followed by the setup of one right-wing turret and one
			// left-wing turret, false then true, so opposite turrets share one weapon setup.
			game.turretLib.clearUsed();
			game.turretLib.setNewTurret(shipType); 
			game.turretLib.setupCurrentTurret(this, turret1Idx, false); 
			game.turretLib.setupCurrentTurret(this, turret3Idx, true); 

			game.turretLib.setNewTurret(shipType); 
			game.turretLib.setupCurrentTurret(this, turret2Idx, false); 
			game.turretLib.setupCurrentTurret(this, turret4Idx, true); 

			game.achievementMgr.check5Bosses();
		}

		/// <summary>
		/// Slots: body 0, body turrets 1 and 2, right wing 3 with turrets 4 and 5, left wing 6 with
		/// turrets 7 and 8. The firing pairs in processMiniBossFiring are 1/2, 4/7 and 5/8,
		/// matching the three setNewTurret groups below.
		/// </summary>
		public void createSuperBoss()
		{
			scale = 1.2f;
			elementInst[0].type = Enums.EshipElement.EshipElement_SuperBossBody;
			elementInst[0].inUse = true;
			elementInst[0].scale = 1;
			elementInst[0].damage = 0;
			miscSe = game.shipMgr.element[(int)Enums.EshipElement.EshipElement_SuperBossBody];
			elementInst[0].screenSize = game.spriteMgr.getSprite(miscSe.esprite).GetWidth()*scale / 2.0f;

			behFacePlayer = true;
			behWrapPos = false;	
			behDrawFirst = true;
			behGrowOnSpawn = true;
			behTurnRate = Enums.EmagnatudeType.EmagnatudeType_Low;
			behMaxSpeed = Enums.EmagnatudeType.EmagnatudeType_Low;
			behUseAimPos = true;
			bossMode = Enums.EbossMode.EbossMode_Entrance;
			bossModeTimer = 0.0f;
			bossMissileTimer = 0.0f;
			bossTurretNum = 0;

			int turret3Idx = addElement(Enums.EshipElement.EshipElement_LaserTurret);
			elementInst[0].turretConnect1 = turret3Idx;
			elementInst[turret3Idx].scale = 0.8f;

			int turret4Idx = addElement(Enums.EshipElement.EshipElement_LaserTurret);
			elementInst[0].turretConnect2 = turret4Idx;
			elementInst[turret4Idx].scale = 0.8f;

			int wingIdx = addElement(Enums.EshipElement.EshipElement_SuperBossWingRight);
			elementInst[0].wingConnect1 = wingIdx;
			int turret1Idx = addElement(Enums.EshipElement.EshipElement_LaserTurret);
			elementInst[wingIdx].turretConnect1 = turret1Idx;
			elementInst[turret1Idx].scale = 0.8f;

			int turret2Idx = addElement(Enums.EshipElement.EshipElement_LaserTurret);
			elementInst[wingIdx].turretConnect2 = turret2Idx;
			elementInst[turret2Idx].scale = 0.8f;

			wingIdx = addElement(Enums.EshipElement.EshipElement_SuperBossWingLeft);
			elementInst[0].wingConnect2 = wingIdx;
			int turret5Idx = addElement(Enums.EshipElement.EshipElement_LaserTurret);
			elementInst[wingIdx].turretConnect1 = turret5Idx;
			elementInst[turret5Idx].scale = 0.8f;

			int turret6Idx = addElement(Enums.EshipElement.EshipElement_LaserTurret);
			elementInst[wingIdx].turretConnect2 = turret6Idx;
			elementInst[turret6Idx].scale = 0.8f;

			game.turretLib.clearUsed();
			game.turretLib.setNewTurret(shipType); 
			game.turretLib.setupCurrentTurret(this, turret3Idx, false); 
			game.turretLib.setupCurrentTurret(this, turret4Idx, true); 

			game.turretLib.setNewTurret(shipType); 
			game.turretLib.setupCurrentTurret(this, turret1Idx, false); 
			game.turretLib.setupCurrentTurret(this, turret5Idx, true); 

			game.turretLib.setNewTurret(shipType); 
			game.turretLib.setupCurrentTurret(this, turret2Idx, false); 
			game.turretLib.setupCurrentTurret(this, turret6Idx, true); 


			game.achievementMgr.check5Bosses();
		}

		/// <summary>
		/// A three-shot salvo turret that tracks the player, plus follow-the-leader movement that
		/// chains BullDogs one behind another.
		/// </summary>
		public void createBullDog()
		{
			scale = 0.45f;
			elementInst[0].type = Enums.EshipElement.EshipElement_BullDogBody;
			elementInst[0].inUse = true;
			elementInst[0].scale = 1;
			elementInst[0].damage = 0;
			miscSe = game.shipMgr.element[(int)Enums.EshipElement.EshipElement_BullDogBody];
			elementInst[0].screenSize = game.spriteMgr.getSprite(miscSe.esprite).GetWidth()*scale / 2.0f;

			aimAtPlayer1 = false;
			if ((game.coop) && ((id % 2) == 0))
			{
				aimAtPlayer1 = true;
			}


			int turretIdx = addElement(Enums.EshipElement.EshipElement_MissileTurret);
			setTurretType(turretIdx, aimAtPlayer1, Enums.EturretAimType.EturretAimType_TrackPlayer, Enums.EturretProjectileType.EturretProjectileType_AiBlob, Enums.EturretSalvoType.EturretSalvoType_Salvo);
			// Base count only; processTurret scales it by movingAve/3 (at least 0.1) when the
			// salvo starts.
			elementInst[turretIdx].turretFireNumSalvoShots = 3;
			elementInst[0].turretConnect2 = turretIdx;

			behFacePlayer = true;
			behWrapPos = false;	
			behFlyDownRot = false;	
			behUseAimPos = true;	
			behFollowTheLeader = true;
			behDebrisOnHit = true;
			behPosKnockOnHit = true;
			behEngineThrust = true;
			behTurnRate = Enums.EmagnatudeType.EmagnatudeType_High;
			behMaxSpeed = Enums.EmagnatudeType.EmagnatudeType_Medium;
			behDrawFirst = false;
		}

		/// <summary>
		/// Speed is 3 px per frame in a random direction before frameComp and gameScaleVel. Medium
		/// rocks go 1.3 times faster (3.9) and small rocks 1.7 times (5.1), and both spin faster.
		/// The size branches read shipType, which createShip sets before calling here.
		/// </summary>
		public void createAsteroid(float s)
		{
			float a = 3;
			scale = s;
			rotRate = (((float)game.rand.NextDouble() * 2.0f) - 1.0f) * 0.02f;

			vel.X = 1;
			vel.Y = 0;
			vel = Vector2.Transform(vel, Matrix.CreateRotationZ((float)game.rand.NextDouble() * 6.2f));
			vel.X *= a;
			vel.Y *= a;
            vel.X *= game.frameComp*game.gameScaleVel;
            vel.Y *= game.frameComp*game.gameScaleVel;
			if (shipType == Enums.EshipType.EshipType_AsteroidM)
			{
				vel *= 1.3f;
				rotRate *= 1.5f;
				elementInst[0].type = Enums.EshipElement.EshipElement_Rock2;
			}
			else if (shipType == Enums.EshipType.EshipType_AsteroidS)
			{
				vel *= 1.7f;
				rotRate *= 2.5f;
				elementInst[0].type = Enums.EshipElement.EshipElement_Rock3;
			}
			else
			{
				if (game.rand.Next(2) == 0)
				{
					elementInst[0].type = Enums.EshipElement.EshipElement_Rock1;
				}
				else
				{
					elementInst[0].type = Enums.EshipElement.EshipElement_Rock1b;
				}
			}
			elementInst[0].inUse = true;
			elementInst[0].scale = 1;
			elementInst[0].damage = 0;
			// The hit size always comes from the Rock1 sprite, whichever rock image was picked.
			miscSe = game.shipMgr.element[(int)Enums.EshipElement.EshipElement_Rock1];
			elementInst[0].screenSize = game.spriteMgr.getSprite(miscSe.esprite).GetWidth()*scale / 2.0f;
		}

		/// <summary>
		/// Starts still. The magnetic step in processAI draws it toward the targeted player, and a
		/// collision with it disables weapons instead of killing.
		/// </summary>
		public void createMine()
		{
			scale = 0.5f;
			elementInst[0].type = Enums.EshipElement.EshipElement_Mine;
			elementInst[0].inUse = true;
			elementInst[0].scale = 1;
			elementInst[0].damage = 0;
			miscSe = game.shipMgr.element[(int)Enums.EshipElement.EshipElement_Mine];
			elementInst[0].screenSize = game.spriteMgr.getSprite(miscSe.esprite).GetWidth()*scale / 2.0f;

			aimAtPlayer1 = false;
			if ((game.coop) && ((id % 2) == 0))
			{
				aimAtPlayer1 = true;
			}

			behWrapPos = true;
			behFlyDownRot = false;
			behUseAimPos = false;
			behMagnetic = 0.5f;
			behCollisionEffect = Enums.ECollisionEffect.ECollisionEffect_DisableWeapons;
			behDrawFirst = true;
			behGrowOnSpawn = true;
			rotRate = (((float)game.rand.NextDouble() * 2.0f) - 1.0f) * 0.06f;

			vel.X = 0;
			vel.Y = 0;
		}

		/// <summary>
		/// Launches a 5-shot salvo of Mine ships each time its drop timer runs out in
		/// processFiring.
		/// </summary>
		public void createMineShip()
		{
			scale = 0.8f;
			elementInst[0].type = Enums.EshipElement.EshipElement_MineShip;
			elementInst[0].inUse = true;
			elementInst[0].scale = 1;
			elementInst[0].damage = 0;
			miscSe = game.shipMgr.element[(int)Enums.EshipElement.EshipElement_MineShip];
			elementInst[0].screenSize = game.spriteMgr.getSprite(miscSe.esprite).GetWidth()*scale / 2.0f;

			aimAtPlayer1 = false;
			if ((game.coop) && ((id % 2) == 0))
			{
				aimAtPlayer1 = true;
			}

			int turretIdx = addElement(Enums.EshipElement.EshipElement_LaunchTurret);
			elementInst[turretIdx].scale = 0.2f;
			setTurretType(turretIdx, aimAtPlayer1, Enums.EturretAimType.EturretAimType_Fixed, Enums.EturretProjectileType.EturretProjectileType_Ship, Enums.EturretSalvoType.EturretSalvoType_Salvo);
			elementInst[turretIdx].turretFireNumSalvoShots = 5;
			elementInst[turretIdx].turretFireLaunchShipType = Enums.EshipType.EshipType_Mine;
			elementInst[0].turretConnect2 = turretIdx;

			behFaceDownVel = true;
			behWrapPos = true;
			behUseAimPos = true;
			behDebrisOnHit = true;
			behPosKnockOnHit = true;
			behEngineThrust = true;
			behOrbitPoint.X = game.width2;
			behOrbitPoint.Y = game.height2;
			behOrbitAimPoint = true;
			behOrbitRadiusX = 750;
			behOrbitRadiusY = 500;
			// A starting angle from the slot id spreads mine ships around the 750 by 500 ellipse.
			// processAI shrinks the radii by 0.5 per frame until the X radius reaches 600.
			behOrbitCurrAngle = id * (float)Math.PI * 7.3f;
			behOrbitAngularSpeed = 0.005f;
			// Start point above the top edge; the orbit step replaces pos from the first AI frame.
			pos.X = game.width2;
			pos.Y = -50;		
			behMaxSpeed = Enums.EmagnatudeType.EmagnatudeType_Low;
			behDrawFirst = true;
			behGrowOnSpawn = true;
		}

		/// <summary>
		/// Slow and slow-turning, facing the player; when killed it fires a spread of Missile ships
		/// through launchReaperRevenge.
		/// </summary>
		public void createReaper()
		{
			scale = 1.0f;
			elementInst[0].type = Enums.EshipElement.EshipElement_Reaper;
			elementInst[0].inUse = true;
			elementInst[0].scale = 1;
			elementInst[0].damage = 0;
			miscSe = game.shipMgr.element[(int)Enums.EshipElement.EshipElement_Reaper];
			elementInst[0].screenSize = game.spriteMgr.getSprite(miscSe.esprite).GetWidth()*scale / 2.0f;

			aimAtPlayer1 = false;
			if ((game.coop) && ((id % 2) == 0))
			{
				aimAtPlayer1 = true;
			}
			behUseAimPos = true;
			behWrapPos = false;	
			behFacePlayer = true;
			behDrawFirst = true;
			behDebrisOnHit = true;
			behPosKnockOnHit = true;

			behMaxSpeed = Enums.EmagnatudeType.EmagnatudeType_Low;
			behTurnRate = Enums.EmagnatudeType.EmagnatudeType_Low;
		}

		/// <summary>
		/// Rides a wide orbit around the screen centre, with even slots circling the other way.
		/// processAI shrinks the orbit over time, and each hit widens it by 5.
		/// </summary>
		public void createPulsar()
		{
			scale = 1.0f;
			elementInst[0].type = Enums.EshipElement.EshipElement_Pulsar;
			elementInst[0].inUse = true;
			elementInst[0].scale = 1;
			elementInst[0].damage = 0;
			miscSe = game.shipMgr.element[(int)Enums.EshipElement.EshipElement_Pulsar];
			elementInst[0].screenSize = game.spriteMgr.getSprite(miscSe.esprite).GetWidth()*scale / 2.0f;
			
			aimAtPlayer1 = false;
			if ((game.coop) && ((id % 2) == 0))
			{
				aimAtPlayer1 = true;
			}

			// Spin rate; processAI scales it by movingAve/4, kept within 0.2..1.2.
			rotRate = 0.1f;
			behUseAimPos = true;
			behWrapPos = false;	
			behMaxSpeed = Enums.EmagnatudeType.EmagnatudeType_VeryHigh;
			behOrbitAimPoint = true;
			behOrbitRadiusX = 800;
			behOrbitRadiusY = 700;
			behOrbitCurrAngle = 0f;
			behOrbitAngularSpeed = 0.0002f;
			if ((id % 2) == 0)
			{
				behOrbitAngularSpeed *= -1;
			}
			pos.X = game.width2;
			pos.Y = -100;	
			behOrbitPoint.X = game.width2;
			behOrbitPoint.Y = game.height2;
			behDrawFirst = true;
			behKillSections = true;
		}

		/// <summary>
		/// Two always-on lightning turrets that pull the targeted player toward them while the beam
		/// connects.
		/// </summary>
		public void createStalker()
		{
			scale = 0.7f;
			elementInst[0].type = Enums.EshipElement.EshipElement_Stalker;
			elementInst[0].inUse = true;
			elementInst[0].scale = 1;
			elementInst[0].damage = 0;
			miscSe = game.shipMgr.element[(int)Enums.EshipElement.EshipElement_Stalker];
			elementInst[0].screenSize = game.spriteMgr.getSprite(miscSe.esprite).GetWidth()*scale / 2.0f;
			
			aimAtPlayer1 = false;
			if ((game.coop) && ((id % 2) == 0))
			{
				aimAtPlayer1 = true;
			}
			behUseAimPos = true;
			behWrapPos = false;	
			behMaxSpeed = Enums.EmagnatudeType.EmagnatudeType_Low;
			behFacePlayer = true;
			behDebrisOnHit = true;
			behDrawFirst = true;
			behPosKnockOnHit = true;
			behKillSections = true;
			behTurnRate = Enums.EmagnatudeType.EmagnatudeType_Low;

			int turretIdx = addElement(Enums.EshipElement.EshipElement_LighteningTurret);
			setTurretType(turretIdx, aimAtPlayer1, Enums.EturretAimType.EturretAimType_TrackPlayer, Enums.EturretProjectileType.EturretProjectileType_LighteningPull, Enums.EturretSalvoType.EturretSalvoType_Constant);
			elementInst[0].turretConnect1 = turretIdx;

			turretIdx = addElement(Enums.EshipElement.EshipElement_LighteningTurret);
			setTurretType(turretIdx, aimAtPlayer1, Enums.EturretAimType.EturretAimType_TrackPlayer, Enums.EturretProjectileType.EturretProjectileType_LighteningPull, Enums.EturretSalvoType.EturretSalvoType_Constant);
			elementInst[0].turretConnect2 = turretIdx;
		}

		/// <summary>
		/// The same layout as the Stalker, but the lightning turrets push the player away and the
		/// ship recoils.
		/// </summary>
		public void createRepulser()
		{
			scale = 0.7f;
			elementInst[0].type = Enums.EshipElement.EshipElement_Repulser;
			elementInst[0].inUse = true;
			elementInst[0].scale = 1;
			elementInst[0].damage = 0;
			miscSe = game.shipMgr.element[(int)Enums.EshipElement.EshipElement_Repulser];
			elementInst[0].screenSize = game.spriteMgr.getSprite(miscSe.esprite).GetWidth()*scale / 2.0f;
			
			aimAtPlayer1 = false;
			if ((game.coop) && ((id % 2) == 0))
			{
				aimAtPlayer1 = true;
			}
			behUseAimPos = true;
			behWrapPos = false;	
			behMaxSpeed = Enums.EmagnatudeType.EmagnatudeType_Low;
			behFacePlayer = true;
			behDebrisOnHit = true;
			behDrawFirst = true;
			behPosKnockOnHit = true;
			behKillSections = true;
			behTurnRate = Enums.EmagnatudeType.EmagnatudeType_VeryLow;

			int turretIdx = addElement(Enums.EshipElement.EshipElement_LighteningTurret);
			setTurretType(turretIdx, aimAtPlayer1, Enums.EturretAimType.EturretAimType_TrackPlayer, Enums.EturretProjectileType.EturretProjectileType_LighteningPush, Enums.EturretSalvoType.EturretSalvoType_Constant); 
			elementInst[0].turretConnect1 = turretIdx;
			elementInst[turretIdx].scale = 1.0f;

			turretIdx = addElement(Enums.EshipElement.EshipElement_LighteningTurret);
			setTurretType(turretIdx, aimAtPlayer1, Enums.EturretAimType.EturretAimType_TrackPlayer, Enums.EturretProjectileType.EturretProjectileType_LighteningPush, Enums.EturretSalvoType.EturretSalvoType_Constant); 
			elementInst[0].turretConnect2 = turretIdx;
			elementInst[turretIdx].scale = 1.0f;
		}

		/// <summary>
		/// One snake segment: head, body or tail, picked by type. The hit size for all three is
		/// taken from the SnakeHead sprite.
		/// </summary>
		public void createSnakeBoss(Enums.EshipType stype)
		{
			scale = 0.8f;
			
			if (stype == Enums.EshipType.EshipType_SnakeHead)
			{
				elementInst[0].type = Enums.EshipElement.EshipElement_SnakeHead;
			}
			else if (stype == Enums.EshipType.EshipType_SnakeBody)
			{
				elementInst[0].type = Enums.EshipElement.EshipElement_SnakeBody;
			}
			else
			{
				elementInst[0].type = Enums.EshipElement.EshipElement_SnakeTail;
			}

			elementInst[0].inUse = true;
			elementInst[0].scale = 1;
			elementInst[0].damage = 0;
			miscSe = game.shipMgr.element[(int)Enums.EshipElement.EshipElement_SnakeHead];
            elementInst[0].screenSize = game.spriteMgr.getSprite(miscSe.esprite).GetWidth()*scale / 2.0f;

			aimAtPlayer1 = false;
			if ((game.coop) && ((id % 2) == 0))
			{
				aimAtPlayer1 = true;
			}

			behWrapPos = false;
			behDebrisOnHit = true;	
			behDrawFirst = true;
			behFlyDownRot = true;	
			behTurnRate = Enums.EmagnatudeType.EmagnatudeType_Low;
			behMaxSpeed = Enums.EmagnatudeType.EmagnatudeType_High;

			// Body segments carry one turret, set up with the last argument true on even slots.
			if (stype == Enums.EshipType.EshipType_SnakeBody)
			{
				int turretIdx = addElement(Enums.EshipElement.EshipElement_LaserTurret);
				elementInst[0].turretConnect1 = turretIdx;
				elementInst[turretIdx].scale = 0.6f;
				game.turretLib.clearUsed();
				game.turretLib.setNewTurret(stype);
				game.turretLib.setupCurrentTurret(this, turretIdx, ((id % 2) == 0));

			}

			// Only the head gets a starting speed and faces the player.
			if (stype == Enums.EshipType.EshipType_SnakeHead)
			{
				vel.X = 3;
				behFacePlayer = true;
			}
		}

		/// <summary>
		/// Flock boss parts: the middle carries no weapon, and each arm segment carries one missile
		/// turret.
		/// </summary>
		public void createFlockBoss(Enums.EshipType stype)
		{
			scale = 0.5f;
			
			if (stype == Enums.EshipType.EshipType_FlockBossMiddle)
			{
				elementInst[0].type = Enums.EshipElement.EshipElement_FlockBossMiddle;
			}
			else
			{
				elementInst[0].type = Enums.EshipElement.EshipElement_FlockBossArmSegment;
			}
			
			elementInst[0].inUse = true;
			elementInst[0].scale = 1;
			elementInst[0].damage = 0;
			if (stype == Enums.EshipType.EshipType_FlockBossMiddle)
			{
				miscSe = game.shipMgr.element[(int)Enums.EshipElement.EshipElement_FlockBossMiddle];
			}
			else
			{
				miscSe = game.shipMgr.element[(int)Enums.EshipElement.EshipElement_FlockBossArmSegment];
			}
            elementInst[0].screenSize = game.spriteMgr.getSprite(miscSe.esprite).GetWidth()*scale / 2.0f;

			aimAtPlayer1 = false;
			if ((game.coop) && ((id % 2) == 0))
			{
				aimAtPlayer1 = true;
			}

			behWrapPos = true;
			behFlock = true;
			behMaxSpeed = Enums.EmagnatudeType.EmagnatudeType_Low;
			behGrowOnSpawn = true;

			if (stype == Enums.EshipType.EshipType_FlockBossArmSegment)
			{
				
				int turretIdx = addElement(Enums.EshipElement.EshipElement_MissileTurret);
				elementInst[turretIdx].scale = 0.6f;
				elementInst[0].turretConnect1 = turretIdx;
				game.turretLib.clearUsed();
				game.turretLib.setNewTurret(stype);
				game.turretLib.setupCurrentTurret(this, turretIdx, ((id % 2) == 0));

			}
		}

		/// <summary>
		/// Asks gameMgr to spawn a snake; this slot itself is not configured.
		/// </summary>
		public void createMiniSnake()
		{
			game.gameMgr.fireSnakeBoss(true, -1, -1, -1);
		}

		/// <summary>
		/// Magnetic blob whose drawn size follows the music in processAI; collisions with it
		/// disable weapons.
		/// </summary>
		public void createFlockBlob()
        {
            scale = 0.5f;
            elementInst[0].type = Enums.EshipElement.EshipElement_FlockBlob;
            elementInst[0].inUse = true;
            elementInst[0].scale = 1;
            elementInst[0].damage = 0;
            miscSe = game.shipMgr.element[(int)Enums.EshipElement.EshipElement_FlockBlob];
            elementInst[0].screenSize = game.spriteMgr.getSprite(miscSe.esprite).GetWidth()*scale / 2.0f;

            aimAtPlayer1 = false;
            if ((game.coop) && ((id % 2) == 0))
            {
                aimAtPlayer1 = true;
            }

            behWrapPos = true;
            behFlyDownRot = false;
            behUseAimPos = false;
            behMagnetic = 0.5f;
            behCollisionEffect = Enums.ECollisionEffect.ECollisionEffect_DisableWeapons;
            rotRate = (((float)game.rand.NextDouble() * 2.0f) - 1.0f) * 0.06f;

            vel.X = 0;
            vel.Y = 0;
        }

        /// <summary>
        /// Each velocity axis gets a random 0..1, plus 3 for the big rock or 0.2 for the others
        /// (0.4 after wave 2 above difficulty 80), and then a random sign. Medium rocks then
        /// triple; small rocks triple, or quadruple after wave 2 above difficulty 60. For example,
        /// a medium rock with a random 0.5 gets 0.7, then 2.1 per axis at frameComp 1.
        /// </summary>
        public void createMagAsteroid(Enums.EshipType stype)
        {
            float a = 3;

			behPosKnockOnHit = false;
			if (stype == Enums.EshipType.EshipType_MagAsteroidB)
			{
				scale = 1.0f;
				behMagnetic = 1.0f;
			}
			else if (stype == Enums.EshipType.EshipType_MagAsteroidM)
			{
				scale = 0.85f;
				behMagnetic = 0.7f;
			}
			else
			{
				scale = 0.7f;
				behMagnetic = 0.5f;
			}
			rotRate = (((float)game.rand.NextDouble() * 2.0f) - 1.0f) * 0.02f;

			vel.X = (float)game.rand.NextDouble() * 1.0f;
			vel.Y = (float)game.rand.NextDouble() * 1.0f;
			if (shipType == Enums.EshipType.EshipType_MagAsteroidB)
			{
				vel.X += a;
				vel.Y += a;
			}
			else
			{
				if ((game.gameMgr.waveNum > 2) && (game.gameMgr.gDifficulty > 80))
				{
					vel.X += 0.4f;
					vel.Y += 0.4f;
				}
				else
				{
					vel.X += 0.2f;
					vel.Y += 0.2f;
				}
			}
            vel.X *= game.frameComp*game.gameScaleVel;
            vel.Y *= game.frameComp*game.gameScaleVel;
			if (game.rand.Next(2) == 0)
			{
				vel.X *= -1;
			}
			if (game.rand.Next(2) == 0)
			{
				vel.Y *= -1;
			}


			if (shipType == Enums.EshipType.EshipType_MagAsteroidM)
            {
                vel *= 3.0f;
                rotRate *= 1.5f;
                elementInst[0].type = Enums.EshipElement.EshipElement_Rock2;
            }
			else if (shipType == Enums.EshipType.EshipType_MagAsteroidS)
            {
				if ((game.gameMgr.waveNum > 2) && (game.gameMgr.gDifficulty > 60))
				{
					vel *= 4.0f;
				}
				else
				{
					vel *= 3.0f;
				}
				
				rotRate *= 2.5f;
                elementInst[0].type = Enums.EshipElement.EshipElement_Rock3;
            }
            else
            {
                if (game.rand.Next(2) == 0)
                {
                    elementInst[0].type = Enums.EshipElement.EshipElement_Rock1;
                }
                else
                {
                    elementInst[0].type = Enums.EshipElement.EshipElement_Rock1b;
                }
            }
            elementInst[0].inUse = true;
            elementInst[0].scale = 1;
            elementInst[0].damage = 0;
			miscSe = game.shipMgr.element[(int)Enums.EshipElement.EshipElement_Rock1];
			elementInst[0].screenSize = game.spriteMgr.getSprite(miscSe.esprite).GetWidth()*scale / 2.0f;
        }

        /// <summary>
        /// Invaders sit still with no velocity; in invaders mode processAI returns at once for
        /// them.
        /// </summary>
        public void createInvader(Enums.EshipType stype)
        {
			scale = 0.5f;
			if (stype == Enums.EshipType.EshipType_InvaderLine)
			{
				elementInst[0].type = Enums.EshipElement.EshipElement_InvaderLine;
			}
			if (stype == Enums.EshipType.EshipType_InvaderCircle)
			{
				elementInst[0].type = Enums.EshipElement.EshipElement_InvaderCircle;
			}
			if (stype == Enums.EshipType.EshipType_InvaderChevron)
			{
				elementInst[0].type = Enums.EshipElement.EshipElement_InvaderChevron;
			}
			if (stype == Enums.EshipType.EshipType_InvaderTwister)
			{
				elementInst[0].type = Enums.EshipElement.EshipElement_InvaderTwister;
			}
            elementInst[0].inUse = true;
            elementInst[0].scale = 1;
            elementInst[0].damage = 0;
			if (stype == Enums.EshipType.EshipType_InvaderLine)
			{
				miscSe = game.shipMgr.element[(int)Enums.EshipElement.EshipElement_InvaderLine];
			}
			if (stype == Enums.EshipType.EshipType_InvaderCircle)
			{
				miscSe = game.shipMgr.element[(int)Enums.EshipElement.EshipElement_InvaderCircle];
			}
			if (stype == Enums.EshipType.EshipType_InvaderChevron)
			{
				miscSe = game.shipMgr.element[(int)Enums.EshipElement.EshipElement_InvaderChevron];
			}
			if (stype == Enums.EshipType.EshipType_InvaderTwister)
			{
				miscSe = game.shipMgr.element[(int)Enums.EshipElement.EshipElement_InvaderTwister];
			}
            elementInst[0].screenSize = game.spriteMgr.getSprite(miscSe.esprite).GetWidth()*scale / 2.0f;

            aimAtPlayer1 = false;
            if ((game.coop) && ((id % 2) == 0))
            {
                aimAtPlayer1 = true;
            }

            behWrapPos = true;
            behFlyDownRot = false;
            behUseAimPos = false;

            vel.X = 0;
            vel.Y = 0;
        }

        /// <summary>
        /// Claims the first free part slot and returns its index; the hit size uses the ship's
        /// scale at the moment of the call. If no slot is free the loop ends at the array length,
        /// so a build must stay within Enums.MaxElementsInst parts.
        /// </summary>
        public int addElement(Enums.EshipElement type)
		{
			int k = 0;
			for (k=0; k < Enums.MaxElementsInst; k++)
			{
				if (elementInst[k].inUse == false) break;
			}
			elementInst[k].inUse = true;
			elementInst[k].type = type;
			elementInst[k].damage = 0;
			elementInst[k].scale = 1;
			elementInst[k].flash = 0;
			elementInst[k].isTurret = false;
			elementInst[k].turretActive = false;
			miscSe = game.shipMgr.element[(int)type];
			elementInst[k].screenSize = game.spriteMgr.getSprite(miscSe.esprite).GetWidth()*scale / 2.0f;

			return(k);
		}

		/// <summary>
		/// Marks a part as a turret and resets all its firing state. Constant salvos start active;
		/// every other salvo type waits for activateTurrets or activateTurret. turretAimAtPlayer2
		/// true aims at ship[1].
		/// </summary>
		public void setTurretType(int idx, bool turretAimAtPlayer2, Enums.EturretAimType turretAimType, Enums.EturretProjectileType turretProjectileType, Enums.EturretSalvoType turretSalvoType)
		{
			SshipElementInst e = elementInst[idx];
			e.isTurret = true;
			if (turretSalvoType == Enums.EturretSalvoType.EturretSalvoType_Constant) 
			{
				e.turretActive = true;
			}
			else
			{
				e.turretActive = false;
			}
			e.turretAimAtPlayer2 = turretAimAtPlayer2;
			e.turretAimTimer = 0.0f;
			e.turretAimAttrib2 = 0.0f;
			e.turretPauseAiming = false;
			e.turretRot = 0.0f;
			e.turretFireTimer = 0.0f;
			e.turretFireTimer2 = 0.0f;
            e.turretAimType = turretAimType;
            e.turretProjectileType = turretProjectileType;
            e.turretSalvoType = turretSalvoType;
            e.turretAimSpinSpeed = 0.1f;
            e.turretAimOccilateAngle = 0.2f;
            e.turretAimAttrib2 = 0.0f;
            e.turretFireNumRadialShots = 5;
            e.turretFireNumSalvoShots = 5;
            e.turretFireSweepRight = true;
            e.turretFireBeamTime = 2.0f;
            e.turretFireLaunchShipType = Enums.EshipType.EshipType_Scout;
            e.turretFireConstantActive = false;
            e.turretFireAttrib2 = 0.0f;
        }

		/// <summary>
		/// Returns the slot to the pool. A snake head also switches off its snake controller, and
		/// both boss links are dropped.
		/// </summary>
		public void freeShip()
		{
			inUse = false;

            if ((shipType == Enums.EshipType.EshipType_SnakeHead) && (snakeBoss != null))
            {
                snakeBoss.active = false;
				game.debugMsg("Freed Snake");
            }
			snakeBoss = null;
			flockBoss = null;
            
		}

		/// <summary>
		/// Handles a fatal hit, crediting the player at shotByIdx. AI ships are normally finished
		/// inside this call, while snake and flock segments and invaders are turned into dead husks
		/// that stay in place.
		/// </summary>
		public void killShip(int shotByIdx, bool sendMsg)
		{
			// A flock segment that the flock boss will not let be damaged ignores the kill.
			if (flockBoss != null)
			{
				if (flockBoss.canDamageSegment(this) == false)
				{
					return;
				}
			}
			if ((flockBoss != null) && (shipType == Enums.EshipType.EshipType_FlockBossArmSegment))
			{
				flockBoss.fireSegment(this);
			}
			// Revenge missiles and debris are produced before the player invincibility check
			// below.
			if (shipType == Enums.EshipType.EshipType_Reaper)
			{
				launchReaperRevenge();
			}
   			if (behDebrisOnHit == true)
			{
				game.effectMgr.debris(pos, vel, 100, true);
			}
			shotById = shotByIdx;
			if (isHuman)
			{
				// An invincible player ignores the kill.
				if (invincibleTimer > 0)
				{
					return;
				}

                // The player starts dying with the timer at 0, which processDyingHumanShip reads
                // on its next frame as the first frame of death.
                isDying = true;
				deathTimer = 0;
				if (game.online)
				{
					game.onlineMgr.sendPlayerDeathTimer();
				}
			}
			else
			{
				// Every AI kill that gets this far, including the segment cases below, reports to
				// the multiplier manager first.
				game.multiplierMgr.shipKilled(pos, shipType, false);
				// A snake body segment becomes a SnakeBodyDead husk: its turret is unlinked and
				// freed, and the function returns without freeing the slot.
				if (shipType == Enums.EshipType.EshipType_SnakeBody)
				{
					game.doScreenShake(0.5f);
					snakeBoss.numSegmentsDestroyed += 1;
					shipType = Enums.EshipType.EshipType_SnakeBodyDead;              
					elementInst[0].type = Enums.EshipElement.EshipElement_SnakeBodyDead;
					elementInst[0].damage = 0;
					int idx = elementInst[0].turretConnect1;
					disconnectElement(idx);
					elementInst[idx].inUse = false;
					game.effectMgr.ring(pos);
					game.effectMgr.debris(pos, vel, 5, false);
					game.audioMgr.playExplosion(pos); 

					if (game.online)
					{
						if (sendMsg)
						{
							game.onlineMgr.sendShipKill(id, shotById);
						}
					}
					return;
				}
				else if (shipType == Enums.EshipType.EshipType_FlockBossArmSegment)
				{
					// A flock arm segment becomes the same husk type, drawn early and at 0.8 size.
					game.doScreenShake(0.5f);
					shipType = Enums.EshipType.EshipType_SnakeBodyDead;              
					elementInst[0].type = Enums.EshipElement.EshipElement_SnakeBodyDead;
					elementInst[0].damage = 0;
					elementInst[0].scale = 0.8f;
					behDrawFirst = true;
					int idx = elementInst[0].turretConnect1;
					disconnectElement(idx);
					elementInst[idx].inUse = false;
					game.effectMgr.ring(pos);
					game.effectMgr.debris(pos, vel, 5, false);
					game.audioMgr.playExplosion(pos); 

					if (game.online)
					{
						if (sendMsg)
						{
							game.onlineMgr.sendShipKill(id, shotById);
						}
					}
					return;
				}
				else if (shipType == Enums.EshipType.EshipType_SnakeBodyDead)
				{
					// A husk is only removed for real once its boss is dead; until then the kill
					// is ignored.
					if (flockBoss != null)
					{
						if (!(flockBoss.isDead))
						{
							return;
						}
					}

                    if ((snakeBoss != null) && (!(snakeBoss.isDead)))                    
						return;
				}
				else if ((shipType == Enums.EshipType.EshipType_InvaderLine) ||
						 (shipType == Enums.EshipType.EshipType_InvaderCircle) ||
						 (shipType == Enums.EshipType.EshipType_InvaderChevron) ||
						 (shipType == Enums.EshipType.EshipType_InvaderTwister))
				{
					// Invaders turn into InvaderDead in place and are not freed here.
					shipType = Enums.EshipType.EshipType_InvaderDead;              
					elementInst[0].type = Enums.EshipElement.EshipElement_InvaderDead;
					elementInst[0].damage = 0;
					return;
				}
				else if (shipType == Enums.EshipType.EshipType_FlockBossMiddle)
				{
					// The flock middle only adds a small shake before the normal death below.
					game.doScreenShake(0.2f);
				}
				else if (isMiniBoss)
				{
					// Bosses drop five multiplier pickups (ten for SuperBoss) spaced 20 px apart,
					// starting at pos.X and going right, and trigger the boss achievements.
					game.doMotionBlur(pos, 0.2f);
					game.doScreenShake(1.5f);
					Vector2 p = pos;
					p.X -= 20;
					int m = 5;
					if (shipType == Enums.EshipType.EshipType_SuperBoss)
					{
						m *= 2;
					}
					for (int i = 0; i < m; i ++)
					{
						p.X += 20;
						game.multiplierMgr.shipKilled(p, shipType, true);
					}

					game.audioMgr.playBigExplosion(pos);
					if (miniBossFired == false)
					{
						game.achievementMgr.setFastBossKill();
					}
					if (game.coop == false)
					{
						game.achievementMgr.checkKill8Bosses();
					}

				}
				// From here the ship spins out with rotRate in -0.25..0.25, part slot 1 is
				// dropped, and processDyingAIShip runs at once, ending in freeShip.
				isDying = true;
				behFacePlayer = false;
				behUseAimPos = false;
				behFlyDownRot = false;
				rotRate = (float)(game.rand.NextDouble() - 0.5);
				rotRate *= 0.5f;
				// Slot 1 is the first part added after the body in each builder, so it disappears
				// as the ship starts dying.
				elementInst[1].inUse = false;
				if (isHuman == false)
				{
					processDyingAIShip(sendMsg);
				}
			}
		}

		public void processDyingHumanShip()
		{
			elementInst[0].inUse = true;

			// First frame of death: the death super bomb goes off, the multiplier drops and
			// streaks are cleared. A drawPos of -100 keeps the parts out of hit tests.
			if (deathTimer == 0)
			{
				triggerDeathSuperBomb();
				game.multiplierMgr.decMultiplier(this.id);
				game.multiplierMgr.playerDied(this.id);
				// If no lives remain, one more decLives call is made here.
				if (game.gameMgr.getCurrNumLives(id) == 0)
				{
					game.gameMgr.decLives(id);
				}

				game.achievementMgr.clearKillStreak();
				game.achievementMgr.clearDontFireFor1Min();
				for (int i = 0; i < Enums.MaxElementsInst; i++)
				{
					elementInst[i].drawPos.X = -100;
					elementInst[i].drawPos.Y = -100;
				}
			}
			// The timer runs only while the song plays, the game is not over and lives remain.
			// Otherwise it is pinned at 1, so the 2-second respawn below never happens.
			if ((game.music.songFinished() == false) && (game.gameMgr.isGameOver() == false) && (game.gameMgr.getCurrNumLives(id) > 0))
			{
				deathTimer += game.frameTimeX;
			}
			else
			{
				deathTimer = 1;
			}
			// After 2 seconds the player respawns at the screen centre (near the bottom in
			// invaders mode), standing still, with 4 seconds of invincibility, and one life is
			// taken.
			if (deathTimer > 2)
			{
				isDying = false;
				if (game.invadersMode)
				{
					pos.X = game.width/2.0f;
					pos.Y = game.height- (game.safeY + 50);
				}
				else
				{
					pos.X = game.width/2.0f;
					pos.Y = game.height/2.0f;
				}

				vel.X = 0;
				vel.Y = 0;
				invincibleTimer = 4;
				game.gameMgr.decLives(id);
				return;
			}
			// In head-to-head the dead ship rides along with the other player.
			if (game.head2head)
			{
				pos = game.shipMgr.ship[1-id].getPos();
				vel = game.shipMgr.ship[1-id].getVel();
			}
		}

		/// <summary>
		/// Plays the death effects, awards score to shotById, splits asteroids and frees the slot.
		/// </summary>
		public void processDyingAIShip(bool sendMsg)
		{
			elementInst[0].inUse = true;

			vel.X *= 0.99f;
			vel.Y *= 0.99f;
			
            float randA = (float)game.rand.NextDouble() - 0.5f;
			randA *= 0.05f;
			game.effectMgr.thrustExplo(pos, rot + randA);
			// Large ships get a flash and the medium explosion sound; everything else gets the
			// normal one.
			if ((shipType == Enums.EshipType.EshipType_BullDog)||
				(shipType == Enums.EshipType.EshipType_MineShip)||
				(shipType == Enums.EshipType.EshipType_Reaper)||
				(shipType == Enums.EshipType.EshipType_Repulser)||
				(shipType == Enums.EshipType.EshipType_Stalker)||
				(shipType == Enums.EshipType.EshipType_MiniBoss)||
				(shipType == Enums.EshipType.EshipType_SuperBoss))
			{
				game.effectMgr.flash(pos);
				game.audioMgr.playMedExplosion(pos);
			}
			else
			{
				game.audioMgr.playExplosion(pos); 
			}
			game.gameMgr.incScore(shotById, shipType, this);
			if (game.achievementMgr.isIdxValid(shotById))
			{
				game.achievementMgr.check100KillStreak();
			}
			// Big rocks split into two medium ones, and medium rocks into two small ones (three
			// after wave 2 above difficulty 60). Fragments start at this rock's position,
			// truncated to whole pixels, and keep its patId.
			if (shipType == Enums.EshipType.EshipType_AsteroidB)
			{
				game.vibeMgr[0].doKillRumble(0.5f);
				game.vibeMgr[1].doKillRumble(0.5f);
				game.multiplierMgr.addAsteroidPickUp(pos);
				game.shipMgr.createShip(Enums.EshipType.EshipType_AsteroidM, false, (int)pos.X, (int)pos.Y, patId, 0, false);
				game.shipMgr.createShip(Enums.EshipType.EshipType_AsteroidM, false, (int)pos.X, (int)pos.Y, patId, 0, false);
			}
			if (shipType == Enums.EshipType.EshipType_AsteroidM)
            {
                game.vibeMgr[0].doKillRumble(0.2f);
                game.vibeMgr[1].doKillRumble(0.2f);
                game.shipMgr.createShip(Enums.EshipType.EshipType_AsteroidS, false, (int)pos.X, (int)pos.Y, patId, 0, false);
                game.shipMgr.createShip(Enums.EshipType.EshipType_AsteroidS, false, (int)pos.X, (int)pos.Y, patId, 0, false);
				if ((game.gameMgr.waveNum > 2) && (game.gameMgr.gDifficulty > 60))
				{
					game.shipMgr.createShip(Enums.EshipType.EshipType_AsteroidS, false, (int)pos.X, (int)pos.Y, patId, 0, false);
				}				
            }
			if (shipType == Enums.EshipType.EshipType_MagAsteroidB)
			{
				game.vibeMgr[0].doKillRumble(0.5f);
				game.vibeMgr[1].doKillRumble(0.5f);
				game.multiplierMgr.addAsteroidPickUp(pos);
				game.shipMgr.createShip(Enums.EshipType.EshipType_MagAsteroidM, false, (int)pos.X, (int)pos.Y, patId, 0, false);
				game.shipMgr.createShip(Enums.EshipType.EshipType_MagAsteroidM, false, (int)pos.X, (int)pos.Y, patId, 0, false);
			}
			if (shipType == Enums.EshipType.EshipType_MagAsteroidM)
            {
                game.vibeMgr[0].doKillRumble(0.2f);
                game.vibeMgr[1].doKillRumble(0.2f);
                game.shipMgr.createShip(Enums.EshipType.EshipType_MagAsteroidS, false, (int)pos.X, (int)pos.Y, patId, 0, false);
                game.shipMgr.createShip(Enums.EshipType.EshipType_MagAsteroidS, false, (int)pos.X, (int)pos.Y, patId, 0, false);
				if ((game.gameMgr.waveNum > 2) && (game.gameMgr.gDifficulty > 60))
				{
					game.shipMgr.createShip(Enums.EshipType.EshipType_MagAsteroidS, false, (int)pos.X, (int)pos.Y, patId, 0, false);
				}				
            }

			// 50 burst particles, 16 for missiles and discs (the integer result of 50/3), and none
			// in invaders mode.
			int numThrustExplo = 50;
			if ((shipType == Enums.EshipType.EshipType_Missile)||
				(shipType == Enums.EshipType.EshipType_WingmanMissile)||
				(shipType == Enums.EshipType.EshipType_Disc))
			{
				numThrustExplo /= 3;
			}
			if (game.invadersMode)
			{
				numThrustExplo = 0;
			}
			for (int i = 0; i < numThrustExplo; i++)
			{
				game.effectMgr.thrustExplo(pos, (float)game.rand.NextDouble() * (float)Math.PI * 2.0f);
			}
			game.effectMgr.ring(pos);

			// Debris size follows the part's hit size, scaled by ship class.
			if (isMiniBoss)
			{
				game.vibeMgr[0].doKillRumble(1.5f);
				game.vibeMgr[1].doKillRumble(1.5f);
				game.effectMgr.debris(pos, vel, elementInst[0].screenSize*1.8f, false);
				game.effectMgr.debris(pos, vel, elementInst[0].screenSize*1.8f, false);
			}
			else if ((shipType == Enums.EshipType.EshipType_Repulser)||
					 (shipType == Enums.EshipType.EshipType_Stalker)||
					 (shipType == Enums.EshipType.EshipType_MineShip))
			{
				game.vibeMgr[0].doKillRumble(0.1f);
				game.vibeMgr[1].doKillRumble(0.1f);
				game.effectMgr.debris(pos, vel, elementInst[0].screenSize*1.8f, false);
				game.effectMgr.debris(pos, vel, elementInst[0].screenSize*1.8f, false);
			}
			else if ((shipType == Enums.EshipType.EshipType_BullDog)||
					 (shipType == Enums.EshipType.EshipType_Reaper))
			{
				game.vibeMgr[0].doKillRumble(0.1f);
				game.vibeMgr[1].doKillRumble(0.1f);
				game.effectMgr.debris(pos, vel, elementInst[0].screenSize*2.8f, false);
				game.effectMgr.debris(pos, vel, elementInst[0].screenSize*2.8f, false);
			}
			else if ((shipType == Enums.EshipType.EshipType_ArmedScout)||
					 (shipType == Enums.EshipType.EshipType_Scout)||
					 (shipType == Enums.EshipType.EshipType_Fighter)
					 )
			{
				game.vibeMgr[0].doKillRumble(0.1f);
				game.vibeMgr[1].doKillRumble(0.1f);
				game.effectMgr.debris(pos, vel, elementInst[0].screenSize*3.5f, false);
				game.effectMgr.debris(pos, vel, elementInst[0].screenSize*3.0f, true);
			}
			else if (game.invadersMode)
			{
				game.effectMgr.debris(pos, vel, elementInst[0].screenSize, true);
				game.effectMgr.debris(pos, vel, elementInst[0].screenSize*2.5f, false);
			}
			else
			{
				game.effectMgr.debris(pos, vel, elementInst[0].screenSize, false);
			}
			// The slot is freed only after the fragments are created; the kill message follows if
			// sendMsg is set.
			freeShip();
			if (game.online)
			{
				if (sendMsg)
				{
					game.onlineMgr.sendShipKill(id, shotById);
				}
			}
		}
		/// <summary>
		/// Tests one shot at missilePos against this ship and applies the hit, returning true on a
		/// hit. Hit effects always run, but damage is only applied on the side that owns both the
		/// target and the shooter.
		/// </summary>
		public bool checkCollisions(Vector2 missilePos, float damage, int firedFromId, Enums.ECollisionEffect collisionEffect, int shipId)
		{
			bool doDamage = true;
			// Online, doDamage is cleared when either this ship or firedFromId is the remote slot:
			// slot 1 on the host, slot 0 on a client.
			if (game.online)
			{
				if ((game.onlineMgr.isHost()) && (id == 1))
				{
					doDamage = false;
				}
				if ((game.onlineMgr.isHost() == false) && (id == 0))
				{
					doDamage = false;
				}
				if ((game.onlineMgr.isHost()) && (firedFromId == 1))
				{
					doDamage = false;
				}
				if ((game.onlineMgr.isHost() == false) && (firedFromId == 0))
				{
					doDamage = false;
				}
			}
			// Dying ships cannot be hit, and bosses cannot be hit while both players are dying.
			if (isDying) return(false);
			if ((isMiniBoss)&&(game.areBothPlayersDying())) return(false);

			// Flock husks are never hit.
			if ((flockBoss != null)&&(shipType == Enums.EshipType.EshipType_SnakeBodyDead))
			{
				return(false);
			}

			// A coarse square test comes first. Its half-size is the body screenSize plus 30, less
			// 23 for a gold player, plus 80 under the reflect shield and plus 60 for bosses; with
			// screenSize 20 the box spans 50 px either side of pos.
			float radiusGrace = elementInst[0].screenSize; 
			radiusGrace += 30;
			if ((id<2) && (game.goldShip[id]))
			{
				radiusGrace -= 23;
			}

			bool doShieldState = false;

			// The reflect shield is looked up by this slot's id; it blocks damage while widening
			// the box.
			if (game.powerupMgr[0].isReflectActive(id))
			{
				radiusGrace += 80;
				doShieldState = true;
                doDamage = false;
			}


			if (isMiniBoss)
			{
				radiusGrace += 60;
			}
			if (pos.X - radiusGrace > missilePos.X) return(false);
			if (pos.X + radiusGrace < missilePos.X) return(false);
			if (pos.Y - radiusGrace > missilePos.Y) return(false);
			if (pos.Y + radiusGrace < missilePos.Y) return(false);

			// Parts are tested from the last slot down to the body, so attached parts take a shot
			// before the body, and the first part hit ends the search.
			for (int i = Enums.MaxElementsInst-1; i >= 0 ; i--)
			{
				if (elementInst[i].inUse)
				{
					// Ordinary ships accept hits on any live part. Bosses and sectioned ships
					// accept hits only on parts with no links left, so a boss wing is shielded
					// until both its turrets are gone, and the body until both wings are.
					if (((isMiniBoss == false) && (behKillSections == false)) || ((elementInst[i].turretConnect1 == -1) && (elementInst[i].turretConnect2 == -1) && (elementInst[i].wingConnect1 == -1) && (elementInst[i].wingConnect2 == -1)))
					{
						miscDp = elementInst[i].drawPos;
						radiusGrace = elementInst[i].screenSize; 
						if (doShieldState) radiusGrace += 80;
						if (	(miscDp.X - radiusGrace < missilePos.X) && 
								(miscDp.X + radiusGrace > missilePos.X) &&
								(miscDp.Y - radiusGrace < missilePos.Y) &&
								(miscDp.Y + radiusGrace > missilePos.Y))
						{
							// Each hit on a Pulsar widens its orbit by 5 px on both axes.
							if (shipType == Enums.EshipType.EshipType_Pulsar)
							{
								behOrbitRadiusX += 5; 
								behOrbitRadiusY += 5;
							}
							if (behPosKnockOnHit)
							{
								vel.X *= 0.97f;
								vel.Y *= 0.97f;

								pos.X += 2.0f * ((float)game.rand.NextDouble() - 0.5f);
								pos.Y += 2.0f * ((float)game.rand.NextDouble() - 0.5f);
							}
								
							if (behDebrisOnHit)
							{
								if (game.rand.Next(20) == 1)
								{
									game.effectMgr.debris(pos, vel, 20, false);
								}
							}
							if (behMagnetic > 0.0f)
							{
								vel.X *= 0.99f;
								vel.Y *= 0.99f;
							}


							// On bosses and sectioned ships, a hit on any part other than the body
							// damages just that part, and bosses also score on every hit.
							if (((isMiniBoss)||(behKillSections)) && (i > 0))
							{
								if (doDamage == true)
								{
									if ((elementInst[i].inUse == true)&&(isMiniBoss))
									{
										game.gameMgr.incScore(firedFromId, shipType, this);
									}
									damageElement(i, damage * getShipStrength(), true);
								}
							}
							else
							{
								if (doDamage == true)
								{
									if (shipType == Enums.EshipType.EshipType_SnakeBody)
									{
										game.gameMgr.incScore(firedFromId, shipType, this);
									}
									if (shipType == Enums.EshipType.EshipType_FlockBossArmSegment)
									{
										if (flockBoss.canDamageSegment(this))
										{
											game.gameMgr.incScore(firedFromId, shipType, this);
										}
									}
									// Otherwise the whole ship takes the damage through
									// damageShip. In both paths the damage is scaled by
									// getShipStrength, the multiplier for this type.
									damageShip(missilePos, damage * getShipStrength(), firedFromId, shipId, collisionEffect, true);
								}
							}


							if(isMiniBoss)
							{
								if (game.rand.Next(50) == 1)
								{
									game.effectMgr.debris(elementInst[i].drawPos, vel, radiusGrace, false);
								}
								for (int x = 0; x < 2; x++)
								{
									game.effectMgr.thrustExplo(missilePos, (float)game.rand.NextDouble() * 6.2f);
								}
							}
							else
							{
								game.effectMgr.thrustExplo(missilePos, (float)game.rand.NextDouble() * 6.2f);
							}
							// Only one part is hit per shot.
							return(true);
						}
					}
				}
			}
            return(false);
		}

		/// <summary>
		/// Clears AI shots and fires a ring of SuperBomb2 missiles from this ship, one every 0.03
		/// rad, about 210 in all.
		/// </summary>
		public void doSuperBomb() 
		{
			if (isDying) return;

			game.missileMgr.removeAIBlobs();
			float a;
			for (a = 0; a < 6.283185307179586; a += 0.03f) 
			{
				game.missileMgr.fireMissile(Enums.EMissleType.EMissleType_SuperBomb2, pos, a, id, 1f);
			}
			for (int i = 0; i < 100; i++) 
			{
				game.effectMgr.thrustExplo(pos, (float)game.rand.NextDouble() * 6.2f);
			}

			game.vibeMgr[id].doKillRumble(1.5f);
            // ESRB mode skips the big explosion sound.
            if (game.gameMode != Enums.EgameMode.EgameMode_ESRB)
            {
                game.audioMgr.playBigExplosion(pos);
            }
			game.effectMgr.ring(pos);
			game.effectMgr.flash(pos);
			game.doMotionBlur(pos, 0.2f);
			game.doScreenShake(1.5f);
		}

		/// <summary>
		/// Spends one bomb; processHuman checks that one remains. In coop that is not head-to-head
		/// both players become invincible for 4 seconds, otherwise only this one.
		/// </summary>
		public void triggerSuperBomb(bool sendNetMsg)
		{
			game.gameMgr.setCurrNumSuperBombs(id, (game.gameMgr.getCurrNumSuperBombs(id) - 1));
			doSuperBomb();
			game.achievementMgr.clearDontFireFor1Min();
			game.multiplierMgr.clearDareDevilTimer(id);
			if ((game.coop) && (game.head2head == false))
			{
				game.shipMgr.ship[0].invincibleTimer = 4;
				game.shipMgr.ship[1].invincibleTimer = 4;
			}
			else
			{
				invincibleTimer = 4;
			}
			if (game.online)
			{
				if (sendNetMsg)
				{
					game.onlineMgr.sendSuperBomb();
				}
			}
		}

		/// <summary>
		/// Removes all AI shots and missile ships, then fires a ring of missiles every 0.04 rad
		/// (about 158), each with its speed scaled by a random 0.3..2.3.
		/// </summary>
		public void doDeathSuperBomb(Vector2 bombpos) 
		{
			game.missileMgr.removeAIBlobs();
			game.shipMgr.removeMissiles();
			// Ends up holding the index of the last missile fired; it is reused in the blur choice
			// below.
			int newMissileIdx = 0;
			float a;

			for (a = 0; a < 6.283185307179586; a += 0.04f) 
			{
				newMissileIdx = game.missileMgr.getFreeMissileIdx();
				game.missileMgr.fireMissileOnline(newMissileIdx, Enums.EMissleType.EMissleType_SuperBomb2, bombpos, a, id);
				game.missileMgr.getMissile(newMissileIdx).vel.X *= (0.3f + (float)game.rand.NextDouble() * 2);
				game.missileMgr.getMissile(newMissileIdx).vel.Y *= (0.3f + (float)game.rand.NextDouble() * 2);
			}

			Vector2 v;
			v = new Vector2();
			for (int i = 0; i < 100; i++) 
			{
				v.X = (float)game.rand.NextDouble() - 0.5f;
				v.Y = (float)game.rand.NextDouble() - 0.5f;
				game.effectMgr.thrustDebris(bombpos, v);

			}

			game.vibeMgr[0].doKillRumble(1.5f);
			game.vibeMgr[1].doKillRumble(1.5f);

            if (game.gameMode != Enums.EgameMode.EgameMode_ESRB)
            {
                game.audioMgr.playBigExplosion(bombpos);
            }
			game.effectMgr.ring(bombpos);
			game.effectMgr.flash(bombpos);

			bool doMotionBlur = true;

            // Online, newMissileIdx is compared with 1 on the host or 0 on a client. On a match,
            // the longer blur with the weaker shake is used.
            if (game.online)
            {
                if ((game.onlineMgr.isHost()) && (newMissileIdx == 1))
                {
                    doMotionBlur = false;
                }
                if ((game.onlineMgr.isHost() == false) && (newMissileIdx == 0))
                {
                    doMotionBlur = false;
                }
            }

			if (doMotionBlur)
			{
				game.doMotionBlur(bombpos, 0.2f);
				game.doScreenShake(1.5f);
			}
			else
			{
				game.doMotionBlur(bombpos, 0.5f);
				game.doScreenShake(0.5f);
			}
		}

		/// <summary>
		/// Online, only the machine controlling the dying player (the host for slot 0, a client for
		/// slot 1) fires the bomb and sends it; offline it always fires.
		/// </summary>
		public void triggerDeathSuperBomb()
		{
            if (game.online)
            {
				if ((id == 0) && (game.onlineMgr.isHost()))
				{
					game.onlineMgr.sendDeathSuperBomb(pos);
					doDeathSuperBomb(pos);
				}
				if ((id == 1) && (game.onlineMgr.isHost() == false))
				{
					game.onlineMgr.sendDeathSuperBomb(pos);
					doDeathSuperBomb(pos);
				}
            }
			else
			{
				doDeathSuperBomb(pos);
			}
		}

		/// <summary>
		/// The missile count is movingAve*4, truncated and made even: at 1.3 that is 5, so 4. Odd
		/// indexes fan out to one side and even ones to the other, each 0.1 rad wider per index,
		/// and missile i starts i+5 times its base speed.
		/// </summary>
		public void launchReaperRevenge()
		{
			int numShips = (int)(game.gameMgr.getMovingAve() * 4);
			if ((numShips % 2) != 0)
			{
				numShips--;
			}

			for (int i = 0; i < numShips; i++)
			{
				float ang;
				if ((i%2) != 0)
				{
					ang = 0.5497787f+i*0.1f;
				}
				else
				{
					ang = -0.5497787f -i*0.1f;
				}
				int idx = game.shipMgr.createShip(Enums.EshipType.EshipType_Missile, false, (int)pos.X, (int)pos.Y, -1, this.rot+ang, game.rand.Next(2) == 0);
				// Stops at the first failed spawn, when createShip returns a negative index.
				if (idx < 0) return;
				game.shipMgr.ship[idx].vel.X *= (i+5);
				game.shipMgr.ship[idx].vel.Y *= (i+5);
			}
		}

		/// <summary>
		/// Adds damage to one part. At 100 the part is destroyed, unlinked from its parent and
		/// freed, and a SuperBoss part also drops a multiplier pickup.
		/// </summary>
		public void damageElement(int idx, float damageInc, bool sendMsg)
		{
			// The hit size is read first so the debris below can still be sized.
			float a = elementInst[idx].screenSize;
			// A part that is already destroyed is left alone.
			if (elementInst[idx].inUse == false)
			{
				game.debugMsg("~~~~~~~ damageElement: early out - element already dead");
				return;
			}

			elementInst[idx].damage += damageInc;
			elementInst[idx].flash = 0.5f;
			if (elementInst[idx].damage < 100)
			{
				if (game.online)
				{
					if (sendMsg)
					{
						game.onlineMgr.sendElementDamage(id, idx, damageInc);
					}
				}
			}
			else
			{
				if (game.online)
				{					
					if (sendMsg)
					{
						game.onlineMgr.sendElementDisconnect(id, idx);
					}
				}
				for (int i = 0; i < 50; i++)
				{
					game.effectMgr.thrustExplo(elementInst[idx].drawPos, (float)game.rand.NextDouble() * (float)Math.PI * 2.0f);
				}
				
				game.vibeMgr[0].doKillRumble(0.5f);
				game.vibeMgr[1].doKillRumble(0.5f);
				game.audioMgr.playExplosion(pos); 

				game.effectMgr.debris(elementInst[idx].drawPos, vel, a*1.5f, false);
				game.effectMgr.debris(elementInst[idx].drawPos, vel, a*1.5f, false);
				game.effectMgr.flash(elementInst[idx].drawPos);
				if (isMiniBoss)
				{
					game.doMotionBlur(pos, 1.0f);
					game.doScreenShake(1.0f);
				}
				disconnectElement(idx);
				elementInst[idx].inUse = false;

				if (shipType == Enums.EshipType.EshipType_SuperBoss)
				{
					game.multiplierMgr.shipKilled(elementInst[idx].drawPos, shipType, false);
				}

			}
		}

		/// <summary>
		/// Adds damage to the body and, once it reaches 100, applies collisionEffect. shipId is the
		/// other ship involved (-1 when there is none); DisableWeapons and Bounce index
		/// ship[shipId], so they need a real id.
		/// </summary>
		public void damageShip(Vector2 missilePos, float damageInc, int shotByIdx, int shipId, Enums.ECollisionEffect collisionEffect, bool sendMsg)
		{
            bool shieldActive = game.powerupMgr[0].isReflectActive(id);
            if (isHuman == true)
            {
                if (shieldActive == true)
                {
                    if (shipId == -1)
                    {
                        //don't kill yourself
                        return;
                    }
                }
            }

            // A hit from a WingmanMissile counts toward the missile-kill stat when the shooter is
            // a valid player.
            if ((shipId != -1) && (game.shipMgr.ship[shipId].shipType == Enums.EshipType.EshipType_WingmanMissile))
            {
				if (game.achievementMgr.isIdxValid(shotByIdx))
				{
					game.statsMgr.setMissileKills(game.statsMgr.getMissileKills()+1);
				}
            }

				elementInst[0].damage += damageInc;
				if (elementInst[0].damage < 100)
				{
						if (game.online)
						{
							if (sendMsg)
							{
								game.onlineMgr.sendShipDamage(id, damageInc);
							}
						}
				}
				else
				{
					// Kill ends this ship. DisableWeapons silences this ship for 0.25*movingAve
					// seconds and kills the other ship. Bounce pushes this ship away and kills the
					// other. None does nothing. Body damage is not reset, so each later hit of
					// this kind applies the effect again.
					if (collisionEffect == Enums.ECollisionEffect.ECollisionEffect_Kill)
					{
						killShip(shotByIdx, true);
					}
					else if (collisionEffect == Enums.ECollisionEffect.ECollisionEffect_DisableWeapons)
					{
						this.disableWeaponsTimer = 0.25f * game.gameMgr.getMovingAve();
						game.audioMgr.playWeaponDisabled(pos); 
						game.onlineMgr.sendDisabledWeapons(this.disableWeaponsTimer);
						if ((game.coop == false)&&(game.shipMgr.ship[shipId].shipType == Enums.EshipType.EshipType_Mine))
						{
							game.achievementMgr.incMinesHit();
						}
					
						game.shipMgr.ship[shipId].killShip(-1, true);
					}
					else if (collisionEffect == Enums.ECollisionEffect.ECollisionEffect_Bounce)
					{
						this.bounceShip(missilePos);
						game.shipMgr.ship[shipId].killShip(-1, true);
					}
					else if (collisionEffect == Enums.ECollisionEffect.ECollisionEffect_None)
					{
					}
					// The sound plays only when damage is strictly over 100.
					if (elementInst[0].damage > 100)
					{
						game.audioMgr.playExplosion(pos); 
					}
				}
		}

		/// <summary>
		/// Player update: turrets and timers, the bomb, firing from the right stick, music-gated
		/// shots, then movement from the left stick or keys and clamping to the screen.
		/// </summary>
		private void processHuman()
		{
			bool doFire = false;
            int numPowPickups = game.multiplierMgr.getNumPowPickups(id);
            bool playerBeatHaz = game.multiplierMgr.isPlayerBeatHazard(id);
            bool hasUltraBeam = game.powerupMgr[0].isUltraBeam(id);
			// On a client the local player is slot 1 but reads input 0, so the input index is
			// swapped.
			int inputIdx = id;
			if ((game.online) && (game.onlineMgr.isHost() == false))
			{
				inputIdx = 1 - id;
			}

			processTurrets();

			if (this.isDying) return; //because of above call

			// While invincible, flash cycles every 0.1 s. In the last second a warning sound plays
			// every 0.1 s unless the reflect shield is on.
			if (invincibleTimer > 0)
			{
				invincibleTimer -= game.frameTimeX;
				flash -= game.frameTimeX;
				if (invincibleTimer > 1)
				{
					warning[id] = 0.1f;
				}
				else
				{
					warning[id] -= game.frameTimeX;
					if (warning[id] < 0)
					{
						warning[id] = 0.1f;
						if (game.powerupMgr[0].isReflectActive(id) == false)
						{
							game.audioMgr.playPowerupShieldWarning(pos);
						}
					}
				}
				if (flash < 0)
				{
					flash = 0.1f;
				}
			}
			if (disableWeaponsTimer > 0)
			{
				disableWeaponsTimer -= game.frameTimeX;
			}

			// The bomb needs the button, working weapons and at least one bomb left.
			if ((game.inputMgr.input[inputIdx].isSuperBombPressed()) && (disableWeaponsTimer <= 0) && (game.gameMgr.getCurrNumSuperBombs(id) > 0))
			{
				triggerSuperBomb(true);
			}

			if ((game.inputMgr.input[inputIdx].getThumbRightX() != 0) || (game.inputMgr.input[inputIdx].getThumbRightY() != 0))
			{
				doFire = true;
				game.achievementMgr.clearDontFireFor1Min();
				game.multiplierMgr.clearDareDevilTimer(id);
				// missileCycle cycles 0..5 and steadyShotCycle cycles 0..4 while the right stick is
				// held. The extra shots on missileCycle == 1 and steadyShotCycle == 0 therefore fire
				// once every 6 and every 5 frames; turretAlternate takes the main and the spread
				// turrets in turn.
				missileCycle++;
				missileCycle %= 6;
				turretAlternate = 1 - turretAlternate;


				// The target angle from the stick is atan2 minus pi/2, to match rot's convention.
				// The ship turns half the shortest difference each frame, so after three frames an
				// eighth of the turn remains.
				float angDir = 0.0f;
				float angX = game.inputMgr.input[inputIdx].getThumbRightX();
				float angY = -(game.inputMgr.input[inputIdx].getThumbRightY());
				angDir = (float)(Math.Atan2(angY, angX));
				angDir -= ((float)Math.PI/2);
				float angDiff = angDir - rot;
				while (angDiff > Math.PI) angDiff -= (float)(Math.PI*2.0);
				while (angDiff < -Math.PI) angDiff += (float)(Math.PI*2.0);
				rot += angDiff * 0.5f;

				steadyShotCycle++;
				steadyShotCycle %= 5;
			}
			// Invaders mode fixes the player's heading and stops any spin.
			if (game.invadersMode)
			{
				rot = (float)Math.PI;
				rotRate = 0;
			}

			if (disableWeaponsTimer > 0)
			{
				doFire = false;
			}

			// The ultra beam acts as full power: beat-hazard on and six pickups.
			if (hasUltraBeam)
			{
				playerBeatHaz = true;
				numPowPickups = 6;
			}

			float offAng = 0.2f;
			float offAng2 = 0.2f;

			if (game.invadersMode)
			{
				offAng = 0.01f;
				offAng2 = 0.05f;
			}

			// numBulletsTotal counts the shots the music allows whether or not doFire is set. With
			// at least one pickup, missiles fire on loud low frequencies, or else once every six
			// held frames.
			if (numPowPickups >= 1)
			{
				if (game.music.getFreqPower(0) > Enums.freqThresholdHigh)
				{
					game.gameMgr.numBulletsTotal++;
					if (doFire)
					{
						firePlayerMissile(id);
					}
				}
				else if (missileCycle == 1)
				{
					game.gameMgr.numBulletsTotal++;
					game.gameMgr.addMovingAveBullet();
					if (doFire)
					{
						firePlayerMissile(id);
					}
				}
			}

			// The beat-hazard beam fires whenever shot power passes the threshold.
			if ((playerBeatHaz)&&(game.music.getShotPower() > Enums.freqThreshold))
			{
				if (doFire)
				{
					if (hasUltraBeam == false) 
					{
						game.audioMgr.playShipFireMain(pos);
					}
					game.missileMgr.fireMissile(Enums.EMissleType.EMissleType_Beam, getPos(), getRot(), id, 1f);
				}
                hazCycle++;
                if ((hazCycle % 3) == 0)
                {
					game.gameMgr.numBulletsTotal++;
                }
			}

			// The main turret fires on alternate frames above the threshold, or every frame with
			// the ultra beam.
			if (((turretAlternate == 1)&&(game.music.getShotPower() > Enums.freqThreshold)) || (hasUltraBeam))
			{
				game.gameMgr.numBulletsTotal++;
				if (doFire)
				{
					firePlayerTurret(rot, 0.0f, id);
					if (hasUltraBeam)
					{
						game.audioMgr.playPowerupFireUltrBeamLoop(pos);
					}
				}
			}
			// Pickups 2 and 3 add shots at +offAng and -offAng on the other alternate frames above
			// the high threshold.
			if (((turretAlternate == 0)&&(game.music.getShotPower() > Enums.freqThresholdHigh)) || (hasUltraBeam))
			{
				if (numPowPickups >= 2)
				{
					game.gameMgr.numBulletsTotal++;
					if (doFire)
					{
						firePlayerTurret(rot, offAng, id);
					}
				}
				
				game.gameMgr.numBulletsTotal++;
				if (numPowPickups >= 3)
				{
					if (doFire)
					{
						firePlayerTurret(rot, -offAng, id);
					}
				}
			}
			// Pickups 4 and 5 add the second pair above the second high threshold; this is skipped
			// when the game runs slowly or with the ultra beam.
			if ((turretAlternate == 1)&&(game.music.getShotPower() > Enums.freqThresholdHigh2)&&(!game.isRunningSlowly) && (hasUltraBeam == false))
			{
				game.gameMgr.numBulletsTotal++;
				if (numPowPickups >= 4)
				{
					if (doFire)
					{
						firePlayerTurret(rot, offAng2, id);
					}
				}
				
				game.gameMgr.numBulletsTotal++;
				if (numPowPickups >= 5)
				{
					if (doFire)
					{
						firePlayerTurret(rot, -offAng2, id);
					}
				}

			}

			// A steady shot every fifth held frame, regardless of the music.
			if ((steadyShotCycle == 0)&&(hasUltraBeam == false))
			{
				game.gameMgr.numBulletsTotal++;
				game.gameMgr.addMovingAveBullet();
				if (doFire)
				{
					firePlayerTurret(rot, 0.0f, id);
				}
			}

			// Key-style movement: each held direction adds 1.2 a frame, and vertical keys are
			// ignored in invaders mode. With no key held, speed drops to a fifth at once.
			if (game.inputMgr.input[inputIdx].isUsingMouse())
			{
				float mx=0;
				float my=0;
				if (game.inputMgr.input[inputIdx].isLeftDown())
				{
					mx = -1;
				}
				else if (game.inputMgr.input[inputIdx].isRightDown())
				{
					mx = 1;
				}
				if (!game.invadersMode)
				{
					if (game.inputMgr.input[inputIdx].isUpDown())
					{
						my = -1;
					}
					else if (game.inputMgr.input[inputIdx].isDownDown())
					{
						my = 1;
					}
				}
				vel.X += mx * 1.2f;
				vel.Y += my * 1.2f;
				if ((mx == 0)&&(my == 0))
				{
					vel.X *= 0.2f;
					vel.Y *= 0.2f;
				}
			}
			else
			{
				// Drift: the stick accelerates the ship with 5% damping each frame, plus 0.8% more
				// when the stick is centred. Without the cap, full stick would settle at
				// 0.95*1.2/0.05 = 22.8, so the 4.8 cap below decides the top speed.
				if (game.shipDrift[inputIdx])
				{
					vel.X += game.inputMgr.input[inputIdx].getThumbLeftX() * game.frameComp * 1.2f * game.gameScaleVel;
					vel.Y -= game.inputMgr.input[inputIdx].getThumbLeftY() * game.frameComp * 1.2f * game.gameScaleVel;
					vel.X *= 0.95f;
					vel.Y *= 0.95f;
					if (game.inputMgr.input[inputIdx].getThumbLeftX() == 0 &&
						game.inputMgr.input[inputIdx].getThumbLeftY() == 0)
					{
						vel.X *= 0.992f; 
						vel.Y *= 0.992f;
					}
				}
				else
				{
					// Without drift the stick sets speed directly, up to 5 per axis, and the cap
					// then trims it to 4.8.
					vel.X = game.inputMgr.input[inputIdx].getThumbLeftX() * 5;
					vel.Y = -game.inputMgr.input[inputIdx].getThumbLeftY() * 5;
				}
			}
            // Speed is capped at 4.8 times gameScaleVel, keeping the direction.
            if (vel.Length() > (4.8f * game.gameScaleVel))
			{
				vel.Normalize();
				vel.X *= (4.8f * game.gameScaleVel);
				vel.Y *= (4.8f * game.gameScaleVel);
			}
			
			rotRate *= 0.85f;
			rot += rotRate;

			pos.X += vel.X;
			pos.Y += vel.Y;
			// The player is kept at least 51 px inside every edge.
			if (pos.X >= game.width - 50)
			{
				pos.X = game.width - 51;
			}
			if (pos.X <= 50)
			{
				pos.X = 51;
			}
			if (pos.Y >= game.height - 50)
			{
				pos.Y = game.height - 51;
			}
			if (pos.Y <= 50)
			{
				pos.Y = 51;
			}
		}

		/// <summary>
		/// AI update in a fixed order: per-type steps, orbit and wobble, aim pull and speed limit,
		/// fly-along-rot, magnetic pull, movement and wrapping, turning, then firing and turrets.
		/// </summary>
		private void processAI()
		{
			// In invaders mode, invader ships skip all of it, including firing and turret updates.
			if ((game.invadersMode) && 
				((shipType == Enums.EshipType.EshipType_InvaderLine) ||
				 (shipType == Enums.EshipType.EshipType_InvaderCircle) ||
				 (shipType == Enums.EshipType.EshipType_InvaderChevron) ||
				 (shipType == Enums.EshipType.EshipType_InvaderDead) ||
				 (shipType == Enums.EshipType.EshipType_InvaderTwister)))
                {
					return;                
                }

			if (shipType == Enums.EshipType.EshipType_FlockBlob)
			{
				// FlockBlob size follows music power at bin id%256, squared, times 1.5 and kept
				// within 0.1..3; a power of 1 gives 1.5.
				startScale = Math.Max(0.1f, game.music.getFreqPower(id % 256)*game.music.getFreqPower(id % 256)*1.5f);
				startScale = Math.Min(3.0f, startScale);
			}
			if ((shipType == Enums.EshipType.EshipType_FlockBlob)||(shipType == Enums.EshipType.EshipType_Mine))
			{
				// Only offline or on the host, a non-magnetic blob or mine that leaves the screen
				// is killed and credited to the player it targets.
				if (((game.online == false) || (game.onlineMgr.isHost())))
				{
					if (behMagnetic == 0.0f)
					{
						if ((pos.X > game.width)||(pos.X < 0)||(pos.Y > game.height)||(pos.Y < 0))
						{
							int k;
							if (aimAtPlayer1)
							{
								k = 1;
							}
							else
							{
								k = 0;
							}
							killShip(k, true);
							return;
						}
					}
				}
			}
			if ((shipType == Enums.EshipType.EshipType_SnakeHead)&&(snakeBoss != null))
			{
				snakeBoss.process();
			}
			if (shipType == Enums.EshipType.EshipType_Pulsar)
			{
				// The Pulsar orbit closes in by 0.15*movingAve px per frame on both axes.
				behOrbitRadiusX -= game.gameMgr.getMovingAve() * 0.15f;
				behOrbitRadiusY -= game.gameMgr.getMovingAve() * 0.15f;
			}
			if ((shipType == Enums.EshipType.EshipType_MineShip)&&(behOrbitRadiusX > 600))
			{
				behOrbitRadiusX -= 0.5f;
				behOrbitRadiusY -= 0.5f;
			}
			if (shipType == Enums.EshipType.EshipType_WingmanMissile)
			{
				// patId picks which powerupMgr steers the wingman missile.
				game.powerupMgr[patId].processWingmanMissile(this);
			}
			if ((behEngineThrust) && (game.rand.NextDouble() > 0.75))
			{
				game.effectMgr.thrustExplo(pos, rot + (float)Math.PI);
			}
			if (behAimAtPlayer)
			{
				if (aimAtPlayer1)
				{
					behAimPos.X = game.shipMgr.ship[1].getPos().X;
					behAimPos.Y = game.shipMgr.ship[1].getPos().Y;
				}
				else
				{
					behAimPos.X = game.shipMgr.ship[0].getPos().X;
					behAimPos.Y = game.shipMgr.ship[0].getPos().Y;
				}
			}
			if (behOrbitAimPoint)
			{
				// The orbit point is the sin and cos of the angle times the radii, so angle 0 lies
				// straight below the centre. The angle advances by its speed times movingAve/5,
				// kept within 0.1..1.
				behAimPos.X = ((float)Math.Sin((double)behOrbitCurrAngle) * behOrbitRadiusX);
				behAimPos.Y = ((float)Math.Cos((double)behOrbitCurrAngle) * behOrbitRadiusY);
				behOrbitCurrAngle += behOrbitAngularSpeed * Math.Max(0.1f, Math.Min(1.0f, game.gameMgr.getUnclampedMovingAve(0.01f, 5.8f)/5.0f));
				if (behOrbitTrackPlayer)
				{
					if (aimAtPlayer1)
					{
						behAimPos.X += game.shipMgr.ship[1].getPos().X;
						behAimPos.Y += game.shipMgr.ship[1].getPos().Y;
					}
					else
					{
						behAimPos.X += game.shipMgr.ship[0].getPos().X;
						behAimPos.Y += game.shipMgr.ship[0].getPos().Y;
					}
				}
				else 
				{
					behAimPos.X += behOrbitPoint.X;
					behAimPos.Y += behOrbitPoint.Y;
				}
				// pos is placed on the orbit directly, and vel becomes a unit vector turned by the
				// negative orbit angle; for MineShip that vector drives the facing step.
				vel.X = 1;
				vel.Y = 0;
				vel = Vector2.Transform(vel, Matrix.CreateRotationZ(- behOrbitCurrAngle));
				pos.X = behAimPos.X;
				pos.Y = behAimPos.Y;
			}
			// The wobble offset is in the ship's own frame, turned by rot, and moves pos directly
			// rather than through vel.
			if ((behOccilateAmpX != 0)||(behOccilateAmpY != 0))
			{
				behOccilateCurrAngle += behOccilateSpeed;
				vec.X = ((float)Math.Sin((double)behOccilateCurrAngle) * behOccilateAmpX)*0.1f;
				vec.Y = ((float)Math.Cos((double)behOccilateCurrAngle) * behOccilateAmpY)*0.1f;
				vec = Vector2.Transform(vec, Matrix.CreateRotationZ(rot)); 
				pos.X += vec.X;
				pos.Y += vec.Y;
			}
			// Ships that face nothing spin freely, and rot is kept within 0..2*pi.
			if ((!behFacePlayer)&&(!behFaceAimPos))
			{
				if (shipType == Enums.EshipType.EshipType_Pulsar)
				{
					rot += (rotRate * Math.Max(0.2f, Math.Min(1.2f, game.gameMgr.getUnclampedMovingAve(0.01f, 5.8f)/4.0f)));
				}
				else
				{
					rot += rotRate;
				}
				if (rot > Math.PI * 2)
				{
					rot -= (float)(Math.PI * 2);
				}
				if (rot < 0)
				{
					rot += (float)((Math.PI * 2));
				}
			}
			// Aims at a player first, then at the nearest lower-slot live ship of the same type;
			// the scan stops before slot 0.
			if (behFollowTheLeader)
			{
				if ((game.coop)&&(aimAtPlayer1))
				{
					behAimPos = game.shipMgr.ship[1].getPos();
				}
				else
				{
					behAimPos = game.shipMgr.ship[0].getPos();
				}
				for (int x = id-1; x > 0 ; x--)
				{
					if (game.shipMgr.ship[x].inUse && game.shipMgr.ship[x].shipType == shipType)
					{
						behAimPos.X = game.shipMgr.ship[x].getPos().X;
						behAimPos.Y = game.shipMgr.ship[x].getPos().Y;
						break;
					}
				}
			}
			if (behUseAimPos)
			{
				// Pull strength per frame on the gap to behAimPos: 0.005 in orbit, 0.0008 for
				// BullDog and 0.00032 otherwise. A BullDog 200 px away gains 0.16 px per frame of
				// speed at frameComp 1.
				float aimPull = 0.0f;
                if (behOrbitAimPoint)
                {
                    aimPull = 0.005f;
                }
                else
                {
					if (shipType == Enums.EshipType.EshipType_BullDog)
					{
						aimPull = 0.0008f * game.frameComp;
					}
					else
					{
						aimPull = 0.00032f * game.frameComp;
					}
                    
                }
				// In invaders mode the position closes 5% of the gap each frame directly, with no
				// velocity.
				if (game.invadersMode)
				{
					vec.X = behAimPos.X - pos.X; 
					vec.Y = behAimPos.Y - pos.Y;
					pos.X += vec.X * 0.05f;
					pos.Y += vec.Y * 0.05f;
					vel.X = 0;
					vel.Y = 0;
				}
				else
				{
					vec.X = behAimPos.X - pos.X; 
					vec.Y = behAimPos.Y - pos.Y;                
					vec.X *= aimPull;
					vec.Y *= aimPull;
					vel.X += vec.X;
					vel.Y += vec.Y;
				}

				float newMaxVel = 0.0f;
				switch(behMaxSpeed)
				{
					case  Enums.EmagnatudeType.EmagnatudeType_VeryLow: 
					{
						newMaxVel = 0.5f * game.frameComp * game.gameScaleVel;
						break;
					}
					case  Enums.EmagnatudeType.EmagnatudeType_Low: 
					{
						newMaxVel = 1.2f * game.frameComp * game.gameScaleVel;
						break;
					}
					case  Enums.EmagnatudeType.EmagnatudeType_Medium: 
					{
						newMaxVel = 3.0f * game.frameComp * game.gameScaleVel;
						break;
					}
					case  Enums.EmagnatudeType.EmagnatudeType_High: 
					{
						newMaxVel = 4.0f * game.frameComp * game.gameScaleVel;
						break;
					}
					case  Enums.EmagnatudeType.EmagnatudeType_VeryHigh: 
					{
						newMaxVel = 8.0f * game.frameComp * game.gameScaleVel;
						break;
					}
				}
				// Above 1.2 times the limit the speed halves; between the limit and 1.2 times it,
				// speed falls 8% a frame.
				if (vel.Length() > (newMaxVel*1.2f))
				{
					vel.X *= 0.5f;
					vel.Y *= 0.5f;
				}
				else if (vel.Length() > newMaxVel)
				{
					vel.X *= 0.92f;
					vel.Y *= 0.92f;
				}
			}
			// Velocity is turned to point along rot with its length kept, then grows 5% a frame
			// while under the limit.
			if (behFlyDownRot)
			{
				vel.Y = vel.Length();
				vel.X = 0;
				vel = Vector2.Transform(vel, Matrix.CreateRotationZ(rot));

				float maxVel = 0.0f;
				switch(behMaxSpeed)
				{
					case  Enums.EmagnatudeType.EmagnatudeType_VeryLow: 
					{
						maxVel = 0.5f * game.frameComp * game.gameScaleVel;
						break;
					}
					case  Enums.EmagnatudeType.EmagnatudeType_Low: 
					{
						maxVel = 1.2f * game.frameComp * game.gameScaleVel;
						break;
					}
					case  Enums.EmagnatudeType.EmagnatudeType_Medium: 
					{
						maxVel = 3.0f * game.frameComp * game.gameScaleVel;
						break;
					}
					case  Enums.EmagnatudeType.EmagnatudeType_High: 
					{
						maxVel = 4.0f * game.frameComp * game.gameScaleVel;
						break;
					}
					case  Enums.EmagnatudeType.EmagnatudeType_VeryHigh: 
					{
						maxVel = 8.0f * game.frameComp * game.gameScaleVel;
						break;
					}
				}
				// Missiles vary by slot: (id%20 - 10)*0.1 shifts the limit by -1.0 to +0.9, so a
				// volley spreads out.
				if (shipType == Enums.EshipType.EshipType_Missile)
				{
					float nns = id % 20;
					maxVel += (nns - 10) * 0.1f; 
				}
				// Nothing in this step slows a ship that is above the limit.
				if (vel.Length() < maxVel)
				{
					vel.X *= 1.05f;
					vel.Y *= 1.05f;
				}
			}
			if (behFaceDownVel)
			{
				// The heading is the negated angle from Game1.Angle on vel.
				rot = -Game1.Angle(vel);
			}
			if (behMagnetic != 0.0f)
			{
				// Magnetic pull: w = 1/(d*d), capped at 1, times a gap of length d gives a pull
				// that falls off as 1/d. At 100 px with behMagnetic 0.5 that is 100*10*0.0001 =
				// 0.1, before the movingAve factor.
				if (aimAtPlayer1)
				{
					vec.X = game.shipMgr.ship[1].getPos().X - pos.X; 
					vec.Y = game.shipMgr.ship[1].getPos().Y - pos.Y;
				}
				else
				{
					vec.X = game.shipMgr.ship[0].getPos().X - pos.X; 
					vec.Y = game.shipMgr.ship[0].getPos().Y - pos.Y;
				}
				float w = vec.Length();
				w = 1.0f/(w*w); 
				if (w > 1.0f)
				{
					w = 1.0f;
				}
				vel.X += vec.X * (behMagnetic * 20.0f) * w * game.gameMgr.getUnclampedMovingAve(0.01f, 1.1f);
				vel.Y += vec.Y * (behMagnetic * 20.0f) * w * game.gameMgr.getUnclampedMovingAve(0.01f, 1.1f);
				// Speed above movingAve (kept within 0.2..5) is trimmed by 2% a frame.
				if (vel.Length() > Math.Max(0.2f, Math.Min(5.0f, game.gameMgr.getUnclampedMovingAve(0.01f, 5.8f))))
				{
					vel.X *= 0.98f;
					vel.Y *= 0.98f;
				}
			}
			// These types move at vel times movingAve/4, kept within 0.2..1.1, so at movingAve 2
			// they travel at half speed; all other types move at full vel.
			if (shipType == Enums.EshipType.EshipType_AsteroidB ||
				shipType == Enums.EshipType.EshipType_AsteroidM ||
				shipType == Enums.EshipType.EshipType_AsteroidS || 
				shipType == Enums.EshipType.EshipType_Mine ||
				shipType == Enums.EshipType.EshipType_ArmedScout ||
				shipType == Enums.EshipType.EshipType_BullDog ||
				shipType == Enums.EshipType.EshipType_Fighter ||
				shipType == Enums.EshipType.EshipType_Scout ||
				shipType == Enums.EshipType.EshipType_Disc ||
				shipType == Enums.EshipType.EshipType_Missile ||
				((shipType == Enums.EshipType.EshipType_SnakeHead)&&(snakeBoss != null)&&(snakeBoss.isTiny)))
			{
				pos.X += vel.X * Math.Max(0.2f, Math.Min(1.1f, game.gameMgr.getUnclampedMovingAve(0.01f, 5.8f)/4.0f));
				pos.Y += vel.Y * Math.Max(0.2f, Math.Min(1.1f, game.gameMgr.getUnclampedMovingAve(0.01f, 5.8f)/4.0f));
			}
			else
			{
				pos.X += vel.X;
				pos.Y += vel.Y;
			}
			// A ship more than 100 px past an edge reappears 1 px inside the opposite margin.
			if (behWrapPos)
			{
				if (pos.X > game.width + 100)
				{
					pos.X = -100 + 1;
				}
				if (pos.X < -100)
				{
					pos.X = (game.width + 100) - 1;
				}
				if (pos.Y > game.height + 100)
				{
					pos.Y = -100 + 1;
				}
				if (pos.Y < -100)
				{
					pos.Y = (game.height + 100) - 1;
				}
			}
			// In coop, aimAtPlayer1 selects ship[1], otherwise ship[0]; a following flyer faces
			// its leader instead.
			if (behFacePlayer)
			{
				if ((game.coop)&&(aimAtPlayer1))
				{
					vec.X = game.shipMgr.ship[1].pos.X - pos.X;
					vec.Y = game.shipMgr.ship[1].pos.Y - pos.Y;
				}
				else
				{
					vec.X = game.shipMgr.ship[0].pos.X - pos.X;
					vec.Y = game.shipMgr.ship[0].pos.Y - pos.Y;
				}

				if (behFollowTheLeader && behFlyDownRot)
				{
					vec.X = behAimPos.X - pos.X;
					vec.Y = behAimPos.Y - pos.Y;
				}

                // The target angle is atan2 minus pi/2, and the difference is taken the short way
                // round. Bosses turn 0.5% of it per frame (SuperBoss 0.2%); others use the
                // behTurnRate table.
                float q = (float)Math.Atan2(vec.Y, vec.X);
				q -= ((float)Math.PI/2.0f);

				float w = q - rot;
				while (w > Math.PI) w -= (float)(Math.PI*2.0);
				while (w < -Math.PI) w += (float)(Math.PI*2.0);
				float turnRate = 0.0f;
                if (isMiniBoss)
                {
                    if (shipType == Enums.EshipType.EshipType_SuperBoss)
                    {
                        rot += w * 0.002f;
                    }
                    else
                    {
                        rot += w * 0.005f;
                    }
                }
                else
                {
                    switch (behTurnRate)
                    {
                        case Enums.EmagnatudeType.EmagnatudeType_VeryLow:
                        {
                            turnRate = 0.005f;
                            break;
                        }
                        case Enums.EmagnatudeType.EmagnatudeType_Low:
                        {
                            turnRate = 0.02f;
                            break;
                        }
                        case Enums.EmagnatudeType.EmagnatudeType_Medium:
                        {
                            turnRate = 0.05f;
                            break;
                        }
                        case Enums.EmagnatudeType.EmagnatudeType_High:
                        {
                            turnRate = 0.1f;
                            break;
                        }
                        case Enums.EmagnatudeType.EmagnatudeType_VeryHigh:
                        {
                            turnRate = 0.2f;
                            break;
                        }
                    }
                    // Missiles and discs fly straight while age is below 1.5.
                    if (age < 1.5f)
                    {
                        if ((shipType == Enums.EshipType.EshipType_Missile)||(shipType == Enums.EshipType.EshipType_Disc))
                        {
                            turnRate = 0.0f;
                        }
                    }
                    rot += w * turnRate;
                }

			}
			// Turns toward behAimPos using the same table; rot is first brought into 0..2*pi.
			if (behFaceAimPos)
			{
				vec.X = behAimPos.X - pos.X;
				vec.Y = behAimPos.Y - pos.Y;
				if (behFollowTheLeader && behFlyDownRot)
				{
					vec.X = behAimPos.X - pos.X;
					vec.Y = behAimPos.Y - pos.Y;
				}

				float l = (float)Math.Atan2(vec.Y, vec.X);
				l -= ((float)Math.PI/2.0f);
				while (rot > (float)Math.PI*2)
				{
					rot -= (float)(Math.PI*2);
				}
				while (rot < 0.0f)
				{
					rot += (float)Math.PI*2;
				}
				float diff = l- rot;
				while (diff > Math.PI) diff -= (float)(Math.PI*2.0);
				while (diff < -Math.PI) diff += (float)(Math.PI*2.0);

				float diffMod = 0.0f;
                switch (behTurnRate)
                {
                    case Enums.EmagnatudeType.EmagnatudeType_VeryLow:
                    {
                        diffMod = 0.005f;
                        break;
                    }
                    case Enums.EmagnatudeType.EmagnatudeType_Low:
                    {
                        diffMod = 0.02f;
                        break;
                    }
                    case Enums.EmagnatudeType.EmagnatudeType_Medium:
                    {
                        diffMod = 0.05f;
                        break;
                    }
                    case Enums.EmagnatudeType.EmagnatudeType_High:
                    {
                        diffMod = 0.1f;
                        break;
                    }
                    case Enums.EmagnatudeType.EmagnatudeType_VeryHigh:
                    {
                        diffMod = 0.2f;
                        break;
                    }
                }

				if (age < 1.5f)
				{
					if ((shipType == Enums.EshipType.EshipType_Missile)||(shipType == Enums.EshipType.EshipType_Disc))
					{
						diffMod = 0.0f;
					}
				}
				// A wingman missile holds its launch heading while age is below 0.1.
				if ((age < 0.1f)&&(shipType == Enums.EshipType.EshipType_WingmanMissile))
				{
					diffMod = 0.0f;
				}
				rot += diff * diffMod;
			}
			if (behAngOccilateAmp > 0)
			{
				behAngOccilateCurrAngle += behAngOccilateSpeed;
				rot += ((float)Math.Sin((double)behAngOccilateCurrAngle) * behAngOccilateAmp);
			}

			// In invaders mode everything except mines and projectile ships points at angle 0.
			if ((game.invadersMode) && 
				(shipType != Enums.EshipType.EshipType_Mine)      && 
				(shipType != Enums.EshipType.EshipType_Missile) &&
				(shipType != Enums.EshipType.EshipType_WingmanMissile) &&
				(shipType != Enums.EshipType.EshipType_Disc))
			{
				rot = 0.0f;
			}


			// Firing decisions come before turret updates, so a turret started here is aimed and
			// may fire in the same frame.
			processFiring();
			processTurrets();
		}

		/// <summary>
		/// Draws part idx at EposIn turned by Erot and stores its drawPos, then recurses into its
		/// wings and turrets with offsets turned by the same angle.
		/// </summary>
		private void drawElement(int idx, Vector2 EposIn, float Erot)
		{
			Enums.EshipElement t = elementInst[idx].type;
			SshipElement se = game.shipMgr.element[(int)t];

			Vector2 offsetAmount = new Vector2();
			Vector2 t2 = new Vector2();
			t2.X = EposIn.X;
			t2.Y = EposIn.Y;

			// Tint: AI fighters by type, wingman missiles red, magnetic rocks pink, invincible
			// players blinking red and cyan with rings, coop players by slot. Dying and hit-flash
			// colours override all of these.
			Color col = Color.White;
			if (isHuman==false)
			{
				if (shipType == Enums.EshipType.EshipType_Scout)
				{
					col.B = 220;
				}
				if (shipType == Enums.EshipType.EshipType_ArmedScout)
				{
					col.B = 220;
					col.G = 220;
				}
				if (shipType == Enums.EshipType.EshipType_Fighter)
				{
					col.R = 220;
					col.G = 220;
				}
			}
			if (shipType == Enums.EshipType.EshipType_WingmanMissile)
			{
				col.R = 255;
				col.G = 0;
				col.B = 0;
			}
			if ((shipType == Enums.EshipType.EshipType_MagAsteroidS)||(shipType == Enums.EshipType.EshipType_MagAsteroidM)||(shipType == Enums.EshipType.EshipType_MagAsteroidB))
			{
                col.R = 255;
                col.G = 204;
                col.B = 204;
			}
			if ((isHuman==true)&&(invincibleTimer > 0))
			{
				if (flash > 0.05f)
				{
					col.G = 0;
					col.B = 0;
				}
				else 
				{
					col.R = 0;
					col.G = 255;
					col.B = 255;
					if (idx == 0)
					{
						Color colCircle = Color.White;
						colCircle.A = 127;
						game.spriteDraw(null, pos, colCircle, (float)game.rand.NextDouble() * 6.2f, 0.8f, false, Enums.Esprite.Esprite_ring);
						game.spriteDraw(null, pos, colCircle, (float)game.rand.NextDouble() * 6.2f, 0.81f, false, Enums.Esprite.Esprite_ring);
						game.spriteDraw(null, pos, colCircle, (float)game.rand.NextDouble() * 6.2f, 0.82f, false, Enums.Esprite.Esprite_ring);
					}
				}
			}
			if (disableWeaponsTimer > 0)
			{
				Color colCircle = Color.Red;
				colCircle.A = 127;
				game.spriteDraw(null, pos, colCircle, (float)game.rand.NextDouble() * 6.2f, 0.8f, false, Enums.Esprite.Esprite_ring);
			}
			// In coop with goldShip[0] set, only slot 0's hull is tinted; otherwise each slot gets
			// its own tint.
			if (game.coop && isHuman)
			{
				if (game.goldShip[0])
				{
					if (id == 0)
					{
						col.B = 10;
						col.G = 10;
					}
				}
				else
				{
					if (id == 0)
					{
						col.B = 150;
						col.G = 150;
					}
					else
					{
						col.R = 150;
						col.G = 150;
					}
				}
			}
			if (isDying)
			{
				col = game.shipMgr.hitFlashCol;
			}

			// The hit flash counts down here in draw, so it only fades while the part is being
			// drawn.
			if (elementInst[idx].flash > 0)
			{
				elementInst[idx].flash -= game.frameTimeX;
				col = game.shipMgr.hitFlashCol;
			}
			// Turrets ignore the passed angle and use their own aim, plus pi as for the hull.
			if (elementInst[idx].isTurret)
			{
				Erot = elementInst[idx].turretRot + (float)Math.PI;
			}


			// The part's own offset, scaled by startScale so a growing ship keeps its shape.
			offsetAmount.X = se.fixOffest.X*startScale;
			offsetAmount.Y = se.fixOffest.Y*startScale;
			offsetAmount = Vector2.Transform(offsetAmount, Matrix.CreateRotationZ(Erot));
			t2.X += offsetAmount.X;
			t2.Y += offsetAmount.Y;

			// Invader parts only record their position here; nothing is drawn for them in this
			// method.
			if ((shipType == Enums.EshipType.EshipType_InvaderLine) ||
				(shipType == Enums.EshipType.EshipType_InvaderCircle) ||
				(shipType == Enums.EshipType.EshipType_InvaderChevron) ||
				(shipType == Enums.EshipType.EshipType_InvaderTwister) ||
				(shipType == Enums.EshipType.EshipType_InvaderDead))
			{
				elementInst[idx].drawPos = t2;
				return;
			}

			// A freed part is neither drawn nor repositioned, and its links are not followed.
			if (elementInst[idx].inUse)
			{
					// FlockBlob draws additively in three layers plus a line sprite, then restores
					// alpha blending.
					if (shipType == Enums.EshipType.EshipType_FlockBlob)
					{
						game.addative();
						col = game.shipMgr.getShipColour(this);
						col.A = (byte)(0.6f*255.0f);
						game.spriteDraw(null, t2, col, Erot, startScale*elementInst[idx].scale, false, se.esprite);
						game.spriteDraw(null, t2, col, Erot, 0.50f*startScale*elementInst[idx].scale, false, se.esprite);
						game.spriteDraw(null, t2, game.colWhite, Erot, 0.20f*startScale*elementInst[idx].scale, false, se.esprite);
						game.spriteDraw(null, t2, col, 0.0f, startScale*elementInst[idx].scale * 2.5f, false, Enums.Esprite.Esprite_Line);
						game.alphaBlend();
					}
					else
					{
						game.spriteDraw(null, t2, col, Erot, startScale*elementInst[idx].scale, false, se.esprite);
					}
			}
			else
			{
				return;
			}

			// This drawPos is the position that checkCollisions and fireTurret use.
			elementInst[idx].drawPos = t2;
			//wings and turrets inherit screen pos
			if (elementInst[idx].wingConnect1 != -1)
			{
				offsetAmount.X = se.wingOffset1.X*startScale;
				offsetAmount.Y = se.wingOffset1.Y*startScale;
				offsetAmount = Vector2.Transform(offsetAmount, Matrix.CreateRotationZ(Erot));
				offsetAmount.X += t2.X;	
				offsetAmount.Y += t2.Y;	
				drawElement(elementInst[idx].wingConnect1, offsetAmount, Erot+se.wing1Ang);
			}
			if (elementInst[idx].wingConnect2 != -1)
			{
				offsetAmount.X = se.wingOffset2.X*startScale;
				offsetAmount.Y = se.wingOffset2.Y*startScale;
				offsetAmount = Vector2.Transform(offsetAmount, Matrix.CreateRotationZ(Erot));
				offsetAmount.X += t2.X;	
				offsetAmount.Y += t2.Y;	
				drawElement(elementInst[idx].wingConnect2, offsetAmount, Erot + se.wing2Ang);
			}
			if (elementInst[idx].turretConnect1 != -1)
			{
				offsetAmount.X = se.weaponOffset1.X*startScale;
				offsetAmount.Y = se.weaponOffset1.Y*startScale;
				offsetAmount = Vector2.Transform(offsetAmount, Matrix.CreateRotationZ(Erot));	
				offsetAmount.X += t2.X;	
				offsetAmount.Y += t2.Y;	
				// Turrets are turned by the ship's rotation plus pi. When turretConnect1 is set,
				// this reassignment also changes the angle used to place turretConnect2 below.
				Erot = getRot() + (float)Math.PI;
				drawElement(elementInst[idx].turretConnect1, offsetAmount, Erot);
			}
			if (elementInst[idx].turretConnect2 != -1)
			{
				offsetAmount.X = se.weaponOffset2.X*startScale;
				offsetAmount.Y = se.weaponOffset2.Y*startScale;
				offsetAmount = Vector2.Transform(offsetAmount, Matrix.CreateRotationZ(Erot));
				offsetAmount.X += t2.X;	
				offsetAmount.Y += t2.Y;	
				Erot = getRot() + (float)Math.PI;
				drawElement(elementInst[idx].turretConnect2, offsetAmount, Erot);	
			}

		}

		/// <summary>
		/// Draws one lightning beam of 255 glow sprites from the turret along its aim, and records
		/// whether the beam connects; processTurret applies the pull or push only when
		/// turretFireConstantActive is set here.
		/// </summary>
		private void drawLightening(int idx)
		{
			Vector2 shootPos;
			shootPos = new Vector2();
			Vector2 testPos;
			testPos = new Vector2();
			Vector2 zigStepPos;
			zigStepPos = new Vector2();
			Vector2 drawPos;
			drawPos = new Vector2();
			Color col = new Color();
			bool stopShootLightening = false;
			float fade;

			SshipElementInst e = elementInst[idx];

			e.turretFireConstantActive = false;

			shootPos.X = e.drawPos.X;
			shootPos.Y = e.drawPos.Y;

			// Cleared just above, so no force is applied on a frame when a player is dying.
			if  (game.isEitherPlayersDying())
			{
				return;
			}
			if (e.turretAimAtPlayer2)
			{
				testPos.X = game.shipMgr.ship[1].getPos().X;
				testPos.Y = game.shipMgr.ship[1].getPos().Y;
			}
			else
			{
				testPos.X = game.shipMgr.ship[0].getPos().X;
				testPos.Y = game.shipMgr.ship[0].getPos().Y;
			}

			// Beam length is the distance to the targeted player, up to 450. Past that it folds
			// back and the beam is marked broken: 500 gives 400, and anything past 900 goes
			// negative and is reset to 100 below.
			float aliveDis = (shootPos - testPos).Length();

            float normAliveDis;
			float deadDis;
			deadDis = 450;
			normAliveDis = aliveDis;
			if (normAliveDis > deadDis)
			{
				normAliveDis = deadDis - (normAliveDis - deadDis);
				stopShootLightening = true;
			}
			// A turret outside the visible play area does not connect.
			if (e.drawPos.X < 0)
			{
				stopShootLightening = true;
			}
			if (e.drawPos.X > game.width)
			{
				stopShootLightening = true;
			}

			if (e.drawPos.Y < game.gameWideScreenY)
			{
				stopShootLightening = true;
			}
			if (e.drawPos.Y > game.height-game.gameWideScreenY)
			{
				stopShootLightening = true;
			}

			// A beam connects only on loud shots. Each connecting beam adds to
			// shipMgr.numLighteningTurretContacts, which processTurret uses to share the force.
			if (game.music.getShotPower() > Enums.freqThresholdHigh2)
			{
				if (stopShootLightening == false)
				{
					e.turretFireConstantActive = true;
					game.shipMgr.numLighteningTurretContacts++;
				}
			}
			else
			{
				stopShootLightening = true;
			}

			if (normAliveDis < 0)
			{
				normAliveDis = 100;
			}
			// testPos becomes one 255th of the beam along turretRot, and zigStepPos is the unit
			// perpendicular used for the jagged offset.
			testPos.X = 0;
			testPos.Y = 1.0f*normAliveDis;
			testPos = Vector2.Transform(testPos, Matrix.CreateRotationZ(e.turretRot));
			zigStepPos.X = 0;
			zigStepPos.Y = 1;
			zigStepPos = Vector2.Transform(zigStepPos, Matrix.CreateRotationZ(e.turretRot + (float)(Math.PI/2)));
			int pieces = 255;
			testPos.X /= pieces;
			testPos.Y /= pieces;
			// Pull beams are blue-green and push beams red-white; green varies randomly per piece.
			if (e.turretProjectileType == Enums.EturretProjectileType.EturretProjectileType_LighteningPull)
			{
				col.A = 229;
				col.R = 0;
				col.G = (byte)((double)255 * game.rand.NextDouble());
				col.B = 255;
			}
			else
			{
				col.A = 229;
				col.R = 255;
				col.G = (byte)((double)255 * game.rand.NextDouble());
				col.B = col.G;
			}

			for (int i = 0; i < pieces; i++)
			{
				if (e.turretProjectileType == Enums.EturretProjectileType.EturretProjectileType_LighteningPull)
				{
					col.G = (byte)(255 * ((double)0.2f + game.rand.NextDouble() * (double)0.8f));
				}
				else
				{
					col.G = (byte)(255 * ((double)0.2f + game.rand.NextDouble() * (double)0.8f));
					col.B = col.G;
				}
				
				
				// A broken beam fades by 5 alpha per piece after piece 200, reaching 0 around
				// piece 246.
				if ((stopShootLightening)&&(i > 200))
				{
					col.A = (byte)Math.Max(0, col.A - 5);
				}

				drawPos.X = shootPos.X; 
				drawPos.Y = shootPos.Y;

				// Jitter tapers in over the first 30 pieces, and out over the last 30 when the
				// beam connects.
				fade = 1f;
				if (i < 30)
				{
					fade = (float)((float)i/30.0f);
				}
				if ((!stopShootLightening)&&(i > (pieces-30)))
				{
					fade = (float)((float)(pieces-i)/30.0f);
				}
				// Sideways jitter is music sample power times 30, or times the beam length for
				// beams under 50 px.
				if (normAliveDis  < 50)
				{
					drawPos.X += zigStepPos.X * game.music.getSamplePower(i) * normAliveDis * fade;
					drawPos.Y += zigStepPos.Y * game.music.getSamplePower(i) * normAliveDis * fade;
				}
				else
				{
					drawPos.X += zigStepPos.X * game.music.getSamplePower(i) * 30 * fade;
					drawPos.Y += zigStepPos.Y * game.music.getSamplePower(i) * 30 * fade;
				}
				// Sprite size shows the state: tiny when the music is quiet, small and flickering
				// when broken, large when connected.
				if (game.music.getShotPower() < Enums.freqThresholdHigh2)
				{
					game.spriteDraw(null, drawPos, col, 0.0f, 0.015f, (i % 10) == 5, Enums.Esprite.Esprite_glow);
				}
				else if (stopShootLightening)
				{
					game.spriteDraw(null, drawPos, col, 0.0f, 0.010f + ((float)game.rand.NextDouble() * 0.1f * 0.5f), (i % 10) == 2, Enums.Esprite.Esprite_glow);
				}
				else
				{
					game.spriteDraw(null, drawPos, col, 0.0f, 0.12f + ((float)game.rand.NextDouble() * 0.1f * 0.5f), (i % 5) == 2, Enums.Esprite.Esprite_glow);
				}
				// About one piece in a thousand throws a spark along the perpendicular.
				if ((float)game.rand.NextDouble() > 0.999f)
				{
					game.effectMgr.thrustDebris(drawPos, zigStepPos);
				}
				shootPos.X += testPos.X;
				shootPos.Y += testPos.Y;
			}

		}

		/// <summary>
		/// Clears every link pointing at idx from live parts; the part's own links are left
		/// unchanged.
		/// </summary>
		private void disconnectElement(int idx)
		{
			for (int i = 0; i < Enums.MaxElementsInst;i++)
			{
				if (elementInst[i].inUse)
				{
					if (elementInst[i].turretConnect1 == idx)
					{
						elementInst[i].turretConnect1 = -1;
					}
					if (elementInst[i].turretConnect2 == idx)
					{
						elementInst[i].turretConnect2 = -1;
					}
					if (elementInst[i].wingConnect1 == idx)
					{
						elementInst[i].wingConnect1 = -1;
					}
					if (elementInst[i].wingConnect2 == idx)
					{
						elementInst[i].wingConnect2 = -1;
					}
				}
			}
		}

		/// <summary>
		/// Damage multiplier per type, times 1.5. Players return 100 before that step, so any hit
		/// of damage 1 or more fills the 100 threshold. A big rock is 0.15, so at damage 1 per hit
		/// it lasts 667 hits; types at 0 never take damage.
		/// </summary>
		private float getShipStrength()
		{
			float l = 0;
			if (isHuman)
			{
				return(100);
			}

			switch (shipType)
			{
				case Enums.EshipType.EshipType_AsteroidB:{l = 0.1f;break;}
				case Enums.EshipType.EshipType_AsteroidM:{l = 0.3f;break;}
				case Enums.EshipType.EshipType_AsteroidS:{l = 1.0f;break;}
				case Enums.EshipType.EshipType_MagAsteroidB:{l = 0.1f;break;}
				case Enums.EshipType.EshipType_MagAsteroidM:{l = 0.3f;break;}
				case Enums.EshipType.EshipType_MagAsteroidS:{l = 1.0f;break;}
				case Enums.EshipType.EshipType_FlockBlob:{l = 1f;break;}
				case Enums.EshipType.EshipType_Scout:{l = 1.0f;break;}
				case Enums.EshipType.EshipType_ArmedScout:{l = 1.0f;break;}
				case Enums.EshipType.EshipType_Fighter:{l = 0.5f;break;}
				case Enums.EshipType.EshipType_BullDog:{l = 0.04f;break;}
				case Enums.EshipType.EshipType_MineShip:{l = 0.04f;break;}
				case Enums.EshipType.EshipType_Reaper:{l = 0.03f;break;}
				case Enums.EshipType.EshipType_Pulsar:{l = 0.3f;break;}
				case Enums.EshipType.EshipType_Stalker:{l = 0.21f;break;}
				case Enums.EshipType.EshipType_Repulser:{l = 0.21f;break;}
				case Enums.EshipType.EshipType_MiniSnake:{l = 0.0f;break;}
				case Enums.EshipType.EshipType_MiniBoss:{l = 0.035f;break;}
				case Enums.EshipType.EshipType_SuperBoss:{l = 0.01f;break;}
				case Enums.EshipType.EshipType_SnakeHead:{l = 0f;break;}
				case Enums.EshipType.EshipType_FlockBossArmSegment:{l = 10;break;}
				case Enums.EshipType.EshipType_SnakeBody:
				{
					if ((snakeBoss != null)&&(snakeBoss.isTiny))
					{
						l = 0.3f;
					}
					else
					{
						l = 0.1f;
					}
					break;
				}
				case Enums.EshipType.EshipType_SnakeBodyDead:{l = 0f;break;}
				case Enums.EshipType.EshipType_SnakeTail:{l = 0f;break;}
				case Enums.EshipType.EshipType_FlockBossMiddle:{l = 0.5f;break;}
				case Enums.EshipType.EshipType_Mine:{l = 1.0f;break;}
				case Enums.EshipType.EshipType_Missile:{l = 1.0f;break;}
				case Enums.EshipType.EshipType_Disc:{l = 2.0f;break;}
				case Enums.EshipType.EshipType_WingmanMissile:{l = 0.0f;break;}
				case Enums.EshipType.EshipType_InvaderLine:{l = 1.0f;break;}
				case Enums.EshipType.EshipType_InvaderCircle:{l = 1.0f;break;}
				case Enums.EshipType.EshipType_InvaderChevron:{l = 1.0f;break;}
				case Enums.EshipType.EshipType_InvaderTwister:{l = 1.0f;break;}
				case Enums.EshipType.EshipType_InvaderDead:{l = 0.0f;break;}
				default: {game.error("unknown ship type");break;}
			}
			l *= 1.5f;
			return(l);
		}

		/// <summary>
		/// Decides when an AI ship starts firing. It also counts disableWeaponsTimer down; for
		/// players processHuman does that instead.
		/// </summary>
		private void processFiring()
		{		
			if (isDying) return;
			if (disableWeaponsTimer > 0) 
			{
				disableWeaponsTimer -= game.frameTimeX;
				return;
			}
			if ((shipType == Enums.EshipType.EshipType_FlockBossMiddle) ||
				(shipType == Enums.EshipType.EshipType_FlockBossArmSegment))
			{
				return;
			}
			if (shipType == Enums.EshipType.EshipType_SnakeBody)
			{
				return;
			}
			if (isMiniBoss)
			{
				processMiniBossFiring();
				return;
			}
            // All enemy fire pauses while either player is invincible, except in head-to-head.
            if ((game.isEitherPlayerInvincible()) && (!game.head2head))
            {
                return;
            }
			// A volley already in progress is left to finish.
			if (anyTurretActive())
			{
				//already firing
				return;
			}
			if (pos.X < 0)
			{
				//dont update
				return;
			}
			if (pos.Y < 0)
			{
				//dont update
				return;
			}
			if (pos.X > game.width)
			{
				//dont update
				return;
			}
			if (pos.Y > game.height)
			{
				//dont update
				return;
			}
			// MineShips launch on their own timer, which runs faster at higher movingAve and
			// resets to 5.
			if (shipType == Enums.EshipType.EshipType_MineShip)
			{
				mineDropTimer -= game.gameMgr.getMovingAve() * game.frameTimeX;
				if (mineDropTimer < 0)
				{
					mineDropTimer = 5;
					activateTurrets();
				}
				return;
			}

            // The chance of firing per frame is one in (6 - movingAve)*1000, so at movingAve 2 it
            // is one in 4000. Dare-devil time over 5 s lowers the number by 30 per second, but not
            // below 500.
            int modifier = (int)((6-game.gameMgr.getMovingAve())*1000.0f);

			float prevDarDevil = Math.Max(game.multiplierMgr.getTotalDareDevilTimer(0), game.multiplierMgr.getTotalDareDevilTimer(1));
			if (prevDarDevil > 5)
			{
				modifier -= (int)(prevDarDevil * 30);
				modifier = Math.Max(500, modifier);
			}

			// AI missiles in flight are capped at 2*waveNum - 2, at most 10 (4 on Easy): wave 1
			// allows none and wave 3 allows 4.
			if (game.rand.Next(modifier) == 1)
			{
		
				float maxDif = -2;
				float con = 10;
				if ((byte)game.gameMgr.gameDifficulty == (byte)Enums.Edifficulty.Edifficulty_Easy)
				{
					con = 4;
				}
                maxDif += game.gameMgr.waveNum * 2;
                if (maxDif > con)
                {
                    maxDif = con;
                }
				if (game.missileMgr.getNumAiMissiles() < maxDif)
				{
					activateTurrets();
				}
			}
		}

		/// <summary>
		/// Boss cycle: Entrance for 4 s (2 s for SuperBoss), then Waiting for 10 s, then one turret
		/// pair fires, then Firing for 2 s and back to Waiting with the next pair. The timer runs
		/// faster once movingAve is above 1.
		/// </summary>
		private void processMiniBossFiring()
		{
			bool gotoNextMode = false;
			bossModeTimer += game.frameTimeX*Math.Max(1, game.gameMgr.getMovingAve());
			// With both players dying, the boss holds in Waiting with its timer at 0.
			if (game.areBothPlayersDying())
			{
				bossModeTimer = 0;
				bossMode = Enums.EbossMode.EbossMode_Waiting;
			}

			switch(bossMode)
			{
				case Enums.EbossMode.EbossMode_Entrance:
				{
					float timer = 0;
					if (shipType == Enums.EshipType.EshipType_SuperBoss)
					{
						timer = 2;
					}
					else
					{
						timer = 4;
					}
					if (bossModeTimer > timer)
					{
						bossModeTimer = 0;
						bossMode = Enums.EbossMode.EbossMode_Waiting;
					}
					break;
				}
				case Enums.EbossMode.EbossMode_Waiting:
				{
					// i and j are the turret slots of the current pair, matching the build order
					// in createMiniBoss and createSuperBoss.
					int i = 1;
					int j = 2;
                    gotoNextMode = false;
					if (shipType == Enums.EshipType.EshipType_SuperBoss)
					{
						switch(bossTurretNum)
						{
							case 0:	
							{
								i = 1;
								j = 2;
								break;
							}
							case 1: 
							{
								i = 4;
								j = 7;
								break;
							}
							case 2: 
							{
								i = 5;
								j = 8;
								break;
							}
						}
					}
					else
					{
						switch(bossTurretNum)
						{
							case 0:	
							{
								i = 2;
								j = 5;
								break;
							}
							case 1: 
							{
								i = 3;
								j = 6;
								break;
							}
						}
					}
					// A pair that is fully destroyed, or whose first turret is a lightning type,
					// is moved past at once by setting the timer to 20.
					if ((elementInst[i].inUse == false)&&(elementInst[j].inUse == false))
					{
						gotoNextMode = true;
					}
					if ((elementInst[i].turretProjectileType == Enums.EturretProjectileType.EturretProjectileType_LighteningPull)||
						(elementInst[i].turretProjectileType == Enums.EturretProjectileType.EturretProjectileType_LighteningPush))
					{
						gotoNextMode = true;
					}

					if (gotoNextMode)
					{
						//reset timer so will be shortish when firing
						bossModeTimer = 20;
					}
					if (bossModeTimer > 10)
					{
						bossModeTimer = 0;
						bossMode = Enums.EbossMode.EbossMode_Firing;
                        // activateTurret skips freed parts, so a pair with one survivor fires only
                        // that one.
                        activateTurret(i);
                        activateTurret(j);
                        bossTurretNum++;
						if (shipType == Enums.EshipType.EshipType_SuperBoss)
						{
							bossTurretNum %= 3;
						}
						else
						{
							bossTurretNum %= 2;
						}
					}
					break;
				}
				case Enums.EbossMode.EbossMode_Firing:
				{
					if (bossModeTimer > 2.0f)
					{
						bossMode = Enums.EbossMode.EbossMode_Waiting;
						bossModeTimer = 0;	
					}
					break;
				}
			}
		}

		/// <summary>
		/// Pushes the ship 10 px per frame away from missilePos through vel2, which process then
		/// decays by 5% a frame.
		/// </summary>
		private void bounceShip(Vector2 missilePos)
		{
			Vector2 vec = new Vector2();
			vec.X = pos.X - missilePos.X;
			vec.Y = pos.Y - missilePos.Y;
			vec.Normalize();
			vel2.X += vec.X * 10;
			vel2.Y += vec.Y * 10;
		}

		private void processTurrets()
		{
			for (int i=0; i<Enums.MaxElementsInst; i++)
			{
				if (elementInst[i].inUse && elementInst[i].isTurret)
				{
					processTurret(i);
				}
			}
		}

		/// <summary>
		/// Per-frame turret step: aim by aim type, then run the salvo pattern while active. The
		/// fire timer resets to 0 while inactive, and the next activation uses that to set up a
		/// fresh salvo.
		/// </summary>
		private void processTurret(int idx)
		{
			float ang = 0;
			SshipElementInst e = elementInst[idx];
			e.turretAimTimer += game.frameTimeX;

			// Fixed turrets follow the ship even while aiming is paused.
			if (e.turretAimType == Enums.EturretAimType.EturretAimType_Fixed)
			{
				e.turretRot = this.rot;
			}
			if (e.turretPauseAiming == false)
			{
				switch (e.turretAimType)
				{
					case Enums.EturretAimType.EturretAimType_Fixed: 
					{
						e.turretRot = this.rot;
						break;
					}
					case Enums.EturretAimType.EturretAimType_TrackPlayer: 
					{
						aimTurretAtPlayer(idx); 
						break;
					}
					case Enums.EturretAimType.EturretAimType_Spin: 
					{
						e.turretAimAttrib2 += e.turretAimSpinSpeed;
						e.turretRot = this.rot + e.turretAimAttrib2;
						break;
					}
					case Enums.EturretAimType.EturretAimType_Occilate: 
					{
						// The oscillation period is 2*pi/5, about 1.26 s.
						e.turretRot = this.rot + ((float)Math.Sin((double)(e.turretAimTimer * 5.0f)) * e.turretAimOccilateAngle);
						break;
					}
				}
			}

			if (e.turretActive == false)
			{
				e.turretFireTimer = 0;
				return;
			}
			// First active frame: sweeps start at plus or minus pi/2, and salvos get their shot
			// count, turretFireNumSalvoShots times movingAve/3 (at least 0.1). 5 shots at
			// movingAve 1.5 gives 2.5, which fires 3 shots, since the salvo stops only at 0 or
			// below.
			if (e.turretFireTimer == 0)
			{
				e.turretFireTimer2 = 0;
				switch (e.turretSalvoType)
				{
					case Enums.EturretSalvoType.EturretSalvoType_Sweep: 
					{
						if (e.turretFireSweepRight)
						{
							e.turretFireAttrib2 = (float)(Math.PI/2);
						}
						else
						{
							e.turretFireAttrib2 = -(float)(Math.PI/2);
						}
						break;
					}
					case Enums.EturretSalvoType.EturretSalvoType_Salvo: 
					{
						e.turretFireAttrib2 = e.turretFireNumSalvoShots * Math.Max(0.1f, game.gameMgr.getMovingAve()/3.0f);
						break;
					}
				}
			}
			e.turretFireTimer += this.game.frameTimeX;
			e.turretFireTimer2 += this.game.frameTimeX;
			switch(e.turretSalvoType)
			{
				case Enums.EturretSalvoType.EturretSalvoType_1Shot:
				{
					fireTurret(idx);
					e.turretActive = false;
					break;
				}
				// A sweep crosses from one side to the other at (6 - movingAve) rad per second,
				// firing every 0.15 s, and stops once it passes plus or minus pi/2.
				case Enums.EturretSalvoType.EturretSalvoType_Sweep:
				{
					if (e.turretFireSweepRight)
					{
						e.turretFireAttrib2 -= this.game.frameTimeX*(6-game.gameMgr.getMovingAve());
					}
					else
					{
						e.turretFireAttrib2 += this.game.frameTimeX*(6-game.gameMgr.getMovingAve());
					}
			
					if (e.turretFireTimer2 > 0.15f)
					{
						e.turretFireTimer2 -= 0.15f;
						fireTurret(idx, e.turretFireAttrib2);
					}
					if ((e.turretFireAttrib2 > Math.PI/2)||(e.turretFireAttrib2 < -Math.PI/2))
					{
						e.turretActive = false;
					}
					break;
				}
				case Enums.EturretSalvoType.EturretSalvoType_Radial:
				{
					// The radial step is 2*pi over the count times movingAve/3 (at least 0.1),
					// doubled unless ultra. 5 shots at movingAve 3 gives 2*pi/5, doubled to
					// 4*pi/5, firing at 0, 2.51 and 5.03 rad. turretRot is set to each absolute
					// angle and reset to 0 afterwards.
					ang = (float)((2 * Math.PI) / (e.turretFireNumRadialShots * Math.Max(0.1f, game.gameMgr.getMovingAve()/3.0f)));
                    if (!game.ultra)
                    {
                        ang *= 2.0f;
                    }
					for (float f = 0; f < Math.PI*2.0f; f+=ang)
					{
						e.turretRot = f;
						fireTurret(idx);
					}
					e.turretRot = 0;
					e.turretActive = false;
					break;
				}
				// A beam fires every frame (fireTurret charges for 1.25 s before the real beam)
				// and ends after turretFireBeamTime times movingAve/1.5, with that factor at least
				// 1.5.
				case Enums.EturretSalvoType.EturretSalvoType_Beam:
				{
					fireTurret(idx);
					if (e.turretFireTimer > e.turretFireBeamTime * Math.Max(1.5f, game.gameMgr.getMovingAve()/1.5f))
					{
						e.turretActive = false;
						e.turretPauseAiming = false;
					}
					break;
				}
				case Enums.EturretSalvoType.EturretSalvoType_Salvo:
				{
					// One shot every 0.3 s until the count reaches 0.
					if (e.turretFireTimer2 > 0.3f)
					{
						e.turretFireTimer2 -= 0.3f;
						e.turretFireAttrib2 -= 1;
						fireTurret(idx);						
					}
					if (e.turretFireAttrib2 <= 0)
					{
						e.turretActive = false;
					}
					break;
				}
				case Enums.EturretSalvoType.EturretSalvoType_Constant:
				{
					// Lightning force, applied only while the beam connects and the player is
					// neither shielded nor invincible: the unit direction from turret to player,
					// shared among all connected beams, times 0.6. Pull subtracts it from the
					// player's vel2, capped at 4.6; push adds three times it, capped at 6, and
					// drives this ship back by twice it.
					if (e.turretFireConstantActive)
					{
						game.achievementMgr.checkTugOfWar();
						if (e.turretProjectileType == Enums.EturretProjectileType.EturretProjectileType_LighteningPull)
						{
							game.audioMgr.playLighteningPull(e.drawPos);
						}
						else
						{
							game.audioMgr.playLighteningPush(e.drawPos);
						}
						Vector2 shipVel;
						Vector2 posOffset;

						if (e.turretAimAtPlayer2)
						{
							if (game.powerupMgr[0].isReflectActive(1) || (game.shipMgr.ship[1].invincibleTimer > 0)) return;
							shipVel = game.shipMgr.ship[1].getVel2();
							posOffset = game.shipMgr.ship[1].getPos();
						}
						else
						{
							if (game.powerupMgr[0].isReflectActive(0) || (game.shipMgr.ship[0].invincibleTimer > 0)) return;
							shipVel = game.shipMgr.ship[0].getVel2();
							posOffset = game.shipMgr.ship[0].getPos();
						}
						posOffset.X -= e.drawPos.X;				
						posOffset.Y -= e.drawPos.Y;				
						posOffset.Normalize();		
						if (game.shipMgr.numLighteningTurretContacts > 1)
						{
							posOffset.X /= game.shipMgr.numLighteningTurretContacts;
							posOffset.Y /= game.shipMgr.numLighteningTurretContacts;
						}	
						posOffset.X = posOffset.X * 0.6f;
						posOffset.Y = posOffset.Y * 0.6f;
						if (e.turretProjectileType == Enums.EturretProjectileType.EturretProjectileType_LighteningPull)
						{
							shipVel.X -= posOffset.X;
							shipVel.Y -= posOffset.Y;
							if (shipVel.Length() > 4.6f)
							{
								shipVel.Normalize();
								shipVel.X *= 4.6f;
								shipVel.Y *= 4.6f;
							}
						}
						else
						{
							shipVel.X += posOffset.X * 3;
							shipVel.Y += posOffset.Y * 3;

							vel.X -= posOffset.X * 2.0f;
							vel.Y -= posOffset.Y * 2.0f;
							if (shipVel.Length() > 6.0f)
							{
								shipVel.Normalize();
								shipVel.X *= 6.0f;
								shipVel.Y *= 6.0f;
							}
						};

						// Writes the player's vel2 directly; that player's process then applies
						// and decays it.
						game.shipMgr.ship[e.turretAimAtPlayer2?1:0].vel2 = shipVel;
					}
					break;
				}
			}
		}

		/// <summary>
		/// Fires one projectile of the turret's type from its drawPos at turretRot plus angOffset;
		/// nothing is fired while the part is outside the visible area.
		/// </summary>
		private void fireTurret(int idx, float angOffset = 0)
		{
			SshipElementInst e = elementInst[idx];
			int idx2;
			float angOffset3 = 0.0f;

			if (e.drawPos.X < 0)
			{
				//don't fire
				return;
			}
			if (e.drawPos.X > game.width)
			{
				//don't fire
				return;
			}
			if (e.drawPos.Y < game.gameWideScreenY)
			{
				//don't fire
				return;
			}
			if (e.drawPos.Y > game.height-game.gameWideScreenY)
			{
				//don't fire
				return;
			}
			switch (e.turretProjectileType)
			{
				case Enums.EturretProjectileType.EturretProjectileType_AiBlob:
				{
					game.missileMgr.fireMissile(Enums.EMissleType.EMissleType_AIBlob, e.drawPos, e.turretRot+angOffset, this.id, 1.0f);
					game.audioMgr.playBossBlobFire(e.drawPos);
					if (isMiniBoss)
					{
						this.miniBossFired = true;
					}
					break;
				}
				case Enums.EturretProjectileType.EturretProjectileType_Missile: 
				{
					game.shipMgr.createShip(Enums.EshipType.EshipType_Missile, false, (int)e.drawPos.X, (int)e.drawPos.Y, -1, e.turretRot+angOffset, e.turretAimAtPlayer2);
					game.audioMgr.playBossMissileFire(e.drawPos);
					if (isMiniBoss)
					{
						this.miniBossFired = true;
					}
					break;
				}
				case Enums.EturretProjectileType.EturretProjectileType_Disc: 
				{
					game.shipMgr.createShip(Enums.EshipType.EshipType_Disc, false, (int)e.drawPos.X, (int)e.drawPos.Y, -1, e.turretRot+angOffset, e.turretAimAtPlayer2);
					game.audioMgr.playBossFireCircles(e.drawPos);
					if (isMiniBoss)
					{
						this.miniBossFired = true;
					}
					break;
				}
				// Beam turrets show a pre-fire effect for the first 1.25 s of the salvo, then fire
				// and freeze their aim; processTurret unfreezes it when the beam ends.
				case Enums.EturretProjectileType.EturretProjectileType_Beam: 
				{
					if (e.turretFireTimer < 1.25f)
					{
						game.effectMgr.turretPreFire(e.drawPos, e.turretRot+angOffset);
						game.audioMgr.playBossPreLineFire(e.drawPos);
					}
					else
					{
						game.missileMgr.fireMissile(Enums.EMissleType.EMissleType_Beam, e.drawPos, e.turretRot+angOffset, this.id, 1.0f);
						game.audioMgr.playBossLineFire(e.drawPos);
						e.turretPauseAiming = true;

						if (isMiniBoss)
						{
							this.miniBossFired = true;
						}
					}
					break;
				}
				case Enums.EturretProjectileType.EturretProjectileType_BeamSplit: 
				{
					// Two beams, 0.3 rad either side of the aim.
					angOffset3 = 0.3f;
					if (e.turretFireTimer < 1.25f)
					{
						game.effectMgr.turretPreFire(e.drawPos, e.turretRot+angOffset3);
						game.effectMgr.turretPreFire(e.drawPos, e.turretRot-angOffset3);
						game.audioMgr.playBossPreLineFire(e.drawPos);
					}
					else
					{
						game.missileMgr.fireMissile(Enums.EMissleType.EMissleType_Beam, e.drawPos, e.turretRot+angOffset+angOffset3, this.id, 1.0f);
						game.missileMgr.fireMissile(Enums.EMissleType.EMissleType_Beam, e.drawPos, e.turretRot+angOffset-angOffset3, this.id, 1.0f);
						e.turretPauseAiming = true;
						game.audioMgr.playBossLineFire(e.drawPos);

						if (isMiniBoss)
						{
							this.miniBossFired = true;
						}
					}
					break;
				}
				// Launches a ship of turretFireLaunchShipType and sets its aim point to the
				// targeted player's position at launch.
				case Enums.EturretProjectileType.EturretProjectileType_Ship:
				{
					idx2 = game.shipMgr.createShip(e.turretFireLaunchShipType, false, (int)e.drawPos.X, (int)e.drawPos.Y, -1, e.turretRot+angOffset, e.turretAimAtPlayer2);
					game.audioMgr.playTurretShipLaunch(e.drawPos);
					if (isMiniBoss)
					{
						this.miniBossFired = true;
					}
					if (idx2 == -1) break;

					if (e.turretAimAtPlayer2)
					{
						game.shipMgr.ship[idx2].setAimPos(game.shipMgr.ship[1].getPos());
					}
					else
					{
						game.shipMgr.ship[idx2].setAimPos(game.shipMgr.ship[0].getPos());
					}
					break;
				}
				// Lightning is handled by drawLightening and processTurret, so nothing fires here.
				case Enums.EturretProjectileType.EturretProjectileType_LighteningPull: {break;}
				case Enums.EturretProjectileType.EturretProjectileType_LighteningPush: {break;}
			}
		}

		/// <summary>
		/// Starts every live turret with fresh timers.
		/// </summary>
		public void activateTurrets()
		{
			for (int i = 0; i < Enums.MaxElementsInst; i++)
			{
				if (elementInst[i].inUse)
				{
					if (elementInst[i].isTurret)
					{
						elementInst[i].turretActive = true;
						elementInst[i].turretFireTimer = 0;
						elementInst[i].turretFireTimer2 = 0;
					}
				}
			}
		}
		/// <summary>
		/// Starts one turret, skipping a destroyed one.
		/// </summary>
		private void activateTurret(int idx)
		{
			if (elementInst[idx].inUse == false)
			{
				return;
			}
			elementInst[idx].turretActive = true;
			elementInst[idx].turretFireTimer = 0;
			elementInst[idx].turretFireTimer2 = 0;
		}
		/// <summary>
		/// Stops every live turret and clears its timers.
		/// </summary>
		public void deactivateTurrets()
		{
			for (int i = 0; i < Enums.MaxElementsInst; i++)
			{
				if (elementInst[i].inUse)
				{
					if (elementInst[i].isTurret)
					{
						elementInst[i].turretActive = false;
						elementInst[i].turretFireTimer = 0;
						elementInst[i].turretFireTimer2 = 0;
					}
				}
			}
		}

		/// <summary>
		/// True while any live turret is still running a salvo.
		/// </summary>
		private bool anyTurretActive()
		{
			for (int i = 0; i < Enums.MaxElementsInst; i++)
			{
				if (elementInst[i].inUse)
				{
					if (elementInst[i].isTurret)
					{
						if (elementInst[i].turretActive)
						{
							return(true);
						}
					}
				}
			}
			return(false);
		}

		/// <summary>
		/// Turns the turret 10% of the shortest gap per frame toward a player: ship[1] only in coop
		/// with turretAimAtPlayer2, otherwise ship[0].
		/// </summary>
		private void aimTurretAtPlayer(int idx)
		{
			Vector2 v;

			if ((game.coop) && (elementInst[idx].turretAimAtPlayer2))
			{
				v = game.shipMgr.ship[1].pos - elementInst[idx].drawPos;
			}
			else
			{
				v = game.shipMgr.ship[0].pos - elementInst[idx].drawPos;
			}
			float ang = (float)Math.Atan2(v.Y, v.X);
			ang -= (float)(Math.PI/2.0f);
			float diff = ang - elementInst[idx].turretRot;
			while (diff > Math.PI) diff -= (float)(Math.PI*2.0);
			while (diff < -Math.PI) diff += (float)(Math.PI*2.0);

			elementInst[idx].turretRot += diff * 0.1f;
		}

		/// <summary>
		/// Fires from every live LaserTurret. rotAdd flips sign after each one, so on a two-turret
		/// ship one fires at +rotAdd and the next at -rotAdd. With the ultra beam, each turret
		/// fires a beam straight along rot 90% of the time.
		/// </summary>
		private void firePlayerTurret(float rot, float rotAdd, int firedFromId)
		{
			int i;
			bool hasUltraBeam = game.powerupMgr[0].isUltraBeam(firedFromId);
			if (hasUltraBeam == false)
			{
				game.audioMgr.playShipFire(pos);
			}
			for (i = 0; i < Enums.MaxElementsInst; i++)
			{
				if (elementInst[i].inUse)
				{
					if (elementInst[i].type == Enums.EshipElement.EshipElement_LaserTurret)
					{
						if (hasUltraBeam)
						{
							if (game.rand.NextDouble() > 0.1f)
							{
								game.missileMgr.fireMissile(Enums.EMissleType.EMissleType_Beam, elementInst[i].drawPos, rot, firedFromId);
							}
						}
						else
						{
							game.missileMgr.fireMissile(Enums.EMissleType.EMissleType_Laser, elementInst[i].drawPos, rot + rotAdd, firedFromId);							
						}
						rotAdd = -rotAdd;
					}
				}
			}
		}

		/// <summary>
		/// Fires one missile from every live MissileTurret along the ship's rotation.
		/// </summary>
		private void firePlayerMissile(int firedFromId)
		{
			for (int i = 0; i < Enums.MaxElementsInst; i++)
			{
				if (elementInst[i].inUse)
				{
					if (elementInst[i].type == Enums.EshipElement.EshipElement_MissileTurret)
					{
						game.missileMgr.fireMissile(Enums.EMissleType.EMissleType_Missile, elementInst[i].drawPos, getRot(), firedFromId);
					}
				}
			}
		}
	}
}
