/*
 * Shows lifetime statistics and the rank list as two menus drawn together. menu holds the label
 * and value text; sprMenu sits 350 px further right with its highlight off and holds only rank
 * badge textures. openStatsScreen fills both lists in lockstep, adding one sprMenu row for each
 * menu row so every badge lines up with its rank name. process steps both menus each frame and
 * returns to the main menu on back.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
namespace Beat_Hazard_XNA
{
public class CstatsUI
{
  // To get the right fonts and things like that.
  Game1 game;

    float timer;
    CUIMenu menu;
    CUIMenu sprMenu;

    public CstatsUI()
    {
    }


    public void init(Game1 gamePtr)
    {
      game = gamePtr;

      menu = new CUIMenu();
      menu.init(game);

      sprMenu = new CUIMenu();
      sprMenu.init(game);

      // Both menus share the same top and size; only the x offset differs, so their rows line up
      // vertically.
      menu.setPosSize(
        game.safeX,
        game.safeY + 50,
        game.width - (game.safeX * 2),
        game.height - ((game.safeY + 50) * 2));

      sprMenu.setPosSize(
        game.safeX + 350,
        game.safeY + 50,
        game.width - (game.safeX * 2),
        game.height - ((game.safeY + 50) * 2));

      // Only the text menu shows a selection highlight.
      sprMenu.setDrawHighlight(false);
    }

    public void openStatsScreen()
    {
      // Draw title in.
      float titleY = game.safeY + 20.0f;
      float halfWidth = (float)game.width * 0.5f;
      string str;
      Vector2 position = new Vector2( halfWidth, titleY );
      game.spotEffectMgr.doStampInEffect(game.strings.GameStats, null, position, Game1.Color_Title, 0, 1.0f, 0.2f);

      menu.clearMenuItems();
      sprMenu.clearMenuItems();

      // Total point scored.
      int val = (int)game.statsMgr.getTotalPointsScored();
      str = val.ToString();
      game.convertNumToScore(ref str);
      str = str + " " + game.strings.Pts;
      menu.addItem(0, game.strings.TotalPoints, str, null, true, Game1.Color_Body );
      sprMenu.addItem(0, "", "", null, true, Color.White);

      // Total time played.
      game.convertTimeToString((float)game.statsMgr.getTimePlayed(), out str, Enums.MaxFilename, true);
      menu.addItem(0, game.strings.TimePlayed, str, null, true, Game1.Color_Body);
      sprMenu.addItem(0, "", "", null, true, Color.White);

      // Survivial high score.
      str = game.statsMgr.getSurvivalHighscore().ToString();
      game.convertNumToScore(ref str);
      str = str + " " + game.strings.Pts;
      menu.addItem(0, game.strings.SURVIVALHIGHSCORE, str, null, true, Game1.Color_Body);
      sprMenu.addItem(0, "", "", null, true, Color.White);

      // Time Played on Surv.
      game.convertTimeToString(game.statsMgr.getSurvivalBestTime(), out str, Enums.MaxFilename, true);
      menu.addItem(0, game.strings.BESTSURVIVALTIME, str, null, true, Game1.Color_Body);
      sprMenu.addItem(0, "", "", null, true, Color.White);

      // The boss rush row appears only when game.ultra is set, and it still gets an empty sprMenu
      // row to keep the two lists aligned.
      if (game.ultra)
      {
        // Boss rush high score.
        double bossRushHighScore = game.statsMgr.getBossRushHighScore();
        str = bossRushHighScore.ToString();
        game.convertNumToScore(ref str);
        str = str + "    (" + game.strings.WAVE + " " + game.statsMgr.getBossRushHighWave() + ")";
        menu.addItem(0, game.strings.BESTBOSSRUSHSCORE, str, null, true, Game1.Color_Body);
        sprMenu.addItem(0, "", "", null, true, Color.White);
      }

      // Tracks Cleared.
      str = game.statsMgr.getTracksCleared().ToString();
      menu.addItem(0, game.strings.TotalTracksCleared, str, null, true, Game1.Color_Body);
      sprMenu.addItem(0, "", "", null, true, Color.White);

      // Empty rows act as spacers before and after the ranks heading.
      menu.addItem(0, "", "", null, true, Game1.Color_Title );
      sprMenu.addItem(0, "", "", null, true, Color.White);

      // Ranks
      int curRank = game.rankMgr.getCurrentRank();
      menu.addItem(0, game.strings.PilotRanks, "", null, true, Game1.Color_Title );
      sprMenu.addItem(0, "", "", null, true, Color.White);

      menu.addItem(0, "", "", null, true, Game1.Color_Title );
      sprMenu.addItem(0, "", "", null, true, Color.White);

      // Ranks up to and including the current one get a green name and a full-colour badge; later
      // ranks get a grey (178) name and a badge dimmed to 51.
      for (int i=0; i<Enums.MaxRank; i++)
      {
        if (i <= curRank)
        {
          menu.addItem(0, game.rankMgr.getRankString(i), "", null, true, game.colGreen);

          sprMenu.addItem(0, "", "", game.rankMgr.getRankTexture(i), true, Color.White);
        }
        else
        {
          Color col = Color.White;
          col.R = col.G = col.B = (byte)178;
          menu.addItem(0, game.rankMgr.getRankString(i), "", null, true, col);

          col = Color.White;
          col.R = col.G = col.B = (byte)(0.2f * 255);
          sprMenu.addItem(0, "", "", game.rankMgr.getRankTexture(i), true, col);
        }
      }
      // A closing row after the fixed ranks; its text is a literal and does not come from
      // game.strings.
      menu.addItem(0, "Elite 1,2,3...", "Elite ranks are unlimited!", null, true, game.colWhite);
      sprMenu.addItem(0, "", "", null, true, Color.White);

      // The current rank's badge is stamped 400 px left of centre and 100 px below the title, with
      // its name 70 px below the badge.
      position.X -= 400;
      position.Y += 100;
      game.spotEffectMgr.doStampInEffect("", game.rankMgr.getRankTexture(curRank), position, Color.White, 0, 1.0f, 0.5f, true, false);

      position.Y += 70;
      game.spotEffectMgr.doStampInEffect(game.rankMgr.getRankString(curRank), null, position, Color.White, 0, 0.5f, 0.5f, true, false);

      


      timer = 0;

      game.buttonBarUI.setButton(Enums.Ebuttons.Ebuttons_B, true, game.strings.Back);
    } 

    public void process()
    {
      timer += game.frameTimeX;


      menu.process();
      sprMenu.process();

      // There is no select handling here, so back is the only way off this screen.
      if (game.inputMgr.input[0].isBackPressed())
      {
        game.audioMgr.playUiBack();
        game.setGameMode(Enums.EgameMode.EgameMode_MainMenu);
      }
    }    

    //
    // Main draw.
    //
    public void draw()
    {
      menu.draw();
      sprMenu.draw();
    }
}
}
