/*
 * Four breakable guns and a super cannon form one front weapon unit that follows a moving base.
 * The constructor places the guns at fixed offsets and builds a command program that fires the
 * cannon and then waits 180 frames. Update must be called each frame with the base location so
 * that the guns, the cannon and any wreck sprite or smoke keep up with it. When the cannon's dead
 * event fires, a wreck sprite and a smoke generator are created at local offset (208, 0) and are
 * updated with the base from then on.
 */
using System;
using System.Drawing;

namespace sample.Boss5.WeaponSystems
{
	internal class FrontWeaponSystem
	{
		private SuperCannon cannon;

		private readonly float baseZ;

		private readonly Angle baseAngle;

		private CommandExecutor cannonAttackProgram;

		private GameObjectAppearance destructed;

		private SmokeGenerator smoke;

		public EnemyBreakableGun[] Guns { get; private set; }

		public bool IsSuperCannonAutoAiming
		{
			get
			{
				return cannon.IsAutoAiming;
			}
			set
			{
				cannon.IsAutoAiming = value;
			}
		}

		public FrontWeaponSystem(PointF baseLocation, float baseZ, Angle baseAngle)
		{
			this.baseZ = baseZ;
			this.baseAngle = baseAngle;
			// Offsets are in the base's local frame, and each gun rotates its offset by baseAngle
			// in its own Update. The two pairs mirror each other across the X axis.
			PointF[] gunLocations = new PointF[4]
			{
				new PointF(239f, 43f),
				new PointF(239f, -43f),
				new PointF(220f, 46f),
				new PointF(220f, -46f)
			};
			Guns = new EnemyBreakableGun[gunLocations.Length];
			for (int i = 0; i < Guns.Length; i++)
			{
				Guns[i] = new EnemyBreakableGun(299, 0, gunLocations[i], EnBulletType.normal);
			}
			cannon = new SuperCannon();
			// Advanced only when AttackWithSuperCannon calls its Update.
			cannonAttackProgram = new CommandExecutor(0);
			cannonAttackProgram.Command(delegate
			{
				cannon.Fire();
			}).Wait(180);
			cannon.deadEvent += delegate(GameObject sender, EventArgs e)
			{
				destructed = new GameObjectAppearance(new Sprite(0f, 0f, 0f, Sprite.Boss5, 51, false), new PointF(208f, 0f), new Angle(0f), -2f, 0);
				smoke = new SmokeGenerator(new PointF(208f, 0f), 1.3f);
			};
		}

		public void StartSuperCannon()
		{
			cannon.Start();
		}

		public void Update(PointF baseLocation)
		{
			foreach (EnemyBreakableGun enemyBreakableGun in Guns)
			{
				enemyBreakableGun.Update(baseLocation.X, baseLocation.Y, baseZ, baseAngle);
			}
			cannon.UpdateLocation(baseLocation);
			// destructed and smoke stay null until the cannon's dead event, so before then these
			// checks skip them.
			if (destructed != null)
			{
				destructed.Update(baseLocation, baseAngle, baseZ);
			}
			if (smoke != null)
			{
				smoke.Update(baseLocation, baseAngle, baseZ);
			}
		}

		/// <summary>
		/// Only the wreck sprite is removed here; the smoke generator and the guns are left as they
		/// are.
		/// </summary>
		public void Destruct()
		{
			if (destructed != null)
			{
				destructed.Destroy();
			}
		}

		public void FireGunAutoAiming(int index)
		{
			// index must be 0 to 3, matching the four guns built in the constructor.
			EnemyBreakableGun enemyBreakableGun = Guns[index];
			// The aim at the player, with a 10-degree error range, is queued for the gun's next
			// Update; the shot is passed a delay of 1.
			enemyBreakableGun.RotateToTarget(0, MyShip.PlayerShip, 180f, new Angle(10f));
			enemyBreakableGun.Fire(1);
		}

		public void FireGun(Angle targetAngle, int index)
		{
			EnemyBreakableGun enemyBreakableGun = Guns[index];
			enemyBreakableGun.RotateTo(0, targetAngle, 180f);
			enemyBreakableGun.Fire(1);
		}

		public void FireGunNWay(int n, Angle intervalAngle, Angle targetAngle, int index)
		{
			EnemyBreakableGun enemyBreakableGun = Guns[index];
			enemyBreakableGun.RotateTo(0, targetAngle, 180f);
			enemyBreakableGun.FireNWay(0, n, intervalAngle);
		}

		public void AttackWithSuperCannon()
		{
			cannonAttackProgram.Update();
		}

		public void FireSuperCannon()
		{
			cannon.Fire();
		}

		public bool IsSuperCannonAlive()
		{
			// Reads the cannon's deadFlag directly, so the result changes as soon as the cannon is
			// flagged dead.
			return !cannon.deadFlag;
		}
	}
}
