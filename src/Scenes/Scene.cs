/*
 * Scenes run as coroutines: each subclass writes its sequence in SceneList, and GoNextFrame
 * advances it one step per call. Destroy receives the next scene so it can decide what to clean
 * up, and shows the shared loading message when a stage follows. StageScene adds replay
 * random-state saving or loading before each step, shared resource loading and release, and a
 * background cloud kept across consecutive stages.
 */
using System.Collections;
using System.Collections.Generic;

namespace sample.Scenes {
    abstract class Scene {
        /// <summary>
        ///シーンのコルーチン
        ///実装はSceneListメソッドで行われる
        /// </summary>
        protected IEnumerator iterator;
        protected abstract IEnumerator SceneList();
        protected static LoadingMessage loadingMessage = new LoadingMessage();

        public Scene() {
            // Calling an iterator method runs none of its body, so no scene code executes until
            // the first MoveNext, after subclass constructors have finished.
            iterator = SceneList();
        }

        /// <summary>
        /// シーンを進める
        /// </summary>
        public virtual void GoNextFrame() {
            // The MoveNext result is ignored. Once the sequence has ended, further calls do
            // nothing.
            iterator.MoveNext();
        }

        /// <summary>
        /// ゲームオブジェクトを全部スクリーンの外にだす（エフェクトも消す）
        /// </summary>
        protected void DeleteAllGameObjects() {
            GameObject.DeleteAll();
            SplinterManager.RemoveAll();
        }

        /// <summary>
        /// シーン終了時に行う処理
        /// 次のシーンがステージシーンならローディング表示
        /// </summary>
        /// <param name="NextScene"></param>
        public virtual void Destroy(Scene NextScene) {
            if (NextScene is StageScene) {
                //ローディング表示
                loadingMessage.UpdateLocation();
                loadingMessage.Visible = true;
            } else {
                loadingMessage.Visible = false;
            }
        }

        /// <summary>
        /// 現在のレベルを取得 ゲームオーバー表示で使う
        /// </summary>
        protected static int level;
        /// <summary>
        /// Static, so the value set by the current stage stays readable by GameOver after the stage
        /// changes.
        /// </summary>
        public static int Level {
            get { return level; }
        }
    }

    /// <summary>
    /// ステージのゲームシーンだけに必要な定義
    /// </summary>
    abstract class StageScene : Scene {
        /// <summary>
        /// 背景となる雲
        /// </summary>
        protected static Cloud backGround;

        public override void GoNextFrame() {
            //ステージ中のみrand値の保存、読込をする
            if (GameVariables.Mode == GameMode.Play) {
                // The order is fixed: saving in Play mode and loading in Replay mode both happen
                // before the scene steps, so the random state recorded matches the frame that uses
                // it.
                GameVariables.Replay.save();
            }
            if (GameVariables.Mode == GameMode.Replay) {
                GameVariables.Replay.load();
            }
            base.GoNextFrame();
        }

        protected bool BoolRand() {
            // True or false with equal odds.
            return Functions.rand(2) == 0;
        }

        /// <summary>
        /// Counterpart of disposeCommonResource; both are called by subclasses on entering and
        /// leaving a stage.
        /// </summary>
        protected void loadCommonResource() {
            //共通で必要なキャラクタ読込
            Sprite.load("MyShip");
            Sprite.load("lightningBranch");
            Sprite.load("lightningBall");
            Sprite.load("cloud");
            Sprite.load("turrets");

            SoundManager.LoadSE("miniExplo1");
            SoundManager.LoadSE("midExplo1");
            SoundManager.LoadSE("largeExplo1");
            SoundManager.LoadSE("SEshot");
            SoundManager.LoadSE("SElaser");
            SoundManager.LoadSE("SEhit");
            SoundManager.LoadSE("SEThunder");
            SoundManager.LoadSE("midExplo2");

            SoundManager.LoadSE("SEPowItem");
            SoundManager.LoadSE("SEMedalItem");
        }

        /// <summary>
        /// ゲームシーン抜ける前に共通のリソースを解放
        /// </summary>
        protected void disposeCommonResource() {
            //これは必ずいる
            Sprite.deleteTexture("MyShip");
            Sprite.deleteTexture("lightningBranch");
            Sprite.deleteTexture("lightningBall");
            Sprite.deleteTexture("cloud");
            Sprite.deleteTexture("turrets");

            SoundManager.RemoveSE("miniExplo1");
            SoundManager.RemoveSE("midExplo1");
            SoundManager.RemoveSE("largeExplo1");
            SoundManager.RemoveSE("SEshot");
            SoundManager.RemoveSE("SElaser");
            SoundManager.RemoveSE("SEhit");
        }

        /// <summary>
        /// StageScene同士はシーン遷移を行わない。また、背景のクラウドは描きかえない。
        /// </summary>
        /// <param name="NextScene"></param>
        public override void Destroy(Scene NextScene) {
            base.Destroy(NextScene);
            //次のシーンがステージシーンでないなら
            if (!(NextScene is StageScene)) {
                // When another stage follows, the static cloud is kept, so the background carries
                // over unchanged.
                backGround = null;
            }
        }
    }
}
