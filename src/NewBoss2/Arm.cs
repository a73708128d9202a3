using System.Drawing;
using sample.Animation;

namespace sample.NewBoss2 {
	class Arm : RotatableSubPart {
		EnemyBreakableGun[] guns;

		/// <summary>
		/// The guns are updated after the base so they use this frame's arm position and angle.
		/// </summary>
		public override void Update(PointF basePoint, Angle baseAngle, float baseZ) {
			base.Update(basePoint, baseAngle, baseZ);
			foreach (var gun in this.guns) {
				gun.Update(this.Location.X, this.Location.Y, baseZ, this.Angle);
			}
		}
		public void FireToPlayer(int delay, Angle errorRange) {
			// A delay of 0 is raised to 1, probably because the guns treat 0 differently;
			// FireFanNWay passes its delay on unchanged.
			if (delay == 0) delay = 1;
			foreach (var gun in this.guns) {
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
		public void CancelAttacks() {
			foreach (var gun in this.guns) {
				gun.CancelAllCommands();
			}
		}
		public void Explode() {
			const int n = 7;
			var splinterType = new[] { Splinter.Type.LargeYellow, Splinter.Type.MiddleYellow, Splinter.Type.Pipe };
			for (int i = 0; i < n; i++) {				
				// Blasts are spaced 32 pixels apart along the rotated arm, out to 192.
				var point = this.Location + new SizeF(Functions.Rotate(new PointF(i * 32, 0), this.Angle));
				new BombEffect2(0, point.X, point.Y, 0, 0.0f, Functions.rand(250, 280) / 100.0f);
				new Animation.SplinterThrower(point.X, point.Y, 35.0f, splinterType, 8.0f, 8.0f, 0.5f, 0.8f, 8, 9, 100.0f);
			}
		}
	}
}
