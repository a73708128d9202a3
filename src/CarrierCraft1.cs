/*
 * Carrier-type mid enemy that flies in along a spline, then slows, swings its arms open and aims
 * at the player. Its ActionManager holds one sequence, LaunchAction followed by AttackAction. Both
 * actions drive the craft by replacing the mover inherited from MidEnemyB and writing its angle.
 * Four sub-parts hang off the body: two joint arms attached to the hull, and a guard attached to
 * each arm. Hits flash the body and all sub-parts, and dying destroys the sub-parts too.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace sample
{
    using MoveUtility;
    using Actions;

    class CarrierCraft1 : MidEnemyB
    {
        /// <summary>
        /// Flies the craft along a spline through the given points, keeping its angle aligned with
        /// the direction of travel. It finishes when the spline move is done.
        /// </summary>
        class LaunchAction : IActionObject
        {
            const float speed = 2f;

            CarrierCraft1 main;

            public LaunchAction(CarrierCraft1 main, IEnumerable<PointF> movePoints, Angle firstAngle, Angle lastAngle)
            {
                this.main = main;
                var vFirst = new SdlDotNet.Core.Vector(
                    Functions.Cos(firstAngle.Value) * speed,
                    Functions.Sin(firstAngle.Value) * speed,
                    0
                );
                var vLast = new SdlDotNet.Core.Vector(
                    Functions.Cos(lastAngle.Value) * speed,
                    Functions.Sin(lastAngle.Value) * speed,
                    0
                );

                // One velocity per point, each of length speed: the first two slots take the entry
                // heading and the last slot takes the exit heading. movePoints needs at least two
                // entries, and with exactly two the second slot is overwritten by vLast.
                var vecArray = new SdlDotNet.Core.Vector[movePoints.Count()];
                vecArray[0] = vFirst;
                vecArray[1] = vFirst;
                vecArray[vecArray.Length - 1] = vLast;

                // The mover is installed here rather than in Init because the CarrierCraft1
                // constructor reads mover.Location right after building the action list.
                main.mover = new RoundedNonuniformSplineMover(
                    new AccelMoverParameter(speed, 0.02f, 0.02f),
                    new RoundedNonuniformSpline(movePoints, vecArray, speed)
                );
            }

            public void Init()
            {
            }

            public bool Step()
            {
                main.angle = main.mover.Direction;

                return main.mover.AllMoveDone;
            }

            public void Terminate()
            {
            }
        }

        /// <summary>
        /// Final phase: the craft drifts a short way and keeps turning toward the player while
        /// firing along its current heading. Step never reports done, so the craft stays in this
        /// action from then on.
        /// </summary>
        class AttackAction : IActionObject
        {
            CarrierCraft1 main;
            CommandExecutor attackExecutor;
            int fireInterval;

            public AttackAction(CarrierCraft1 main)
            {
                this.main = main;
                switch (GameVariables.Level)
                {
                    case GameLevel.Easy:
                        this.fireInterval = 30;
                        break;
                    case GameLevel.Normal:
                        this.fireInterval = 25;
                        break;
                    case GameLevel.Hard:
                        this.fireInterval = 20;
                        break;
                }
            }

            public void Init()
            {
                // Starts from the craft's current spot, so the hand-over from the spline leaves no
                // jump.
                var mover = new AccelMoveHelper(new PointF(main.x, main.y));
                {
                    // Heads from the current spot toward (240, -480) for 32 units; for example,
                    // from (240, 100) the Atan arguments are (-580, 0).
                    mover.Destinations = new DirectionalMove(
                        new PointF(main.x, main.y),
                        new Angle(Functions.Atan(-480f - main.y, 240 - main.x)),
                        48f - 16f,
                        new AccelMoverParameter(0.5f, 0.05f, 0.05f),
                        30f, 8f
                    );
                }

                main.mover = mover;
                // Waits 10, fires one normal bullet along the craft's angle at that moment, then
                // waits 20. The bullet therefore follows wherever Step has turned the craft by
                // then.
                attackExecutor = new CommandExecutor(0)
                    .Wait(10)
                    .Command(() => {
                        main.Fire(main.angle.Value, Enemy.nBulletVel, EnBulletType.normal);
                    })
                    .Wait(20);

                main.OpenArms();
            }

            public bool Step()
            {
                attackExecutor.Update();

                var todir = main.GetDirectionToPlayer();
                // Turns by a step of 2 toward the player each tick rather than snapping, so the
                // aim lags a fast-moving player.
                main.angle = main.angle.RotateTo(todir, 2f);

                return false;
            }


            public void Terminate()
            {
            }
        }

        /// <summary>
        /// The arms attach to the hull, and the guards attach to the arms, one per side.
        /// </summary>
        RotatableSubPart jointArmPortside, jointArmStarboardside;
        RotatableSubPart guardPortside, guardStarboardside;

        ActionManager actionManager;

        SplinterParameter splinterParameter =
            new SplinterParameter(new Splinter.Type[] { Splinter.Type.MiddleDarkBlue, Splinter.Type.MiddleGreen, Splinter.Type.Pipe }, 6, 8,
                0.5f, 0.8f,
                8, 8);

        public CarrierCraft1(IEnumerable<PointF> locations, Angle initialAngle, int delay) : base(300, delay, new SizeF(64, 64))
        {
            // A single sequence: the launch runs first and hands over to the attack when it
            // reports done.
            actionManager = new ActionManager(new IActionObject[][]
            {
                new IActionObject[]
                {
                    new LaunchAction(this, locations, initialAngle, new Angle(270))
                    , new AttackAction(this)
                },
            });

            // mover is already the spline mover installed by the LaunchAction constructor above,
            // so the start position comes from it.
            x = mover.Location.X;
            y = mover.Location.Y;
            angle = initialAngle;

            this.appearance = new GameObjectAppearance(
                new Sprite(x, y, BASE_Z, Sprite.CarrierCraft1, 0, true),
                new PointF(0, 0), new Angle(0), 0, 1
            );

            appearance.Update(new PointF(x, y), angle, BASE_Z);
            // One 42 by 42 box centred on the craft serves as its whole hit area.
            colGroup.AddCollision(0, 0, 32 + 10, 32 + 10);
            colGroup.Update(x, y, angle);

            InitSubparts();

            // The per-tick behaviour is to step the action sequence and then re-place the
            // sub-parts.
            this.action = Step;
            // MidEnemyB subtracts each hit's power from this; for example, three hits of power 3
            // take it from 7 to -2 and destroy the craft.
            this.armor = 7;
            // Score added in onDestroyed.
            this.ef = 750;

            afterDraw += () =>
            {
                var rrs = mover as RoundedNonuniformSplineMover;
            };
        }

        protected override void OnHit(Collision c)
        {
            // This replaces the base behaviour, so the body flash is done here alongside the
            // flashes of the four sub-parts.
            appearance.Hit();
            jointArmPortside.Hit();
            jointArmStarboardside.Hit();
            guardPortside.Hit();
            guardStarboardside.Hit();
        }

        void OpenArms()
        {
            // The arms swing to plus and minus 60 at rate 2, and the guards to minus and plus 90
            // at rate 3.
            jointArmPortside.RotateTo(new Angle(60), 2);
            jointArmStarboardside.RotateTo(new Angle(-60), 2);
            guardPortside.RotateTo(new Angle(-90), 3);
            guardStarboardside.RotateTo(new Angle(+90), 3);
        }

        void Step()
        {
            actionManager.Step();
            UpdateSubparts();
        }

        void UpdateSubparts()
        {
            PointF baseLocation = new PointF(x, y);
            jointArmPortside.Update(baseLocation, angle, BASE_Z);
            jointArmStarboardside.Update(baseLocation, angle, BASE_Z);
            // The guards read the arms' fresh pose, so the arms must be updated first.
            guardPortside.Update(jointArmPortside.Location, jointArmPortside.Angle, jointArmPortside.Z);
            guardStarboardside.Update(jointArmStarboardside.Location, jointArmStarboardside.Angle, jointArmStarboardside.Z);
        }

        protected void InitSubparts()
        {
            OffsetedPoint p;
            GameObjectAppearance a;

            // The arms sit 6 units either side of the centre, one z step below the hull.
            p = new OffsetedPoint(new PointF(0, 6), new Angle(0), -1, new PointF(x, y), angle, appearance.Z);
            a = new GameObjectAppearance(
                new Sprite(p.Point2d.X, p.Point2d.Y, p.Z, Sprite.CarrierCraft1,
                           2, true),
                new PointF(0, 0), new Angle(0), 0, 1
            );
            jointArmPortside = new RotatableSubPart(p, a);

            p = new OffsetedPoint(new PointF(0, -6), new Angle(0), -1, new PointF(x, y), angle, appearance.Z);
            a = new GameObjectAppearance(
                new Sprite(p.Point2d.X, p.Point2d.Y, p.Z, Sprite.CarrierCraft1,
                           2, true),
                new PointF(0, 0), new Angle(0), 0, 1
            );
            jointArmStarboardside = new RotatableSubPart(p, a);

            // Each guard sits 12 units out along its arm, one z step above it. It is built from
            // the arm's fields, so the arms must exist first.
            p = new OffsetedPoint(new PointF(12, 0), new Angle(0), 1, jointArmPortside.Location, jointArmPortside.Angle, jointArmPortside.Z);
            a = new GameObjectAppearance(
                new Sprite(p.Point2d.X, p.Point2d.Y, p.Z, Sprite.CarrierCraft1,
                           4, true),
                new PointF(0, 0), new Angle(0), 0, 1
            );
            guardPortside = new RotatableSubPart(p, a);

            p = new OffsetedPoint(new PointF(12, 0), new Angle(0), 1, jointArmStarboardside.Location, jointArmStarboardside.Angle, jointArmStarboardside.Z);
            a = new GameObjectAppearance(
                new Sprite(p.Point2d.X, p.Point2d.Y, p.Z, Sprite.CarrierCraft1,
                           6, true),
                new PointF(0, 0), new Angle(0), 0, 1
            );
            guardStarboardside = new RotatableSubPart(p, a);

            // Places all sub-parts at the current pose right away, before the first tick.
            UpdateSubparts();
        }

        public override void onDestroyed()
        {
            middleExplosion();
            throwSplinters(
                x, y, this.z,
                splinterParameter.SplinterTypes,
                8f, 8f,
                splinterParameter.ScaleMin,
                splinterParameter.ScaleMax,
                splinterParameter.NumberOfSplintersMin,
                splinterParameter.NumberOfSplintersMax
            );
            GameVariables.addScore(ef);
            // MidEnemyB.Die marks the craft dead and destroys its appearance, then calls OnDie
            // below, which destroys the sub-parts.
            Die();
        }

        protected override void OnDie()
        {
            jointArmPortside.Destroy();
            jointArmStarboardside.Destroy();
            guardPortside.Destroy();
            guardStarboardside.Destroy();
        }
    }
}
