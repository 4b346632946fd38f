/*
 * Shows the Gold Ship unlock screen. open records the unlock, requests a save and queues staggered
 * stamp-in texts. process holds input for five seconds, then sends OK to the next mode. draw spins
 * a ring of music-reactive flares behind the rotating ship sprite.
 */
using Microsoft.Xna.Framework;

namespace Beat_Hazard_XNA
{
	public class CunlockGoldShipUI
	{
		private Game1 game;
		private float goldRot;
		/// <summary>
		/// Only init resets this, so the five-second wait in process counts from init, not from
		/// open.
		/// </summary>
		private float timer;
		
		public CunlockGoldShipUI()
		{
		}
		public void init(Game1 gamePtr)
		{
			game = gamePtr;
			goldRot = 0;
			timer = 0;
		}
		public void open()
		{
			// The unlock flags are set and saved before any text is shown, so the reward persists
			// even if the screen is left early.
			game.goldShipUnlocked = true;
			game.goldShip[0] = true;
			game.saveMgr.requestSave();
		
			// Each stamp starts 0.1 seconds after the one before it, so the eighth appears at 0.8
			// seconds.
			float delay = 0.1f;
			
			Vector2 pos = new Vector2(game.width2, game.safeX + 20);
			game.spotEffectMgr.doStampInEffect("CONGRATULATIONS!", null, pos, Game1.Color_Title, 0, 1, delay, true, false);
			
			delay += 0.1f;
			pos.Y += 80;
			
			game.spotEffectMgr.doStampInEffect("YOU ARE ELITE", null, pos, Game1.Color_Title, 0, 0.8f, delay, true, false);
			
			delay += 0.1f;
			pos.Y += 30;
			
			game.spotEffectMgr.doStampInEffect("As a reward, you have unlocked the Gold Ship of Awesomeness", null, pos, Game1.Color_Body, 0, 0.6f, delay, true, false);

			delay += 0.1f;
			pos.Y += 30;
			game.spotEffectMgr.doStampInEffect("", null, pos, Game1.Color_Body, 0, 0.6f, delay, true, false);
			
			delay += 0.1f;
			pos.Y += 170;
			game.spotEffectMgr.doStampInEffect("", game.stars, pos, Game1.Color_White, 0, 1, delay, true, false);
			
			delay += 0.1f;
			pos.Y += 45;
			
			game.spotEffectMgr.doStampInEffect("If you're enjoying the game, I would appreciate it if you could give the game a good rating", null, pos, Game1.Color_Body, 0, 0.6f, delay, true, false);
			
			delay += 0.1f;
			pos.Y += 30;
			
			game.spotEffectMgr.doStampInEffect("This will help with game sales and enables me to keep making great indie games", null, pos, Game1.Color_Body, 0, 0.6f, delay, true, false);
			
			delay += 0.1f;
			// The last line is placed relative to the screen bottom instead of continuing the
			// running offset.
			pos.Y = game.height - (game.safeY + 50);
			
			game.spotEffectMgr.doStampInEffect("You can turn the Gold Ship on and off in the options screen", null, pos, Game1.Color_Body, 0, 0.5f, delay, true, false);

		}
		public void process()
		{
			timer += game.frameTimeX;
			if( timer < 5)
				return;
				
			game.buttonBarUI.setButton(    Enums.Ebuttons.Ebuttons_A         , true,  game.strings.OK);
			
			// Routing order: pending perk unlocks come first, then the online lobby, then track
			// selection for ChooseTrack play, and otherwise the game-type screen.
			if (game.inputMgr.input[0].isSelectPressed() == true)
			{
				if( game.perkMgr.getNumUnlocks() > 0)
				{
					game.setGameMode( Enums.EgameMode.EgameMode_PerkUnlock);
				}
				else if( game.online)
				{
					game.lobbyRoomUI.openFromRanking = true;
					game.setGameMode( Enums.EgameMode.EgameMode_LobbyRoom);
				}
				else if( game.playType == Enums.EplayType.EplayType_ChooseTrack)
					game.setGameMode( Enums.EgameMode.EgameMode_SelectMusic);
				else
					game.setGameMode( Enums.EgameMode.EgameMode_GameType);
			}
		}
		public void draw()
		{
			// The angle grows by 0.01 per draw call, so spin speed follows the frame rate.
			goldRot += 0.01f;
			
			Vector2 pos = new Vector2();
			pos.X = game.width2;
			pos.Y = game.height2;
			
			
			Color col = Color.Orange;
			
			float scale = 1;
			
			for( int i = 0; i < 10; ++i )
			{
				
				float rot = goldRot * 2 + i;
				float ff = 0.6f + rot;
				
				// Odd-numbered flares get a negated angle, so neighbouring flares turn in opposite
				// directions.
				if( (i % 2) == 1)
					ff = -ff;
					
				// Example: a frequency power of 0.5 and a sample power of 0.2 give 0.1 + 0.25*6 +
				// 0.2 = 1.8, so alpha is 50 + 1.8*40 = 122.
				scale = 0.1f + game.music.getFreqPower(i * 20)*game.music.getFreqPower(i * 20)*6;
				scale += game.music.getSamplePower(i * 20);

				
				col = Color.Orange;
				col.A = (byte)(50 + scale * 40);
				
				game.spriteDraw(null, pos, col, ff, scale*0.5f, false, Enums.Esprite.Esprite_flare);
			}
			
			// The line sprite uses the scale and colour left over from the last loop pass, i = 9.
			game.sysSpriteDraw(game.spriteMgr.getSprite(Enums.Esprite.Esprite_Line), pos, col, 0, scale * 1.5f, scale);
			
			scale = 1.5f;
			col.A = (byte)(50);
			game.spriteDraw(null, pos, col, 0, (scale*1.5f)*0.4f, true, Enums.Esprite.Esprite_glow);
			
			game.spriteDraw(null,  pos,  game.colWhite, goldRot, 0.8f, false,  Enums.Esprite.Esprite_GoldBody);

		}
		
	}
}
