/*
 * Arm of the boss: a rotatable part hinged beside the body, carrying seven hit boxes and six
 * breakable guns. Update moves the arm with its base, then places each gun at the arm's new
 * location and angle, so the guns follow its rotation. The firing, cancel, destroy and explode
 * methods each act on the whole arm at once.
 */
using System.Drawing;
using sample.Animation;

namespace sample.NewBoss2 {
	class Arm : RotatableSubPart {
		EnemyBreakableGun[] guns;

		/// <summary>
		/// The arm is hinged at its shoulder beside the body and starts pointing straight down (270).
		/// </summary>
		public Arm(bool isLeft, float baseZ)
			: base(new OffsetedPoint(new PointF(isLeft ? -102f : 102f, -5f), new Angle(270f), -1f),
				new GameObjectAppearance(new Sprite(0f, 0f, baseZ - 1f, Sprite.Boss2Arm, isLeft ? 0 : 1, true), new PointF(0f, 0f), new Angle(0f), 0f, 2)) {
			// Seven hit boxes: five at 32-pixel steps along the arm, one near the tip and one on the
			// outer side.
			this.collisionGroup = new CollisionGroup();
			this.collisionGroup.AddCollision(0f, 0f, 56f, 56f);
			this.collisionGroup.AddCollision(32f, 0f, 32f, 32f);
			this.collisionGroup.AddCollision(64f, 0f, 24f, 24f);
			this.collisionGroup.AddCollision(96f, 0f, 24f, 24f);
			this.collisionGroup.AddCollision(128f, 0f, 24f, 24f);
			this.collisionGroup.AddCollision(150f, 0f, 20f, 20f);
			this.collisionGroup.AddCollision(32f, isLeft ? -28f : 28f, 24f, 24f);
			this.guns = new EnemyBreakableGun[6];
			for (int i = 0; i < this.guns.Length; i++) {
				// The guns sit 64 to 144 along the arm, in 16-unit steps.
				this.guns[i] = new EnemyBreakableGun(299, 0, new PointF(64 + i * 16, 0), EnBulletType.normal);
			}
		}

		public override void Update(PointF basePoint, Angle baseAngle, float baseZ) {
			// The base update must run first so the guns use this frame's Location and Angle.
			base.Update(basePoint, baseAngle, baseZ);
			foreach (var gun in this.guns) {
				gun.Update(this.Location.X, this.Location.Y, baseZ, this.Angle);
			}
		}
		public void FireToPlayer(int delay, Angle errorRange) {
			// A delay of 0 is raised to 1 here and in the next two methods. FireFanNWay passes the
			// delay through unchanged.
			if (delay == 0) delay = 1;
			foreach (var gun in this.guns) {
				// Each gun aims at the player on its own, turning at speed 180.
				gun.RotateToTarget(0, () => MyShip.PlayerShip, 180.0f, errorRange);
				gun.Fire(delay);
			}
		}
		public void Fire(int delay, Angle targetAngle) {
			if (delay == 0) delay = 1;
			foreach (var gun in this.guns) {
				gun.RotateTo(0, targetAngle, 180.0f);
				gun.Fire(delay);
			}
		}
		public void FireRepeatedly(int delay, Angle targetAngle, int times, int interval) {
			if (delay == 0) delay = 1;
			foreach (var gun in this.guns) {
				gun.RotateTo(0, targetAngle, 180.0f);
				gun.FireRepeatedly(delay, times, interval);
			}
		}
		public void FireFanNWay(int delay, PointF target, int n, Angle intervalAngle, int intervalFrames, float rotateSpeed, bool clockwise) {
			foreach (var gun in this.guns) {
				gun.FireFanNWay(delay, target, n, intervalAngle, intervalFrames, rotateSpeed, clockwise);
			}
		}
		public override void Destroy() {
			base.Destroy();
			foreach (var gun in this.guns) {
				gun.Destroy();
			}
		}
		public void CancelAttacks() {
			foreach (var gun in this.guns) {
				gun.CancelAllCommands();
			}
		}
		public void Explode() {
			const int n = 7;
			var splinterType = new[] { Splinter.Type.LargeYellow, Splinter.Type.MiddleYellow, Splinter.Type.Pipe };
			for (int i = 0; i < n; i++) {				
				// The blast points lie 32 apart along the arm axis, from Location out to 192 at i
				// = 6. Each point gets a bomb effect whose last argument is between 2.5 and 2.8,
				// plus a splinter burst.
				var point = this.Location + new SizeF(Functions.Rotate(new PointF(i * 32, 0), this.Angle));
				new BombEffect2(0, point.X, point.Y, 0, 0.0f, Functions.rand(250, 280) / 100.0f);
				new SplinterThrower(point.X, point.Y, 35.0f, splinterType, 8.0f, 8.0f, 0.5f, 0.8f, 8, 9, 100.0f);
			}
		}
	}
}
