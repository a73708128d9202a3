/*
 * Owns the boss body's center weapons: four quadruple-barrel turrets keyed by Turrets, and one
 * large turret with 24 large-bullet barrels in eight directions. All five guns start invincible
 * until ActivateTurrets. Update must be called each frame with the body location; it moves every
 * gun by the shared z and angle, advances the spinner and turns the center turret to the spinner's
 * angle. It also moves the wreck sprites and smoke that each turret's death event adds. Action
 * patterns steer the turrets through the public methods and poll their state with the query
 * methods.
 */
using sample.Animation;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace sample.Boss5.WeaponSystems
{
    class CenterWeaponSystem {
        public enum Turrets {
            PortFront,
            StarboardFront,
            PortRear,
            StarboardRear
        }

        /// <summary>
        /// Holds exactly the four Turrets values, so a lookup by any defined value succeeds.
        /// </summary>
        Dictionary<Turrets, EnemyBreakableGun> turrets;
        EnemyBreakableGun center8wayTurret;
        Spinner centerTurretSpinner;

        readonly float z;
        readonly Angle angle; // bodyのAngleの参照

        /// <summary>
        /// Filled only by death events, so it stays empty until a turret dies.
        /// </summary>
        List<GameObjectAppearance> destructeds;
        List<SmokeGenerator> smokes;

        public  CenterWeaponSystem(PointF baseLocation, float baseZ, Angle baseAngle) {

            z = baseZ;
            angle = baseAngle;

            // Starboard offsets have negative Y and port offsets positive Y, mirrored about the
            // body's axis. Front turrets sit at X 136 and rear turrets at X -8.
            Dictionary<Turrets, PointF> TurretOffsets = new Dictionary<Turrets, PointF>()
            {
                { Turrets.StarboardFront, new PointF(136, -62) },
                { Turrets.PortFront, new PointF(136, 62) },
                { Turrets.StarboardRear, new PointF(-8, -80) },
                { Turrets.PortRear, new PointF(-8, 80) }
            };

            turrets = new Dictionary<Turrets, EnemyBreakableGun>();
            foreach (var pair in TurretOffsets) {
                EnemyBreakableGun turret = TurretGenerator.GenerateStandardTurret(TurretGenerator.TurretType.QuadrupleBarrel, 200, 5000, pair.Value, 2f, baseLocation, z, angle);
                turret.Invincible = true;
                turret.RotateTo(0, new Angle(270f), 180f); // 前に向ける
                turrets.Add(pair.Key, turret);
            }

            center8wayTurret = GenerateLarge8WayTurrets(baseLocation);
            center8wayTurret.Invincible = true;

            // The spinner's angle drives the center turret's facing through RotateTo in Update.
            // SpinUpCenterTurret and SpinDownCenterTurret start and stop it.
            centerTurretSpinner = new Spinner(new Angle(0), 0.15f, 6f);

            SetupDestructionEvents();
        }

        private void SetupDestructionEvents() {
            this.destructeds = new List<GameObjectAppearance>();
            this.smokes = new List<SmokeGenerator>();
            
            // Sprite pattern indices for each turret's wreck; the center turret uses 50.
            Dictionary<Turrets, int> turretPatterns = new Dictionary<Turrets, int>() {
                { Turrets.PortFront, 46 },
                { Turrets.StarboardFront, 47 },
                { Turrets.PortRear, 48 },
                { Turrets.StarboardRear, 49 }
            };

            // Wreck and smoke positions sit slightly inward of the live turret offsets, for
            // example (128, 56) against (136, 62) for PortFront.
            Dictionary<Turrets, PointF> turretOffsets = new Dictionary<Turrets, PointF>() {
                { Turrets.PortFront, new PointF(128, 56) },
                { Turrets.StarboardFront, new PointF(128, -56) },
                { Turrets.PortRear, new PointF(-16, 72)},
                { Turrets.StarboardRear, new PointF(-16, -72) }
            };

            foreach (var pair in turrets) {
                EnemyBreakableGun turret = pair.Value;
                // Copied to a local so each handler looks up its own turret's pattern and offset.
                Turrets turretName = pair.Key;
                turret.deadEvent += delegate {
                    this.destructeds.Add(new GameObjectAppearance(new Sprite(0f, 0f, 0f, Sprite.Boss5, turretPatterns[turretName]), turretOffsets[turretName], new Angle(0), -2f, 0));
                    smokes.Add(new SmokeGenerator(turretOffsets[turretName], 1f));
                };
            }

            center8wayTurret.deadEvent += delegate {
                this.destructeds.Add(new GameObjectAppearance(new Sprite(0f, 0f, 0f, Sprite.Boss5, 50), new PointF(40, 0), new Angle(0), -2f, 0));
                smokes.Add(new SmokeGenerator(new PointF(40, 0), 1.2f));
            };
            
        }

        private EnemyBreakableGun GenerateLarge8WayTurrets(PointF baseLocation) {
            float length = 32f; 
            // Three barrels per direction: one at the tip (32, 0) and two set back at (24, 8) and
            // (24, -8). Each is rotated to its direction and aimed along it.
            GunPoint[] guns = new GunPoint[24];

            int index = 0;
            // Eight directions 45 degrees apart, three barrels each, fill all 24 slots: index
            // 0,3,...,21 with degree 0,45,...,315.
            for (int degree = 0; index < guns.Length; index += 3, degree += 45) {
                Angle angle = new Angle(degree);
                PointF posOffset;
                posOffset = Functions.Rotate(new PointF(length, 0), angle);
                guns[index] = new GunPoint(posOffset.X, posOffset.Y, angle, EnBulletType.large);
                posOffset = Functions.Rotate(new PointF(length - 8, 8), angle);
                guns[index + 1] = new GunPoint(posOffset.X, posOffset.Y, angle, EnBulletType.large);
                posOffset = Functions.Rotate(new PointF(length - 8, -8), angle);
                guns[index + 2] = new GunPoint(posOffset.X, posOffset.Y, angle, EnBulletType.large);
            }

            SplinterParameter splinterParameter = new SplinterParameter(
                new Splinter.Type[] { Splinter.Type.LargeGray, Splinter.Type.MiddleGray, Splinter.Type.Pipe },
                12,
                14,
                0.5f, 0.8f,
                8, 8
                );

            // The center turret sits 47 units ahead of the body origin, and this offset is handed
            // to the gun.
            PointF offsetLocation = new PointF(47f, 0f);

            PointF turretPosition = baseLocation + new SizeF(Functions.Rotate(offsetLocation, this.angle));

            Sprite sprite = new Sprite(baseLocation.X, baseLocation.Y, z, Sprite.Boss5, 1, true);

            CollisionGroup collision = new CollisionGroup();
            // A single 48 by 48 hit box covers the whole turret.
            collision.AddCollision(0, 0, 48, 48);

            return new EnemyBreakableGun(
                300,
                0,
                guns,
                offsetLocation,
                sprite,
                1,
                null,
                collision,
                400f,
                splinterParameter,
                30000
                );
        }

        public void Update(PointF baseLocation) {
            foreach(var gun in turrets.Values) {
                gun.Update(baseLocation.X, baseLocation.Y, z, this.angle);
            }
            center8wayTurret.Update(baseLocation.X, baseLocation.Y, z, this.angle);
            this.centerTurretSpinner.Update();
            // Re-issued every frame so the center turret follows the spinner's current angle.
            center8wayTurret.RotateTo(0, centerTurretSpinner.Angle, 180f);

            foreach (var d in destructeds) {
                d.Update(baseLocation, angle, z);
            }

            foreach (var d in smokes) {
                d.Update(baseLocation, angle, z);
            }
        }

        public void FireCenterTurret() {
            // Visits the eight direction groups at columns 0, 3, ..., 21. One random row from
            // Functions.rand(0, 3) is shared by the three barrels of a group and is drawn again
            // for each group.
            for(int column = 0; column < 24; column += 3) {
                int row = Functions.rand(0, 3);
                center8wayTurret.Fire(row, column);
                center8wayTurret.Fire(row, column+1);
                center8wayTurret.Fire(row, column+2);
            }
        }

        public void SpinUpCenterTurret(bool clockwise) {
            this.centerTurretSpinner.Begin(clockwise);
        }

        public void SpinDownCenterTurret() {
            this.centerTurretSpinner.Stop();
        }

        public void RotateTurretToPlayerShip(int period, float omega, Turrets turret) {
            EnemyBreakableGun target = turrets[turret];
            // Same tracking setup as SetTurretAutoAiming, followed by RotateStop(period) on the
            // same turret.
            target.RotateToTarget(0, () => MyShip.PlayerShip, omega, new Angle(0));
            target.RotateStop(period);
        }

        public void RotateTurretToTargetAngle(Angle angle, float omega, Turrets turret) {
            turrets[turret].RotateTo(0, angle, omega);
        }

        public void SetTurretAutoAiming(Turrets turret, float omega) {
            EnemyBreakableGun target = turrets[turret];
            // Tracks the player with no end set here, unlike RotateTurretToPlayerShip.
            target.RotateToTarget(0, () => MyShip.PlayerShip, omega, new Angle(0));
        }

        public void FireTurret(int times, int interval, Turrets turret) {
            turrets[turret].FireRepeatedly(0, times, interval);
        }

        // clockwise は時計回り
        public void FireTurretFanNWay(int n, Angle target, float intervalAngle, int intervalTime, bool clockwise, Turrets turret) {
            EnemyBreakableGun t = turrets[turret];
            // Turns the angle into a point 100 units from the turret: with target 0 the point is
            // (t.x + 100, t.y).
            PointF offsetVector = Functions.Rotate(new PointF(100, 0), target);
            PointF targetLocation = offsetVector + new SizeF(t.x, t.y);
            t.FireFanNWay(0, targetLocation, n, new Angle(intervalAngle), intervalTime, 1f, clockwise);
        }

        public bool IsTurretStopped(Turrets turret) {
            var t = turrets[turret];
            // A dead turret counts as stopped, as does one in Stop or NoCommands mode.
            return t.deadFlag || t.CurrentMode == EnemyBreakableGun.Mode.Stop || t.CurrentMode == EnemyBreakableGun.Mode.NoCommands;
        }
        public bool HasTurretCommand(Turrets turret) {
            var t = turrets[turret];
            // False for a dead turret even if commands were queued before it died.
            return !t.deadFlag && t.CurrentMode != EnemyBreakableGun.Mode.NoCommands;
        }

        public bool Is4TurretsDestroyed() {
            // Starts true and ANDs each deadFlag, so all four must be dead.
            bool result = true;
            foreach(var t in this.turrets.Values) {
                result &= t.deadFlag;
            }
            return result;
        }

        public int NumberOfAliveTurrets() {
            int count = 0;
            foreach(var t in this.turrets.Values) {
                count += t.deadFlag ? 0 : 1;
            }
            return count;
        }

        public void ActivateTurrets() {
            // Clears invincibility on all five guns; this is the only place the constructor's
            // Invincible flags are undone.
            center8wayTurret.Invincible = false;
            foreach(var t in this.turrets.Values) {
                t.Invincible = false;
            }
        }

        public bool IsCenter8WayTurretDestroyed() {
            return center8wayTurret.deadFlag;
        }

        public void Destruct() {
            // Destroys only the wreck appearances. If no turret has died, the list is empty and
            // nothing happens.
            foreach (var d in this.destructeds)
                d.Destroy();
        }
    }
}
