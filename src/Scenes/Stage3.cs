/*
 * Stage3 runs one stage as a coroutine. SceneList loads the stage's sprites and music, then spawns
 * the player ship, background and HUD only if the stage was not entered from Stage2. It then
 * creates enemy waves, with a run of single-step yields between them to pace the stage. After the
 * boss and the level result both set their deadFlag, it asks the scene manager to move to Stage4
 * and keeps yielding. Destroy frees textures and music according to the scene that follows, so its
 * lists must match the loads in SceneList.
 */
using System.Collections.Generic;
using System.Collections;

namespace sample.Scenes
{
    /// <summary>
    /// All state used here is inherited from StageScene (level, backGround, loadingMessage) or
    /// static elsewhere; the stage script keeps only locals inside SceneList.
    /// </summary>
    class Stage3 : StageScene
    {

	/// <summary>
	/// Nothing is loaded or spawned at construction; all setup waits until the SceneList coroutine
	/// is first resumed.
	/// </summary>
	public Stage3()
	{
	}

	/// <summary>
	/// Builds a three-enemy V around centerx, passing 0 for the first argument of the middle enemy
	/// and 60 for the two wings at ±80. For example, centerx 180 gives second arguments 180, 260
	/// and 100.
	/// </summary>
	void GenerateMidEnemy3V3Formation(int centerx)
	{
	    new MidEnemy3 (0, centerx);
	    new MidEnemy3 (60, centerx + 80);
	    new MidEnemy3 (60, centerx - 80);
	}

	/// <summary>
	/// Extends the V with two more MidEnemy3 at ±160 and a first argument of 120. For example,
	/// centerx 220 gives second arguments 220, 300, 140, 380 and 60.
	/// </summary>
	void GenerateMidEnemy3V5Formation(int centerx)
	{
	    GenerateMidEnemy3V3Formation (centerx);
	    new MidEnemy3 (120, centerx + 160);
	    new MidEnemy3 (120, centerx - 160);
	}
	
	/// <summary>
	/// Each `yield return null` hands control back once, so a loop of N such yields is a wait of N
	/// resumptions. Every wave below is paced this way, and reordering a wait moves every later
	/// wave with it.
	/// </summary>
	protected override IEnumerator SceneList()
	{
	    // 以降は敵配置を羅列する
	    yield return null;

	    // 初期設定は前シーンから引き継がされず，新規に実行される
	    loadCommonResource ();
	    // These sprite names are released again in Destroy; a sprite added here needs a matching
	    // deleteTexture there or its texture stays loaded.
	    Sprite.load ("zako1");
	    Sprite.load ("zako2");
	    Sprite.load ("zako3");
	    Sprite.load ("zako4");
	    Sprite.load ("midEnemy1");
	    Sprite.load ("midEnemy3");
	    Sprite.load ("midEnemy8");
	    Sprite.load ("midEnemy10");
	    Sprite.load ("midEnemy11");
	    Sprite.load ("boss3A");
	    Sprite.load ("boss3B");

	    // Both the stage track and the boss track are loaded up front, so the later
	    // PlayBGM("boss03") needs no load of its own.
	    SoundManager.LoadBGM ("bgm03");
	    SoundManager.LoadBGM ("boss03");
	    // The second yield puts the rest of setup on a later resumption than the loads.
	    yield return null;

	    // level is passed to LevelResult at the end of the stage.
	    level = 3;
	    // BossMode stays false for the whole stage body and is switched to true only when Boss3 is
	    // created.
	    LightningBomb.BossMode = false;
	    loadingMessage.Visible = false;
	    
	    // If the previous scene was Stage2, this block is skipped, and the existing ship,
	    // background, HUD, bullet speeds and rank stay as they are. Any other previous scene,
	    // including a null lastScene, creates them fresh.
	    if (! ((sample.MainObject.sceneManager.lastScene) is Stage2)) {
		MyShip.Init ();
		new MyShip (50, 0, 240.0f, 0);

		backGround = new Cloud (-200);
		new HUD ();

		// These bullet speeds are static, so they hold across scenes; they are set only on the
		// fresh-start path.
		Enemy.nBulletVel = 6.0f;
		Enemy.lBulletVel = 6.75f;

		GameVariables.RankManager.setRank(1.34f);
	    }

	    // 変数定義
	    int s = 0;

	    // BGM変更
	    SoundManager.PlayBGM ("bgm03");

	    // This is the first wait: 300 resumptions after the stage music starts, before the first
	    // wave.
	    for (int i = 0; i < 300; i++) {
		yield return null;
	    }

	    // The seven zako4 have fixed second arguments and a random third argument in 240–360 each.
	    new zako4 (0, 100, Functions.rand (240, 360));
	    new zako4 (10, 180, Functions.rand (240, 360));
	    new zako4 (20, 400, Functions.rand (240, 360));
	    new zako4 (30, 280, Functions.rand (240, 360));
	    new zako4 (40, 360, Functions.rand (240, 360));
	    new zako4 (45, 320, Functions.rand (240, 360));
	    new zako4 (50, 140, Functions.rand (240, 360));
	    
	    for (int i = 0; i < 105; i++) {
		yield return null;
	    }

	    new MidEnemy1 (0, 233);
	    new zako3 (10, 90, Functions.rand (120, 300));
	    new zako3 (30, 390, Functions.rand (120, 300));
	    new zako3 (45, 150, Functions.rand (120, 300));
	    new zako3 (70, 200, Functions.rand (120, 300));
	    new zako3 (100, 360, Functions.rand (120, 300));
	    new zako3 (110, 220, Functions.rand (120, 300));
	    new zako3 (112, 110, Functions.rand (120, 300));
	    new MidEnemy1 (120, 350);


	    for (int i = 0; i < 220; i++) {
		yield return null;
	    }
	    GenerateMidEnemy3V3Formation (180);
	    for (int i = 0; i < 5; i++) {
		// i * 25 gives 0, 25, 50, 75 and 100 as the second argument of the five zako1.
		new zako1 (0, 0 + i * 25, Functions.rand (0, 480), Functions.rand (520, 560));
	    }
	    

	    for (int i = 0; i < 200; i++) {
		yield return null;
	    }
	    
	    new zako4 (0, 200, 300);
	    new zako4 (15, 300, 360);
	    new zako4 (30, 30, 320);
	    new zako4 (45, 440, 280);
	    new zako4 (60, 240, 240);
	    
	    for (int i = 0; i < 155; i++) {
		yield return null;
	    }

	    GenerateMidEnemy3V3Formation (280);
	    for (int i = 0; i < 7; i++) {
		new zako1 (0, 0 + i * 25, Functions.rand (0, 480), Functions.rand (520, 560));
	    }
	    
	    for (int i = 0; i < 180; i++) {
		yield return null;
	    }

	    new ItemCarrier (0, 180);

	    for (int i = 0; i < 240; i++) {
		yield return null;
	    }
	    
	    // 乱数によりフォーメーションが2種類存在する
	    new MidEnemy8 (0, 312, 560, BoolRand ());
	    
	    // s offsets the zako3 first arguments, giving 60, 85, 110, 135, 160, 185 and 210.
	    s = 60;
	    new zako3 (s + 0, 220, Functions.rand (120, 400));
	    new zako3 (s + 25, 180, Functions.rand (120, 400));
	    new zako3 (s + 50, 420, Functions.rand (120, 400));
	    new zako3 (s + 75, 80, Functions.rand (120, 400));
	    new zako3 (s + 100, 270, Functions.rand (120, 400));
	    new zako3 (s + 125, 370, Functions.rand (120, 400));
	    new zako3 (s + 150, 240, Functions.rand (120, 400));
	    
	    for (int i = 0; i < 300; i++) {
		yield return null;
	    }
	    
	    new MidEnemy1 (0, 220);
	    new MidEnemy1 (120, 340);
	    new MidEnemy1 (240, 100);

	    for (int i = 0; i < 7; i++) {
		// BoolRand picks 0 or 1 for each enemy, and the value is cast to zako2.Side, so each of
		// the seven enemies gets one of the two Side members with those underlying values.
		new zako2 (0, i * 37, (zako2.Side)(BoolRand () ? 0 : 1), Functions.rand (180, 400), 120, 60);
	    }
	    

	    for (int i = 0; i < 360; i++) {
		yield return null;
	    }
	    
	    for (int i = 0; i < 6; i++) {
		new zako1 (0, 0 + i * 30, Functions.rand (0, 480), 520);
	    }

	    for (int i = 0; i < 8; i++) {
		// i * 23 spreads the eight first arguments from 0 to 161, with both other arguments
		// random.
		new zako4 (0 + i * 23, Functions.rand (0, 480), Functions.rand (240, 400));
	    }
	    
	    
	    for (int i = 0; i < 200; i++) {
		yield return null;
	    }
	    
	    new MidEnemy1 (0, 280);
	    new MidEnemy1 (100, 400);
	    new MidEnemy1 (200, 160);

	    for (int i = 0; i < 7; i++) {
		new zako2 (0, i * 37, (zako2.Side)(BoolRand () ? 0 : 1), Functions.rand (180, 400), 120, 60);
	    }
	    

	    for (int i = 0; i < 360; i++) {
		yield return null;
	    }
	    
	    for (int i = 0; i < 8; i++) {
		new zako1 (0, 0 + i * 30, Functions.rand (0, 480), 520);
	    }

	    for (int i = 0; i < 12; i++) {
		new zako4 (0 + i * 23, Functions.rand (0, 480), Functions.rand (240, 400));
	    }

	    #region STAGE3-DIFF2
	    // #region has no effect on compilation, so every block marked STAGE3-DIFF2 runs on every
	    // play, like the code around it.
	    for (int i = 0; i < 30; i++) {
		yield return null;
	    }

	    new ItemCarrier (0, 200);
	    #endregion ~STAGE3-DIFF2
	    
	    for (int i = 0; i < 240; i++) {
		yield return null;
	    }
	    
	    new MidEnemy10 (0, 280, 380);
	    // s = 220 gives the zako3 first arguments 220 to 340 in steps of 20. The last two draw
	    // their third argument from narrower ranges than the rest.
	    s = 220;
	    new zako3 (s + 0,   220, Functions.rand (120, 400));
	    new zako3 (s + 20,  150, Functions.rand (120, 400));
	    new zako3 (s + 40,  340, Functions.rand (120, 300));
	    new zako3 (s + 60,  190, Functions.rand (120, 400));
	    new zako3 (s + 80,  400, Functions.rand (120, 400));
	    new zako3 (s + 100, 260, Functions.rand (340, 400));
	    new zako3 (s + 120, 90,  Functions.rand (80, 140));
	    
	    for (int i = 0; i < 440; i++) {
		yield return null;
	    }
	    GenerateMidEnemy3V3Formation (140);

	    for (int i = 0; i < 120; i++) {
		yield return null;
	    }

	    new MidEnemy10 (0, 300, 340);
	    s = 150;
	    // The zako4 and zako3 loops share s = 150, so each pair gets the same first argument: 150,
	    // 170, 190 and 210.
	    for (int i = 0; i < 4; i++) {
		new zako4 (s + i * 20, Functions.rand (80, 400), Functions.rand (120, 400));
	    }

	    for (int i = 0; i < 4; i++) {
		new zako3 (s + i * 20, Functions.rand (80, 400), Functions.rand (120, 400));
	    }
	    
	    for (int i = 0; i < 3; i++) {
		new zako4 (280 + i * 20, Functions.rand (120, 360), Functions.rand (120, 280));
	    }
	    
	    // Here the last argument is fixed to true rather than drawn from BoolRand as in the other
	    // MidEnemy8 spawns.
	    new MidEnemy8 (185, 120, 560, true);
	    
	    for (int i = 0; i < 350; i++) {
		yield return null;
	    }
	    
	    new MidEnemy8 (0, 320, 560, true);
	    
	    for (int i = 0; i < 240; i++) {
		yield return null;
	    }
	    
	    #region STAGE3-DIFF2
	    new ItemCarrier (0, 300);
	    #endregion ~STAGE3-DIFF2
	    
	    for (int i = 0; i < 300; i++) {
		yield return null;
	    }
	    
	    new MidEnemy11 (0, 240, 608);
	    
	    for (int i = 0; i < 600; i++) {
		yield return null;
	    }
	    
	    for (int i = 0; i < 4; i++) {
		// The two calls interleave: the first arguments run 0, 40, 80 and so on up to 280,
		// alternating between the 60–120 band and the 360–420 band for the second argument.
		new zako3 (0 + i * 80, Functions.rand (60, 120), Functions.rand (200, 400));
		new zako3 (0 + i * 80 + 40, Functions.rand (360, 420), Functions.rand (200, 400));
	    }

	    for (int i = 0; i < 330; i++) {
		yield return null;
	    }

	    for (int i = 0; i < 12; i++) {
		new zako3 (0 + i * 20, Functions.rand (80, 400), Functions.rand (200, 400));
	    }

	    for (int i = 0; i < 420; i++) {
		yield return null;
	    }

	    for (int i = 0; i < 9; i++) {
		new zako3 (0 + i * 30, Functions.rand (80, 400), Functions.rand (200, 400));
	    }

	    for (int i = 0; i < 11; i++) {
		new zako1 (0, 15 + i * 30, Functions.rand (0, 480), 520);
	    }
	    
	    for (int i = 0; i < 400; i++) {
		yield return null;
	    }
	    
	    // s is reset because the earlier value of 150 would otherwise shift these first arguments.
	    s = 0;
	    new zako4 (s, 100, 320);
	    new zako4 (s + 15, 180, 240);
	    new zako4 (s + 25, 120, 400);
	    new zako4 (s + 40, 160, 280);
	    new zako4 (s + 65, 120, 360);
	    

	    #region STAGE3-DIFF2
	    for (int i = 0; i < 90; i++) {
		yield return null;
	    }
	    s = 0;
	    new zako4 (s, 370, 300);
	    // Two zako4 share the same first argument and differ only in their second argument;
	    // duplicates are allowed here.
	    new zako4 (s, 430, 300);
	    new zako4 (s + 15, 340, 300);
	    new zako4 (s + 15, 400, 300);
	    new zako4 (s + 15, 460, 300);
	    #endregion ~STAGE3-DIFF2

	    for (int i = 0; i < 90; i++) {
		yield return null;
	    }

	    GenerateMidEnemy3V3Formation (220);

	    s = 90;
	    new zako3 (s + 0, 100, Functions.rand (120, 200));
	    new zako3 (s + 20, 60, Functions.rand (120, 200));
	    new zako3 (s + 30, 400, Functions.rand (120, 200));
	    new zako3 (s + 50, 360, Functions.rand (120, 200));

	    for (int i = 0; i < 150; i++) {
		yield return null;
	    }
	    
	    new zako3 (0, 120, Functions.rand (300, 400));
	    new zako3 (20, 330, Functions.rand (300, 400));
	    
	    new zako3 (30, 90, Functions.rand (120, 200));
	    new zako3 (50, 300, Functions.rand (120, 200));
	    new zako3 (70, 360, Functions.rand (180, 240));
	    
	    for (int i = 0; i < 100; i++) {
		yield return null;
	    }
	    
	    for (int i = 0; i < 6; i++) {
		// The second argument climbs by 20 per enemy plus a random term from rand(10). For
		// example, i = 5 gives 340 plus that term.
		new zako1 (0, 0 + i * 13, 240 + i * 20 + Functions.rand (10), 520);
	    }

	    for (int i = 0; i < 90; i++) {
		yield return null;
	    }

	    for (int i = 0; i < 4; i++) {
		// The four MidEnemy1 get (0, 360), (75, 280), (150, 200) and (225, 120).
		new MidEnemy1 (0 + i * 75, 360 - i * 80);
	    }
	    
	    // s = 70 also serves the three later zako4 loops, which do not reassign it.
	    s = 70;
	    for (int i = 0; i < 5; i++) {
		// rand(280, 440) + 100 puts this group's second argument in 380–540. The following groups
		// subtract 80, 160 and 240 more, so the band steps down with each group.
		new zako4 (s + i * 10, Functions.rand (280, 440) + 100, Functions.rand (300, 400));
	    }
	    
	    for (int i = 0; i < 75; i++) {
		yield return null;
	    }
	    
	    for (int i = 0; i < 4; i++) {
		// This group's band is 300–460.
		new zako4 (s + i * 10, Functions.rand (280, 440) - 80 + 100, Functions.rand (300, 400));
	    }
	    
	    for (int i = 0; i < 65; i++) {
		yield return null;
	    }
	    
	    for (int i = 0; i < 5; i++) {
		// This group's band is 220–380.
		new zako4 (s + i * 10, Functions.rand (280, 440) - 160 + 100, Functions.rand (300, 400));
	    }
	    
	    for (int i = 0; i < 95; i++) {
		yield return null;
	    }
	    
	    for (int i = 0; i < 6; i++) {
		// This group's band is 140–300.
		new zako4 (s + i * 10, Functions.rand (280, 440) - 240 + 100, Functions.rand (300, 400));
	    }

	    #region STAGE3-DIFF2
	    new ItemCarrier (0, 320);
	    #endregion ~STAGE3-DIFF2

	    for (int i = 0; i < 280; i++) {
		yield return null;
	    }
	    
	    new MidEnemy1 (0, 120);
	    new MidEnemy3 (35, 380);
	    new MidEnemy1 (165, 240);
	    new MidEnemy3 (200, 100);
	    new MidEnemy8 (290, 260, 560, BoolRand ());
	    new MidEnemy1 (380, 330);
	    new MidEnemy1 (520, 150);
	    new MidEnemy3 (580, 310);
	    
	    s = 60;
	    // rand(-60, 60) can return a negative value, and two of the four zako1 share s + 20.
	    new zako1 (0, s, Functions.rand (-60, 60), 520);
	    new zako1 (0, s + 20, Functions.rand (-60, 60), 520);
	    new zako1 (0, s + 20, Functions.rand (-60, 60), 520);
	    new zako1 (0, s + 40, Functions.rand (-60, 60), 520);

	    for (int i = 0; i < 165; i++) {
		yield return null;
	    }
	    
	    s = 60;
	    new zako1 (0, s, Functions.rand (360, 480), 520);
	    new zako1 (0, s + 20, Functions.rand (360, 480), 520);
	    new zako1 (0, s + 20, Functions.rand (360, 480), 520);
	    new zako1 (0, s + 40, Functions.rand (360, 480), 520);

	    for (int i = 0; i < 215; i++) {
		yield return null;
	    }
	    
	    s = 60;
	    new zako1 (0, s, Functions.rand (420, 540), 520);
	    new zako1 (0, s + 20, Functions.rand (420, 540), 520);
	    new zako1 (0, s + 20, Functions.rand (420, 540), 520);
	    new zako1 (0, s + 40, Functions.rand (420, 540), 520);

	    for (int i = 0; i < 140; i++) {
		yield return null;
	    }
	    
	    s = 60;
	    new zako1 (0, s, Functions.rand (420, 540), 520);
	    new zako1 (0, s + 20, Functions.rand (420, 540), 520);
	    new zako1 (0, s + 20, Functions.rand (420, 540), 520);
	    new zako1 (0, s + 40, Functions.rand (420, 540), 520);

	    for (int i = 0; i < 60; i++) {
		yield return null;
	    }
	    
	    s = 45;
	    new zako4 (s, Functions.rand (0, 120), Functions.rand (380, 440));
	    new zako4 (s + 15, Functions.rand (0, 120), Functions.rand (380, 440));
	    new zako4 (s + 15, Functions.rand (0, 120), Functions.rand (380, 440));
	    new zako4 (s + 30, Functions.rand (0, 120), Functions.rand (380, 440));
	    new zako4 (s + 30, Functions.rand (0, 120), Functions.rand (380, 440));

	    for (int i = 0; i < 90; i++) {
		yield return null;
	    }

	    new ItemCarrier (0, 240);
	    
	    for (int i = 0; i < 120; i++) {
		yield return null;
	    }
	    
	    for (int i = 0; i < 8; i++) {
		new zako4 (0 + i * 15, Functions.rand (0, 480), Functions.rand (320, 400));
	    }
	    
	    for (int i = 0; i < 120; i++) {
		yield return null;
	    }

	    GenerateMidEnemy3V3Formation (180);
	    s = 90;
	    // Unlike the earlier loops, these zako2 have a fixed Side.Right rather than a random side.
	    new zako2 (0, s, zako2.Side.Right, Functions.rand (240, 280), 120, 40);
	    new zako2 (0, s + 15, zako2.Side.Right, Functions.rand (360, 400), 80, 40);
	    new zako2 (0, s + 30, zako2.Side.Right, Functions.rand (420, 460), 100, 40);
	    new zako2 (0, s + 45, zako2.Side.Right, Functions.rand (300, 340), 120, 40);
	    
	    for (int i = 0; i < 140; i++) {
		yield return null;
	    }

	    new MidEnemy10 (0, 150, 360);
	    
	    for (int i = 0; i < 410; i++) {
		yield return null;
	    }
	    
	    GenerateMidEnemy3V3Formation (320);
	    s = 90;
	    // This group mirrors the one above with Side.Left, the same s and similar ranges.
	    new zako2 (0, s, zako2.Side.Left, Functions.rand (300, 340), 80, 40);
	    new zako2 (0, s + 15, zako2.Side.Left, Functions.rand (420, 460), 100, 40);
	    new zako2 (0, s + 30, zako2.Side.Left, Functions.rand (360, 400), 120, 40);
	    new zako2 (0, s + 45, zako2.Side.Left, Functions.rand (240, 280), 100, 40);
	    
	    for (int i = 0; i < 210; i++) {
		yield return null;
	    }
	    
	    GenerateMidEnemy3V3Formation (240);
	    s = 50;
	    new zako2 (0, s, zako2.Side.Right, Functions.rand (420, 460), 80, 40);
	    new zako2 (0, s + 15, zako2.Side.Right, Functions.rand (240, 280), 60, 40);
	    new zako2 (0, s + 30, zako2.Side.Right, Functions.rand (360, 400), 80, 40);
	    
	    s = 100;
	    new zako2 (0, s, zako2.Side.Left, Functions.rand (300, 340), 80, 40);
	    new zako2 (0, s + 15, zako2.Side.Left, Functions.rand (420, 460), 80, 40);
	    new zako2 (0, s + 30, zako2.Side.Left, Functions.rand (240, 280), 60, 40);
	    
	    for (int i = 0; i < 350; i++) {
		yield return null;
	    }
	    
	    new MidEnemy10 (40, 230, 360);
	    new MidEnemy1 (0, 120);
	    new MidEnemy1 (70, 380);
	    new MidEnemy1 (140, 250);
	    new MidEnemy1 (215, 180);
	    new MidEnemy1 (310, 350);
	    
	    s = 10;
	    new zako1 (0, s, Functions.rand (380, 480), 520);
	    new zako1 (0, s + 30, Functions.rand (380, 480), 520);
	    
	    for (int i = 0; i < 70; i++) {
		yield return null;
	    }
	    
	    s = 15;
	    new zako1 (0, s, Functions.rand (0, 100), 520);
	    new zako1 (0, s + 15, Functions.rand (0, 100), 520);
	    new zako1 (0, s + 30, Functions.rand (0, 100), 520);
	    
	    for (int i = 0; i < 70; i++) {
		yield return null;
	    }

	    s = 15;
	    new zako1 (0, s, Functions.rand (400, 500), 520);
	    new zako1 (0, s + 15, Functions.rand (400, 500), 520);
	    new zako1 (0, s + 30, Functions.rand (400, 500), 520);
	    
	    for (int i = 0; i < 75; i++) {
		yield return null;
	    }
	    
	    s = 15;
	    new zako1 (0, s, Functions.rand (0, 100), 520);
	    new zako1 (0, s + 15, Functions.rand (0, 100), 520);
	    new zako1 (0, s + 30, Functions.rand (0, 100), 520);
	    
	    for (int i = 0; i < 95; i++) {
		yield return null;
	    }

	    s = 45;
	    new zako1 (0, s, Functions.rand (0, 100), 520);
	    new zako1 (0, s + 15, Functions.rand (0, 100), 520);
	    new zako1 (0, s + 30, Functions.rand (0, 100), 520);
	    
	    for (int i = 0; i < 270; i++) {
		yield return null;
	    }
	    
	    GenerateMidEnemy3V5Formation (220);
	    
	    for (int i = 0; i < 300; i++) {
		yield return null;
	    }

	    new ItemCarrier (0, 240);
	    
	    #region STAGE3-BOSS
	    // The stage music starts fading with the argument 4000, and the 300-resumption wait below
	    // passes before the boss track starts.
	    SoundManager.FadeOutBGM (4000);
	    #endregion ~STAGE3-BOSS

	    for (int i = 0; i < 300; i++) {
		yield return null;
	    }
	    
	    #region STAGE3-BOSS
	    SoundManager.PlayBGM ("boss03", true);
	    // BossMode is switched on together with the boss music and Boss3.
	    LightningBomb.BossMode = true;
	    Boss3 b = new Boss3 ();

	    // The script moves on only when Boss3 sets deadFlag; until then it yields forever and no
	    // later step runs.
	    while (! b.deadFlag) {
		yield return null;
	    }

	    SoundManager.FadeOutBGM (4000);
	    #endregion ~STAGE3-BOSS

	    for (int i = 0; i < 120; i++) {
		yield return null;
	    }

	    // The same deadFlag wait gates the move to Stage4 on the result display finishing.
	    LevelResult lr = new LevelResult (level);
	    while (! lr.deadFlag) {
		yield return null;
	    }
	    
	    for (int i = 0; i < 90; i++) {
		yield return null;
	    }

	    // After the move request, the endless loop keeps the enumerator from completing, so the
	    // coroutine only yields from here on.
	    sample.MainObject.sceneManager.MoveTo (new Stage4 ());
	    while (true) {
		yield return null;
	    }
	}

	public override void Destroy(Scene NextScene)
	{
	    // The base teardown runs before the stage-specific releases.
	    base.Destroy (NextScene);

	    // Going to the title or name registration ends the run, so all game objects, the common
	    // resources, every stage texture and both music tracks are freed.
	    if (NextScene is TitleScene || NextScene is NameRegisterScene) {
		DeleteAllGameObjects ();
		disposeCommonResource ();

		Sprite.deleteTexture ("zako1");
		Sprite.deleteTexture ("zako2");
		Sprite.deleteTexture ("zako3");
		Sprite.deleteTexture ("zako4");
		Sprite.deleteTexture ("midEnemy1");
		Sprite.deleteTexture ("midEnemy3");
		Sprite.deleteTexture ("midEnemy8");
		Sprite.deleteTexture ("midEnemy10");
		Sprite.deleteTexture ("midEnemy11");
		Sprite.deleteTexture ("boss3A");
		Sprite.deleteTexture ("boss3B");
		
		SoundManager.StopBGM ();
		SoundManager.RemoveBGM ("bgm03");
		SoundManager.RemoveBGM ("boss03");
	    } else if (NextScene is Stage4) {
		// Going to Stage4 frees the music and every texture except zako2 and zako4, and leaves the
		// game objects and common resources in place. Any other next scene frees nothing here.
		Sprite.deleteTexture ("zako1");
		Sprite.deleteTexture ("zako3");
		Sprite.deleteTexture ("midEnemy1");
		Sprite.deleteTexture ("midEnemy3");
		Sprite.deleteTexture ("midEnemy8");
		Sprite.deleteTexture ("midEnemy10");
		Sprite.deleteTexture ("midEnemy11");
		Sprite.deleteTexture ("boss3A");
		Sprite.deleteTexture ("boss3B");
		
		SoundManager.RemoveBGM ("bgm03");
		SoundManager.RemoveBGM ("boss03");
	    }
	}
	
	/// <summary>
	/// Yields a single null and then finishes.
	/// </summary>
	public IEnumerator Nop()
	{
	    yield return null ;
	}
    }
   
}
