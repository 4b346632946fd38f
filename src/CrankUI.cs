/*
 * Runs the post-game rank screen. It works out how far the last game moved the player's lifetime
 * points total, then animates a progress bar from the old total to the new one, stepping up one
 * rank each time a rank's score span fills. openRankScreen sets startScore, endScore, the current
 * and final rank, and the first rank's span. process advances lerp and, at the end of a span short
 * of endScore, moves to the next rank and restamps the title and badge; draw reads the same
 * fields. Once the player confirms, or the online countdown runs out, drawWarning is set and the
 * next process call records high scores, resets the game managers and picks the next mode.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
namespace Beat_Hazard_XNA
{
public class CrankUI
{
  // To get the right fonts and things like that.
  Game1 game;

    float timer;

    /// <summary>
    /// Countdown in seconds that only runs while online; at zero it continues the screen as if
    /// select were pressed, and draw shows it once it drops below 10.
    /// </summary>
    float onlineTimer;

    int currentLocalScore;
    double endScore;
    double startScore;
    int currRank;
    int endRank;

    /// <summary>
    /// Score span of the rank being animated, with the end clamped so it never passes endScore.
    /// </summary>
    double currStartScore;
    double currEndScore;

    /// <summary>
    /// Progress from 0 to 1 through the current span, advanced at 0.5 per second, so each rank
    /// takes about two seconds to fill.
    /// </summary>
    float lerp;
    bool finished;

    // Drawing the scores and what not.
    int loadWidth;
    int loadXpos;
    int loadHeight;

    /// <summary>
    /// Set when the player leaves; the following process call saves results and changes mode
    /// instead of animating.
    /// </summary>
    bool drawWarning;

    public CrankUI()
    {
    }

    public void init(Game1 gamePtr)
    {
      game = gamePtr;

      // The bar is 500 px narrower than the screen and centred, e.g. a width of 1280 gives
      // loadWidth 780 at loadXpos 250.
      loadWidth = game.width - 500;
      loadXpos = (game.width / 2) - (loadWidth / 2);
      // This is all there is in the Y direction.
      loadHeight = game.height / 2;
    }

    public void openRankScreen()
    {
      // Draw title in.
      float titleY = game.safeY + 20.0f;
      float halfWidth = (float)game.width * 0.5f;
      Vector2 position = new Vector2( halfWidth, titleY );
      onlineTimer = 15.0f;

      game.spotEffectMgr.doStampInEffect(game.strings.Rank, null, position, Game1.Color_Title, 0, 1.0f, 0.2f);

      // Determine the start and end scores.

      if (game.online && game.head2head == true && game.onlineMgr.isHost() == false)
      {
        // For guest we must always see last divs total, makes rank the extra work necessary.
        currentLocalScore = game.gameMgr.getCurrScore(1);
      }
      else
      {
        currentLocalScore = game.gameMgr.getCurrScore(0);
      }

      // startScore is the total before this game, floored at zero, e.g. a total of 12000 after
      // scoring 3000 gives 9000.
      endScore = Math.Max(0, game.statsMgr.getTotalPointsScored());
      startScore = Math.Max(0, endScore - currentLocalScore);

      currRank = game.rankMgr.getRank(startScore);
      endRank = game.rankMgr.getRank(endScore);



      if (currRank != endRank)
      {
        // A single unlock is granted however many ranks were gained; process later sees it and
        // routes to the perk unlock screen.
        game.perkMgr.incNumUnlocks();
      }


      if (currRank != endRank)
      {
        string str = game.strings.HasLeveledUp + game.rankMgr.getRankString(endRank);
      }


      // If the new total falls inside the starting rank, the clamp makes the bar stop at endScore
      // rather than at the rank's end.
      game.rankMgr.getRankScores(currRank, out currStartScore, out currEndScore);

      if (currEndScore > endScore)
      {
        currEndScore = endScore;
      }




      lerp = 0;
      finished = false;

      drawWarning = false;


      // Draw current rank text and drop in.
      position.Y += 170;
      position.Y -= 50;
      game.spotEffectMgr.doStampInEffect("", game.rankMgr.getRankTexture(currRank), position, Color.White, 0, 1.0f, 0.1f, true, false);
      position.Y += 50;
      position.Y += 20;
      game.spotEffectMgr.doStampInEffect( game.rankMgr.getRankString(currRank), null, position, Game1.Color_Body, 0, 0.5f, 0.2f, true, false);

      timer = 0;

      game.buttonBarUI.setButton(Enums.Ebuttons.Ebuttons_A, true, game.strings.OK);

      // Achievements are judged on the final rank, so a game that crosses several thresholds
      // awards all of them at once.
      if (endRank >= 1)
      {
        game.achievementMgr.setLevelUp();
      }
      if (endRank >= 12)
      {
        game.achievementMgr.setLevelHalfWay();
      }
      if (endRank >= Enums.MaxRank-1)
      {
        game.achievementMgr.setLevelElite();
      }
    } 

    public void process()
    {
      if (game.online)
      {
        onlineTimer -= game.frameTimeX;
      }

      // Soft hack detection.
      if (currRank >= 5 && !game.hackCheckSumOk1)
      {
        // Abort game.
        game.setGameMode(Enums.EgameMode.EgameMode_Exit);
        return;
      }


      // timer only limits input; the bar animation below runs from the first frame.
      timer += game.frameTimeX;

      if (drawWarning == true)
      {
        // Update high scores and stuff
        if (game.bossRush)
        {
          // Boss rush stores the wave together with the score, but only when the score beats the
          // old one.
          if (currentLocalScore > game.statsMgr.getBossRushHighScore())
          {
            game.statsMgr.setBossRushHighScore(currentLocalScore);
            game.statsMgr.setBossRushHighWave(game.gameMgr.getBossRushWave());

          }
        }
        else if (game.survivalMode == true)
        {
          // Save the highscore if it's a new highscore.
          if (currentLocalScore > game.statsMgr.getSurvivalHighscore())
          {
            game.statsMgr.setSurvivalHighscore(currentLocalScore);
          }
          if (game.gameMgr.survivalModeTimer > game.statsMgr.getSurvivalBestTime())
          {
            game.statsMgr.setSurvivalBestTime(game.gameMgr.survivalModeTimer);
          }
        }
        else
        {
          // Only a normal game that is not head-to-head records the song result for the local
          // player.
          if (game.head2head == false)
          {
            // Save out the local player info.
            game.playerMgr.addSaveSong(game.music.currentPlayedSong.mediaIdx, game.music.currentPlayedSong.songSource, game.music.getCurrSongTitle(), game.music.getCurrSongAlbum(), game.music.getCurrSongArtist(), game.music.currentPlayedSong.duration, game.music.currentPlayedSong.fduration, currentLocalScore, game.gameMgr.getPercentComplete(), game.gameMgr.gameDifficulty, false);
          }
        }

        game.achievementMgr.checkMusicTour();

        // The game, ship and missile managers are reset before any mode change.
        game.gameMgr.reset();
        game.shipMgr.reset();
        game.missileMgr.reset();

        // Routing order: demo goes to the main menu, then the gold ship unlock, then perk unlocks;
        // a save is requested only on the last branch, before going to the lobby, music select or
        // game type screen.
        if (game.demoVersion)
        {
          game.setGameMode(Enums.EgameMode.EgameMode_MainMenu);
        }
        else if (game.goldShipUnlocked == false && endRank >= Enums.MaxRank-1)
        {
          game.setGameMode(Enums.EgameMode.EgameMode_UnlockGoldShip);
        }
        else if (game.perkMgr.getNumUnlocks() > 0)
        {
          game.setGameMode(Enums.EgameMode.EgameMode_PerkUnlock);
        }
        else
        {
          game.saveMgr.requestSave();

          if (game.online)
          {
            game.lobbyRoomUI.openFromRanking = true;
            game.setGameMode(Enums.EgameMode.EgameMode_LobbyRoom);
          }
          else
          {
            if (game.playType == Enums.EplayType.EplayType_ChooseTrack)
            {
              game.setGameMode(Enums.EgameMode.EgameMode_SelectMusic);
            }
            else
            {
              game.setGameMode(Enums.EgameMode.EgameMode_GameType);
            }
          }
        }

        return;
      }

      if (!finished)
      {
        lerp += game.frameTimeX * 0.5f;
        if (lerp >= 1.0f)
        {
          // Exact equality holds because the clamp assigned endScore itself to currEndScore; a
          // span ending below endScore moves on to the next rank instead.
          if (currEndScore == endScore)
          {
            finished = true;
          }
          else
          {
            lerp = 0;
            currRank++;
            game.audioMgr.playUih2hChange();

            game.rankMgr.getRankScores(currRank, out currStartScore, out currEndScore);

            if (currEndScore > endScore)
            {
              currEndScore = endScore;
            }
            // startScore moves to the new rank's start, so the bar begins empty for that rank.
            startScore = currStartScore;

            // The old stamps are cleared and the title, badge and name are stamped at the same
            // places as in openRankScreen, plus the RankUp text 140 px above the name.
            game.spotEffectMgr.clearSpotEffects();

            // Draw title in.
            float titleY = game.safeY + 20.0f;
            float halfWidth = (float)game.width * 0.5f;
            Vector2 position = new Vector2(halfWidth, titleY);
            game.spotEffectMgr.doStampInEffect(game.strings.Rank, null, position, Game1.Color_Title, 0, 1.0f, 0.2f);

            // Draw current rank text and drop in.
            position.Y += 170;
            position.Y -= 50;
            game.spotEffectMgr.doStampInEffect("", game.rankMgr.getRankTexture(currRank), position, Color.White, 0, 1.0f, 0.1f, true, false);
            position.Y += 50;
            position.Y += 20;
            game.spotEffectMgr.doStampInEffect(game.rankMgr.getRankString(currRank), null, position, Game1.Color_Body, 0, 0.5f, 0.2f, true, false);

            // Draw promoted.
            position.Y -= 20;
            position.Y -= 120;
            game.spotEffectMgr.doStampInEffect(game.strings.RankUp, null, position, Game1.Color_Body, 0, 0.5f, 0.2f, true, false);

            game.doScreenShake(1.2f);

            position.X = game.width2;
            position.Y = game.height2;
            game.doMotionBlur(position, 1.5f);
          }
        }
      }

      if (timer < 0.5f)
      {
        return;
      }

      // The actual exit work happens on the next process call, through the drawWarning branch.
      if (game.inputMgr.input[0].isSelectPressed() || onlineTimer <= 0)
      {
        game.audioMgr.playUiSelect();
        game.spotEffectMgr.clearSpotEffects();
        drawWarning = true;
      }
    }

    //
    // Main draw.
    //
    public void draw()
    {
      Vector2 position = Vector2.Zero;
      Vector2 size = Vector2.Zero;
      Color col = Color.White;

      // Faint full-width track, 20 px high at alpha 50, drawn behind the fill bar.
      position.X = loadXpos;
      position.Y = loadHeight;
      size.X = loadWidth;
      size.Y = 20;
      col.A = 50;
      game.sysSpriteDraw(game.spriteMgr.getSprite(Enums.Esprite.Esprite_whitePixel), position, col, 0, size);

      position.X = loadXpos;
      position.Y = loadHeight + 5;

      double localStartScore;
      double localEndScore;
      // The fraction is taken over the rank's unclamped span, so a total that ends mid-rank leaves
      // the bar partly filled.
      game.rankMgr.getRankScores(currRank, out localStartScore, out localEndScore);
      double diff = currEndScore - localStartScore;

      // A zero-width span would divide by zero; returning here also skips the labels, the spectrum
      // bands and the countdown banner.
      if (localEndScore - localStartScore == 0)
      {
        return;
      }

      // The interpolated score is mapped into the rank span, e.g. span 10000–20000 with startScore
      // 12000, currEndScore 16000 and lerp 0.5 gives 14000, a fraction of 0.4, so the fill is 0.4
      // × loadWidth.
      size.X = (float)startScore;
      size.X += (float)((currEndScore - startScore) * (double)lerp);
      size.X = (float)((size.X - localStartScore) / (localEndScore - localStartScore));
      size.X *= (float)loadWidth;
      size.Y = 10;
      col.A = 150;
      game.sysSpriteDraw(game.spriteMgr.getSprite(Enums.Esprite.Esprite_whitePixel), position, col, 0, size);


      // The span's end labels are truncated down to a whole hundred, e.g. 12345 shows as 12300.
      uint addScore = (uint)(localStartScore);
      addScore /= 100;
      addScore *= 100;
      string val = addScore.ToString("F0");      
      game.convertNumToScore(ref val);
      position.Y += 30;
      position.X = loadXpos;
      game.drawString(val, position, 0, Game1.Color_Body, 0.5f, true, false);

      addScore = (uint)(localEndScore);
      addScore /= 100;
      addScore *= 100;
      val = addScore.ToString("F0");
      game.convertNumToScore(ref val);
      position.X = loadXpos + loadWidth;
      game.drawString(val, position, 0, Game1.Color_Body, 0.5f, true, false);

      // The centre label shows the same interpolated score as the bar's fill, at a larger scale.
      diff = (double)((currEndScore - startScore) * (double)lerp);
      diff += startScore;
      val = diff.ToString("F0");
      game.convertNumToScore(ref val);
      float half = (float)loadWidth * 0.5f;
      position.X = loadXpos + half;
      game.drawString(val, position, 0, Game1.Color_Body, 0.8f, true, false);



      game.pressStartUI.drawSpectrumBands();

      // Countdown banner: a black strip across the full width with the remaining whole seconds
      // appended to the warning text.
      if (onlineTimer < 10.0f)
      {
        string str;
        Vector2 ppos;
        Vector2 ssize = Vector2.Zero;
        ppos = new Vector2();
        ppos.X = game.width2;
        ppos.Y = game.safeY + 65;

        ssize = Vector2.Zero;
        Vector2 pppos = Vector2.Zero;
        pppos.X = 0;
        pppos.Y = ppos.Y - 23;
        ssize.X = game.width;
        ssize.Y = 25;

        game.sysSpriteDraw(game.spriteMgr.getSprite(Enums.Esprite.Esprite_whitePixelFull), pppos, Color.Black, 0, ssize);

        ppos.Y -= 10;
        str = game.strings.ContinueWarning + " " + ((int)onlineTimer).ToString();
        game.drawString(str, ppos, 0, Color.White, 0.5f, true, true);
      }
    }
}
}
