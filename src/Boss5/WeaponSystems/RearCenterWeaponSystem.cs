/*
 * Builds and drives a boss weapon cluster of four turrets and four guns, each an EnemyBreakableGun
 * placed at a fixed offset from the boss's base location. The constructor creates all eight parts
 * invincible and hooks their death events, so Activate must be called before any of them can lose
 * that state. Each frame the owner calls Update with the new base location, which moves the parts
 * together with any wreck sprites and smoke generators added by those death handlers. Fire methods
 * act on one named part, and Continuable reports whether any part still stands.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace sample.Boss5.WeaponSystems
{
	class RearCenterWeaponSystem
	{
		/// <summary>
		/// Keyed by turret position; filled once in the constructor and read by Continuable,
		/// Update, the fire methods and Activate.
		/// </summary>
		Dictionary<Turrets, EnemyBreakableGun> turrets;
		public enum Turrets
		{
			Front,
			Rear,
			Port,
			Starboard,
		}

		/// <summary>
		/// True while at least one turret or gun has not set deadFlag; false only after all eight
		/// are dead.
		/// </summary>
		public bool Continuable
		{
			get
			{
				foreach (EnemyBreakableGun gun in turrets.Values)
				{
					if (!gun.deadFlag)
					{
						return true;
					}
				}

				foreach (EnemyBreakableGun gun in guns.Values)
				{
					if (!gun.deadFlag)
					{
						return true;
					}
				}

				return false;
			}
		}

		Dictionary<Guns, EnemyBreakableGun> guns;
		public enum Guns
		{
			PortOuter,
			StarboardOuter,
			PortInner,
			StarboardInner,
		}

		/// <summary>
		/// Layer and heading shared by every part on each Update; guns are placed at z - 1.
		/// </summary>
		float z;
		Angle angle;

		/// <summary>
		/// Wreck appearances and smokes start empty and grow only through the death handlers wired
		/// in SetDestructionEvents.
		/// </summary>
		List<GameObjectAppearance> destructeds;

		List<SmokeGenerator> smokes;

		public RearCenterWeaponSystem(PointF baseLocation, float baseZ, Angle baseAngle)
		{
			// Offsets are relative to baseLocation; port and starboard mirror each other in Y.
			var offsets = new Dictionary<Turrets, PointF>()
			{
				{ Turrets.Front, new PointF(-45, 0) },
				{ Turrets.Rear, new PointF(-109, 0) },
				{ Turrets.Port, new PointF(-160, 53) },
				{ Turrets.Starboard, new PointF(-160, -53) },
			};

			turrets = new Dictionary<Turrets, EnemyBreakableGun>();
			foreach (var pair in offsets)
			{
				// Port and starboard turrets are the large double-barrel type, while front and rear
				// are the small one; the rear gets half HP.
				var type = (pair.Key == Turrets.Port || pair.Key == Turrets.Starboard) ? TurretGenerator.TurretType.DoubleBarrelLarge : TurretGenerator.TurretType.DoubleBarrel;
				int hp = 100;
				if (pair.Key == Turrets.Rear)
				{
					hp = 50;
				}
				var turret = TurretGenerator.GenerateStandardTurret(type, hp, 5000, pair.Value, 2f, baseLocation, baseZ, baseAngle);
                // All parts start invincible; Activate later clears this flag.
                turret.Invincible = true;
                turret.RotateTo(0, new Angle(270), 180);

				turrets.Add(pair.Key, turret);
			}

			var gunOffsets = new Dictionary<Guns, PointF>()
			{
				{ Guns.PortOuter, new PointF(-99, 59) },
				{ Guns.StarboardOuter, new PointF(-99, -59) },
				{ Guns.PortInner, new PointF(-103, 39) },
				{ Guns.StarboardInner, new PointF(-103, -39) },
			};
			// Sprite pattern per gun position; the wreck patterns shown after death are set
			// separately in SetDestructionEvents.
			var patterns = new Dictionary<Guns, int>
			{
				{ Guns.PortOuter, 14 },
				{ Guns.PortInner, 16 },
				{ Guns.StarboardInner, 18 },
				{ Guns.StarboardOuter, 20 },
			};

			guns = new Dictionary<Guns, EnemyBreakableGun>();
			foreach (var pair in gunOffsets)
			{
				int hp = 300;
				int loadSpan = 0;
				GunPoint[] gunPoints = new GunPoint[] { new GunPoint(0f, 0f, new Angle(0f), EnBulletType.normal) };
				PointF offset = pair.Value;
				Sprite sprite = new Sprite(0f, 0f, 0f, Sprite.Boss5, patterns[pair.Key]);
				int alt = 1;
				colRectangle[] rects = { new colRectangle(new RectangleF(0f, 0f, 16, 16)) };
				CollisionGroup collisionGroup = new CollisionGroup(rects, new PointF[] { new PointF(0, 0) });
				float radius = 50f;
				var particleParam = new SplinterParameter(new Splinter.Type[]{Splinter.Type.MiddleGray, Splinter.Type.Pipe}, 8, 10, 0.5f, 0.8f, 8, 8);
				int sweepScore = 3000;
				var gun = new EnemyBreakableGun(hp, loadSpan, gunPoints, offset, sprite, alt, null, collisionGroup, radius, particleParam, sweepScore);
				gun.Update(baseLocation.X, baseLocation.Y, z, angle);
				gun.RotateToTarget(0, () => MyShip.PlayerShip, 180f, new Angle(5));
                gun.Invincible = true;
				gun.HasRotatableVisual = false;

				guns.Add(pair.Key, gun);
			}

			this.z = baseZ;
			this.angle = baseAngle;

			destructeds = new List<GameObjectAppearance>();
			smokes = new List<SmokeGenerator>();
			// Must run after both dictionaries are filled, since it subscribes to every entry of
			// guns and turrets.
			SetDestructionEvents();
		}

		/// <summary>
		/// Subscribes one handler per part to its deadEvent; on death the handler adds a wreck
		/// sprite and a smoke generator at that part's offset, and Update then moves both with the
		/// base.
		/// </summary>
		private void SetDestructionEvents()
		{
			var gunPatterns = new Dictionary<Guns, int>
			{
				{ Guns.PortOuter, 38 },
				{ Guns.PortInner, 39 },
				{ Guns.StarboardInner, 40 },
				{ Guns.StarboardOuter, 41 },
			};

			var gunOffsets = new Dictionary<Guns, PointF>()
			{
				{ Guns.PortOuter, new PointF(-100, 58) },
				{ Guns.PortInner, new PointF(-104, 38) },
				{ Guns.StarboardInner, new PointF(-104, -38) },
				{ Guns.StarboardOuter, new PointF(-100, -58) },
			};

			foreach (var pair in guns)
			{
				// Copied into a loop-local variable so each handler looks up its own position's
				// pattern and offset.
				var gunPosition = pair.Key;
				var gun = pair.Value;
				gun.deadEvent += (obj, e) =>
					{
						destructeds.Add(new GameObjectAppearance(
							new Sprite(0f, 0f, 0f, Sprite.Boss5, gunPatterns[gunPosition]),
							gunOffsets[gunPosition],
							new Angle(0f),
							-2f,
							0));

						// Gun wrecks smoke at 0.75, turret wrecks at 1.
						smokes.Add(new SmokeGenerator(gunOffsets[gunPosition], .75f));
					};
			}

			var turretPatterns = new Dictionary<Turrets, int>
			{
				{ Turrets.Port, 30 },
				{ Turrets.Starboard, 31 },
				{ Turrets.Rear, 32 },
				{ Turrets.Front, 33 },
			};

			var turretOffsets = new Dictionary<Turrets, PointF>()
			{
				{ Turrets.Port, new PointF(-152, 56) },
				{ Turrets.Starboard, new PointF(-152, -56) },
				{ Turrets.Rear, new PointF(-104, 0) },
				{ Turrets.Front, new PointF(-40, 0) },
			};

			foreach (var pair in turrets)
			{
				var turretPosition = pair.Key;
				var turret = pair.Value;
				turret.deadEvent += (obj, e) =>
					{
						destructeds.Add(new GameObjectAppearance(
							new Sprite(0f, 0f, 0f, Sprite.Boss5, turretPatterns[turretPosition]),
							turretOffsets[turretPosition],
							new Angle(0f),
							-2f,
							0));

						smokes.Add(new SmokeGenerator(turretOffsets[turretPosition], 1f));
					};
			}
		}

		/// <summary>
		/// Turrets and guns get the full base location; wrecks and smokes reuse the z and angle
		/// stored by the constructor.
		/// </summary>
		public void Update(PointF baseLocation)
		{
			foreach (var turret in turrets.Values)
			{
				turret.Update(baseLocation.X, baseLocation.Y, z, angle);
			}
			
			foreach(var gun in guns.Values)
			{
				gun.Update(baseLocation.X, baseLocation.Y, z - 1, angle);
			}

			foreach (var destructed in destructeds)
			{
				destructed.Update(baseLocation, angle, z);
			}

			foreach (var smoke in smokes)
			{
				smoke.Update(baseLocation, angle, z);
			}
		}

		/// <summary>
		/// Destroys the wreck appearances only; the turrets, guns and smokes are not touched here.
		/// </summary>
		public void Destruct()
		{
			foreach (var destructed in destructeds)
			{
				destructed.Destroy();
			}
		}

		/// <summary>
		/// 先方側から自機狙いのn-wayを発射します
		/// </summary>
		public void FireGunNWay(int n, Guns gun)
		{
			// Example: a gun at x = 400 is 160 from 240, above 140, so it returns; at x = 300 the
			// distance is 60 and it fires n bullets with Angle(35).
			var g = guns[gun];
			// 画面の外なら発射しない
			if (Math.Abs(g.x - 240f) > 140f)
			{
				return;
			}

			g.FireNWay(0, n, new Angle(35f));
		}

		/// <summary>
		/// この機体から見たタレット角度を(90, 270)に設定されています
		/// </summary>
		public void FireTurretFanNway(int n, bool clockwise, Turrets position)
		{
			var t = turrets[position];
			// The aim point lies 480 units above the turret in Y, at its same X.
			t.FireFanNWay(0, new PointF(t.x, t.y - 480), n, new Angle(20f), 10, 2f, clockwise);
		}

		public void FireTurretAutoAiming(int times, Turrets position)
		{
			var t = turrets[position];
			// 画面の中央から100px外でストップ
			if (Math.Abs(t.x - 240f) > 100f)
			{
        		return;
			}

			// Reached only within 100 of x = 240; for example x = 350 gives 110 and returns before
			// this. The turret is first told to turn to the player ship, then FireRepeatedly is
			// queued with the given times.
			t.RotateToTarget(0, () => MyShip.PlayerShip, 1.5f, new Angle(0));

			t.FireRepeatedly(0, times, 5);
		}

		public bool IsTurretIdle(Turrets position)
		{
			// Idle means the turret's command mode is NoCommands, so callers can poll this before
			// issuing the next fire order.
			return turrets[position].CurrentMode == EnemyBreakableGun.Mode.NoCommands;
		}

		/// <summary>
		/// Clears invincibility on all eight parts; until then each keeps the invincible state set
		/// by the constructor.
		/// </summary>
		public void Activate()
		{
			foreach (var t in turrets.Values)
			{
				t.Invincible = false;
			}
			foreach (var g in guns.Values)
			{
				g.Invincible = false;
			}
		}
	}
}
