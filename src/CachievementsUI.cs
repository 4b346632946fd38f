/*
 * Builds and runs the achievements screen. openAchievementsScreen must be called after init: it
 * rebuilds two parallel menus from achievementMgr.info, one holding each entry's title and
 * subtitle text and one holding only its sprite. For some unachieved entries it adds the player's
 * current progress from statsMgr to the subtitle. Each frame, process returns to the main menu
 * when back is pressed and otherwise advances both menus. draw renders them, with the sprite menu
 * drawn after the text menu.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
namespace Beat_Hazard_XNA
{
	public class CachievementsUI
	{
		private Game1 game;
		private float timer;
		/// <summary>
		/// Text list with one item per achievement, highlighted normally.
		/// </summary>
		private CUIMenu menu;
		/// <summary>
		/// Icon-only list with the same item values as menu, drawn without a highlight so it sits
		/// beside the text.
		/// </summary>
		private CUIMenu sprMenu;
		private void blankFriendMenu()
		{
		}
		private void showFriendMenu()
		{
		}
		private void getFriendAchievements()
		{
		}
		public CachievementsUI()
		{
		}
		/// <summary>
		/// Must run before openAchievementsScreen, since that method clears and fills both menus
		/// created here.
		/// </summary>
		public void init(Game1 gamePtr)
		{
			this.game = gamePtr;
			this.menu = new CUIMenu();
			this.menu.init(this.game);
			// Both menus start 50 pixels below the safe area's top and get the same height, which
			// leaves that margin at the top and at the bottom.
			this.menu.setPosSize(this.game.safeX, this.game.safeY + 50, this.game.width - this.game.safeX * 2, this.game.height - (this.game.safeY + 50) * 2);
			this.sprMenu = new CUIMenu();
			this.sprMenu.init(this.game);
			// Same size and y as menu, but 325 pixels further left, so the icons sit left of the
			// text column.
			this.sprMenu.setPosSize(this.game.safeX - 325, this.game.safeY + 50, this.game.width - this.game.safeX * 2, this.game.height - (this.game.safeY + 50) * 2);
			this.sprMenu.setDrawHighlight(false);
			this.sprMenu.setDrawBGIcon(true);
		}
		/// <summary>
		/// Rebuilds both menus from scratch on every call, so opening the screen again shows
		/// current stats and achievement state.
		/// </summary>
		public void openAchievementsScreen()
		{
			Color col = Color.White;
			Color bodyCol = Color.White;
			float ty = (float)this.game.safeY + 20f;
			float num = (float)this.game.width / 2f;
			this.menu.clearMenuItems();
			this.sprMenu.clearMenuItems();
			col = this.game.colGreen;
			col.A = 200;
			bodyCol = Color.White;
			Vector2 position = new Vector2(num, ty);
			this.game.spotEffectMgr.doStampInEffect(this.game.strings.ACHIEVEMENTS, null, position, Game1.Color_Title, 0f, 1f, 0.2f, true, true);
			float num2 = 50f;
			ty += num2;
			// The list is indexed the same as achievementMgr.info.
			string str = string.Format(this.game.strings.CompletedOutOf, this.game.achievementMgr.getNumComplete(), (int)Enums.EAcType.EAcType_numTypes);
			// The count line stamps in 0.1 seconds after the title, whose delay is 0.2.
			float delay = 0.2f + 0.1f;
			position = new Vector2(num, ty);
			this.game.spotEffectMgr.doStampInEffect(str, null, position, Game1.Color_Body, 0f, 0.7f, delay, true, false);
			// Adds one item to each menu per achievement type, using the same index i as the item
			// value in both.
			for (int i = 0; i < (int)Enums.EAcType.EAcType_numTypes; i++)
			{
				if (this.game.achievementMgr.info[i].achieved)
				{
					col = this.game.colGreen;
					bodyCol = Color.White;
				}
				else
				{
					// Unachieved entries use R=G=B=178 for both title and body, which dims them
					// against the white body of achieved ones.
					col = Color.White;
					byte b = (byte)178;
					col.B = (byte)178;
					col.R = (col.G = b);
					bodyCol = Color.White;
					byte b2 = (byte)178;
					bodyCol.B = (byte)178;
					bodyCol.R = (bodyCol.G = b2);
				}
				string title = this.game.achievementMgr.info[i].title;
				string str2;
				// Only unachieved entries at these specific indices get a progress suffix. Once
				// achieved, they fall through to the plain subtitle in the final else.
				if (i == 31 && !this.game.achievementMgr.info[i].achieved)
				{
					int missileKills = this.game.statsMgr.getMissileKills();
					str2 = missileKills.ToString();
					// Formats the raw count through convertNumToScore before it is wrapped as
					// "subtitle   ( value )".
					this.game.convertNumToScore(ref str2);
					str2 = this.game.achievementMgr.info[i].subTitle + "   ( " + str2 + " )";
				}
				else if (i == 32 && !this.game.achievementMgr.info[i].achieved)
				{
					int beamKills = this.game.statsMgr.getBeamKills();
					str2 = beamKills.ToString();
					this.game.convertNumToScore(ref str2);
					str2 = this.game.achievementMgr.info[i].subTitle + "   ( " + str2 + " )";
				}
				else if (i == 33 && !this.game.achievementMgr.info[i].achieved)
				{
					int numReflects = this.game.statsMgr.getNumReflects();
					str2 = numReflects.ToString();
					this.game.convertNumToScore(ref str2);
					str2 = this.game.achievementMgr.info[i].subTitle + "   ( " + str2 + " )";
				}
				else if (i == 11 && !this.game.achievementMgr.info[i].achieved)
				{
					int tracksCleared = this.game.statsMgr.getTracksCleared();
					str2 = tracksCleared.ToString();
					this.game.convertNumToScore(ref str2);
					str2 = this.game.achievementMgr.info[i].subTitle + "   ( " + str2 + " )";
				}
				else if (i == 9 && !this.game.achievementMgr.info[i].achieved)
				{
					int tracksCleared = this.game.statsMgr.getTracksCleared();
					str2 = tracksCleared.ToString();
					this.game.convertNumToScore(ref str2);
					str2 = this.game.achievementMgr.info[i].subTitle + "   ( " + str2 + " )";
				}
				else if (i == 10 && !this.game.achievementMgr.info[i].achieved)
				{
					int tracksCleared = this.game.statsMgr.getTracksCleared();
					str2 = tracksCleared.ToString();
					this.game.convertNumToScore(ref str2);
					str2 = this.game.achievementMgr.info[i].subTitle + "   ( " + str2 + " )";
				}
				else if (i == 28 && !this.game.achievementMgr.info[i].achieved)
				{
					int cash = this.game.statsMgr.getCash();
					str2 = cash.ToString();
					this.game.convertNumToScore(ref str2);
					// The cash entry is the only one whose value gets a "$" prefix inside the
					// parentheses.
					str2 = this.game.achievementMgr.info[i].subTitle + "   ( $" + str2 + " )";
				}
				else if (i == 16 && !this.game.achievementMgr.info[i].achieved)
				{
					// Time-played entries are turned into text by convertTimeToString, not
					// convertNumToScore.
					this.game.convertTimeToString((float)this.game.statsMgr.getTimePlayed(), out str2, Enums.MaxFilename, true);
					str2 = this.game.achievementMgr.info[i].subTitle + "   ( " + str2 + " )";
				}
				else if (i == 15 && !this.game.achievementMgr.info[i].achieved)
				{
					this.game.convertTimeToString((float)this.game.statsMgr.getTimePlayed(), out str2, Enums.MaxFilename, true);
					str2 = this.game.achievementMgr.info[i].subTitle + "   ( " + str2 + " )";
				}
				else if (i == 19 && !this.game.achievementMgr.info[i].achieved)
				{
					int totalPointsScored = (int)this.game.statsMgr.getTotalPointsScored();
					str2 = totalPointsScored.ToString();
					this.game.convertNumToScore(ref str2);
					str2 = this.game.achievementMgr.info[i].subTitle + "   ( " + str2 + " )";
				}
				else if (i == 18 && !this.game.achievementMgr.info[i].achieved)
				{
					int totalPointsScored = (int)this.game.statsMgr.getTotalPointsScored();
					str2 = totalPointsScored.ToString();
					this.game.convertNumToScore(ref str2);
					str2 = this.game.achievementMgr.info[i].subTitle + "   ( " + str2 + " )";
				}
				else if (i == 20 && !this.game.achievementMgr.info[i].achieved)
				{
					str2 = ((int)this.game.statsMgr.getTotalPointsScored()).ToString();
					this.game.convertNumToScore(ref str2);
					str2 = this.game.achievementMgr.info[i].subTitle + "   ( " + str2 + " )";
				}
				else if (i == 17 && !this.game.achievementMgr.info[i].achieved)
				{
					this.game.convertTimeToString((float)this.game.statsMgr.getTimePlayed(), out str2, Enums.MaxFilename, true);
					str2 = this.game.achievementMgr.info[i].subTitle + "   ( " + str2 + " )";
				}
				else
				{
					str2 = this.game.achievementMgr.info[i].subTitle;
				}
				this.menu.addItem(i, title, str2, null, true, col, new Color?(bodyCol));
				// The icon menu shows the earned sprite when achieved and notGotSprite otherwise;
				// its text is a single space.
				if (this.game.achievementMgr.info[i].achieved)
				{
					this.sprMenu.addItem(i, " ", " ", this.game.achievementMgr.info[i].sprite, true, bodyCol, null);
				}
				else
				{
					this.sprMenu.addItem(i, " ", " ", this.game.achievementMgr.info[i].notGotSprite, true, bodyCol, null);
				}
			}
			// Resets the screen's elapsed-time counter, which process then advances each frame.
			this.timer = 0f;
			this.game.buttonBarUI.setButton(Enums.Ebuttons.Ebuttons_B, true, this.game.strings.Back);
			this.getFriendAchievements();
		}
		/// <summary>
		/// Checks back before advancing the menus, so on the frame back is pressed neither menu is
		/// processed.
		/// </summary>
		public void process()
		{
			this.timer += this.game.frameTimeX;
			if (this.game.inputMgr.input[0].isBackPressed())
			{
				this.game.audioMgr.playUiBack();
				this.game.setGameMode(Enums.EgameMode.EgameMode_MainMenu);
				return;
			}
			// Both menus are processed every frame, text menu first.
			this.menu.process();
			this.sprMenu.process();
		}
		public void draw()
		{
			this.menu.draw();
			this.sprMenu.draw();
		}
	}
}
