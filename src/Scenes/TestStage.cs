/*
 * Test stage that loads shared and boss resources, sets the player up with high weapon levels and
 * bombs, then runs a scripted boss sequence frame by frame through its SceneList coroutine. The
 * sequence never finishes on its own. The stage ends only when a scene change calls Destroy, which
 * clears objects and resources only when the next scene is the title or name entry.
 */
using System.Collections;
using System.Collections.Generic;
using SdlDotNet.Core;
using sample.Scenes;


using sample.Boss5;
using sample.BossE;

namespace sample.Scenes {
    class TestStage : StageScene {
        public TestStage()
            : base() {
        }
        protected override IEnumerator SceneList() {
            // The first step returns before loading anything. Loading happens on the second
            // GoNextFrame and setup on the third.
            yield return null;
            
            loadCommonResource();

            Sprite.load("boss5");        //base
            Sprite.load("superCannon");  //cannon
            Sprite.load("chargeEffect"); //effect
            Sprite.load("superCannonBullet");  
            Sprite.load("bossE");        //base
            Sprite.load("bossEExhaust"); //Exhaust
            Sprite.load("boss2body");    //base
            Sprite.load("boss2arm");
            Sprite.load("boss1body");
            Sprite.load("boss1parts");
            Sprite.load("midEnemy6");
            Sprite.load("zako3");
            Sprite.load("boss4");
            Sprite.load("carrierCraft1");
            Sprite.load("mine");
            SoundManager.LoadSE("SECharge");
            yield return null;
            #region init
            // GameOver reads this through Scene.Level and passes it to name entry.
            level = 2; //ゲームオーバー表示のために必要
            loadingMessage.Visible = false;

            //自機の初期化
            MyShip.Init();
            new MyShip(50, 0, 240.0f, 0.0f);
            backGround = new Cloud(-200.0f);
            
            //HUDオン
            new HUD();

            MyShip.LaserLevel = 4;
            MyShip.GunLevel = 4;
            Enemy.nBulletVel = 6.0f;
            Enemy.lBulletVel = 6.75f;
            // Bullet speeds and rank are set here, before any boss is created.
            GameVariables.RankManager.setRank(1.5f);

            //////////
            //ここからボス
            MyShip.BombNum = 7;
            var itemdrop = new BomberItem(240, 440);
            int counter = 0;
            // Waits 30 frames before the first boss appears.
            for (; counter < 30; counter++) yield return null;

            LightningBomb.BossMode = true;
            Boss5.Boss5 boss5 = new Boss5.Boss5();
            while (!boss5.BossELaunchOK) yield return null;
            var bossE = new BossE.BossE();
            counter = 0;
            // Waits until the second boss has moved to y 600 or more, then holds for another 60
            // frames.
            while (bossE.y < 600) {
                yield return null;
                counter++;
            }
            counter = 0;
            while (counter < 60) {
                yield return null;
                counter++;
            }
            StageScene.backGround.ChangeScrollSpeed(4, 0.02f);
            while (!bossE.IsSecondState) {
                yield return null;
            }
            // The background speeds up again once the second boss enters its second state. After
            // that the coroutine idles, one yield per frame.
            StageScene.backGround.ChangeScrollSpeed(8, 1.0f);
            
            while (true) yield return null;
            #endregion init
        }

        /// <summary>
        /// 終了時、タイトルかネームに移るならゲーム関連のオブジェクトは必ず消す
        /// </summary>
        /// <param name="NextScene"></param>
        public override void Destroy(Scene NextScene) {
            // Any other next scene leaves objects and resources in place.
            if (NextScene is TitleScene || NextScene is NameRegisterScene) {
                DeleteAllGameObjects();
                disposeCommonResource();
                SoundManager.StopBGM();
                SoundManager.RemoveBGM("bgm01");
                SoundManager.RemoveBGM("boss01");
                SoundManager.RemoveSE("SECharge");
            }
        }
        /// <summary>
        /// Yields once, then ends.
        /// </summary>
        public IEnumerator Nop() {
            yield return null;
        }
    }
}
