/*
 * Menu for binding joystick buttons to the Shot, Bomb and Pause actions, with a Quit row. Whenever
 * succ runs, the row in focus decides what happens. On an action row, every physical button
 * pressed right now is mapped to that action. On Quit, the bindings are saved and the parent menu
 * is activated. The row texts are rebuilt after each step so they show the current physical button
 * numbers.
 */
using System;
using System.Drawing;
using System.IO;

namespace sample {
    class ButtonSetting : MenuList {
        enum Label { Shot, Bomb, Pause, Quit };
        PointF basePoint;
        float space;
        MenuList parent;
        FloatingText menuName;
        Sprite back;
        float z;

        /// <summary>
        /// The entry count comes from the Label enum, so menuTexts has one text per label and can
        /// be indexed by (int)Label.
        /// </summary>
        public ButtonSetting(MenuList parent, float z, int priority)
            : base(Enum.GetValues(typeof(Label)).Length, 0, 3, priority) {

            this.parent = parent;
            this.z = z;
            basePoint = new PointF(200, 360);
            space = 30;

            for (int i = 0; i < menuTexts.Length; i++) {
                menuTexts[i].Align = Align.left;
                menuTexts[i].X = basePoint.X;
                menuTexts[i].Y = basePoint.Y - i * space;
                // Quit is pushed one extra space lower to set it apart from the binding rows.
                if (i == (int)Label.Quit) menuTexts[i].Y -= space;
                menuTexts[i].Z = z;
            }

            menuName = new FloatingText(basePoint.X - space, basePoint.Y + 2 * space, "Button Setting", Align.left);
            menuName.Z = z;
            // The backdrop sits one z below the texts, and its colour channels are set to zero on
            // the next line.
            back = new Sprite(240, 240, z - 1, Sprite.WhitePlain, 0, 0, 0.75f, AlphaOptions.normal, 360, 480, false);
            back.Red = back.Green = back.Blue = 0;
            back.HasShadow = false;
        }


        protected override void succ() {
            switch (focus) {
            case (int)Label.Shot:
                map((byte)Button.Shot);
                break;
            case (int)Label.Bomb:
                map((byte)Button.Bomb);
                break;
            case (int)Label.Pause:
                map((byte)Button.Pause);
                break;
            case (int)Label.Quit:
                // Shot and Bomb work here only because the Quit row has no binding of its own to
                // catch the press.
                if (Input.inputState.Button[Button.Shot] == 1 || Input.inputState.Button[Button.Bomb] == 1) {
                    returnToOption();
                }
                break;
            }
            // returnToOption calls Die, so once the menu has closed its texts are not touched
            // again.
            if (!deadFlag) {
                updateTexts();
            }
        }


        /// <summary>
        /// Without a joystick nothing is remapped. If several physical buttons read 1 in the same
        /// frame, each of them is mapped to the same logical button.
        /// </summary>
        private void map(byte to) {
            if (Input.inputState.HasJoystick) {
                for (byte i = 0; i < Input.inputState.realButton.Length; i++) {
                    if (Input.inputState.realButton[i] == 1) {
                        Input.inputState.map(i, to);
                    }
                }
            }
        }


        /// <summary>
        /// Each binding row shows the physical button number that getRealButtonNum reports for its
        /// logical button.
        /// </summary>
        private void updateTexts() {
            menuTexts[(int)Label.Shot].Text = "Shot : " + Input.inputState.getRealButtonNum((byte)Button.Shot);
            menuTexts[(int)Label.Bomb].Text = "Bomb : " + Input.inputState.getRealButtonNum((byte)Button.Bomb);
            menuTexts[(int)Label.Pause].Text = "Pause : " + Input.inputState.getRealButtonNum((byte)Button.Pause);
            menuTexts[(int)Label.Quit].Text = "Quit";
        }


        /// <summary>
        /// Saving comes first. If it throws an IOException, the parent is not activated, and an
        /// error dialog opens over the parent at a higher z and a lower priority. The menu dies
        /// whether or not the save succeeds.
        /// </summary>
        private void returnToOption() {
            try {
                Input.saveAssign();
                parent.activate();
            } catch (IOException) {
                new ErrorDialog(parent, 240, 240, z + 10, new string[] { "ERROR", "", "saving failed" }, parent.priority - 10);
            }
            this.Die();
        }


        /// <summary>
        /// Along with the base cleanup, this releases the title text and the backdrop sprite, which
        /// the base menu does not own.
        /// </summary>
        protected override void Die() {
            base.Die();
            menuName.destroy();
            back.Dispose();
        }
    }
}
