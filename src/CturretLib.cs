/*
 * Keeps a fixed table of turret setups for boss, snake-body and flock-arm ships and hands them out
 * in a shuffled order, each row at most once until the used flags are cleared. init stores the
 * game reference and calls reset. reset builds a permutation of the row indices, from the music
 * magic number when online or from the game manager's pattern magic number offline. setNewTurret
 * walks that permutation for the first unused row that fits the ship type and the ultra and online
 * modes, and records it in currTurret. setupCurrentTurret copies the recorded row onto one ship
 * element, so it must follow setNewTurret for a new pick to take effect.
 */
#region Using Statements
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
#endregion

namespace Beat_Hazard_XNA {
    /// <summary>
    /// One instance owns the table, the shuffle order, the used flags and the pick cursor; none of
    /// it is static, so separate instances shuffle and pick independently.
    /// </summary>
    public class CturretLib {

        // Struct for holding one turrets properties
        public class Sturret {
            /// <summary>
            /// Arguments follow the column order of the table rows below: owner ship type, element
            /// type, aim, projectile and salvo kinds, spin speed, oscillation angle, radial and
            /// salvo shot counts, beam time, launched ship type, then the optional ultra flag,
            /// which defaults to false so most rows leave it out.
            /// </summary>
            public Sturret(Enums.EshipType shipType, Enums.EshipElement shipElementType, Enums.EturretAimType aimType,
                Enums.EturretProjectileType projectileType, Enums.EturretSalvoType salvoType, float aimSpinSpeed, float aimOccilateAngle,
                int fireNumRadialShots, int fireNumSalvoShots, float fireBeamTime, Enums.EshipType fireLaunchShipType, bool ultraOnly = false) {
                this.shipType = shipType;
                this.shipElementType = shipElementType;
                this.aimType = aimType;
                this.projectiveType = projectileType;
                this.salvoType = salvoType;
                this.aimSpinSpeed = aimSpinSpeed;
                this.aimOccilateAngle = aimOccilateAngle;
                this.fireNumRadialShots = fireNumRadialShots;
                this.fireNumSalvoShots = fireNumSalvoShots;
                this.fireBeamTime = fireBeamTime;
                this.fireLaunchShipType = fireLaunchShipType;
                this.ultraOnly = ultraOnly;
            }

            /// <summary>
            /// Ship type this row may be given to; setNewTurret matches it exactly, and the value
            /// NumTypes marks the end of the table.
            /// </summary>
            public Enums.EshipType shipType;
            /// <summary>
            /// Copied into the ship element's type, so a pick also sets which element kind the slot
            /// becomes.
            /// </summary>
            public Enums.EshipElement shipElementType;
            /// <summary>
            /// Passed with the projectile and salvo kinds to the ship's setTurretType.
            /// </summary>
            public Enums.EturretAimType aimType;
            public Enums.EturretProjectileType projectiveType;
            public Enums.EturretSalvoType salvoType;
            /// <summary>
            /// Non-zero only on Spin rows of the table (0.20); other rows hold 0.
            /// </summary>
            public float aimSpinSpeed;
            /// <summary>
            /// Non-zero only on Occilate rows: 1.0 for the missile turrets and 0.2 for the lasers.
            /// </summary>
            public float aimOccilateAngle;
            /// <summary>
            /// Set on Radial, Sweep and oscillating Salvo rows, with values from 10 to 20; zero
            /// elsewhere.
            /// </summary>
            public int fireNumRadialShots;
            /// <summary>
            /// Set on Salvo rows and on some Radial and Sweep rows as well, for example 18 radial
            /// with 10 salvo shots on the Disc radial rows.
            /// </summary>
            public int fireNumSalvoShots;
            /// <summary>
            /// 1.0 on every Beam salvo row and 0 on all others.
            /// </summary>
            public float fireBeamTime;
            /// <summary>
            /// Ship type spawned by Launch turret rows; every other row holds NumTypes here.
            /// </summary>
            public Enums.EshipType fireLaunchShipType;
            /// <summary>
            /// When true, setNewTurret skips the row unless game.ultra is set; in the table it is
            /// set on all Launch and Lightening rows of the two boss groups.
            /// </summary>
            public bool ultraOnly;
        };


        /// <summary>
        /// Rows are grouped by owning ship type and end with a sentinel whose shipType is NumTypes;
        /// the constructor counts rows up to the first such row, so any rows after it would be
        /// ignored. Row order does not decide picks, since setNewTurret searches through the
        /// shuffled randIdx. Repeated rows, such as the duplicated laser rows, let the same setup
        /// be handed out more than once per cycle. Each boss group holds 26 rows and snake body and
        /// flock arm 3 each, so libSize comes to 58.
        /// </summary>
        Sturret[] turretLib = {
            // === Super Boss =======================================================================================================
            new Sturret(Enums.EshipType.EshipType_SuperBoss, Enums.EshipElement.EshipElement_MissileTurret, Enums.EturretAimType.EturretAimType_TrackPlayer, Enums.EturretProjectileType.EturretProjectileType_AiBlob,     Enums.EturretSalvoType.EturretSalvoType_Salvo,     0.0f, 0.0f,  0, 7,  0.0f, Enums.EshipType.EshipType_NumTypes),
            new Sturret(Enums.EshipType.EshipType_SuperBoss, Enums.EshipElement.EshipElement_RadialMissleTurret,    Enums.EturretAimType.EturretAimType_Spin,        Enums.EturretProjectileType.EturretProjectileType_AiBlob,     Enums.EturretSalvoType.EturretSalvoType_Radial,    0.20f,0.0f, 18, 0,  0.0f, Enums.EshipType.EshipType_NumTypes),  
            new Sturret(Enums.EshipType.EshipType_SuperBoss, Enums.EshipElement.EshipElement_MissileTurret,         Enums.EturretAimType.EturretAimType_TrackPlayer, Enums.EturretProjectileType.EturretProjectileType_AiBlob,     Enums.EturretSalvoType.EturretSalvoType_Sweep,     0.0f, 0.0f,  18,0,  0.0f, Enums.EshipType.EshipType_NumTypes),         
            new Sturret(Enums.EshipType.EshipType_SuperBoss, Enums.EshipElement.EshipElement_MissileTurret,         Enums.EturretAimType.EturretAimType_Occilate,    Enums.EturretProjectileType.EturretProjectileType_AiBlob,     Enums.EturretSalvoType.EturretSalvoType_Salvo,     0.0f, 1.0f,  18,10, 0.0f, Enums.EshipType.EshipType_NumTypes),   

            new Sturret(Enums.EshipType.EshipType_SuperBoss, Enums.EshipElement.EshipElement_MissileTurret,         Enums.EturretAimType.EturretAimType_TrackPlayer, Enums.EturretProjectileType.EturretProjectileType_Missile,    Enums.EturretSalvoType.EturretSalvoType_Salvo,     0.0f, 0.0f,  0, 10,  0.0f, Enums.EshipType.EshipType_NumTypes),
            new Sturret(Enums.EshipType.EshipType_SuperBoss, Enums.EshipElement.EshipElement_RadialMissleTurret,    Enums.EturretAimType.EturretAimType_Spin,        Enums.EturretProjectileType.EturretProjectileType_Missile,    Enums.EturretSalvoType.EturretSalvoType_Radial,    0.20f,0.0f, 18, 0,  0.0f, Enums.EshipType.EshipType_NumTypes),  
            new Sturret(Enums.EshipType.EshipType_SuperBoss, Enums.EshipElement.EshipElement_MissileTurret,         Enums.EturretAimType.EturretAimType_TrackPlayer, Enums.EturretProjectileType.EturretProjectileType_Missile,    Enums.EturretSalvoType.EturretSalvoType_Sweep,     0.0f, 0.0f,  18,0,  0.0f, Enums.EshipType.EshipType_NumTypes),         
            new Sturret(Enums.EshipType.EshipType_SuperBoss, Enums.EshipElement.EshipElement_MissileTurret,         Enums.EturretAimType.EturretAimType_Occilate,    Enums.EturretProjectileType.EturretProjectileType_Missile,    Enums.EturretSalvoType.EturretSalvoType_Salvo,     0.0f, 1.0f,  18,10, 0.0f, Enums.EshipType.EshipType_NumTypes),   

            new Sturret(Enums.EshipType.EshipType_SuperBoss, Enums.EshipElement.EshipElement_LaserTurret,           Enums.EturretAimType.EturretAimType_TrackPlayer, Enums.EturretProjectileType.EturretProjectileType_Beam,       Enums.EturretSalvoType.EturretSalvoType_Beam,      0.0f, 0.0f,  0, 0,  1.0f, Enums.EshipType.EshipType_NumTypes),
            new Sturret(Enums.EshipType.EshipType_SuperBoss, Enums.EshipElement.EshipElement_LaserTurret,           Enums.EturretAimType.EturretAimType_TrackPlayer, Enums.EturretProjectileType.EturretProjectileType_BeamSplit,  Enums.EturretSalvoType.EturretSalvoType_Beam,      0.0f, 0.0f,  0, 0,  1.0f, Enums.EshipType.EshipType_NumTypes),   
            new Sturret(Enums.EshipType.EshipType_SuperBoss, Enums.EshipElement.EshipElement_LaserTurret,           Enums.EturretAimType.EturretAimType_Occilate,    Enums.EturretProjectileType.EturretProjectileType_Beam,       Enums.EturretSalvoType.EturretSalvoType_Beam,      0.0f, 0.2f,  0, 0,  1.0f, Enums.EshipType.EshipType_NumTypes),  
            new Sturret(Enums.EshipType.EshipType_SuperBoss, Enums.EshipElement.EshipElement_LaserTurret,           Enums.EturretAimType.EturretAimType_TrackPlayer, Enums.EturretProjectileType.EturretProjectileType_Beam,       Enums.EturretSalvoType.EturretSalvoType_Beam,      0.0f, 0.0f,  0, 0,  1.0f, Enums.EshipType.EshipType_NumTypes),
            new Sturret(Enums.EshipType.EshipType_SuperBoss, Enums.EshipElement.EshipElement_LaserTurret,           Enums.EturretAimType.EturretAimType_TrackPlayer, Enums.EturretProjectileType.EturretProjectileType_BeamSplit,  Enums.EturretSalvoType.EturretSalvoType_Beam,      0.0f, 0.0f,  0, 0,  1.0f, Enums.EshipType.EshipType_NumTypes),   
            new Sturret(Enums.EshipType.EshipType_SuperBoss, Enums.EshipElement.EshipElement_LaserTurret,           Enums.EturretAimType.EturretAimType_Occilate,    Enums.EturretProjectileType.EturretProjectileType_Beam,       Enums.EturretSalvoType.EturretSalvoType_Beam,      0.0f, 0.2f,  0, 0,  1.0f, Enums.EshipType.EshipType_NumTypes),  

            new Sturret(Enums.EshipType.EshipType_SuperBoss, Enums.EshipElement.EshipElement_MissileTurret,         Enums.EturretAimType.EturretAimType_TrackPlayer, Enums.EturretProjectileType.EturretProjectileType_Disc,       Enums.EturretSalvoType.EturretSalvoType_Salvo,     0.0f, 0.0f,  0, 10,  0.0f, Enums.EshipType.EshipType_NumTypes),
            new Sturret(Enums.EshipType.EshipType_SuperBoss, Enums.EshipElement.EshipElement_MissileTurret,         Enums.EturretAimType.EturretAimType_TrackPlayer, Enums.EturretProjectileType.EturretProjectileType_Disc,       Enums.EturretSalvoType.EturretSalvoType_Sweep,     0.0f, 0.0f,  18,0,  0.0f, Enums.EshipType.EshipType_NumTypes),         
            new Sturret(Enums.EshipType.EshipType_SuperBoss, Enums.EshipElement.EshipElement_RadialMissleTurret,    Enums.EturretAimType.EturretAimType_Spin,        Enums.EturretProjectileType.EturretProjectileType_Disc,       Enums.EturretSalvoType.EturretSalvoType_Radial,    0.20f,0.0f, 18, 10,  0.0f, Enums.EshipType.EshipType_NumTypes),  

            new Sturret(Enums.EshipType.EshipType_SuperBoss, Enums.EshipElement.EshipElement_LaunchTurret,           Enums.EturretAimType.EturretAimType_TrackPlayer, Enums.EturretProjectileType.EturretProjectileType_Ship,       Enums.EturretSalvoType.EturretSalvoType_Salvo,     0.0f, 0.0f,  0, 7,  0.0f, Enums.EshipType.EshipType_Scout,    true),
            new Sturret(Enums.EshipType.EshipType_SuperBoss, Enums.EshipElement.EshipElement_LaunchTurret,           Enums.EturretAimType.EturretAimType_TrackPlayer, Enums.EturretProjectileType.EturretProjectileType_Ship,       Enums.EturretSalvoType.EturretSalvoType_Salvo,     0.0f, 0.0f,  0, 10,  0.0f, Enums.EshipType.EshipType_Mine,      true),
            new Sturret(Enums.EshipType.EshipType_SuperBoss, Enums.EshipElement.EshipElement_LaunchTurret,           Enums.EturretAimType.EturretAimType_TrackPlayer, Enums.EturretProjectileType.EturretProjectileType_Ship,       Enums.EturretSalvoType.EturretSalvoType_Sweep,     0.0f, 0.0f,  20,15,  0.0f, Enums.EshipType.EshipType_FlockBlob, true),
            new Sturret(Enums.EshipType.EshipType_SuperBoss, Enums.EshipElement.EshipElement_LaunchTurret,           Enums.EturretAimType.EturretAimType_TrackPlayer, Enums.EturretProjectileType.EturretProjectileType_Ship,       Enums.EturretSalvoType.EturretSalvoType_Salvo,     0.0f, 0.0f,  0, 7,  0.0f, Enums.EshipType.EshipType_ArmedScout, true),
            new Sturret(Enums.EshipType.EshipType_SuperBoss, Enums.EshipElement.EshipElement_LaunchTurret,           Enums.EturretAimType.EturretAimType_TrackPlayer, Enums.EturretProjectileType.EturretProjectileType_Ship,       Enums.EturretSalvoType.EturretSalvoType_Salvo,     0.0f, 0.0f,  0, 7,  0.0f, Enums.EshipType.EshipType_Fighter,   true),

            new Sturret(Enums.EshipType.EshipType_SuperBoss, Enums.EshipElement.EshipElement_LighteningTurret,       Enums.EturretAimType.EturretAimType_TrackPlayer, Enums.EturretProjectileType.EturretProjectileType_LighteningPull,  Enums.EturretSalvoType.EturretSalvoType_Constant,    0.0f, 0.0f,  0, 0,  0.0f, Enums.EshipType.EshipType_NumTypes, true),
            new Sturret(Enums.EshipType.EshipType_SuperBoss, Enums.EshipElement.EshipElement_LighteningTurret,       Enums.EturretAimType.EturretAimType_TrackPlayer, Enums.EturretProjectileType.EturretProjectileType_LighteningPush,  Enums.EturretSalvoType.EturretSalvoType_Constant,    0.0f, 0.0f,  0, 0,  0.0f, Enums.EshipType.EshipType_NumTypes, true),
            new Sturret(Enums.EshipType.EshipType_SuperBoss, Enums.EshipElement.EshipElement_LighteningTurret,       Enums.EturretAimType.EturretAimType_TrackPlayer, Enums.EturretProjectileType.EturretProjectileType_LighteningPull,  Enums.EturretSalvoType.EturretSalvoType_Constant,    0.0f, 0.0f,  0, 0,  0.0f, Enums.EshipType.EshipType_NumTypes, true),
            new Sturret(Enums.EshipType.EshipType_SuperBoss, Enums.EshipElement.EshipElement_LighteningTurret,       Enums.EturretAimType.EturretAimType_TrackPlayer, Enums.EturretProjectileType.EturretProjectileType_LighteningPush,  Enums.EturretSalvoType.EturretSalvoType_Constant,    0.0f, 0.0f,  0, 0,  0.0f, Enums.EshipType.EshipType_NumTypes, true),

            // === Mini Boss =======================================================================================================
            new Sturret(Enums.EshipType.EshipType_MiniBoss, Enums.EshipElement.EshipElement_MissileTurret,         Enums.EturretAimType.EturretAimType_TrackPlayer, Enums.EturretProjectileType.EturretProjectileType_AiBlob,     Enums.EturretSalvoType.EturretSalvoType_Salvo,     0.0f, 0.0f,  0, 7,  0.0f, Enums.EshipType.EshipType_NumTypes),
            new Sturret(Enums.EshipType.EshipType_MiniBoss, Enums.EshipElement.EshipElement_RadialMissleTurret,    Enums.EturretAimType.EturretAimType_Spin,        Enums.EturretProjectileType.EturretProjectileType_AiBlob,     Enums.EturretSalvoType.EturretSalvoType_Radial,    0.20f,0.0f, 18, 0,  0.0f, Enums.EshipType.EshipType_NumTypes),  
            new Sturret(Enums.EshipType.EshipType_MiniBoss, Enums.EshipElement.EshipElement_MissileTurret,         Enums.EturretAimType.EturretAimType_TrackPlayer, Enums.EturretProjectileType.EturretProjectileType_AiBlob,     Enums.EturretSalvoType.EturretSalvoType_Sweep,     0.0f, 0.0f,  18,0,  0.0f, Enums.EshipType.EshipType_NumTypes),         
            new Sturret(Enums.EshipType.EshipType_MiniBoss, Enums.EshipElement.EshipElement_MissileTurret,         Enums.EturretAimType.EturretAimType_Occilate,    Enums.EturretProjectileType.EturretProjectileType_AiBlob,     Enums.EturretSalvoType.EturretSalvoType_Salvo,     0.0f, 1.0f,  18,10, 0.0f, Enums.EshipType.EshipType_NumTypes),   

            new Sturret(Enums.EshipType.EshipType_MiniBoss, Enums.EshipElement.EshipElement_MissileTurret,         Enums.EturretAimType.EturretAimType_TrackPlayer, Enums.EturretProjectileType.EturretProjectileType_Missile,    Enums.EturretSalvoType.EturretSalvoType_Salvo,     0.0f, 0.0f,  0, 10,  0.0f, Enums.EshipType.EshipType_NumTypes),
            new Sturret(Enums.EshipType.EshipType_MiniBoss, Enums.EshipElement.EshipElement_RadialMissleTurret,    Enums.EturretAimType.EturretAimType_Spin,        Enums.EturretProjectileType.EturretProjectileType_Missile,    Enums.EturretSalvoType.EturretSalvoType_Radial,    0.20f,0.0f, 18, 0,  0.0f, Enums.EshipType.EshipType_NumTypes),  
            new Sturret(Enums.EshipType.EshipType_MiniBoss, Enums.EshipElement.EshipElement_MissileTurret,         Enums.EturretAimType.EturretAimType_TrackPlayer, Enums.EturretProjectileType.EturretProjectileType_Missile,    Enums.EturretSalvoType.EturretSalvoType_Sweep,     0.0f, 0.0f,  18,0,  0.0f, Enums.EshipType.EshipType_NumTypes),         
            new Sturret(Enums.EshipType.EshipType_MiniBoss, Enums.EshipElement.EshipElement_MissileTurret,         Enums.EturretAimType.EturretAimType_Occilate,    Enums.EturretProjectileType.EturretProjectileType_Missile,    Enums.EturretSalvoType.EturretSalvoType_Salvo,     0.0f, 1.0f,  18,10, 0.0f, Enums.EshipType.EshipType_NumTypes),   

            new Sturret(Enums.EshipType.EshipType_MiniBoss, Enums.EshipElement.EshipElement_LaserTurret,           Enums.EturretAimType.EturretAimType_TrackPlayer, Enums.EturretProjectileType.EturretProjectileType_Beam,       Enums.EturretSalvoType.EturretSalvoType_Beam,      0.0f, 0.0f,  0, 0,  1.0f, Enums.EshipType.EshipType_NumTypes),
            new Sturret(Enums.EshipType.EshipType_MiniBoss, Enums.EshipElement.EshipElement_LaserTurret,           Enums.EturretAimType.EturretAimType_TrackPlayer, Enums.EturretProjectileType.EturretProjectileType_BeamSplit,  Enums.EturretSalvoType.EturretSalvoType_Beam,      0.0f, 0.0f,  0, 0,  1.0f, Enums.EshipType.EshipType_NumTypes),   
            new Sturret(Enums.EshipType.EshipType_MiniBoss, Enums.EshipElement.EshipElement_LaserTurret,           Enums.EturretAimType.EturretAimType_Occilate,    Enums.EturretProjectileType.EturretProjectileType_Beam,       Enums.EturretSalvoType.EturretSalvoType_Beam,      0.0f, 0.2f,  0, 0,  1.0f, Enums.EshipType.EshipType_NumTypes),  
            new Sturret(Enums.EshipType.EshipType_MiniBoss, Enums.EshipElement.EshipElement_LaserTurret,           Enums.EturretAimType.EturretAimType_TrackPlayer, Enums.EturretProjectileType.EturretProjectileType_Beam,       Enums.EturretSalvoType.EturretSalvoType_Beam,      0.0f, 0.0f,  0, 0,  1.0f, Enums.EshipType.EshipType_NumTypes),
            new Sturret(Enums.EshipType.EshipType_MiniBoss, Enums.EshipElement.EshipElement_LaserTurret,           Enums.EturretAimType.EturretAimType_TrackPlayer, Enums.EturretProjectileType.EturretProjectileType_BeamSplit,  Enums.EturretSalvoType.EturretSalvoType_Beam,      0.0f, 0.0f,  0, 0,  1.0f, Enums.EshipType.EshipType_NumTypes),   
            new Sturret(Enums.EshipType.EshipType_MiniBoss, Enums.EshipElement.EshipElement_LaserTurret,           Enums.EturretAimType.EturretAimType_Occilate,    Enums.EturretProjectileType.EturretProjectileType_Beam,       Enums.EturretSalvoType.EturretSalvoType_Beam,      0.0f, 0.2f,  0, 0,  1.0f, Enums.EshipType.EshipType_NumTypes),  

            new Sturret(Enums.EshipType.EshipType_MiniBoss, Enums.EshipElement.EshipElement_MissileTurret,         Enums.EturretAimType.EturretAimType_TrackPlayer, Enums.EturretProjectileType.EturretProjectileType_Disc,       Enums.EturretSalvoType.EturretSalvoType_Salvo,     0.0f, 0.0f,  0, 10,  0.0f, Enums.EshipType.EshipType_NumTypes),
            new Sturret(Enums.EshipType.EshipType_MiniBoss, Enums.EshipElement.EshipElement_MissileTurret,         Enums.EturretAimType.EturretAimType_TrackPlayer, Enums.EturretProjectileType.EturretProjectileType_Disc,       Enums.EturretSalvoType.EturretSalvoType_Sweep,     0.0f, 0.0f,  18,0,  0.0f, Enums.EshipType.EshipType_NumTypes),         
            new Sturret(Enums.EshipType.EshipType_MiniBoss, Enums.EshipElement.EshipElement_RadialMissleTurret,    Enums.EturretAimType.EturretAimType_Spin,        Enums.EturretProjectileType.EturretProjectileType_Disc,       Enums.EturretSalvoType.EturretSalvoType_Radial,    0.20f,0.0f, 18, 10,  0.0f, Enums.EshipType.EshipType_NumTypes),  

            new Sturret(Enums.EshipType.EshipType_MiniBoss, Enums.EshipElement.EshipElement_LaunchTurret,           Enums.EturretAimType.EturretAimType_TrackPlayer, Enums.EturretProjectileType.EturretProjectileType_Ship,       Enums.EturretSalvoType.EturretSalvoType_Salvo,     0.0f, 0.0f,  0, 7,  0.0f, Enums.EshipType.EshipType_Scout,    true),
            new Sturret(Enums.EshipType.EshipType_MiniBoss, Enums.EshipElement.EshipElement_LaunchTurret,           Enums.EturretAimType.EturretAimType_TrackPlayer, Enums.EturretProjectileType.EturretProjectileType_Ship,       Enums.EturretSalvoType.EturretSalvoType_Salvo,     0.0f, 0.0f,  0, 10,  0.0f, Enums.EshipType.EshipType_Mine,      true),
            new Sturret(Enums.EshipType.EshipType_MiniBoss, Enums.EshipElement.EshipElement_LaunchTurret,           Enums.EturretAimType.EturretAimType_TrackPlayer, Enums.EturretProjectileType.EturretProjectileType_Ship,       Enums.EturretSalvoType.EturretSalvoType_Sweep,     0.0f, 0.0f,  20,15,  0.0f, Enums.EshipType.EshipType_FlockBlob, true),
            new Sturret(Enums.EshipType.EshipType_MiniBoss, Enums.EshipElement.EshipElement_LaunchTurret,           Enums.EturretAimType.EturretAimType_TrackPlayer, Enums.EturretProjectileType.EturretProjectileType_Ship,       Enums.EturretSalvoType.EturretSalvoType_Salvo,     0.0f, 0.0f,  0, 7,  0.0f, Enums.EshipType.EshipType_ArmedScout, true),
            new Sturret(Enums.EshipType.EshipType_MiniBoss, Enums.EshipElement.EshipElement_LaunchTurret,           Enums.EturretAimType.EturretAimType_TrackPlayer, Enums.EturretProjectileType.EturretProjectileType_Ship,       Enums.EturretSalvoType.EturretSalvoType_Salvo,     0.0f, 0.0f,  0, 7,  0.0f, Enums.EshipType.EshipType_Fighter,   true),

            new Sturret(Enums.EshipType.EshipType_MiniBoss, Enums.EshipElement.EshipElement_LighteningTurret,       Enums.EturretAimType.EturretAimType_TrackPlayer, Enums.EturretProjectileType.EturretProjectileType_LighteningPull,  Enums.EturretSalvoType.EturretSalvoType_Constant,    0.0f, 0.0f,  0, 0,  0.0f, Enums.EshipType.EshipType_NumTypes, true),
            new Sturret(Enums.EshipType.EshipType_MiniBoss, Enums.EshipElement.EshipElement_LighteningTurret,       Enums.EturretAimType.EturretAimType_TrackPlayer, Enums.EturretProjectileType.EturretProjectileType_LighteningPush,  Enums.EturretSalvoType.EturretSalvoType_Constant,    0.0f, 0.0f,  0, 0,  0.0f, Enums.EshipType.EshipType_NumTypes, true),
            new Sturret(Enums.EshipType.EshipType_MiniBoss, Enums.EshipElement.EshipElement_LighteningTurret,       Enums.EturretAimType.EturretAimType_TrackPlayer, Enums.EturretProjectileType.EturretProjectileType_LighteningPull,  Enums.EturretSalvoType.EturretSalvoType_Constant,    0.0f, 0.0f,  0, 0,  0.0f, Enums.EshipType.EshipType_NumTypes, true),
            new Sturret(Enums.EshipType.EshipType_MiniBoss, Enums.EshipElement.EshipElement_LighteningTurret,       Enums.EturretAimType.EturretAimType_TrackPlayer, Enums.EturretProjectileType.EturretProjectileType_LighteningPush,  Enums.EturretSalvoType.EturretSalvoType_Constant,    0.0f, 0.0f,  0, 0,  0.0f, Enums.EshipType.EshipType_NumTypes, true),

            // === Snake body ======================================================================================================
            new Sturret(Enums.EshipType.EshipType_SnakeBody, Enums.EshipElement.EshipElement_MissileTurret,         Enums.EturretAimType.EturretAimType_TrackPlayer, Enums.EturretProjectileType.EturretProjectileType_AiBlob,     Enums.EturretSalvoType.EturretSalvoType_1Shot,     0.0f, 0.0f,  0, 0,  0.0f, Enums.EshipType.EshipType_NumTypes),
            new Sturret(Enums.EshipType.EshipType_SnakeBody, Enums.EshipElement.EshipElement_MissileTurret,         Enums.EturretAimType.EturretAimType_TrackPlayer, Enums.EturretProjectileType.EturretProjectileType_Missile,    Enums.EturretSalvoType.EturretSalvoType_1Shot,     0.0f, 0.0f,  0, 0,  0.0f, Enums.EshipType.EshipType_NumTypes),  
            new Sturret(Enums.EshipType.EshipType_SnakeBody, Enums.EshipElement.EshipElement_MissileTurret,         Enums.EturretAimType.EturretAimType_TrackPlayer, Enums.EturretProjectileType.EturretProjectileType_Disc,       Enums.EturretSalvoType.EturretSalvoType_1Shot,     0.0f, 0.0f,  0, 0,  0.0f, Enums.EshipType.EshipType_NumTypes),  

            // === Flock boss arm ==================================================================================================            
            new Sturret(Enums.EshipType.EshipType_FlockBossArmSegment, Enums.EshipElement.EshipElement_MissileTurret,         Enums.EturretAimType.EturretAimType_TrackPlayer, Enums.EturretProjectileType.EturretProjectileType_AiBlob,     Enums.EturretSalvoType.EturretSalvoType_Salvo,     0.0f, 0.0f,  0, 8,  0.0f, Enums.EshipType.EshipType_NumTypes),
            new Sturret(Enums.EshipType.EshipType_FlockBossArmSegment, Enums.EshipElement.EshipElement_MissileTurret,         Enums.EturretAimType.EturretAimType_TrackPlayer, Enums.EturretProjectileType.EturretProjectileType_Missile,    Enums.EturretSalvoType.EturretSalvoType_Salvo,     0.0f, 0.0f,  0, 4,  0.0f, Enums.EshipType.EshipType_NumTypes),  
            new Sturret(Enums.EshipType.EshipType_FlockBossArmSegment, Enums.EshipElement.EshipElement_RadialMissleTurret,    Enums.EturretAimType.EturretAimType_Spin,            Enums.EturretProjectileType.EturretProjectileType_AiBlob,     Enums.EturretSalvoType.EturretSalvoType_Radial,    0.20f, 0.0f,  10,0,  0.0f, Enums.EshipType.EshipType_NumTypes),  

            new Sturret(Enums.EshipType.EshipType_NumTypes, Enums.EshipElement.EshipElement_NumTypes,               Enums.EturretAimType.EturretAimType_TrackPlayer, Enums.EturretProjectileType.EturretProjectileType_AiBlob,     Enums.EturretSalvoType.EturretSalvoType_1Shot,     0.0f, 0.0f,  0, 0,  0.0f, Enums.EshipType.EshipType_NumTypes),
        };

        /// <summary>
        /// Number of real rows, excluding the sentinel; every loop and modulo in the class ranges
        /// over it.
        /// </summary>
        int libSize;

        /// <summary>
        /// Both index arrays are sized by this, so libSize must stay below it.
        /// </summary>
        private const int MaxRandIdx = 100; // Max number of turrets in library
        /// <summary>
        /// Permutation of row indices 0 to libSize-1 built by reset; slots at libSize and beyond
        /// are never read.
        /// </summary>
        int[] randIdx = new int[MaxRandIdx];
        /// <summary>
        /// Indexed by table row, not by shuffle position; set when setNewTurret hands that row out.
        /// </summary>
        bool[] usedIdx = new bool[MaxRandIdx];
        /// <summary>
        /// Table row index, not a randIdx position, that setupCurrentTurret copies; it is 0 after
        /// reset and after a failed search.
        /// </summary>
        int currTurret;
        /// <summary>
        /// Set only by init; reset and setNewTurret dereference it, so init must run before either
        /// is called.
        /// </summary>
        Game1 game;


        // Constructor
        public CturretLib() {

            // Find size of library
            int turretIdx = 0;
            // Counts rows up to the sentinel; if the sentinel were missing, the index would run
            // past the array end and throw IndexOutOfRangeException.
            while (turretLib[turretIdx].shipType != Enums.EshipType.EshipType_NumTypes) { turretIdx++; }
            libSize = turretIdx;
            // Guards the fixed 100-slot index arrays, which must hold every real row.
            if (libSize >= MaxRandIdx) { game.error("Too many turrets in lib"); }
        }


        // Initialize
        public void init(Game1 gamePtr) {
            // Must be stored before reset, which reads game.music, game.online and game.gameMgr.
            game = gamePtr;
            reset();
        }


        // Reset library
        public void reset() {
            // Logs the online shuffle offset; integer division by 100 means, for example, any
            // value from 500 to 599 gives 5.
            game.debugMsg("=== reset Turret = " + (game.music.currMagicNumber / 100));

            // Init rand index
            int i;
            // Starting from the identity order makes the result depend only on the swap sequence,
            // not on earlier shuffles or picks.
            for (i = 0; i < libSize; i++) { randIdx[i] = i; }

            // Mix index
            for (i = 0; i < 1000; i++) {
                // pos0 sweeps the table cyclically: with libSize 58, the 1000 passes visit 14
                // positions 18 times and the rest 17 times.
                int pos0 = i % libSize;
                int pos1;
                if (game.online) {
                    // Online, the gap between pos0 and pos1 is fixed by the magic number, so two
                    // runs with the same number build the same order. With currMagicNumber 500 and
                    // libSize 58, i=0 swaps 0 and 5, i=1 swaps 1 and 6, and i=57 swaps 57 and 4.
                    // C# % keeps the sign of its left operand, so pos1 is a valid index only while
                    // that sum is non-negative.
                    pos1 = (game.music.currMagicNumber / 100 + i) % libSize;
                }
                else {
                    // Offline, each of the 1000 swaps first calls incPatMagicNum and then reads
                    // getMagicNum, so one reset steps that number 1000 times.
                    game.gameMgr.incPatMagicNum();
                    pos1 = game.gameMgr.getMagicNum() % libSize;
                }
                // Swapping keeps randIdx a permutation, so each row still appears exactly once
                // whatever pos1 turns out to be.
                int temp = randIdx[pos0];
                randIdx[pos0] = randIdx[pos1];
                randIdx[pos1] = temp;
            }

            // A fresh order starts a new cycle: all rows become available again, and currTurret
            // points at row 0 until setNewTurret picks.
            clearUsed();
            currTurret = 0;
        }


        // Mix up turrets in library
        public void onlineMixTurrets() {
            int i, pos0, pos1, temp;
            game.debugMsg("=== mix Turret");
            // Fixed offset 5, the same as reset uses online when currMagicNumber / 100 is 5. Here
            // it is applied on top of the current order rather than the identity, so each call
            // moves the order further.
            int startmagicnum = 5;
            // Same cyclic swap pattern as the online branch of reset: i=0 swaps 0 and 5, i=1 swaps
            // 1 and 6, wrapping at libSize.
            for (i = 0; i < 1000; i++) {
                pos0 = i % libSize;
                pos1 = (startmagicnum + i) % libSize;
                temp = randIdx[pos0];
                randIdx[pos0] = randIdx[pos1];
                randIdx[pos1] = temp;
            }
            // Restarts the cycle exactly as reset does, so rows handed out before the mix can be
            // picked again.
            clearUsed();
            currTurret = 0;
        }


        // Set up a ships turret, takes turret from library
        public void setupCurrentTurret(Cship ship, int idx, bool bAimAtPlayer1) {

            // Outside co-op the caller's flag is overridden, so setTurretType always receives
            // false there.
            if (!game.coop) {
                bAimAtPlayer1 = false;
            }

            // Curr rand idx
            Sturret turret = turretLib[currTurret];
            // Uses the row last chosen by setNewTurret; if it is called straight after reset, it
            // copies row 0, the first Super Boss salvo turret. Aim, projectile and salvo kinds go
            // through setTurretType, and the other fields are written directly into the element at
            // idx, which must be a valid index of ship.elementInst.
            ship.setTurretType(idx, bAimAtPlayer1, turret.aimType, turret.projectiveType, turret.salvoType);
            // The slot takes the element kind of the row, for example LaserTurret for the beam
            // rows.
            ship.elementInst[idx].type = turret.shipElementType;
            ship.elementInst[idx].turretAimSpinSpeed = turret.aimSpinSpeed;
            ship.elementInst[idx].turretAimOccilateAngle = turret.aimOccilateAngle;
            ship.elementInst[idx].turretFireNumRadialShots = turret.fireNumRadialShots;
            ship.elementInst[idx].turretFireNumSalvoShots = turret.fireNumSalvoShots;
            ship.elementInst[idx].turretFireBeamTime = turret.fireBeamTime;
            // shipType and ultraOnly are not copied; they only steer selection in setNewTurret.
            ship.elementInst[idx].turretFireLaunchShipType = turret.fireLaunchShipType;           
        }


        // Set new turret
        public void setNewTurret(Enums.EshipType shipType) {
            
            // The search follows the shuffled order, so the first acceptable row in randIdx wins
            // and the result changes with each shuffle.
            for (int i = 0; i < libSize; i++) {
                int idx = randIdx[i];
                // Skips rows already handed out in this cycle.
                if (!usedIdx[idx]) {
                    // Ultra-only rows are eligible only when game.ultra is set.
                    if (game.ultra || (!turretLib[idx].ultraOnly)) {
                        // Online, both beam projectile kinds are excluded. For Super Boss this
                        // leaves 11 of 26 rows online without ultra, 20 online with ultra, 17
                        // offline without ultra and all 26 offline with ultra.
                        if (!game.online || turretLib[idx].projectiveType != Enums.EturretProjectileType.EturretProjectileType_Beam) {
                            if (!game.online || turretLib[idx].projectiveType != Enums.EturretProjectileType.EturretProjectileType_BeamSplit) { 
                                // The ship type must match exactly; the sentinel sits at index
                                // libSize, outside the range of i, so it is never picked.
                                if (turretLib[idx].shipType == shipType) {
                                    // Marking the row before returning keeps it from being picked
                                    // again until clearUsed runs.
                                    usedIdx[idx] = true;
                                    currTurret = idx;
                                    return;
                                }
                            }
                        }
                    }
                }
            }
            // Reached when no row fits, for example on a fourth snake-body request in one cycle,
            // since that group has three rows. If game.error returns, currTurret falls back to row
            // 0, a Super Boss row, whatever shipType was asked for.
            game.error("All turrests used");
            currTurret = 0;
        }
        /// <summary>
        /// Clears the flags of the libSize real rows only; reset and onlineMixTurrets call it to
        /// start a new cycle.
        /// </summary>
        public void clearUsed() {
            for (int i = 0; i < libSize; i++) { usedIdx[i] = false; }
        }
    }
}
