/*
 * Defines two plain data classes with public fields and no behaviour. SshipElement holds a ship
 * element's shared layout: type, sprite, a fixing offset, two weapon offsets and two wing offsets
 * with angles. SshipElementInst holds one element's live state: scale, damage, flash, draw
 * position, connection numbers, and the turret's aiming and firing settings and timers.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Beat_Hazard_XNA
{
    /// <summary>
    /// Layout template: its offsets and angles are stored as given, with no conversion here.
    /// </summary>
    public class SshipElement
    {
        public Enums.EshipElement type;
        public Vector2 fixOffest;
        public Vector2 weaponOffset1;
        public Vector2 weaponOffset2;
        public Vector2 wingOffset1;
        public float wing1Ang;
        public Vector2 wingOffset2;
        public float wing2Ang;
        public Enums.Esprite esprite;
    }

    /// <summary>
    /// Mutable per-element state, separate from the layout in SshipElement.
    /// </summary>
    public class SshipElementInst
    {
        public Enums.EshipElement type;
        public bool inUse;
        public float scale;
        public float damage;

        public int wingConnect1;
        public int wingConnect2;
        public int turretConnect1;
        public int turretConnect2;
        public float screenSize;
        public Vector2 drawPos;
        public float flash;

        public bool isTurret;
        public bool turretActive;

        public bool turretAimAtPlayer2;
        public float turretAimTimer;
        public float turretAimAttrib2;
        public float turretAimSpinSpeed;
        public float turretAimOccilateAngle;
        public float turretRot;

        /// <summary>
        /// Two firing timers and an attribute, alongside the radial, salvo, sweep, beam and launch
        /// settings that follow.
        /// </summary>
        public float turretFireTimer;
        public float turretFireTimer2;
        public float turretFireAttrib2;
        public int turretFireNumRadialShots;
        public int turretFireNumSalvoShots;
        public bool turretFireSweepRight;
        public float turretFireBeamTime;
        public Enums.EshipType turretFireLaunchShipType;
        public bool turretFireConstantActive;

        public Enums.EturretAimType turretAimType;
        public bool turretPauseAiming;

        public Enums.EturretProjectileType turretProjectileType;
        public Enums.EturretSalvoType turretSalvoType;
    }
}
