/*
 * Shows a centered "GAME OVER" text. 300 frames after its delay runs out, it moves to name entry
 * after a played game, or back to the title after a replay, and then marks itself dead.
 */
using System.Drawing.Imaging;
using sample.Scenes;
using SdlDotNet.Core;
using SdlDotNet.Graphics;
using static sample.sample;

namespace sample.Scenes {
    class GameOver : GameObject {
        FloatingText message;
        //時間経過に使う
        int counter = 0;
        public GameOver(int delay)
            : base(1000, delay) {
            message = new FloatingText(240, 245, "GAME OVER", Align.center);
            action = Action1;
            // Each draw re-centers the text horizontally on the clipped rectangle.
            onDraw = () => message.X = clipped.Left + clipped.Width / 2;
        }
        void Action1() {
            counter++;
            // Counts only frames after the start delay, because action does not run while delay is
            // positive.
            if (counter == 300) {
                //リプレイ以外の時だけネーム登録に行く
                if (GameVariables.Mode == GameMode.Play) {
                    MainObject.sceneManager.MoveTo(new NameRegisterScene(GameVariables.Score, Scene.Level, GameVariables.Level));
                } else {
                    //リプレイならタイトルへ戻る
                    MainObject.sceneManager.MoveTo(new TitleScene());
                }
                Die();
            }
        }

        protected override void Die() {
            deadFlag = true;
        }
    }
}
