/*
 * Shows a pause overlay: a header, a blank spacer and two choices over a translucent black panel,
 * with background music paused while it is up. process must be called once per frame; it moves the
 * focus, dims the unselected choice and, after a short lockout, acts on OK or Pause. Leaving
 * raises ResumeEvent, restores the music and releases all the sprites.
 */
using System;
using static sample.sample;

namespace sample {
    class Pause {
        private const int THRESHOLD = 15;   // frame after starting (don't accept user input)
        /// <summary>
        /// Only slots from Resume (2) to Title (3) can take focus; slot 0 is the header and slot 1
        /// the spacer.
        /// </summary>
        private const int LOWER_LIMIT = (int)Label.Resume;
        private const int UPPER_LIMIT = (int)Label.Title;
        
        private const int SPACE = 24;

        public delegate void ResumeEventHandler(object sender, EventArgs e);
        public event ResumeEventHandler ResumeEvent;

        FloatingText[] texts;
        bool visible = true;
        int focus;
        int frameCount;
        Sprite back;
        
        private enum Label {
            Resume = 2,
            Title = 3
        }

        public Pause() {
            texts = new FloatingText[UPPER_LIMIT + 1];
            for (int i = 0; i < texts.Length; i++) {
                // Rows are centred on the clipped area: with 4 rows, slot 0 is offset by 1.5 * 24
                // + 10 = +46 on y and slot 3 by -26.
                texts[i] = new FloatingText(
                    sample.clipped.Left + sample.clipped.Width / 2,
                    sample.clipped.Top + sample.clipped.Height / 2 + ((texts.Length - 1) / 2f - i) * SPACE + 10,
                    "Resume",
                    Align.center);
                texts[i].Z = 120;
            }

            /* Text */
            texts[0].Text = "--- PAUSE MENU ---";
            texts[1].Text = "";
            texts[2].Text = "Resume";
            texts[3].Text = "Return to title";

            /* Back panel */
            back = new Sprite(
                sample.clipped.Left + sample.clipped.Width / 2,
                sample.clipped.Top + sample.clipped.Height / 2,
                110,
                Sprite.WhitePlain,
                0,
                false);

            back.magniX = sample.clipped.Width;
            // Panel height is 24 per row plus two rows of margin: 24 * 6 = 144.
            back.magniY = SPACE * (texts.Length + 2);
            back.Red = back.Green = back.Blue = 0;
            back.Alpha = 0.25f;
            back.HasShadow = false;
            back.AlphaOption = AlphaOptions.reverse;

            focus = LOWER_LIMIT;
            frameCount = 0;

            SoundManager.PauseBGM();
        }

        public void process() {
            if (Input.inputState.Down == 1) {
                focus++;
            } else if (Input.inputState.Up == 1) {
                focus--;
            }

            // Focus wraps, so Down from Title lands on Resume and Up from Resume lands on Title.
            if (focus < LOWER_LIMIT) {
                focus = UPPER_LIMIT;
            } else if (focus > UPPER_LIMIT) {
                focus = LOWER_LIMIT;
            }

            /* Coloring texts */
            for (int i = 0; i < texts.Length; i++) {
                // The header and spacer stay fully opaque; only the unfocused choice is dimmed to
                // half.
                if (i == focus || i < LOWER_LIMIT) {
                    texts[i].Alpha = 1.0f;
                } else {
                    texts[i].Alpha = 0.5f;
                }
            }

            // Choices are accepted from the 17th call on, when frameCount first exceeds 15; focus
            // can still move before that.
            if (frameCount > THRESHOLD) {
                if (Input.inputState.Button[Button.OK] == 1) {
                    switch (focus) {
                        case (int)Label.Resume:
                            resume();
                            break;

                        case (int)Label.Title:
                            // resume runs first so the overlay is torn down and the music restored
                            // before the scene changes.
                            resume();
                            MainObject.sceneManager.MoveTo(new Scenes.TitleScene());
                            break;

                        default:
                            // Nothing to do
                            break;
                    }
                } else if (Input.inputState.Button[Button.Pause] == 1) {
                    resume();
                }
            }

            frameCount++;
        }

        private void resume() {
            if (ResumeEvent != null) {
                ResumeEvent(this, null);
            }

            destroy();
        }

        private void destroy() {
            SoundManager.ResumeBGM();

            back.Dispose();
            foreach (FloatingText ft in texts) {
                ft.destroy();
            }
        }
    }
}
