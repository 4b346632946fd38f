/*
 * Holds one player's state for one perk: unlocked, enabled and the level bought.
 */
namespace Beat_Hazard_XNA
{
    public class SplayerPerks
    {
        public bool unlocked;
        public bool enabled;
        public int  levelBought;

        public SplayerPerks()
        {
        }
    }
}
