/*
 * Keeps a fixed pool of Cship slots, a table of ship-part layouts, a blob colour palette, pools of
 * snake and flock bosses, and a coarse screen grid that records which ships sit near a point. init
 * builds all of this once, loadContent then gives each layout entry a sprite by its position, and
 * reset frees every slot and spawns the player ship or ships into the lowest free slots. Each
 * frame, process rebuilds the grid while it ages and updates every slot, records the highest
 * in-use index in lastActiveIdx, sets the boss flag and then runs the active flocks. The draw and
 * counting loops stop at lastActiveIdx, so they depend on process having run first. New ships come
 * from createShip, and in an online game only the host creates them; clients place them at the
 * host's index through onlineCreateShip.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Beat_Hazard_XNA
{
    /// <summary>
    /// Owns every ship slot and the spatial grid, so any code that creates, finds or hit-tests
    /// ships goes through one instance of this class.
    /// </summary>
    public class CshipMgr
    {
        /// <summary>
        /// Size of the blob palette built in init; getShipColour reduces its index modulo this
        /// value, so the two must agree.
        /// </summary>
        private static int NumBlobColours = 100;
        private Game1 game;
        private Color[] blobCol;
        /// <summary>
        /// Cell edge in pixels. A ship is listed in every cell that its padded bounds overlap, and
        /// a point query reads only the single cell under that point.
        /// </summary>
        private static int GridSize = 30; // more = less iterations but more numships in each grid e.g. 4 laser turrents and 5 other ships..then collision calcs get bigger
        /// <summary>
        /// Integer division gives 42 columns (42 × 30 = 1260) and 24 rows. The grid is fixed to a
        /// 1280×720 layout and does not follow game.width or game.height.
        /// </summary>
        private static int GridNumX = 1280 / GridSize;
        private static int GridNumY = 720 / GridSize;
        /// <summary>
        /// When a cell already holds this many ids, further ships are left out of that cell only. A
        /// per-cell count therefore never exceeds 10, and getMaxShipInAnyGrid can report 10 at
        /// most.
        /// </summary>
        private static int MaxGrid = 10; // this is the most objects in a grid, note we can't do parts of objects..e.g. big boss ship may add an element in region several times causing issues

        /// <summary>
        /// Layout table filled by position in init, with sprites assigned in the same order by
        /// loadContent. The position of an entry, not its type field, decides which sprite it gets.
        /// </summary>
        public SshipElement[] element;
        /// <summary>
        /// Fixed-size pool. Slots are reused rather than reallocated, and a slot counts as live
        /// only while its inUse flag is set.
        /// </summary>
        public Cship[] ship;
        /// <summary>
        /// Recomputed from zero on every process call, counting the slots still in use after their
        /// own update that frame.
        /// </summary>
        public int numActiveShips;
        /// <summary>
        /// Highest slot index still in use after the last process. It stays 0 when nothing is live,
        /// so the bounded loops still visit slot 0.
        /// </summary>
        public int lastActiveIdx;
        /// <summary>
        /// Rebuilt on every process call. It is true when any live ship is a mini boss, a flock
        /// boss part, or the head of a snake boss that is not tiny.
        /// </summary>
        public bool bossActive;
        /// <summary>
        /// Set to 0 by init, reset and drawAllLightening; this class never increases it.
        /// </summary>
        public float numLighteningTurretContacts;
        /// <summary>
        /// Timer that process advances and wraps each frame to drive hitFlashCol.
        /// </summary>
        public float hitFlash;
        /// <summary>
        /// Red for the second half of each hitFlash cycle and black for the first half.
        /// </summary>
        public Color hitFlashCol;
        /// <summary>
        /// Pools searched by getFreeSnake and getFreeFlock; an entry is free while its active flag
        /// is false.
        /// </summary>
        public CsnakeBoss[] snakeBoss;
        public CflockBoss[] flockBoss;
        /// <summary>
        /// Per-cell count of valid entries in shipGrid. Only this array is cleared each frame, so
        /// shipGrid entries at or beyond the count are stale and must not be read.
        /// </summary>
        private int[,] shipGridNum;
        /// <summary>
        /// Ship ids per cell, indexed [column, row, entry], with entry kept below MaxGrid.
        /// </summary>
        private int[, ,] shipGrid;
        
        /// <summary>
        /// Does nothing; init must run before any other member, because every array is created
        /// there.
        /// </summary>
        public CshipMgr()
        {
             
        }

        public void init(Game1 gamePtr)
        {
            
            int i;

            // Kept for the HSV conversion below, for flock initialisation and for all later calls
            // into the game.
            game = gamePtr;

            // array of how many objects in each grid. Could actually be a maximum of MaxGrid but Ive left some headroom
            shipGrid = new int[GridNumX, GridNumY, MaxGrid];

            // array of what indexes are in each grid
            shipGridNum = new int[GridNumX, GridNumY];

            clearGrid();

            // Both counters start at zero, so the bounded loops in draw and drawAllLightening
            // visit only slot 0 until process runs.
            numActiveShips = 0;
            lastActiveIdx = 0;

            numLighteningTurretContacts = 0;

            // Every snake slot starts inactive. Unlike the flock slots below, no init is called on
            // them here.
            snakeBoss = new CsnakeBoss[Enums.MaxSnakeBosses];
            for (i = 0; i < Enums.MaxSnakeBosses; i++)
            {
                snakeBoss[i] = new CsnakeBoss();
                snakeBoss[i].active = false;
            }

            // Each flock slot is created inactive and given the game reference through its own
            // init before any flock can be handed out.
            flockBoss   = new CflockBoss[Enums.MaxFlockBosses];
            for (i = 0; i < Enums.MaxFlockBosses; i++)
            {
                flockBoss[i] = new CflockBoss();
                flockBoss[i].active = false;
                flockBoss[i].init(game);
            }

            // init colours
            {
                int c;
                // Saturation and value are fixed at 1, so only hue changes across the palette.
                // Entry c gets hue c × 360 / 100; for example c = 25 gives 90 degrees and c = 50
                // gives 180.
                Chsv tmpHsv = new Chsv();
                tmpHsv.s = 1.0f;
                tmpHsv.v = 1.0f;
                blobCol = new Color[NumBlobColours];
                for (c = 0; c < NumBlobColours; c++)
                {
                    blobCol[c] = new Color();
                    tmpHsv.h = c * 360;
                    tmpHsv.h /= NumBlobColours;
                    game.colourMgr.HSVtoRGB(tmpHsv, ref blobCol[c]);
                }
            }

            // Sized by the element-type count and filled below in a fixed order. Each block writes
            // its entry at the running index i.
            element = new SshipElement[(int)Enums.EshipElement.EshipElement_NumTypes];     

            // The blocks below must stay in the same order as the sprite list in loadContent.
            // Adding, removing or moving a block here without the matching change there gives
            // parts the wrong sprite or triggers the Missing sprite error.
            i = 0;
            element[i] = new SshipElement();
            element[i].type = Enums.EshipElement.EshipElement_Body;
            element[i].fixOffest = new Vector2(0, 0);
            element[i].weaponOffset1 = new Vector2(0, 0);
            element[i].weaponOffset2 = new Vector2(0, 0);
            // Wing mount points sit at x = +22 and x = -22, mirrored about the body centre.
            element[i].wingOffset1 = new Vector2(22, 0);
            element[i].wing1Ang = MathHelper.ToRadians(0);
            element[i].wingOffset2 = new Vector2(-22, 0);
            element[i].wing2Ang = MathHelper.ToRadians(0);

            i++;
            element[i] = new SshipElement();
            element[i].type = Enums.EshipElement.EshipElement_RightWing;
            // The right and left wing entries mirror each other in x: fix offsets of +20 and -20,
            // and weapon offsets of -12 and +12.
            element[i].fixOffest = new Vector2(20, 12);
            element[i].weaponOffset1 = new Vector2(-12, -40); // missile height left = 28, height right = 68, middle = 52
            element[i].weaponOffset2 = new Vector2(0, -10);
            element[i].wingOffset1 = new Vector2(0, 0);
            element[i].wing1Ang = 0;
            element[i].wingOffset2 = new Vector2(0, 0);
            element[i].wing1Ang = 0;

            i++;
            element[i] = new SshipElement();
            element[i].type = Enums.EshipElement.EshipElement_LeftWing;
            element[i].fixOffest = new Vector2(-20, 12);
            element[i].weaponOffset1 = new Vector2(12, -40);// missile height left = 28, height right = 68, middle = 52
            element[i].weaponOffset2 = new Vector2(-0, -10);
            element[i].wingOffset1 = new Vector2(0, 0);
            element[i].wing1Ang = 0;
            element[i].wingOffset2 = new Vector2(0, 0);
            element[i].wing1Ang = 0;

            i++;
            element[i] = new SshipElement();
            element[i].type = Enums.EshipElement.EshipElement_BossBody;
            element[i].fixOffest = new Vector2(0, 0);
            element[i].weaponOffset1 = new Vector2(0, 0);
            element[i].weaponOffset2 = new Vector2(0, 0);
            // The boss body mounts its wings much further out than the standard body, at x = ±120
            // instead of ±22.
            element[i].wingOffset1 = new Vector2(120, 0);
            element[i].wing1Ang = MathHelper.ToRadians(0);
            element[i].wingOffset2 = new Vector2(-120, 0);
            element[i].wing2Ang = MathHelper.ToRadians(0);

            i++;
            element[i] = new SshipElement();
            element[i].type = Enums.EshipElement.EshipElement_BossWingRight;
            element[i].fixOffest = new Vector2(-10, 25);
            element[i].weaponOffset1 = new Vector2(0, -5);
            element[i].weaponOffset2 = new Vector2(-70, -40);
            element[i].wingOffset1 = new Vector2(0, 0);
            element[i].wing1Ang = 0;
            element[i].wingOffset2 = new Vector2(0, 0);
            element[i].wing1Ang = 0;

            i++;
            element[i] = new SshipElement();
            element[i].type = Enums.EshipElement.EshipElement_BossWingLeft;
            element[i].fixOffest = new Vector2(10, 25);
            element[i].weaponOffset1 = new Vector2(0, -5);
            element[i].weaponOffset2 = new Vector2(60, -40);
            element[i].wingOffset1 = new Vector2(0, 0);
            element[i].wing1Ang = 0;
            element[i].wingOffset2 = new Vector2(0, 0);
            element[i].wing1Ang = 0;

            i++;
            element[i] = new SshipElement();
            element[i].type = Enums.EshipElement.EshipElement_FighterBody;
            element[i].fixOffest = new Vector2(0, 0);
            element[i].weaponOffset1 = new Vector2(0, 0);
            element[i].weaponOffset2 = new Vector2(0, 0);
            element[i].wingOffset1 = new Vector2(22, 40);
            element[i].wing1Ang = MathHelper.ToRadians(0);
            element[i].wingOffset2 = new Vector2(-22, 40);
            element[i].wing2Ang = MathHelper.ToRadians(0);

            i++;
            element[i] = new SshipElement();
            element[i].type = Enums.EshipElement.EshipElement_FighterWingRight;
            element[i].fixOffest = new Vector2(20, 12);
            element[i].weaponOffset1 = new Vector2(-12, -30);
            element[i].weaponOffset2 = new Vector2(20, 0);
            element[i].wingOffset1 = new Vector2(0, 0);
            element[i].wing1Ang = 0;
            element[i].wingOffset2 = new Vector2(0, 0);
            element[i].wing1Ang = 0;

            i++;
            element[i] = new SshipElement();
            element[i].type = Enums.EshipElement.EshipElement_FighterWingLeft;
            element[i].fixOffest = new Vector2(-20, 12);
            element[i].weaponOffset1 = new Vector2(12, -30);
            element[i].weaponOffset2 = new Vector2(-20, 0);
            element[i].wingOffset1 = new Vector2(0, 0);
            element[i].wing1Ang = 0;
            element[i].wingOffset2 = new Vector2(0, 0);
            element[i].wing1Ang = 0;

            i++;
            element[i] = new SshipElement();
            element[i].type = Enums.EshipElement.EshipElement_BomberWingRight;
            element[i].fixOffest = new Vector2(20, 12);
            element[i].weaponOffset1 = new Vector2(-12, -30);
            element[i].weaponOffset2 = new Vector2(20, 0);
            element[i].wingOffset1 = new Vector2(0, 0);
            element[i].wing1Ang = 0;
            element[i].wingOffset2 = new Vector2(0, 0);
            element[i].wing1Ang = 0;

            i++;
            element[i] = new SshipElement();
            element[i].type = Enums.EshipElement.EshipElement_BomberWingLeft;
            element[i].fixOffest = new Vector2(-20, 12);
            element[i].weaponOffset1 = new Vector2(12, -30);
            element[i].weaponOffset2 = new Vector2(-20, 0);
            element[i].wingOffset1 = new Vector2(0, 0);
            element[i].wing1Ang = 0;
            element[i].wingOffset2 = new Vector2(0, 0);
            element[i].wing1Ang = 0;

            i++;
            element[i] = new SshipElement();
            element[i].type = Enums.EshipElement.EshipElement_ScoutWingRight;
            element[i].fixOffest = new Vector2(20, 12);
            element[i].weaponOffset1 = new Vector2(-12, -30);
            element[i].weaponOffset2 = new Vector2(20, 0);
            element[i].wingOffset1 = new Vector2(0, 0);
            element[i].wing1Ang = 0;
            element[i].wingOffset2 = new Vector2(0, 0);
            element[i].wing1Ang = 0;

            i++;
            element[i] = new SshipElement();
            element[i].type = Enums.EshipElement.EshipElement_ScoutWingLeft;
            element[i].fixOffest = new Vector2(-20, 12);
            element[i].weaponOffset1 = new Vector2(12, -30);
            element[i].weaponOffset2 = new Vector2(-20, 0);
            element[i].wingOffset1 = new Vector2(0, 0);
            element[i].wing1Ang = 0;
            element[i].wingOffset2 = new Vector2(0, 0);
            element[i].wing1Ang = 0;

            i++;
            element[i] = new SshipElement();
            element[i].type = Enums.EshipElement.EshipElement_LaserTurret;
            element[i].fixOffest = new Vector2(0, 0);
            element[i].weaponOffset1 = new Vector2(999, 0);//unused for this type
            element[i].weaponOffset2 = new Vector2(999, 0);//unused for this type
            element[i].wingOffset1 = new Vector2(999, 0);
            element[i].wing1Ang = 0;
            element[i].wingOffset2 = new Vector2(999, 0);
            element[i].wing1Ang = 0;

            i++;
            element[i] = new SshipElement();
            element[i].type = Enums.EshipElement.EshipElement_MissileTurret;
            element[i].fixOffest = new Vector2(0, 0);
            element[i].weaponOffset1 = new Vector2(999, 0);//unused for this type
            element[i].weaponOffset2 = new Vector2(999, 0);//unused for this type
            element[i].wingOffset1 = new Vector2(999, 0);
            element[i].wing1Ang = 0;
            element[i].wingOffset2 = new Vector2(999, 0);
            element[i].wing1Ang = 0;

            i++;
            element[i] = new SshipElement();
            element[i].type = Enums.EshipElement.EshipElement_LighteningTurret;
            element[i].fixOffest = new Vector2(0, 0);
            element[i].weaponOffset1 = new Vector2(999, 0);//unused for this type
            element[i].weaponOffset2 = new Vector2(999, 0);//unused for this type
            element[i].wingOffset1 = new Vector2(999, 0);
            element[i].wing1Ang = 0;
            element[i].wingOffset2 = new Vector2(999, 0);
            element[i].wing1Ang = 0;

            i++;
            element[i] = new SshipElement();
            element[i].type = Enums.EshipElement.EshipElement_RadialMissleTurret;
            element[i].fixOffest = new Vector2(0, 0);
            element[i].weaponOffset1 = new Vector2(999, 0);//unused for this type
            element[i].weaponOffset2 = new Vector2(999, 0);//unused for this type
            element[i].wingOffset1 = new Vector2(999, 0);
            element[i].wing1Ang = 0;
            element[i].wingOffset2 = new Vector2(999, 0);
            element[i].wing1Ang = 0;

            i++;
            element[i] = new SshipElement();
            element[i].type = Enums.EshipElement.EshipElement_LaunchTurret;
            element[i].fixOffest = new Vector2(0, 0);
            element[i].weaponOffset1 = new Vector2(999, 0);//unused for this type
            element[i].weaponOffset2 = new Vector2(999, 0);//unused for this type
            element[i].wingOffset1 = new Vector2(999, 0);
            element[i].wing1Ang = 0;
            element[i].wingOffset2 = new Vector2(999, 0);
            element[i].wing1Ang = 0;

            i++;
            element[i] = new SshipElement();
            // The four rock entries have only zero offsets apart from the marked unused ones, so
            // they carry no mount points.
            element[i].type = Enums.EshipElement.EshipElement_Rock1;
            element[i].fixOffest = new Vector2(0, 0);
            element[i].weaponOffset1 = new Vector2(999, 0);//unused for this type
            element[i].weaponOffset2 = new Vector2(999, 0);//unused for this type
            element[i].wingOffset1 = new Vector2(999, 0);
            element[i].wing1Ang = 0;
            element[i].wingOffset2 = new Vector2(999, 0);
            element[i].wing1Ang = 0;

            i++;
            element[i] = new SshipElement();
            element[i].type = Enums.EshipElement.EshipElement_Rock1b;
            element[i].fixOffest = new Vector2(0, 0);
            element[i].weaponOffset1 = new Vector2(999, 0);//unused for this type
            element[i].weaponOffset2 = new Vector2(999, 0);//unused for this type
            element[i].wingOffset1 = new Vector2(999, 0);
            element[i].wing1Ang = 0;
            element[i].wingOffset2 = new Vector2(999, 0);
            element[i].wing1Ang = 0;

            i++;
            element[i] = new SshipElement();
            element[i].type = Enums.EshipElement.EshipElement_Rock2;
            element[i].fixOffest = new Vector2(0, 0);
            element[i].weaponOffset1 = new Vector2(999, 0);//unused for this type
            element[i].weaponOffset2 = new Vector2(999, 0);//unused for this type
            element[i].wingOffset1 = new Vector2(999, 0);
            element[i].wing1Ang = 0;
            element[i].wingOffset2 = new Vector2(999, 0);
            element[i].wing1Ang = 0;

            i++;
            element[i] = new SshipElement();
            element[i].type = Enums.EshipElement.EshipElement_Rock3;
            element[i].fixOffest = new Vector2(0, 0);
            element[i].weaponOffset1 = new Vector2(999, 0);//unused for this type
            element[i].weaponOffset2 = new Vector2(999, 0);//unused for this type
            element[i].wingOffset1 = new Vector2(999, 0);
            element[i].wing1Ang = 0;
            element[i].wingOffset2 = new Vector2(999, 0);
            element[i].wing1Ang = 0;

            i++;
            element[i] = new SshipElement();
            element[i].type = Enums.EshipElement.EshipElement_Missile;
            element[i].fixOffest = new Vector2(0, 0);
            element[i].weaponOffset1 = new Vector2(999, 0);//unused for this type
            element[i].weaponOffset2 = new Vector2(999, 0);//unused for this type
            element[i].wingOffset1 = new Vector2(999, 0);
            element[i].wing1Ang = 0;
            element[i].wingOffset2 = new Vector2(999, 0);
            element[i].wing1Ang = 0;

            i++;
            element[i] = new SshipElement();
            element[i].type = Enums.EshipElement.EshipElement_WingmanMissile;
            element[i].fixOffest = new Vector2(0, 0);
            element[i].weaponOffset1 = new Vector2(999, 0);//unused for this type
            element[i].weaponOffset2 = new Vector2(999, 0);//unused for this type
            element[i].wingOffset1 = new Vector2(999, 0);
            element[i].wing1Ang = 0;
            element[i].wingOffset2 = new Vector2(999, 0);
            element[i].wing1Ang = 0;

            i++;
            element[i] = new SshipElement();
            element[i].type = Enums.EshipElement.EshipElement_Disc;
            element[i].fixOffest = new Vector2(0, 0);
            element[i].weaponOffset1 = new Vector2(999, 0);//unused for this type
            element[i].weaponOffset2 = new Vector2(999, 0);//unused for this type
            element[i].wingOffset1 = new Vector2(999, 0);
            element[i].wing1Ang = 0;
            element[i].wingOffset2 = new Vector2(999, 0);
            element[i].wing1Ang = 0;

            i++;
            element[i] = new SshipElement();
            element[i].type = Enums.EshipElement.EshipElement_SuperBossBody;
            element[i].fixOffest = new Vector2(0, 0);
            // Unlike the other body entries, the super boss body carries two non-zero weapon
            // offsets, (20,40) and (-35,40).
            element[i].weaponOffset1 = new Vector2(20, 40);
            element[i].weaponOffset2 = new Vector2(-35, 40);
            element[i].wingOffset1 = new Vector2(120, 0);
            element[i].wing1Ang = MathHelper.ToRadians(0);
            element[i].wingOffset2 = new Vector2(-120, 0);
            element[i].wing2Ang = MathHelper.ToRadians(0);

            i++;
            element[i] = new SshipElement();
            element[i].type = Enums.EshipElement.EshipElement_SuperBossWingRight;
            element[i].fixOffest = new Vector2(-15, 25);
            element[i].weaponOffset1 = new Vector2(30, -5);
            element[i].weaponOffset2 = new Vector2(5, -60);
            element[i].wingOffset1 = new Vector2(0, 0);
            element[i].wing1Ang = 0;
            element[i].wingOffset2 = new Vector2(0, 0);
            element[i].wing1Ang = 0;

            i++;
            element[i] = new SshipElement();
            element[i].type = Enums.EshipElement.EshipElement_SuperBossWingLeft;
            element[i].fixOffest = new Vector2(0, 25);
            element[i].weaponOffset1 = new Vector2(-30, -5);
            element[i].weaponOffset2 = new Vector2(-5, -60);
            element[i].wingOffset1 = new Vector2(0, 0);
            element[i].wing1Ang = 0;
            element[i].wingOffset2 = new Vector2(0, 0);
            element[i].wing1Ang = 0;

            i++;
            element[i] = new SshipElement();
            element[i].type = Enums.EshipElement.EshipElement_BullDogBody;
            element[i].fixOffest = new Vector2(0, 0);
            element[i].weaponOffset1 = new Vector2(0, 0);
            element[i].weaponOffset2 = new Vector2(0, 0);
            element[i].wingOffset1 = new Vector2(999, 0);
            element[i].wing1Ang = 0;
            element[i].wingOffset2 = new Vector2(999, 0);
            element[i].wing1Ang = 0;

            i++;
            element[i] = new SshipElement();
            element[i].type = Enums.EshipElement.EshipElement_Mine;
            element[i].fixOffest = new Vector2(0, 0);
            element[i].weaponOffset1 = new Vector2(0, 0);
            element[i].weaponOffset2 = new Vector2(0, 0);
            element[i].wingOffset1 = new Vector2(999, 0);
            element[i].wing1Ang = 0;
            element[i].wingOffset2 = new Vector2(999, 0);
            element[i].wing1Ang = 0;

            i++;
            element[i] = new SshipElement();
            element[i].type = Enums.EshipElement.EshipElement_MineShip;
            element[i].fixOffest = new Vector2(0, 0);
            element[i].weaponOffset1 = new Vector2(0, 0);
            element[i].weaponOffset2 = new Vector2(0, 0);
            element[i].wingOffset1 = new Vector2(999, 0);
            element[i].wing1Ang = 0;
            element[i].wingOffset2 = new Vector2(999, 0);
            element[i].wing1Ang = 0;

            i++;
            element[i] = new SshipElement();
            element[i].type = Enums.EshipElement.EshipElement_Reaper;
            element[i].fixOffest = new Vector2(0, 0);
            element[i].weaponOffset1 = new Vector2(0, 0);
            element[i].weaponOffset2 = new Vector2(0, 0);
            element[i].wingOffset1 = new Vector2(999, 0);
            element[i].wing1Ang = 0;
            element[i].wingOffset2 = new Vector2(999, 0);
            element[i].wing1Ang = 0;

            i++;
            element[i] = new SshipElement();
            element[i].type = Enums.EshipElement.EshipElement_Pulsar;
            element[i].fixOffest = new Vector2(0, 0);
            element[i].weaponOffset1 = new Vector2(0, 0);
            element[i].weaponOffset2 = new Vector2(0, 0);
            element[i].wingOffset1 = new Vector2(999, 0);
            element[i].wing1Ang = 0;
            element[i].wingOffset2 = new Vector2(999, 0);
            element[i].wing1Ang = 0;

            i++;
            element[i] = new SshipElement();
            element[i].type = Enums.EshipElement.EshipElement_Stalker;
            element[i].fixOffest = new Vector2(0, 0);
            // The stalker and repulser entries share the same pair of weapon offsets, mirrored at
            // x = ±90.
            element[i].weaponOffset1 = new Vector2(90, 20);//left
            element[i].weaponOffset2 = new Vector2(-90, 20);//right
            element[i].wingOffset1 = new Vector2(999, 0);
            element[i].wing1Ang = 0;
            element[i].wingOffset2 = new Vector2(999, 0);
            element[i].wing1Ang = 0;

            i++;
            element[i] = new SshipElement();
            element[i].type = Enums.EshipElement.EshipElement_Repulser;
            element[i].fixOffest = new Vector2(0, 0);
            element[i].weaponOffset1 = new Vector2(90, 20);//left
            element[i].weaponOffset2 = new Vector2(-90, 20);//right
            element[i].wingOffset1 = new Vector2(999, 0);
            element[i].wing1Ang = 0;
            element[i].wingOffset2 = new Vector2(999, 0);
            element[i].wing1Ang = 0;

            i++;
            element[i] = new SshipElement();
            element[i].type = Enums.EshipElement.EshipElement_SnakeHead;
            element[i].fixOffest = new Vector2(0, 0);
            element[i].weaponOffset1 = new Vector2(0, 0);
            element[i].weaponOffset2 = new Vector2(0, 0);
            element[i].wingOffset1 = new Vector2(999, 0);
            element[i].wing1Ang = 0;
            element[i].wingOffset2 = new Vector2(999, 0);
            element[i].wing1Ang = 0;

            i++;
            element[i] = new SshipElement();
            element[i].type = Enums.EshipElement.EshipElement_SnakeBody;
            element[i].fixOffest = new Vector2(0, 0);
            element[i].weaponOffset1 = new Vector2(0, 0);
            element[i].weaponOffset2 = new Vector2(0, 0);
            element[i].wingOffset1 = new Vector2(999, 0);
            element[i].wing1Ang = 0;
            element[i].wingOffset2 = new Vector2(999, 0);
            element[i].wing1Ang = 0;

            i++;
            element[i] = new SshipElement();
            element[i].type = Enums.EshipElement.EshipElement_SnakeBodyDead;
            element[i].fixOffest = new Vector2(0, 0);
            element[i].weaponOffset1 = new Vector2(0, 0);
            element[i].weaponOffset2 = new Vector2(0, 0);
            element[i].wingOffset1 = new Vector2(999, 0);
            element[i].wing1Ang = 0;
            element[i].wingOffset2 = new Vector2(999, 0);
            element[i].wing1Ang = 0;

            i++;
            element[i] = new SshipElement();
            element[i].type = Enums.EshipElement.EshipElement_SnakeTail;
            element[i].fixOffest = new Vector2(0, 0);
            element[i].weaponOffset1 = new Vector2(0, 0);
            element[i].weaponOffset2 = new Vector2(0, 0);
            element[i].wingOffset1 = new Vector2(999, 0);
            element[i].wing1Ang = 0;
            element[i].wingOffset2 = new Vector2(999, 0);
            element[i].wing1Ang = 0;

            i++;
            element[i] = new SshipElement();
            element[i].type = Enums.EshipElement.EshipElement_FlockBossMiddle;
            element[i].fixOffest = new Vector2(0, 0);
            element[i].weaponOffset1 = new Vector2(0, 0);
            element[i].weaponOffset2 = new Vector2(0, 0);
            element[i].wingOffset1 = new Vector2(999, 0);
            element[i].wing1Ang = 0;
            element[i].wingOffset2 = new Vector2(999, 0);
            element[i].wing1Ang = 0;

            i++;
            element[i] = new SshipElement();
            element[i].type = Enums.EshipElement.EshipElement_FlockBossArmSegment;
            element[i].fixOffest = new Vector2(0, 0);
            element[i].weaponOffset1 = new Vector2(0, 0);
            element[i].weaponOffset2 = new Vector2(0, 0);
            element[i].wingOffset1 = new Vector2(999, 0);
            element[i].wing1Ang = 0;
            element[i].wingOffset2 = new Vector2(999, 0);
            element[i].wing1Ang = 0;

            i++;
            element[i] = new SshipElement();
            element[i].type = Enums.EshipElement.EshipElement_FlockBlob;
            element[i].fixOffest = new Vector2(0, 0);
            element[i].weaponOffset1 = new Vector2(0, 0);
            element[i].weaponOffset2 = new Vector2(0, 0);
            element[i].wingOffset1 = new Vector2(999, 0);
            element[i].wing1Ang = 0;
            element[i].wingOffset2 = new Vector2(999, 0);
            element[i].wing1Ang = 0;

            i++;
            element[i] = new SshipElement();
            // The three magnetic asteroid sizes have no sprites of their own; loadContent maps
            // them to the Rock1, Rock2 and Rock3 sprites.
            element[i].type = Enums.EshipElement.EshipElement_MagAsteroidB;
            element[i].fixOffest = new Vector2(0, 0);
            element[i].weaponOffset1 = new Vector2(0, 0);
            element[i].weaponOffset2 = new Vector2(0, 0);
            element[i].wingOffset1 = new Vector2(999, 0);
            element[i].wing1Ang = 0;
            element[i].wingOffset2 = new Vector2(999, 0);
            element[i].wing1Ang = 0;

            i++;
            element[i] = new SshipElement();
            element[i].type = Enums.EshipElement.EshipElement_MagAsteroidM;
            element[i].fixOffest = new Vector2(0, 0);
            element[i].weaponOffset1 = new Vector2(0, 0);
            element[i].weaponOffset2 = new Vector2(0, 0);
            element[i].wingOffset1 = new Vector2(999, 0);
            element[i].wing1Ang = 0;
            element[i].wingOffset2 = new Vector2(999, 0);
            element[i].wing1Ang = 0;

            i++;
            element[i] = new SshipElement();
            element[i].type = Enums.EshipElement.EshipElement_MagAsteroidS;
            element[i].fixOffest = new Vector2(0, 0);
            element[i].weaponOffset1 = new Vector2(0, 0);
            element[i].weaponOffset2 = new Vector2(0, 0);
            element[i].wingOffset1 = new Vector2(999, 0);
            element[i].wing1Ang = 0;
            element[i].wingOffset2 = new Vector2(999, 0);
            element[i].wing1Ang = 0;

            i++;
            element[i] = new SshipElement();
            // The four live invader shapes all use the glow sprite in loadContent, and the dead
            // invader uses the Line sprite.
            element[i].type = Enums.EshipElement.EshipElement_InvaderLine;
            element[i].fixOffest = new Vector2(0, 0);
            element[i].weaponOffset1 = new Vector2(0, 0);
            element[i].weaponOffset2 = new Vector2(0, 0);
            element[i].wingOffset1 = new Vector2(999, 0);
            element[i].wing1Ang = 0;
            element[i].wingOffset2 = new Vector2(999, 0);
            element[i].wing1Ang = 0;

            i++;
            element[i] = new SshipElement();
            element[i].type = Enums.EshipElement.EshipElement_InvaderCircle;
            element[i].fixOffest = new Vector2(0, 0);
            element[i].weaponOffset1 = new Vector2(0, 0);
            element[i].weaponOffset2 = new Vector2(0, 0);
            element[i].wingOffset1 = new Vector2(999, 0);
            element[i].wing1Ang = 0;
            element[i].wingOffset2 = new Vector2(999, 0);
            element[i].wing1Ang = 0;

            i++;
            element[i] = new SshipElement();
            element[i].type = Enums.EshipElement.EshipElement_InvaderChevron;
            element[i].fixOffest = new Vector2(0, 0);
            element[i].weaponOffset1 = new Vector2(0, 0);
            element[i].weaponOffset2 = new Vector2(0, 0);
            element[i].wingOffset1 = new Vector2(999, 0);
            element[i].wing1Ang = 0;
            element[i].wingOffset2 = new Vector2(999, 0);
            element[i].wing1Ang = 0;

            i++;
            element[i] = new SshipElement();
            element[i].type = Enums.EshipElement.EshipElement_InvaderTwister;
            element[i].fixOffest = new Vector2(0, 0);
            element[i].weaponOffset1 = new Vector2(0, 0);
            element[i].weaponOffset2 = new Vector2(0, 0);
            element[i].wingOffset1 = new Vector2(999, 0);
            element[i].wing1Ang = 0;
            element[i].wingOffset2 = new Vector2(999, 0);
            element[i].wing1Ang = 0;

            i++;
            element[i] = new SshipElement();
            element[i].type = Enums.EshipElement.EshipElement_InvaderDead;
            element[i].fixOffest = new Vector2(0, 0);
            element[i].weaponOffset1 = new Vector2(0, 0);
            element[i].weaponOffset2 = new Vector2(0, 0);
            element[i].wingOffset1 = new Vector2(999, 0);
            element[i].wing1Ang = 0;
            element[i].wingOffset2 = new Vector2(999, 0);
            element[i].wing1Ang = 0;

            i++;
            element[i] = new SshipElement();
            element[i].type = Enums.EshipElement.EshipElement_GoldBody;
            element[i].fixOffest = new Vector2(0, 0);
            element[i].weaponOffset1 = new Vector2(0, 0);
            element[i].weaponOffset2 = new Vector2(0, 0);
            element[i].wingOffset1 = new Vector2(22, 0);
            element[i].wing1Ang = MathHelper.ToRadians(0);
            element[i].wingOffset2 = new Vector2(-22, 0);
            element[i].wing2Ang = MathHelper.ToRadians(0);

            // allocate ships
            ship = new Cship[Enums.MaxShips];
            // Each slot is initialised with its own index. The grid stores ship ids and
            // checkCollisions reads ship[id], which relies on every ship's id matching its slot.
            for (i = 0; i < Enums.MaxShips; i++)
            {
                ship[i] = new Cship();
                ship[i].init(gamePtr, i);
            }


        }

        /// <summary>
        /// Returns the manager to a start-of-game state without reallocating. It must run after
        /// init, because it uses the pools and calls createShip.
        /// </summary>
        public void reset()
        {
            int i;


            // Deactivating the bosses here makes every entry available again to getFreeSnake and
            // getFreeFlock.
            for (i = 0; i < Enums.MaxSnakeBosses; i++)
            {
                snakeBoss[i].active = false;
            }

            for (i = 0; i < Enums.MaxFlockBosses; i++)
            {
                flockBoss[i].active = false;
            }

            numActiveShips = 0;
            lastActiveIdx = 0;
            numLighteningTurretContacts = 0;

            // Setting age to 10, well past the age > 2 that createShip requires, makes every slot
            // reusable immediately. The boss links are cleared so no ship keeps pointing at a boss
            // from the previous game.
            for (i = 0; i < Enums.MaxShips; i++)
            {
                ship[i].inUse = false;
                ship[i].age = 10;
                ship[i].snakeBoss = null;
                ship[i].flockBoss = null;
            }

            int playerY;

            // In invaders mode the player starts near the bottom. For example, with height 720 and
            // safeY 36 this gives 720 - 86 = 634; otherwise the player starts at mid-height (360
            // for a height of 720).
            if (game.invadersMode)
            {
                playerY = game.height - (game.safeY + 50);
            }
            else
            {
                playerY = game.height / 2;
            }

            // With all slots free and aged, createShip scans from index 0, so the first player
            // lands in slot 0 and the co-op partner in slot 1. process, drawProx and
            // getContinuousIdxBlock all rely on those two slots. On an online client createShip
            // returns -1 and no player is created here.
            if (game.coop)
            {
                // With a width of 1280 the two co-op fighters start at x = 440 and x = 840, 400
                // pixels apart.
                createShip(Enums.EshipType.EshipType_Fighter, true, game.width / 2 - 200, playerY, -1, 0.0f, false);
                createShip(Enums.EshipType.EshipType_Fighter, true, game.width / 2 + 200, playerY, -1, 0.0f, false);
            }
            else
            {
                createShip(Enums.EshipType.EshipType_Fighter, true, game.width / 2, playerY, -1, 0.0f, false);
            }
        }

        /// <summary>
        /// Assigns sprites by position in the element array. If the count reaches anything other
        /// than EshipElement_NumTypes the game reports an error.
        /// </summary>
        public void loadContent()
        {
            // The i++ after each assignment moves to the next position. If there are more
            // assignments than entries, an index exception occurs before the count check at the
            // end can run.
            int i = 0;
            element[i++].esprite = Enums.Esprite.Esprite_ElementBody;
            element[i++].esprite = Enums.Esprite.Esprite_ElementWing;
            element[i++].esprite = Enums.Esprite.Esprite_ElementWingLeft;
            element[i++].esprite = Enums.Esprite.Esprite_BossBody;
            element[i++].esprite = Enums.Esprite.Esprite_BossWingRight;
            element[i++].esprite = Enums.Esprite.Esprite_BossWingLeft;
            element[i++].esprite = Enums.Esprite.Esprite_FighterBody;
            element[i++].esprite = Enums.Esprite.Esprite_FighterWingRight;
            element[i++].esprite = Enums.Esprite.Esprite_FighterWingLeft;
            element[i++].esprite = Enums.Esprite.Esprite_BomberWingRight;
            element[i++].esprite = Enums.Esprite.Esprite_BomberWingLeft;
            element[i++].esprite = Enums.Esprite.Esprite_ScoutWingRight;
            element[i++].esprite = Enums.Esprite.Esprite_ScoutWingLeft;
            element[i++].esprite = Enums.Esprite.Esprite_ElementLaserTurret;
            element[i++].esprite = Enums.Esprite.Esprite_ElementMissileTurret;
            element[i++].esprite = Enums.Esprite.Esprite_ElementLighteningTurret;
            element[i++].esprite = Enums.Esprite.Esprite_ElementRadialTurret;
            element[i++].esprite = Enums.Esprite.Esprite_ElementLaunchTurret;
            element[i++].esprite = Enums.Esprite.Esprite_Rock1;
            element[i++].esprite = Enums.Esprite.Esprite_Rock1b;
            element[i++].esprite = Enums.Esprite.Esprite_Rock2;
            element[i++].esprite = Enums.Esprite.Esprite_Rock3;
            element[i++].esprite = Enums.Esprite.Esprite_Missile;
            element[i++].esprite = Enums.Esprite.Esprite_WingmanMissile;
            element[i++].esprite = Enums.Esprite.Esprite_Disc;
            element[i++].esprite = Enums.Esprite.Esprite_SuperBossBody;
            element[i++].esprite = Enums.Esprite.Esprite_SuperBossWingRight;
            element[i++].esprite = Enums.Esprite.Esprite_SuperBossWingLeft;
            element[i++].esprite = Enums.Esprite.Esprite_BullDogShip;
            element[i++].esprite = Enums.Esprite.Esprite_Mine;
            element[i++].esprite = Enums.Esprite.Esprite_MineShip;
            element[i++].esprite = Enums.Esprite.Esprite_Reaper;
            element[i++].esprite = Enums.Esprite.Esprite_Pulsar;
            element[i++].esprite = Enums.Esprite.Esprite_Stalker;
            element[i++].esprite = Enums.Esprite.Esprite_Repulser;
            element[i++].esprite = Enums.Esprite.Esprite_SnakeHead;            
            element[i++].esprite = Enums.Esprite.Esprite_SnakeBody;
            element[i++].esprite = Enums.Esprite.Esprite_SnakeBodyDead;
            element[i++].esprite = Enums.Esprite.Esprite_SnakeTail;
            element[i++].esprite = Enums.Esprite.Esprite_FlockBossMiddle;
            element[i++].esprite = Enums.Esprite.Esprite_FlockBossArmSegment;
            element[i++].esprite = Enums.Esprite.Esprite_FlockBlob;
            // These three lines give the three magnetic asteroid entries the ordinary rock
            // sprites.
            element[i++].esprite = Enums.Esprite.Esprite_Rock1;
            element[i++].esprite = Enums.Esprite.Esprite_Rock2;
            element[i++].esprite = Enums.Esprite.Esprite_Rock3;
            // The four live invader shapes share the glow sprite, and the line after them gives
            // the dead invader entry the Line sprite.
            element[i++].esprite = Enums.Esprite.Esprite_glow;
            element[i++].esprite = Enums.Esprite.Esprite_glow;
            element[i++].esprite = Enums.Esprite.Esprite_glow;
            element[i++].esprite = Enums.Esprite.Esprite_glow;
            element[i++].esprite = Enums.Esprite.Esprite_Line;
            element[i++].esprite = Enums.Esprite.Esprite_GoldBody;

            // There are 51 assignments above; a shorter or longer element list makes this
            // comparison fail and reports Missing sprite.
            if (i != (int)Enums.EshipElement.EshipElement_NumTypes)
            {
                game.error("Missing sprite");
            }

        }

        /// <summary>
        /// Runs once per frame: rebuilds the grid and the live-slot counters, updates every live
        /// ship, tests enemy contact with the players, then advances the hit flash and the flocks.
        /// </summary>
        public void process()
        {

            int i = 0;

            // The boss flag and both counters are rebuilt from scratch, so a boss or ship freed
            // during this frame no longer counts.
            bossActive = false;
           
            numActiveShips = 0;
            lastActiveIdx = 0;

            // Only the counts are zeroed; old ids left in shipGrid are hidden behind the new
            // counts.
            clearGrid();         

            foreach (Cship tmpShip in ship)
            {
                // Free slots age too. That is how a freed slot's age eventually exceeds 2 and
                // becomes eligible for createShip again.
                tmpShip.age += game.frameTimeX;
                if (tmpShip.inUse)
                {
                    // The grid is filled inside this same loop, before the ship updates. During
                    // the loop a grid lookup sees only slots up to the current index, and each
                    // entry uses the position the ship had before its own update.
                    addShipToGrid(tmpShip);

                    tmpShip.process();

                    // A snake head only makes the boss flag true when it belongs to a snake boss
                    // that is not tiny; a head with no snake boss does not count.
                    if (tmpShip.isMiniBoss || 
                        tmpShip.shipType == Enums.EshipType.EshipType_FlockBossMiddle || 
                        tmpShip.shipType == Enums.EshipType.EshipType_FlockBossArmSegment || 
                        (tmpShip.shipType == Enums.EshipType.EshipType_SnakeHead && tmpShip.snakeBoss != null && tmpShip.snakeBoss.isTiny == false))
                    {
                        bossActive = true;
                    }

                    // Only enemy ships that are alive, not mini bosses and not wingman missiles
                    // are tested against the players. The test is made at the enemy's centre with
                    // 1000 damage and source -1.
                    if (tmpShip.isHuman == false && tmpShip.isDying == false && tmpShip.isMiniBoss == false && tmpShip.shipType != Enums.EshipType.EshipType_WingmanMissile)
                    {
                        // When a player ship reports contact, that player's powerup manager gets
                        // the enemy through reflectShip. Slot 0 is assumed to hold player 1.
                        if (ship[0].isDying == false && ship[0].checkCollisions(tmpShip.getPos(), 1000, -1, tmpShip.getCollisionEffect(), tmpShip.getId()))
                        {
                            game.powerupMgr[0].reflectShip(tmpShip);
                        }
                        // Player 2 in slot 1 is tested only in co-op games, where reset puts the
                        // second fighter there.
                        if (game.coop && ship[1].isDying == false && ship[1].checkCollisions(tmpShip.getPos(), 1000, -1, tmpShip.getCollisionEffect(), tmpShip.getId()))
                        {
                            game.powerupMgr[1].reflectShip(tmpShip);
                        }
                    }

                    // Checked again because the ship's own update or the reflection above may have
                    // freed it. A ship freed this frame counts neither toward numActiveShips nor
                    // lastActiveIdx.
                    if (tmpShip.inUse)
                    {
                        lastActiveIdx = i;
                        numActiveShips++;
                    }
                }
                // Counts every slot, free or not, so i always equals the slot index of tmpShip.
                i++;
            }

            // hitFlash rises by the frame time and drops back to 0 once it passes 0.1. It stays
            // black while at or below 0.05 and turns red above that, which gives a repeating cycle
            // of about 0.1 time units.
            hitFlash += game.frameTimeX;
            if (hitFlash > 0.1f) hitFlash = 0;

            if (hitFlash > 0.05f)
            {
                hitFlashCol = Color.Red;
            }
            else
            {
                hitFlashCol = Color.Black;
            }

            // process flocks
            {
                // Flocks are updated after all ships, so they see the grid and flags as completed
                // for this frame.
                processFlocks();
            }

        }

        /// <summary>
        /// Returns the first inactive snake boss, or null when all are active. It does not mark the
        /// entry active, so two calls before the caller activates it return the same entry.
        /// </summary>
        public CsnakeBoss getFreeSnake()
        {
            int i;

            for (i = 0; i < Enums.MaxSnakeBosses; i++)
            {
                if (snakeBoss[i].active == false)
                {
                    return snakeBoss[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Same search over the flock pool: the first inactive flock or null, left inactive for the
        /// caller to claim.
        /// </summary>
        public CflockBoss getFreeFlock()
        {
            int i;

            for (i = 0; i < Enums.MaxFlockBosses; i++)
            {
                if (flockBoss[i].active == false)
                {
                    return flockBoss[i];
                }
            }

            return null;
        }

        
        public void processFlocks()
        {
            int i;

            for (i = 0; i < Enums.MaxFlockBosses; i++)
            {
                if (flockBoss[i].active == true)
                {
                    flockBoss[i].process();
                }
            }
                

        }

        /// <summary>
        /// Counts the flocks whose active flag is set, from 0 up to MaxFlockBosses.
        /// </summary>
        public int getNumFlocksActive()
        {
            int i;
            int num = 0;

            for (i = 0; i < Enums.MaxFlockBosses; i++)
            {
                if (flockBoss[i].active == true) num++;
            }

            return num;
        }

        

        /// <summary>
        /// Makes two passes over the slots up to lastActiveIdx. The first calls drawAlpha on every
        /// live ship. The second draws only the ships whose getDrawFirst matches drawBosses, so
        /// calling it once with true and once with false draws each live ship exactly once.
        /// </summary>
        public void draw(bool drawBosses)
        {
            int i = 0;

            // draw pulsars
            foreach (Cship tmpShip in ship)
            {
                // Slots above the index recorded by the last process are skipped. A ship created
                // since then at a higher index is not drawn until the next process call.
                if (i > lastActiveIdx)
                {
                    break;
                }
                else if (tmpShip.inUse == true)
                {
                    tmpShip.drawAlpha();
                }
                i++;
            }

            i = 0;
            foreach (Cship tmpShip in ship)
            {
                if (i > lastActiveIdx)
                {
                    break;
                }
                else if (tmpShip.inUse == true)
                {
                    // With drawBosses true only the ships that report getDrawFirst are drawn; with
                    // false only the rest, so the two calls never draw a ship twice.
                    if (drawBosses)
                    {
                        if (tmpShip.getDrawFirst() == true)
                        {
                            tmpShip.draw();
                        }
                    }
                    else
                    {
                        if (tmpShip.getDrawFirst() == false)
                        {
                            tmpShip.draw();
                        }
                    }
                }
                i++;
            }
        }


        /// <summary>
        /// Walks the live slots up to lastActiveIdx, calling the lightning pass for the four
        /// lightning-capable types and the magnetic pass for the three magnetic asteroid sizes and
        /// mines.
        /// </summary>
        public void drawAllLightening()
        {
            int i = 0;

            // Cleared at the start of every lightning pass, so it holds only what is recorded
            // during this pass.
            numLighteningTurretContacts = 0;

            foreach (Cship tmpShip in ship)
            {
                if (i > lastActiveIdx)
                {
                    break;
                }
                else
                {

                    if (tmpShip.inUse == true)
                    {
                        if (tmpShip.shipType == Enums.EshipType.EshipType_Repulser || tmpShip.shipType == Enums.EshipType.EshipType_Stalker || tmpShip.shipType == Enums.EshipType.EshipType_MiniBoss || tmpShip.shipType == Enums.EshipType.EshipType_SuperBoss)
                        {
                            tmpShip.drawAllLightening();
                        }

                        // A ship can match only one of these two type lists, so each ship gets at
                        // most one of the two draw calls.
                        if (tmpShip.shipType == Enums.EshipType.EshipType_MagAsteroidB || tmpShip.shipType == Enums.EshipType.EshipType_MagAsteroidM || tmpShip.shipType == Enums.EshipType.EshipType_MagAsteroidS || tmpShip.shipType == Enums.EshipType.EshipType_Mine)
                        {
                            tmpShip.drawMagAsteroid();
                        }

                    }
                }
                i++;
            }
        }


        /// <summary>
        /// Returns the slot index of the new ship, or -1 on an online client. It takes the first
        /// slot that is free and whose age exceeds 2, so a slot freed within roughly the last 2
        /// time units is not reused at once.
        /// </summary>
        public int createShip(Enums.EshipType type, bool humanControl, int x, int y, int patId, float shipRot, bool aimAtPlayer1)
        {
            int i = 0;

            // Online clients never allocate; they receive ships by index through onlineCreateShip,
            // which keeps slot numbers identical on host and client.
            if (game.online && game.onlineMgr.isHost() == false)
            {
                // client never genrates a ship, this is done by the host and then the association is created when the host send it back
                return -1;
            }

            foreach (Cship tmpShip in ship)
            {
                if (tmpShip.inUse == false && tmpShip.age > 2)
                {                    
                    tmpShip.createShip(type, humanControl, x, y, patId, shipRot, aimAtPlayer1);
                    // The host forwards the chosen slot index. For the six asteroid types it also
                    // sends the starting velocity, since clients do not compute it.
                    if (game.online && game.onlineMgr.isHost())
                    {
                        // Sends the ship's own aimAtPlayer1 field as it stands after creation, not
                        // the argument passed in.
                        game.onlineMgr.createShip(i, type, humanControl, x, y, patId, shipRot, tmpShip.aimAtPlayer1);
                        if (type == Enums.EshipType.EshipType_AsteroidB || type == Enums.EshipType.EshipType_AsteroidM || type == Enums.EshipType.EshipType_AsteroidS || type == Enums.EshipType.EshipType_MagAsteroidB || type == Enums.EshipType.EshipType_MagAsteroidM || type == Enums.EshipType.EshipType_MagAsteroidS)
                        {
                            game.onlineMgr.sendShipVel(i, tmpShip.getVel());
                        }
                    }
                    // i counts every slot visited from 0, so it equals the slot index of tmpShip.
                    return i;
                }
                i++;
            }

            // The only -1 result comes from the online-client check above; when the pool is
            // exhausted this method logs a message and returns 2.
            game.debugMsg("**** No more free ships");
            return 2;
        }

        /// <summary>
        /// Places a host-created ship at the exact index the host used. It checks neither inUse nor
        /// age, so it overwrites whatever occupies that slot.
        /// </summary>
        public void onlineCreateShip(int idx, Enums.EshipType type, bool humanControl, int x, int y, int patId, float shipRot, bool aimAtPlayer1)
        {
            ship[idx].createShip(type, humanControl, x, y, patId, shipRot, aimAtPlayer1);
        }

        /// <summary>
        /// Tests one missile point against the ships listed in the grid cell under it and stops at
        /// the first hit, returning true and setting hitId to that ship's id. hitId is left
        /// unchanged on a miss, and a point off the grid returns false.
        /// </summary>
        public bool checkCollisions(Vector2 missilePos, int firedFromId, float damage, Enums.EMissleType type, Enums.ECollisionEffect collisionEffect, ref int hitId)
        {
 
            int j;
            int id;
            int numShips;
            bool done = false;

            // A single cell lookup is enough, because addShipToGrid registers each ship in every
            // cell its padded bounds touch.
            numShips = getNumShipsInGrid(missilePos);
            if (numShips == 0) return false;

            for (j = 0; j < numShips; j++)
            {
                // Reads entry j of the same cell that getNumShipsInGrid just counted, so j stays
                // below the valid count.
                Cship tmpShip = ship[getShipIdInGrid(missilePos, j)];

                id = tmpShip.id;
                if (firedFromId != id)
                {
                    if (tmpShip.shipType != Enums.EshipType.EshipType_WingmanMissile)
                    {
                        // Only opposite sides can hit each other: a human missile hits only
                        // non-human ships and the reverse. firedFromId must be a valid slot index,
                        // because it indexes ship[] here.
                        if (tmpShip.isHuman != ship[firedFromId].isHuman)
                        {
                            // damage is overwritten in place, so once a mini boss is met every
                            // later candidate in the same call also receives 100.
                            if (type == Enums.EMissleType.EMissleType_SuperBomb2 && tmpShip.isMiniBoss)
                            {
                                // nice hack stops the level 2 bomb wiping out any mini boss entirely
                                damage = 100.0f;
                            }

                            // The source id is passed on so the target can tell who fired; -1 is
                            // passed for the last argument, where process passes the enemy's own
                            // id.
                            if (tmpShip.checkCollisions(missilePos, damage, firedFromId, collisionEffect, -1))
                            {
                                hitId = id;

                                done = true;
                                break;
                            }
                        }
                    }
                }
                if (done == true)
                {
                    break;
                }
            }

            return done;
        }


        /// <summary>
        /// When the two player ships are within 120 pixels of each other, labels them 1 (red) and 2
        /// (blue) so each player can tell which ship is theirs. It reads slots 0 and 1 without
        /// checking co-op.
        /// </summary>
        public void drawProx()
        {

            if (game.isEitherPlayersDying() == true) return;

            Vector2 players = Vector2.Zero;           

            players.X = ship[0].getPos().X - ship[1].getPos().X;
            players.Y = ship[0].getPos().Y - ship[1].getPos().Y;

            // For example, ships at (600,400) and (680,400) are 80 apart, so both labels are
            // drawn. At (600,400) and (740,400), 140 apart, nothing is drawn.
            if (players.Length() < 120)
            {
                Vector2 fontPos = Vector2.Zero;
                Color col = Color.Red;
                
                col.A = (byte)255;
                // Each label sits 5 pixels right of and 25 pixels above its ship's centre.
                fontPos.X = ship[0].getPos().X + 5;
                fontPos.Y = ship[0].getPos().Y - 25;            
                game.drawString("1", fontPos, 0, col, 0.8f, true, false, true, false, false);
                // Pure blue with red and green raised to 50 gives (50,50,255), a lighter blue that
                // stands out on a dark background.
                col = Color.Blue;
                col.R = 50;
                col.G = 50;
                col.A = (byte)255;
                
                fontPos.X = ship[1].getPos().X + 5;
                fontPos.Y = ship[1].getPos().Y - 25;

                game.drawString("2", fontPos, 0, col, 0.8f, true, false, true, false, false);

            }
        }

        /// <summary>
        /// Counts the live wingman missiles among the slots up to lastActiveIdx. It starts i at -1
        /// so the first increment makes it 0 before the bound test.
        /// </summary>
        public int getNumMicroMissiles()
        {
            int i = -1;
            int numMissiles = 0;

            foreach (Cship tmpShip in ship)
            {
                i++;
                if (i > lastActiveIdx)
                {
                    break;
                }

                if (tmpShip.inUse == true && tmpShip.shipType == Enums.EshipType.EshipType_WingmanMissile)
                {
                    numMissiles++;
                }
            }

            return numMissiles;
        }

        /// <summary>
        /// Finds the lowest start index, from 2 upward, of numIdx consecutive slots that are not in
        /// use, or returns -1. It checks only inUse, not the age rule createShip applies.
        /// </summary>
        public int getContinuousIdxBlock(int numIdx)
        {

            int start;
            int i;
            int count;
            bool idxSpaceFound = true;

            // 0 and 1 are yoursef and fellow player
            start = 2;

            // Worked case with numIdx 3, slot 3 in use and slots 2, 4, 5 and 6 free: start 2 fails
            // at slot 3, start 3 fails at once, and start 4 counts 4, 5 and 6 and stops. The
            // method returns 4.
            while (true)
            {
                idxSpaceFound = true;
                count = 0;
                // If the scan reaches the end of the array before count reaches numIdx,
                // idxSpaceFound stays true and the loop ends with too few slots. The check below
                // turns that case into -1.
                for (i = start; i < Enums.MaxShips; i++)
                {
                    if (ship[i].inUse == true)
                    {
                        idxSpaceFound = false;
                        break;
                    }
                    else
                    {
                        count++;
                        if (count == numIdx)
                        {
                            break;
                        }

                    }
                }

                // Each failed start moves one slot further. Once start reaches MaxShips the inner
                // loop does not run and the outer loop ends, so the search always terminates.
                if (idxSpaceFound == true) break;
                start++;
            }

            if (count != numIdx) return -1;

            return start;
        }
        /// <summary>
        /// Frees every live missile, mine, disc and flock blob across the whole pool, not only up
        /// to lastActiveIdx, because ships created since the last process may sit above that index.
        /// </summary>
        public void removeMissiles()
        {
            int i = -1;

            foreach (Cship tmpShip in ship)
            {
                i++;
                if (tmpShip.inUse == true)
                {
                    if (tmpShip.shipType == Enums.EshipType.EshipType_Missile || tmpShip.shipType == Enums.EshipType.EshipType_Mine || tmpShip.shipType == Enums.EshipType.EshipType_Disc || tmpShip.shipType == Enums.EshipType.EshipType_FlockBlob)
                    {
                        tmpShip.freeShip();
                    }
                }
            }
        }

        /// <summary>
        /// Picks a palette colour from the ship's startScale. For example, startScale 1.5 gives 1.5
        /// × 0.7 × 100 = 105, which wraps to 5, hue 18 degrees; 0.5 gives 35, hue 126 degrees.
        /// </summary>
        public Color getShipColour(Cship ship)
        {
            int col = (int)(ship.startScale * 0.7f * NumBlobColours);
            // The modulo keeps non-negative values inside the 100 entries. A negative startScale
            // would give a negative index, so startScale must be at least 0.
            col %= NumBlobColours;

            return blobCol[col];
        }

        /// <summary>
        /// Asks each active flock to draw its tip, skipping inactive entries.
        /// </summary>
        public void drawFlockTip()
        {
            int i;

            for (i = 0; i < Enums.MaxFlockBosses; i++)
            {
                if (flockBoss[i].active == true)
                {
                    flockBoss[i].drawTip();
                }
            }
        }

        /// <summary>
        /// Zeroes only the per-cell counts; the id array keeps its old values, which
        /// getShipIdInGrid never reaches while its callers respect the counts.
        /// </summary>
        private void clearGrid()
        {
            int x, y;
            
            for (x = 0; x < GridNumX; x++)
            {
                for (y = 0; y < GridNumY; y++)
                {
                    shipGridNum[x, y] = 0;
                }
            }
        }

        /// <summary>
        /// Registers a ship's id in every grid cell overlapped by a square around its centre. The
        /// square's side is the first element's screenSize plus 40, plus another 100 for the super
        /// boss.
        /// </summary>
        private void addShipToGrid(Cship s)
        {
            // make sure the object center is on-screen, otherwise dont add since we can get a massive oversizes geidrect of possible id ocus by trying to add ships at infinite x,y

            if (s.pos.X < -100 || s.pos.X >= game.width + 100) return;
            // A ship whose centre lies more than 100 pixels beyond any screen edge is left out of
            // the grid for the frame, so missiles cannot hit it through checkCollisions.
            if (s.pos.Y < -100 || s.pos.Y >= game.height + 100) return;


            int x1, y1, x2, y2, num;
            int sz;
            // Only the first element instance's size is used, treated as the ship's diameter
            // before the padding below.
            sz = (int)s.elementInst[0].screenSize;
            sz += 40; // because of weapons etc

            if (s.shipType == Enums.EshipType.EshipType_SuperBoss)
            {
                sz += 100;
            }
                        
            // Halving turns the padded width into a half-width. For example, screenSize 60 becomes
            // 100 after padding and 50 after halving.
            sz /= 2; // radius

            // With half-width 50 at (400,300), the columns run from 350/30 = 11 to 450/30 = 15 and
            // the rows from 250/30 = 8 to 350/30 = 11, so the ship is listed in 5 × 4 = 20 cells.
            x1 = (int)((s.pos.X - sz) / GridSize);           
            y1 = (int)((s.pos.Y - sz) / GridSize);
            x2 = (int)((s.pos.X + sz) / GridSize);
            y2 = (int)((s.pos.Y + sz) / GridSize);

            // Clamping keeps ships near or past the edges registered in the border cells, rather
            // than indexing outside the arrays.
            x1 = Math.Min(GridNumX - 1, Math.Max(0, x1));
            x2 = Math.Min(GridNumX - 1, Math.Max(0, x2));
            y1 = Math.Min(GridNumY - 1, Math.Max(0, y1));
            y2 = Math.Min(GridNumY - 1, Math.Max(0, y2));

            // for now we dont check too many - i.e. max of 10

            int x, y;
            for(x = x1; x <= x2; x++)
            {
                for (y = y1; y <= y2; y++)
                {
                    num = shipGridNum[x, y];
                    // A full cell silently drops this ship for that cell only; it can still be
                    // found through the other cells it overlaps.
                    if (num < MaxGrid)
                    {
                        shipGrid[x, y, num] = s.id;
                        shipGridNum[x, y]++;
                    }
                }
            }
        }



        /// <summary>
        /// Returns how many ids are listed in the cell containing pos, or 0 when pos maps outside
        /// the 42 × 24 grid.
        /// </summary>
        public int getNumShipsInGrid(Vector2 pos)
        {
            int x, y;

            // The cast truncates toward zero, so any x from -29.9 to 29.9 lands in column 0 and
            // only values of -30 or below give a negative, rejected column.
            x = (int)(pos.X / GridSize);
            y = (int)(pos.Y / GridSize);

            // for now check for boundaryconditions
            if (x < 0 || x >= GridNumX) return 0;
            if (y < 0 || y >= GridNumY) return 0;
            

            return shipGridNum[x, y];

        }


        /// <summary>
        /// Returns entry n of the cell containing pos. It has no bounds or count check, so callers
        /// must first get a count above n from getNumShipsInGrid for the same pos.
        /// </summary>
        public int getShipIdInGrid(Vector2 pos, int n)
        {
            int x, y;

            x = (int)(pos.X / GridSize);
            y = (int)(pos.Y / GridSize);


            return shipGrid[x, y, n];
        }


        /// <summary>
        /// Scans every cell and returns the largest count. The result lies between 0 and MaxGrid,
        /// because addShipToGrid stops adding once a cell holds 10 ids.
        /// </summary>
        public int getMaxShipInAnyGrid()
        {
            int i, j;
            int n = 0;


            for (i = 0; i < GridNumX; i++)
            {
                for (j = 0; j < GridNumY; j++)
                {
                    if (shipGridNum[i, j] > n)
                    {
                        n = shipGridNum[i, j];
                    }
                }
            }

            return n;

        }
    }
}
