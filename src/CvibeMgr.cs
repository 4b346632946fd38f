/*
 * Drives controller rumble for one input slot. doKillRumble, doMenuRumble and doWarnRumble arm
 * timers, except in the MainMenu, MivaVex and Lang modes. process, run every frame, counts down
 * the highest-priority running timer with nonPauseFrameTime and sends the matching vibration. Kill
 * rumble outranks menu rumble, which outranks warning rumble. With no timer running it sends zero
 * vibration every frame.
 */
namespace Beat_Hazard_XNA {

    public class CvibeMgr {
        Game1 game;
        /// <summary>
        /// The input slot this instance drives; slot 1 only rumbles in local coop, never online.
        /// </summary>
        int id;
        float killTimer;
        float menuTimer;
        float warnTimer;

        public CvibeMgr() {
        }

        public void init(Game1 gamePtr, int idx) {
            this.game = gamePtr;
            this.id = idx;
        }

        public void process() {
            if (game.noRumble) {
                return;
            }

            if (this.id == 1 && !game.coop) {
                return;
            }
            if (this.id == 1 && game.online) {
                return;
            }

            if (game.inputMgr.input[this.id].isUsingMouse()) {
                return;
            }

            // Only the highest active timer counts down, and lower ones wait. For example, a
            // warning armed during kill rumble still gives its full 0.2 s once the kill timer
            // ends.
            if (this.killTimer > 0) {
                killTimer -= game.nonPauseFrameTime;
                if (killTimer > 0) {
                    // Kill rumble strength follows game.currBoostScale, with the second motor
                    // value 0.2 higher.
                    game.inputMgr.input[this.id].setVibration(0, game.currBoostScale, game.currBoostScale + 0.2f);
                } else {
                    // On the frame the timer runs out it is set exactly to 0 and the motors are
                    // stopped.
                    this.killTimer = 0;
                    game.inputMgr.input[this.id].setVibration(0, 0f, 0f);
                }
            } else if (this.menuTimer > 0) {
                menuTimer -= game.nonPauseFrameTime;
                if (menuTimer > 0) {
                    game.inputMgr.input[this.id].setVibration(0, 0f, 0.5f);
                } else {
                    this.menuTimer = 0;
                    game.inputMgr.input[this.id].setVibration(0, 0f, 0f);
                }
            } else if (this.warnTimer > 0) {
                warnTimer -= game.nonPauseFrameTime;
                if (warnTimer > 0) {
                    game.inputMgr.input[this.id].setVibration(0, 0.7f, 0f);
                } else {
                    this.warnTimer = 0;
                    game.inputMgr.input[this.id].setVibration(0, 0f, 0f);
                }
            } else {
                game.inputMgr.input[this.id].setVibration(0, 0f, 0f);
            }

        }

        public void doKillRumble(float time) {
            if (game.gameMode.Equals(Enums.EgameMode.EgameMode_MainMenu)
                || game.gameMode.Equals(Enums.EgameMode.EgameMode_MivaVex)
                || game.gameMode.Equals(Enums.EgameMode.EgameMode_Lang)) {
                return;
            }
            // Keeps the longer duration: with 0.3 s left, a 0.1 s request changes nothing, while a
            // 0.5 s request replaces it.
            if (time > killTimer) {
                this.killTimer = time;
            }
        }

        public void doMenuRumble() {
            if (game.gameMode.Equals(Enums.EgameMode.EgameMode_MainMenu)
                || game.gameMode.Equals(Enums.EgameMode.EgameMode_MivaVex)
                || game.gameMode.Equals(Enums.EgameMode.EgameMode_Lang)) {
                return;
            }
            // Restarts at 0.2 s rather than adding to any time left; doWarnRumble does the same.
            this.menuTimer = 0.2f;
        }

        public void doWarnRumble() {
            if (game.gameMode.Equals(Enums.EgameMode.EgameMode_MainMenu)
                || game.gameMode.Equals(Enums.EgameMode.EgameMode_MivaVex)
                || game.gameMode.Equals(Enums.EgameMode.EgameMode_Lang)) {
                return;
            }
            this.warnTimer = 0.2f;
        }
    }
}
