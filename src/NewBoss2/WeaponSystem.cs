/*
 * Owns a boss's weapons (two front guns, two turrets, two arms and two arm flame effects) and
 * moves them all with the base location, angle and depth passed to Update. The turrets are made
 * invincible at setup. Hit forwards only to the turrets and arms, and IsCollisioned checks only
 * the arms. Destruct, CancelAllAttacks and ExplodeArms each fan one call out to the matching
 * parts.
 */
using System.Drawing;

namespace sample.NewBoss2
{
	class WeaponSystem
	{
		public EnemyBreakableGun[] FrontGuns
		{
			get;
			private set;
		}
		public EnemyBreakableGun[] Turrets
		{
			get;
			private set;
		}
		public Arm[] Arms
		{
			get;
			private set;
		}
		FlameGenerator[] armFlames;

		public WeaponSystem(PointF baseLocation, Angle baseAngle, float baseZ)
		{
			FrontGuns = new EnemyBreakableGun[2];
			SetupFrontguns();

			Turrets = new EnemyBreakableGun[2];
			SetupTurrets(baseLocation, baseAngle, baseZ);

			// Arms[0] is built with true and Arms[1] with false. Update treats index 0 as port and
			// index 1 as starboard when placing the flames.
			Arms = new Arm[]{
				new Arm(true, baseZ),
				new Arm(false, baseZ)
			};

			// The indices are crossed: armFlames[0] follows Arms[1] and armFlames[1] follows
			// Arms[0].
			armFlames = new FlameGenerator[] {
				new FlameGenerator(new PointF(120, 14), 3, 300, 0.1f, 0.5f),
				new FlameGenerator(new PointF(28, -36), 3, 200, 0.1f, 0.5f)
			};
		}

		private void SetupFrontguns()
		{
			// The two guns list their gun points in opposite y order and sit at x -39 and +39, so
			// each mirrors the other. Both are turned toward angle 270.
			GunPoint[] gpStarboard = new GunPoint[]{
				new GunPoint(0, 14, new Angle(0), EnBulletType.normal),
				new GunPoint(0, 0, new Angle(0), EnBulletType.normal),
				new GunPoint(0, -14, new Angle(0), EnBulletType.normal)};
			FrontGuns[0] = new EnemyBreakableGun(299, 0, gpStarboard,
				new PointF(-39, -96), null, 0, null, null, 100);
			GunPoint[] gpPort = new GunPoint[]{
				new GunPoint(0, -14, new Angle(0), EnBulletType.normal),
				new GunPoint(0, 0, new Angle(0), EnBulletType.normal),
				new GunPoint(0, 14, new Angle(0), EnBulletType.normal)};
			FrontGuns[1] = new EnemyBreakableGun(299, 0, gpPort,
				new PointF(39, -96), null, 0, null, null, 100);

			foreach (EnemyBreakableGun gun in FrontGuns)
			{
				gun.RotateTo(0, new Angle(270), 180);
			}
		}

		private void SetupTurrets(PointF baseLocation, Angle baseAngle, float baseZ)
		{
			Turrets[0] = TurretGenerator.GenerateStandardTurret(TurretGenerator.TurretType.SingleLarge, 100, 0,
				new PointF(-56, -5), 3, baseLocation, baseZ, baseAngle);

			Turrets[1] = TurretGenerator.GenerateStandardTurret(TurretGenerator.TurretType.SingleLarge, 100, 0,
				new PointF(56, -5), 3, baseLocation, baseZ, baseAngle);

			foreach (EnemyBreakableGun turret in Turrets)
			{
				// Set invincible here, and nothing in this class clears it.
				turret.Invincible = true;
				turret.RotateTo(0, new Angle(270), 180);
			}
		}

		public void Update(PointF baseLocation, Angle baseAngle, float baseZ, float armor)
		{
			foreach (EnemyBreakableGun gun in FrontGuns)
			{
				gun.Update(baseLocation.X, baseLocation.Y, baseZ, baseAngle);
			}

			foreach (EnemyBreakableGun turret in Turrets)
			{
				turret.Update(baseLocation.X, baseLocation.Y, baseZ, baseAngle);
			}

			foreach (Arm arm in Arms)
			{
				arm.Update(baseLocation, baseAngle, baseZ);
			}

			Arm starboard = Arms[1];
			// Each flame takes its arm's location, z and angle as they stand after the arms were
			// updated above in this same call, and it also receives armor.
			armFlames[0].Update(starboard.Location.X, starboard.Location.Y, starboard.Z, starboard.Angle, 100, armor);
			Arm port = Arms[0];
			armFlames[1].Update(port.Location.X, port.Location.Y, port.Z, port.Angle, 100, armor);
		}

		public void Hit()
		{
			// Front guns receive no hit.
			foreach (EnemyBreakableGun turret in Turrets)
			{
				turret.Hit();
			}

			foreach (Arm arm in Arms)
			{
				arm.Hit();
			}
		}

		public bool IsCollisioned(Collision c)
		{
			// Only the arms can report a collision here; guns and turrets are not checked.
			return Arms[0].IsCollisioned(c) || Arms[1].IsCollisioned(c);
		}

		public void Destruct()
		{
			foreach (EnemyBreakableGun gun in FrontGuns)
			{
				gun.Destroy();
			}
			foreach (EnemyBreakableGun turret in Turrets)
			{
				turret.Destroy();
			}
			foreach (Arm arm in Arms)
			{
				arm.Destroy();
			}
		}

		public void CancelAllAttacks()
		{
			foreach (EnemyBreakableGun gun in FrontGuns)
			{
				gun.CancelAllCommands();
			}

			foreach (EnemyBreakableGun turret in Turrets)
			{
				turret.CancelAllCommands();
			}

			foreach (Arm arm in Arms)
			{
				arm.CancelAttacks();
			}
		}

		public void ExplodeArms()
		{
			foreach (Arm arm in Arms)
			{
				arm.Explode();
			}
		}
	}
}
