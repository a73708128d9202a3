/*
 * Runs one side of a boss's weaponry: two large turrets and four small breakable guns, all placed
 * by offsets from a shared base. Depth and angle are fixed when the system is built. When a weapon
 * dies, its deadEvent handler adds a wreck sprite and a smoke source, and Update moves turrets,
 * guns, wrecks and smoke along with the base location. Three of the four Fire methods skip firing
 * when the weapon's x is more than 140 from 240. Continuable stays true while any of the six
 * weapons is alive.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace sample.Boss5.WeaponSystems
{
    class SideWeaponSystem // 片舷
    {
        private Dictionary<Turrets, EnemyBreakableGun> turrets;
        private Dictionary<Guns, EnemyBreakableGun> guns;
        /// <summary>
        /// Wreck sprites and smoke sources start empty and grow only through the death handlers set
        /// up in SetupDestructionEvents.
        /// </summary>
        private List<GameObjectAppearance> destructeds;
        private List<SmokeGenerator> smokes;

        public enum Guns
        {
            PortFront,
            PortRear,
            StarboardFront,
            StarboardRear,
        }

        public enum Turrets
        {
            Front,
            Rear,
        }

        /// <summary>
        /// This returns true at the first weapon that isn't dead, and false only when both turrets
        /// and all four guns have deadFlag set.
        /// </summary>
        public bool Continuable
        {
            get
            {
                foreach (var t in turrets.Values)
                {
                    if (!t.deadFlag) return true;
                }
                foreach (var g in guns.Values)
                {
                    if (!g.deadFlag) return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Set once in the constructor; Update takes only a location, so the depth and angle never
        /// follow a moving base.
        /// </summary>
        private readonly float z;
        private readonly Angle angle;

        // 副砲は上から2, 大砲の根もとに2
        public SideWeaponSystem(PointF baseLocation, float baseZ, Angle baseAngle, PointF baseOffset)
        {
            this.z = baseZ;
            this.angle = baseAngle;

            this.turrets = new Dictionary<Turrets, EnemyBreakableGun>();

            // The front turret sits 35 ahead of baseOffset along x and the rear turret 35 behind.
            // Each is first given a turn to 270 and then told to aim at the player.
            var t1 = TurretGenerator.GenerateStandardTurret(TurretGenerator.TurretType.SingleLarge, 50f, 5000, baseOffset + new Size(35, 0), 2f, baseLocation, z, angle);
            t1.Invincible = false;
            t1.RotateTo(0, new Angle(270f), 180f);
            t1.RotateToTarget(0, () => MyShip.PlayerShip, 2f, new Angle(0f));
            turrets.Add(Turrets.Front, t1);

            var t2 = TurretGenerator.GenerateStandardTurret(TurretGenerator.TurretType.SingleLarge, 75f, 5000, baseOffset + new Size(-35, 0), 2f, baseLocation, z, angle);
            t2.Invincible = false;
            t2.RotateTo(0, new Angle(270f), 180f);
            t2.RotateToTarget(0, () => MyShip.PlayerShip, 2f, new Angle(0f));
            turrets.Add(Turrets.Rear, t2);

            // Port guns sit at y +27 and starboard guns at y -27; front guns sit at x +13 and rear
            // guns at x -13.
            var gunOffsets = new Dictionary<Guns, Size>()
            {
                {Guns.PortFront, new Size(13, 27)}, 
                {Guns.PortRear, new Size(-13, 27)}, 
                {Guns.StarboardFront, new Size(13, -27)},
                {Guns.StarboardRear, new Size(-13, -27)}
            };

            var gunPatternDic = new Dictionary<Guns, int>()
            {
                {Guns.PortFront, 22}, 
                {Guns.StarboardFront, 24}, 
                {Guns.PortRear, 26},
                {Guns.StarboardRear, 28}
            };

            guns = new Dictionary<Guns, EnemyBreakableGun>();
            foreach (var pair in gunOffsets)
            {
                // Each gun fires from a single point at its own origin with angle 0, and it is hit
                // through an 8 by 8 rectangle.
                var gunPoint = new GunPoint[]
                {
                    new GunPoint(0f, 0f, new Angle(0f), EnBulletType.normal)
                };

                var offset = baseOffset + pair.Value;

                var graphic = new Sprite(0f, 0f, 0f, Sprite.Boss5, gunPatternDic[pair.Key], false);

                var score = 3000;

                var theCollision = new CollisionGroup(new colRectangle[] { new colRectangle(new RectangleF(0f, 0f, 8f, 8f)) }, new PointF[] { new PointF(0f, 0f) });

                // t1 is reused for each gun; the front turret is already stored in turrets, so the
                // dictionary keeps it.
                t1 = new EnemyBreakableGun(
                            300, 0, gunPoint, offset,
                            graphic, 1, null, theCollision,
                            35f, new SplinterParameter(
                                new Splinter.Type[] { Splinter.Type.MiddleGray, Splinter.Type.MiddleDarkGray, Splinter.Type.Pipe },
                                6, 8, 0.5f, 0.8f, 8, 8
                            ), score);
                // Placed at the base at once with depth baseZ, while later Updates use z - 1.
                t1.Update(baseLocation.X, baseLocation.Y, baseZ, baseAngle);
                t1.RotateToTarget(0, () => MyShip.PlayerShip, 2f, new Angle(0f));
                t1.Invincible = false;
                t1.HasRotatableVisual = false;

                this.guns.Add(pair.Key, t1);
            }

            // Runs after both dictionaries are filled, since it hooks a handler onto every turret
            // and gun.
            this.SetupDestructionEvents(baseOffset);
        }

        private void SetupDestructionEvents(PointF baseOffset)
        {
            this.destructeds = new List<GameObjectAppearance>();
            this.smokes = new List<SmokeGenerator>();

            var gunPatternDic = new Dictionary<Guns, int>()
            {
                {Guns.PortFront, 42},
                {Guns.StarboardFront, 43},
                {Guns.PortRear, 44},
                {Guns.StarboardRear, 45}
            };

            // Wreck offsets differ slightly from the gun offsets; for example, the port front
            // wreck is at (11,25) against the gun's (13,27).
            var gunOffsetDic = new Dictionary<Guns, SizeF>()
            {
                {Guns.PortFront, new SizeF(11f, 25f)}, 
                {Guns.StarboardFront, new SizeF(11f, -31f)},
                {Guns.PortRear, new SizeF(-13f, 25f)},
                {Guns.StarboardRear, new SizeF(-13f, -31f)}
            };

            // pattern and offset are declared inside the loop body, so each handler captures its
            // own gun's values.
            foreach (var store in guns)
            {
                var gun = store.Value;
                var name = store.Key;
                var pattern = gunPatternDic[name];
                var offset = gunOffsetDic[name];

                // On death, this adds a wreck one layer set at -2 and a smoke source of 0.5;
                // turret deaths use 0.75.
                gun.deadEvent += (a, b) =>
                {
                    destructeds.Add(new GameObjectAppearance(new Sprite(0f, 0f, 0f, Sprite.Boss5, pattern, false), baseOffset + offset, new Angle(0f), -2f, 0));
                    smokes.Add(new SmokeGenerator(baseOffset + offset, 0.5f));
                };
            }

            var turretPatterns = new Dictionary<Turrets, int>()
            {
                {Turrets.Front, 35}, 
                {Turrets.Rear, 34}
            };

            var turretOffsets = new Dictionary<Turrets, SizeF>()
            {
                {Turrets.Front, new SizeF(35f, 1f)},
                {Turrets.Rear, new SizeF(-37f, 1f)}
            };

            foreach (var store in turrets)
            {
                var turret = store.Value;
                var name = store.Key;

                // This handler captures name and looks up the turret's pattern and offset only
                // when the turret dies.
                turret.deadEvent += (a, b) =>
                {
                    destructeds.Add(new GameObjectAppearance(new Sprite(0f, 0f, 0f, Sprite.Boss5, turretPatterns[name], false), baseOffset + turretOffsets[name], new Angle(0f), -2f, 0));
                    smokes.Add(new SmokeGenerator(baseOffset + turretOffsets[name], 0.75f));
                };
            }
        }

        /// <summary>
        /// Guns are drawn one step below the turrets in depth, while wrecks and smoke use z with
        /// the offsets given when they were created.
        /// </summary>
        public void Update(PointF baseLocation)
        {
            foreach (var turret in turrets.Values)
            {
                turret.Update(baseLocation.X, baseLocation.Y, z, angle);
            }

            foreach (var gun in guns.Values)
            {
                gun.Update(baseLocation.X, baseLocation.Y, z - 1f, angle);
            }

            foreach (var item in this.destructeds)
            {
                item.Update(baseLocation, angle, z);
            }

            foreach (var item in this.smokes)
            {
                item.Update(baseLocation, angle, z);
            }
        }

        /// <summary>
        /// Fires only for x from 100 to 380; an x of 390 gives 150 &gt; 140 and returns without
        /// firing.
        /// </summary>
        public void FireTurretAutoAiming(int times, Turrets turret)
        {
            var t = this.turrets[turret];
            if (Math.Abs(t.x - 240f) > 140f)
            {
                return;
            }

            t.RotateToTarget(0, () => MyShip.PlayerShip, 2f, new Angle(0f));
            t.FireRepeatedly(0, times, 8);
        }

        public void FireGunAutoAiming(int times, Guns gun)
        {
            var g = this.guns[gun];
            if (Math.Abs(g.x - 240f) > 140f)
            {
                return;
            }

            g.RotateToTarget(0, () => MyShip.PlayerShip, 2f, new Angle(15f));
            g.FireRepeatedly(0, times, 8);
        }

        /// <summary>
        /// Turns the gun to the given angle, then fires n bullets spread 20 apart.
        /// </summary>
        public void FireGunNWay(int n, Angle angle, Guns gun)
        {
            var g = this.guns[gun];
            if (Math.Abs(g.x - 240f) > 140f)
            {
                return;
            }

            g.RotateTo(0, angle, 180f);
            g.FireNWay(0, n, new Angle(20f));
        }

        /// <summary>
        /// This method has no x check and aims at MyShip.point.
        /// </summary>
        public void FireTurretFanNWayAutoAiming(int n, bool clockwise, Turrets turret)
        {
            var t = turrets[turret];
            t.FireFanNWay(0, MyShip.point, n, new Angle(20f), 10, 2f, clockwise);
        }

        public bool IsTurretIdle(Turrets turret)
        {
            // A turret counts as idle when it has no queued commands.
            return turrets[turret].CurrentMode == EnemyBreakableGun.Mode.NoCommands;
        }

        /// <summary>
        /// Destroys only the wreck sprites added so far; turrets, guns and smoke sources are left
        /// untouched.
        /// </summary>
        public void Destruct()
        {
            foreach (var item in destructeds)
            {
                item.Destroy();
            }
        }
    }
}
