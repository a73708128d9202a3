/*
 * Builds and moves the sprites that make up boss 5: a body, a hatch with an opening animation, a
 * hatch bottom and a rear flight deck. Each part is a GameObjectAppearance with its own offset
 * from the boss location, and all parts share the angle of 90 and the depth z. Update repositions
 * every part and copies the animation's current frame onto the hatch. Destroy releases each part
 * and the animation.
 */
using System.Drawing;

namespace sample.Boss5
{
    class Boss5Appearance
    {
        readonly static Angle angle = new Angle(90.0f);

        GameObjectAppearance body;
        GameObjectAppearance hatch, hatchBottom;
        GameObjectAppearance rearFlightDeck;

        SpriteAnimation hatchOpenAnimation;

        readonly float z;

        public Boss5Appearance(PointF location, float z)
        {
            this.z = z;
            body = new GameObjectAppearance(
                new Sprite(location.X, location.Y, z, Sprite.Boss5, 0, true),
                new PointF(0, 0),
                new Angle(0.0f),
                0,
                0);

            // The body and the hatch are placed right away at construction. The hatch bottom and
            // the flight deck get their first position only in Update.
            body.Update(location, new Angle(90.0f), z);

            hatch = new GameObjectAppearance(
                new Sprite(0, 0, 0, Sprite.Boss5, 3, false),
                new PointF(208, 0),
                new Angle(0.0f),
                10,
                0);

            hatch.Update(location, angle, z);

            hatchOpenAnimation = new SpriteAnimation(3, 9, 1, 5);

            hatchBottom = new GameObjectAppearance(
                new Sprite(0, 0, 0, Sprite.Boss5, 12, false),
                new PointF(208, 0),
                new Angle(0.0f),
                -15,
                0);

            rearFlightDeck = new GameObjectAppearance(
                new Sprite(0, 0, 0, Sprite.Boss5, 13),
                new PointF(-192, 0),
                new Angle(0.0f),
                -10,
                0);
        }

        public void Update(PointF location)
        {
            body.Update(location, angle, this.z);

            hatch.Update(location, angle, this.z);
            // The hatch pattern is read from the animation on every Update, so OpenHatch only has
            // to start the animation and the frames follow on their own.
            hatch.Pattern = hatchOpenAnimation.Current;

            hatchBottom.Update(location, angle, this.z);

            rearFlightDeck.Update(location, angle, this.z);
        }

        /// <summary>
        /// The animation runs once; the hatch keeps whatever frame the animation leaves as current.
        /// </summary>
        public void OpenHatch()
        {
            hatchOpenAnimation.AnimateOnce();
        }

        public void Destroy()
        {
            // Each part and the hatch animation are destroyed here; the instance should not be
            // updated afterwards.
            body.Destroy();
            hatch.Destroy();
            hatchBottom.Destroy();
            rearFlightDeck.Destroy();
            hatchOpenAnimation.Destroy();
        }
    }
}
