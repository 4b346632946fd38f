/*
 * Builds and runs the main menu screen. init creates the CUIMenu and fits it to the safe area.
 * openMainMenu fills the menu with items whose numeric values identify them, resets game state and
 * replays the title stamp effects. process waits out a short delay, then turns the selected value
 * into a game mode change, and draw renders the menu plus an animated gold-ship badge while that
 * ship is locked. init must run before openMainMenu, which sets the trial flag and timer that
 * process reads, and both process and draw do nothing while the lobby manager reports a voice chat
 * transition.
 */
using global::System;
using global::System.Collections.Generic;
using global::System.Linq;
using global::System.Text;

using global::System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using global::System.IO;


using Texture2D = Microsoft.Xna.Framework.Graphics.Texture2D;

namespace Beat_Hazard_XNA
{

public class CmainMenuUI
{
    Game1 game;

    CUIMenu mainMenu;

    /// <summary>
    /// Trial state as it was when the menu opened; process compares it with the live
    /// Guide.IsTrialMode so that buying the game while on this screen sets the main menu mode
    /// again.
    /// </summary>
    bool oldTrial;
    /// <summary>
    /// Countdown set to 0.2 by openMainMenu and reduced by frameTimeX in process; menu input is
    /// ignored until it reaches zero.
    /// </summary>
    float timer;

    /// <summary>
    /// Angle advanced by 0.01 on every draw call while the gold ship is locked, spinning both the
    /// flares and the ship body.
    /// </summary>
    float goldRot;

    int currItemIdx;


    public CmainMenuUI()
    {
    }

    public void init(Game1 gamePtr)
    {
        mainMenu = new CUIMenu();
        game    = gamePtr;

        mainMenu.init(game);
        mainMenu.clearMenuItems();
        // The menu box starts at the safe-area left edge with equal margins on both sides, 120
        // below the safe top, with a fixed height of 520; e.g. width 1280 and safeX 64 give wd =
        // 1280 - 128 = 1152.
        int px  = game.safeX;
        int py  = 120 + game.safeY;
        int wd  = game.width - px * 2;
        int ht  = 520;
        mainMenu.setPosSize(px, py, wd, ht);

        goldRot= 0;

    }

    public void openMainMenu()
    {
        game.music.dontPlayRandom   = false;


        // Trial state is read once here and copied into the demo flags; every demo check below and
        // in process uses game.demoVersion.
        oldTrial                    = Guide.IsTrialMode;
        game.isTrialMode            = oldTrial;
        game.demoVersion            = game.isTrialMode;
        game.ultraDemoVersion       = game.isTrialMode;
        game.goldShip[1]             = false;

        game.inputMgr.setPlayer2controller();
        game.buttonBarUI.setButton(Enums.Ebuttons.Ebuttons_A, true, game.strings.OK   );


        mainMenu.clearMenuItems();

        currItemIdx = -1;

        game.lobbyMgr.voipOff();

        Color col = Color.White;

        // Items added with value -1 and empty text are the blank rows this setting concerns.
        mainMenu.setSkipBlank(true);

        int it;

        // The item value, not its position, is what process switches on, so each value keeps the
        // same meaning in both lists; 10 appears only in the demo list and 7 only in the full one.
        if(game.demoVersion)
        {
            mainMenu.addItem(10, "UNLOCK FULL GAME", "", null, true, Color.White);
            mainMenu.addItem(0, game.strings.Tutorial,      "", null, true, Color.White);
            mainMenu.addItem(1, game.strings.SinglePlayer,  "", null, true, Color.White);

            // addItem returns the item's index, which getItem uses to attach the tip shown for a
            // red item that the demo refuses.
            it = mainMenu.addItem(12, game.strings.TwoPlayer,     "", null, true, Color.Red);
            mainMenu.getItem(it).setTipTxt(game.strings.ErrorNoFeature1);

            it = mainMenu.addItem(103, game.strings.OnlinePlay,     "", null, true, Color.Red);
            mainMenu.getItem(it).setTipTxt(game.strings.ErrorUltraOnly1);


            mainMenu.addItem(-1, "", "", null, true, Color.White);
            mainMenu.addItem(5, "Music Scanner",            "", null, true, Color.White);

            it = mainMenu.addItem(13, game.strings.ManagePerks,    "", null, true, Color.Red);
            mainMenu.getItem(it).setTipTxt(game.strings.ErrorNoFeature1);

            it = mainMenu.addItem(3, game.strings.Stats,         "", null, true, Color.Red);
            mainMenu.getItem(it).setTipTxt(game.strings.ErrorNoFeature1);

            it = mainMenu.addItem(4, game.strings.Achievements_lwr, "", null, true, Color.Red);
            mainMenu.getItem(it).setTipTxt(game.strings.ErrorNoFeature1);



            mainMenu.addItem(6, game.strings.Options,       "", null, true, Color.White);
            mainMenu.addItem(8, game.strings.Quit,          "", null, true, Color.White);
        }
        else
        {
            mainMenu.addItem(0, game.strings.Tutorial,      "", null, true, Color.White);
            mainMenu.addItem(1, game.strings.SinglePlayer,  "", null, true, Color.White);
            // col is never changed from Color.White, so every full-version entry is drawn white.
            mainMenu.addItem(12, game.strings.TwoPlayer,     "", null, true, col);
            mainMenu.addItem(103, game.strings.OnlinePlay,     "", null, true, Game1.Color_White);

            mainMenu.addItem(13, game.strings.ManagePerks,    "", null, true, col);

            mainMenu.addItem(-1, "", "", null, true, Color.White);
            mainMenu.addItem(5, "Music Scanner",            "", null, true, Color.White);

            mainMenu.addItem(3, game.strings.Stats,         "", null, true, col);

            mainMenu.addItem(4, game.strings.Achievements_lwr, "", null, true, col);
            mainMenu.addItem(6, game.strings.Options,       "", null, true, Color.White);


            mainMenu.addItem(7, game.strings.Credits,       "", null, true, Color.White);
            mainMenu.addItem(8, game.strings.Quit,          "", null, true, Color.White);
        }



        // Colours and background are reset, then the glass, logo and title images are stamped in
        // at increasing heights below the safe top; the ultra logo is added only when game.ultra
        // is set.
        game.colourMgr.reset(false, false);
        game.backgroundMgr.reset();

        Vector2 pos;

        pos = new Vector2(game.width2, game.safeY + 80);
        game.spotEffectMgr.doStampInEffect("", game.glass, pos, Color.White, -0.1f, 0.5f, 0.2f*0, true, false);

        pos = new Vector2(game.width2, game.safeY + 120);
        game.spotEffectMgr.doStampInEffect("", game.logo, pos, Color.White, 0.1f, 0.8f, 0f, true, false);


        pos = new Vector2(game.width2, game.safeY + 30);
        game.spotEffectMgr.doStampInEffect("", game.beatHazard, pos, Color.White, -0.2f, 0.5f, 0f, true, false);

        if(game.ultra)
        {
            pos = new Vector2(game.width2, game.safeY + 190);
            game.spotEffectMgr.doStampInEffect("", game.ultraLogo, pos, Color.White, 0.0f, 0.6f, 1f, true, false);
        }

        
        game.music.setMusicVolume(1 * game.masterVolume);
        game.music.unpauseSong();

        // Starts the input delay that process counts down before the menu reacts.
        timer = 0.2f;

        // Online sessions are closed and every play-mode flag is cleared so none carries over into
        // the next game started from here.
        game.onlineMgr.closeDown();

        game.chillMode          = false;
        game.survivalMode       = false;
        game.coop               = false;
        game.head2head          = false;

        // These two lines of text sit just below the gold-ship badge that draw places at (safeX +
        // 100, safeY + 50).
        if(!game.goldShipUnlocked)
        {
            game.spotEffectMgr.doStampInEffect("Level Up To Elite To Unlock", null, new Vector2(game.safeX + 100, game.safeY + 105), Game1.Color_Title, 0.1f, 0.5f, 0.2f, true, false);
            game.spotEffectMgr.doStampInEffect("The Gold Ship of Awesomeness!", null, new Vector2(game.safeX + 100, game.safeY + 130), Game1.Color_Title, 0.1f, 0.6f, 0.3f, true, false);
        }
    }

    public void process()
    {
        // The player bought the game while this menu was open; the main menu mode is set again and
        // this frame's input is skipped.
        if (oldTrial && !Guide.IsTrialMode)
        {
            game.setGameMode(Enums.EgameMode.EgameMode_MainMenu);
            return;
        }




        if (timer > 0)
        {
            timer -= game.frameTimeX;
            return;
        }


        // While a voice chat transition is in progress the menu neither processes input nor draws.
        if(game.lobbyMgr.voipTransition())
        {
            return;
        }


        mainMenu.process();

        if (mainMenu.isSelectPressed())
        {
            game.audioMgr.playUiSelect();

            // The press is cleared before acting on it so the same press is not handled again on
            // the next frame.
            mainMenu.clearButtonPress();

            // The value checks are separate ifs, but a selected item has one value, so at most one
            // branch runs; exceptions from the Live and marketplace calls are swallowed and the
            // menu stays open.
            if (mainMenu.getSelectedItem().getVal() == 10)
            {
                try
                {
                    if(game.isSignedIntoLive())
                        Guide.ShowMarketplace(game.playerIndex[0]);
                    else
                    {
                        // Without a Live sign-in an error screen is shown, set to return to the
                        // main menu.
                        game.errorUI.setErrorMsg("Cannot Access the Xbox Live Marketplace.", "Please sign in with a Live enabled account to access the Marketplace.", Enums.EgameMode.EgameMode_MainMenu);
                        game.setGameMode(Enums.EgameMode.EgameMode_Error);
                    }

                }
                catch(Exception)
                {
                    //oh well
                }

                return;
            }

            
            if (mainMenu.getSelectedItem().getVal() == 0)
            {
                game.setGameMode(Enums.EgameMode.EgameMode_Tutorial);
            }

            // bannedPermanent blocks single player, two player and online play only; every other
            // entry stays reachable.
            if (mainMenu.getSelectedItem().getVal() == 1 && !game.audioMgr.bannedPermanent)
            {
                game.setGameMode(Enums.EgameMode.EgameMode_GameType);
            }

            // Two player sets coop, gives player 2 a copy of the perks and goes to the press-start
            // screen; in the demo it only plays the back sound.
            if (mainMenu.getSelectedItem().getVal() == 12 && !game.audioMgr.bannedPermanent)
            {
                if(game.demoVersion)
                {
                    game.audioMgr.playUiBack();
                    return;
                }

                game.playType = Enums.EplayType.EplayType_ChooseTrack;
                game.musicSelectUI.fromGameType = false;
                game.perkMgr.copyPerksToPlayer2();
                game.coop = true;

                game.setGameMode(Enums.EgameMode.EgameMode_PressStart2);
            }

            // Online play needs both the full version and game.ultra; failing either check plays
            // the back sound and keeps the menu.
            if (mainMenu.getSelectedItem().getVal() == 103 && !game.audioMgr.bannedPermanent)  //Online
            {

                if(game.demoVersion)
                {
                    game.audioMgr.playUiBack();
                    return;
                }

                if(!game.ultra)
                {
                    game.audioMgr.playUiBack();
                    return;
                }


                game.setGameMode(Enums.EgameMode.EgameMode_LobbyStart);
            }

            // Perks, stats and achievements share the same demo rule: back sound and return
            // instead of a mode change.
            if (mainMenu.getSelectedItem().getVal() == 13)
            {
                if(game.demoVersion)
                {
                    game.audioMgr.playUiBack();
                    return;
                }

                game.perkShopUI.fromMainMenu     = true;
                game.setGameMode(Enums.EgameMode.EgameMode_PerkShop);
            }

            if (mainMenu.getSelectedItem().getVal() == 3)
            {
                if(game.demoVersion)
                {
                    game.audioMgr.playUiBack();
                    return;
                }

                game.setGameMode(Enums.EgameMode.EgameMode_Stats);
            }

            if (mainMenu.getSelectedItem().getVal() == 4)
            {
                if(game.demoVersion)
                {
                    game.audioMgr.playUiBack();
                    return;
                }

                game.setGameMode(Enums.EgameMode.EgameMode_Achievements);
            }

            if (mainMenu.getSelectedItem().getVal() == 5)
            {
                // The music scanner is entered with diagnostic turned off.
                game.indexingUI.diagnostic = false;

                game.setGameMode(Enums.EgameMode.EgameMode_Indexing);
                return;
            }

            if (mainMenu.getSelectedItem().getVal() == 6)
            {
                game.setGameMode(Enums.EgameMode.EgameMode_Options);
            }

            if (mainMenu.getSelectedItem().getVal() == 7)
            {
                game.setGameMode(Enums.EgameMode.EgameMode_Credits);
            }

            if (mainMenu.getSelectedItem().getVal() == 8)
            {
                // Marks the exit screen as opened from the main menu before switching to it.
                game.exitUI.fromMainMenu = true;
                game.setGameMode(Enums.EgameMode.EgameMode_Exit);
            }
        }


    }

    public void draw()
    {
        if(game.lobbyMgr.voipTransition())
        {
            return;
        }


        mainMenu.draw();

        // The badge is drawn only while the gold ship is locked, matching the text stamped in
        // openMainMenu.
        if (!game.goldShipUnlocked)
        {

            goldRot += 0.01f;

            Vector2 pos;
            pos = new Vector2();
            pos.X = game.safeX + 100;
            pos.Y = game.safeY + 50;

            Color col = Color.Orange;
            float scr = 1;

            // Ten flares share one position; flare s spins at goldRot * 2 + s + 0.6, negated for
            // odd s. Its scale is 0.1 + 6 * freqPower² + samplePower at band s * 20; e.g. freq 0.5
            // and sample 0.2 give 1.8, alpha 50 + 72 = 122, drawn at scale 0.9.
            for (int s = 0; s < 10; ++s)
            {
                float r = goldRot * 2f + s;
                float s2 = 0.6f + r;

                if (s % 2 == 1) 
                    s2 = -s2;

                scr = 0.1f + game.music.getFreqPower(s * 20) * game.music.getFreqPower(s * 20) * 6;
                scr += game.music.getSamplePower(s * 20);

                col = Color.Orange;
                col.A = (byte)(50 + scr * 40f);

                game.spriteDraw(null, pos, col, s2, scr * 0.5f, false, Enums.Esprite.Esprite_flare);
            }


            //Ship Glow
            game.sysSpriteDraw(game.spriteMgr.getSprite(Enums.Esprite.Esprite_Line), pos, col, 0, scr * 1.5f, scr);


            // The glow reuses the last flare's orange with a fixed alpha of 50 and a fixed size of
            // 1.5 * 1.5 * 0.4 = 0.9, so it does not react to the music.
            scr = 1.5f;

            col.A = (byte)(50);
            game.spriteDraw(null, pos, col, 0, scr * 1.5f * 0.4f, true, Enums.Esprite.Esprite_glow);


            //Ship body
            game.spriteDraw(null, pos, game.colWhite, goldRot, 0.8f, false, Enums.Esprite.Esprite_GoldBody);
        }
    }



}
//class CmainMenuUI
}//Namespace
