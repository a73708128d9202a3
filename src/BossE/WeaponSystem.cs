/*
 * Owns the guns of one boss and moves them as a unit. Update places every gun at the same
 * location, depth and angle, and CancelAllAttack cancels the queued commands on each gun.
 * CenterYGun is built by SetYGun during construction, so both methods can rely on every gun
 * existing.
 */
using System.Collections.Generic;
using System.Drawing;
using sample.Scenes;
using sample;

namespace sample.BossE
{
	internal class WeaponSystem
	{
		public EnemyBreakableGun CenterGun { get; private set; }
		public EnemyBreakableGun CenterYGun { get; private set; }
		public EnemyBreakableGun CenterCannon { get; private set; }
		public EnemyBreakableGun CenterCannon2 { get; private set; }
		public EnemyBreakableGun[] SubGuns { get; private set; }

		private float z;

		public WeaponSystem ( float baseZ )
		{
			CenterGun = new EnemyBreakableGun ( 299, 0, new PointF ( 0, 0 ), EnBulletType.normal );
			CenterCannon = new EnemyBreakableGun ( 299, 0, new PointF ( 0, 0 ), EnBulletType.large );
			CenterCannon2 = new EnemyBreakableGun ( 299, 0, new PointF ( 0, 0 ), EnBulletType.large );

			// z is fixed at construction and handed to every gun in Update.
			z = baseZ;

			// These are passed as the offset argument of each sub gun; the centre guns use offset
			// (0, 0).
			var subGunOffsets = new[]
			{
				new PointF(+15.0f, +8.0f),
				new PointF(+15.0f, -8.0f),
				new PointF(+8.0f, -8.0f),
				new PointF(+8.0f, +8.0f),
			};
			SubGuns = new EnemyBreakableGun[subGunOffsets.Length];
			for ( int i = 0; i < SubGuns.Length; ++i )
			{
				SubGuns[i] = new EnemyBreakableGun ( 299, 0, subGunOffsets[i], EnBulletType.normal );
			}
			SetYGun ();
		}
		private void SetYGun ()
		{
			// Three fire points at the same spot, spread 120 degrees apart around a full turn,
			// make up one gun with three firing directions.
			var pts = new GunPoint[]
			{
				new GunPoint(0, 0, new Angle(0), EnBulletType.normal),
				new GunPoint(0, 0, new Angle(120.0f), EnBulletType.normal),
				new GunPoint(0, 0, new Angle(240.0f), EnBulletType.normal)
			};
			CenterYGun = new EnemyBreakableGun ( 299, 0, pts, new PointF(0, 0), null, 0, null, null, 10000.0f, default ( SplinterParameter ), 0 );
		}

		public void Update ( PointF location, Angle angle )
		{
			CenterGun.Update ( location.X, location.Y, z, angle );
			CenterYGun.Update ( location.X, location.Y, z, angle );
			CenterCannon.Update ( location.X, location.Y, z, angle );
			CenterCannon2.Update ( location.X, location.Y, z, angle );
			foreach ( var gun in SubGuns )
			{
				gun.Update ( location.X, location.Y, z, angle );
			}
		}
		public void CancelAllAttack ()
		{
			CenterGun.CancelAllCommands ();
			CenterYGun.CancelAllCommands ();
			CenterCannon.CancelAllCommands ();
			CenterCannon2.CancelAllCommands ();
			foreach ( var gun in SubGuns )
			{
				gun.CancelAllCommands ();
			}
		}
	}
}
