/*
 * A large mid-level enemy built from three parts that are kept in step every frame: a visual
 * appearance, a weapon system and a group of collision rectangles, all fed the same position and
 * angle. A smooth mover carries it along a path while Step fires its guns on fixed frame timers.
 * The body takes damage only after every weapon has been destroyed; losing a gun is passed to the
 * appearance through a callback. When armor runs out, onDestroyed awards the score and switches
 * the action to Dying, which plays a timed chain of explosions before calling Die.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using SdlDotNet.Graphics;
using SdlDotNet.Core;
using SdlDotNet.Input;
using SdlDotNet.Audio;

using Tao.OpenGl;

using sample.MoveUtility;

namespace sample
{
    class MidEnemy12 : MidEnemyA
    {
        private MidEnemy12Appearance appearance;
        private MidEnemy12WeaponSystem weaponSystem;
        private LinearSmoothMover mover;
        private CollisionGroup colGroup;
        private int counter;
        private Angle angle;
        private readonly Splinter.Type[] spType = 
            new Splinter.Type[] { Splinter.Type.LargeRed, Splinter.Type.MiddleRed, 
                                    Splinter.Type.MiddleDarkGray, Splinter.Type.Pipe };
        private readonly float z = 18;

        public MidEnemy12(int delay, float x)
            : base(0, 300, delay) {
            this.x = x;
            y = 720;
            angle = new Angle(270);
            appearance = new MidEnemy12Appearance(new PointF(x, y), z);
            weaponSystem = new MidEnemy12WeaponSystem(new PointF(x, y), angle, z, 
                delegate(int gunNumber) {
                    appearance.DestroyPart(gunNumber);
                }
            );
            lockable = false;
            colGroup = new CollisionGroup();
            // Each entry is an offset from the centre plus a size. They form a line of shapes
            // along the first axis, from -208 to 171, and two rows of 48-unit boxes at -88 and 87
            // on the second axis.
            colGroup.AddCollision(56, 0, 96, 96);
            colGroup.AddCollision(128, 0, 48, 48);
            colGroup.AddCollision(171, 0, 38, 38);
            colGroup.AddCollision(-56, 0, 128, 128);
            colGroup.AddCollision(-152, 0, 64, 64);
            colGroup.AddCollision(-16, -88, 48, 48);
            colGroup.AddCollision(-64, -88, 48, 48);
            colGroup.AddCollision(-112, -88, 48, 48);
            colGroup.AddCollision(-160, -88, 48, 48);
            colGroup.AddCollision(-208, -88, 48, 48);
            colGroup.AddCollision(-16, 87, 48, 48);
            colGroup.AddCollision(-64, 87, 48, 48);
            colGroup.AddCollision(-112, 87, 48, 48);
            colGroup.AddCollision(-160, 87, 48, 48);
            colGroup.AddCollision(-208, 87, 48, 48);
            // Placing the rectangles now means collisions are correct before the first Step runs.
            colGroup.Update(x, y, angle);
            this.action = this.Step;
            this.afterDraw = delegate { };
            mover = new LinearSmoothMover(0.5f, 0.02f, 0.02f);

            // The movement goes from the spawn point to y = -400 at the same x.
            mover.BeginMoveTo(new PointF(x, y), new PointF(x, -400));

            // This armor can only be worn down by body hits once all weapons are gone.
            this.armor = 50;
            this.y = 240;
            this.ef = 15000;
        }

        private void SetParams()
        {
            this.armor = float.MaxValue;
        }

        private void Step() {
            // The mover runs first so that the appearance, the weapons and the collisions all
            // receive this frame's new position.
            mover.Move(ref x, ref y);
            appearance.Update(new PointF(x, y), angle, armor);
            weaponSystem.Update(new PointF(x, y), angle, z);
            colGroup.Update(x, y, angle);

            // The front guns fire every 100 frames, the main turrets every 90 and the side turrets
            // every 200. All three volleys coincide every 1800 frames, the least common multiple
            // of 90, 100 and 200.
            counter++;
            if (counter % 100 == 0) {
                for (int i = 0; i < 4; i++) {
                    weaponSystem.FireFrontGuns(70 + i * 10);
                }
            }
            if (counter % 90 == 0) {
                weaponSystem.FireMainTurret(MidEnemy12WeaponSystem.Guns.MainFront, 30);
                weaponSystem.FireMainTurret(MidEnemy12WeaponSystem.Guns.MainFront, 40);
                weaponSystem.FireMainTurret(MidEnemy12WeaponSystem.Guns.MainCenter, 50);
                weaponSystem.FireMainTurret(MidEnemy12WeaponSystem.Guns.MainCenter, 60);
                weaponSystem.FireMainTurret(MidEnemy12WeaponSystem.Guns.MainRear, 70);
                weaponSystem.FireMainTurret(MidEnemy12WeaponSystem.Guns.MainRear, 80);
            }
            if (counter % 200 == 0) {
                weaponSystem.FireSubTurret(MidEnemy12WeaponSystem.Guns.SubStarboardside, 0, 5, new Angle(15), 5);
                weaponSystem.FireSubTurret(MidEnemy12WeaponSystem.Guns.SubPortside, 0, 5, new Angle(15), 5);
            }
        }

        private void Dying()
        {
            // onDestroyed resets counter to 0, so here it counts frames since destruction.
            counter++;

            mover.Move(ref x, ref y);
            appearance.Update(new PointF(x, y), angle, armor);

            // Small blasts fall on frames 45, 50 … 85, nine in all, at random points within ±80 in
            // x and ±200 in y.
            if (counter >= 45 && counter < 90 && counter % 5 == 0) {
                new BombEffect2(0, 0, x + Functions.rand(-80, 80), y + Functions.rand(-200, 200),
                    z + 2, z + 1, 0f, 0f, 0f, 1f, 1f, appearance.Altitude, BombType.small1);
                SoundManager.PlaySE(SoundManager.SEType.Small01);
            }
            // This branch runs on exactly one frame. Big explosions and splinters go off at the
            // centre and at points 120 units to either side, rotated by the hull angle, and then
            // Die ends the enemy.
            if (counter == 90) {
                middleExplosion(2.1f, 7, x, y, SoundManager.SEType.Large01, appearance.Altitude);
                throwSplinters(x, y, appearance.Z - 20, spType, 0, 0, 0.8f, 1.2f, 14, 18, appearance.Altitude);
                PointF p = Functions.Rotate(new PointF(120, 0), angle);
                middleExplosion(1.8f, 5, x + p.X, y + p.Y, SoundManager.SEType.Large01, appearance.Altitude);
                throwSplinters(x + p.X, y + p.Y, appearance.Z, spType, 0, 0, 0.8f, 1.2f, 10, 12, appearance.Altitude);
                p = Functions.Rotate(new PointF(-120, 0), angle);
                middleExplosion(1.8f, 5, x + p.X, y + p.Y, SoundManager.SEType.Large01, appearance.Altitude);
                throwSplinters(x + p.X, y + p.Y, appearance.Z, spType, 0, 0, 0.8f, 1.2f, 10, 12, appearance.Altitude);
                Die();
            }
        }

        //衝突判定を受けた
        public override ColType isCollisioned(Collision c) {
            // Until every weapon is destroyed, hits on the body always return NotCollisioned.
            if (weaponSystem.IsAllWeaponsDestroyed()) {
                if (colGroup.IsCollisioned(c)) {
                    // Hits with zero power, or that arrive after death or after armor is used up,
                    // cause no damage.
                    if (c.power > 0
                        && !deadFlag && armor > 0) {
                        if (outOfSafezone()) {
                            appearance.HitOnBody();
                            armor -= c.power;
                            // With armor 50 and hits of power 20, armor goes 30, 10, -10 and the
                            // third hit destroys it. The armor > 0 guard stops onDestroyed from
                            // running twice.
                            if (armor <= 0) {
                                onDestroyed();
                                return ColType.Collisioned;
                            } else {
                                return ColType.Damaged;
                            }
                        } else {
                            return ColType.NotCollisioned;
                        }
                    }
                }
            }
            return ColType.NotCollisioned;
        }

        public override void onDestroyed()
        {
            counter = 0;
            middleExplosion();
            throwSplinters(x, y, z, spType, 0, 0, 0.8f, 1.2f, 10, 14);
            GameVariables.addScore(ef);
            Medal.countUp(x, y);
            // Replacing Step with Dying stops movement of the weapons and all firing; only the
            // mover and the appearance keep updating.
            action = Dying;
        }

        protected override void Die() {
            deadFlag = true;
            appearance.Destroy();
        }
    }
}
