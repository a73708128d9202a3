/*
 * Models a hangar that sits behind a mothership and launches carrier craft in scripted patterns.
 * Each frame, Update places it at the rotated offset from the mothership's position, moves its
 * appearance and collision boxes there, and advances whichever launch pattern is running.
 * LaunchCarrierCrafts picks one of three prebuilt patterns. Each pattern opens the door, spawns
 * mirrored pairs of craft, and then closes the door. Fall and Destroy both set destroyed, and
 * after that CollisionCheck returns false and Hit does nothing.
 */
using System.Diagnostics;
using System.Drawing;
using SdlDotNet.Audio;
using SdlDotNet.Graphics;



namespace sample.Boss4
{
	// 狙いは格納庫（ドック）
	class Boss4Container
	{
		Boss4ContainerAppearance appearance;
		CollisionGroup collisions;
		PointF location;
		float z;
		Angle angle;
		bool destroyed;

		// 母艦後方に配置
		PointF offset = new PointF(-53.0f, 0.0f);

		// 空母機発進処理
		CommandExecutor[] launchCommandExecutors;
		/// <summary>
		/// Holds the pattern that is running now, or null when idle. It points into
		/// launchCommandExecutors, so the same instances are reused from one launch to the next.
		/// </summary>
		CommandExecutor launchExecutor;
		/// <summary>
		/// This reads the appearance's door state, not launchExecutor, so it follows the OpenDoor
		/// and CloseDoor steps of a pattern rather than the pattern's whole run.
		/// </summary>
		public bool IsLaunching { get { return appearance.IsDoorOpen; } }

		// 開いてから閉じるまでのタイミング取る
		CommandExecutor doorOpenTester;

		public Boss4Container(PointF basePoint, Angle baseAngle, float baseZ)
		{
			// 位置設定
			PointF rotated = Functions.Rotate(offset, baseAngle);
			PointF point = new PointF(basePoint.X + rotated.X, basePoint.Y + rotated.Y);
			
			// 見た目設定
			appearance = new Boss4ContainerAppearance(point, baseZ);

			// 当たり判定設定
			SetCollisions();

			// 空母機発進タスク設定
			SetLaunchExecutors();

			// 機械的にドアを開閉する
			doorOpenTester = new CommandExecutor(0)
								 .Wait(120)
								 .Command(delegate() { appearance.OpenDoor(); })
								.Wait(120)
								 .Command(delegate() { appearance.CloseDoor(); });
		}

		void SetCollisions()
		{
			collisions = new CollisionGroup();
			// Four 40x40 boxes set at plus or minus 21 and plus or minus 14 around the container's
			// location. Update passes the current position and angle to the group each frame.
			collisions.AddCollision(21.0f, 14.0f, 40.0f, 40.0f);
			collisions.AddCollision(21.0f, -14.0f, 40.0f, 40.0f);
			collisions.AddCollision(-21.0f, 14.0f, 40.0f, 40.0f);
			collisions.AddCollision(-21.0f, -14.0f, 40.0f, 40.0f);
		}

		// オフセット計算
		public void Update(PointF basePoint, Angle baseAngle, float baseZ)
		{
			PointF rotated = Functions.Rotate(offset, baseAngle);
			location = new PointF(basePoint.X + rotated.X, basePoint.Y + rotated.Y);

			appearance.Update(location, baseAngle, baseZ);
			collisions.Update(location.X, location.Y, baseAngle);

			// A true result from Update is taken to mean the pattern has finished. Reset rewinds
			// it so that a later LaunchCarrierCrafts call with the same number plays it from the
			// start.
			if (launchExecutor != null && launchExecutor.Update())
			{
				// 終了したら初期状態に戻す
				launchExecutor.Reset();
				launchExecutor = null;
			}

			angle = baseAngle;
			z = baseZ;
		}

		public bool CollisionCheck(Collision c)
		{
			// Once the container has fallen or been destroyed, every probe misses.
			return destroyed ? false : collisions.IsCollisioned(c);
		}

		public void Hit()
		{
			if (destroyed) return;
			appearance.Hit();
		}

		// 空母機発進、全三パターン
		void SetLaunchExecutors()
		{
			// Slots 0 to 2 hold patterns 1 to 3 as numbered by LaunchCarrierCrafts.
			launchCommandExecutors = new CommandExecutor[3];

			// ドアを開けて少し待って機体放出、そして90フレーム待機後閉じる
			launchCommandExecutors[0] = new CommandExecutor(1)
				 .Command(delegate() { appearance.OpenDoor(); }).Wait(20)
				.Command(delegate() { GenerateCarrierCrafts(new PointF(0.0f, -128.0f)); }).Wait(90)
				.Command(delegate() { appearance.CloseDoor(); });

			// 二回に分けて放出
			launchCommandExecutors[1] = new CommandExecutor(1)
				.Command(delegate() { appearance.OpenDoor(); }).Wait(20)
				.Command(delegate() { GenerateCarrierCrafts(new PointF(0.0f, -160.0f)); }).Wait(60)
				.Command(delegate() { GenerateCarrierCrafts(new PointF(-32.0f, -128.0f)); }).Wait(90)
				.Command(delegate() { appearance.CloseDoor(); });

			// 』の字
			launchCommandExecutors[2] = new CommandExecutor(1)
				.Command(delegate() { appearance.OpenDoor(); }).Wait(20)
				.Command(delegate() { GenerateCarrierCrafts(new PointF(32.0f, -192.0f)); }).Wait(40)
				.Command(delegate() { GenerateCarrierCrafts(new PointF(0.0f, -128.0f)); }).Wait(60)
				.Command(delegate() { GenerateCarrierCrafts(new PointF(-32.0f, -160.0f)); }).Wait(90)
				.Command(delegate() { appearance.CloseDoor(); });
		}

		// 左右に飛ばす空母機同時放出
		void GenerateCarrierCrafts(PointF destOffset)
		{
			// Each destination offset produces two craft, one per side, with the side sign
			// flipping the Y components.
			GenerateCarrierCrafts(destOffset, true);
			GenerateCarrierCrafts(destOffset, false);
		}

		void GenerateCarrierCrafts(PointF destOffset, bool isStarboardside)
		{
			int sign = isStarboardside ? 1 : -1;

			// 格納庫入り口と射出位置違う為、オフセット
			PointF genOffset = new PointF(0.0f, sign * -16.0f);
			PointF rotatedGenOffset = Functions.Rotate(genOffset, appearance.Direction);

			PointF controlPointOffset = new PointF(-64.0f, 0.0f);
			PointF rotatedCPOffset = Functions.Rotate(controlPointOffset, appearance.Direction);

			// The recovery point is 96 behind the container and halfway across in Y. For example,
			// with destOffset.Y of -128, sign 1 and rotatedGenOffset.Y of -16, its Y is (-128 +
			// 16) / 2 = -56.
			PointF recoveryOffset = new PointF(-96.0f, sign * (destOffset.Y - rotatedGenOffset.Y) / 2.0f);
			PointF rotatedROffset = Functions.Rotate(recoveryOffset, appearance.Direction);

			PointF rotatedDestOffset = Functions.Rotate(new PointF(destOffset.X, sign * destOffset.Y), appearance.Direction);


			// 放出位置設定
			PointF genPoint = new PointF(appearance.Location.X + rotatedGenOffset.X, appearance.Location.Y + rotatedGenOffset.Y);

			// The path points, in order, are the launch point, a control point 64 behind it, the
			// recovery point and the rotated destination. All of them are built from the
			// appearance's current location and direction.
			PointF[] points = new PointF[] {
				new PointF(genPoint.X, genPoint.Y),
				new PointF(genPoint.X + rotatedCPOffset.X, genPoint.Y + rotatedCPOffset.Y),
				new PointF(appearance.Location.X + rotatedROffset.X, appearance.Location.Y + rotatedROffset.Y),
				new PointF(appearance.Location.X + rotatedDestOffset.X, appearance.Location.Y + rotatedDestOffset.Y)
			};
			
			// 機体生成
			new CarrierCraft1(points, appearance.Direction + new Angle(180.0f), 0);
		}

		// 格納庫を落下させる
		public void Fall()
		{
			// The falling container takes over the appearance. Setting destroyed here also makes a
			// later Destroy skip appearance.Destroy.
			new Boss4FallingContainer(appearance, location, angle, z, 100.0f);
			destroyed = true;
		}

		// パターン番号によって違う発進を行う
		public void LaunchCarrierCrafts(int n)
		{
			// n must be 1 to 3; any other value indexes outside the array and throws. Calling this
			// during a launch replaces the running pattern without resetting it.
			launchExecutor = launchCommandExecutors[n - 1];
		}

		/// <summary>
		/// With the Conditional attribute, calls to this method are removed unless DEBUGINFO is
		/// defined.
		/// </summary>
		[Conditional("DEBUGINFO")]
		public void DrawHitArea()
		{
		}

		public void Destroy()
		{
			if (!destroyed)
			{
				destroyed = true;
				appearance.Destroy();
			}
		}
	}
}
