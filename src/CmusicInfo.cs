/*
 * Shows a banner with the saved stats of the song just started. newSong sets a 5.4 countdown and
 * the save index, process lowers the countdown each frame, and draw slides the banner in from
 * above, holds it, then slides it out as the countdown runs down. The banner is drawn only while
 * the countdown is in (0, 5], so nothing appears for the first 0.4 after newSong. It is also
 * hidden when no save index is set, the song has finished, or getSongSave returns null.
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
    public class CmusicInfo
    {
        private Game1 game;
        /// <summary>
        /// Countdown for the banner; positive means active. newSong sets it to 5.4 and stop sets it
        /// to 0.
        /// </summary>
        public float timer;
        /// <summary>
        /// Index passed to getSongSave; -1 means no song is set.
        /// </summary>
        public int ssidx;
        public CmusicInfo()
        {
        }
        public void init(Game1 gamePtr)
        {
            this.game = gamePtr;
            this.timer = 0f;
            this.ssidx = -1;
        }
        public void draw()
        {
            if (this.timer <= 0f)
            {
                return;
            }
            if (this.timer > 5f)
            {
                return;
            }
            if (this.ssidx == -1)
            {
                return;
            }
            if (this.game.music.songFinished())
            {
                return;
            }
            CsongSave songSave = this.game.playerMgr.getSongSave(this.ssidx);
            if (songSave == null)
            {
                return;
            }
            Color color = Color.Gray;
            Vector2 pos = default(Vector2);
            Vector2 position = default(Vector2);
            pos.X = 0f;
            pos.Y = -50f;
            // The banner slides in over timer 5 to 4.5 and out over 0.5 to 0, each time moving 50
            // + safeY. For example, with safeY 30, timer 4.75 gives -50 + 80 - 0.25*2*80 = -10,
            // and from 4.5 down to 0.5 it rests at 30.
            if (this.timer > 4.5f)
            {
                pos.Y += 50f + (float)this.game.safeY - (this.timer - 4.5f) * 2f * (50f + (float)this.game.safeY);
            }
            else if (this.timer < 0.5f)
            {
                pos.Y += this.timer * 2f * (50f + (float)this.game.safeY);
            }
            else
            {
                pos.Y += 50f + (float)this.game.safeY;
            }
            // buttonBG is scaled to the full screen width and unit height, and drawn 5 above the
            // banner line.
            position.X = (float)this.game.width;
            position.Y = 1f;
            color.R = 80;
            color.G = 80;
            color.B = 80;
            pos.Y -= 5f;
            this.game.sysSpriteDraw(this.game.buttonBG, pos, color, 0f, position);
            pos.Y += 5f;
            color = Color.White;
            // During play the text starts further right, at 140 + safeX instead of 40 + safeX.
            if (this.game.gameMode == Enums.EgameMode.EgameMode_Playing)
            {
                pos.X += (float)(140 + this.game.safeX);
            }
            else
            {
                pos.X += (float)(40 + this.game.safeX);
            }
            pos.Y += 30f;
            // A fully completed song shows the icon at index difficulty + 1; any unfinished song
            // uses iconFile[0].
            if (songSave.percentComplete == 1f)
            {
                this.game.sysSpriteDraw(this.game.iconFile[(int)(songSave.difficulty + 1)], pos, color, 0f, 1f);
            }
            else
            {
                this.game.sysSpriteDraw(this.game.iconFile[0], pos, color, 0f, 1f);
            }
            pos.Y -= 15f;
            string text = null;
            string text2 = null;
            string text3 = songSave.score.ToString();
            this.game.convertNumToScore(ref text3);
            text = string.Concat(new object[]
            {
                songSave.duration,
                "     ",
                this.game.strings.HighestTrackScore,
                ": ",
                text3,
                "      ",
                this.game.strings.HighestTrackProgress,
                ": ",
                (int)(songSave.percentComplete * 100f)
            });
            text = text + "% (" + this.game.gameMgr.getDifficultyString(songSave.difficulty) + ")";
            // The colour shows progress: green when complete, white when untouched, yellow in
            // between.
            if (songSave.percentComplete == 1f)
            {
                color = this.game.colGreen;
            }
            else if (songSave.percentComplete == 0f)
            {
                color = Color.White;
            }
            else
            {
                color = Color.Yellow;
            }
            if (songSave.artist == "")
            {
                text2 = songSave.title;
            }
            else
            {
                text2 = songSave.title + " - " + songSave.artist;
            }
            color.A = 255;
            pos.X += 30f;
            this.game.drawString(text2, pos, 0f, color, 0.6f, false, false, true, true, false);
            pos.Y += 25f;
            this.game.drawString(text, pos, 0f, color, 0.4f, false, false, true, true, false);
        }
        public void process()
        {
            this.timer -= this.game.frameTimeX;
        }
        public void newSong(int songSaveIdx)
        {
            this.timer = 5.4f;
            this.ssidx = songSaveIdx;
        }
        public void stop()
        {
            this.timer = 0f;
        }
        /// <summary>
        /// True while the countdown is positive, including the first 0.4 after newSong when draw
        /// shows nothing.
        /// </summary>
        public bool isOn()
        {
            return this.timer > 0f;
        }
    }
}
