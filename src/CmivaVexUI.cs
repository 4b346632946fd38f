using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Beat_Hazard_XNA
{
    public class CmivaVexUI
    {
        Game1 game;

        float timer;
        float alpha;
        static float ls = 0.6f;
        bool steamLoading;
        bool loaded;
        float waitTimer;
        int dots;
        bool scanMusic;

        public CmivaVexUI()
        {
        }

        public void init(Game1 gamePtr)
        {
            game = gamePtr;
        }

        public void openMivaVexScreen()
        {
            game.spotEffectMgr.clearSpotEffects();
            alpha = 0;
            timer = 0;

            steamLoading = false;
            loaded = false;
            waitTimer = 5;
            dots = 0;

            Color col = Color.White;
            col.R = 205;
            col.G = 239;
            col.B = 244;

            int yoff = 0;

            Vector2 pos2 = new Vector2(game.width2, game.height - game.safeY - 160 - yoff);
            game.spotEffectMgr.doStampInEffect(game.strings.WARNING, null, pos2,
    col , 0, 1, 0.1f, true, false);

            pos2.Y = game.height - game.safeY - 110 - yoff;

            game.spotEffectMgr.doStampInEffect("Photosensitive Seizures - Full screen strobing effects", null, pos2,
    col , 0, 0.8f, 0.1f, true, false);

            game.spotEffectMgr.doStampInEffect("For support or help contact me at www.game-support.example", null, new Vector2(game.width / 2, 580),
    col, 0, 0.7f, 0.15f, true, false);


            game.buttonBarUI.setButton(Enums.Ebuttons.Ebuttons_B, true, game.strings.EXIT);
        }

        public void process()
        {
            if (alpha < 1)
            {
                alpha += 0.1f;
                if (alpha > 1)
                    alpha = 1;
            }

            GamePadState pad = GamePad.GetState(game.playerIndex[0]);
            GamePadTriggers gpt = pad.Triggers;
            if (gpt.Right > 0.1f)
            {
                GamePadTriggers gpt2 = GamePad.GetState(game.playerIndex[0]).Triggers;
                if (gpt2.Left > 0.1f)
                {
                    game.music.dontPlayRandom = true; //don't play random songs
                }
            }

            timer += game.frameTimeX;

            for(int i=0; i<=3; i++)
            {
                GamePadState pad2 = GamePad.GetState((PlayerIndex)(i), GamePadDeadZone.IndependentAxes);

                if (pad2.IsConnected)
                {
                    if(pad2.IsButtonDown(Buttons.B)|| pad2.IsButtonDown(Buttons.Back))
                    {
                        game.Exit();
                    }
                }
            }

            if (loaded)
            { 
            for (int i = 0; i <= 3; i++)
            {
                GamePadState pad2 = GamePad.GetState((PlayerIndex)(i), GamePadDeadZone.IndependentAxes);

                if (pad2.IsConnected)
                {
                    if (pad2.IsButtonDown(Buttons.A) || pad2.IsButtonDown(Buttons.Start))
                    {
                        game.playerMgr.addDefaultSongs();
                        game.setHacks();
                        game.song.initMediaSource();

                        if (!MediaPlayer.GameHasControl)
                        {
                            game.setGameMode(Enums.EgameMode.EgameMode_XboxTest);
                            return;
                        }
                        else
                        {
#if WINDOWS || LINUX
                            game.music.playRandomSong();
#endif
                            game.setGameMode(Enums.EgameMode.EgameMode_PressStart);
                            return;
                        }
                    }
                }
            }


            for (int i = 0; i <= 3; i++)
            {
                GamePadState pad2 = GamePad.GetState((PlayerIndex)(i), GamePadDeadZone.IndependentAxes);

                if (pad2.IsConnected)
                {
                    if(pad2.IsButtonDown(Buttons.X))
                    {
                        game.setGameMode(Enums.EgameMode.EgameMode_Diagnostic);
                    }
                }
            }
        }

            if (timer < 3)
                return;

            if (steamLoading)
            {
                waitTimer += game.frameTimeX;

                if (!game.stageLoadContent(false))
                    return;

                    loaded = true;

                game.buttonBarUI.setButton(Enums.Ebuttons.Ebuttons_A, true, "OK");
                game.buttonBarUI.setButton(Enums.Ebuttons.Ebuttons_X, true, "DIAGNOSTIC MODE");
            }
            else
            {
                steamLoading = true;
            }
        }

        public void draw()
        {
            Vector2 pos;
            pos = Vector2.Zero;

            Color c;
            c = Color.White;

            game.sysSpriteDraw(game.spriteMgr.getSprite(Enums.Esprite.Esprite_whitePixel), new Vector2(game.width2, game.height2), Color.White,
        0, game.width, game.height);

            c.A = (byte)(alpha * 255);

            pos.X = game.width2;
            pos.Y = game.height2 - 100;

            ls += (1f - ls) *0.01f;
            game.sysSpriteDraw(game.mivaVex, pos, c, 0, ls);
        }
    }
}
