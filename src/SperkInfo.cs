/*
 * Holds the fixed description of a perk: level count, costs in an array of MaxLevels entries, two
 * flags and a level step.
 */
namespace Beat_Hazard_XNA
{
    public class SperkInfo
    {
        public int      numLevels;

        public static int MaxLevels = 10;
        public int[]    cost;

        public bool     ultraOnly;
        public bool     alwaysEnabled;

        public float    levelStep;       

        public SperkInfo()
        {
            cost    = new int[SperkInfo.MaxLevels];
        }
    }
}
