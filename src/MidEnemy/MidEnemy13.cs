/*
 * Defines a mid-sized enemy that climbs from y 600 to a stay line, wanders there, and then leaves.
 * While on screen it fires fan volleys from a breakable gun behind a hatch and drops mines from a
 * dispenser. The action delegate moves from EnterTheBattleField to Stay and then to
 * LeaveTheBattleField, and each step runs the command executors and updates the gun. The dispenser
 * and hatch are extra appearances that follow the body. Their patterns come from SpriteAnimations,
 * they flash on each hit, and they are torn down in Die.
 */
using System.Drawing;
using SdlDotNet.Audio;
using SdlDotNet.Graphics;

using sample.MoveUtility;

namespace sample.MidEnemy
{
	// サイクリック機体
	class MidEnemy13 : MidEnemyB
	{
		// リソース
		GameObjectAppearance mineDisparserGraphic;
		GameObjectAppearance gunHatchGraphic;
		SpriteAnimation mineDisparserOpening;
		SpriteAnimation gunHatchOpening;

		// 固有タスク
		CommandExecutor fireCommand, mineDisparseCommand;

		// 砲台
		EnemyBreakableGun gun;

		public MidEnemy13(int delay, float x, float stayLocationY) : base(300, delay, new SizeF(192.0f, 128.0f))
		{
			this.x = x;
			// It starts below the stay line and moves up to stayLocationY.
			y = 600.0f;
			z -= 1;		// ごくわずかに近く

			angle = new Angle(90.0f);

			// 見た目　当たり判定　各種性質
			InitGraphics();
			InitCollision();
			SetParameters();

			// 初期配置
			mover = new AccelMoveHelper(new System.Drawing.PointF(x, y));

			// 移動方法を登録
			((AccelMoveHelper)mover).Destinations = new RandomCruiseMove(new PointF[] { new PointF(x, stayLocationY) },
							new Size(0, 0), new AccelMoverParameter(1.0f, 0.01f, 0.01f), 1);

			// 砲台
			gun = new EnemyBreakableGun(299, 0, new PointF(-41.0f, 0.0f), EnBulletType.normal);

			// The volley opens the hatch and fires a fan of 5. It waits until the gun reports
			// NoCommands plus 20 frames, fires a fan of 4, waits for the gun again, and then
			// closes the hatch.
			fireCommand = new CommandExecutor(0, 120)
							.Command(delegate() { gunHatchOpening.AnimateOnce(); }).Wait(30)
							.Command(delegate() { gun.FireFanNWay(0, MyShip.point, 5, new Angle(20.0f), 5, 180.0f, true); })
							.WaitUntil(delegate() { return gun.CurrentMode == EnemyBreakableGun.Mode.NoCommands; }).Wait(20)
							.Command(delegate() { gun.FireFanNWay(0, MyShip.point, 4, new Angle(20.0f), 5, 180.0f, false); })
							.WaitUntil(delegate() { return gun.CurrentMode == EnemyBreakableGun.Mode.NoCommands; })
							.Command(delegate() { gunHatchOpening.AnimateReverseOnce(); }).Wait(80);

			// 機雷設置器
			mineDisparseCommand = new CommandExecutor(1, 200)
							.Command(delegate() { mineDisparserOpening.AnimateOnce(); }).Wait(30)
							.Command(delegate() { DisparseMine(true); }).Wait(30)
							.Command(delegate() { DisparseMine(false); }).Wait(120)
							.Command(delegate() { DisparseMine(true); }).Wait(30)
							.Command(delegate() { DisparseMine(false); }).Wait(45)
							.Command(delegate() { mineDisparserOpening.AnimateReverseOnce(); }).Wait(60);

			// 初期タスク登録
			action = EnterTheBattleField;

			// 初期動作登録
			initialAction = delegate()
			{
				// The three graphics start hidden in InitGraphics and become visible only here.
				appearance.Visible = true;
				mineDisparserGraphic.Visible = true;
				gunHatchGraphic.Visible = true;
			};
		}

		// 機雷を落とす
		void DisparseMine(bool leftside)
		{
			// Each mine is dropped 48 to the side and 26 up from the mover's location, heading 270
			// degrees plus a small random offset.
			if (leftside)
				new Mine(mover.Location + new Size(-48, -26), 2.5f, new Angle(270 + (Functions.rand(-5, 6))), 300);
			else
				new Mine(mover.Location + new Size(48, -26), 2.5f, new Angle(270 + (Functions.rand(-5, 6))), 300);
		}

		// 登場中タスク
		void EnterTheBattleField()
		{
			// 撃つ支度
			fireCommand.Update();
			mineDisparseCommand.Update();
			gun.Update(x, y, z, angle);

			// After the stay point is reached, the enemy wanders within a 64 by 32 box around its
			// current location.
			if (mover.AllMoveDone)
			{
				// 移動をランダム移動に変更
				AccelMoveHelper accelMove = (AccelMoveHelper)mover;
				accelMove.Destinations = new RandomMove(new AccelMoverParameter(0.5f, 0.005f, 0.005f), mover.Location, new Size(64, 32));
				action = Stay;
			}
		}

		// 移動終了後、退場開始まで
		void Stay()
		{
			// 撃つ支度
			fireCommand.Update();
			mineDisparseCommand.Update();
			gun.Update(x, y, z, angle);

			// 機雷を落とす器官の動作が終わったら退場
			if (mineDisparseCommand.Done)
			{
				// 移動をランダム移動から縦移動に変更
				AccelMoveHelper accelMove = (AccelMoveHelper)mover;
				// The exit heads back toward y 560, the side it entered from, within a 32-wide X
				// spread.
				accelMove.Destinations = new RandomCruiseMove(new PointF[] { new PointF(x, 560.0f) },
								new Size(32, 0), new AccelMoverParameter(1.0f, 0.01f, 0.01f), 1);

				action = LeaveTheBattleField;
			}
		}

		// 退場中タスク
		void LeaveTheBattleField()
		{
			// Only the gun volley keeps running while it leaves. Mine dropping has already
			// finished.
			fireCommand.Update();
			gun.Update(x, y, z, angle);
		}

		protected override void UpdateGraphics()
		{
			base.UpdateGraphics();
			PointF point = new PointF(x, y);
			// Each part's Update runs before its Pattern is set, so a new animation frame shows on
			// the following update.
			mineDisparserGraphic.Update(point, angle, z);
			mineDisparserGraphic.Pattern = mineDisparserOpening.Current;

			gunHatchGraphic.Update(point, angle, z);
			gunHatchGraphic.Pattern = gunHatchOpening.Current;
		}

		void InitGraphics()
		{
			appearance = new GameObjectAppearance(new Sprite(x, y, z, Sprite.MidEnemy13, 0, true),
							new PointF(0.0f, 0.0f), new Angle(0.0f), 0.0f, 1);
			appearance.Visible = false;

			mineDisparserGraphic = new GameObjectAppearance(new Sprite(x, y - 32.0f, z + 2.0f, Sprite.MidEnemy13, 2, true),
							new PointF(-32.0f, 0.0f), new Angle(0.0f), 2.0f, 1);
			mineDisparserGraphic.Visible = false;
			mineDisparserOpening = new SpriteAnimation(2, 4, 2, 5);

			gunHatchGraphic = new GameObjectAppearance(new Sprite(x, y - 40.0f, z + 1.0f, Sprite.MidEnemy13, 10),
							new PointF(-40.0f, 0.0f), new Angle(0.0f), 1.0f, 1);
			gunHatchGraphic.Visible = false;
			gunHatchOpening = new SpriteAnimation(10, 4, 2, 5);

			// The two animations must exist before this call because UpdateGraphics reads them.
			// The call places the parts at x, y before the mover is created.
			UpdateGraphics();
		}

		void InitCollision()
		{
			colGroup = new CollisionGroup();
			// One wide box covers the hull and a small box covers the gun area at -43.
			colGroup.AddCollision(-8.0f, 0.0f, 172.0f, 48.0f);
			colGroup.AddCollision(-43.0f, 0.0f, 26.0f, 24.0f);
		}

		void SetParameters()
		{
			armor = 80.0f;
			// ef is the score added in onDestroyed.
			ef = 7500;
		}

		protected override void OnHit(Collision c)
		{
			base.OnHit(c);
			// The attached parts flash together with the body.
			mineDisparserGraphic.Hit();
			gunHatchGraphic.Hit();
		}

		protected override void Die()
		{
			base.Die();
			// Disposes the gun, the extra sprites and the animations after the base teardown.
			gun.Destroy();
			mineDisparserGraphic.Destroy();
			gunHatchGraphic.Destroy();
			mineDisparserOpening.Destroy();
			gunHatchOpening.Destroy();
		}

		// 破壊時
		public override void onDestroyed()
		{
			// Runs the explosion, score, medal and splinter effects at x, y, then Die releases the
			// resources.
			middleExplosion(1.5f, 5);
			GameVariables.addScore(ef);
			Medal.countUp(x, y);
			throwSplinters(x, y, z, new Splinter.Type[] {Splinter.Type.LargeDarkBlue,
					Splinter.Type.LargeGray, Splinter.Type.MiddleDarkBlue, Splinter.Type.MiddleGray,
					Splinter.Type.MiddleDarkGray, Splinter.Type.Pipe}, 96.0f, 64.0f, defaultSplinterScaleMin, defaultSplinterScaleMax, 16, 18);
			Die();
		}
	}
}
