/*
 * Turns the boss smoothly by turnDiff from its current angle while launching mines and a side-gun
 * volley once at the start; the angle is read and written only through the caller's delegates.
 */
using System;
using System.Drawing;

namespace sample.Boss4 {
	class Boss4TurnAndDisparseAction : Boss4ActionBase, IActionObject {
		public Boss4TurnAndDisparseAction(Action <Angle> setAngle, Func <Angle> getAngle, float turnDiff) {
			this.getAngle = getAngle;
			this.setAngle = setAngle;
			this.turnDiff = turnDiff;
		}

		Func<Angle> getAngle;
		Action<Angle> setAngle;
		float turnDiff;
		MoveUtility.LinearSmoothMover turnSpeedController;

		#region IActionObject メンバ

		public void Init() {
			turnSpeedController = new MoveUtility.LinearSmoothMover(2.0f, 0.01f, 0.01f);
			float a = getAngle().Value;
			// Only the mover's X axis is used, and it carries the angle value that Step writes
			// back.
			turnSpeedController.BeginMoveTo(new PointF(a, 0), new PointF(a + turnDiff, 0));
			weaponSystem.DisperseMines(50, 12, 30);
			weaponSystem.FireSideGuns(100, 16, 20);
		}

		public bool Step() {
			turnSpeedController.Move();
			setAngle(new Angle(turnSpeedController.Location.X));
			return turnSpeedController.Done;
		}

		public void Terminate() {
		}

		#endregion
	}
}
