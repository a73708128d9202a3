/*
 * Builds and drives the layered look of a boss: a body sprite, a container arm, two mine hatch
 * sprites with their open and close animations, and five damage flame generators. The constructor
 * places each hatch at a boss-local offset rotated by the starting angle. Each frame, Update
 * pushes the boss position, angle and depth into every part. It also copies each hatch animation's
 * current frame into its hatch sprite, so OpenHatches and CloseHatches only become visible through
 * that copy. Hit and Destroy forward to the parts.
 */
using System.Drawing;

namespace sample.Boss4
{
    internal class Boss4Appearance
    {
        GameObjectAppearance body;
        Boss4ContainerArm arm;
        GameObjectAppearance mineHatchPortside;
        GameObjectAppearance mineHatchStarboardside;
        SpriteAnimation hatchAnimationPortside;
        SpriteAnimation hatchAnimationStarboardside;
        FlameGenerator[] damageFlames;

        public Boss4Appearance(PointF basePoint, Angle baseAngle, float baseZ)
        {
            this.body = new GameObjectAppearance(
                new Sprite(basePoint.X, basePoint.Y, baseZ, Sprite.Boss4, 0, true),
                new PointF(0, 0),
                new Angle(0),
                0,
                1
            );
            this.arm = new Boss4ContainerArm(basePoint, baseZ);
            // Boss-local offset of the portside hatch. It is rotated by baseAngle to place the
            // first sprite, and passed on unrotated as the appearance's offset for later Updates.
            var mineHatchPortsideOffset = new PointF(-44, 78);
            var rotatedPoint = Functions.Rotate(mineHatchPortsideOffset, baseAngle);
            this.mineHatchPortside = new GameObjectAppearance(
                new Sprite(basePoint.X + rotatedPoint.X, basePoint.Y + rotatedPoint.Y, baseZ + 1, Sprite.Boss4, 26, true),
                mineHatchPortsideOffset,
                new Angle(0),
                1,
                1
            );
            // Mirror of the portside offset across the boss's local x axis.
            var mineHatchStarboardsideOffset = new PointF(-44, -78);
            rotatedPoint = Functions.Rotate(mineHatchStarboardsideOffset, baseAngle);
            this.mineHatchStarboardside = new GameObjectAppearance(
                new Sprite(basePoint.X + rotatedPoint.X, basePoint.Y + rotatedPoint.Y, baseZ + 1, Sprite.Boss4, 42, true),
                mineHatchStarboardsideOffset,
                new Angle(0),
                1,
                1);
            // Each animation's first argument matches the starting pattern of its hatch sprite (26
            // and 42), so the sprite and its animation begin on the same frame.
            this.hatchAnimationPortside = new SpriteAnimation(26, 8, 2, 5);
            this.hatchAnimationStarboardside = new SpriteAnimation(42, 8, 2, 5);

            this.damageFlames = new FlameGenerator[]{
                new FlameGenerator(new PointF(16, 52), 5, 700, 0.1f, 0.5f),
                new FlameGenerator(new PointF(-23, -71), 5, 600, 0.1f, 0.5f),
                new FlameGenerator(new PointF(-41, 50), 5, 400, 0.1f, 0.5f),
                new FlameGenerator(new PointF(6, -34), 5, 400, 0.1f, 0.5f),
                new FlameGenerator(new PointF(26, 19), 5, 400, 0.1f, 0.5f)
            };
        }

        public void Update(PointF basePoint, Angle baseAngle, float baseZ, float armor)
        {
            this.body.Update(basePoint, baseAngle, baseZ);
            this.arm.Update(basePoint, baseAngle, baseZ);
            this.mineHatchPortside.Update(basePoint, baseAngle, baseZ);
            this.mineHatchStarboardside.Update(basePoint, baseAngle, baseZ);
            // Hatch patterns are pulled from the animations after positioning on every call;
            // without this the hatches would stay on their initial pattern.
            this.mineHatchPortside.Pattern = hatchAnimationPortside.Current;
            this.mineHatchStarboardside.Pattern = hatchAnimationStarboardside.Current;
            foreach (var damageFlame in damageFlames)
            {
                // Every flame generator receives the current armor each frame, along with the
                // constant 100.
                damageFlame.Update(basePoint.X, basePoint.Y, baseZ, baseAngle, 100, armor);
            }
        }

        public void Hit()
        {
            this.body.Hit();
            this.arm.Hit();
            this.mineHatchPortside.Hit();
            this.mineHatchStarboardside.Hit();
        }

        /// <summary>
        /// Only the arm takes part here; the body and hatches are untouched.
        /// </summary>
        public void PutBackContainerArms()
        {
            this.arm.PutBack();
        }


        /// <summary>
        /// Both hatches animate together; this only starts the animations, and Update shows them.
        /// </summary>
        public void OpenHatches()
        {
            this.hatchAnimationPortside.AnimateOnce();
            this.hatchAnimationStarboardside.AnimateOnce();
        }

        public void CloseHatches()
        {
            this.hatchAnimationPortside.AnimateReverseOnce();
            this.hatchAnimationStarboardside.AnimateReverseOnce();
        }

        /// <summary>
        /// Tears down the four sprite parts and both hatch animations.
        /// </summary>
        public void Destroy()
        {
            this.body.Destroy();
            this.arm.Destroy();
            this.mineHatchPortside.Destroy();
            this.mineHatchStarboardside.Destroy();
            this.hatchAnimationPortside.Destroy();
            this.hatchAnimationStarboardside.Destroy();
        }
    }
}
