/*
 * Runs the perk manager screen for player 0. openScreen populates three column menus (names,
 * status icons, cost text) that share item values, counts the enabled perks into slotsUsed, and
 * checks perk-wide achievements. Each frame, process handles input: select toggles the highlighted
 * perk within the free slot count, X buys its next level with cash, and back requests a save if
 * anything changed, then leaves. setButtons refreshes the button bar only when the selection
 * changes, so code that alters perk state sets currSelection to -1 to force a refresh. Only
 * unlocked perks get rows; with none, draw shows a hint instead of the lists.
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
	public class CperkShopUI
	{
		private Game1 game;
		private float timer;
		/// <summary>
		/// Number of currently enabled perks. It is recounted from perkMgr after openScreen and
		/// after every toggle, and compared with getNumSlots(0).
		/// </summary>
		private int slotsUsed;
		/// <summary>
		/// Menu index last used by setButtons. A value of -1 means the button bar is stale and must
		/// be rebuilt.
		/// </summary>
		private int currSelection;
		/// <summary>
		/// Set when a toggle or purchase happened, so that leaving with back calls requestSave.
		/// </summary>
		private bool saveGame;
		/// <summary>
		/// Chooses the screen back leads to: main menu when true, game settings otherwise.
		/// </summary>
		public bool fromMainMenu;
		/// <summary>
		/// Button used for enable and disable. It is set to Ebuttons_A in init.
		/// </summary>
		private Enums.Ebuttons AButton;
		private CUIMenu menu;
		private CUIMenu iconMenu;
		private CUIMenu costMenu;
		/// <summary>
		/// Fills the three menus in lockstep, so row n of each column describes the same perk and
		/// carries the perk index as its value.
		/// </summary>
		private void populateMenu()
		{
			this.menu.clearMenuItems();
			this.iconMenu.clearMenuItems();
			this.costMenu.clearMenuItems();
			this.iconMenu.setDrawBGIcon(true);
			// Perks that are not unlocked are skipped entirely, so row index and perk index can
			// differ.
			for (int i = 0; i < (int)Enums.Eperk.Eperk_NumTypes; i++)
			{
				Enums.Eperk eperk = (Enums.Eperk)i;
				string str = this.game.perkMgr.getPerkTitle(eperk);
				// A bought level of -1 means not bought. Otherwise the name gets a level counter,
				// e.g. level 1 of 3 levels shows "(2 / 3)", and level 2 of 3 shows MAXED.
				if (this.game.perkMgr.getLevelBought(0, eperk, false) != -1)
				{
					str += ":  ";
					if (this.game.perkMgr.getLevelBought(0, eperk, false) < this.game.perkMgr.getNumLevels(eperk) - 1)
					{
						int num = this.game.perkMgr.getLevelBought(0, eperk, false) + 1;
						str = str + " (" + num + " / " + this.game.perkMgr.getNumLevels(eperk) + ")";
					}
					else
					{
						str = str + " (" + this.game.strings.MAXED + ")";
					}
				}
				string perkLevelText = this.game.perkMgr.getPerkLevelText(eperk);
				string costText;
				// The cost column shows Purchase for unbought perks, Upgrade while a next level
				// has a nonzero cost, and is empty once the cost is 0.
				if (this.game.perkMgr.getLevelBought(0, eperk, false) == -1)
				{
					costText = this.game.strings.Purchase + " $" + this.game.perkMgr.getNextLevelCost(0, eperk);
					perkLevelText += ".     ";
				}
				else if (this.game.perkMgr.getNextLevelCost(0, eperk) != 0)
				{
					costText = this.game.strings.Upgrade + " $" + this.game.perkMgr.getNextLevelCost(0, eperk);
					perkLevelText += ".     ";
				}
				else
				{
					costText = "";
				}
				perkLevelText = "";
				// Colour reflects state: red means unbought, green means enabled or always
				// enabled, gray means bought but unable to be enabled, and the title colour with
				// an empty yellow box means bought and free to enable.
				if (this.game.perkMgr.isUnlocked(0, eperk, false))
				{
					if (this.game.perkMgr.getLevelBought(0, eperk, false) == -1)
					{
						this.menu.addItem(i, str, perkLevelText, null, false, Color.Red, new Color?(Game1.Color_Body));
						this.iconMenu.addItem(i, " ", "", null, false, Color.White, null);
						this.costMenu.addItem(i, costText, "", null, false, Color.Red, null);
					}
					else if (this.game.perkMgr.isEnabled(0, eperk, false, false) || this.game.perkMgr.isAlwaysEnabled(eperk))
					{
						this.menu.addItem(i, str, perkLevelText, null, false, this.game.colGreen, new Color?(Game1.Color_Body));
						if (this.game.perkMgr.isAlwaysEnabled(eperk))
						{
							this.iconMenu.addItem(i, " ", "", null, false, Color.White, null);
						}
						else
						{
							this.iconMenu.addItem(i, " ", "", this.game.iconBoxTick, false, this.game.colGreen, null);
						}
						this.costMenu.addItem(i, costText, "", null, false, this.game.colGreen, null);
					}
					else if (!this.game.perkMgr.canBeEnabled(0, eperk))
					{
						this.menu.addItem(i, str, perkLevelText, null, false, Color.Gray, new Color?(Game1.Color_Body));
						this.iconMenu.addItem(i, " ", "", null, false, Color.White, null);
						this.costMenu.addItem(i, costText, "", null, false, Color.Gray, null);
					}
					else
					{
						this.menu.addItem(i, str, perkLevelText, null, false, Game1.Color_Title, new Color?(Game1.Color_Body));
						this.iconMenu.addItem(i, " ", "", this.game.iconBox, false, Color.Yellow, null);
						this.costMenu.addItem(i, costText, "", null, false, Game1.Color_Title, null);
					}
				}
			}
		}
		/// <summary>
		/// Updates the X (buy) and A (toggle) buttons for the highlighted perk. It returns early
		/// while the selection index is unchanged.
		/// </summary>
		private void setButtons()
		{
			// With no unlocked perks there is nothing to select, so both actions are deactivated.
			if (this.menu.getNumItems() == 0)
			{
				this.game.buttonBarUI.setButtonActive(Enums.Ebuttons.Ebuttons_X, false);
				this.game.buttonBarUI.setButtonActive(this.AButton, false);
				return;
			}
			if (this.currSelection == this.menu.getSelectIdx())
			{
				return;
			}
			this.currSelection = this.menu.getSelectIdx();
			int val = this.menu.getSelectedItem().getVal();
			Enums.Eperk eperk = (Enums.Eperk)val;
			// X is active only while a next level has a nonzero cost. The label reads buy perk or
			// buy upgrade depending on whether any level is owned.
			if (this.game.perkMgr.getNextLevelCost(0, eperk) != 0)
			{
				this.game.buttonBarUI.setButtonActive(Enums.Ebuttons.Ebuttons_X, true);
				if (this.game.perkMgr.getLevelBought(0, eperk, false) == -1)
				{
					this.game.buttonBarUI.setButton(Enums.Ebuttons.Ebuttons_X, true, this.game.strings.BUYPERK);
				}
				else
				{
					this.game.buttonBarUI.setButton(Enums.Ebuttons.Ebuttons_X, true, this.game.strings.BUYUPGRADE);
				}
			}
			else
			{
				this.game.buttonBarUI.setButtonActive(Enums.Ebuttons.Ebuttons_X, false);
			}
			if (!this.game.perkMgr.isEnabled(0, eperk, false, false))
			{
				// Enabling is blocked for always-enabled perks, unbought perks, or when every slot
				// is used. An already enabled perk can always be disabled.
				if (this.game.perkMgr.isAlwaysEnabled(eperk) || this.game.perkMgr.getLevelBought(0, eperk, false) == -1 || this.slotsUsed == this.game.perkMgr.getNumSlots(0))
				{
					this.game.buttonBarUI.setButtonActive(this.AButton, false);
					return;
				}
			}
			this.game.buttonBarUI.setButtonActive(this.AButton, true);
			if (this.game.perkMgr.isEnabled(0, eperk, false, false))
			{
				this.game.buttonBarUI.setButton(this.AButton, true, this.game.strings.DISABLEPERK);
				return;
			}
			this.game.buttonBarUI.setButton(this.AButton, true, this.game.strings.ENABLEPERK);
		}
		public CperkShopUI()
		{
		}
		public void init(Game1 gamePtr)
		{
			this.game = gamePtr;
			this.menu = new CUIMenu();
			this.menu.init(this.game);
			this.iconMenu = new CUIMenu();
			this.iconMenu.init(this.game);
			this.costMenu = new CUIMenu();
			this.costMenu.init(this.game);
			int x;
			int costInset;
			if (this.game.widescreen)
			{
				x = 0;
				costInset = 250;
			}
			else
			{
				x = 0;
				costInset = 200;
			}
			// The name column is inset 50 pixels from the icon column. The cost column's x is
			// measured from the right edge, 250 pixels inside the safe area on widescreen and 200
			// otherwise.
			this.menu.setPosSize(this.game.safeX + 50, this.game.safeY + 120, this.game.width - this.game.safeX * 2, this.game.height - (this.game.safeY + 250));
			this.iconMenu.setPosSize(this.game.safeX + x, this.game.safeY + 120, this.game.width - this.game.safeX * 2, this.game.height - (this.game.safeY + 250));
			this.costMenu.setPosSize(this.game.width - (this.game.safeX + costInset), this.game.safeY + 120, this.game.width - this.game.safeX * 2, this.game.height - (this.game.safeY + 250));
			this.iconMenu.setDrawHighlight(false);
			this.iconMenu.setCollapse(false);
			this.costMenu.setDrawHighlight(false);
			this.costMenu.setCollapse(false);
			this.costMenu.setTextScale(0.7f);
			if (!this.game.widescreen)
			{
				this.menu.setTextScale(0.7f);
			}
			this.slotsUsed = 0;
			this.AButton = Enums.Ebuttons.Ebuttons_A;
		}
		/// <summary>
		/// Resets the button bar and key mapping, rebuilds the menus, then recounts slots before
		/// process uses them.
		/// </summary>
		public void openScreen()
		{
			float y = (float)this.game.safeY + 20f;
			float num = (float)this.game.width / 2f;
			Vector2 position = new Vector2(num, y);
			this.game.spotEffectMgr.doStampInEffect(this.game.strings.PERKMANAGER, null, position, Game1.Color_Title, 0f, 1f, 0.2f, true, true);
			this.timer = 0f;
			this.game.buttonBarUI.setButton(this.AButton, true, this.game.strings.OK);
			this.game.buttonBarUI.setButton(Enums.Ebuttons.Ebuttons_B, true, this.game.strings.Back);
			this.game.buttonBarUI.setButton(Enums.Ebuttons.Ebuttons_X, true, this.game.strings.BUYUPGRADE);
			this.game.inputMgr.input[0].setPCXKey(Enums.HGEK_N);
			this.game.inputMgr.input[0].setPCYKey(Enums.HGEK_V);
			this.game.buttonBarUI.setPCButtons(Enums.EbuttonSprite.EbuttonSprite_N, Enums.EbuttonSprite.EbuttonSprite_H);
			this.game.buttonBarUI.setPCButtons(Enums.EbuttonSprite.EbuttonSprite_N, Enums.EbuttonSprite.EbuttonSprite_V);
			this.populateMenu();
			// Forces the next setButtons call to rebuild the button labels.
			this.currSelection = -1;
			this.saveGame = false;
			this.slotsUsed = 0;
			for (int i = 0; i < (int)Enums.Eperk.Eperk_NumTypes; i++)
			{
				if (this.game.perkMgr.isEnabled(0, (Enums.Eperk)i, false, false))
				{
					this.slotsUsed++;
				}
			}
			// The unlock-all achievement is granted only when every perk is unlocked.
			bool allUnlocked = true;
			for (int j = 0; j < (int)Enums.Eperk.Eperk_NumTypes; j++)
			{
				if (!this.game.perkMgr.isUnlocked(0, (Enums.Eperk)j, false))
				{
					allUnlocked = false;
				}
			}
			if (allUnlocked)
			{
				this.game.achievementMgr.setUnlockAllPerks();
			}
			// Runs on every open, after the unlock check.
			this.game.perkMgr.checkMaxOutAllPerks(0);
		}
		/// <summary>
		/// The menus are processed before setButtons, so the buttons match this frame's selection.
		/// </summary>
		public void process()
		{
			this.timer += this.game.frameTimeX;
			this.menu.process();
			this.iconMenu.process();
			this.costMenu.process();
			this.setButtons();
			// When no perk is unlocked, only back is handled, and no save is requested.
			if (this.menu.getNumItems() == 0)
			{
				if (this.game.inputMgr.input[0].isBackPressed())
				{
					this.game.audioMgr.playUiBack();
					if (this.fromMainMenu)
					{
						this.game.setGameMode(Enums.EgameMode.EgameMode_MainMenu);
						return;
					}
					this.game.setGameMode(Enums.EgameMode.EgameMode_GameSettings);
				}
				return;
			}
			int val = this.menu.getSelectedItem().getVal();
			Enums.Eperk idx = (Enums.Eperk)val;
			// Shows the highlighted perk's level text as a tip every frame.
			this.game.spotEffectMgr.doTip(this.game.perkMgr.getPerkLevelText(idx), null);
			// For the first 0.2 seconds after openScreen, select, X and back are all ignored.
			if (this.timer < 0.2f)
			{
				return;
			}
			// Select acts only when A is active, then checks again that the perk is unlocked and
			// can be enabled, playing the back sound if not.
			if (this.game.inputMgr.input[0].isSelectPressed() && this.game.buttonBarUI.isButtonActive(this.AButton))
			{
				this.currSelection = -1;
				if (!this.game.perkMgr.isUnlocked(0, idx, false))
				{
					this.game.audioMgr.playUiBack();
					return;
				}
				if (!this.game.perkMgr.canBeEnabled(0, idx))
				{
					this.game.audioMgr.playUiBack();
					return;
				}
				// Passing false to enablePerk turns an enabled perk off. Otherwise the perk is
				// turned on only if slotsUsed is below the slot count.
				if (this.game.perkMgr.isEnabled(0, idx, false, false))
				{
					this.game.audioMgr.playUiSelect();
					this.game.perkMgr.enablePerk(0, idx, false);
					this.saveGame = true;
				}
				else if (this.slotsUsed < this.game.perkMgr.getNumSlots(0))
				{
					this.game.audioMgr.playUiSelect();
					this.game.perkMgr.enablePerk(0, idx, true);
					this.saveGame = true;
				}
				else
				{
					this.game.audioMgr.playUiBack();
				}
				// Recounts enabled perks from perkMgr instead of adjusting the counter, then
				// rebuilds the rows so icons and colours update.
				this.slotsUsed = 0;
				val = 0;
				while (val < (int)Enums.Eperk.Eperk_NumTypes)
				{
					if (this.game.perkMgr.isEnabled(0, (Enums.Eperk)val, false, false))
					{
						this.slotsUsed++;
					}
					val++;
				}
				this.populateMenu();
			}
			if (this.game.inputMgr.input[0].isXPressed() && this.game.buttonBarUI.isButtonActive(Enums.Ebuttons.Ebuttons_X))
			{
				this.currSelection = -1;
				if (!this.game.perkMgr.isUnlocked(0, idx, false))
				{
					return;
				}
				// Buying is refused silently when the perk is locked, already at its top level
				// (bought level equals levels minus one), or costs more than the player's cash.
				if (this.game.perkMgr.getLevelBought(0, idx, false) == this.game.perkMgr.getNumLevels(idx) - 1)
				{
					return;
				}
				if (this.game.statsMgr.getCash() < this.game.perkMgr.getNextLevelCost(0, idx))
				{
					return;
				}
				this.game.audioMgr.playUiPerkUpgrade();
				// Deducts the cost before buyNextLevel, because getNextLevelCost is read again
				// here at the level still owned.
				this.game.statsMgr.setCash(this.game.statsMgr.getCash() - this.game.perkMgr.getNextLevelCost(0, idx));
				this.game.perkMgr.buyNextLevel(0, idx);
				this.populateMenu();
				this.saveGame = true;
			}
			// Back saves only when a toggle or purchase set saveGame, then returns to the screen
			// chosen by fromMainMenu.
			if (this.game.inputMgr.input[0].isBackPressed())
			{
				this.game.audioMgr.playUiBack();
				if (this.saveGame)
				{
					this.game.saveMgr.requestSave();
				}
				if (this.fromMainMenu)
				{
					this.game.setGameMode(Enums.EgameMode.EgameMode_MainMenu);
					return;
				}
				this.game.setGameMode(Enums.EgameMode.EgameMode_GameSettings);
			}
		}
		/// <summary>
		/// Draws the three columns, the free slot count with one tick icon per free slot, and the
		/// player's cash, right-aligned.
		/// </summary>
		public void draw()
		{
			Vector2 position = default(Vector2);
			// With no rows, only the centred unlock hint is drawn.
			if (this.menu.getNumItems() <= 0)
			{
				Vector2 position2 = new Vector2(this.game.width2, this.game.height2);
				this.game.drawString(this.game.strings.LevelupToUnlockPerks, position2, 0f, Game1.Color_Body, 0.7f, true, false, true, false, true);
				return;
			}
			this.menu.draw();
			this.iconMenu.draw();
			this.costMenu.draw();
			string str = this.game.strings.PerksAvailable + ": " + (this.game.perkMgr.getNumSlots(0) - this.slotsUsed);
			this.game.drawString(str, new Vector2((float)(this.game.safeX + 50), (float)(this.game.safeY + 60)), 0f, Game1.Color_Body, 0.7f, false, false, true, false, false);
			position.X = (float)this.game.safeX + 62f;
			position.Y = (float)this.game.safeY + 95f;
			// Free slots are drawn 25 pixels apart from safeX+62. For example, 3 slots with 1 used
			// draws icons at x offsets 62 and 87.
			for (int i = 0; i < this.game.perkMgr.getNumSlots(0) - this.slotsUsed; i++)
			{
				this.game.sysSpriteDraw(this.game.buttonBG, position, Game1.Color_Grey, 0f, 0.4f);
				this.game.sysSpriteDraw(this.game.iconBoxTick, position, this.game.colGreen, 0f, 0.4f);
				position.X += 25f;
			}
			str = this.game.statsMgr.getCash().ToString();
			this.game.convertNumToScore(ref str);
			string text = this.game.strings.Cash + ": $" + str;
			this.game.drawString(text, new Vector2((float)this.game.width - (float)(this.game.safeX + 50), (float)(this.game.safeY + 60)), 0f, Game1.Color_Body, 0.7f, false, false, true, false, true);
		}
	}
}
