/*
 * Builds a paged tutorial screen. A horizontal page menu sits near the bottom, and each page is
 * made by clearing the shared spot effect manager and queuing stamp-in text and image effects on
 * it. init must run first: it stores the game and creates and positions the menu.
 * openTutorialScreen fills the menu, with the page set depending on game.ultra, and builds the
 * controls page. process then rebuilds the page whenever the selected menu value changes and
 * returns to the main menu on back. draw renders only the menu; the page content is held by the
 * spot effect manager, which this class never draws.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Beat_Hazard_XNA;
using static Beat_Hazard_XNA.Enums;

namespace Beat_Hazard_XNA
{
	public class CtutorialUI
	{
		/// <summary>
		/// Shared game object, set only by init; every page builder reads screen metrics, strings,
		/// input and the spot effect manager through it.
		/// </summary>
		private Game1 game;
		/// <summary>
		/// Page selector. Each item carries an integer value that is a page id for the switch in
		/// process, not its position in the menu.
		/// </summary>
		private CUIMenuHoz hozMenu;
		/// <summary>
		/// Accumulates game.frameTimeX in process, which ignores back and page changes until it
		/// reaches 0.5. doControls, doGameMode1, doPickups and doHowItWorks reset it to 0.
		/// </summary>
		private float timer;
		/// <summary>
		/// Id of the page currently built (0 is controls); process rebuilds only when the menu's
		/// selected value differs from this.
		/// </summary>
		private int page;
		//****************************************************************************************
		//****************************************************************************************
		private void doControls()
		{
			// Builds the controls page, choosing a mouse or controller picture and label layout.
			// alpha is the seventh stamp argument for the text; it rises by 0.1 per item,
			// including the image steps, even though the image stamps pass a fixed 0.4. On the
			// mouse path the labels therefore get 0.5, 0.6, 0.7, 0.8 and 0.9.
			float titleY, itemSpace, alpha;
			Vector2 pos;
			Color col;
		
			titleY = game.safeY + 20;
			itemSpace = 100;
			alpha = 0.2f;

			// Opaque black, used for the shadow copy of the tutorial image.
			col = new Color();
			col.R = 0;
			col.G = 0;
			col.B = 0;
			col.A = 255;

			game.spotEffectMgr.clearSpotEffects();

			if (game.widescreen == true)
			{
				itemSpace += 200;
			}

			//title
			game.spotEffectMgr.doStampInEffect(game.strings.TutControls, null, new Vector2(game.width / 2f, titleY), Game1.Color_Title, 0, 1, 0.1f, true, true);

			//image
			if (game.inputMgr.input[0].isUsingMouse())
			{
				// With ultra enabled, the mouse layout uses PCTutorial2 instead of PCTutorial.
				if (game.ultra)
				{
					//the shadow
					pos = new Vector2(game.width2, game.height2);
					// The shadow is stamped two pixels down and right of centre. pos is then moved
					// back, so the white image lands exactly at the centre.
					pos.X += 2;
					pos.Y += 2;
					alpha += 0.1f;
					game.spotEffectMgr.doStampInEffect("", game.PCTutorial2, pos, col, 0, 0.6f, 0.4f, true, false);

					//image
					alpha += 0.1f;
					pos.X -= 2;
					pos.Y -= 2;
					game.spotEffectMgr.doStampInEffect("", game.PCTutorial2, pos, Color.White, 0, 0.6f, 0.4f, true, false);
				}
				else
				{
					pos = new Vector2(game.width2, game.height2);

					alpha += 0.1f;
					//the shadow
					pos.X += 2;
					pos.Y += 2;
					game.spotEffectMgr.doStampInEffect("", game.PCTutorial, pos, col, 0, 0.6f, 0.4f, true, false);

					//image
					alpha += 0.1f;
					pos.X -= 2;
					pos.Y -= 2;
					game.spotEffectMgr.doStampInEffect("", game.PCTutorial, pos, Color.White, 0, 0.6f, 0.4f, true, false);
				}
			}
			else
			{
				// Controller branch: same shadow-then-image pattern, at scale 1 rather than 0.6.
				pos = new Vector2(game.width2, game.height2);

				alpha += 0.1f;
				//the shadow
				pos.X += 2;
				pos.Y += 2;
				game.spotEffectMgr.doStampInEffect("", game.controller, pos, col, 0, 1, 0.4f, true, false);

				//image
				alpha += 0.1f;
				pos.X -= 2;
				pos.Y -= 2;
				game.spotEffectMgr.doStampInEffect("", game.controller, pos, Color.White, 0, 1, 0.4f, true, false);
			}

			// Each mouse label is placed by an offset from the centre that is undone right after
			// the stamp, so pos is back at (width2, height2) before the next label. For example,
			// the move-ship text sits at (width2 - 200, height2 - 110).
			if (game.inputMgr.input[0].isUsingMouse())
			{
				//text at the side
				pos.X = game.width2;
				pos.Y = game.height2;
				pos.X -= 200;
				pos.Y -= 110;

				alpha += 0.1f;
				game.spotEffectMgr.doStampInEffect(game.strings.controlMoveShip, null, pos, Game1.Color_Body, 0, 0.6f, alpha, true, false);
				pos.X += 200;
				pos.Y += 110;

				pos.X -= 200;
				pos.Y += 10;
				alpha += 0.1f;
				game.spotEffectMgr.doStampInEffect(game.strings.controlOr, null, pos, Game1.Color_Body, 0, 0.6f, alpha, true, false);
				pos.X += 200;
				pos.Y -= 10;

				pos.X -= 10;
				pos.Y -= 120;
				alpha += 0.1f;
				game.spotEffectMgr.doStampInEffect(game.strings.controlFire, null, pos, Game1.Color_Body, 0, 0.6f, alpha, true, false);
				pos.X += 10;
				pos.Y += 120;

				pos.X += 80;
				pos.Y -= 120;
				alpha += 0.1f;
				game.spotEffectMgr.doStampInEffect(game.strings.controlSuperBomb, null, pos, Game1.Color_Body, 0, 0.6f, alpha, false, false);
				pos.X -= 80;
				pos.Y += 120;

				pos.X += 50;
				pos.Y -= 0;
				alpha += 0.1f;
				game.spotEffectMgr.doStampInEffect(game.strings.controlUseMouse, null, pos, Game1.Color_Body, 0, 0.6f, alpha, true, false);
				pos.X -= 50;
				pos.Y += 0;

				// The ultra lines are not reset between stamps. They start at (width2 + 100,
				// height2 + 68) and step 28 down, to height2 + 96 and height2 + 124.
				if (game.ultra)
				{
					pos.X += 100;
					pos.Y += 68;
					alpha += 0.1f;
					game.spotEffectMgr.doStampInEffect(game.strings.TutFireBeamShort, null, pos, Game1.Color_Body, 0, 0.6f, alpha, false, false);

					pos.Y += 28;
					alpha += 0.1f;
					game.spotEffectMgr.doStampInEffect(game.strings.TutFireMicroShort, null, pos, Game1.Color_Body, 0, 0.6f, alpha, false, false);

					pos.Y += 28;
					alpha += 0.1f;
					game.spotEffectMgr.doStampInEffect(game.strings.TutFireShield, null, pos, Game1.Color_Body, 0, 0.6f, alpha, false, false);
				}
			}
			else
			{
				// Controller labels are positioned absolutely from the centre each time, rather
				// than by undoing offsets.
				pos.X = game.width2;
				pos.Y = game.height2;
				pos.X += 252;
				pos.Y += 70;
				alpha += 0.1f;
				game.spotEffectMgr.doStampInEffect(game.strings.controlFire, null, pos, Game1.Color_Body, 0, 0.6f, alpha, true, false);

				pos.X = game.width2;
				pos.Y = game.height2;
				pos.X += 230;
				pos.Y -= 110;
				alpha += 0.1f;
				game.spotEffectMgr.doStampInEffect(game.strings.controlSuperBomb, null, pos, Game1.Color_Body, 0, 0.6f, alpha, false, false);

				// alpha advances before the ultra check, so the move-ship label reaches 1.0
				// whether or not the three ultra labels are stamped.
				pos.X = game.width2;
				pos.Y = game.height2;
				pos.X += 230;
				pos.Y -= 85;
				alpha += 0.1f;
				if (game.ultra)
				{
					game.spotEffectMgr.doStampInEffect(game.strings.TutFireBeam, null, pos, Game1.Color_Body, 0, 0.6f, alpha, false, false);
				}

				pos.X = game.width2;
				pos.Y = game.height2;
				pos.X -= 290;
				pos.Y -= 110;
				alpha += 0.1f;
				if (game.ultra)
				{
					game.spotEffectMgr.doStampInEffect(game.strings.TutFireShield, null, pos, Game1.Color_Body, 0, 0.6f, alpha, true, false);
				}

				pos.X = game.width2;
				pos.Y = game.height2;
				pos.X -= 350;
				pos.Y -= 85;
				alpha += 0.1f;
				if (game.ultra)
				{
					game.spotEffectMgr.doStampInEffect(game.strings.TutFireMicro, null, pos, Game1.Color_Body, 0, 0.6f, alpha, true, false);
				}

				pos.X = game.width2;
				pos.Y = game.height2;
				pos.X -= 380;
				pos.Y += 5;
				alpha += 0.1f;
				game.spotEffectMgr.doStampInEffect(game.strings.controlMoveShip, null, pos, Game1.Color_Body, 0, 0.6f, alpha, false, false);
			}

			// The tip is always placed at y 570 and takes whatever alpha the branch ended on: 0.9
			// or 1.2 on the mouse path, 1.0 on the controller path.
			game.spotEffectMgr.doStampInEffect("TIP: You can turn ship drift on and off in the options screen.", null, new Vector2((float)(game.width / 2), 570), Game1.Color_Body, 0, 0.7f, alpha, true, false);

			// Restarting the timer makes process wait another half second before reading back or
			// page input.
			timer = 0;
		}
		//****************************************************************************************
		//****************************************************************************************
		private void doShips()
		{
			Vector2 pos;
			pos = new Vector2();

			float size;
			float titleY, x2;
			float alpha, ySpace, ySpace2;

			// Builds the enemy ships page: two pictures plus two columns of text, with fixed pixel
			// X positions for widescreen and non-widescreen.
			titleY = game.safeY + 20;
			x2 = game.width2;
			alpha = 0.2f;
			ySpace = 60;
			ySpace2 = 1.2f;

			game.spotEffectMgr.clearSpotEffects();

			//title
			game.spotEffectMgr.doStampInEffect(game.strings.TutShips, null, new Vector2(x2, titleY), Game1.Color_Title, 0, 1, 0.1f, true, true);

			//image
			if (game.widescreen == true)
			{
				// Widescreen places the two pictures at x 120 and 700; the other branch uses 110
				// and 560. Both use y 350.
				game.spotEffectMgr.doStampInEffect("", game.tutShips1, new Vector2(120, 350), Color.White, 0, 1, 0.2f, true, false);
				game.spotEffectMgr.doStampInEffect("", game.tutShips2, new Vector2(700, 350), Color.White, 0, 1, 0.2f, true, false);
				
			}
			else
			{
				int tmp2 = 60;
				game.spotEffectMgr.doStampInEffect("", game.tutShips1, new Vector2(50 + tmp2, 350), Color.White, 0, 1, 0.2f, true, false);
				game.spotEffectMgr.doStampInEffect("", game.tutShips2, new Vector2(500 + tmp2, 350), Color.White, 0, 1, 0.2f, true, false);
			}

			///////////////////////////////
			//middle blocks
			if (game.widescreen == true)
			{
				// Left column starts at y 210 and steps 60 per entry, giving 210, 270, 330, 390,
				// 450 and 510 for the six entries.
				size = 0.5f;

				pos.X = 190;
				pos.Y = 210;
			}
			else
			{
				int tmp4 = 70;
				size = 0.5f;

				pos.X = 80 + tmp4;
				pos.Y = 210;
			}

			alpha += 0.1f;
			// Ship text is white, unlike the Color_Body used on other pages. alpha runs 0.3 to 0.8
			// across this column.
			game.spotEffectMgr.doStampInEffect(game.strings.helpShipRoid, null, pos, Color.White, 0, size, alpha, false, false);

			alpha += 0.1f;
			pos.Y = pos.Y + ySpace;
			game.spotEffectMgr.doStampInEffect(game.strings.helpShipScout, null, pos, Color.White, 0, size, alpha, false, false);

			alpha += 0.1f;
			pos.Y = pos.Y + ySpace;
			game.spotEffectMgr.doStampInEffect(game.strings.helpShipFighter, null, pos, Color.White, 0, size, alpha, false, false);

			alpha += 0.1f;
			pos.Y = pos.Y + ySpace;
			game.spotEffectMgr.doStampInEffect(game.strings.helpShipBomber, null, pos, Color.White, 0, size, alpha, false, false);

			alpha += 0.1f;
			pos.Y = pos.Y + ySpace;
			game.spotEffectMgr.doStampInEffect(game.strings.helpShipBullDog, null, pos, Color.White, 0, size, alpha, false, false);

			alpha += 0.1f;
			pos.Y = pos.Y + ySpace;
			game.spotEffectMgr.doStampInEffect(game.strings.helpShipMineShip, null, pos, Color.White, 0, size, alpha, false, false);

			///////////////////////////////
			//middle blocks
			if (game.widescreen == true)
			{
				// Right column starts at x 780 (widescreen) or 620.
				pos.X = 780;
				pos.Y = 210;
			}
			else
			{
				int tmp5 = 50;
				pos.X = 570 + tmp5;
				pos.Y = 210;
			}

			alpha += 0.1f;
			game.spotEffectMgr.doStampInEffect(game.strings.helpShipRepulsar, null, pos, Color.White, 0, size, alpha, false, false);

			alpha += 0.1f;
			// Right-column steps are 60 × 1.2 = 72, giving 210, 282, 354, 426 and 498. alpha
			// continues from the left column, 0.9 up to 1.3.
			pos.Y = pos.Y + ySpace * ySpace2;
			game.spotEffectMgr.doStampInEffect(game.strings.helpShipReaper, null, pos, Color.White, 0, size, alpha, false, false);

			alpha += 0.1f;
			pos.Y = pos.Y + ySpace * ySpace2;
			game.spotEffectMgr.doStampInEffect(game.strings.helpShipStalker, null, pos, Color.White, 0, size, alpha, false, false);

			alpha += 0.1f;
			pos.Y = pos.Y + ySpace * ySpace2;
			game.spotEffectMgr.doStampInEffect(game.strings.helpShipSwarm, null, pos, Color.White, 0, size, alpha, false, false);

			alpha += 0.1f;
			pos.Y = pos.Y + ySpace * ySpace2;
			game.spotEffectMgr.doStampInEffect(game.strings.helpShipMiniSnake, null, pos, Color.White, 0, size, alpha, false, false);
		}
		//****************************************************************************************
		//****************************************************************************************
		private void doGameMode1()
		{
			// Builds the first game-mode text page. Lines are centred on width2, spaced 30 apart
			// and drawn 25 below cy; alpha rises 0.2 per line.
			float cy, tx, alpha, ySpace;

			cy = game.safeY + 20;
			tx = game.width2;
			alpha = 0.2f;
			ySpace = 30;

			game.spotEffectMgr.clearSpotEffects();

			//title
			game.spotEffectMgr.doStampInEffect(game.strings.TutGameMode1, null, new Vector2(game.width / 2f, cy), Game1.Color_Title, 0, 1, 0.1f, true, true);

			// The first heading lands at safeY + 145, which is safeY + 20 + 100 + 25.
			cy += 100;
			game.spotEffectMgr.doStampInEffect(game.strings.helpPage2a, null, new Vector2(tx, cy + 25), Game1.Color_Title, 0, 0.7f, alpha, true, false);

			cy += ySpace;
			alpha += 0.2f;
			game.spotEffectMgr.doStampInEffect(game.strings.helpPage2b, null, new Vector2(tx, cy + 25), Game1.Color_Body, 0, 0.5f, alpha, true, false);

			cy += ySpace;
			alpha += 0.2f;
			game.spotEffectMgr.doStampInEffect(game.strings.helpPage2c, null, new Vector2(tx, cy + 25), Game1.Color_Body, 0, 0.5f, alpha, true, false);

			cy += ySpace;
			alpha += 0.2f;
			game.spotEffectMgr.doStampInEffect(game.strings.helpPage2d, null, new Vector2(tx, cy + 25), Game1.Color_Body, 0, 0.5f, alpha, true, false);

			// Advancing cy without stamping leaves an empty row between the two text groups.
			cy += ySpace;

			cy += ySpace;
			alpha += 0.2f;
			game.spotEffectMgr.doStampInEffect(game.strings.helpPage2e, null, new Vector2(tx, cy + 25), Game1.Color_Body, 0, 0.5f, alpha, true, false);

			cy += ySpace;
			alpha += 0.2f;
			game.spotEffectMgr.doStampInEffect(game.strings.helpPage2f, null, new Vector2(tx, cy + 25), Game1.Color_Body, 0, 0.5f, alpha, true, false);

			cy += ySpace;

			// Three advances here give a wider gap before the second heading.
			cy += ySpace;

			cy += ySpace;
			alpha += 0.2f;
			game.spotEffectMgr.doStampInEffect(game.strings.helpPage2g, null, new Vector2(tx, cy + 25), Game1.Color_Title, 0, 0.7f, alpha, true, false);

			cy += ySpace;
			alpha += 0.2f;
			game.spotEffectMgr.doStampInEffect(game.strings.helpPage2h, null, new Vector2(tx, cy + 25), Game1.Color_Body, 0, 0.5f, alpha, true, false);

			cy += ySpace;
			alpha += 0.2f;
			game.spotEffectMgr.doStampInEffect(game.strings.helpPage2i, null, new Vector2(tx, cy + 25), Game1.Color_Body, 0, 0.5f, alpha, true, false);

			cy += ySpace;
			alpha += 0.2f;
			game.spotEffectMgr.doStampInEffect(game.strings.helpPage2j, null, new Vector2(tx, cy + 25), Game1.Color_Body, 0, 0.5f, alpha, true, false);

			// This page re-sets the B button label to Back, which openTutorialScreen also sets.
			game.buttonBarUI.setButton(Ebuttons.Ebuttons_B, true, game.strings.Back);

			timer = 0;
		}
		//****************************************************************************************
		//****************************************************************************************
		private void doGameMode2()
		{
			// Builds the second game-mode page. The first block is stamped only with ultra, but
			// the following gap is always added.
			float cy, tx, alpha, ySpace;

			cy = game.safeY + 20;
			tx = game.width2;
			alpha = 0.2f;
			ySpace = 30;

			game.spotEffectMgr.clearSpotEffects();

			//title
			game.spotEffectMgr.doStampInEffect(game.strings.TutGameMode2, null, new Vector2(game.width / 2f, cy), Game1.Color_Title, 0, 1, 0.1f, true, true);

			// With ultra, cy ends this block at safeY + 240, so the chill heading is drawn at
			// safeY + 385.
			if (game.ultra)
			{
				cy += 100;
				game.spotEffectMgr.doStampInEffect(game.strings.helpBossRush1, null, new Vector2(tx, cy + 25), Game1.Color_Title, 0, 0.7f, alpha, true, false);

				cy += ySpace;
				alpha += 0.2f;
				game.spotEffectMgr.doStampInEffect(game.strings.helpBossRush2, null, new Vector2(tx, cy + 25), Game1.Color_Body, 0, 0.5f, alpha, true, false);

				cy += ySpace;
				alpha += 0.2f;
				game.spotEffectMgr.doStampInEffect(game.strings.helpBossRush3, null, new Vector2(tx, cy + 25), Game1.Color_Body, 0, 0.5f, alpha, true, false);

				cy += ySpace;
				alpha += 0.2f;
				game.spotEffectMgr.doStampInEffect(game.strings.helpBossRush4, null, new Vector2(tx, cy + 25), Game1.Color_Body, 0, 0.5f, alpha, true, false);

				cy += ySpace;
				alpha += 0.2f;
				game.spotEffectMgr.doStampInEffect(game.strings.helpBossRush5, null, new Vector2(tx, cy + 25), Game1.Color_Body, 0, 0.5f, alpha, true, false);
			}

			// Without ultra, cy reaches only safeY + 140 by the chill heading, which is then drawn
			// at safeY + 165 with alpha 0.4.
			cy += ySpace;
			cy += ySpace;
			cy += ySpace;

			cy += ySpace;
			alpha += 0.2f;
			game.spotEffectMgr.doStampInEffect(game.strings.helpChillMode1, null, new Vector2(tx, cy + 25), Game1.Color_Title, 0, 0.7f, alpha, true, false);

			cy += ySpace;
			alpha += 0.2f;
			game.spotEffectMgr.doStampInEffect(game.strings.helpChillMode2, null, new Vector2(tx, cy + 25), Game1.Color_Body, 0, 0.5f, alpha, true, false);

			cy += ySpace;
			alpha += 0.2f;
			game.spotEffectMgr.doStampInEffect(game.strings.helpChillMode3, null, new Vector2(tx, cy + 25), Game1.Color_Body, 0, 0.5f, alpha, true, false);

			cy += ySpace;
			alpha += 0.2f;
			game.spotEffectMgr.doStampInEffect(game.strings.helpChillMode4, null, new Vector2(tx, cy + 25), Game1.Color_Body, 0, 0.5f, alpha, true, false);
		}
		//****************************************************************************************
		//****************************************************************************************
		private void doPerks()
		{
			float cy, tx, alpha, ySpace;

			cy = game.safeY + 20;
			tx = game.width2;
			alpha = 0.2f;
			ySpace = 30;

			game.spotEffectMgr.clearSpotEffects();

			//title
			game.spotEffectMgr.doStampInEffect(game.strings.TutPerks, null, new Vector2(game.width / 2f, cy), Game1.Color_Title, 0, 1, 0.1f, true, true);

			cy += 150;
			game.spotEffectMgr.doStampInEffect(game.strings.TutPerks, null, new Vector2(tx, cy + 25), Game1.Color_Title, 0, 0.7f, alpha, true, false);

			cy += ySpace;
			alpha += 0.2f;
			game.spotEffectMgr.doStampInEffect(game.strings.helpPerks1, null, new Vector2(tx, cy + 25), Game1.Color_Body, 0, 0.5f, alpha, true, false);

			cy += ySpace;
			alpha += 0.2f;
			game.spotEffectMgr.doStampInEffect(game.strings.helpPerks2, null, new Vector2(tx, cy + 25), Game1.Color_Body, 0, 0.5f, alpha, true, false);

			cy += ySpace;
			alpha += 0.2f;
			game.spotEffectMgr.doStampInEffect(game.strings.helpPerks3, null, new Vector2(tx, cy + 25), Game1.Color_Body, 0, 0.5f, alpha, true, false);

			cy += ySpace;
			alpha += 0.2f;
			game.spotEffectMgr.doStampInEffect(game.strings.helpPerks4, null, new Vector2(tx, cy + 25), Game1.Color_Body, 0, 0.5f, alpha, true, false);
		}
		//****************************************************************************************
		//****************************************************************************************
		private void doPickups()
		{
			Vector2 textP;
			textP = new Vector2();

			Vector2 imgP;
			imgP = new Vector2();

			float alpha = 0.1f;
			float ySpace = 35;

			game.spotEffectMgr.clearSpotEffects();

			textP.X = game.width2;
			textP.Y = game.safeY + 20;

			game.spotEffectMgr.doStampInEffect(game.strings.TutPickups, null, textP, Game1.Color_Title, 0, 1, 0.1f, true, true);

			textP.Y = game.safeY + 80;
			imgP.Y = game.safeY + 80;

			// Widescreen puts the icons at x 300 and text at 350; otherwise at x 100 and 150.
			if (game.widescreen == true)
			{
				textP.X = 350;
				imgP.X = 300;
			}
			else
			{
				textP.X = 150;
				imgP.X = 100;
			}

			//vol up
			game.spotEffectMgr.doStampInEffect("", game.spriteMgr.getSprite(Esprite.Esprite_VolPickup), imgP, Game1.Color_Body, 0, 0.5f, alpha, true, false);
			game.spotEffectMgr.doStampInEffect(game.strings.VolumePowerUp1, null, textP, Game1.Color_Body, 0, 0.6f, alpha, false, false);
			textP.Y = textP.Y + 25;
			imgP.Y = imgP.Y + 25;
			game.spotEffectMgr.doStampInEffect(game.strings.VolumePowerUp2, null, textP, Game1.Color_Body, 0, 0.5f, alpha, false, false);
			textP.Y = textP.Y + ySpace;
			imgP.Y = imgP.Y + ySpace;

			//weapon power up
			alpha = alpha + 0.2f;
			game.spotEffectMgr.doStampInEffect("", game.spriteMgr.getSprite(Esprite.Esprite_PowPickup), imgP, Game1.Color_Body, 0, 0.5f, alpha, true, false);
			game.spotEffectMgr.doStampInEffect(game.strings.WeaponPowerUp1, null, textP, Game1.Color_Body, 0, 0.6f, alpha, false, false);
			textP.Y = textP.Y + 25;
			imgP.Y = imgP.Y + 25;
			game.spotEffectMgr.doStampInEffect(game.strings.WeaponPowerUp2, null, textP, Game1.Color_Body, 0, 0.5f, alpha, false, false);
			textP.Y = textP.Y + ySpace;
			imgP.Y = imgP.Y + ySpace;

			//bomb
			alpha = alpha + 0.2f;
			game.spotEffectMgr.doStampInEffect("", game.spriteMgr.getSprite(Esprite.Esprite_BombPickup), imgP, Game1.Color_Body, 0, 0.5f, alpha, true, false);
			game.spotEffectMgr.doStampInEffect(game.strings.SuperBomb1, null, textP, Game1.Color_Body, 0, 0.6f, alpha, false, false);
			textP.Y = textP.Y + 25;
			imgP.Y = imgP.Y + 25;
			game.spotEffectMgr.doStampInEffect(game.strings.SuperBomb2, null, textP, Game1.Color_Body, 0, 0.5f, alpha, false, false);

			//ultra things
			if (game.ultra == true)
			{
				// The gap is added at the start of each ultra row and again before the cash row,
				// so there is exactly one 35 gap before cash whether or not the ultra rows are
				// shown.
				textP.Y = textP.Y + ySpace;
				imgP.Y = imgP.Y + ySpace;

				//micro
				alpha = alpha + 0.2f;
				game.spotEffectMgr.doStampInEffect("", game.spriteMgr.getSprite(Esprite.Esprite_PowerupMissileWingman), imgP, Game1.Color_Body, 0, 0.5f, alpha, true, false);
				game.spotEffectMgr.doStampInEffect(game.strings.MICROMISSILES, null, textP, Game1.Color_Body, 0, 0.6f, alpha, false, false);
				textP.Y = textP.Y + 25;
				imgP.Y = imgP.Y + 25;
				game.spotEffectMgr.doStampInEffect(game.strings.TutFireMicro2, null, textP, Game1.Color_Body, 0, 0.5f, alpha, false, false);
				textP.Y = textP.Y + ySpace;
				imgP.Y = imgP.Y + ySpace;

				//reflect
				alpha = alpha + 0.2f;
				game.spotEffectMgr.doStampInEffect("", game.spriteMgr.getSprite(Esprite.Esprite_PowerupReflectFire), imgP, Game1.Color_Body, 0, 0.5f, alpha, true, false);
				game.spotEffectMgr.doStampInEffect(game.strings.REFLECTSHIELD, null, textP, Game1.Color_Body, 0, 0.6f, alpha, false, false);
				textP.Y = textP.Y + 25;
				imgP.Y = imgP.Y + 25;
				game.spotEffectMgr.doStampInEffect(game.strings.TutFireShield2, null, textP, Game1.Color_Body, 0, 0.5f, alpha, false, false);
				textP.Y = textP.Y + ySpace;
				imgP.Y = imgP.Y + ySpace;

				//ultra beam
				alpha = alpha + 0.2f;
				game.spotEffectMgr.doStampInEffect("", game.spriteMgr.getSprite(Esprite.Esprite_PowerupUltraBeam), imgP, Game1.Color_Body, 0, 0.5f, alpha, true, false);
				game.spotEffectMgr.doStampInEffect(game.strings.ULTRABEAM, null, textP, Game1.Color_Body, 0, 0.6f, alpha, false, false);
				textP.Y = textP.Y + 25;
				imgP.Y = imgP.Y + 25;
				game.spotEffectMgr.doStampInEffect(game.strings.TutFireBeam2, null, textP, Game1.Color_Body, 0, 0.5f, alpha, false, false);
			}
			// The cash row gets alpha 0.7 without ultra, or 1.3 after the three ultra rows.
			textP.Y = textP.Y + ySpace;
			imgP.Y = imgP.Y + ySpace;

			//money
			alpha = alpha + 0.2f;
			game.spotEffectMgr.doStampInEffect("", game.spriteMgr.getSprite(Esprite.Esprite_CashPickup), imgP, Game1.Color_Body, 0, 0.5f, alpha, true, false);
			game.spotEffectMgr.doStampInEffect(game.strings.TutCash, null, textP, Game1.Color_Body, 0, 0.6f, alpha, false, false);
			textP.Y = textP.Y + 25;
			imgP.Y = imgP.Y + 25;
			game.spotEffectMgr.doStampInEffect(game.strings.TutCash2, null, textP, Game1.Color_Body, 0, 0.5f, alpha, false, false);
			
			timer = 0;
		}
		//****************************************************************************************
		//****************************************************************************************
		private void doHowItWorks()
		{
			// Builds the how-it-works text page with the same centred 30-spacing layout as the
			// game-mode pages. The first heading sits 50 below the title instead of 100.
			float cy, tx, alpha, ySpace;

			cy = game.safeY + 20;
			tx = game.width2;
			alpha = 0.2f;
			ySpace = 30;

			game.spotEffectMgr.clearSpotEffects();

			//title
			game.spotEffectMgr.doStampInEffect(game.strings.TutHowItWorks, null, new Vector2(game.width / 2f, cy), Game1.Color_Title, 0, 1, 0.1f, true, true);

			cy += 50;
			game.spotEffectMgr.doStampInEffect(game.strings.helpPage3a, null, new Vector2(tx, cy + 25), Game1.Color_Title, 0, 0.7f, alpha, true, false);

			cy += ySpace;
			alpha += 0.2f;
			game.spotEffectMgr.doStampInEffect(game.strings.helpPage3b, null, new Vector2(tx, cy + 25), Game1.Color_Body, 0, 0.5f, alpha, true, false);

			cy += ySpace;
			alpha += 0.2f;
			game.spotEffectMgr.doStampInEffect(game.strings.helpPage3c, null, new Vector2(tx, cy + 25), Game1.Color_Body, 0, 0.5f, alpha, true, false);

			cy += ySpace;
			alpha += 0.2f;
			game.spotEffectMgr.doStampInEffect(game.strings.helpPage3d, null, new Vector2(tx, cy + 25), Game1.Color_Body, 0, 0.5f, alpha, true, false);

			cy += ySpace;
			alpha += 0.2f;
			game.spotEffectMgr.doStampInEffect(game.strings.helpPage3e, null, new Vector2(tx, cy + 25), Game1.Color_Body, 0, 0.5f, alpha, true, false);

			// Each unstamped advance leaves an empty row between paragraphs.
			cy += ySpace;

			cy += ySpace;
			alpha += 0.2f;
			game.spotEffectMgr.doStampInEffect(game.strings.helpPage3f, null, new Vector2(tx, cy + 25), Game1.Color_Body, 0, 0.5f, alpha, true, false);

			cy += ySpace;
			alpha += 0.2f;
			game.spotEffectMgr.doStampInEffect(game.strings.helpPage3g, null, new Vector2(tx, cy + 25), Game1.Color_Body, 0, 0.5f, alpha, true, false);

			cy += ySpace;
			alpha += 0.2f;
			game.spotEffectMgr.doStampInEffect(game.strings.helpPage3h, null, new Vector2(tx, cy + 25), Game1.Color_Body, 0, 0.5f, alpha, true, false);
			
			cy += ySpace;

			cy += ySpace;
			alpha += 0.2f;
			game.spotEffectMgr.doStampInEffect(game.strings.helpPage3i, null, new Vector2(tx, cy + 25), Game1.Color_Body, 0, 0.5f, alpha, true, false);

			cy += ySpace;
			alpha += 0.2f;
			game.spotEffectMgr.doStampInEffect(game.strings.helpPage3j, null, new Vector2(tx, cy + 25), Game1.Color_Body, 0, 0.5f, alpha, true, false);

			cy += ySpace;

			cy += ySpace;

			cy += ySpace;
			alpha += 0.2f;

			// Sets the B button label to Back, as doGameMode1 does.
			game.buttonBarUI.setButton(Ebuttons.Ebuttons_B, true, game.strings.Back);

			timer = 0;
		}
		//****************************************************************************************
		//****************************************************************************************
		private void doMakingOf()
		{
			float cy;

			cy = game.safeY + 20;
		}
		//****************************************************************************************
		//****************************************************************************************
		public void init(Game1 gamePtr)
		{
			// Must run before openTutorialScreen or process, since both use game and hozMenu.
			int hozMenuY;

			game = gamePtr;

			// Page 0 is the controls page that openTutorialScreen builds first.
			page = 0;
	
			hozMenu = new CUIMenuHoz();
			hozMenuY = 100;
		
			hozMenu.init(game);
			// The menu spans from safeX + 300 to width - 300 horizontally, at y safeY + 530, with
			// height 50. For example, with width 1280 and safeX 64 it starts at x 364 and is 616
			// wide.
			hozMenu.setPosSize(game.safeX + 300, game.safeY + 630 - hozMenuY, game.width - game.safeX - 600, 50);
			hozMenu.setTextScale(0.6f);
			hozMenu.setTitle(game.strings.Page);
			hozMenu.setTitleSize(0.6f);
		}
		//****************************************************************************************
		//****************************************************************************************
		public void openTutorialScreen()
		{
			// Clearing first lets repeated opens rebuild the list, which differs with game.ultra:
			// only the ultra list includes the ships page (value 2), and the order differs.
			hozMenu.clearMenuItems();

			if (game.ultra)
			{
				hozMenu.addItem(0, game.strings.TutControls, null, true, Color.White);
				hozMenu.addItem(4, game.strings.TutGameMode1, null, true, Color.White);
				hozMenu.addItem(5, game.strings.TutGameMode2, null, true, Color.White);
				hozMenu.addItem(1, game.strings.TutPickups, null, true, Color.White);
				hozMenu.addItem(2, game.strings.TutShips, null, true, Color.White);
				hozMenu.addItem(3, game.strings.TutPerks, null, true, Color.White);
				hozMenu.addItem(6, game.strings.TutHowItWorks, null, true, Color.White);
			}
			else
			{
				hozMenu.addItem(0, game.strings.TutControls, null, true, Color.White);
				hozMenu.addItem(1, game.strings.TutPickups, null, true, Color.White);
				hozMenu.addItem(3, game.strings.TutPerks, null, true, Color.White);
				hozMenu.addItem(4, game.strings.TutGameMode1, null, true, Color.White);
				hozMenu.addItem(5, game.strings.TutGameMode2, null, true, Color.White);
				hozMenu.addItem(6, game.strings.TutHowItWorks, null, true, Color.White);	
			}

			game.buttonBarUI.setButton(Ebuttons.Ebuttons_B, true, game.strings.Back);

			// Index 0 holds value 0 (controls) in both lists. This matches page = 0, so process
			// does not rebuild the page that doControls has just built.
			hozMenu.setSelectIdx(0);
			
			page = 0;
			doControls();
		}
		//****************************************************************************************
		//****************************************************************************************
		public void process()
		{
			// The timer grows every frame and the menu is processed before the half-second gate,
			// so the selection can move during the wait. The resulting page change is applied once
			// the gate opens.
			timer += game.frameTimeX;

			hozMenu.process();

			if (timer < 0.5f) return;

			//check for user cancel
			if (game.inputMgr.input[0].isBackPressed())
			{
				game.audioMgr.playUiBack();
				game.setGameMode(Enums.EgameMode.EgameMode_MainMenu);
			}

			// Compares menu values, not indices. The default case sends 0 and any unrecognised
			// value to the controls page.
			if (page != hozMenu.getSelectedItem().getVal())
			{
				page = hozMenu.getSelectedItem().getVal();

				switch (page)
				{
					case 1:
					{
						doPickups();
						break;
					}
					case 2:
					{
						doShips();
						break;
					}
					case 3:
					{
						doPerks();
						break;
					}
					case 4:
					{
						doGameMode1();
						break;
					}
					case 5:
					{
						doGameMode2();
						break;
					}
					case 6:
					{
						doHowItWorks();
						break;
					}
					case 7:
					{
						doMakingOf();
						break;
					}
					default:
					{
						doControls();
						break;
					}
				}
			}
		}
		//****************************************************************************************
		//****************************************************************************************
		public void draw()
		{
			// Only the page menu is drawn here.
			hozMenu.draw();
		}
		//****************************************************************************************
		//****************************************************************************************
	}
}
