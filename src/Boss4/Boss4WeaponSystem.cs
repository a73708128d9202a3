/*
 * Drives the weapons mounted on a boss body: two side guns, an invincible rotating center turret
 * and a timed mine projector. The owner calls Update every frame with the body's position and
 * angle. Update passes that pose to each gun, saves it for mine placement and advances the mine
 * command sequence. The public fire methods only schedule commands on the guns or the mine
 * executor, so their effects happen over later Update calls.
 */
using System;
using System.Drawing;

namespace sample.Boss4
{
    class Boss4WeaponSystem
    {
        public EnemyBreakableGun.Mode CenterTurretMode
        {
            get { return centerTurret.CurrentMode; }
        }

        EnemyBreakableGun sideGunStarboardside;
        /// <summary>
        /// Mine launch offsets are rotated by the current body angle in DisperseMines. The
        /// positive-Y offset pairs with a heading of body angle + 75, and the negative-Y one with
        /// body angle − 75.
        /// </summary>
        System.Drawing.PointF mineProjectionOffsetPortside = new System.Drawing.PointF(-42, 72);

        EnemyBreakableGun sideGunPortside;
        System.Drawing.PointF mineProjectionOffsetStarboardside = new System.Drawing.PointF(-42, -72);

        EnemyBreakableGun centerTurret;

        /// <summary>
        /// Set only by Update and read by DisperseMines, so before the first Update they hold
        /// default values.
        /// </summary>
        PointF bodyLocation;
        Angle bodyAngle;
        float bodyZ;
        /// <summary>
        /// Null until the first DisperseMines or CancelAllAttack call, and Update skips it while
        /// null.
        /// </summary>
        CommandExecutor mineProjector;
        Action openHatch;
        Action closeHatch;

        public Boss4WeaponSystem(PointF bodyPoint, Angle bodyAngle, float bodyZ, Action openHatch, Action closeHatch)
        {
            sideGunStarboardside = new EnemyBreakableGun(300, 0, new PointF(67, -53), EnBulletType.large);
            sideGunPortside = new EnemyBreakableGun(300, 0, new PointF(67, 53), EnBulletType.large);

            // The turret sits 24 units behind the body centre. The offset is rotated by the
            // initial body angle only to place the sprite; after that the gun gets the body pose
            // on each Update.
            PointF relpos = new PointF(-24, 0);
            PointF rotated = Functions.Rotate(relpos, bodyAngle);
            // Indices 0 and 1 are the forward large-bullet points used by
            // FireCenterTurretMainGuns. Indices 2 and 3 are the normal-bullet points used by
            // FireCenterTurretSubGuns.
            var centerTurretGunPoints = new GunPoint[]
            {
                new GunPoint( 26, -8, new Angle(0), EnBulletType.large),
                new GunPoint( 26,  8, new Angle(0), EnBulletType.large),
                new GunPoint( 15,-18, new Angle(0), EnBulletType.normal),
                new GunPoint( 15, 18, new Angle(0), EnBulletType.normal),
            };
            var sprite = new Sprite(bodyPoint.X + rotated.X, bodyPoint.Y + rotated.Y, bodyZ + 2, Sprite.Boss4, 24, true);
            centerTurret = new EnemyBreakableGun(300, 0, centerTurretGunPoints, relpos, sprite, 1, collisions: null);
            centerTurret.Invincible = true;
            centerTurret.FreeTurnable = true;

            this.openHatch = openHatch;
            this.closeHatch = closeHatch;
            this.bodyZ = bodyZ;
        }

        public void Update(PointF bodyPoint, Angle bodyAngle)
        {
            sideGunStarboardside.Update(bodyPoint.X, bodyPoint.Y, bodyZ, bodyAngle);
            sideGunPortside.Update(bodyPoint.X, bodyPoint.Y, bodyZ, bodyAngle);
            centerTurret.Update(bodyPoint.X, bodyPoint.Y, bodyZ, bodyAngle);
            this.bodyLocation = bodyPoint;
            this.bodyAngle = bodyAngle;

            if (mineProjector != null)
            {
                mineProjector.Update();
            }
        }

        /// <summary>
        /// Only the center turret receives hits here; the side guns are not passed this call.
        /// </summary>
        public void Hit()
        {
            centerTurret.Hit();
        }

        #region Interface to Stage main

        public void FireSideGuns(int delay, int times, int interval)
        {
            sideGunStarboardside.FireRepeatedly(delay, times, interval);
            sideGunPortside.FireRepeatedly(delay, times, interval);
        }

        /// <summary>
        /// The port gun starts half an interval later, using integer division. For example,
        /// interval 15 gives a 7-frame offset, so the two guns alternate.
        /// </summary>
        public void FireSideGunsInTurn(int delay, int times, int interval)
        {
            sideGunStarboardside.FireRepeatedly(delay, times, interval);
            sideGunPortside.FireRepeatedly(delay + interval / 2, times, interval);
        }

        /// <summary>
        /// The turret starts turning toward the player after aimingDelay frames and fires fireDelay
        /// frames after that. For example, 30 and 10 schedule the first shot at frame 40.
        /// </summary>
        public void FireCenterTurretAutoAiming(int aimingDelay, int fireDelay, int times, int interval)
        {
            centerTurret.RotateToTarget(aimingDelay, MyShip.PlayerShip, 1, new Angle(0));
            centerTurret.FireRepeatedly(aimingDelay + fireDelay, times, interval);
        }

        /// <summary>
        /// The two overloads differ in target and in the sixth argument to FireFanNWay: 2 when
        /// aiming at the player's point, and float.MaxValue for a given point.
        /// </summary>
        public void FireCenterTurretFanNWay(int delay, int n, Angle intervalAngle, int intervalFrames, bool clockwise)
        {
            centerTurret.FireFanNWay(delay, MyShip.point, n, intervalAngle, intervalFrames, 2, clockwise);
        }

        public void FireCenterTurretFanNWay(int delay, PointF targetPoint, int n, Angle intervalAngle, int intervalFrames, bool clockwise)
        {
            centerTurret.FireFanNWay(delay, targetPoint, n, intervalAngle, intervalFrames, float.MaxValue, clockwise);
        }

        public void RotateCenterTurretTo(Angle angle, float rotateSpeed)
        {
            centerTurret.RotateTo(0, angle, rotateSpeed);
        }


        /// <summary>
        /// Starts at once with no delay, and passes the player through a lambda instead of as a
        /// value.
        /// </summary>
        public void SetCenterTurretAutoAiming()
        {
            centerTurret.RotateToTarget(0, () => MyShip.PlayerShip, 1, new Angle(0));
        }

        public void FireCenterTurret()
        {
            centerTurret.Fire(0);
        }

        public void FireCenterTurretMainGuns()
        {
            centerTurret.Fire(0, 0);
            centerTurret.Fire(0, 1);
        }

        public void FireCenterTurretSubGuns()
        {
            centerTurret.Fire(0, 2);
            centerTurret.Fire(0, 3);
        }

        /// <summary>
        /// Launches one mine from each side using the pose saved by the last Update. Headings are
        /// body angle + 75 and − 75, and each mine gets 240 (16 * 15) as its last argument.
        /// </summary>
        public void DisperseMines(float speed = 3)
        {
            SizeF size = new SizeF(Functions.Rotate(mineProjectionOffsetPortside, bodyAngle));
            new MidEnemy.Mine(bodyLocation + size, speed, new Angle(bodyAngle.Value + 90 - 15), 16 * 15);
            size = new SizeF(Functions.Rotate(mineProjectionOffsetStarboardside, bodyAngle));
            new MidEnemy.Mine(bodyLocation + size, speed, new Angle(bodyAngle.Value - 90 + 15), 16 * 15);
        }

        /// <summary>
        /// Opens the hatch 40 frames before the first volley. For example, delay 100 waits 60,
        /// opens, waits 40, then fires. Any delay of 40 or less is clamped to 1, so the first
        /// volley comes about 41 frames later. Each volley uses a random speed of rand(25, 35) / 10
        /// and is followed by interval frames, and the hatch closes after the last wait. Assigning
        /// a new executor drops any sequence still running.
        /// </summary>
        public void DisperseMines(int delay, int times, int interval)
        {
            delay -= 40;
            if (delay <= 0) delay = 1;
            this.mineProjector = new CommandExecutor(1).Wait(delay).Command(openHatch).Wait(40);
            for (int i = 0; i < times; i++)
            {
                mineProjector.Command(() => DisperseMines(Functions.rand(25, 35) / 10f));
                mineProjector.Wait(interval);
            }
            mineProjector.Command(closeHatch);
        }

        /// <summary>
        /// Stops pending gun commands and swaps in a mine executor that only waits one frame,
        /// discarding any queued mines and hatch commands.
        /// </summary>
        public void CancelAllAttack()
        {
            centerTurret.CancelAllCommands();
            sideGunStarboardside.CancelAllCommands();
            sideGunPortside.CancelAllCommands();
            mineProjector = new CommandExecutor(1).Wait(1);
        }





        #endregion

        /// <summary>
        /// Destroys the three guns and leaves the mine executor as it is.
        /// </summary>
        public void Destroy()
        {
            centerTurret.Destroy();
            sideGunPortside.Destroy();
            sideGunStarboardside.Destroy();
        }
    }
}
