/*
 * Runs the continue prompt: a message, a countdown from 99 and Yes/No options over a dark
 * translucent panel. Left or right moves the cursor and Shot chooses. Yes respawns the ship with
 * four power-up items and a reset score, while No, or the count reaching 0, creates a GameOver.
 * Either path calls Terminate, which removes the on-screen objects and clears the Singleton that
 * the constructor set. Every Update first records or replays input through the replay object.
 */
using sample.Scenes;
using BtnAssign = sample.Button;

namespace sample
{
    class Continue
    {
        /// <summary>
        /// This is the count shown on screen. It drops by one every countDownTimerLimit + 1 = 21
        /// frames, so going from 99 to 0 takes about 99 × 21 = 2079 frames.
        /// </summary>
        int count = 99;
        const int countDownTimerLimit = 20;
        /// <summary>
        /// Input is read only once this, decremented every frame, has reached 0, so the first 60
        /// frames ignore input.
        /// </summary>
        int initialWait = 60;
        FloatingText continueMessage;
        FloatingText countdown;
        FloatingText yesOption;
        FloatingText noOption;
        Sprite back;
        Sprite selectMarker;

        public static Continue Singleton { get; private set; }

        int cursor;
        int countDownTimer;
        bool prevFrameRightInput, prevFrameLeftInput, prevFrameDecisionKeyInput;

        public Continue()
        {
            Continue.Singleton = this;

            int centerX = sample.clipped.Left + sample.clipped.Width / 2;
            continueMessage = new FloatingText(
                centerX,
                260,
                "Continue?",
                Align.center);
            countdown = new FloatingText(
                centerX,
                240,
                "99",
                Align.center);
            yesOption = new FloatingText(
                centerX - 32,
                220,
                "Yes",
                Align.center);
            noOption = new FloatingText(
                centerX + 32,
                220,
                "No",
                Align.center);

            continueMessage.Z = countdown.Z = yesOption.Z = noOption.Z = 100;

            // The panel is a white sprite tinted black at half alpha, scaled 360 by 100, and drawn
            // 10 below the text's Z.
            back = new Sprite(centerX, 240, continueMessage.Z - 10, Sprite.WhitePlain, 0, false);
            back.Alpha = 0.5f;
            back.Red = back.Blue = back.Green = 0;
            back.magniX = 360;
            back.magniY = 100;

            // The cursor marker has red and green zeroed, leaving blue, and sits one below the
            // option text.
            selectMarker = new Sprite(centerX - 32, 210, yesOption.Z - 1, Sprite.WhitePlain, 0, false);
            selectMarker.Alpha = 0.5f;
            selectMarker.Red = selectMarker.Green = 0;
            selectMarker.magniX = 32;
            selectMarker.magniY = 24;
        }

        public void Update()
        {
            ReplayProcess();

            if (initialWait-- <= 0) {
                // A press counts only on the frame it starts. With two options, both left and
                // right simply toggle the cursor.
                if ((Input.inputState.prsRight && !prevFrameRightInput) ||
                    (Input.inputState.prsLeft && !prevFrameLeftInput)) {

                    cursor = (cursor + 1) % 2;
                }
                if (Input.inputState.presentButton[BtnAssign.Shot]
                    && !prevFrameDecisionKeyInput) {

                    // Returning here skips the bookkeeping below, including storing this frame's
                    // input, after Terminate has already run.
                    switch (cursor) {
                        case 0:
                            RegeneratePlayer();
                            return;
                        case 1:
                            TransitToGameOver();
                            return;
                        default:
                            return;
                    }
                }
            }

            // The timer counts 0 through 20; on the frame it reads 20 it wraps to 0 and the count
            // drops.
            if (countDownTimer++ == countDownTimerLimit) {
                countDownTimer = 0;
                count--;
            }

            countdown.Text = count.ToString();

            switch (cursor) {
                case 0:
                    selectMarker.X = yesOption.x;
                    yesOption.Alpha = 1;
                    noOption.Alpha = 0.5f;
                    break;
                case 1:
                    selectMarker.X = noOption.x;
                    noOption.Alpha = 1;
                    yesOption.Alpha = 0.5f;
                    break;
                default:
                    break;
            }

            // Reaching 0 creates the game over without returning, so the lines below still run on
            // this frame.
            if (count == 0)
                TransitToGameOver();

            // These are stored last so the next frame can tell a fresh press from a held one.
            prevFrameDecisionKeyInput = Input.inputState.presentButton[BtnAssign.Shot];
            prevFrameLeftInput = Input.inputState.prsLeft;
            prevFrameRightInput = Input.inputState.prsRight;
        }

        void TransitToGameOver()
        {
            // Only the GameOver constructor's work is wanted here; no reference to it is kept.
            new GameOver(1);
            Terminate();
        }

        /// <summary>
        /// Marks that a continue happened and re-inits the rank for the current level. It then
        /// creates a new ship and four power-up items at x = 30, 60, 90 and 120, and resets the
        /// score.
        /// </summary>
        void RegeneratePlayer()
        {
            GameVariables.HasContinued = true;
            GameVariables.RankManager.init(GameVariables.Level);

            MyShip.Init();

            new MyShip(50, 0, 240, 0);

            for (int i = 0; i < 4; i++)
            {
                new PowerUpItem(30 + i * 30, 240, 240);
            }

            GameVariables.ResetScore();

            Terminate();
        }

        void Terminate()
        {
            continueMessage.destroy();
            countdown.destroy();
            yesOption.destroy();
            noOption.destroy();
            back.Dispose();
            selectMarker.Dispose();
            Continue.Singleton = null;
        }

        /// <summary>
        /// In Play mode this frame's input is saved to the replay, and in Replay mode it is loaded
        /// back, so replays go through this prompt the same way.
        /// </summary>
        public void ReplayProcess()
        {
            if (GameVariables.Mode == GameMode.Play)
                GameVariables.Replay.save();
            if (GameVariables.Mode == GameMode.Replay)
                GameVariables.Replay.load();

        }
    }
}
