/*
 * Runs the perk unlock screen: the player spends remaining unlocks on perks until none are left,
 * then the screen moves on to the lobby, music selection or game type. Two CUIMenu instances are
 * kept in step, one for perk names and descriptions and one, offset 80 pixels right without a
 * highlight, for padlock icons; populateMenu fills both in the same perk order so their indices
 * match, and process updates both from the same input each frame. Online, a countdown picks perks
 * automatically when it runs out.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Beat_Hazard_XNA;

namespace Beat_Hazard_XNA
{
    public class CperkUnlockUI
    {
        private Game1 game;
        private float timer;
        private float onlineTimer;
        private CUIMenu menu;
        private CUIMenu iconMenu;

        /// <summary>
        /// Each item's value is its perk index. Locked perks that can be unlocked show red with a
        /// padlock, unlocked ones green without an icon, and the rest grey with a grey padlock;
        /// ultra-only perks are left out unless ultra is set.
        /// </summary>
        private void populateMenu()
        {
            int i;
            Enums.Eperk p;
            menu.clearMenuItems();
            iconMenu.clearMenuItems();
            iconMenu.setDrawBGIcon(true);
            for (i = 0; i < (int)Enums.Eperk.Eperk_NumTypes; i++)
            {
                p = (Enums.Eperk)i;
                if (game.perkMgr.isUltraOnly(p) && !game.ultra)
                {
                    continue;
                }
                if (!game.perkMgr.isUnlocked(0, p) && game.perkMgr.canBeUnlocked(0, p))
                {
                    menu.addItem(i, game.perkMgr.getPerkTitle(p), 
                        game.perkMgr.getPerkDesc2(p), null, true, Color.Red, Game1.Color_Body);
                    iconMenu.addItem(i, " ", " ", game.iconPadlock, false, Color.White);
                }
                else if (game.perkMgr.isUnlocked(0, p))
                {
                    menu.addItem(i, game.perkMgr.getPerkTitle(p), 
                        game.perkMgr.getPerkDesc2(p), null, 
                        true, game.colGreen, Game1.Color_Body);
                    iconMenu.addItem(i, " ", " ", null, false, Color.White);
                }
                else
                {
                    menu.addItem(i,
                        game.perkMgr.getPerkTitle(p),
                        game.perkMgr.getPerkDesc2(p), null, true, Color.Gray, Color.Gray);
                    iconMenu.addItem(i, " ", " ", game.iconPadlock, false, Color.Gray);
                }
            }
        }
        public CperkUnlockUI()
        {
        }
        /// <summary>
        /// Must run before openPerkUnlockScreen, since it creates both menus.
        /// </summary>
        public void init(Game1 gamePtr)
        {
            game = gamePtr;
            menu = new CUIMenu();
            menu.init(game);
            iconMenu = new CUIMenu();
            iconMenu.init(game);
            menu.setPosSize(game.safeX, game.safeY + 100,
                game.width - game.safeX * 2, game.height - (game.safeY + 150));
            iconMenu.setPosSize(game.safeX + 80, game.safeY + 100,
                game.width - game.safeX * 2, game.height - (game.safeY + 150));
            iconMenu.setDrawHighlight(false);
            iconMenu.setCollapse(false);
        }
        public void openPerkUnlockScreen()
        {
            float titleY;
            float titleX;
            Vector2 pos;

            titleY = game.safeY + 20;
            titleX = game.width / 2f;
            pos.X = titleX;
            pos.Y = titleY;
            // onlineTimer starts at 30 and only counts down while online; draw shows the warning
            // once it drops below 30.
            onlineTimer = 30;
            game.spotEffectMgr.doStampInEffect(game.strings.UNLOCKPERKS, null, pos,
                Game1.Color_Title, 0f, 1f, 0.2f);
            // timer gates input, so a press made in the first 0.2 after opening is ignored.
            timer = 0f;
            game.buttonBarUI.setButton(Enums.Ebuttons.Ebuttons_A, true, game.strings.OK);
            populateMenu();
        }
        public void process()
        {
            int idx;
            Enums.EgameMode gm;

            if (game.online)
            {
                onlineTimer -= game.frameTimeX;
            }

            // With game.hackCheckSumOk2 false the screen switches to exit mode before any input is
            // read.
            if (!game.hackCheckSumOk2)
            {
                game.setGameMode(Enums.EgameMode.EgameMode_Exit);
                return;
            }
            timer += game.frameTimeX;
            menu.process();
            iconMenu.process();
            // Both menus still update during the first 0.2 so the selection can move, but no
            // choice is taken.
            if (timer < 0.2f)
            {
                return;
            }
            // The block also runs with no unlocks left, which is how the screen exits: after the
            // last unlock, the next process call takes the branch below.
            if (game.inputMgr.input[0].isSelectPressed() || onlineTimer <= 0 ||
                game.perkMgr.getNumUnlocks() == 0)
            {
                game.audioMgr.playUiSelect();
                if (game.perkMgr.getNumUnlocks() == 0)
                {
                    game.saveMgr.requestSave();
                    if (game.online)
                    {
                        game.lobbyRoomUI.openFromRanking = true;
                        game.setGameMode(Enums.EgameMode.EgameMode_LobbyRoom);
                    }
                    else
                    {
                        // Offline, the next mode is music selection for choose-track play and game
                        // type otherwise; with no perks enabled an error screen shows PerkHelp
                        // first and then goes on to that mode.
                        gm = Enums.EgameMode.EgameMode_SelectMusic;
                        if (game.playType != Enums.EplayType.EplayType_ChooseTrack)
                        {
                            gm = Enums.EgameMode.EgameMode_GameType;
                        }
                        if (game.perkMgr.getNumEnabled(0) == 0)
                        {
                            game.errorUI.setErrorMsg(game.strings.PerkHelp, "", gm);
                            game.setGameMode(Enums.EgameMode.EgameMode_Error);
                        }
                        else
                        {
                            game.setGameMode(gm);
                        }
                    }
                    return;
                }
                // On timeout, takes the first perk by enum value that is locked and unlockable.
                // The loop is bounded by the perk count, and skips ultra-only perks unless ultra.
                if (onlineTimer <= 0)
                {
                    //pick one
                    for (idx = 0; idx < (int)Enums.Eperk.Eperk_NumTypes; idx++)
                    {
                        if (!game.perkMgr.isUnlocked(0, (Enums.Eperk)idx) &&
                            game.perkMgr.canBeUnlocked(0, (Enums.Eperk)idx) &&
                            !(game.perkMgr.isUltraOnly((Enums.Eperk)idx) && !game.ultra))
                        {
                            //pick this one
                            break;
                        }
                    }
                }
                else
                {
                    // The chosen perk is the selected text item's value, which is its perk index.
                    idx = menu.getSelectedItem().getVal();
                }
                // Already unlocked, unavailable or ultra-only perks play the back sound and leave
                // the unlock count unchanged.
                if (game.perkMgr.isUnlocked(0, (Enums.Eperk)idx) ||
                    !game.perkMgr.canBeUnlocked(0, (Enums.Eperk)idx))
                {
                    game.audioMgr.playUiBack();
                    return;
                }
                if (game.perkMgr.isUltraOnly((Enums.Eperk)idx) && !game.ultra)
                {
                    game.audioMgr.playUiBack();
                    return;
                }
                // An unlock spends one count. Once the countdown has expired onlineTimer stays at
                // or below 0, so later frames keep auto-picking until the count reaches 0.
                game.audioMgr.playUiPerkUpgrade();
                game.perkMgr.decNumUnlocks();
                game.perkMgr.unlock(0, (Enums.Eperk)idx, true);
                bool all = true;
                // The all-perks achievement checks every perk, including ultra-only ones that are
                // hidden when ultra is off.
                for (int i2 = 0; i2 < (int)Enums.Eperk.Eperk_NumTypes; i2++)
                {
                    if (!game.perkMgr.isUnlocked(0, (Enums.Eperk)i2))
                    {
                        all = false;
                    }
                }
                if (all)
                {
                    game.achievementMgr.setUnlockAllPerks();
                }
                // Rebuilding the menus shows the new colours and icons; clearing items does not
                // touch the selection indices, so the cursor stays in place.
                populateMenu();
            }
        }
        public void draw()
        {
            Vector2 pos;
            string txt;

            menu.draw();
            iconMenu.draw();
            // The countdown bar is a black strip across the screen with the remaining time
            // truncated to a whole number.
            if (onlineTimer < 30)
            {
                pos = default(Vector2);
                pos.X = game.width2;
                pos.Y = game.safeY + 65;
                Vector2 scale;
                scale = Vector2.Zero;
                Vector2 pos3;
                pos3 = Vector2.Zero;
                pos3.X = 0f;
                pos3.Y = pos.Y - 23;
                scale.X = game.width;
                scale.Y = 25;
                game.sysSpriteDraw(game.spriteMgr.getSprite(Enums.Esprite.Esprite_whitePixelFull),
                    pos3, Color.Black, 0f, scale);
                pos.Y = pos.Y - 10;
                txt = game.strings.ContinueWarning + " " + ((int)onlineTimer).ToString();
                game.drawString(txt, pos, 0f, Color.White, 0.5f, true, true, true, false, false);
            }
        }
    }
}
