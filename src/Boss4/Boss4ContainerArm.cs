/*
 * Builds four arm sprites at fixed offsets from the boss body: two outer arms at x -45 and two
 * inner arms at x -75, one on each side at y -42 and +42. Each arm gets its own animation set.
 * Update places every arm from the body's point, angle and depth, then hands each arm to its set.
 * PutBack starts all four sets in one call, so the arms move together. Hit and Destroy forward to
 * all four arms.
 */
using sample.Animation;
using System.Drawing;

namespace sample.Boss4
{
    /// <summary>
    /// コンテナ(荷物収納場所)のアームを表します
    /// アームは前後にそれぞれ2対4つあり、且つ、
    /// ゲーム開始時はアームによって荷物収納場所に蓋がされている状態にしないといけない。
    /// その挙動に関するクラスです
    /// </summary>
    class Boss4ContainerArm
    {
        GameObjectAppearance outerArmStarboardside;
        GameObjectAppearance outerArmPortside;
        GameObjectAppearance innerArmStarboardside;
        GameObjectAppearance innerArmPortside;

        AnimationSet putbackOuterStarboardAnimation;
        AnimationSet putbackOuterPortsideAnimation;
        AnimationSet putbackInnerStarboardAnimation;
        AnimationSet putbackInnerPortsideAnimation;

        public Boss4ContainerArm(PointF bodyPoint, float bodyZ)
        {
            // Offsets are in body coordinates, and the z values are added to bodyZ, so the outer
            // arms sit at bodyZ-1 and the inner arms at bodyZ-2.
            var outerStarboardOffset = new PointF(-45f, -42f);
            int outerArmZ = -1;
            outerArmStarboardside = new GameObjectAppearance(new Sprite(bodyPoint.X + outerStarboardOffset.X, bodyPoint.Y + outerStarboardOffset.Y, bodyZ + outerArmZ, Sprite.Boss4, 2, true), outerStarboardOffset, new Angle(0f), outerArmZ, 1);

            var outerPortsideOffset = new PointF(-45f, 42f);
            outerArmPortside = new GameObjectAppearance(new Sprite(bodyPoint.X + outerPortsideOffset.X, bodyPoint.Y + outerPortsideOffset.Y, bodyZ + outerArmZ, Sprite.Boss4, 6, true), outerPortsideOffset, new Angle(0f), outerArmZ, 1);

            var innerStarboardOffset = new PointF(-75f, -42f);
            int innerArmZ = -2;
            innerArmStarboardside = new GameObjectAppearance(new Sprite(bodyPoint.X + innerStarboardOffset.X, bodyPoint.Y + innerStarboardOffset.Y, bodyZ + innerArmZ, Sprite.Boss4, 4, true), innerStarboardOffset, new Angle(0f), innerArmZ, 1);

            var innerPortsideOffset = new PointF(-75f, 42f);
            innerArmPortside = new GameObjectAppearance(new Sprite(bodyPoint.X + innerPortsideOffset.X, bodyPoint.Y + innerPortsideOffset.Y, bodyZ + innerArmZ, Sprite.Boss4, 8, true), innerPortsideOffset, new Angle(0f), innerArmZ, 1);

            // The starboard outer track opens 5 units sideways over 30 frames, holds 30 frames on
            // the first motion's last output through AddWait, then slides 23 along x over 120
            // frames while keeping the sideways offset: 180 frames in all.
            AnimationTrack at = new AnimationTrack();
            at.AddOnceAnimation(new UniformMotion(new SizeF(0f, 0f), new SizeF(0f, -5f), 30));
            at.AddWait(30);
            at.AddOnceAnimation(new UniformMotion(new SizeF(0f, -5f), new SizeF(23f, -5f), 120));
            putbackOuterStarboardAnimation = new AnimationSet(at);

            // This mirrors the starboard track with positive y, matching the port arm's +42
            // placement.
            at = new AnimationTrack();
            at.AddOnceAnimation(new UniformMotion(new SizeF(0f, 0f), new SizeF(0f, 5), 30));
            at.AddWait(30);
            at.AddOnceAnimation(new UniformMotion(new SizeF(0f, 5f), new SizeF(23f, 5), 120));
            putbackOuterPortsideAnimation = new AnimationSet(at);

            // The inner arms open 6 units and slide 53 units against the outer arms' 23; since
            // -75+53 and -45+23 both equal -22, all four arms finish at the same x relative to the
            // body.
            at = new AnimationTrack();
            at.AddOnceAnimation(new UniformMotion(new SizeF(0f, 0f), new SizeF(0f, -6), 30));
            at.AddWait(30);
            at.AddOnceAnimation(new UniformMotion(new SizeF(0f, -6f), new SizeF(53f, -6), 120));
            putbackInnerStarboardAnimation = new AnimationSet(at);

            at = new AnimationTrack();
            at.AddOnceAnimation(new UniformMotion(new SizeF(0f, 0f), new SizeF(0f, 6), 30));
            at.AddWait(30);
            at.AddOnceAnimation(new UniformMotion(new SizeF(0f, 6f), new SizeF(53f, 6), 120));
            putbackInnerPortsideAnimation = new AnimationSet(at);
        }

        /// <summary>
        /// Arms are positioned from the body first, and their animation sets are applied afterwards
        /// in the same call.
        /// </summary>
        public void Update(PointF bodyPoint, Angle bodyAngle, float bodyZ)
        {
            outerArmStarboardside.Update(bodyPoint, bodyAngle, bodyZ);
            outerArmPortside.Update(bodyPoint, bodyAngle, bodyZ);
            innerArmStarboardside.Update(bodyPoint, bodyAngle, bodyZ);
            innerArmPortside.Update(bodyPoint, bodyAngle, bodyZ);

            putbackOuterStarboardAnimation.Update(outerArmStarboardside);
            putbackOuterPortsideAnimation.Update(outerArmPortside);
            putbackInnerStarboardAnimation.Update(innerArmStarboardside);
            putbackInnerPortsideAnimation.Update(innerArmPortside);
        }

        public void PutBack()
        {
            putbackOuterStarboardAnimation.Start();
            putbackOuterPortsideAnimation.Start();
            putbackInnerStarboardAnimation.Start();
            putbackInnerPortsideAnimation.Start();
        }

        /// <summary>
        /// Hit is forwarded to every arm, so all four react to a single hit together.
        /// </summary>
        public void Hit()
        {
            outerArmStarboardside.Hit();
            outerArmPortside.Hit();
            innerArmStarboardside.Hit();
            innerArmPortside.Hit();
        }

        public void Destroy()
        {
            outerArmStarboardside.Destroy();
            outerArmPortside.Destroy();
            innerArmStarboardside.Destroy();
            innerArmPortside.Destroy();
        }
    }
}
