/*
 * Option menu for changing the game level, screen rotation, shadow and smoke modes, and sound
 * effect and music volume. It can also open the button-binding menu. succ reads input each frame,
 * changes the setting in focus and rebuilds the row texts. Leaving the menu writes every setting
 * to the config file after an int version header. The static loadSettings reads the values back in
 * the same order. shadowMode and smokeMode are shared statics that come in through the static
 * import.
 */
using System;
using System.IO;
using System.Drawing;
using static sample.sample;

namespace sample {
    class Option : MenuList {
        // 設定ファイル形式の変更時には
        // 古いやつを開いたときにエラーで落ちないように、
        // バージョンを表すこの数値を上げること
        const int configVer = 201212110;

        /// <summary>
        /// The enum order sets each row's index and its vertical position on screen.
        /// </summary>
        enum Label { Level, ButtonSettings, Rotate, Shadow, Smoke, SoundVolume, MusicVolume, Quit };
        PointF basePoint;
        float space;
        FloatingText menuName;
        Sprite back;
        MenuList parent;
        float z;
        /// <summary>
        /// Working copy of the game level. It is copied back to GameVariables.Level only when the
        /// menu is left.
        /// </summary>
        GameLevel level;

        public Option(MenuList parent, float z, int priority)
            : base(Enum.GetValues(typeof(Label)).Length, 0, 7, priority) {
            this.parent = parent;
            this.z = z;
            basePoint = new PointF(160, 360);
            space = 30;
            level = GameVariables.Level;

            for (int i = 0; i < menuTexts.Length; i++) {
                menuTexts[i].Align = Align.left;
                menuTexts[i].X = basePoint.X;
                menuTexts[i].Y = basePoint.Y - i * space;
                // An extra gap separates Quit from the settings above it.
                if (i == (int)Label.Quit) menuTexts[i].Y -= space;
                menuTexts[i].Z = z;
            }

            updateTexts();

            menuName = new FloatingText(basePoint.X - space, basePoint.Y + space * 2, "Option Menu", Align.left);
            menuName.Z = z;
            back = new Sprite(240, 240, z - 1, Sprite.WhitePlain, 0, false);
            back.Alpha = 0.75f;
            back.Red = back.Green = back.Blue = 0;
            back.magniX = 360;
            back.magniY = 480;
            back.HasShadow = false;
        }


        /// <summary>
        /// Shot on Button settings opens a ButtonSetting above this menu and sets this menu
        /// inactive. ButtonSetting activates it again after it saves. Shot on Quit, or Bomb on any
        /// row, saves and leaves.
        /// </summary>
        protected override void succ() {
            if (Input.inputState.Button[Button.Shot] == 1) {
                switch (focus) {
                case (int)Label.ButtonSettings:
                    new ButtonSetting(this, z + 10, priority - 10);
                    isActive = false;
                    break;
                case (int)Label.Quit:
                    returnToTitle();
                    break;
                }
            }
            if (Input.inputState.Button[Button.Bomb] == 1) {
                returnToTitle();
            }
            // Level, rotation, shadow and smoke only change when Left equals 1, so holding the key
            // does not repeat them. volumeDown has its own repeat rule.
            if (Input.inputState.Left > 0) {
                volumeDown();
                switch (focus) {
                case (int)Label.Level:
                    if (Input.inputState.Left == 1) {
                        // The level stops at 0 and does not wrap.
                        level--;
                        if (level < 0) {
                            level = 0;
                        }
                    }
                    break;
                case (int)Label.Rotate:
                    if (Input.inputState.Left == 1) {
                        // Left adds 90 and Right subtracts 90. The value is not kept within a
                        // range, and updateTexts shows it as it stands.
                        MainObject.Rotate += 90;
                    }
                    break;
                case (int)Label.Shadow:
                    if (Input.inputState.Left == 1) {
                        // Stepping below the first value wraps to the last value of ShadowMode.
                        shadowMode--;
                        if ((int)shadowMode < 0) {
                            shadowMode = (ShadowMode)(Enum.GetValues(typeof(ShadowMode)).Length - 1);
                        }
                    }
                    break;
                case (int)Label.Smoke:
                    if (Input.inputState.Left == 1) {
                        smokeMode--;
                        if (smokeMode < 0) {
                            smokeMode = (SmokeRenderingMode)(Enum.GetValues(typeof(SmokeRenderingMode)).Length - 1);
                        }
                    }
                    break;
                }
            }
            if (Input.inputState.Right > 0) {
                volumeUp();
                switch (focus) {
                case (int)Label.Level:
                    if (Input.inputState.Right == 1) {
                        level++;
                        // The level stops at Hard and does not wrap.
                        if ((int)level > (int)GameLevel.Hard) {
                            level = GameLevel.Hard;
                        }
                    }
                    break;
                case (int)Label.Rotate:
                    if (Input.inputState.Right == 1) {
                        MainObject.Rotate -= 90;
                    }
                    break;
                case (int)Label.Shadow:
                    if (Input.inputState.Right == 1) {
                        shadowMode++;
                        if ((int)shadowMode >= Enum.GetValues(typeof(ShadowMode)).Length) {
                            // Stepping past the last value wraps to OffScreenRendering.
                            shadowMode = ShadowMode.OffScreenRendering;
                        }
                    }
                    break;
                case (int)Label.Smoke:
                    if (Input.inputState.Right == 1) {
                        smokeMode++;
                        if ((int)smokeMode >= Enum.GetValues(typeof(SmokeRenderingMode)).Length) {
                            // Stepping past the last value wraps to Off.
                            smokeMode = SmokeRenderingMode.Off;
                        }
                    }
                    break;
                }
            }
            if (!deadFlag) {
                updateTexts();
            }
        }


        // 表示の更新
        private void updateTexts() {
            menuTexts[(int)Label.Level].Text = "Level : " + Enum.GetName(typeof(GameLevel), level);
            menuTexts[(int)Label.ButtonSettings].Text = "Button settings";
            menuTexts[(int)Label.Rotate].Text = "Screen rotate : " + MainObject.Rotate;
            switch (shadowMode) {
            case ShadowMode.OffScreenRendering: menuTexts[(int)Label.Shadow].Text = "Shadow : Type1"; break;
            case ShadowMode.Sprite: menuTexts[(int)Label.Shadow].Text = "Shadow : Type2"; break;
            case ShadowMode.None: menuTexts[(int)Label.Shadow].Text = "Shadow : OFF"; break;
            }
            switch (smokeMode) {
            case SmokeRenderingMode.InversedMultiple: menuTexts[(int)Label.Smoke].Text = "Smoke : ON"; break;
            case SmokeRenderingMode.Off: menuTexts[(int)Label.Smoke].Text = "Smoke : OFF"; break;
            }
            menuTexts[(int)Label.SoundVolume].Text = "Sound volume : " + SoundManager.SEVolume;
            menuTexts[(int)Label.MusicVolume].Text = "Music volume : " + SoundManager.BGMVolume;
            menuTexts[(int)Label.Quit].Text = "Quit option";
        }


        // 音量値を下げる
        private void volumeDown() {
            // A held key changes the volume when the count is 1 and then at every multiple of 5.
            // For example, counts 1, 5, 10 and 15 give four steps over 15 frames. No limit is
            // applied here.
            if (Input.inputState.Left == 1 || Input.inputState.Left % 5 == 0) {
                switch (focus) {
                case (int)Label.SoundVolume:
                    SoundManager.SEVolume--;
                    break;
                case (int)Label.MusicVolume:
                    SoundManager.BGMVolume--;
                    break;
                }
            }
        }


        private void volumeUp() {
            if (Input.inputState.Right == 1 || Input.inputState.Right % 5 == 0) {
                switch (focus) {
                case (int)Label.SoundVolume:
                    SoundManager.SEVolume++;
                    break;
                case (int)Label.MusicVolume:
                    SoundManager.BGMVolume++;
                    break;
                }
            }
        }


        // タイトルに戻る
        private void returnToTitle() {
            // The chosen level is copied back first, so it takes effect even if saving fails.
            GameVariables.Level = level;

            // Die runs before the write, so the menu closes whatever happens. On failure the
            // parent is not activated, and an error dialog opens on it instead.
            Die();
            try {
                // FileMode.Create replaces any existing file. The write order must match the reads
                // in loadSettings: version, level, rotation, shadow, smoke, music volume, then
                // sound effect volume.
                using (FileStream fs = new FileStream(configFilePath, FileMode.Create)) {
                    using (var bw = new BinaryWriter(fs)) {
                        bw.Write(configVer); // 設定ファイルのバージョン

                        // ここから具体的な項目
                        bw.Write((int)level); // GameLevel
                        bw.Write(MainObject.Rotate); // 画面の回転
                        bw.Write((int)shadowMode); // 影
                        bw.Write((int)smokeMode); // 煙
                        bw.Write(SoundManager.BGMVolume); // BGM音量
                        bw.Write(SoundManager.SEVolume); // SE音量
                    }
                }
                parent.activate();
            } catch {
                new ErrorDialog(parent, 240, 240, z + 10, new string[] { "ERROR", "", "saving failed" }, parent.priority - 10);
            }
        }


        /// <summary>
        /// Nothing happens if the config directory is missing. Every exception is swallowed,
        /// including a missing file, a version mismatch or a short file. The version is checked
        /// first, so a mismatch changes nothing. A file that ends early leaves applied the values
        /// read before the failure.
        /// </summary>
        public static void loadSettings() {
            if (Directory.Exists(configDirPath)) {
                try {
                    using (FileStream fs = new FileStream(configFilePath, FileMode.Open)) {
                        using (var br = new BinaryReader(fs)) {
                            // 先頭に書かれたバージョンで分岐
                            int readVer = br.ReadInt32();
                            if (readVer != configVer) {
                                throw new Exception("invalid config file version");
                            }

                            // ここから設定項目
                            int lv = br.ReadInt32();
                            // An out-of-range level falls back to Normal. The other values are
                            // applied without range checks.
                            if (lv < 0 || lv > (int)GameLevel.Hard) {
                                lv = (int)GameLevel.Normal;
                            }
                            GameVariables.Level = (GameLevel)lv; // GameLevel
                            MainObject.Rotate = br.ReadInt32(); // 画面の回転
                            shadowMode = (ShadowMode)br.ReadInt32(); // 影
                            smokeMode = (SmokeRenderingMode)br.ReadInt32(); // 煙
                            SoundManager.BGMVolume = br.ReadInt32();
                            SoundManager.SEVolume = br.ReadInt32();
                        }
                    }
                } catch {
                }
            }
        }


        /// <summary>
        /// Along with the base cleanup, this releases the title text and the backdrop sprite.
        /// </summary>
        protected override void Die() {
            base.Die();
            menuName.destroy();
            back.Dispose();
        }
    }
}
