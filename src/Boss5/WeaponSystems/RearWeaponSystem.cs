/*
 * Drives the rear section of the boss as three sub-blocks, a center and two sides at mirrored
 * offsets, each scripted by an array of command executors built once in the constructor. Attack
 * advances every executor of all three arrays on each call, so all scripts run side by side.
 * Update moves the sub-blocks with the boss position, and Destruct tears them down. The whole
 * block counts as still fighting while any one sub-block reports Continuable.
 */
using System.Drawing;

namespace sample.Boss5.WeaponSystems {
	class RearWeaponSystem {
		private RearCenterWeaponSystem center;
		private SideWeaponSystem starboard;
		private SideWeaponSystem port;
		private CommandExecutor[] centerCommands;
		private CommandExecutor[] starboardCommands;
		private CommandExecutor[] portCommands;

		private int starboardWait;

		/// <summary>
		/// Picks the starboard shot wait by difficulty: 28 on Easy and Normal, 25 on Hard. It runs
		/// first in the constructor because the value is read when starboardCommands is built.
		/// </summary>
		private void SetAttackParameter() {
			switch (GameVariables.Level) {
				case GameLevel.Easy:
				case GameLevel.Normal:
					starboardWait = 28;
					break;
				case GameLevel.Hard:
					starboardWait = 25;
					break;
				default:
					break;
			}
		}

		public bool EntireRearBlockContinuable {
			get { return CenterContinuable || PortContinuable || StarboardContinuable; }
		}

		public bool CenterContinuable {
			get { return center.Continuable; }
		}
		public bool PortContinuable {
			get { return port.Continuable; }
		}
		public bool StarboardContinuable {
			get { return starboard.Continuable; }
		}

		public RearWeaponSystem(PointF baseLocation, float baseZ, Angle baseAngle) {
			SetAttackParameter();

			center = new RearCenterWeaponSystem(baseLocation, baseZ, baseAngle);
			// The two side blocks differ only in the sign of the y offset, -334 versus 334.
			starboard = new SideWeaponSystem(baseLocation, baseZ, baseAngle, new PointF(-59, -334));
			port = new SideWeaponSystem(baseLocation, baseZ, baseAngle, new PointF(-59, 334));

			centerCommands = new[] {
				new CommandExecutor(0, 30).Command(() => center.FireGunNWay(3, RearCenterWeaponSystem.Guns.PortInner)).Wait(120),
				new CommandExecutor(0, 30).Command(() => center.FireGunNWay(3, RearCenterWeaponSystem.Guns.StarboardInner)).Wait(120),
				new CommandExecutor(0, 90).Command(() => center.FireGunNWay(4, RearCenterWeaponSystem.Guns.PortOuter)).Wait(120),
				new CommandExecutor(0, 90).Command(() => center.FireGunNWay(4, RearCenterWeaponSystem.Guns.StarboardOuter)).Wait(120),
				new CommandExecutor(0, 45).Command(() => center.FireTurretFanNway(5, true, RearCenterWeaponSystem.Turrets.Port))
					.WaitUntil(() => center.IsTurretIdle(RearCenterWeaponSystem.Turrets.Port)).Wait(60)
					.Command(() => center.FireTurretFanNway(4, false, RearCenterWeaponSystem.Turrets.Port))
					.WaitUntil(() => center.IsTurretIdle(RearCenterWeaponSystem.Turrets.Port))
					.Wait(60),
				new CommandExecutor(0, 105).Command(() => center.FireTurretFanNway(4, false, RearCenterWeaponSystem.Turrets.Starboard))
					.WaitUntil(() => center.IsTurretIdle(RearCenterWeaponSystem.Turrets.Starboard)).Wait(70)
					.Command(() => center.FireTurretFanNway(5, true, RearCenterWeaponSystem.Turrets.Starboard))
					.WaitUntil(() => center.IsTurretIdle(RearCenterWeaponSystem.Turrets.Starboard))
					.Wait(70),
				new CommandExecutor(0, 55).Command(() => center.FireTurretAutoAiming(1, RearCenterWeaponSystem.Turrets.Rear)).Wait(85),
				new CommandExecutor(0, 70).Command(() => center.FireTurretAutoAiming(1, RearCenterWeaponSystem.Turrets.Front)).Wait(95),
			};

			// Six executors, one per turret or gun, each fire one aimed shot and then wait
			// starboardWait.
			starboardCommands = new[] {
				new CommandExecutor(0).Command(() => starboard.FireTurretAutoAiming(1, SideWeaponSystem.Turrets.Rear)).Wait(starboardWait),
				new CommandExecutor(0).Command(() => starboard.FireTurretAutoAiming(1, SideWeaponSystem.Turrets.Front)).Wait(starboardWait),
				new CommandExecutor(0).Command(() => starboard.FireGunAutoAiming(1, SideWeaponSystem.Guns.PortRear)).Wait(starboardWait),
				new CommandExecutor(0).Command(() => starboard.FireGunAutoAiming(1, SideWeaponSystem.Guns.PortFront)).Wait(starboardWait),
				new CommandExecutor(0).Command(() => starboard.FireGunAutoAiming(1, SideWeaponSystem.Guns.StarboardRear)).Wait(starboardWait),
				new CommandExecutor(0).Command(() => starboard.FireGunAutoAiming(1, SideWeaponSystem.Guns.StarboardFront)).Wait(starboardWait),
			};

			// The first four executors start empty and are filled by the loops below. The last two
			// each fire a fan from one turret, wait until that turret is idle, then pause.
			portCommands = new[] {
				new CommandExecutor(0),
				new CommandExecutor(0),
				new CommandExecutor(0, 100),
				new CommandExecutor(0, 100),
				new CommandExecutor(0).Command(() => port.FireTurretFanNWayAutoAiming(5, true, SideWeaponSystem.Turrets.Front))
					.WaitUntil(() => port.IsTurretIdle(SideWeaponSystem.Turrets.Front)).Wait(60),
				new CommandExecutor(0).Command(() => port.FireTurretFanNWayAutoAiming(4, false, SideWeaponSystem.Turrets.Rear))
					.WaitUntil(() => port.IsTurretIdle(SideWeaponSystem.Turrets.Rear)).Wait(80),
			};
			// Copying i into ii gives each lambda its own index; capturing i directly would make
			// every shot use the value left after the loop. Angles run 205, 235, 265, 295 and 325,
			// with 25 between shots and 30 after the fifth.
			for (var i = 0; i < 5; i++) {
				var ii = i;
				portCommands[0].Command(() => port.FireGunNWay(2, new Angle(205 + ii * 30), SideWeaponSystem.Guns.PortFront)).Wait(25);
			}
			portCommands[0].Wait(30);
			// This executor sweeps from 325 down to 205. The next two sweep from 330 down to 210
			// and from 210 up to 330, with 3 instead of 2 as the first argument.
			for (var i = 0; i < 5; i++) {
				var ii = i;
				portCommands[1].Command(() => port.FireGunNWay(2, new Angle(325 - ii * 30), SideWeaponSystem.Guns.StarboardRear)).Wait(25);
			}
			portCommands[1].Wait(30);
			for (var i = 0; i < 5; i++) {
				var ii = i;
				portCommands[2].Command(() => port.FireGunNWay(3, new Angle(330 - ii * 30), SideWeaponSystem.Guns.PortRear)).Wait(25);
			}
			portCommands[2].Wait(30);
			for (var i = 0; i < 5; i++) {
				var ii = i;
				portCommands[3].Command(() => port.FireGunNWay(3, new Angle(210 + ii * 30), SideWeaponSystem.Guns.StarboardFront)).Wait(25);
			}
			portCommands[3].Wait(30);
		}

		public void Update(PointF baseLocation) {
			center.Update(baseLocation);
			starboard.Update(baseLocation);
			port.Update(baseLocation);
		}
		/// <summary>
		/// Only the center block is activated here.
		/// </summary>
		public void Activate() {
			center.Activate();
		}
		public void Attack() {
			foreach (var e in centerCommands) { e.Update(); }
			foreach (var e in starboardCommands) { e.Update(); }
			foreach (var e in portCommands) { e.Update(); }
		}
		public void Destruct() {
			center.Destruct();
			port.Destruct();
			starboard.Destruct();
		}
	}
}
