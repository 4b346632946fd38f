/*
 * Shows the options hub: a two-entry menu that sends the player to the game settings or language
 * screens, or back to the main menu. init must run once before openOptionsScreen, which clears and
 * rebuilds the menu, stamps the title, resets the timer and sets the button bar every time the
 * screen opens; process and draw then run each frame.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;

namespace Beat_Hazard_XNA
{
  public class CoptionsMenuUI
  {
    // To get the right fonts and things like that.
    private Game1 game;

    private float timer;

    private CUIMenu menu;

    public CoptionsMenuUI()
    {
    }

    public void init(Game1 gamePtr)
    {
      game = gamePtr;

      menu = new CUIMenu();
      menu.init(game);

      // The menu is 1000 px wide and centred horizontally, and its height leaves a margin of safeY
      // + 50 at the top and at the bottom.
      menu.setPosSize(game.width / 2 - 500,
        game.safeY + 100,
        1000,
        game.height - (game.safeY + 50) * 2);
    }

    public void openOptionsScreen()
    {
      // Draw title in.
      float titleY = game.safeY + 20;
      float halfWidth = (float)game.width * 0.5f;
      Vector2 position = new Vector2(halfWidth, titleY);

      game.spotEffectMgr.doStampInEffect(game.strings.OPTIONS, null, position, Game1.Color_Title, 0, 1.0f, 0.2f);

      menu.clearMenuItems();

      timer = 0;

      game.buttonBarUI.setButton(Enums.Ebuttons.Ebuttons_A, true, game.strings.OK);
      game.buttonBarUI.setButton(Enums.Ebuttons.Ebuttons_B, true, game.strings.Back);

      // Item values 0 and 1 are what process compares against to pick the next game mode.
      menu.addItem(0, game.strings.GameSettings, "", null, true, Game1.Color_Body);
      menu.addItem(1, game.strings.LanguageOption, "", null, true, Game1.Color_Body);
    }

    public void process()
    {
      timer += game.frameTimeX;

      menu.process();

      // menu.process has already run, so the highlight can still move, but back and select are
      // ignored until 0.5 seconds have passed since opening.
      if (timer < 0.5f)
      {
        return;
      }

      if (game.inputMgr.input[0].isBackPressed())
      {
        game.audioMgr.playUiBack();
        game.setGameMode(Enums.EgameMode.EgameMode_MainMenu);
      }

      if (game.inputMgr.input[0].isSelectPressed())
      {
        game.audioMgr.playUiSelect();
        // A selected item whose value is neither 0 nor 1 only plays the select sound.
        if (menu.getSelectedItem().getVal() == 0)
        {
          game.setGameMode(Enums.EgameMode.EgameMode_Options);
        }
        else if (menu.getSelectedItem().getVal() == 1)
        {
          game.setGameMode(Enums.EgameMode.EgameMode_Lang);
        }
      }
    }

    //
    // Main draw.
    //
    public void draw()
    {
      menu.draw();
    }
  }
}
