/*
 * Runs stage five as one coroutine. SceneList loads the stage's sprites and sounds, then spawns
 * enemy waves on a fixed timetable. It then waits for the Boss5 fight to end, shows the level
 * result, and takes one of three ending branches, each of which asks the scene manager to move on.
 * Time is counted in yields: each `yield return null` hands control back to whatever drives the
 * coroutine, and the counted loops are the pauses between waves. Destroy releases the stage's
 * textures and sounds only when the next scene is the title, name registration or ending, and
 * messageBack is the one field both methods touch.
 */
using System.Collections;
using System.Collections.Generic;
using sample.Boss5;
using sample.MidEnemy;
using sample.BossE;
using static sample.sample;

namespace sample.Scenes
{
    class Stage5: StageScene
    {
        /// <summary>
        /// cx is 240. It is the horizontal centre for many spawns, but the code also uses it as a
        /// bare number: as a y value (posy = cx), inside sums such as cx + 160, and as a wait
        /// length, where a loop of cx steps lasts 240 yields.
        /// </summary>
        const int cx = 240;

        /// <summary>
        /// Dark banner behind the closing message. It is created only in the three end branches of
        /// SceneList, so it is null for the whole wave section, which is why Destroy tests it
        /// before disposing.
        /// </summary>
        private Sprite messageBack;

        /// <summary>
        /// The stage script. Assets load before anything spawns, then the waves run strictly in
        /// sequence. Every ending branch ends in an endless yield loop after calling MoveTo, so the
        /// method never returns normally.
        /// </summary>
        protected override IEnumerator SceneList()
        {
            //ロード
            yield return null;
            //Load機体
            Sprite.load("zako1");
            Sprite.load("zako2");
            Sprite.load("zako3");
            Sprite.load("zako4");
            Sprite.load("zako5");
            Sprite.load("midEnemy1");
            Sprite.load("midEnemy2");
            Sprite.load("midEnemy3");
            Sprite.load("midEnemy4");
            Sprite.load("midEnemy5");
            Sprite.load("midEnemy5cover");
            Sprite.load("midEnemy6");
            Sprite.load("midEnemy8");
            Sprite.load("midEnemy9");
            Sprite.load("midEnemy10");
            Sprite.load("midEnemy12");
            Sprite.load("midEnemy13");
            Sprite.load("mine");
            Sprite.load("boss5");
            Sprite.load("superCannon");
            Sprite.load("chargeEffect");
            Sprite.load("superCannonBullet");
            Sprite.load("bossE");
            Sprite.load("bossEExhaust");
            //共通
            loadCommonResource();

            // bgm05 is played during the waves, boss05 during Boss5 and bossE during BossE. The
            // two sound effects are removed again in Destroy along with the three tracks.
            SoundManager.LoadBGM("bgm05");
            SoundManager.LoadBGM("boss05");
            SoundManager.LoadBGM("bossE");
            SoundManager.LoadSE("SECharge");
            SoundManager.LoadSE("SESuperCannon");
            // A second yield after loading gives the driver one more step before play state is
            // touched. level set here is later passed to LevelResult and NameRegisterScene.
            yield return null;
            level = 5;
            //ステージ開始メッセージ
            loadingMessage.Visible = false;
            // Bomb boss mode stays off for the whole wave section and is switched on just before
            // Boss5 is created.
            LightningBomb.BossMode = false;
            //実装
            if (!(MainObject.sceneManager.lastScene is Stage4))
            {
                // Fresh-start setup, taken whenever the previous scene was not Stage4: it creates
                // the player ship, a Cloud background, the HUD and the starting enemy settings.
                // Coming straight from Stage4 none of this runs, so the code relies on whatever
                // ship, background, HUD and settings are already in place.
                MyShip.Init();
                new MyShip(50, 0, cx, 0);
                backGround = new Cloud(-200);
                new HUD();

                // Enemy bullet speeds and the rank are set only on a fresh start. After Stage4,
                // the values left by that stage stay in effect.
                Enemy.nBulletVel = 6;
                Enemy.lBulletVel = 6.75f;
                GameVariables.RankManager.setRank(1.5f);

                for (int i = 0; i < 7; i++)
                {
                    // Seven power-ups appear at (cx, cx), with first arguments 30, 45, 60 … up to
                    // 120, i.e. 30 + i * 15.
                    new PowerUpItem(30 + i * 15, cx, cx);
                }
            }

            // basetime is reused by many waves as the start offset of a group. Waits written as
            // basetime + n share its units, so shifting basetime moves the group and keeps the
            // pause after it measured from the same zero.
            int basetime = 0;
            SoundManager.PlayBGM("bgm05");

            // A 200-step pause before the first spawn. Each counted loop in this method is a pause
            // of that many yields, and changing any count shifts every wave after it.
            for (int i = 0; i < 200; i++)
            {
                yield return null;
            }

            // The first of eight ItemCarrier spawns. Their second argument across the stage is
            // 200, 320, 360, 360, 160, 380, 120 and 240.
            new ItemCarrier(0, 200);

            for (int i = 0; i < 180; i++)
            {
                yield return null;
            }

            // posx and posy are scratch values set before each wave. A wave that sets only one
            // keeps the other from earlier, as in the second zako1 group, which still uses posy
            // 520.
            int posx;
            int posy;

            //前方五機(5/27)
            posx = cx;
            posy = 520;
            // zako1 takes two numbers before its position. The first is 0 at every call here, and
            // the second carries the stagger: the centre ship gets 0, the inner pair 30 and the
            // outer pair 60.
            new zako1(0, 0, posx, posy);
            new zako1(0, 30, posx - 40, posy);
            new zako1(0, 30, posx + 40, posy);
            new zako1(0, 60, posx - 80, posy);
            new zako1(0, 60, posx + 80, posy);

            for (int i = 0; i < 80; i++)
            {
                yield return null;
            }

            //前方8機(左右)(7/27)
            posx = 100;
            // Two mirrored diagonals. The left one has x 100, 70, 40, 10 and the right one 380,
            // 410, 440, 470, and the second argument steps 0, 30, 60, 90 on both sides.
            new zako1(0, 0, posx, posy);
            new zako1(0, 30, posx - 30, posy);
            new zako1(0, 60, posx - 60, posy);
            new zako1(0, 90, posx - 90, posy);
            posx = 380;
            new zako1(0, 0, posx, posy);
            new zako1(0, 30, posx + 30, posy);
            new zako1(0, 60, posx + 60, posy);
            new zako1(0, 90, posx + 90, posy);

            for (int i = 0; i < 180; i++)
            {
                yield return null;
            }

            //don't goに入る前摺(8/27)
            posx = 360;
            // Three MidEnemy1 with first arguments 0, 90 and 180 at x 360, 296 and 232, moving 64
            // to the left each time.
            new MidEnemy1(0, posx);
            new MidEnemy1(90, posx - 64);
            new MidEnemy1(180, posx - 128);

            for (int i = 0; i < 90; i++)
            {
                yield return null;
            }

            //don't goに入る前摺(16/27)
            posx = 120;
            // Six zako5 in a column around x 120, with first arguments 0 to 150 in steps of 30.
            // The x offsets of −20 to +20 keep them from sharing one line.
            new zako5(0, posx, posy);
            new zako5(30, posx - 20, posy);
            new zako5(60, posx + 10, posy);
            new zako5(90, posx - 10, posy);
            new zako5(120, posx + 20, posy);
            new zako5(150, posx, posy);

            for (int i = 0; i < 160; i++)
            {
                yield return null;
            }

            //don't go(34/27)
            new MidEnemy5(0, -96, 320);
            // basetime is 0 here, so the wait below is plain 150 steps. The basetime + n form lets
            // the whole group be shifted by changing one value.
            basetime = 0;
            // Five zako2 from the Right side, 20 apart. The third argument runs 400, 360, 380,
            // 340, 320 and the fourth falls from 160 to 120 in steps of 10.
            new zako2(basetime, zako2.Side.Right, 400, 160);
            new zako2(basetime + 20, zako2.Side.Right, 360, 150);
            new zako2(basetime + 40, zako2.Side.Right, 380, 140);
            new zako2(basetime + 60, zako2.Side.Right, 340, 130);
            new zako2(basetime + 80, zako2.Side.Right, 320, 120);

            for (int i = 0; i < basetime + 150; i++)
            {
                yield return null;
            }

            //戦艦(39/27)
            new MidEnemy5(0, 576, cx);

            //重巡(45/27)
            basetime = 90;
            posx = 140;
            posy = 520;
            // Three MidEnemy2 at offsets 90, 170 and 270, all with last argument 270. The wait
            // basetime + 200 = 290 ends 20 steps after the last offset.
            new MidEnemy2(basetime, posx, posy, 270);
            new MidEnemy2(basetime + 80, posx - 40, posy, 270);
            new MidEnemy2(basetime + 180, posx + 40, posy, 270);

            for (int i = 0; i < basetime + 200; i++)
            {
                yield return null;
            }

            //横一列(49/27)
            posx = 280;
            posy = 320;
            // Two rows of four zako3 at x 280, 315, 350 and 385. The row at offset 0 has y 320,
            // 280, 240, 260, and the row at offset 40 repeats the shape with y raised by 80 (400,
            // 360, 320, 340).
            new zako3(0, posx, posy);
            new zako3(0, posx + 35, posy - 40);
            new zako3(0, posx + 70, posy - 80);
            new zako3(0, posx + 105, posy - 60);
            posy = 400;
            new zako3(40, posx, posy);
            new zako3(40, posx + 35, posy - 40);
            new zako3(40, posx + 70, posy - 80);
            new zako3(40, posx + 105, posy - 60);
            // MidEnemy9 joins at offset 60 and x 300, after both zako3 rows have their offsets.
            new MidEnemy9(60, posx + 20);

            for (int i = 0; i < 210; i++)
            {
                yield return null;
            }

            //射出ベビー,円弧放置いて下がって爆発(64/27)
            posy = 520;
            // Three rows of four zako1, 64 apart. The first row spans x 144–336 with second
            // argument 0, the second 24–216 with 45, and the third 264–456 with 90.
            for (int i = 0; i < 4; i++)
            {
                new zako1(0, 0, 144 + i * 64, posy);
            }
            for (int i = 0; i < 4; i++)
            {
                new zako1(0, 45, 24 + i * 64, posy);
            }
            for (int i = 0; i < 4; i++)
            {
                new zako1(0, 90, 264 + i * 64, posy);
            }

            for (int i = 0; i < 120; i++)
            {
                yield return null;
            }

            //アイテム運搬機何の面影もない(73/27)
            new ItemCarrier(0, 320);

            for (int i = 0; i < 150; i++)
            {
                yield return null;
            }

            //ダーツ(74/27)
            new global::sample.MidEnemy.MidEnemy13(0, cx, cx+160);

            //愚者1+ツインM(80/27)
            posx = cx;
            posy = 560;
            basetime = 120;
            // Three MidEnemy6 at offsets 120, 150 and 210, at x 240, 140 and 340. The wait
            // basetime + 210 = 330 runs 120 steps past the last offset.
            new MidEnemy6(basetime, posx, posy, 270);
            new MidEnemy6(basetime + 30, posx - 100, posy, 270);
            new MidEnemy6(basetime + 90, posx + 100, posy, 270);

            for (int i = 0; i < basetime+210; i++)
            {
                yield return null;
            }

            //前方五機(86/27)
            posy = 520;
            posx = 120;
            // Four zako1 with second arguments 0, 20, 40, 60. The first and last share x 120, so
            // the fourth repeats the first one's column. The next block mirrors the group at x
            // 360.
            new zako1(0, 0, posx, posy);
            new zako1(0, 20, posx - 30, posy);
            new zako1(0, 40, posx + 30, posy);
            new zako1(0, 60, posx, posy);

            for (int i = 0; i < 120; i++)
            {
                yield return null;
            }

            //同上 反対(92/27)
            posx = 360;
            new zako1(0, 0, posx, posy);
            new zako1(0, 20, posx - 30, posy);
            new zako1(0, 40, posx + 30, posy);
            new zako1(0, 60, posx, posy);

            for (int i = 0; i < 105; i++)
            {
                yield return null;
            }

            //TrippleShotの上にMine(97/27)
            posx = 100;
            // Three MidEnemy3 at x 100, 228 and 356, offsets 0, 20, 40, and one MidEnemy10 at x
            // 180 (cx − 60) with 350.
            new MidEnemy3(0, posx);
            new MidEnemy3(20, posx + 128);
            new MidEnemy3(40, posx + 256);
            new MidEnemy10(0, cx-60, 350);

            for (int i = 0; i < 300; i++)
            {
                yield return null;
            }

            //円弧キラーポンツーン付きアサルト(105/27)
            posx = 350;
            // A MidEnemy2 at x 350, then four zako3 on the same x at offsets 30, 60, 90, 120, with
            // y 440, 380, 320, 260. The wait is basetime + 170 = 200.
            new MidEnemy2(0, posx, 560, 270);
            basetime = 30;
            posy = 440;
            for (int i = 0; i < 4; i++)
            {
                new zako3(basetime + i * 30, posx, posy-i*60);
            }

            for (int i = 0; i < basetime + 170; i++)
            {
                yield return null;
            }

            posx = cx;
            posy = 360;
            new zako4(0, posx, posy);
            new zako4(20, posx - 120, posy - 5);
            new zako4(40, posx - 60, posy - 10);
            new zako4(60, posx - 180, posx - 15);

            for (int i = 0; i < 60; i++)
            {
                yield return null;
            }

            posx = 180;
            // The same block runs three times, at x 180, 300 and 240: a MidEnemy6 plus five zako1
            // whose second arguments are 10, 30, 30, 50, 50 (basetime 10 plus 0, 20, 40). Only the
            // centre x changes between copies.
            new MidEnemy6(0, posx, 560, 270);
            posy = 520;
            basetime = 10;
            new zako1(0, basetime, posx, posy);
            new zako1(0, basetime + 20, posx - 40, posy);
            new zako1(0, basetime + 20, posx + 40, posy);
            new zako1(0, basetime + 40, posx - 60, posy);
            new zako1(0, basetime + 40, posx + 60, posy);

            for (int i = 0; i < 90; i++)
            {
                yield return null;
            }

            posx = 300;
            new MidEnemy6(0, posx, 560, 270);
            posy = 520;
            basetime = 10;
            new zako1(0, basetime, posx, posy);
            new zako1(0, basetime + 20, posx - 40, posy);
            new zako1(0, basetime + 20, posx + 40, posy);
            new zako1(0, basetime + 40, posx - 60, posy);
            new zako1(0, basetime + 40, posx + 60, posy);

            for (int i = 0; i < 90; i++)
            {
                yield return null;
            }

            posx = cx;
            new MidEnemy6(0, posx, 560, 270);
            posy = 520;
            basetime = 10;
            new zako1(0, basetime, posx, posy);
            new zako1(0, basetime + 20, posx - 40, posy);
            new zako1(0, basetime + 20, posx + 40, posy);
            new zako1(0, basetime + 40, posx - 60, posy);
            new zako1(0, basetime + 40, posx + 60, posy);

            // The third copy waits basetime + 40 = 50 steps instead of 90, so the next MidEnemy13
            // and its zako1 line follow sooner.
            for (int i = 0; i < basetime + 40; i++)
            {
                yield return null;
            }

            new global::sample.MidEnemy.MidEnemy13(0, cx, 380);
            posx = 60;
            posy = 520;
            basetime = 60;
            // Four alternating sweeps follow. The zako1 lines start at x 60 stepping right by 40,
            // then at x 420 stepping left, each with second arguments basetime + 0 to basetime +
            // 60. With basetime 60, 40, 80, 40 the waits are 120, 100, 140, 100, each equal to
            // that group's largest second argument.
            new zako1(0, basetime, posx, posy);
            new zako1(0, basetime + 20, posx + 40, posy);
            new zako1(0, basetime + 40, posx + 80, posy);
            new zako1(0, basetime + 60, posx + 120, posy);

            for (int i = 0; i < basetime + 60; i++)
            {
                yield return null;
            }

            posx = 420;
            posy = 520;
            basetime = 40;
            new zako1(0, basetime, posx, posy);
            new zako1(0, basetime + 20, posx - 40, posy);
            new zako1(0, basetime + 40, posx - 80, posy);
            new zako1(0, basetime + 60, posx - 120, posy);

            for (int i = 0; i < basetime + 60; i++)
            {
                yield return null;
            }

            posx = 60;
            posy = 520;
            basetime = 80;
            new zako1(0, basetime, posx, posy);
            new zako1(0, basetime + 20, posx + 40, posy);
            new zako1(0, basetime + 40, posx + 80, posy);
            new zako1(0, basetime + 60, posx + 120, posy);

            for (int i = 0; i < basetime + 60; i++)
            {
                yield return null;
            }

            posx = 420;
            posy = 520;
            basetime = 40;
            new zako1(0, basetime, posx, posy);
            new zako1(0, basetime + 20, posx - 40, posy);
            new zako1(0, basetime + 40, posx - 80, posy);
            new zako1(0, basetime + 60, posx - 120, posy);

            for (int i = 0; i < basetime + 60; i++)
            {
                yield return null;
            }

            new ItemCarrier(0, 360);

            for (int i = 0; i < 150; i++)
            {
                yield return null;
            }

            // Two MidEnemy8 at x 120 and 360, offsets 0 and 60, with the boolean false. The only
            // MidEnemy8 given true comes near the end of the wave section.
            new MidEnemy8(0, 120, 560, false);
            new MidEnemy8(60, 360, 560, false);
            basetime = 0;
            posx = 60;
            posy = 520;
            // zako5 triplets sweep left, centre and right (x 60, 240, 420). Each triplet has
            // offsets 0, 30, 60 and a 90-step wait, which ends 30 past its last offset.
            new zako5(basetime, posx, posy);
            new zako5(basetime + 30, posx + 20, posy);
            new zako5(basetime + 60, posx - 10, posy);

            for (int i = 0; i < basetime + 90; i++)
            {
                yield return null;
            }

            basetime = 0;
            posx = cx;
            posy = 520;
            new zako5(basetime, posx, posy);
            new zako5(basetime + 30, posx + 10, posy);
            new zako5(basetime + 60, posx - 20, posy);

            for (int i = 0; i < basetime + 90; i++)
            {
                yield return null;
            }

            basetime = 0;
            posx = 420;
            posy = 520;
            new zako5(basetime, posx, posy);
            new zako5(basetime + 30, posx + 10, posy);
            new zako5(basetime + 60, posx - 20, posy);

            for (int i = 0; i < basetime + 90; i++)
            {
                yield return null;
            }

            posx = 200;
            posy = 320;
            // Four zako3 all at offset 0, at x 200, 160, 120, 80 with y 320, 400, 300, 420, so
            // they appear together in a loose zigzag.
            new zako3(0, posx, posy);
            new zako3(0, posx - 40, posy + 80);
            new zako3(0, posx - 80, posy - 20);
            new zako3(0, posx - 120, posy + 100);

            for (int i = 0; i < 45; i++)
            {
                yield return null;
            }

            posx = 400;
            posy = 380;
            // Six zako4 at offsets 0 to 100 in steps of 20, around (400, 380), with x shifts up to
            // ±60 and y shifts from −40 to +20.
            new zako4(0, posx, posy);
            new zako4(20, posx - 60, posy - 20);
            new zako4(40, posx + 60, posy - 40);
            new zako4(60, posx - 30, posy + 10);
            new zako4(80, posx + 30, posy + 20);
            new zako4(100, posx, posy);

            for (int i = 0; i < 100; i++)
            {
                yield return null;
            }

            posx = 380;
            // MidEnemy1 at x 380, 320, 260 with offsets 0, 75, 150, a MidEnemy4 at offset 100, and
            // five zako2 from the Left starting at offset 90, 15 apart. The 330-step wait covers
            // all of them.
            new MidEnemy1(0, posx);
            new MidEnemy1(75, posx - 60);
            new MidEnemy1(150, posx - 120);
            new MidEnemy4(100, 320);
            basetime = 90;
            new zako2(basetime, zako2.Side.Left, 360, 200);
            new zako2(basetime + 15, zako2.Side.Left, 320, 190);
            new zako2(basetime + 30, zako2.Side.Left, 400, 180);
            new zako2(basetime + 45, zako2.Side.Left, 440, 170);
            new zako2(basetime + 60, zako2.Side.Left, 280, 160);

            for (int i = 0; i < 330; i++)
            {
                yield return null;
            }

            posx = 100;
            posy = 520;
            basetime = 40;
            // Five zako1 round x 100 land at x −20, 40, 100, 160 and 220, with second arguments
            // 40, 60, 60, 80, 80. The MidEnemy2 at x 100 gets basetime + 20 = 60 as its first
            // argument and 285 as its last. The wait is 220.
            new zako1(0, basetime, posx, posy);
            new zako1(0, basetime + 20, posx + 60, posy);
            new zako1(0, basetime + 20, posx - 60, posy);
            new zako1(0, basetime + 40, posx + 120, posy);
            new zako1(0, basetime + 40, posx - 120, posy);
            new MidEnemy2(basetime + 20, posx, 560, 285);

            for (int i = 0; i < basetime + 180; i++)
            {
                yield return null;
            }

            posx = 160;
            posy = 300;
            basetime = 0;
            // Four zako3 round (160, 300) with offsets 0, 10, 12, 20, and a MidEnemy4 at x 160 at
            // offset 0. The wait is 120.
            new zako3(basetime, posx, posy);
            new zako3(basetime + 10, posx - 60, posy + 25);
            new zako3(basetime + 12, posx + 60, posy + 20);
            new zako3(basetime + 20, posx + 120, posy + 30);
            new MidEnemy4(0, posx);

            for (int i = 0; i < basetime + 120; i++)
            {
                yield return null;
            }

            new ItemCarrier(0, 360);

            for (int i = 0; i < 60; i++)
            {
                yield return null;
            }

            // MidEnemy3 at x 360 and 300 with offsets 0 and 60. The MidEnemy5 is held back to
            // offset 190, late in the 280-step wait.
            new MidEnemy3(0, 360);
            new MidEnemy3(60, 300);
            new MidEnemy5(190, 544, 260);

            for (int i = 0; i < 280; i++)
            {
                yield return null;
            }

            posx = 100;
            posy = 520;
            basetime = 20;
            // Same layout as the earlier five-ship zako1 block at x 100, but with basetime 20, so
            // second arguments are 20, 40, 40, 60, 60, the MidEnemy2 gets 40, and the wait is 170.
            new zako1(0, basetime, posx, posy);
            new zako1(0, basetime + 20, posx + 60, posy);
            new zako1(0, basetime + 20, posx - 60, posy);
            new zako1(0, basetime + 40, posx + 120, posy);
            new zako1(0, basetime + 40, posx - 120, posy);
            new MidEnemy2(basetime + 20, posx, 560, 285);

            for (int i = 0; i < basetime + 150; i++)
            {
                yield return null;
            }

            //キラー・ボトムアサルト・キラー・キラー・キラー
            posx = 300;
            // MidEnemy9 at x 300 with seven zako3 round (300, 240): four at offset 0 and three at
            // offset 30 placed 70 to 90 higher in y. The next block repeats it at x 180 with a
            // 90-step wait instead of 120.
            new MidEnemy9(0, posx);
            posy = cx;
            new zako3(0, posx, posy);
            new zako3(0, posx-40, posy-40);
            new zako3(0, posx-80, posy+10);
            new zako3(0, posx+40, posy-30);
            new zako3(30, posx, posy+80);
            new zako3(30, posx-50, posy+70);
            new zako3(30, posx+60, posy+90);

            for (int i = 0; i < 120; i++)
            {
                yield return null;
            }

            //キラー・ボトムアサルト・キラー・キラー・キラー
            posx = 180;
            new MidEnemy9(0, posx);
            posy = cx;
            new zako3(0, posx, posy);
            new zako3(0, posx - 40, posy - 40);
            new zako3(0, posx - 80, posy + 10);
            new zako3(0, posx + 40, posy - 30);
            new zako3(30, posx, posy + 80);
            new zako3(30, posx - 50, posy + 70);
            new zako3(30, posx + 60, posy + 90);

            for (int i = 0; i < 90; i++)
            {
                yield return null;
            }

            //キラーWaveベビー(125/27)
            posx = 480;
            posy = cx;
            // Five zako4 at x 480 ± up to 60 and y near 240, with offsets 0 to 120 in steps of 30.
            new zako4(0, posx, posy);
            new zako4(30, posx - 60, posy - 10);
            new zako4(60, posx + 30, posy + 5);
            new zako4(90, posx - 20, posy - 10);
            new zako4(120, posx, posy);

            for (int i = 0; i < 100; i++)
            {
                yield return null;
            }

            //KONSEN+愚者(左右に)(131/27)
            posx = 380;
            // Pairs of MidEnemy6 and MidEnemy1 at x 380 (offsets 0, 30) and x 260 (offsets 60,
            // 90), plus a MidEnemy10 at x 320 (cx + 80) with 360.
            new MidEnemy6(0, posx, 560, 270);
            new MidEnemy1(30, posx);
            posx = 260;
            new MidEnemy6(60, posx, 560, 270);
            new MidEnemy1(90, posx);
            new MidEnemy10(0, cx+80, 360);

            for (int i = 0; i < 150; i++)
            {
                yield return null;
            }

            //前方五機+キラー0+バルがん(144/27)
            posx = 100;
            posy = 520;
            // zako1 and zako5 alternate round x 100. The zako1 get 0, 40, 80, 120 as their second
            // argument and the zako5 get 20, 60, 100 as their first. The wait is cx, i.e. 240
            // steps.
            new zako1(0, 0, posx, posy);
            new zako5(20, posx - 50, posy);
            new zako1(0, 40, posx + 40, posy);
            new zako5(60, posx - 10, posy);
            new zako1(0, 80, posx - 60, posy);
            new zako5(100, posx + 50, posy);
            new zako1(0, 120, posx, posy);

            for (int i = 0; i < cx; i++)
            {
                yield return null;
            }

            //ポンツーン右(158/27)
            new zako2(0, zako2.Side.Left, 440, 200);
            new zako2(15, zako2.Side.Left, 360, 190);
            new zako2(30, zako2.Side.Left, 400, 180);
            new zako2(45, zako2.Side.Left, 320, 160);
            new zako2(60, zako2.Side.Left, 440, 150);
            new zako2(75, zako2.Side.Left, 400, 140);
            new zako2(90, zako2.Side.Left, 360, 130);

            for (int i = 0; i < 60; i++)
            {
                yield return null;
            }

            //4シーカー(160/27)
            posx = 420;
            posy = 200;
            // Five zako4 around (420, 200), 20 apart, with x offsets between −20 and +40.
            new zako4(0, posx, posy);
            new zako4(20, posx + 40, posy + 10);
            new zako4(40, posx - 10, posy + 20);
            new zako4(60, posx + 30, posy +  0);
            new zako4(80, posx - 20, posy + 10);

            for (int i = 0; i < 40; i++)
            {
                yield return null;
            }

            //5機(左右均拓)サポベビ(163/27)
            posy = 520;
            // Two zako1 pairs, at x 120/360 with second argument 0 and at 210/270 with 20 and 25.
            // Then five zako5 round x 120 at offsets 40 to 120.
            new zako1(0, 0, 120, posy);
            new zako1(0, 0, 360, posy);

            new zako1(0, 20, 210, posy);
            new zako1(0, 25, 270, posy);

            posx = 120;
            new zako5(40, posx, posy);
            new zako5(60, posx - 40, posy);
            new zako5(80, posx, posy);
            new zako5(100, posx + 60, posy);
            new zako5(120, posx - 30, posy);

            for (int i = 0; i < 80; i++)
            {
                yield return null;
            }

            posx = 400;
            posy = 520;
            // Six zako5 round x 400 at offsets 0 to 100, shifted at most 40 sideways.
            new zako5(0, posx, posy);
            new zako5(20, posx + 30, posy);
            new zako5(40, posx - 30, posy);
            new zako5(60, posx + 10, posy);
            new zako5(80, posx - 40, posy);
            new zako5(100, posx, posy);

            for (int i = 0; i < 60; i++)
            {
                yield return null;
            }

            posx = 380;
            posy = 360;
            // Seven zako3 round (380, 360) at offsets 0 to 120 in steps of 20. The following block
            // places seven more round (100, 200), all at offset 0, spread over 200 in y.
            new zako3(0, posx, posy);
            new zako3(20, posx + 40, posy - 40);
            new zako3(40, posx - 30, posy - 60);
            new zako3(60, posx + 20, posy + 50);
            new zako3(80, posx - 60, posy + 10);
            new zako3(100, posx - 40, posy + 60);
            new zako3(120, posx, posy + 40);

            for (int i = 0; i < 60; i++)
            {
                yield return null;
            }

            posx = 100;
            posy = 200;
            new zako3(0, posx, posy);
            new zako3(0, posx - 30, posy + 60);
            new zako3(0, posx + 30, posy + 70);
            new zako3(0, posx - 10, posy + 120);
            new zako3(0, posx - 50, posy + 150);
            new zako3(0, posx + 60, posy + 180);
            new zako3(0, posx, posy + 200);

            for (int i = 0; i < 60; i++)
            {
                yield return null;
            }

            //8シーカー アイテム(173/27)
            new zako2(0, zako2.Side.Right, 400, 200);
            new zako2(15, zako2.Side.Right, 320, 190);
            new zako2(30, zako2.Side.Right, 280, 180);
            new zako2(45, zako2.Side.Right, 360, 170);
            new zako2(60, zako2.Side.Right, 400, 160);
            new zako2(75, zako2.Side.Right, 360, 140);
            new zako2(90, zako2.Side.Right, 320, 150);
            new zako2(105, zako2.Side.Right, 280, 130);

            for (int i = 0; i < 60; i++)
            {
                yield return null;
            }

            new zako2(0, zako2.Side.Left, 360, 200);
            new zako2(15, zako2.Side.Left, 280, 190);
            new zako2(30, zako2.Side.Left, 320, 180);
            new zako2(45, zako2.Side.Left, 400, 170);
            new zako2(60, zako2.Side.Left, 280, 160);
            new zako2(75, zako2.Side.Left, 360, 140);
            new zako2(90, zako2.Side.Left, 400, 150);
            new zako2(105, zako2.Side.Left, 320, 130);

            // The item carrier is spawned together with the second zako2 group, before the
            // 120-step wait.
            new ItemCarrier(0, 160);

            for (int i = 0; i < 120; i++)
            {
                yield return null;
            }

            //キラー4+5機砲弾(184/27)
            posx = 240;
            posy = 240;
            // Five zako3 round (240, 240), all at offset 0. They are followed by three rows of
            // four zako1, 64 apart, in the order x 144–336, 264–456 and 24–216.
            new zako3(0, posx, posy);
            new zako3(0, posx-60, posy + 60);
            new zako3(0, posx + 60, posy + 50);
            new zako3(0, posx + 120, posy - 10);
            new zako3(0, posx - 120, posy);

            basetime = 15;
            posx = 144;
            posy = 520;
            for (int i = 0; i < 4; i++)
            {
                new zako1(0, basetime, posx + i * 64, posy);
            }

            // Only the first row has a stagger (15). Its wait of basetime + 45 = 60 gives it the
            // same 45-step gap the later rows get with plain waits.
            for (int i = 0; i < basetime + 45; i++)
            {
                yield return null;
            }

            posx = 264;
            for (int i = 0; i < 4; i++)
            {
                new zako1(0, 0, posx + i * 64, posy);
            }

            for (int i = 0; i < 45; i++)
            {
                yield return null;
            }

            posx = 24;
            for (int i = 0; i < 4; i++)
            {
                new zako1(0, 0, posx + i * 64, posy);
            }

            for (int i = 0; i < 60; i++)
            {
                yield return null;
            }

            //キラー2+ベビー砲弾付きキラー1(191/27)
            posx = 380;
            // Two MidEnemy2 at x 380 with offsets 0 and 90. Between them, four zako5 on the same x
            // at offsets 60, 75, 90, 105.
            new MidEnemy2(0, posx, 540, 270);
            basetime = 60;
            posy = 520;
            for (int i = 0; i < 4; i++)
            {
                new zako5(basetime + i * 15, posx, posy);
            }
            new MidEnemy2(90, posx, 540, 270);

            for (int i = 0; i < 180; i++)
            {
                yield return null;
            }

            //中央ポンツーン(右回転)＋巡洋艦(198/27)
            for (int i = 0; i < 8; i++)
            {
                // y is random in 240..440, and stop x drops by 10 for each ship: 200, 190, …, 130.
                new zako2(i*15, zako2.Side.Left, Functions.rand(240, 440), 200 - i * 10);
            }
            // A MidEnemy8 at x 180 with offset 20 joins the randomised zako2 line. The wait is
            // basetime + 60 = 80.
            basetime = 20;
            new MidEnemy8(basetime, 180, 560, false);

            for (int i = 0; i < basetime + 60; i++)
            {
                yield return null;
            }

            //ライフボム(20/32)
            new global::sample.MidEnemy.MidEnemy13(0, 290, 400);

            //重巡×3(22/32)
            basetime = 200;
            // Three MidEnemy2 from x 100 at offsets 200, 300, 400, with last argument 280, 275,
            // 270. The wait basetime + 240 + 200 = 640 leaves 240 steps after the last offset.
            posx = 100;
            new MidEnemy2(basetime , posx, 540, 280);
            new MidEnemy2(basetime + 100, posx, 540, 275);
            new MidEnemy2(basetime + 200, posx, 540, 270);

            for (int i = 0; i < basetime + 240 + 200; i++)
            {
                yield return null;
            }

            //前方寓者×4
            posx = 400;
            // Four MidEnemy1 at x 400, 320, 240, 160, 50 apart. Next come a MidEnemy8 at x 360 and
            // two blocks of four zako3 round x 360: one at offsets 120/130 with y 240 and 300, the
            // other at 140/150 with y 360 and 420.
            new MidEnemy1(0, posx);
            new MidEnemy1(50, posx - 80);
            new MidEnemy1(100, posx - 160);
            new MidEnemy1(150, posx - 240);
            //揃い踏みエサ戦艦+ベビー
            posx = 360;
            new MidEnemy8(100, posx, 560, false);
            basetime = 120;
            posy = cx;
            new zako3(basetime, posx - 30, posy);
            new zako3(basetime, posx + 30, posy);
            new zako3(basetime + 10, posx - 90, posy + 60);
            new zako3(basetime + 10, posx + 90, posy + 60);

            // basetime is raised to 140 in place, so the wait basetime + cx below is 140 + 240 =
            // 380.
            basetime += 20;
            posy = 360;
            new zako3(basetime, posx - 30, posy);
            new zako3(basetime, posx + 30, posy);
            new zako3(basetime + 10, posx - 90, posy + 60);
            new zako3(basetime + 10, posx + 90, posy + 60);

            for (int i = 0; i < basetime + cx; i++)
            {
                yield return null;
            }

            //4機キラー2機擦る(41/32)
            for (int i = 0; i < 5; i++)
            {
                // Each pass moves the pair outwards: x 210/270 at offset 0, then 150/330, 90/390,
                // 30/450, and −30/510 at offset 80. No wait follows, so the next group is spawned
                // on the same step.
                new zako5(i * 20, 210 - i * 60, 520);
                new zako5(i * 20, 270 + i * 60, 520);
            }
            //2つ振側ミサイル+5機(48/32)
            basetime = 40;
            // MidEnemy9 at x 240 and 160 and a MidEnemy3 at x 80, with offsets 40, 120, 200. The
            // wait is 220.
            new MidEnemy9(basetime, 240);
            new MidEnemy9(basetime + 80, 160);
            new MidEnemy3(basetime + 160, 80);

            for (int i = 0; i < basetime + 180; i++)
            {
                yield return null;
            }

            //アイテム運搬機(50/32)
            new ItemCarrier(0, 380);

            //アイテム機と何か5機(51/32)
            basetime = 120;
            posx = 60;
            posy = 280;
            // Eight zako4 start at offset 120 after the carrier and run 20 apart up to 260. The
            // wait basetime + 140 = 260 ends as the last offset is reached.
            new zako4(basetime, posx, posy);
            new zako4(basetime + 20, posx + 60, posy + 10);
            new zako4(basetime + 40, posx - 40, posy + 20);
            new zako4(basetime + 60, posx + 20, posy + 0);
            new zako4(basetime + 80, posx - 60, posy + 20);
            new zako4(basetime + 100, posx, posy + 10);
            new zako4(basetime + 120, posx + 60, posy + 30);
            new zako4(basetime + 140, posx - 20, posy + 20);

            for (int i = 0; i < basetime + 140; i++)
            {
                yield return null;
            }

            //3機下がる＋巡洋艦(60/32)
            posx = 380;
            // MidEnemy3 at x 380, 252, 124 with offsets 0, 20, 40, and a MidEnemy10 at offset 30.
            for (int i = 0; i < 3; i++)
            {
                new MidEnemy3(i * 20, posx - i * 128);
            }
            new MidEnemy10(30, 300, 350);

            for (int i = 0; i < 180; i++)
            {
                yield return null;
            }
            
            //(50/32・直進5機遅振)
            new zako1(0, 40, 240, 520);
            new zako1(0, 60, 200, 520);
            new zako1(0, 80, 160, 520);

            for (int i = 0; i < 120; i++)
            {
                yield return null;
            }

            //13->kiraperitama(65/32)
            posx = 150;
            // A MidEnemy6 at x 150, written as a literal equal to posx, over three zako1 with
            // second arguments 30, 50, 70.
            new MidEnemy6(0, 150, 560, 270);
            posy = 520;
            basetime = 30;
            new zako1(0, basetime, posx, posy);
            new zako1(0, basetime + 20, posx - 30, posy);
            new zako1(0, basetime + 40, posx + 30, posy);

            for (int i = 0; i < 120; i++)
            {
                yield return null;
            }

            //(70/32・departure＋4シーカー)
            posx = 480;
            posy = cx;
            // Seven zako4 round (480, 240) at offsets 0 to 120, plus a MidEnemy12 at 200.
            new zako4(0, posx, posy);
            new zako4(20, posx + 20, posy + 10);
            new zako4(40, posx - 10, posy - 10);
            new zako4(60, posx, posy);
            new zako4(80, posx - 20, posy + 10);
            new zako4(100, posx + 10, posy - 10);
            new zako4(120, posx, posy - 10);
            new MidEnemy12(0, 200);

            for (int i = 0; i < 120; i++)
            {
                yield return null;
            }

            //(74/32・Left・弾頭＋5機・Right・同上)
            basetime = 0;
            posx = 180;
            // A MidEnemy3 over a seven-ship zako1 fan: second arguments 0, 20, 20, 40, 40, 60, 60
            // with x offsets 0, ±80, ±100, ±80. The same block is reused at x 300, 240 and 160.
            new MidEnemy3(basetime, posx);
            posy = 520;
            new zako1(0, basetime, posx, posy);
            new zako1(0, basetime + 20, posx + 80, posy);
            new zako1(0, basetime + 20, posx - 80, posy);
            new zako1(0, basetime + 40, posx + 100, posy);
            new zako1(0, basetime + 40, posx - 100, posy);
            new zako1(0, basetime + 60, posx + 80, posy);
            new zako1(0, basetime + 60, posx - 80, posy);

            for (int i = 0; i < 120; i++)
            {
                yield return null;
            }

            basetime = 0;
            posx = 300;
            new MidEnemy3(basetime, posx);
            posy = 520;
            new zako1(0, basetime, posx, posy);
            new zako1(0, basetime + 20, posx + 80, posy);
            new zako1(0, basetime + 20, posx - 80, posy);
            new zako1(0, basetime + 40, posx + 100, posy);
            new zako1(0, basetime + 40, posx - 100, posy);
            new zako1(0, basetime + 60, posx + 80, posy);
            new zako1(0, basetime + 60, posx - 80, posy);

            for (int i = 0; i < 210; i++)
            {
                yield return null;
            }

            //(84/32・details＋4シーカー；cx+ポンツーン振側中に合流)
            posx = 360;
            posy = 200;
            // Five zako3 in a column near x 360, with y from 200 to 440 (posy + cx) and offsets 0,
            // 10, 20, 40, 60. A MidEnemy2 follows at offset 60.
            new zako3(0, posx, posy);
            new zako3(10, posx - 20, posy + 60);
            new zako3(20, posx + 10, posy + 120);
            new zako3(40, posx - 10, posy + 180);
            new zako3(60, posx + 20, posy + cx);
            new MidEnemy2(60, posx, 540, 270);
            //(90/32・5機連続＋詳神)
            for (int i = 0; i < 200; i++)
            {
                yield return null;
            }

            //(96/32・ゲイル＋振側×3)
            posx = 80;
            posy = 520;
            for (int i = 0; i < 2; i++)
            {
                new zako1(0, i * 20, posx + Functions.rand(-60, 60) / 100.0f, posy);
            }

            for (int i = 0; i < cx; i++)
            {
                yield return null;
            }

            posx = 360;
            posy = 520;
            // Four zako5 round x 360 and the one MidEnemy8 whose boolean is true. A 420-step pause
            // follows.
            new zako5(0, posx, posy);
            new zako5(20, posx + 30, posy);
            new zako5(40, posx - 10, posy);
            new zako5(60, posx + 20, posy);
            new MidEnemy8(0, posx, 560, true);

            for (int i = 0; i < 420; i++)
            {
                yield return null;
            }

            //(101/32・前寓者×4)
            basetime = 0;
            posx = cx;
            new MidEnemy3(basetime, posx);
            posy = 520;
            new zako1(0, basetime, posx, posy);
            new zako1(0, basetime + 20, posx + 80, posy);
            new zako1(0, basetime + 20, posx - 80, posy);
            new zako1(0, basetime + 40, posx + 100, posy);
            new zako1(0, basetime + 40, posx - 100, posy);
            new zako1(0, basetime + 60, posx + 80, posy);
            new zako1(0, basetime + 60, posx - 80, posy);

            //静止フォース数秒後前進
            for (int i = 0; i < basetime + 60; i++)
            {
                yield return null;
            }
            //(110/32・ポンツーン)
            new ItemCarrier(0, 120);

            // Five zako5 in a V round x 240, at offsets 120, 145, 145, 170, 170 with x offsets 0,
            // ±50, ±100. The wait is basetime + 50 = 170. The next block repeats the V at offsets
            // 0, 25, 50.
            basetime = 120;
            posx = cx;
            posy = 520;
            new zako5(basetime, posx, posy);
            new zako5(basetime + 25, posx - 50, posy);
            new zako5(basetime + 25, posx + 50, posy);
            new zako5(basetime + 50, posx - 100, posy);
            new zako5(basetime + 50, posx + 100, posy);

            //ミサイルと寓者が出現しつつ前進する(113/32)
            for (int i = 0; i < basetime + 50; i++)
            {
                yield return null;
            }

            posx = cx;
            posy = 520;
            new zako5(0, posx, posy);
            new zako5(25, posx - 50, posy);
            new zako5(25, posx + 50, posy);
            new zako5(50, posx - 100, posy);
            new zako5(50, posx + 100, posy);

            for (int i = 0; i < 60; i++)
            {
                yield return null;
            }

            // MidEnemy1 at x 90 and MidEnemy3 at x 220, then four zako1 from x 420 stepping right
            // by 40, with second arguments 60, 75, 90, 105. posy is still 520 from the V above.
            new MidEnemy1(0, 90);
            new MidEnemy3(0, 220);
            basetime = 60;
            posx = 420;
            for (int i = 0; i < 4; i++)
            {
                new zako1(0, basetime + i * 15, posx + i * 40, posy);
            }

            for (int i = 0; i < 135; i++)
            {
                yield return null;
            }

            // Mirror of the previous block: MidEnemy1 at x 390, MidEnemy3 at x 260, and zako1 from
            // x 60 stepping left to −60. Two MidEnemy13 are also added before the 120-step wait.
            new MidEnemy1(0, 390);
            new MidEnemy3(0, 260);
            basetime = 60;
            posx = 60;
            for (int i = 0; i < 4; i++)
            {
                new zako1(0, basetime + i * 15, posx - i * 40, posy);
            }

            new global::sample.MidEnemy.MidEnemy13(0, 180, 400);
            for (int i = 0; i < basetime + 60; i++)
            {
                yield return null;
            }

            //全方位(117/32)
            posx = 360;
            posy = 200;
            // Two rows of three zako3 round x 360. The first is at offset 0 with y near 200, the
            // second at offset 20 with y raised by 70. A MidEnemy5 comes in at offset 20.
            new zako3(0, posx, posy);
            new zako3(0, posx - 60, posy + 20);
            new zako3(0, posx + 60, posy + 20);

            posy += 70;
            new zako3(20, posx, posy);
            new zako3(20, posx - 60, posy + 20);
            new zako3(20, posx + 60, posy - 20);
            
            new MidEnemy5(20, 608, 280);

            //４つ同時色４秒で出現(119/32)
            for (int i = 0; i < 150; i++)
            {
                yield return null;
            }

            for (int i = 0; i < 8; i++)
            {
                // Eight zako4, 15 apart, at random positions: x from Functions.rand(0, 480) and y
                // from Functions.rand(cx + 40, 360), i.e. 280 to 360.
                new zako4(i * 15, Functions.rand(0, 480), Functions.rand(cx+40, 360));
            }

            for (int i = 0; i < 120; i++)
            {
                yield return null;
            }

            posx = 400;
            posy = 520;
            // Eight zako5 round x 400, 15 apart, plus MidEnemy13 at offsets 0 and 90. A 390-step
            // pause follows.
            new zako5(0, posx, posy);
            new zako5(15, posx - 30, posy);
            new zako5(30, posx + 20, posy);
            new zako5(45, posx, posy);
            new zako5(60, posx + 30, posy);
            new zako5(75, posx - 10, posy);
            new zako5(90, posx + 20, posy);
            new zako5(105, posx - 20, posy);

            new global::sample.MidEnemy.MidEnemy13(0, 340, 380);
            new global::sample.MidEnemy.MidEnemy13(90, 140, 420);

            for (int i = 0; i < 390; i++)
            {
                yield return null;
            }

            //全方位子機(左見流)(123/32･１回振って更に擦る
            posx = 360;
            posy = 520;
            for (int i = 0; i < 3; i++)
            {
                // Three rounds of a zako1 triple at x 300, 360, 420. The centre ship's second
                // argument is 0, 75, 150, and the side ships get 15 more in each round.
                new zako1(0, i * 75, posx, posy);
                new zako1(0, 15 + i * 75, posx - 60, posy);
                new zako1(0, 15 + i * 75, posx + 60, posy);
            }

            new MidEnemy12(0,340);

            //箇所をまんべなく
            for (int i = 0; i < 350; i++)
            {
                yield return null;
            }

            basetime = 0;
            posx = 160;
            // The last copy of the MidEnemy3 and seven-zako1 fan, at x 160, followed by a cx (240)
            // step wait.
            new MidEnemy3(basetime, posx);
            posy = 520;
            new zako1(0, basetime, posx, posy);
            new zako1(0, basetime + 20, posx + 80, posy);
            new zako1(0, basetime + 20, posx - 80, posy);
            new zako1(0, basetime + 40, posx + 100, posy);
            new zako1(0, basetime + 40, posx - 100, posy);
            new zako1(0, basetime + 60, posx + 80, posy);
            new zako1(0, basetime + 60, posx - 80, posy);

            for (int i = 0; i < cx; i++)
            {
                yield return null;
            }

            //(126/32前方や気パルサーが左右に)
            new MidEnemy1(0, 400);
            new MidEnemy1(45, 280);

            for (int i = 0; i < 90; i++)
            {
                yield return null;
            }

            posx = cx-60;
            for (int i = 0; i < 7; i++)
            {
                // posx holds the stop x value here: 180 − 10i. The y value is random in 280..440.
                new zako2(i * 30, zako2.Side.Left, Functions.rand(280, 440), posx - i * 10);
            }

            for (int i = 0; i < 180; i++)
            {
                yield return null;
            }

            new MidEnemy1(0, 400);
            new MidEnemy1(45, 280);

            for (int i = 0; i < 90; i++)
            {
                yield return null;
            }
            //ちょっと下がって散弾傘
            new MidEnemy4(0, 120);

            //前方およびや気パルサーを撃墜した後ゆっくり下がる(131/32)
            for (int i = 0; i < 90; i++)
            {
                yield return null;
            }

            posx = cx+100;
            posy = 380;
            new zako3(0, posx, posy);
            new zako3(0, posx - 60, posy+30);
            new zako3(0, posx + 60, posx+30);
            new zako3(0, posx - 120, posx+60);
            new zako3(0, posx + 120, posx+60);

            for (int i = 0; i < 300; i++)
            {
                yield return null;
            }

            //green touena＋辺流重巡(136/32-137/32)
            posx = 144;
            // Three zako1 rows of four again, 64 apart, in the order x 144–336, 24–216 and
            // 264–456, each followed by a 45-step wait.
            posy = 520;
            for (int i = 0; i < 4; i++)
            {
                new zako1(0, 0, posx + i * 64, posy);
            }

            for (int i = 0; i < 45; i++)
            {
                yield return null;
            }

            posx = 24;
            posy = 520;
            for (int i = 0; i < 4; i++)
            {
                new zako1(0, 0, posx + i * 64, posy);
            }

            for (int i = 0; i < 45; i++)
            {
                yield return null;
            }

            posx = 264;
            posy = 520;
            for (int i = 0; i < 4; i++)
            {
                new zako1(0, 0, posx + i * 64, posy);
            }

            for (int i = 0; i < 45; i++)
            {
                yield return null;
            }

            // MidEnemy9 at x 180 and 300 with offsets 0 and 40, and MidEnemy2 at x 400 (offset 80,
            // last argument 265) and x 80 (offset 160, last argument 275).
            new MidEnemy9(0, 180);
            new MidEnemy9(40, 300);
            new MidEnemy2(80, 400, 540, 265);
            new MidEnemy2(160, 80, 540, 275);

            basetime = 140;
            posx = 100;
            posy = 440;
            // Two zako2 lines of four: the first from the Right at offsets 140–230, the second
            // from the Left at 220–310. In both, the third argument falls 440, 380, 320, 260 and
            // the fourth 100, 95, 90, 85. The 400-step wait covers the last offset of 310.
            for (int i = 0; i < 4; i++)
            {
                new zako2(basetime + i * 30, zako2.Side.Right, posy - i * 60, posx - i * 5);
            }

            basetime = 220;
            posx = 100;
            posy = 440;
            for (int i = 0; i < 4; i++)
            {
                new zako2(basetime + i * 30, zako2.Side.Left, posy - i * 60, posx - i * 5);
            }

            for (int i = 0; i < 400; i++)
            {
                yield return null;
            }

            //アイテム（フェイントを挟む）
            new ItemCarrier(0, 240);

            // The stage music fades while the last carrier is out. The 300-step pause leaves a gap
            // before the boss track starts.
            SoundManager.FadeOutBGM(4000);
            for (int i = 0; i < 300; i++)
            {
                yield return null;
            }

            // The boss track starts with the extra argument true, bomb boss mode goes on, and
            // Boss5 is created. The loop ends when armor reaches 0 or below, or when the boss
            // reports IsEscaping, so both outcomes lead to the same result screen.
            SoundManager.PlayBGM("boss05", true);
            LightningBomb.BossMode = true;
            global::sample.Boss5.Boss5 boss = new global::sample.Boss5.Boss5();
            while (boss.armor > 0 && !boss.IsEscaping)
            {
                yield return null;
            }

            SoundManager.FadeOutBGM(4000);
            for (int i = 0; i < 120; i++)
            {
                yield return null;
            }

            // LevelResult for level 5. The branch is chosen only after its deadFlag is set, so the
            // result display finishes first whatever the outcome.
            LevelResult result = new LevelResult(level);
            while (!result.deadFlag)
            {
                yield return null;
            }

            // Escape outcome, checked only after the result screen. It shows MISSION FAILED, then
            // goes to name registration in Play mode with the score, level and
            // GameVariables.Level, or to the title screen otherwise.
            if (boss.IsEscaping)
            {
                for (int i = 0; i < 90; i++)
                {
                    yield return null;
                }

                FloatingText ft;
                ft = new FloatingText(cx, 240, "MISSION FAILED", Align.center);

                // The banner is a WhitePlain sprite tinted black at alpha 0.5 and stretched by 480
                // × 32 behind the text. The same setup is repeated in both cleared branches.
                messageBack = new Sprite(cx, 235, 195, Sprite.WhitePlain, 0);
                messageBack.Red = messageBack.Green = messageBack.Blue = 0;
                messageBack.Alpha = 0.5f;
                messageBack.magniX = 480;
                messageBack.magniY = 32;
                messageBack.HasShadow = false;

                for (int i = 0; i < 200; i++)
                {
                    // The text's X is reassigned on every step to clipped.Left + 180, keeping it
                    // tied to the clip rectangle's left edge while the banner is shown.
                    ft.X = clipped.Left + 180;
                    yield return null;
                }

                if (GameVariables.Mode == GameMode.Play)
                    MainObject.sceneManager.MoveTo(new NameRegisterScene(GameVariables.Score, level, GameVariables.Level));
                else
                    MainObject.sceneManager.MoveTo(new TitleScene());
                // After MoveTo, the coroutine parks in an endless yield loop instead of ending, so
                // execution never falls through to the code below.
                while (true)
                {
                    yield return null;
                }
            }

            // Both remaining outcomes first wait for boss.BossELaunchOK.
            while (!boss.BossELaunchOK)
            {
                yield return null;
            }

            // Picks the ending: a continued run or a nonzero GameVariables.Level ends with Boss5,
            // and only a run with no continue and Level 0 goes on to BossE. Example: Level 0 with
            // a continue takes this branch and reaches Ending in Play mode, while Level 2 without
            // a continue also takes it but goes to name registration.
            if (GameVariables.HasContinued || GameVariables.Level != 0)
            {
                while (!boss.deadFlag)
                {
                    yield return null;
                }

                FloatingText ft;
                ft = new FloatingText(cx, 240, "MISSION CLEARED", Align.center);

                messageBack = new Sprite(cx, 235, 195, Sprite.WhitePlain, 0);
                messageBack.Red = messageBack.Green = messageBack.Blue = 0;
                messageBack.Alpha = 0.5f;
                messageBack.magniX = 480;
                messageBack.magniY = 32;
                messageBack.HasShadow = false;

                // The player ship switches to its clear movement after the banner appears and
                // before the 300-step display.
                MyShip.PlayerShip.TransitToGameClearMove();

                for (int i = 0; i < 300; i++)
                {
                    ft.X = clipped.Left + 180;
                    yield return null;
                }

                // The braceless nesting matters when editing: the inner else pairs with the Level
                // test, and the outer else with the Mode test.
                if (GameVariables.Mode == GameMode.Play)
                    if (GameVariables.Level == 0)
                        MainObject.sceneManager.MoveTo(new Ending());
                    else
                        MainObject.sceneManager.MoveTo(new NameRegisterScene(GameVariables.Score, level, GameVariables.Level));
                else
                    MainObject.sceneManager.MoveTo(new TitleScene());
                while (true)
                {
                    yield return null;
                }
            }
            else
            {
                //BossE
                global::sample.BossE.BossE bossE;
                // As soon as BossE exists, continuing is disabled for the rest of the run.
                bossE = new global::sample.BossE.BossE();
                GameVariables.IsContinueAllowed = false;

                // Waits until bossE.y reaches at least 600, then 60 more steps, before the scroll
                // speed changes and the BossE track starts.
                while (bossE.y < 600)
                {
                    yield return null;
                }

                for (int i = 0; i < 60; i++)
                {
                    yield return null;
                }

                // backGround is the shared stage background. Its scroll speed is changed twice: to
                // (4, 0.2f) here, and to (8, 1) once BossE enters its second state.
                StageScene.backGround.ChangeScrollSpeed(4, 0.2f);
                SoundManager.PlayBGM("bossE", true);

                // Testing deadFlag as well ends this loop if BossE dies without entering its
                // second state, and the following loop then exits at once.
                while (!bossE.IsSecondState && !bossE.deadFlag)
                {
                    yield return null;
                }

                StageScene.backGround.ChangeScrollSpeed(8, 1);

                while (!bossE.deadFlag)
                {
                    yield return null;
                }

                // After BossE is destroyed, the music fades and a 600-step pause runs, longer than
                // the 120 used after Boss5.
                SoundManager.FadeOutBGM(4000);
                for (int i = 0; i < 600; i++)
                {
                    yield return null;
                }

                FloatingText ft;
                ft = new FloatingText(cx, 240, "MISSION COMPLETED!", Align.center);

                messageBack = new Sprite(cx, 235, 195, Sprite.WhitePlain, 0);
                messageBack.Red = messageBack.Green = messageBack.Blue = 0;
                messageBack.Alpha = 0.5f;
                messageBack.magniX = 480;
                messageBack.magniY = 32;
                messageBack.HasShadow = false;

                MyShip.PlayerShip.TransitToGameClearMove();

                for (int i = 0; i < 300; i++)
                {
                    ft.X = clipped.Left + 180;
                    yield return null;
                }

                // This branch is entered only with Level 0, so Play mode always leads to Ending
                // here and name registration is never offered.
                if (GameVariables.Mode == GameMode.Play)
                    MainObject.sceneManager.MoveTo(new Ending());
                else
                    MainObject.sceneManager.MoveTo(new TitleScene());
                while (true)
                {
                    yield return null;
                }
            }
        }

        /// <summary>
        /// Calls base.Destroy first, then disposes the banner if it was created. Stage assets and
        /// game objects are freed only when the next scene is TitleScene, NameRegisterScene or
        /// Ending; for any other next scene, every texture and sound stays loaded.
        /// </summary>
        public override void Destroy(Scene NextScene)
        {
            base.Destroy(NextScene);
            // messageBack is non-null only if one of the end branches ran.
            if (messageBack != null) messageBack.Dispose();

            if (NextScene is TitleScene || NextScene is NameRegisterScene
                || NextScene is Ending)
            {
                //キャラ
                DeleteAllGameObjects();

                // Game objects are removed before the common resources are disposed and the stage
                // textures are deleted.
                disposeCommonResource();
                Sprite.deleteTexture("zako1");
                Sprite.deleteTexture("zako2");
                Sprite.deleteTexture("zako3");
                Sprite.deleteTexture("zako4");
                Sprite.deleteTexture("zako5");
                Sprite.deleteTexture("midEnemy1");
                Sprite.deleteTexture("midEnemy2");
                Sprite.deleteTexture("midEnemy3");
                Sprite.deleteTexture("midEnemy4");
                Sprite.deleteTexture("midEnemy5");
                Sprite.deleteTexture("midEnemy5cover");
                Sprite.deleteTexture("midEnemy6");
                Sprite.deleteTexture("midEnemy8");
                Sprite.deleteTexture("midEnemy9");
                Sprite.deleteTexture("midEnemy10");
                Sprite.deleteTexture("midEnemy12");
                Sprite.deleteTexture("midEnemy13");
                Sprite.deleteTexture("boss5");
                Sprite.deleteTexture("superCannon");
                Sprite.deleteTexture("chargeEffect");
                Sprite.deleteTexture("superCannonBullet");
                Sprite.deleteTexture("bossE");
                Sprite.deleteTexture("bossEExhaust");

                // The music is stopped before the three tracks and two sound effects are removed.
                SoundManager.StopBGM();
                SoundManager.RemoveBGM("bgm05");
                SoundManager.RemoveBGM("boss05");
                SoundManager.RemoveBGM("bossE");
                SoundManager.RemoveSE("SECharge");
                SoundManager.RemoveSE("SESuperCannon");
            }
        }
    }
}
