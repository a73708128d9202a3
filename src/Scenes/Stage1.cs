/*
 * Drives stage one as a coroutine: SceneList yields null once per step, so each loop of N yields
 * is a wait of N steps between spawns. It loads textures and music, sets up the player, background
 * and HUD, then runs six numbered sections of enemies and item carriers, a closing attack, the
 * boss fight and the result screen, and finally asks the scene manager for Stage2. The waits on
 * the boss and on the result object poll their deadFlag each step. Destroy frees resources
 * according to which scene follows.
 */
using System.Collections;
using static sample.sample;


namespace sample.Scenes
{
	class Stage1 : StageScene
	{
		public Stage1()
		{
		}

		protected override IEnumerator SceneList()
		{
			// The first step only yields; loading runs on the second step and play setup on the
			// third.
			yield return null;

			loadCommonResource();

			Sprite.load("zako1");             // 敵データロード
			Sprite.load("zako2");
			Sprite.load("ItemCarrier");    // アイテム格納車
			Sprite.load("midEnemy2");
			Sprite.load("midEnemy3");
			Sprite.load("midEnemy4");
			Sprite.load("boss1body");      // 戦闘機本体
			Sprite.load("boss1parts");     // 戦闘機パーツ群

			SoundManager.LoadBGM("bgm01");
			SoundManager.LoadBGM("boss01");

			yield return null;

			Scene.level = 1;
			// Boss mode stays off for the regular sections and is switched on only just before the
			// boss appears.
			LightningBomb.BossMode = false;

			// ロード中メッセージ削除
			Scene.loadingMessage.Visible = false;            // ロード中メッセージ隠し

			MyShip.Init();
			new MyShip(50, 0, 240, 0);                    // 自機発射	(priority, delay, x, y)

			StageScene.backGround = new Cloud(-200);          // 雲発生       (z)
			new HUD();

			// 敵弾の速度調整
			Enemy.nBulletVel = 6f;
			// These bullet speeds are static fields, so they hold for every enemy until something
			// changes them.
			Enemy.lBulletVel = 6.75f;

			SoundManager.PlayBGM("bgm01", false);

			// (1) -------------------

			int i;                                      // ループ用
			// 玉砕攻撃
			for (i = 0; i < 300; i++)
				yield return null;

			// Section 1 starts 300 steps in and sends groups of three, three and five zako1 75
			// steps apart; with the 150-step wait after them, the first ItemCarrier comes 600
			// steps after the section began.
			new zako1(0, 0, 240, 520);
			new zako1(0, 20, 200, 520);
			new zako1(0, 20, 280, 520);
			for (i = 0; i < 75; i++)
				yield return null;
			new zako1(0, 0, 60, 520);
			new zako1(0, 20, 100, 520);
			new zako1(0, 40, 140, 520);
			for (i = 0; i < 75; i++)
				yield return null;
			new zako1(0, 0, 320, 520);
			new zako1(0, 20, 350, 520);
			new zako1(0, 40, 380, 520);
			new zako1(0, 60, 410, 520);
			new zako1(0, 90, 120, 520);

			for (i = 0; i < 150; i++)
				yield return null;

			new ItemCarrier(300, 0, 240, 600);

			// (2) -------------------
			for (i = 0; i < 400; i++)
				yield return null;

			// Section 2 waits 400 steps, then sends two clusters of five and then eight ships
			// spread toward both edges; its waits add up to 675 steps before the next ItemCarrier.
			new zako1(0, 0, 120, 520);
			new zako1(0, 20, 100, 520);
			new zako1(0, 20, 140, 520);
			new zako1(0, 40, 80, 520);
			new zako1(0, 40, 160, 520);
			for (i = 0; i < 75; i++)
				yield return null;
			new zako1(0, 0, 360, 520);
			new zako1(0, 20, 380, 520);
			new zako1(0, 40, 400, 520);
			new zako1(0, 20, 340, 520);
			new zako1(0, 40, 320, 520);

			for (i = 0; i < 100; i++)
				yield return null;

			new zako1(0, 0, 90, 520);
			new zako1(0, 20, 60, 520);
			new zako1(0, 40, 30, 520);
			new zako1(0, 60, 0, 520);
			new zako1(0, 0, 390, 520);
			new zako1(0, 20, 420, 520);
			new zako1(0, 40, 450, 520);
			new zako1(0, 60, 480, 520);

			for (i = 0; i < 100; i++)
				yield return null;

			new ItemCarrier(300, 0, 240, 600);

			// (3) -------------------

			for (i = 0; i < 300; i++)
				yield return null;

			// Section 3 brings in MidEnemy3 one at a time, the later ones escorted by zako1 at
			// randomized or stepped x positions.
			new MidEnemy3(300, 0, 160);

			for (i = 0; i < 150; i++)
				yield return null;

			new MidEnemy3(300, 0, 320);

			for (i = 0; i < 150; i++)
				yield return null;

			new MidEnemy3(300, 0, 120);

			for (i = 0; i < 5; i++)
			{
				// x starts at 280 and adds Functions.rand(0, 200), the right part of the field;
				// the next group mirrors this as 200 minus the same kind of offset.
				new zako1(0, 30 + i * 20, 280 + Functions.rand(0, 200), 520);
			}

			for (i = 0; i < 180; i++)
				yield return null;

			new MidEnemy3(300, 0, 360);

			for (i = 0; i < 5; i++)
			{
				new zako1(0, 30 + (i * 20), 200 - Functions.rand(0, 200), 520);
			}

			for (i = 0; i < 210; i++)
				yield return null;

			new MidEnemy3(300, 0, 240);
			for (i = 0; i < 4; i++)
			{
				// x steps 20 per ship, 360, 380, 400, 420; the group after the next wait mirrors
				// it from 120 down to 60.
				new zako1(0, (i * 15), 360 + (i * 20), 520);
			}
			for (i = 0; i < 100; i++)
				yield return null;
			for (i = 0; i < 4; i++)
			{
				new zako1(0, (i * 15), 120 - (i * 20), 520);
			}

			for (i = 0; i < 105; i++)
				yield return null;

			new MidEnemy3(300, 0, 240);
			for (i = 0; i < 45; i++)
				yield return null;
			for (i = 0; i < 4; i++)
			{
				new zako1(0, (i * 15), 360 + (i * 20), 520);
			}
			for (i = 0; i < 130; i++)
				yield return null;
			for (i = 0; i < 4; i++)
			{
				new zako1(0, (i * 15), 120 - (i * 20), 520);
			}

			for (i = 0; i < 210; i++)
				yield return null;
			new ItemCarrier(300, 0, 160, 600);

			// (4) -------------------

			for (i = 0; i < 210; i++)
				yield return null;

			// Section 4 opens with two MidEnemy2 placed at x 530 and x -50.
			new MidEnemy2(300, 0, 530, 480, 190);
			new MidEnemy2(300, 135, -50, 440, -10);

			for (i = 0; i < 120; i++)
				yield return null;

			for (i = 0; i < 6; i++)
			{
				new zako1(0, i * 25, 240 + Functions.rand(0, 240), 520);
			}

			for (i = 0; i < 150; i++)
				yield return null;

			for (i = 0; i < 6; i++)
			{
				new zako1(0, i * 20, Functions.rand(200), 520);
			}

			for (i = 0; i < 150; i++)
				yield return null;

			new MidEnemy2(300, 0, 530, 480, 190);
			new MidEnemy2(300, 90, 530, 420, 190);
			new MidEnemy2(300, 180, 530, 360, 190);

			for (i = 0; i < 210; i++) 
				yield return null;

			for (i = 0; i < 6; i++)
			{
				// zako2 takes a Side value; all six here use Left, and the nine after the next
				// wait use Right.
				new zako2(0, i * 20, zako2.Side.Left, 250 + Functions.rand(200), 160, 120);
			}

			for (i = 0; i < 100; i++)
				yield return null;

			for (i = 0; i < 9; i++)
			{
				new zako2(0, i * 20, zako2.Side.Right, 120 + Functions.rand(300), 150, 180);
			}

			for (i = 0; i < 120; i++)
				yield return null;
			new MidEnemy2(300, 0, 120, 530, 280);
			new MidEnemy2(300, 45, 180, 530, 280);

			for (i = 0; i < 150; i++)
				yield return null;

			for (i = 0; i < 17; i++)
			{
				// The delay i*30*(20-i)/20 rises and then falls; for i from 0 to 16 it goes 0, 28, 54,
				// up to 150 at i=10, then back to 96 at i=16. The spawns bunch together toward the end.
				new zako1(0, (int)(i * 30 * (20 - i) / 20.0f), 60 + Functions.rand(360), 520);
			}

			for (i = 0; i < 90; i++)
				yield return null;

			new ItemCarrier(300, 0, 320, 600);
			new ItemCarrier(300, 120, 180, 600);

			// (5) -------------------

			for (i = 0; i < 420;i++)
                yield return null;

			new MidEnemy4(300, 0, 240);
			for (i = 0; i < 12; i++)
			{
				// Even i casts to side 0 and odd i to side 1, so the twelve zako2 alternate
				// between the two.
				new zako2(0, i * 20, (zako2.Side)(i % 2 == 0 ? 0 : 1), Functions.rand(160) + 300, 150, 150);
			}

			for (i = 0; i < 300; i++)
				yield return null;

			for (i = 0; i < 8; i++)
			{
				new zako1(0, i * 20, 160 + Functions.rand(160), 520);
			}

			for (i = 0; i < 145; i++)
				yield return null;

			for (i = 0; i < 5; i++)
			{
				new zako1(0, i * 30, Functions.rand(160), 520);
				new zako1(0, 15 + i * 30, 480 - Functions.rand(160), 520);
				// Here the side is picked at random between the two casts for each ship.
				new zako2(0, i * 20, (zako2.Side)(Functions.rand(2) == 1 ? 0 : 1), 300 + Functions.rand(160), 120, 120);
			}

			for (i = 0; i < 120; i++)
				yield return null;

			new MidEnemy3(300, 0, 320);

			// This loop runs once, with i = 1, giving second arguments 105 and 120 and x 120, 100
			// and 140.
			for (i = 1; i < 2; i++)
			{
				new zako1(0, 60 + i * 45, 120, 520);
				new zako1(0, 60 + i * 45 + 15, 100, 520);
				new zako1(0, 60 + i * 45 + 15, 140, 520);
			}

			for (i = 0; i < 150; i++)
				yield return null;

			new MidEnemy3(300, 0, 240);

			for (i = 1; i < 2; i++)
			{
				// With i = 1, i % 2 * 360 is 360, so x comes out as 420, 400 and 440.
				new zako1(0, 60 + i * 45, 60 + i % 2 * 360, 520);
				new zako1(0, 60 + i * 45 + 15, 60 + i % 2 * 360 - 20, 520);
				new zako1(0, 60 + i * 45 + 15, 60 + i % 2 * 360 + 20, 520);
			}

			for (i = 0; i < 150; i++)
				yield return null;

			new MidEnemy3(300, 0, 160);

			for (i = 1; i < 2; i++)
			{
				new zako1(0, 60 + i * 45, 360, 520);
				new zako1(0, 60 + i * 45 + 15, 340, 520);
				new zako1(0, 60 + i * 45 + 15, 380, 520);
			}

			for (i = 0; i < 105; i++)
				yield return null;

			new ItemCarrier(300, 0, 240, 600);

			// (6) -------------------

			for (i = 0; i < 300; i++)
				yield return null;
			// Section 6 pairs each MidEnemy2 with a diagonal line of five zako1 whose x steps 30
			// per ship.
			new MidEnemy2(300, 0, 60, 530, -75);

			new zako1(0, 30, 60, 520);
			new zako1(0, 45, 90, 520);
			new zako1(0, 60, 120, 520);
			new zako1(0, 75, 150, 520);
			new zako1(0, 90, 180, 520);

			for (i = 0; i < 120; i++)
				yield return null;

			new MidEnemy2(300, 0, 420, 530, 255);
			new zako1(0, 30, 420f, 520f);
			new zako1(0, 45, 390f, 520f);
			new zako1(0, 60, 360f, 520f);
			new zako1(0, 75, 330f, 520f);
			new zako1(0, 90, 300f, 520f);

			for (i = 0; i < 120; i++)
				yield return null;

			new MidEnemy2(300, 0, 240, 530, 255);
			new zako1(0, 30, 240f, 520f);
			new zako1(0, 45, 210f, 520f);
			new zako1(0, 60, 180f, 520f);
			new zako1(0, 75, 150f, 520f);
			new zako1(0, 90, 120f, 520f);

			for (i = 0; i < 120; i++)
				yield return null;

			new MidEnemy2(300, 0, 240, 530, -75);
			new zako1(0, 30, 240f, 520f);
			new zako1(0, 45, 270f, 520f);
			new zako1(0, 60, 300f, 520f);
			new zako1(0, 75, 330f, 520f);
			new zako1(0, 90, 360f, 520f);

			for (i = 0; i < 210; i++)
				yield return null;

			// Pairs of MidEnemy3 come with eleven zako2 from one side, then the other, then
			// alternating, each group 300 steps apart.
			new MidEnemy3(300, 0, 284);
			new MidEnemy3(300, 20, 416);

			for (i = 0; i < 11; i++)
			{
				new zako2(0, i * 20, zako2.Side.Left, 300 + Functions.rand(160), 120, 200);
			}

			for (i = 0; i < 300; i++)
				yield return null;

			new MidEnemy3(300, 0, 196);
			new MidEnemy3(300, 20, 64);

			for (i = 0; i < 11; i++)
			{
				new zako2(0, i * 20, zako2.Side.Right, 300 + Functions.rand(160), 120, 200);
			}

			for (i = 0; i < 300; i++)
				yield return null;

			new MidEnemy3(300, 30, 176);
			new MidEnemy3(300, 0, 304);
			for (i = 0; i < 12; i++)
			{
				new zako2(0, i * 20, (zako2.Side)(i % 2 == 0 ? 0 : 1), Functions.rand(160) + 300, 60, 120);
			}

			for (i = 0; i < 300; i++)
				yield return null;

			new MidEnemy3(300, 0, 120);
			new MidEnemy3(300, 30, 360);
			for (i = 0; i < 12; i++)
			{
				// Parity is reversed from the previous group: even i now casts to side 1.
				new zako2(0, i * 20, (zako2.Side)(i % 2 == 0 ? 1 : 0), Functions.rand(180) + 280, 200, 80);
			}

			for (i = 0; i < 165; i++)
				yield return null;

			// Five rounds, each waiting 45 steps before sending three zako1 around x 240.
			for (i = 0; i < 5; i++)
			{
				for (int j = 0; j < 45; j++)
					yield return null;

				new zako1(0, 0, 240, 520);
				new zako1(0, 15, 260, 520);
				new zako1(0, 15, 220, 520);
			}

			for (i = 0; i < 90; i++)
				yield return null;

			// The three MidEnemy4 are followed by the longest wait in the stage, 640 steps.
			new MidEnemy4(300, 0, 120);
			new MidEnemy4(300, 20, 240);
			new MidEnemy4(300, 40, 360);

			for (i = 0; i < 640; i++)
				yield return null;

			new ItemCarrier(300, 0, 240, 600);

			// 末端攻撃
			for (i = 0; i < 3; i++)
			{
				// Three rounds, 120 steps apart, each send two diagonal lines of five zako1, one
				// from the left edge and one from the right.
				new zako1(0, 0, 160, 520);
				new zako1(0, 15, 120, 520);
				new zako1(0, 30, 80, 520);
				new zako1(0, 45, 40, 520);
				new zako1(0, 60, 0, 520);

				new zako1(0, 0, 300, 520);
				new zako1(0, 15, 340, 520);
				new zako1(0, 30, 380, 520);
				new zako1(0, 45, 420, 520);
				new zako1(0, 60, 460, 520);

				for (int j = 0; j < 120; j++)
					yield return null;
			}

			// The stage music fades out, and 300 steps pass before the boss music starts.
			SoundManager.FadeOutBGM(4800);

			for (i = 0; i < 300; i++)
				yield return null;


			// ボスラッシュ
			SoundManager.PlayBGM("boss01", true);
			LightningBomb.BossMode = true;                              // アイテム：全方位の制御

			// Only the last slot of this two-slot array is filled, and the wait below polls that
			// slot; slot 0 stays null.
			var boss = new Enemy[2];                                    // ボス登場

			// ボスのインスタンスを作る
			boss[boss.Length - 1] = new Boss1();

			while (!boss[boss.Length - 1].deadFlag)                         // ボスが死ぬまで待つ
				yield return null;

			SoundManager.FadeOutBGM(4000);

			for (i = 0; i < 120; i++)
				yield return null;

			// リザルト表示
			GameObject result = new LevelResult(level);
			// The result screen is a GameObject; the scene waits until it sets deadFlag, then 90
			// more steps before moving on.
			while (!result.deadFlag)
				yield return null;

			for (i = 0; i < 90; i++)
				yield return null;

			// 次のStageへ
			MainObject.sceneManager.MoveTo(new Stage2());

			// After asking for Stage2 the coroutine keeps yielding, so it never ends on its own.
			while (true)
				yield return null;
		}  // override IEnumerator SceneList ()

		/// <summary>
		/// base.Destroy runs first in every case; for the title or name entry everything from this
		/// stage goes, including all game objects, the common resources and both music tracks.
		/// </summary>
		public override void Destroy(Scene NextScene)
		{
			base.Destroy(NextScene);

			// 必要なインスタンスをすべて破棄する
			if (NextScene is TitleScene || NextScene is NameRegisterScene)
			{
				DeleteAllGameObjects();  // すべてのオブジェクト破棄

				disposeCommonResource();       // CommonResource

				Sprite.deleteTexture("zako1");   // 敵データ破棄
				Sprite.deleteTexture("zako2");   // 敵データ破棄
				Sprite.deleteTexture("midEnemy2");
				Sprite.deleteTexture("midEnemy3");
				Sprite.deleteTexture("midEnemy4");
				Sprite.deleteTexture("boss1body");
				Sprite.deleteTexture("boss1parts");

				SoundManager.StopBGM();
				SoundManager.RemoveBGM("bgm01");
				SoundManager.RemoveBGM("boss01");
			}

			// Moving to Stage2 keeps the game objects, common resources and the zako1 and
			// midEnemy2 textures, deletes the other textures listed, and removes both tracks
			// without calling StopBGM.
			if (NextScene is Stage2)
			{
				Sprite.deleteTexture("zako2");   // 敵データ破棄
				Sprite.deleteTexture("midEnemy3");
				Sprite.deleteTexture("midEnemy4");
				Sprite.deleteTexture("boss1body");
				Sprite.deleteTexture("boss1parts");

				SoundManager.RemoveBGM("bgm01");
				SoundManager.RemoveBGM("boss01");
			}
		}

		/// <summary>
		/// Yields a single null and then ends.
		/// </summary>
		public IEnumerator Nop()
		{ yield return null; }

	}  // class Stage1
}
