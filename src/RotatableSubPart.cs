/*
 * Sub-part placed by a turnable offset point. RotateTo hands the target angle and speed to that
 * offset, and the collision group may be left null.
 */
using sample.Scenes;

namespace sample {
	class RotatableSubPart : SubPart {
		public RotatableSubPart(OffsetedPoint offset, GameObjectAppearance appearance, CollisionGroup collisions = null) {
			this.location = offset;
			this.appearance = appearance;
			this.collisionGroup = collisions;
		}
		/// <summary>
		/// 回転する
		/// </summary>
		public void RotateTo(Angle angle, float rotateSpeed) {
			this.location.RotateTo(angle, rotateSpeed);
		}
	}
}
