/*
 * Runs stage 4 as a coroutine. SceneList loads the stage's sprites and music, sets up the player
 * only when the stage is not reached from Stage3, and then spawns waves of enemies and item
 * carriers separated by runs of yield return null, each of which gives control back until the
 * coroutine is resumed. After the waves it fades the music, spawns the boss and waits on its
 * deadFlag, waits on a LevelResult the same way, and moves to Stage5. Destroy then frees resources
 * according to the next scene, so the loads at the top of SceneList and the deletes in Destroy
 * belong together.
 */
using System.Collections;
using System.Collections.Generic;
using Tao.OpenGl;
using SdlDotNet;
using System.Windows.Forms;
using sample.MidEnemy;
using static sample.sample;

namespace sample.Scenes
{
	/// <summary>
	/// A StageScene whose whole timeline lives in the SceneList iterator, with Destroy releasing
	/// what SceneList loaded.
	/// </summary>
	class Stage4 : StageScene
	{
		/// <summary>
		/// Enemy timing is counted in resumes, not in time: a loop of N yield return null
		/// statements holds the script for N resumes before the next group is created. Lengthening
		/// or shortening any wait shifts every wave after it.
		/// </summary>
		protected override System.Collections.IEnumerator SceneList()
		{
			// Common resources loaded here are released by disposeCommonResource in Destroy, but
			// only when the next scene is the title or name entry.
			loadCommonResource();
			
			// Each name loaded here is either deleted by name in Destroy or left loaded; adding a
			// new enemy type needs a matching load here and a decision about its delete there.
			Sprite.load("zako2");
			Sprite.load("zako4");
			Sprite.load("zako5");
			Sprite.load("midEnemy6");
			Sprite.load("midEnemy9");
			Sprite.load("midEnemy12");
			Sprite.load("midEnemy13");
			Sprite.load("mine");
			Sprite.load("boss4");
			Sprite.load("carrierCraft1");
			
			// Both tracks are loaded up front so that PlayBGM("bgm04") and, much later,
			// PlayBGM("boss04") need no loading in the middle of the stage. Destroy removes both
			// on either exit path.
			SoundManager.LoadBGM("bgm04");
			SoundManager.LoadBGM("boss04");
			
			// A single yield between loading and setup lets the scene give control back once after
			// the heavy loading, before anything game-related is created.
			yield return null;
			
			level = 4;
			
			// Cleared for the wave section and set to true only just before the boss is created,
			// so the bomb sees the boss phase from that point on.
			LightningBomb.BossMode = false;
			
			// The loading message is hidden only after the yield above, so it stays visible for
			// the whole loading step.
			StageScene.loadingMessage.Visible = false;
			
			// Coming from Stage3, the ship, background, HUD, bullet speeds and rank carry over.
			// From any other scene this block builds them fresh. MyShip.Init runs before the new
			// MyShip is constructed.
			if ( !(MainObject.sceneManager.lastScene is Stage3) )
			{
				MyShip.Init();
				new MyShip(50, 0, 240f, 0f);
				StageScene.backGround = new Cloud(-200f);
				new HUD();
				// Two enemy bullet speeds are set here only on the fresh-start path; from Stage3
				// they keep whatever values that stage left.
				Enemy.nBulletVel = 6.0f;
				Enemy.lBulletVel = 6.75f;
				
				// ランクをいじる
				GameVariables.RankManager.setRank(1.5f);
				// Seven power-ups on a fresh start, with first arguments 30, 45, 60, 75, 90, 105
				// and 120 (30+15*i for i = 0 to 6).
				for (int i=0; i<7; i++)
				{
					new PowerUpItem(30+15*i, 240, 240);
				}
			}
			
			// count is the shared wait counter that every delay loop below resets to 0. posx is
			// reused as the base first-position argument for each group.
			int count = 0;
			int posx = 0;
			
			// Music starts before the first wait, so the 200-resume lead-in before the first
			// ItemCarrier plays over bgm04.
			SoundManager.PlayBGM("bgm04");
			
			#region わんこ
			for (count=0; count<200; count++) yield return null;
			new ItemCarrier(0, 240);
			
			for (count=0; count<200; count++) yield return null;
			
			// Each group is written as a base posx plus small offsets. With posx = 120, the six
			// zako5 get 120, 90, 150, 110, 170 and 60 as their second argument, spreading them
			// around 120.
			posx = 120;
			new zako5(0, posx, 520);
			new zako5(30, posx-30, 520);
			new zako5(40, posx+30, 520);
			new zako5(60, posx-10, 520);
			new zako5(70, posx+50, 520);
			new zako5(80, posx-60, 520);
			for (count=0; count<100; count++) yield return null;
			
			posx = 360;
			new zako5(0, posx, 520);
			new zako5(20, posx+30, 520);
			new zako5(40, posx-50, 520);
			new zako5(60, posx+10, 520);
			new zako5(75, posx+80, 520);
			new zako5(85, posx-120, 520);
			new zako5(95, posx-20, 520);
			new zako5(100, posx, 520);
			for (count=0; count<85; count++) yield return null;
			
			// zako2 takes a Side value in its second argument; this group all uses Side.Left, and
			// later groups mix or switch to Side.Right.
			new zako2(0,  zako2.Side.Left,  300, 180);
			new zako2(20, zako2.Side.Left,  250, 170);
			new zako2(40, zako2.Side.Left,  320, 160);
			new zako2(60, zako2.Side.Left,  220, 190);
			for (count=0; count<60; count++) yield return null;
			
			posx = 120;
			new zako5(0, posx, 520);
			new zako5(20, posx-20, 520);
			new zako5(40, posx+30, 520);
			new zako5(55, posx+50, 520);
			
			// The zako5 above and these zako4 are created together with no wait between them; only
			// their first arguments differ, 0 to 55 for the zako5 and 60 to 125 for the zako4.
			posx = 180;
			new zako4(60, posx, 400);
			new zako4(90, posx+20, 380);
			new zako4(95, posx-30, 400);
			new zako4(120, posx, 420);
			new zako4(125, posx-50, 400);
			
			// posx is set here but used only after the 200-resume wait, for the three MidEnemy9 at
			// 220, 160 and 280.
			posx = 220;
			for (count=0; count<200; count++) yield return null;
			new MidEnemy9(0, posx);
			new MidEnemy9(120, posx-60);
			new MidEnemy9(210, posx+60);
			
			for (count=0; count<210; count++) yield return null;
			
			posx = 480;
			// x is the third argument here, for example 240, 230, 245, 240 and 235 in this group.
			// Further down the same variable becomes the base of the first argument instead.
			int x = 240;
			new zako4(0, posx, x);
			new zako4(20, posx-20, x-10);
			new zako4(30, posx+20, x+5);
			new zako4(40, posx-40, x);
			new zako4(50, posx+10, x-5);
			for (count=0; count<70; count++) yield return null;
			
			new zako2(  0, zako2.Side.Left,  400, 120);
			new zako2( 20, zako2.Side.Right, 380, 140);
			new zako2( 40, zako2.Side.Left,  360, 140);
			
			new zako2( 60, zako2.Side.Right, 400, 180);
			new zako2( 70, zako2.Side.Left,  320, 180);
			new zako2( 80, zako2.Side.Right, 360, 120);
			for (count=0; count<120; count++) yield return null;
			
			// ItemCarrier appears at intervals through the stage, each time alone with only a
			// second argument that changes (240, 180, 300, 240, 380, 320, 140, 380, 240).
			new ItemCarrier(0, 180);
			for (count=0; count<200; count++) yield return null;
			
			posx = 240;
			new zako5(0, posx, 520);
			new zako5(15, posx+20, 520);
			new zako5(15, posx-20, 520);
			new zako5(30, posx-40, 520);
			new zako5(35, posx+10, 520);
			new zako5(40, posx-10, 520);
			// MidEnemy13 is created in the same step as this zako5 group and is followed by a
			// 400-resume wait, one of the longer pauses.
			new MidEnemy13(0, 280, 400);
			for (count=0; count<400; count++) yield return null;
			
			posx = 225;
			// MidEnemy6 takes four arguments; the third is 560 for every MidEnemy6 in this file,
			// while the fourth varies between 250 and 290.
			new MidEnemy6(0, posx, 560, 270);
			new MidEnemy6(30, posx+60, 560, 280);
			new MidEnemy6(32, posx-55, 560, 260);
			for (count=0; count<120; count++) yield return null;
			
			new zako2(0, zako2.Side.Right, 440, 180);
			new zako2(0, zako2.Side.Right, 400, 170);
			new zako2(0, zako2.Side.Right, 380, 150);
			
			new zako2(30, zako2.Side.Right, 420, 120);
			new zako2(30, zako2.Side.Right, 360, 110);
			
			new zako2(75, zako2.Side.Right, 440, 120);
			new zako2(75, zako2.Side.Right, 400,  90);
			new zako2(75, zako2.Side.Right, 360,  80);
			new zako2(75, zako2.Side.Right, 320,  90);
			for (count=0; count<50; count++) yield return null;
			
			new zako2(0, zako2.Side.Left, 320, 150);
			new zako2(0, zako2.Side.Left, 280, 160);
			
			new zako2(30, zako2.Side.Left, 260, 110);
			new zako2(30, zako2.Side.Left, 220, 100);
			new zako2(30, zako2.Side.Left, 280, 110);
			
			new zako2(60, zako2.Side.Left, 270, 100);
			new zako2(60, zako2.Side.Left, 240,  90);
			for (count=0; count<60; count++) yield return null;
			
			new MidEnemy13(0, 140, 400);
			posx = 400;
			x = 250;
			// From here the first arguments and the following wait share the base x. With x = 250
			// the zako5 get 250 to 340, and the wait is x+180 = 430 resumes.
			new zako5(x, posx, 520);
			new zako5(x+20, posx-10, 520);
			new zako5(x+30, posx+20, 520);
			new zako5(x+50, posx-30, 520);
			new zako5(x+60, posx+10, 520);
			new zako5(x+80, posx-50, 520);
			new zako5(x+85, posx, 520);
			new zako5(x+90, posx+60, 520);
			// Changing x above changes this wait as well, which keeps the gap after the group the
			// same.
			for (count=0; count<x+180; count++) yield return null;
			
			// x goes back to being the third argument, with values 352 to 368 around 360.
			posx = 100;
			x = 360;
			new zako4(0, posx, x);
			new zako4(15, posx+30, x+5);
			new zako4(18, posx-28, x-3);
			new zako4(30, posx+10, x-4);
			new zako4(33, posx+40, x+8);
			new zako4(45, posx-80, x+2);
			// The last zako4 of the group uses a literal 400 instead of a posx offset.
			new zako4(55, 400, x);
			for (count=0; count<60; count++) yield return null;
			
			posx = 300;
			new MidEnemy9(0, posx);
			new MidEnemy9(60, posx+60);
			// With x = 100 the zako2 first arguments run from 100 to 160, and the wait below is
			// x+60 = 160 resumes.
			x = 100;
			new zako2(x,    zako2.Side.Left, 400, 180);
			new zako2(x+10, zako2.Side.Left, 360, 170);
			new zako2(x+30, zako2.Side.Left, 320, 140);
			new zako2(x+35, zako2.Side.Left, 400, 130);
			new zako2(x+40, zako2.Side.Left, 360, 90);
			new zako2(x+60, zako2.Side.Left, 320, 100);
			for (count=0; count<x+60; count++) yield return null;
			
			new MidEnemy13(0, 200, 400);
			x = 260;
			posx = 480;
			// posy is declared only for this group, which uses 520 through it rather than as a
			// literal.
			int posy = 520;
			new zako5(x,    posx, posy);
			new zako5(x,    posx-40, posy);
			new zako5(x+20, posx+10, posy);
			new zako5(x+22, posx-30, posy);
			new zako5(x+40, posx+30, posy);
			new zako5(x+43, posx-10, posy);
			new zako5(x+61, posx, posy);
			// x = 260, so the wait is 350 resumes, while the group's first arguments reach 321.
			for (count=0; count<x+90; count++) yield return null;
			new ItemCarrier(0, 300);
			for (count=0; count<240; count++) yield return null;
			
			posx = 150;
			x = 60;
			// Two diamonds of four MidEnemy6: the first arguments are x, x+30, x+30 and x+60, and
			// the second arguments are the base, minus 60, plus 60 and the base again.
			new MidEnemy6(x,    posx, 560, 270);
			new MidEnemy6(x+30, posx-60, 560, 270);
			new MidEnemy6(x+30, posx+60, 560, 270);
			new MidEnemy6(x+60, posx, 560, 270);
			
			posx = 330;
			x = 180;
			new MidEnemy6(x,    posx, 560, 270);
			new MidEnemy6(x+30, posx+60, 560, 270);
			new MidEnemy6(x+30, posx-60, 560, 270);
			new MidEnemy6(x+60, posx, 560, 270);
			
			new MidEnemy12(0, 200);
			// At 1200 resumes, the longest single wait in the wave section, it follows the first
			// MidEnemy12.
			for (count=0; count<1200; count++) yield return null;
			
			posx = 60;
			new zako5(0, posx, 520);
			new zako5(30, posx-30, 520);
			new zako5(35, posx+25, 520);
			new zako5(60, posx+35, 520);
			new zako5(65, posx-40, 520);
			new zako5(90, posx, 520);
			
			posx = 420;
			new zako5(0, posx, 520);
			new zako5(30, posx-30, 520);
			new zako5(35, posx+40, 520);
			new zako5(60, posx, 520);
			new zako5(90, posx-20, 520);
			new zako5(95, posx+35, 520);
			
			for (count=0; count<180; count++) yield return null;
			
			posx = 240;
			new zako4(0, posx-60, 380);
			new zako4(15, posx+60, 380);
			new zako4(30, posx-40, 360);
			new zako4(45, posx+80, 370);
			new zako4(60, posx-80, 400);
			new zako4(75, posx+20, 360);
			
			// x = 60 gives the MidEnemy9 first arguments 60, 105 and 150, and a wait of x+240 =
			// 300 resumes.
			x = 60;
			new MidEnemy9(x,    120);
			new MidEnemy9(x+45, 360);
			new MidEnemy9(x+90, 240);
			
			for (count=0; count<x+240; count++) yield return null;
			new ItemCarrier(0, 240);
			new MidEnemy12(0, 300);
			
			for (count=0; count<180; count++) yield return null;
			
			new MidEnemy6(0,   90, 560, 270);
			new MidEnemy6(20,  190, 560, 270);
			new MidEnemy6(40,  290, 560, 270);
			new MidEnemy6(60,  390, 560, 270);
			
			for (count=0; count<360; count++) yield return null;
			
			new zako2(0,   zako2.Side.Left, 400, 180);
			new zako2(5,   zako2.Side.Left, 360, 160);
			new zako2(10,  zako2.Side.Left, 320, 170);
			
			new zako2(60,  zako2.Side.Left, 340, 140);
			new zako2(65,  zako2.Side.Left, 380, 130);
			new zako2(70,  zako2.Side.Left, 300, 120);
			new zako2(75,  zako2.Side.Left, 260, 130);
			
			new zako2(125, zako2.Side.Left, 320, 100);
			new zako2(130, zako2.Side.Left, 370, 90);
			new zako2(135, zako2.Side.Left, 410, 80);
			
			// This wait comes before posx is assigned, so the zako4 line below is built only after
			// 150 resumes.
			for (count=0; count<150; count++) yield return null;
			posx = 100;
			// Nine zako4 share a second argument near 100 and a third near 240, with first
			// arguments spread from 0 to 280.
			new zako4(0, posx, 240);
			new zako4(40, posx+20, 235);
			new zako4(70, posx-10, 230);
			new zako4(120, posx+10, 240);
			new zako4(150, posx, 245);
			new zako4(180, posx-10, 235);
			new zako4(230, posx, 240);
			new zako4(255, posx-20, 230);
			new zako4(280, posx+30, 235);
			
			for (count=0; count<360; count++) yield return null;
			new MidEnemy13(0, 200, 400);
			for (count=0; count<480; count++) yield return null;
			new ItemCarrier(0, 380);
			for (count=0; count<240; count++) yield return null;
			
			new zako5(0,   100, 520);
			new zako5(20,  380, 520);
			new zako5(40,  120, 520);
			new zako5(60,  410, 520);
			new zako5(80,  350, 520);
			new zako5(100, 60, 520);
			new zako5(120, 400, 520);
			new zako5(140, 110, 520);
			
			new zako5(180, 100, 520);
			new zako5(200, 380, 520);
			
			// Two MidEnemy9 and a MidEnemy13 are created in the same step as the ten zako5 above.
			new MidEnemy9(0, 200);
			new MidEnemy9(60, 280);
			new MidEnemy13(90, 180, 400);
			for (count=0; count<360; count++) yield return null;
			
			new MidEnemy6(0, 380, 560, 250);
			new MidEnemy6(60, 340, 560, 250);
			for (count=0; count<200; count++) yield return null;
			
			new MidEnemy6(0, 390, 560, 270);
			new MidEnemy6(35, 320, 560, 270);
			new MidEnemy6(70, 260, 560, 270);
			new MidEnemy6(105, 340, 560, 270);
			for (count=0; count<135; count++) yield return null;
			
			new MidEnemy9(0, 390);
			new MidEnemy9(90, 280);
			for (count=0; count<120; count++) yield return null;
			
			new MidEnemy6(0, 100, 560, 290);
			new MidEnemy6(45, 120, 560, 270);
			new MidEnemy6(90, 60, 560, 290);
			new MidEnemy6(135, 150, 560, 270);
			new zako4(15, 440, 360);
			new zako4(45, 420, 380);
			new zako4(75, 400, 370);
			new zako4(105, 460, 360);
			for (count=0; count<150; count++) yield return null;
			
			new MidEnemy9(0, 150);
			new MidEnemy9(75, 200);
			new MidEnemy6(100, 360, 560, 255);
			new MidEnemy6(150, 320, 560, 255);
			new MidEnemy6(180, 380, 560, 255);
			for (count=0; count<250; count++) yield return null;
			new MidEnemy12(0, 240);
			
			// x = 90 offsets eight MidEnemy6 to first arguments 90 to 275 in pairs. The wait is
			// x+450 = 540 resumes.
			x = 90;
			new MidEnemy6(x+0,   220, 560, 270);
			new MidEnemy6(x+20,  230, 560, 270);
			new MidEnemy6(x+50,  120, 560, 270);
			new MidEnemy6(x+70,  110, 560, 270);
			new MidEnemy6(x+110, 320, 560, 270);
			new MidEnemy6(x+130, 310, 560, 270);
			new MidEnemy6(x+180, 210, 560, 270);
			new MidEnemy6(x+185, 270, 560, 270);
			for (count=0; count<x+450; count++) yield return null;
			
			posx = 100;
			new MidEnemy6(0,  posx,    560, 270);
			new MidEnemy6(40, posx-10, 560, 270);
			new MidEnemy6(80, posx+10, 560, 270);
			
			// x = 240 gives the second trio first arguments 240, 280 and 320, and the wait is
			// 240+350 = 590 resumes.
			x = 240;
			posx = 380;
			new MidEnemy6(x,     posx,    560, 270);
			new MidEnemy6(x+40,  posx-10, 560, 270);
			new MidEnemy6(x+80,  posx+10, 560, 270);
			for (count=0; count<x+350; count++) yield return null;
			
			posx = 120;
			new zako5(0,   posx, 520);
			new zako5(15,  posx-30, 520);
			new zako5(30,  posx+25, 520);
			new zako5(60,  posx-10, 520);
			new zako5(75,  posx, 520);
			new zako5(90,  posx+20, 520);
			for (count=0; count<300; count++) yield return null;
			
			new MidEnemy6(0,  135, 560, 265);
			new MidEnemy6(30, 145, 560, 270);
			new MidEnemy6(60, 135, 560, 265);
			new MidEnemy6(90, 145, 560, 270);
			
			// x = 70 for the zako5 first arguments (70 to 145) and for the wait of 220 resumes.
			// The same pattern repeats further on with posx 180 and a fixed 300-resume wait.
			x = 70;
			posx = 300;
			new zako5(x,    posx, 520);
			new zako5(x+15, posx+30, 520);
			new zako5(x+30, posx, 520);
			new zako5(x+45, posx-20, 520);
			new zako5(x+60, posx+10, 520);
			new zako5(x+75, posx-30, 520);
			for (count=0; count<x+150; count++) yield return null;
			
			new MidEnemy6(0,  330, 560, 275);
			new MidEnemy6(30, 320, 560, 270);
			new MidEnemy6(60, 330, 560, 275);
			new MidEnemy6(90, 320, 560, 270);
			
			x = 70;
			posx = 180;
			new zako5(x,    posx, 520);
			new zako5(x+15, posx+30, 520);
			new zako5(x+30, posx, 520);
			new zako5(x+45, posx-20, 520);
			new zako5(x+60, posx+10, 520);
			new zako5(x+75, posx-30, 520);
			for (count=0; count<300; count++) yield return null;
			
			new ItemCarrier(0, 320);
			for (count=0; count<360; count++) yield return null;
			
			// Four waves made only of MidEnemy9 follow, with waits of 310, 330, 405 and 500
			// resumes.
			new MidEnemy9(0, 200);
			new MidEnemy9(45, 100);
			new MidEnemy9(90, 320);
			new MidEnemy9(135, 150);
			for (count=0; count<310; count++) yield return null;
			
			new MidEnemy9(0, 305);
			new MidEnemy9(30, 175);
			new MidEnemy9(90, 400);
			new MidEnemy9(125, 120);
			for (count=0; count<330; count++) yield return null;
			
			new MidEnemy9(0,   240);
			new MidEnemy9(45,  100);
			new MidEnemy9(90,  300);
			new MidEnemy9(180, 380);
			new MidEnemy9(220, 260);
			new MidEnemy9(265, 100);
			for (count=0; count<405; count++) yield return null;
			
			new MidEnemy9(0,   360);
			new MidEnemy9(30,  240);
			new MidEnemy9(60,  120);
			new MidEnemy9(160, 300);
			new MidEnemy9(175, 180);
			for (count=0; count<500; count++) yield return null;
			
			new ItemCarrier(0, 140);
			for (count=0; count<360; count++) yield return null;
			
			x = 100;
			new MidEnemy6(x,    260, 560, 270);
			new MidEnemy6(x+40, 350, 560, 270);
			new MidEnemy6(x+40, 160, 560, 270);
			new MidEnemy6(x+80, 240, 560, 270);
			
			new zako5(x+80,  60, 520);
			new zako5(x+100, 100, 520);
			new zako5(x+120, 20, 520);
			new zako5(x+130, 80, 520);
			new zako5(x+140, 40, 520);
			new zako5(x+80,  420, 520);
			new zako5(x+100, 380, 520);
			new zako5(x+120, 460, 520);
			
			new MidEnemy12(0, 330);
			
			// Three blocks with x = 500, 750 and 1000. Each block is one MidEnemy9 at x and four
			// zako2 at x+30 to x+120, all created in the same step.
			x = 500;
			new MidEnemy9(x, 120);
			new zako2(x+30, zako2.Side.Left, 380, 180);
			new zako2(x+60, zako2.Side.Left, 440, 170);
			new zako2(x+90, zako2.Side.Left, 360, 150);
			new zako2(x+120, zako2.Side.Left, 420, 160);
			
			x = 750;
			new MidEnemy9(x, 100);
			new zako2(x+30, zako2.Side.Left, 380, 180);
			new zako2(x+60, zako2.Side.Left, 440, 170);
			new zako2(x+90, zako2.Side.Left, 360, 150);
			new zako2(x+120, zako2.Side.Left, 420, 160);
			
			x = 1000;
			new MidEnemy9(x, 140);
			new zako2(x+30, zako2.Side.Left, 380, 180);
			new zako2(x+60, zako2.Side.Left, 440, 170);
			new zako2(x+90, zako2.Side.Left, 360, 150);
			new zako2(x+120, zako2.Side.Left, 420, 160);
			
			// x holds 1000 from the last block, so this waits 1400 resumes.
			for (count=0; count<x+400; count++) yield return null;
			
			new zako4(0, 180, 400);
			new zako4(20, 390, 400);
			new zako4(40, 165, 380);
			new zako4(60, 390, 400);
			// These zako4 use second arguments outside 0 to 480, such as -20 and 500, for the same
			// off-edge entry described before the last zako4 group.
			new zako4(80, -20, 120);
			new zako4(100, 500, 120);
			new zako4(120, -40, 140);
			new zako4(140, 520, 140);
			for (count=0; count<80; count++) yield return null;
			
			new ItemCarrier(0, 380);
			new MidEnemy12(0, 150);
			for (count=0; count<120; count++) yield return null;
			
			new zako5(0,   180, 520);
			new zako5(20,  300, 520);
			new zako5(40,  160, 520);
			new zako5(60,  320, 520);
			new zako5(80,  170, 520);
			new zako5(100, 330, 520);
			
			new MidEnemy6(30,  240, 560, 270);
			new MidEnemy6(45,  210, 560, 270);
			new MidEnemy6(80,  120, 560, 270);
			new MidEnemy6(95,  150, 560, 270);
			new MidEnemy6(130, 300, 560, 270);
			new MidEnemy6(145, 330, 560, 270);
			new MidEnemy9(250, 300);
			for (count=0; count<400; count++) yield return null;
			
			new MidEnemy13(0, 360, 380);
			for (count=0; count<200; count++) yield return null;
			
			new zako4(0,   480, 240);
			new zako4(30,  440, 240);
			new zako4(60,  520, 240);
			new zako4(90,  480, 240);
			for (count=0; count<660; count++) yield return null;
			
			new zako2(0,  zako2.Side.Right, 440, 180);
			new zako2(5,  zako2.Side.Right, 360, 160);
			new zako2(10, zako2.Side.Right, 320, 170);
			new zako2(15, zako2.Side.Right, 400, 180);
			
			// x builds up over three subgroups: 40, then 75, then 105. The wait below is therefore
			// 105+90 = 195 resumes.
			x = 40;
			new zako2(x,    zako2.Side.Right, 460, 170);
			new zako2(x+5,  zako2.Side.Right, 380, 160);
			new zako2(x+10, zako2.Side.Right, 420, 150);
			
			x += 35;
			new zako2(x,    zako2.Side.Right, 400, 150);
			new zako2(x+5,  zako2.Side.Right, 320, 140);
			
			x += 30;
			new zako2(x,    zako2.Side.Right, 460, 140);
			new zako2(x+5,  zako2.Side.Right, 380, 120);
			new zako2(x+10, zako2.Side.Right, 420, 130);
			new zako2(x+15, zako2.Side.Right, 320, 120);
			new zako2(x+20, zako2.Side.Right, 400, 140);
			for (count=0; count<x+90; count++) yield return null;
			
			new zako2(0,  zako2.Side.Left, 420, 180);
			new zako2(5,  zako2.Side.Left, 300, 180);
			new zako2(10, zako2.Side.Left, 340, 160);
			new zako2(15, zako2.Side.Left, 380, 170);
			
			x = 40;
			new zako2(x,    zako2.Side.Left, 440, 170);
			new zako2(x+5,  zako2.Side.Left, 320, 160);
			new zako2(x+10, zako2.Side.Left, 360, 150);
			new zako2(x+15, zako2.Side.Left, 400, 170);
			
			// The Left mirror of the Right block above, with steps of 40 and 30 taking x to 110.
			// The wait after it is a fixed 500.
			x += 40;
			new zako2(x, zako2.Side.Left, 400, 150);
			
			x += 30;
			new zako2(x, zako2.Side.Left, 460, 140);
			new zako2(x+5,  zako2.Side.Left, 380, 120);
			new zako2(x+10, zako2.Side.Left, 420, 130);
			new zako2(x+15, zako2.Side.Left, 320, 120);
			new zako2(x+20, zako2.Side.Left, 400, 140);
			
			new MidEnemy12(0,   120);
			// Two MidEnemy12 are created together, with first arguments 0 and 550.
			new MidEnemy12(550, 300);
			for (count=0; count<500; count++) yield return null;
			
			new zako2(0,   zako2.Side.Right, 400, 180);
			new zako2(20,  zako2.Side.Right, 440, 170);
			new zako2(40,  zako2.Side.Right, 360, 160);
			new zako2(60,  zako2.Side.Right, 200, 140);
			new zako2(80,  zako2.Side.Right, 160, 130);
			new zako2(100, zako2.Side.Right, 180, 130);
			new zako2(120, zako2.Side.Right, 400, 150);
			new zako2(140, zako2.Side.Right, 440, 130);
			// At 1000 resumes, the second-longest wait, it comes before the long zako5 stream.
			for (count=0; count<1000; count++) yield return null;
			
			posx = 100;
			// Fifteen zako5 with first arguments every 30 from 0 to 420; the 450-resume wait that
			// follows is 30 more than the last of them.
			new zako5(0,   posx, 520);
			new zako5(30,  posx-20, 520);
			new zako5(60,  posx+10, 520);
			new zako5(90,  posx+50, 520);
			new zako5(120, posx, 520);
			new zako5(150, posx-30, 520);
			new zako5(180, posx-10, 520);
			new zako5(210, posx+20, 520);
			new zako5(240, posx, 520);
			new zako5(270, posx+20, 520);
			new zako5(300, posx-10, 520);
			new zako5(330, posx+30, 520);
			new zako5(360, posx, 520);
			new zako5(390, posx-30, 520);
			new zako5(420, posx+10, 520);
			for (count=0; count<450; count++) yield return null;
			
			new MidEnemy9(0,  220);
			new MidEnemy9(60, 100);
			new MidEnemy9(60, 310);
			for (count=0; count<300; count++) yield return null;
			
			// Three passes with x = 0, 100 and 200, each adding four MidEnemy6 at first arguments
			// x to x+45 and second arguments 120, 200, 280 and 360.
			for (int i=0; i<3; i++)
			{
				x = i*100;
				new MidEnemy6(x,    120, 560, 270);
				new MidEnemy6(x+15, 200, 560, 270);
				new MidEnemy6(x+30, 280, 560, 270);
				new MidEnemy6(x+45, 360, 560, 270);
			}
			// x keeps its last loop value, 200, so this waits 300 resumes.
			for (count=0; count<x+100; count++) yield return null;
			
			new zako4(0,   200, 400);
			new zako4(20,  300, 390);
			new zako4(40,  240, 410);
			new zako4(60,  280, 400);
			new zako4(80,  210, 380);
			new zako4(100, 310, 410);
			new zako4(120, 200, 400);
			new zako4(140, 280, 410);
			
			// Several of these use x values outside 0 to 480, such as -80 or 560, so they appear
			// from beyond the left and right edges.
			new zako4(10,  -80,  120);
			new zako4(30,  560,  115);
			new zako4(50,  -100, 130);
			new zako4(70,  520,  120);
			new zako4(90,  -40,  125);
			new zako4(110, 600,  115);
			new zako4(130, -80,  120);
			new zako4(150, 540,  110);
			for (count=0; count<280; count++) yield return null;
			
			new ItemCarrier(0, 240);
			for (count=0; count<300; count++) yield return null;
			// わんこ終了
			#endregion
			
			SoundManager.FadeOutBGM(4000);
			
			// Another 300 resumes after the fade starts, before the boss track begins.
			for (count=0; count<300; count++) yield return null;
			SoundManager.PlayBGM("boss04");
			
			// ボス処理 なのです
			LightningBomb.BossMode = true;
			// The script stays in this loop until the boss sets deadFlag, so the stage cannot
			// progress past the boss any other way.
			Boss4.Boss4 boss = new Boss4.Boss4();
			while (!boss.deadFlag) yield return null;
			
			// The boss track fades out, then 120 resumes pass before the result screen is created.
			SoundManager.FadeOutBGM(4000);
			
			for (count=0; count<120; count++) yield return null;
			
			// リザルト
			LevelResult result = new LevelResult(Scene.level);
			while (!result.deadFlag) yield return null;
			// After the result object sets deadFlag, 90 more resumes pass before the scene change.
			for (count=0; count<90; count++) yield return null;
			
			// MoveTo with a Stage5 instance means Destroy on this scene sees Stage5 and takes the
			// branch that only removes the two tracks.
			MainObject.sceneManager.MoveTo(new Stage5());
		}
		
		/// <summary>
		/// base.Destroy runs first in every case. The full cleanup applies only when leaving to the
		/// title or name entry, which ends the run; moving on to Stage5 removes only this stage's
		/// music.
		/// </summary>
		public override void Destroy(Scene NextScene)
		{
			// The base class cleanup runs before the checks below, whatever the next scene is.
			base.Destroy(NextScene);
			if (NextScene is TitleScene || NextScene is NameRegisterScene)
			{
				// Game objects are removed first, then the common and stage resources loaded at
				// the start of SceneList.
				DeleteAllGameObjects();
				disposeCommonResource();
				
				// These names match the loads at the top of SceneList and are released by name.
				Sprite.deleteTexture("zako2");
				Sprite.deleteTexture("zako5");
				Sprite.deleteTexture("midEnemy6");
				Sprite.deleteTexture("midEnemy9");
				Sprite.deleteTexture("midEnemy12");
				Sprite.deleteTexture("midEnemy13");
				Sprite.deleteTexture("mine");
				
				Sprite.deleteTexture("boss4");
				Sprite.deleteTexture("carrierCraft1");
				
				// Playback is stopped before the two tracks are removed.
				SoundManager.StopBGM();
				SoundManager.RemoveBGM("bgm04");
				SoundManager.RemoveBGM("boss04");
			}
			else if (NextScene is Stage5)
			{
				// On the way to Stage5, the sprites, common resources and game objects stay, and
				// only this stage's two tracks are removed.
				SoundManager.RemoveBGM("bgm04");
				SoundManager.RemoveBGM("boss04");
			}
		}
	}
}
