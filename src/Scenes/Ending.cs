using System.Collections.Generic;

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
            // The level is always passed as VeryHard. The scene then waits forever, so the scene
            // manager must replace it.
            MainObject.sceneManager.MoveTo(new NameRegisterScene(GameVariables.Score, GameLevel.VeryHard, GameVariables.Level));
            while(true)
            {
                yield return null;
            }
        }
    }
}
