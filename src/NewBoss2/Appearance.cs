/*
 * Draws NewBoss2's body sprite at a fixed angle of 0 and runs five flame generators at set offsets
 * around it. Each Update places the body and passes the current armor to every flame. Hit and
 * Destruct touch only the body sprite.
 */
using System.Drawing;

namespace sample.NewBoss2
{
    class Appearance
    {
        #region members
        private static readonly Angle baseAngle = new Angle(0f);

        private GameObjectAppearance bodyGraphic;
        private readonly float z;

        FlameGenerator[] flames;
        #endregion

        public Appearance(float x, float y, float z, float initialArmor)
        {
            this.z = z;

            this.bodyGraphic = new GameObjectAppearance(new Sprite(x, y, z, Sprite.Boss2Body, 0, true), new PointF(0f, 0f), new Angle(0f), 0, 1);

            // The first two flames get 0.7 and 0.5 of the initial armor as their third argument,
            // so an initial armor of 1000 gives 700 and 500; the other three get a fixed 200.
            this.flames = new FlameGenerator[]
            {
                new FlameGenerator(new PointF(-100f, 0f), 3f, initialArmor * 0.7f, 0.1f, 0.5f),
                new FlameGenerator(new PointF(72f, -28f), 3f, initialArmor * 0.5f, 0.1f, 0.5f),
                new FlameGenerator(new PointF(52f, 76f), 3f, 200f, 0.1f, 0.5f),
                new FlameGenerator(new PointF(21f, -33f), 3f, 200f, 0.1f, 0.5f),
                new FlameGenerator(new PointF(-33f, 34f), 3f, 200f, 0.1f, 0.5f)
            };
        }

        public void Update(PointF baseLocation, float armor)
        {
            this.bodyGraphic.Update(baseLocation, Appearance.baseAngle, z);
          
            foreach (var flame in this.flames)
            {
                flame.Update(baseLocation.X, baseLocation.Y, z, Appearance.baseAngle, 100f, armor);
            }
        }

        public void Hit()
        {
            this.bodyGraphic.Hit();
        }

        /// <summary>
        /// Only the body is destroyed here; the flame generators are not touched.
        /// </summary>
        public void Destruct()
        {
            this.bodyGraphic.Destroy();
        }
    }
}
