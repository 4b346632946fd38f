/*
 * Holds the per-instance state fields of a powerup.
 */
namespace Beat_Hazard_XNA
{
	public class Cpowerup
	{
		public bool inUse;
		public Enums.EpickupType type;
		public float timer;
		public int wingmanIdx;
		public float wingmanAng;
		public float missileTimer;
		public float reflectPulse;
	}
}
