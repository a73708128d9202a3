/*
 * Runs the boss's destruction sequence after it is defeated. Init stops the mover. Each Step then
 * advances a CommandExecutor script, which sets off middle explosions at offsets around the boss
 * after waits of 15, 30 and 30 steps. After a final wait of 30, it sets off a burst of six
 * explosions, plays the large sound effect and calls the disappear callback. Step always returns
 * false, so this pattern never reports that it has finished.
 */
using System;


namespace sample.NewBoss2.ActionPatterns {
    // 新ボス Lv.2 の撃破後の処理
    class Destruct : ActionBase, IActionObject {
        Action disappear;
        CommandExecutor explosionProgram;
        /// <summary>
        /// Splinter types thrown by each explosion.
        /// </summary>
        Splinter.Type[] sps = new Splinter.Type[] { Splinter.Type.LargeYellow, Splinter.Type.MiddleGray, Splinter.Type.MiddleYellow, Splinter.Type.Pipe };

        public Destruct(Action disappear) {
            this.disappear = disappear;
            explosionProgram = new CommandExecutor(1);
            explosionProgram.Wait(15)
                                  .Command(() => MiddleExplosion(-64, 10, 1))
                            .Wait(30)
                                  .Command(() => MiddleExplosion(54, 48, 1.2f))
                            .Wait(30)
                                  .Command(() => MiddleExplosion(20, -56, 1.1f))
                                  .Wait(30)
                                  .Command(() => {
                                      MiddleExplosion(-48, 64, 1.5f);
                                      MiddleExplosion(52, 56, 1.4f);
                                      MiddleExplosion(-55, -60, 1.6f);
                                      MiddleExplosion(44, 70, 1.5f);
                                      MiddleExplosion(0, 0, 2);
                                      MiddleExplosion(0, 96, 1.5f);
                                      SoundManager.PlaySE(SoundManager.SEType.Large01);
                                      disappear();
                                  });
        }

        // 中爆発を発生させる (スプリンタ射出付き)
        void MiddleExplosion(float offsetX, float offsetY, float baseSize) {
            float x, y;

            x = ActionBase.mover.Location.X + offsetX;
            y = ActionBase.mover.Location.Y + offsetY;
            new MiddleExplosion(baseSize, 5, x, y, SoundManager.SEType.Middle01);
            new SplinterThrower(x, y, 35, sps, 16, 16, 0.5f, 0.8f, 10, 11, 100);
        }

        #region IActionObject メンバ

        public void Init() {
            ActionBase.mover.StopAll();
        }

        /// <summary>
        /// Update advances the script by one step per call. It must be called every frame, or the
        /// explosions stall.
        /// </summary>
        public bool Step() {
            explosionProgram.Update();
            return false;
        }

        public void Terminate() {
            // 特に無し
        }

        #endregion
    }
}
