/*
 * Loads the game's sound effects through the content manager and plays them on request, throttling
 * repeated sounds so a burst of the same event does not stack into noise. init must run first to
 * size the arrays, zero the timers and store the Game1 reference. loadContent then fills the
 * arrays and sets the loaded flag that several play methods check. process is meant to run once
 * per frame and counts each cooldown timer down by game.frameTimeX. A throttled play method plays
 * only when its timer has run out, then resets it, and several rotate through an array of copies
 * with an index kept in a field. Every sound plays at game.sfxVolume with zero pitch and pan, and
 * some are skipped in the ESRB game mode.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.IO.IsolatedStorage;
using System.Xml.Serialization;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;

namespace Beat_Hazard_XNA
{   
    public class CaudioMgr
    {
        Game1 game;
        bool loaded;                // Do we have audio to process?
        float exploTimer;           // Delays repeated explosions
        float lineTimer;            // Delays line/beam firing sound
        float preLineTimer;         // Delays the line pre-fire sound
        float shipFireTimer;        // Delays multiple ship fire sounds
        float shipFireMainTimer;    // Delay sfx on main weapon
        float bossBlobTimer;        // Delays multiple boss blob FX
        /// <summary>
        /// The timers from here down have no comment of their own; each is checked and reset only
        /// by its matching play method, and bossDiscTimer guards the boss fire-circles sound.
        /// </summary>
        float bossMissileTimer;
        float bossDiscTimer;
        float ultraBeamTimer;
        float shieldTimer;
        float shieldReflectTimer;
        float lightningPushTimer;
        float lightningPullTimer;
        float disableWeaponTimer;
        /// <summary>
        /// The constructor starts these public status fields cleared; nothing else in this class
        /// writes them.
        /// </summary>
        public bool bannedPermanent;
        public int banCode;
        public bool hackerDetected;
        public bool banned;

        /// <summary>
        /// Six slots hold the three medium explosion assets, each loaded twice.
        /// </summary>
        SoundEffect[] medExplo;         // Medium explosions
        SoundEffect[] bigExplo;         // Big explosions
        SoundEffect[] explo;            // Small explosions
        SoundEffect[] woosh;            // Woosh sounds, general UI
        SoundEffect ui1;
        SoundEffect ui_select;          // Menu select
        SoundEffect ui_back;            // Menu back
        SoundEffect ui_woosh_fade;      // Fades
        SoundEffect ui_achievement;     // Achievement unlocked
        SoundEffect ui_perkUpgrade;     // Perk upgraded
        SoundEffect ui_h2hChange;       // The beat changed
        /// <summary>
        /// All four slots are loaded from the same asset name, and ContentManager returns its
        /// cached instance for a repeated name.
        /// </summary>
        SoundEffect[] shipFire;         // SideGuns of spaceship
        SoundEffect[] shipFireMain;     // MainGun of spaceship
        SoundEffect ui_back_woosh;
        SoundEffect alarm;              // Warning alarm
        SoundEffect bossPreLineFire;    // Precharge for the line fire
        SoundEffect bossLineFire;       // Line fire
        SoundEffect[] bossBlobFire;
        SoundEffect[] bossMissileFire;
        SoundEffect[] bossFireCircles;
        SoundEffect[] turretShipLaunch; // Sound of a Turret Ship getting launched..

        SoundEffect[] lighteningPush;           // Lightning push sounds
        SoundEffect[] lighteningPull;
        SoundEffect powerupFireMissile;         // Sound of Missile Firering
        SoundEffect powerupFireUltraBeam;       // Sound of an Ultrabeam starting up
        SoundEffect powerupFireUltraBeamLoop;   // Sound loop for an active Ultrabeam
        SoundEffect powerupShieldActive;        // Shield Sound (beginning)
        SoundEffect powerupShieldActiveLoop;    // Shield active loop
        SoundEffect[] powerupShieldReflect;     // Sound when shield deflects a projectile
        SoundEffect powerupShieldWarning;       // Beep when shield is about to fail
        SoundEffect weaponDisabled;


        /// <summary>
        /// Each index starts at zero by default and advances by one after its sound plays, wrapping
        /// with a modulo.
        /// </summary>
        int bigExplosionIdx;            // Sound idx
        int medExplosionIdx;            // Sound idx
        int playShipFireIdx;            // Sound idx
        int playShipFireMainIdx;        // Sound idx
        int powerupShieldReflectIdx;    // Sound idx

        int turretShipLaunchIdx;        // Sound idx
        int lightningPushIdx;
        int lightningPullIdx;
        int BossBlobFireIdx;
        int BossMissileFireIdx;
        int bossFireCirclesIdx;


        /// <summary>
        /// Only clears the status flags. The game reference and all arrays stay null until init, so
        /// any play method called before init fails on a null reference.
        /// </summary>
        public CaudioMgr()
        {
            hackerDetected = false;
            banned = false;
            banCode = 0;
            bannedPermanent = false;
        }

        /// <summary>
        /// Every timer starts at zero. Most throttled methods play only when their timer is below
        /// zero, so they stay silent until process has run at least once with a positive frame
        /// time. playExplosion and the two boss line methods test for a value above zero instead,
        /// so they can play at once.
        /// </summary>
        public void init(Game1 gamePtr)
        {
            // These sizes must match the highest index that loadContent assigns, or loading throws
            // IndexOutOfRangeException.
            medExplo = new SoundEffect[6];
            bigExplo = new SoundEffect[3];
            explo = new SoundEffect[3];

            woosh = new SoundEffect[15];
            shipFire = new SoundEffect[4];
            shipFireMain = new SoundEffect[4];

            bossBlobFire = new SoundEffect[3];
            bossMissileFire = new SoundEffect[3];
            bossFireCircles = new SoundEffect[3];
            turretShipLaunch = new SoundEffect[3];

            lighteningPush = new SoundEffect[2];
            lighteningPull = new SoundEffect[2];

            powerupShieldReflect = new SoundEffect[2];

            game = gamePtr;
            exploTimer = 0.0f;
            lineTimer = 0.0f;
            preLineTimer = 0.0f;
            shipFireTimer = 0.0f;
            shipFireMainTimer = 0.0f;
            bossBlobTimer = 0.0f;
            bossMissileTimer = 0.0f;
            bossDiscTimer = 0.0f;
            ultraBeamTimer = 0.0f;
            shieldTimer = 0.0f;
            shieldReflectTimer = 0.0f;
            lightningPushTimer = 0.0f;
            lightningPullTimer = 0.0f;
            disableWeaponTimer = 0.0f;


            // Stays false until loadContent finishes, which keeps the loaded-checked methods
            // silent in between.
            loaded = false;
        }

        /// <summary>
        /// Loads each asset by name through game.Content. A missing asset makes ContentManager.Load
        /// throw, and the exception leaves this method before loaded is set. It always returns true
        /// when it completes.
        /// </summary>
        public bool loadContent()
        {
            woosh[0] = game.Content.Load<SoundEffect>("ui_woosh_1");
            woosh[1] = game.Content.Load<SoundEffect>("ui_woosh_2");
            woosh[2] = game.Content.Load<SoundEffect>("ui_woosh_3");
            woosh[3] = game.Content.Load<SoundEffect>("ui_woosh_4");
            woosh[4] = game.Content.Load<SoundEffect>("ui_woosh_5");
            woosh[5] = game.Content.Load<SoundEffect>("ui_woosh_6");
            woosh[6] = game.Content.Load<SoundEffect>("ui_woosh_7");
            woosh[7] = game.Content.Load<SoundEffect>("ui_woosh_8");
            woosh[8] = game.Content.Load<SoundEffect>("ui_woosh_9");
            woosh[9] = game.Content.Load<SoundEffect>("ui_woosh_10");
            woosh[10] = game.Content.Load<SoundEffect>("ui_woosh_11");
            woosh[11] = game.Content.Load<SoundEffect>("ui_woosh_12");
            woosh[12] = game.Content.Load<SoundEffect>("ui_woosh_13");
            woosh[13] = game.Content.Load<SoundEffect>("ui_woosh_14");
            woosh[14] = game.Content.Load<SoundEffect>("ui_woosh_15");

            ui1 = game.Content.Load<SoundEffect>("ui1");
            ui_select = game.Content.Load<SoundEffect>("ui_select");
            ui_back = game.Content.Load<SoundEffect>("ui_back");
            ui_woosh_fade = game.Content.Load<SoundEffect>("ui_woosh_fade");
            ui_back_woosh = game.Content.Load<SoundEffect>("ui_back_woosh");
            
            ui_achievement = game.Content.Load<SoundEffect>("sfx_achievement");
            ui_perkUpgrade = game.Content.Load<SoundEffect>("sfx_perkUpgrade");
            ui_h2hChange = game.Content.Load<SoundEffect>("sfx_h2hChange");
            alarm = game.Content.Load<SoundEffect>("sfx_alarm");

            explo[0] = game.Content.Load<SoundEffect>("sfx_explosion1");
            explo[1] = game.Content.Load<SoundEffect>("sfx_explosion2");
            explo[2] = game.Content.Load<SoundEffect>("sfx_explosion3");

            bigExplo[0] = game.Content.Load<SoundEffect>("sfx_BigExplosion");
            bigExplo[1] = game.Content.Load<SoundEffect>("sfx_BigExplosion2");
            bigExplo[2] = game.Content.Load<SoundEffect>("sfx_BigExplosion3");

            medExplo[0] = game.Content.Load<SoundEffect>("sfx_MedExplosion");
            medExplo[1] = game.Content.Load<SoundEffect>("sfx_MedExplosion2");
            medExplo[2] = game.Content.Load<SoundEffect>("sfx_MedExplosion3");
            medExplo[3] = game.Content.Load<SoundEffect>("sfx_MedExplosion");
            medExplo[4] = game.Content.Load<SoundEffect>("sfx_MedExplosion2");
            medExplo[5] = game.Content.Load<SoundEffect>("sfx_MedExplosion3");

            shipFire[0] = game.Content.Load<SoundEffect>("sfx_shipFire");
            shipFire[1] = game.Content.Load<SoundEffect>("sfx_shipFire");
            shipFire[2] = game.Content.Load<SoundEffect>("sfx_shipFire");
            shipFire[3] = game.Content.Load<SoundEffect>("sfx_shipFire");

            shipFireMain[0] = game.Content.Load<SoundEffect>("sfx_shipFireMain");
            shipFireMain[1] = game.Content.Load<SoundEffect>("sfx_shipFireMain");
            shipFireMain[2] = game.Content.Load<SoundEffect>("sfx_shipFireMain");
            shipFireMain[3] = game.Content.Load<SoundEffect>("sfx_shipFireMain");

            bossPreLineFire = game.Content.Load<SoundEffect>("sfx_bossPreLineFire");
            bossLineFire = game.Content.Load<SoundEffect>("sfx_bossLineFire");
            bossBlobFire[0] = game.Content.Load<SoundEffect>("sfx_bossBlobFire");
            bossBlobFire[1] = game.Content.Load<SoundEffect>("sfx_bossBlobFire");
            bossBlobFire[2] = game.Content.Load<SoundEffect>("sfx_bossBlobFire");
            bossMissileFire[0] = game.Content.Load<SoundEffect>("sfx_bossMissileFire");
            bossMissileFire[1] = game.Content.Load<SoundEffect>("sfx_bossMissileFire");
            bossMissileFire[2] = game.Content.Load<SoundEffect>("sfx_bossMissileFire");
            bossFireCircles[0] = game.Content.Load<SoundEffect>("sfx_bossFireCircles");
            bossFireCircles[1] = game.Content.Load<SoundEffect>("sfx_bossFireCircles");
            bossFireCircles[2] = game.Content.Load<SoundEffect>("sfx_bossFireCircles");
            turretShipLaunch[0] = game.Content.Load<SoundEffect>("sfx_TurretShipLaunch");
            turretShipLaunch[1] = game.Content.Load<SoundEffect>("sfx_TurretShipLaunch");
            turretShipLaunch[2] = game.Content.Load<SoundEffect>("sfx_TurretShipLaunch");

            lighteningPush[0] = game.Content.Load<SoundEffect>("sfx_LighteningPush");
            lighteningPush[1] = game.Content.Load<SoundEffect>("sfx_LighteningPush");
            lighteningPull[0] = game.Content.Load<SoundEffect>("sfx_LighteningPull");
            lighteningPull[1] = game.Content.Load<SoundEffect>("sfx_LighteningPull");

            powerupFireMissile = game.Content.Load<SoundEffect>("sfx_PowerUpFireMicroMissile");
            powerupFireUltraBeam = game.Content.Load<SoundEffect>("sfx_PowerUpFireUltraBeam");
            powerupFireUltraBeamLoop = game.Content.Load<SoundEffect>("sfx_PowerUpFireUltraBeamLoop");
            powerupShieldActive = game.Content.Load<SoundEffect>("sfx_PowerUpShield");
            powerupShieldActiveLoop = game.Content.Load<SoundEffect>("sfx_PowerUpShieldLoop");
            powerupShieldReflect[0] = game.Content.Load<SoundEffect>("sfx_shieldReflect");
            powerupShieldReflect[1] = game.Content.Load<SoundEffect>("sfx_shieldReflect");
            powerupShieldWarning = game.Content.Load<SoundEffect>("sfx_shieldWarning");
            weaponDisabled = game.Content.Load<SoundEffect>("sfx_WeaponDisabled");

            // Set only after every load has succeeded, so a partial load never enables the checked
            // play methods.
            loaded = true;
            return true;
        }

        /// <summary>
        /// Timers that tests with less than zero are counted down without limit and simply stay
        /// negative while idle. Example: with a frame time of 0.016, shipFireTimer reset to 0.06
        /// reaches -0.004 after four calls, so the next shot sound is allowed on the fifth frame.
        /// </summary>
        public void process()
        {
            exploTimer -= game.frameTimeX;

            // The two boss line timers are decremented only while positive, so each settles at or
            // just below zero, and their play methods test for a value above zero.
            if( lineTimer > 0.0f )
            {
                lineTimer -= game.frameTimeX;
            }
            if (preLineTimer > 0.0f)
            {
                preLineTimer -= game.frameTimeX;
            }
            shipFireTimer -= game.frameTimeX;
            shipFireMainTimer -= game.frameTimeX;
            bossBlobTimer -= game.frameTimeX;
            bossMissileTimer -= game.frameTimeX;
            bossDiscTimer -= game.frameTimeX;
            ultraBeamTimer -= game.frameTimeX;
            shieldTimer -= game.frameTimeX;
            shieldReflectTimer -= game.frameTimeX;
            lightningPushTimer -= game.frameTimeX;
            lightningPullTimer -= game.frameTimeX;
            disableWeaponTimer -= game.frameTimeX;
        }

        /// <summary>
        /// Plays one of the three small explosions at random, at most once per 0.1 of cooldown. It
        /// stays silent before loadContent or in ESRB mode. Because the test is for a value above
        /// zero, a timer at exactly zero still lets the sound play.
        /// </summary>
        public void playExplosion(Vector2? pos = null)
        {
            if (!loaded)
                return;

            if (game.gameMode == Enums.EgameMode.EgameMode_ESRB)
                return;

            if (exploTimer > 0.0f)
                return;

            exploTimer = 0.1f;
            // Next(3) returns 0, 1 or 2, choosing each small explosion with equal chance.
            switch (game.rand.Next(3))
            {
                case 0:
                    {
                        explo[0].Play(game.sfxVolume, 0.0f, 0.0f);
                        break;
                    }
                case 1:
                    {
                        explo[1].Play(game.sfxVolume, 0.0f, 0.0f);
                        break;
                    }
                case 2:
                    {
                        explo[2].Play(game.sfxVolume, 0.0f, 0.0f);
                        break;
                    }
            }
        }
        /// <summary>
        /// Simple one-shot UI sounds. Each returns silently until loadContent has set loaded.
        /// </summary>
        public void playUi1()
        {
            if (!loaded)
                return;

            ui1.Play(game.sfxVolume, 0.0f, 0.0f);
            return;
        }
        public void playUiSelect()
        {
            if (!loaded)
                return;

            ui_select.Play(game.sfxVolume, 0.0f, 0.0f);
            return;
        }
        public void playUiBack()
        {
            if (!loaded)
                return;

            ui_back.Play(game.sfxVolume, 0.0f, 0.0f);
            return;
        }
        public void playUiAchievement()
        {
            if (!loaded)
                return;

            ui_achievement.Play(game.sfxVolume, 0.0f, 0.0f);
            return;
        }
        public void playUih2hChange()
        {
            ui_h2hChange.Play(game.sfxVolume, 0.0f, 0.0f);
            return;
        }
        public void playUiPerkUpgrade()
        {
            if (!loaded)
                return;

            ui_perkUpgrade.Play(game.sfxVolume, 0.0f, 0.0f);
            return;
        }

        /// <summary>
        /// Has no loaded check and no cooldown, so every call plays a sound. It rotates through the
        /// three big explosions and shakes the screen with a strength of 2; ESRB mode skips both.
        /// </summary>
        public void playBigExplosion(Vector2? pos)
        {
            if (game.gameMode == Enums.EgameMode.EgameMode_ESRB)
                return;

            bigExplo[bigExplosionIdx].Play(game.sfxVolume, 0.0f, 0.0f);
            // Cycles through the slots 0, 1, 2, 0, so back-to-back calls use different assets.
            bigExplosionIdx = (bigExplosionIdx + 1) % 3;
            game.doScreenShake(2);
        }
        /// <summary>
        /// Works like playBigExplosion, with a smaller screen shake of 1.25.
        /// </summary>
        public void playMedExplosion(Vector2? pos)
        {
            if (game.gameMode == Enums.EgameMode.EgameMode_ESRB)
                return;

            medExplo[medExplosionIdx].Play(game.sfxVolume, 0.0f, 0.0f);
            medExplosionIdx = (medExplosionIdx + 1) % 5;
            game.doScreenShake(1.25f);
        }

        /// <summary>
        /// Picks a woosh at random with game.rand, and is skipped before loading or in ESRB mode.
        /// </summary>
        public void playInWoosh()
        {
            if (!loaded)
                return;

            if (game.gameMode == Enums.EgameMode.EgameMode_ESRB)
                return;

            int rnd = game.rand.Next(13);
            woosh[rnd].Play(game.sfxVolume, 0.0f, 0.0f);
        }
        public void playFadeWoosh()
        {
            if (!loaded)
                return;

            ui_woosh_fade.Play(game.sfxVolume, 0.0f, 0.0f);
        }
        /// <summary>
        /// Silent when the game's shipFireSFX option is off. Otherwise it plays at most once per
        /// 0.06 of cooldown, rotating through the four slots; a call inside the cooldown is simply
        /// dropped, not queued.
        /// </summary>
        public void playShipFire(Vector2 pos)
        {
            if (!game.shipFireSFX)
                return;

            if (shipFireTimer < 0.0f)
            {
                shipFire[playShipFireIdx].Play(game.sfxVolume, 0.0f, 0.0f);
                shipFireTimer = 0.06f;
                playShipFireIdx = (playShipFireIdx + 1) % 4;
            }
        }
        /// <summary>
        /// Same as playShipFire but with a longer 0.1 cooldown for the main gun.
        /// </summary>
        public void playShipFireMain(Vector2 pos)
        {
            if (!game.shipFireSFX)
                return;

            if (shipFireMainTimer < 0.0f)
            {
                shipFireMain[playShipFireMainIdx].Play(game.sfxVolume, 0.0f, 0.0f);
                shipFireMainTimer = 0.1f;
                playShipFireMainIdx = (playShipFireMainIdx + 1) % 4;
            }
        }
        public void playBackWoosh(Vector2? pos = null)
        {
            if (!loaded)
                return;

            if (game.gameMode == Enums.EgameMode.EgameMode_ESRB)
                return;

            ui_back_woosh.Play(game.sfxVolume, 0.0f, 0.0f);
        }
        /// <summary>
        /// The game's noWarningSound setting suppresses the alarm entirely.
        /// </summary>
        public void playAlarm()
        {
            if (game.noWarningSound)
                    return;
            alarm.Play(game.sfxVolume, 0.0f, 0.0f);
        }
        /// <summary>
        /// Plays on every call, with no throttle.
        /// </summary>
        public void playPowerupFireMissile(Vector2 pos)
        {
            powerupFireMissile.Play(game.sfxVolume, 0.0f, 0.0f);
        }
        public void playPowerupFireUltrBeam(Vector2? pos)
        {
            powerupFireUltraBeam.Play(game.sfxVolume, 0.0f, 0.0f);
        }
        /// <summary>
        /// Meant to be called repeatedly while the beam is active. The loop sample is restarted at
        /// most once per 0.15 of cooldown, so calls every frame do not pile up copies.
        /// </summary>
        public void playPowerupFireUltrBeamLoop(Vector2 pos)
        {
            if (ultraBeamTimer < 0.0f)
            {
                powerupFireUltraBeamLoop.Play(game.sfxVolume, 0.0f, 0.0f);
                ultraBeamTimer = 0.15f;
            }
        }
        public void playPowerupShieldActive(Vector2? pos)
        {
            powerupShieldActive.Play(game.sfxVolume, 0.0f, 0.0f);
        }
        /// <summary>
        /// Restarts the shield loop sample at most once per 0.98 of cooldown while it keeps being
        /// called.
        /// </summary>
        public void playPowerupShieldActiveLoop(Vector2 pos)
        {
            if (shieldTimer < 0.0f)
            {
                powerupShieldActiveLoop.Play(game.sfxVolume, 0.0f, 0.0f);
                shieldTimer = 0.98f;
            }
        }
        /// <summary>
        /// Alternates between the two reflect slots, at most once per 0.1, so many deflections in
        /// one frame yield a single sound.
        /// </summary>
        public void playPowerupShieldReflect(Vector2 pos)
        {
            if (shieldReflectTimer < 0.0f)
            {
                powerupShieldReflect[powerupShieldReflectIdx].Play(game.sfxVolume, 0.0f, 0.0f);
                powerupShieldReflectIdx = (powerupShieldReflectIdx + 1) % 2;
                shieldReflectTimer = 0.1f;
            }
        }
        public void playPowerupShieldWarning(Vector2 pos)
        {
            powerupShieldWarning.Play(game.sfxVolume, 0.0f, 0.0f);
        }
        /// <summary>
        /// Plays on every call, rotating through three slots with no cooldown.
        /// </summary>
        public void playTurretShipLaunch(Vector2 pos)
        {
            turretShipLaunch[turretShipLaunchIdx].Play(game.sfxVolume, 0.0f, 0.0f);
            turretShipLaunchIdx = (turretShipLaunchIdx + 1) % 3;
        }
        /// <summary>
        /// Alternates between two slots with a 0.4 cooldown; the pull version below uses 1.0.
        /// </summary>
        public void playLighteningPush(Vector2 pos)
        {
            if (lightningPushTimer < 0.0f)
            {
                lighteningPush[lightningPushIdx].Play(game.sfxVolume, 0.0f, 0.0f);
                lightningPushIdx = (lightningPushIdx + 1) % 2;
                lightningPushTimer = 0.4f;
            }
        }
        public void playLighteningPull(Vector2 pos)
        {
            if (lightningPullTimer < 0.0f)
            {
                lighteningPull[lightningPullIdx].Play(game.sfxVolume, 0.0f, 0.0f);
                lightningPullIdx = (lightningPullIdx + 1) % 2;
                lightningPullTimer = 1.0f;
            }
        }
        /// <summary>
        /// Plays at most once per 1.0 of cooldown, however often it is called.
        /// </summary>
        public void playWeaponDisabled(Vector2? pos)
        {
            if (disableWeaponTimer < 0.0f)
            {
                weaponDisabled.Play(game.sfxVolume, 0.0f, 0.0f);
                disableWeaponTimer = 1.0f;
            }
        }

        /// <summary>
        /// Unlike most methods here, this one returns while its timer is above zero. process stops
        /// decrementing this timer once it reaches zero, so after 0.3 has elapsed the next call
        /// plays.
        /// </summary>
        public void playBossPreLineFire(Vector2 pos)
        {
            if (preLineTimer > 0.0f)
            {
                return;
            }

            preLineTimer = 0.3f;
            bossPreLineFire.Play(game.sfxVolume, 0.0f, 0.0f);
        }

        /// <summary>
        /// Uses a very short 0.02 cooldown, which still collapses several calls in the same frame
        /// into one sound.
        /// </summary>
        public void playBossLineFire(Vector2 pos)
        {
            if (lineTimer > 0.0f)
            {
                return;
            }

            lineTimer = 0.02f;
            bossLineFire.Play(game.sfxVolume, 0.0f, 0.0f);
        }

        /// <summary>
        /// Boss blob fire plays at most once per 0.1, rotating through three slots.
        /// </summary>
        public void playBossBlobFire(Vector2 pos)
        {

            if (bossBlobTimer < 0.0f)
            {
                bossBlobFire[BossBlobFireIdx].Play(game.sfxVolume, 0.0f, 0.0f);
                BossBlobFireIdx = (BossBlobFireIdx + 1) % 3;
                bossBlobTimer = 0.1f;
            }
        }

        /// <summary>
        /// Same pattern as playBossBlobFire, for boss missiles.
        /// </summary>
        public void playBossMissileFire(Vector2 pos)
        {
            if (bossMissileTimer < 0.0f)
            {
                bossMissileFire[BossMissileFireIdx].Play(game.sfxVolume, 0.0f, 0.0f);
                BossMissileFireIdx = (BossMissileFireIdx + 1) % 3;
                bossMissileTimer = 0.1f;
            }
        }

        /// <summary>
        /// Fire circles are throttled by bossDiscTimer with the same 0.1 cooldown and three-slot
        /// rotation.
        /// </summary>
        public void playBossFireCircles(Vector2 pos)
        {
            if (bossDiscTimer < 0.0f)
            {
                bossFireCircles[bossFireCirclesIdx].Play(game.sfxVolume, 0.0f, 0.0f);
                bossFireCirclesIdx = (bossFireCirclesIdx + 1) % 3;
                bossDiscTimer = 0.1f;
            }
        }
   }
}
