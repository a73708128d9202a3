/*
 * Groups four wing sprites fixed around a base point: two pairs mirrored across the base's local x
 * axis, and two depth layers. Visibility is held in one flag that the setter pushes to every wing,
 * and the group starts hidden. Update, Hit and Destroy forward to each wing, so the caller must
 * call Update before the wings are drawn at the right place.
 */
using System.Drawing;

namespace sample.BossE.Appearance
{
    internal class UnfoldedWings
    {
        GameObjectAppearance[] wings;
        bool visible;

        /// <summary>
        /// Setting the flag overwrites every wing's own visibility, so per-wing changes do not
        /// survive a later set.
        /// </summary>
        public bool Visible {
            get { return visible; }
            set { visible = value; foreach (var wing in wings) wing.Visible = visible; }
        }

        public UnfoldedWings()
        {
            // The sprites start at the origin and only reach their places on the first Update,
            // which adds each offset to the base.
            this.wings = new GameObjectAppearance[] {
                new GameObjectAppearance(
                    new Sprite(0, 0, 0, Sprite.BossE, 18, true),
                    new PointF(-13, 15),
                    new Angle(0),
                    1,
                    1
                ),
                new GameObjectAppearance(
                    new Sprite(0, 0, 0, Sprite.BossE, 20, true),
                    new PointF(-13, -15),
                    new Angle(0),
                    1,
                    1
                ),
                new GameObjectAppearance(
                    new Sprite(0, 0, 0, Sprite.BossE, 22, true),
                    new PointF(-7, 21),
                    new Angle(0),
                    2,
                    1
                ),
                new GameObjectAppearance(
                    new Sprite(0, 0, 0, Sprite.BossE, 24, true),
                    new PointF(-7, -21),
                    new Angle(0),
                    2,
                    1
                )
            };
            // This goes through the property rather than the field, so the wing sprites themselves
            // are hidden, not just the flag.
            this.Visible = false;
        }

        public void Update(PointF baseLocation, Angle baseAngle, float baseZ)
        {
            foreach (var wing in wings)
                wing.Update(baseLocation, baseAngle, baseZ);
        }

        public void Hit()
        {
            foreach (var wing in wings) wing.Hit();
        }

        public void Destroy()
        {
            foreach (var wing in wings) wing.Destroy();
        }
    }
}
