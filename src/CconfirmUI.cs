/*
 * Runs a yes/no confirmation screen. setConfirmMsg stores two message lines and the modes to
 * return to or move on to. openConfirmUI builds a No/Yes menu and stamps the messages on screen.
 * process, called each frame, switches game mode once a choice is made. init must run first, since
 * it creates the menu the other methods use, and the public logic field adds extra actions in
 * process when it is 5.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
namespace Beat_Hazard_XNA
{
    public class CconfirmUI
    {
        private Game1 game;
        private float timer;
        private string msg1;
        private string msg2;
        private Enums.EgameMode prevGameMode;
        private Enums.EgameMode nextGameMode;
        private CUIMenu menu;
        public int logic;
        public CconfirmUI()
        {
        }
        public void init(Game1 gamePtr)
        {
            this.game = gamePtr;
            this.menu = new CUIMenu();
            this.menu.init(this.game);
            this.menu.clearMenuItems();
            // The menu area is inset by safeX on each side and by 100 at top and bottom; for
            // example, width 1280 with safeX 64 gives a box 1152 wide.
            int num = this.game.safeX;
            int num2 = 100;
            int w = this.game.width - num * 2;
            int h = this.game.height - num2 * 2;
            this.menu.setPosSize(num, num2, w, h);
        }
        public void setConfirmMsg(string eMsg1, string eMsg2, Enums.EgameMode tprevGameMode, Enums.EgameMode tnextGameMode)
        {
            this.msg1 = eMsg1;
            this.msg2 = eMsg2;
            this.nextGameMode = tnextGameMode;
            this.prevGameMode = tprevGameMode;
        }
        /// <summary>
        /// Must follow setConfirmMsg, since the stamped text comes from msg1 and msg2.
        /// </summary>
        public void openConfirmUI()
        {
            this.menu.setSelectIdx(0);
            this.menu.clearButtonPress();
            this.menu.clearMenuItems();
            // No is item 0 and setSelectIdx(0) preselects it, so the default choice is No.
            this.menu.addItem(0, this.game.strings.No, "", null, true, Color.White, null);
            this.menu.addItem(1, this.game.strings.Yes, "", null, true, Color.White, null);
            float num = (float)this.game.width / 2f;
            float num2 = (float)this.game.height / 2f;
            // The first message sits 200 above screen centre; the second sits 40 lower and is
            // stamped 0.1 later.
            num2 -= 200f;
            Vector2 pos = new Vector2(num, num2);
            this.game.spotEffectMgr.doStampInEffect(this.msg1, null, pos, Game1.Color_Body, 0f, 0.7f, 0.3f, true, false);
            pos.Y += 40f;
            this.game.spotEffectMgr.doStampInEffect(this.msg2, null, pos, Game1.Color_Body, 0f, 0.7f, 0.4f, true, false);
            this.game.buttonBarUI.setButton(Enums.Ebuttons.Ebuttons_A, true, this.game.strings.OK);
            this.game.buttonBarUI.setButton(Enums.Ebuttons.Ebuttons_B, true, this.game.strings.Cancel);
            this.timer = 0f;
        }
        public void process()
        {
            this.timer += this.game.frameTimeX;
            this.menu.process();
            // Choices are ignored for the first 0.5 of timer after opening, while menu.process
            // still runs.
            if (this.timer < 0.5f)
            {
                return;
            }
            if (this.menu.isBackPressed())
            {
                this.menu.clearButtonPress();
                this.game.setGameMode(this.prevGameMode);
                return;
            }
            if (this.menu.isSelectPressed())
            {
                this.menu.clearButtonPress();
                if (this.menu.getSelectIdx() == 0)
                {
                    // With logic 5, declining also clears PCAvailable on the current song and
                    // starts a random song before returning.
                    if (this.logic == 5)
                    {
                        this.game.song.PCAvailable = false;
                        this.game.music.playRandomSong();
                    }
                    this.game.setGameMode(this.prevGameMode);
                }
                if (this.menu.getSelectIdx() == 1)
                {
                    if (this.nextGameMode == Enums.EgameMode.EgameMode_Indexing && this.logic == 5)
                    {
                        this.game.indexingUI.justScanPC = true;
                    }
                    // Intro is entered through startIntro and returns early, so setGameMode is not
                    // called for it.
                    if (this.nextGameMode == Enums.EgameMode.EgameMode_Intro)
                    {
                        this.game.startIntro();
                        return;
                    }
                    this.game.setGameMode(this.nextGameMode);
                }
            }
        }
        public void draw()
        {
            this.menu.draw();
        }
    }
}
