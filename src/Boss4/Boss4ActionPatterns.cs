/*
 * Two boss actions share one mover and one weapon system through static fields that
 * Boss4ActionBase.Init sets, and Init must run before any action's Init or Step. Each action gets
 * Init once, then Step every frame until it reports completion, then Terminate. The first action
 * rises to a fixed height while firing and dropping mines. The second halts, turns invincible and
 * drops the container while spawning explosions.
 */
using sample.MoveUtility;
using System;
using System.Drawing;

namespace sample.Boss4 {
    class Boss4ActionBase
    {
        protected static AccelMoveHelper mover;
        protected static Boss4WeaponSystem weaponSystem;

        public static void Init(AccelMoveHelper mover, Boss4WeaponSystem weaponSystem) {
            Boss4ActionBase.mover = mover;
            Boss4ActionBase.weaponSystem = weaponSystem;
        }
    }

    class Boss4GoUpwardAndFireAction : Boss4ActionBase, IActionObject {
        CommandExecutor attackExecutor;
        public void Init() {
            // The single destination keeps the current X and targets Y 420. Init also drops the
            // mines once, while the turret shots come from attackExecutor during Step.
            Boss4ActionBase.mover.Destinations = new RandomCruiseMove(new PointF[] { new PointF(Boss4ActionBase.mover.Location.X, 420f) }, new Size(0, 16), new AccelMoverParameter(1.2f, 0.02f, 0.02f), 1);
            var diff = Functions.AngleDiff(Functions.Atan(MyShip.point.Y - mover.Location.Y, MyShip.point.X - mover.Location.X), new Angle(270f).Value);

            attackExecutor = new CommandExecutor(0)
                .Wait(20)
                .Command(() => Boss4ActionBase.weaponSystem.FireCenterTurretAutoAiming(0, 0, 3, 10))
                .Wait(40);

            Boss4ActionBase.weaponSystem.DisperseMines(180, 4, 30);

        }

        public bool Step() {

            Boss4ActionBase.mover.Update();
            attackExecutor.Update();

            // Finishes when movement is done, whether or not attackExecutor has run all its steps.
            return Boss4ActionBase.mover.AllMoveDone;
        }

        public void Terminate() {

        }
    }

    class Boss4ContainerPurgeAction : Boss4ActionBase, IActionObject {
        Boss4Container container;
        Boss4Appearance appearance;
        Action<bool> invincibleCallback;
        Action stateTransitCallback;

        int wait1;
        int wait2;

        CommandExecutor bombGenerator;

        public Boss4ContainerPurgeAction(Boss4Container container, Boss4Appearance appearance, Action<bool> invincibleCallback, Action stateTransitCallback) {
            this.container = container;
            this.appearance = appearance;
            this.invincibleCallback = invincibleCallback;
            this.stateTransitCallback = stateTransitCallback;
        }

        public void Init() {
            mover.StopAll();
            this.invincibleCallback(true);

            bombGenerator = new CommandExecutor(0)
                .Command(Bomb)
                .Wait(10);
        }

        void Bomb() {
            new BombEffect2(mover.Location.X + Functions.rand(-80, 80), mover.Location.Y + Functions.rand(-70, 70), 0, 0f);
            SoundManager.PlaySE(SoundManager.SEType.Small01);

        }

        bool containerPurged;

        /// <summary>
        /// Phases in order: bombs until the container stops launching and movement ends, then bombs
        /// for 90 more frames, then one purge frame, then 120 frames counted in wait2 before the
        /// transition callback. Step always returns false, so leaving this action depends on
        /// stateTransitCallback.
        /// </summary>
        public bool Step() {
            mover.Update();

            if (this.container.IsLaunching || !mover.AllMoveDone) {
                bombGenerator.Update();
                return false;
            }

            if (this.wait1 < 90) {
                this.bombGenerator.Update();
                this.wait1++;
                return false;
            }

            if (!containerPurged) {
                this.appearance.PutBackContainerArms();
                this.container.Fall();
                containerPurged = true;
            } else {
                this.wait2++;
                // The equality test fires the callback once, and wait2 keeps counting past 120.
                if (this.wait2 == 120) {
                    this.stateTransitCallback();
                }
            }

            return false;
        }

        /// <summary>
        /// Undoes the invincibility set in Init.
        /// </summary>
        public void Terminate() {
            this.invincibleCallback(false);
        }
    }
}
