/*
 * Scripts stage 2 as a coroutine in which each yield return null is one step, and a loop of N
 * yields is a wait of N steps. SceneList loads the stage's sprites and music and creates the ship,
 * background and HUD unless Stage1 came just before. It then spawns timed enemy and item waves.
 * Once all enemies are gone it runs the boss fight, shows the level result and moves to Stage3.
 * Destroy frees resources according to which scene comes next.
 */
using System.Collections;
using sample.MoveUtility;
using sample.NewBoss2;
using static sample.sample;

namespace sample.Scenes
{
	/// <summary>
	/// ステージ2のシーン
	/// </summary>
	class Stage2 : StageScene
	{
		public Stage2()
			: base()
		{
		}
		protected override IEnumerator SceneList()
		{
			// Yields once before loading, so all loading happens on the second step.
			yield return null;

			//リソースのロード
			loadCommonResource();

			Sprite.load("zako1");
			Sprite.load("zako3");
			Sprite.load("midEnemy2");
			Sprite.load("midEnemy5");
			Sprite.load("midEnemy5cover");
			Sprite.load("midEnemy6");
			Sprite.load("midEnemy7");
			Sprite.load("boss2body");
			Sprite.load("boss2turret");
			Sprite.load("boss2arm");

			SoundManager.LoadBGM("bgm02");
			SoundManager.LoadBGM("boss02");
			yield return null;

			Scene.level = 2;
			LightningBomb.BossMode = false;
			loadingMessage.Visible = false;

			// Coming from Stage1, the existing ship, background, HUD, bullet speeds and rank carry
			// over. Otherwise they are created here with stage-2 values.
			if (!(MainObject.sceneManager.lastScene is Stage1))
			{
				//自機の作成
				MyShip.Init();
				new MyShip(50, 0, 240, 0);

				//背景の作成
				backGround = new Cloud(-200.0f);

				//HUDの作成
				new HUD();

				Enemy.nBulletVel = 6.0f;
				Enemy.lBulletVel = 6.75f;

				//ランクの初期化
				GameVariables.RankManager.setRank(1.13f);
			}

			SoundManager.PlayBGM("bgm02");

			// The single counter c is reset to 0 by each wait loop that follows.
			int c = 0;

			//待機
			for (; c < 200; c++) yield return null;


			//出現＋攻撃
			new zako3(0, 240, 320);
			new zako3(5, 200, 440);
			new zako3(12, 300, 380);
			new zako3(18, 370, 400);
			new zako3(24, 160, 360);
			
			//待機
			for (c = 0; c < 90; c++) yield return null;

			//左右から出現するザコ

			for (c = 0; c < 5; c++)
			{
				// The pairs enter mirrored from both screen sides, each 10 later, 32 further out
				// and 16 higher than the last.
				new zako1(0, c * 10, 512 + c * 32, 480 + c * 16);
				new zako1(0, c * 10, -32 - c * 32, 480 + c * 16);
			}

			//待機
			for (c = 0; c < 120; c++) yield return null;

			//三つ叉の絡み弾を撃ってくるザコ

			new zako3(0, 280, 360);
			new zako3(8, 200, 320);
			new zako3(16, 320, 400);
			new zako3(16, 120, 350);
			new zako3(40, 240, 340);
			new zako3(40, 250, 440);

			//待機
			for (c = 0; c < 120; c++) yield return null;
			
			//pow
			new ItemCarrier(300, 0, 240, 600);

			//待機
			for (c = 0; c < 120 * 2; c++) yield return null;
			
			//出現＋攻撃
			Enemy e1 = new MidEnemy5(0, 560, 320);
			// e1 keeps the MidEnemy5 so later steps can check its deadFlag.
			for (c = 0; c < 4; c++)
			{
				new zako3(20 + c * 5, 260 - c * 64, 420 - c * 64);
			}

			//待機
			for (c = 0; c < 120 + 20; c++) yield return null;

			for (c = 0; c < 4; c++)
			{
				new zako3(c * 5, 260 - c * 64, 356 - c * 64);
			}
			// Two checks, 60 steps apart. Each check that finds this MidEnemy5 already dead spawns
			// three extra zako3, with x from Functions.rand(32, 448) and y at 240 plus
			// Functions.rand(0, 200).
			for (c = 0; c < 2; c++)
			{
				for (var c2 = 0; c2 < 60; c2++) yield return null;
				if (e1.deadFlag)
				{
					for (var c2 = 0; c2 < 3; c2++)
						new zako3(c2 * 5, Functions.rand(32, 16 * 28), 120 * 2 + Functions.rand(0, 200));
				}
			}

			//待機
			for (c = 0; c < 120 / 3 + 5; c++) yield return null;

			// The same block as above, mirrored so the MidEnemy5 enters from the left.
			e1 = new MidEnemy5(0, -100, 240);
			for (c = 0; c < 4; c++)
			{
				new zako3(20 + c * 5, 240 + c * 64, 420 - c * 64);
			}

			//待機
			for (c = 0; c < 120 + 20; c++) yield return null;

			for (c = 0; c < 4; c++)
			{
				new zako3(c * 5, 240 + c * 64, 356 - c * 64);
			}
			for (c = 0; c < 2; c++)
			{
				for (var c2 = 0; c2 < 60; c2++) yield return null;
				if (e1.deadFlag)
				{
					for (var c2 = 0; c2 < 3; c2++)
						new zako3(c2 * 5, Functions.rand(32, 16 * 28), 120 * 2 + Functions.rand(0, 200));
				}
			}

			//アイテム
			new ItemCarrier(300, 0, 200, 600);
			new ItemCarrier(300, 60, 400, 600);

			//待機
			for (c = 0; c < 420; c++) yield return null;

			//デブリ
			new MidEnemy2(300, 0, 60, 600, 120 * 2 + 30);
			for (int i = 0; i < 4; i++) new zako1(0, 90 + i * 10, 60, 600);

			//待機
			for (c = 0; c < 120*3/4; c++) yield return null;
			
			//デブリ
			new MidEnemy2(300, 0, 60, 600, 285);
			for (int i = 0; i < 4; i++) new zako1(0, 90 + i * 10, 60, 600);

			//待機
			for (c = 0; c < 120*3/4; c++) yield return null;

			//デブリ
			new MidEnemy2(300, 0, 60, 600, 120 * 3 - 60);
			for (int i = 0; i < 4; i++) new zako1(0, 90 + i * 10, 60, 600);

			//待機
			for (c = 0; c < 120 * 2 / 4; c++) yield return null;

			// Twelve zako3 whose first arguments step by 8, from 0 to 88.
			for (int i = 0; i < 12; i++) new zako3(i * 8, Functions.rand(220, 240 + 128), 200 + Functions.rand(0, 240));

			//待機
			for (c = 0; c < 120; c++) yield return null;

			// The count grows with MyShip.TotalLevel: 4 at level 0, 7 at level 3.
			for (int i = 0; i < 4 + MyShip.TotalLevel; i++) new zako1(0, i * 10, Functions.rand(0, 16 * 30), 120*4 + 40);

			//待機
			for (c = 0; c < 90; c++) yield return null;

			new MidEnemy5(0, 34 * 16, 240);
			new MidEnemy5(45, -6 * 16, 320);

			//待機
			for (c = 0; c < 90; c++) yield return null;
			for (int i = 0; i < 4 + MyShip.TotalLevel; i++) new zako1(0, i * 10, Functions.rand(0, 16 * 30), 120 * 4 + 40);

			//待機
			for (c = 0; c < 400; c++) yield return null;

			//横ぺろ
			new ItemCarrier(300, 0, 300, 600);

			//待機
			for (c = 0; c < 60*6; c++) yield return null;

			//ソーサリアン
			new MidEnemy6(0, 240, 580, 270);
			new MidEnemy6(30, 180, 580, 270);
			new MidEnemy6(60, 300, 580, 270);

			//待機
			for (c = 0; c < 120; c++) yield return null;

			new MidEnemy6(0, 160, 580, 270);
			new MidEnemy6(40, 240, 580, 270);
			new MidEnemy6(80, 320, 580, 270);

			//待機
			for (c = 0; c < 160; c++) yield return null;

			new zako3(0, 120, 240);
			new zako3(10, 280, 320);
			new zako3(20, 180, 280);
			new MidEnemy6(20, 220, 580, 270);

			//待機
			for (c = 0; c < 120; c++) yield return null;

			new zako3(0, 340, 260);
			new zako3(10, 200, 360);
			new zako3(20, 400, 320);
			new MidEnemy6(20, 300, 580, 270);

			//待機
			for (c = 0; c < 120; c++) yield return null;

			new zako3(0, 140, 280);
			new zako3(10, 330, 320);
			new zako3(20, 220, 240);
			new MidEnemy6(20, 155, 580, 270);

			//待機
			for (c = 0; c < 120; c++) yield return null;

			new zako3(0, 220, 360);
			new zako3(10, 400, 280);
			new zako3(20, 100, 300);
			new zako3(30, 330, 240);
			new zako3(40, 280, 320);
			new zako3(50, 160, 360);
			new zako3(60, 240, 280);
			new MidEnemy6(20, 120, 580, 270);
			new MidEnemy6(40, 240, 580, 270);
			new MidEnemy6(60, 360, 580, 270);

			//待機
			for (c = 0; c < 160; c++) yield return null;

			//美鈴
			new MidEnemy7(0, 240);

			// Integer division sets the pair count: TotalLevel 5 gives 2 + 5/4 = 3 pairs. Their
			// first arguments are i×200/7 = 0, 28, 57 and their y values are 440, 400, 360. Each
			// pair has one zako3 near the left and one near the right.
			for (int i = 0; i < 2 + MyShip.TotalLevel / 4; i++)
			{
				new zako3(i * 200 / (2 + MyShip.TotalLevel), 50 + Functions.rand(100), 440 - i % 5 * 40);
				new zako3(i * 200 / (2 + MyShip.TotalLevel) + 10, 430 - Functions.rand(100), 440 - i % 5 * 40);
			}

			//待機
			for (c = 0; c < 240; c++) yield return null;

			for (int i = 0; i < 2 + MyShip.TotalLevel / 4; i++)
			{
				new zako3(i * 200 / (2 + MyShip.TotalLevel), 50 + Functions.rand(100), 440 - i % 5 * 40);
				new zako3(i * 200 / (2 + MyShip.TotalLevel) + 10, 430 - Functions.rand(100), 440 - i % 5 * 40);
			}

			//待機
			for (c = 0; c < 400; c++) yield return null;
			
			//アイテム
			new ItemCarrier(300, 0, 120 * 2, 600);

			//待機
			for (c = 0; c < 360; c++) yield return null;

			//デブリ
			new MidEnemy2(300, 0, -96, 416, 0);
			// The four MidEnemy2 alternate sides, and the last argument, 0 or 180, matches the
			// side each one enters from.
			new MidEnemy2(300, 50, 576, 352, 180);
			new MidEnemy2(300, 100, -96, 288, 0);
			new MidEnemy2(300, 150, 576, 224, 180);
			// The first arguments spread across 50..400. With TotalLevel 0 they are 50, 85, and so
			// on up to 365.
			for (int i = 0; i < 10 + MyShip.TotalLevel; i++) new zako3(i * 350 / (10 + MyShip.TotalLevel) + 50, Functions.rand(90, 410), Functions.rand(200, 480-40));

			//待機
			for (c = 0; c < 120 * 5 / 2; c++) yield return null;

			//アイテム
			new ItemCarrier(300, 0, 180, 600);

			//待機
			for (c = 0; c < 60; c++) yield return null;

			//扇形
			for (int i = 0; i < 10; i++)
			{
				// Two interleaved columns, at x 208 and 272, offset from each other by 15.
				new zako1(0, i * 30, 208, 520);
				new zako1(0, i * 30 + 15, 208 + 64, 520);
			}

			//待機
			for (c = 0; c < 60; c++) yield return null;

			// Four waves of a V of ten zako1. Each row steps 50 further out and 25 higher,
			// mirrored about x 240.
			for (int i = 0; i < 4; i++)
			{
				for (int j = 0; j < 5; j++)
				{
					new zako1(0, i * 60, 180 - j * 50, 520 + j * 25);
					new zako1(0, i * 60, 300 + j * 50, 520 + j * 25);
				}
			}

			//待機
			for (c = 0; c < 120 * 2; c++) yield return null;

			e1 = new MidEnemy5(0, 544, 320);
			Enemy e2 = new MidEnemy5(120 / 5, -80, 250);
			Enemy e3 = new MidEnemy5(120 * 2 / 5, 576, 180);
			// Always runs the full 600 steps. Once all three MidEnemy5 are dead, a zako1 spawns
			// whenever c is a multiple of 18.
			for (c = 0; c < 600; c++)
			{
				if (e1.deadFlag && e2.deadFlag && e3.deadFlag && c % 18 == 0)
					new zako1(0, 0, Functions.rand(0, 16 * 30), 520);
				yield return null;
			}

			//待機
			e1 = new MidEnemy5(0, -64, 320);
			e2 = new MidEnemy5(120 / 5, 35 * 16, 250);
			e3 = new MidEnemy5(120 * 2 / 5, -6 * 16, 180);
			for (c = 0; c < 600; c++)
			{
				if (e1.deadFlag && e2.deadFlag && e3.deadFlag && c % 18 == 0)
					new zako3(0, Functions.rand(90, 410), Functions.rand(200, 480-40));
				yield return null;
			}

			//アイテム
			new ItemCarrier(300, 0, 135, 600);

			//ソーサリアン
			//待機
			for (c = 0; c < 270; c++) yield return null;
			new MidEnemy6(0, 240, 580, 270);
			new MidEnemy6(20, 190, 580, 270);

			//待機
			for (c = 0; c < 60; c++) yield return null;
			new zako3(0, 340, 240);
			new zako3(10, 400, 280);
			new zako3(20, 370, 340);
			new zako3(30, 290, 320);
			new MidEnemy6(30, 320, 580, 270);
			new MidEnemy6(50, 370, 580, 270);

			//待機
			for (c = 0; c < 120; c++) yield return null;

			new zako3(0, 80, 320);
			new zako3(10, 150, 260);
			new zako3(20, 120, 380);
			new zako3(30, 210, 340);
			new zako3(40, 160, 400);
			new MidEnemy6(30, 120, 580, 270);
			new MidEnemy6(50, 70, 580, 270);

			//待機
			for (c = 0; c < 120; c++) yield return null;
			new zako3(0, 100, 240);
			new zako3(10, 380, 220);
			new zako3(20, 120, 300);
			new zako3(20, 350, 310);
			new zako3(30, 80, 340);
			new zako3(30, 400, 360);
			new zako3(40, 160, 380);
			new zako3(40, 330, 370);
			new MidEnemy6(20, 240, 580, 270);
			new MidEnemy6(40, 180, 580, 270);
			new MidEnemy6(40, 300, 580, 270);
			//待機
			for (c = 0; c < 90; c++) yield return null;

			new MidEnemy5(0, 544, 360);
			new MidEnemy5(30, -96, 336);
			new MidEnemy5(60, 576, 230);
			new MidEnemy5(90, -64, 208);
			// Waits 560 steps after the last four MidEnemy5.
			for (c = 0; c < 560; c++) yield return null;

			//アイテム
			new ItemCarrier(300, 0, 200, 600);

			
			//ここまで
			SoundManager.FadeOutBGM(4000);

			//敵がいなくなるのを待つ
			while (Enemy.enemies.Count > 0) yield return null;

			//待機
			for (c = 0; c < 150; c++) yield return null;

			//ボス戦
			SoundManager.PlayBGM("boss02", true);
			// BossMode is set before the boss exists and is reset to false at the start of the
			// scene.
			LightningBomb.BossMode = true;
			// boss is kept so the next loop can wait for its deadFlag.
			Enemy boss = new NewBoss2.Boss2();
			while (!boss.deadFlag) yield return null;

			SoundManager.FadeOutBGM(4800);

			//待機
			for (c = 0; c < 120; c++) yield return null;

			//リザルト
			GameObject obj = new LevelResult(level);
			while (!obj.deadFlag) yield return null;

			//待機
			for (c = 0; c < 90; c++) yield return null;

			// After requesting Stage3 the coroutine never ends and keeps yielding until the scene
			// is replaced.
			MainObject.sceneManager.MoveTo(new Scenes.Stage3());
			while (true) yield return null;
		}
		/// <summary>
		/// Going to the title or name registration clears all objects, the common resources, every
		/// stage texture and the music. Going to Stage3 keeps the zako1 and zako3 textures and the
		/// common resources. Any other next scene frees nothing beyond base.Destroy.
		/// </summary>
		public override void Destroy(Scene NextScene)
		{
			base.Destroy(NextScene);
			if (NextScene is TitleScene || NextScene is NameRegisterScene)
			{
				DeleteAllGameObjects();
				disposeCommonResource();

				Sprite.deleteTexture("zako1");
				Sprite.deleteTexture("zako3");
				Sprite.deleteTexture("midEnemy2");
				Sprite.deleteTexture("midEnemy5");
				Sprite.deleteTexture("midEnemy5cover");
				Sprite.deleteTexture("midEnemy6");
				Sprite.deleteTexture("midEnemy7");
				Sprite.deleteTexture("boss2body");
				Sprite.deleteTexture("boss2turret");
				Sprite.deleteTexture("boss2arm");
				SoundManager.StopBGM();
				SoundManager.RemoveBGM("bgm02");
				SoundManager.RemoveBGM("boss02");
				SoundManager.StopBGM();
			}
			else if (NextScene is Stage3)
			{
				Sprite.deleteTexture("midEnemy2");
				Sprite.deleteTexture("midEnemy5");
				Sprite.deleteTexture("midEnemy5cover");
				Sprite.deleteTexture("midEnemy6");
				Sprite.deleteTexture("midEnemy7");
				Sprite.deleteTexture("boss2body");
				Sprite.deleteTexture("boss2turret");
				Sprite.deleteTexture("boss2arm");
				SoundManager.RemoveBGM("bgm02");
				SoundManager.RemoveBGM("boss02");
			}
		}

		/// <summary>
		/// A coroutine that yields null once and ends.
		/// </summary>
		public IEnumerator Nop()
		{
			yield return null;
		}
	}
}
