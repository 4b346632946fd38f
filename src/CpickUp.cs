/*
 * Plain data record for one pickup: an in-use flag, its type, position, velocity, a timer and an
 * age.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Beat_Hazard_XNA
{
    public class CpickUp
    {
        // public:
        public bool inUse;
        public Enums.EpickupType type;
        public Vector2 pos = new Vector2();
        public Vector2 vel = new Vector2();
        public float timer;
        public float age;
    }
}
