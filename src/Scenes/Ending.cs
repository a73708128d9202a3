using System.Collections.Generic;
using static sample.sample;

namespace sample.Scenes
{
    /// <summary>
    /// ゲームクリア画面
    /// </summary>
    class Ending : Scene
    {
        //--------------------
        // <実装>
        //--------------------

        protected override System.Collections.IEnumerator SceneList()
        {
            // The horizontal clipping offset is fixed for the staff roll.
            sample.clipped.X = 60;

            //横スクロールスタッフロールを流す
            Staffroll s = new Staffroll();

            //終わるまで待機する
            while (!s.deadFlag)
            {
                yield return null;
            }
            // The stage reached is passed as 6, past the last stage, which is shown and saved as
            // "ALL". The scene then waits forever, so the scene manager must replace it.
            MainObject.sceneManager.MoveTo(new NameRegisterScene(GameVariables.Score, 6, GameVariables.Level));
            while(true)
            {
                yield return null;
            }
        }
    }
}
