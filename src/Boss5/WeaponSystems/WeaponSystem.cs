/*
 * Holds the boss's rear, center and front weapon subsystems, all built from the same base
 * location, depth and a shared Angle of 90. Update and Destruct pass straight through to the three
 * in that order, and the Rear, Center and Front properties expose them to action patterns.
 */
using System.Drawing;

namespace sample.Boss5.WeaponSystems {
	class WeaponSystem {
		private float baseZ;
		private readonly Angle angle;

		RearWeaponSystem rearSubsystem;
		public RearWeaponSystem Rear { get { return rearSubsystem; } }

		CenterWeaponSystem centerSubsystem;
		public CenterWeaponSystem Center { get { return centerSubsystem; } }

		FrontWeaponSystem frontSubsystem;
		public FrontWeaponSystem Front { get { return frontSubsystem; } }


		public WeaponSystem(PointF baseLocation, float baseZ) {
			this.baseZ = baseZ;
			angle = new Angle(90f);

			rearSubsystem = new RearWeaponSystem(baseLocation, baseZ, angle);
			centerSubsystem = new CenterWeaponSystem(baseLocation, baseZ, angle);
			frontSubsystem = new FrontWeaponSystem(baseLocation, baseZ, angle);
		}

		public void Update(PointF baseLocation) {
			rearSubsystem.Update(baseLocation);
			centerSubsystem.Update(baseLocation);
			frontSubsystem.Update(baseLocation);
		}

		public void Destruct() {
			rearSubsystem.Destruct();
			centerSubsystem.Destruct();
			frontSubsystem.Destruct();
		}
	}
}
