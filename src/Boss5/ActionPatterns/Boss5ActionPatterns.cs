/*
 * Two boss action patterns run as CommandExecutor scripts on the shared mover. For each pattern
 * the constructor builds its scripts, Init sets the mover's destination, and Step advances
 * everything once per frame. DestructAndLaunch plays the boss's death: a timed chain of explosions
 * that leave flames following the boss, two repeating small-explosion loops, and a launch script.
 * The launch script waits for the boss to sink, calls the launch callback, then sets off two
 * volleys of final explosions before destruct is called. CenterBlockRevolveTurrets fires fans from
 * four turrets and ends once those turrets are destroyed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using sample;
using sample.MoveUtility;
using sample.Boss5.WeaponSystems;
namespace sample.Boss5.ActionPatterns
{
	class DestructAndLaunch:ActionBase, IActionObject
	{
		/// <summary>
		/// Each entry pairs an offset from the boss's location with the gap in frames before that
		/// flame appears. The gaps are chained in one executor, so the 18 flames build up over the
		/// sum of the gaps rather than appearing together.
		/// </summary>
		private Tuple<PointF, int>[] flameOffsetsAndTimings = {
				Tuple.Create(new PointF(+31, 201), 30),
				Tuple.Create(new PointF(-51, 195), 20),
				Tuple.Create(new PointF(+27, 132), 30),
				Tuple.Create(new PointF(+58, 44), 40),
				Tuple.Create(new PointF(+108, 80), 30),
				Tuple.Create(new PointF(-32, +82), 20),
				Tuple.Create(new PointF(-126, 75), 30),
				Tuple.Create(new PointF(-95, 53), 20),
				Tuple.Create(new PointF(+112, -45), 40),
				Tuple.Create(new PointF(-32, -43), 20),
				Tuple.Create(new PointF(+29, -21), 20),
				Tuple.Create(new PointF(-112, -44), 30),
				Tuple.Create(new PointF(-109, -91), 40),
				Tuple.Create(new PointF(71, -137), 30),
				Tuple.Create(new PointF(-27, -139), 20),
				Tuple.Create(new PointF(-90, -196), 40),
				Tuple.Create(new PointF(88, -214), 30),
				Tuple.Create(new PointF(-82, -264), 20),
		};

		/// <summary>
		/// Splinter kinds thrown both by the flame bursts and by FinalExplode.
		/// </summary>
		Splinter.Type[] spTypes = {
				   Splinter.Type.LargeGray,
				   Splinter.Type.MiddleDarkGray,
				   Splinter.Type.MiddleDarkBlue,
				   Splinter.Type.MiddleGray,
				   Splinter.Type.MiddleBrown,
				   Splinter.Type.Pipe
			   };

		/// <summary>
		/// First final volley, as offsets added to the boss's location: two centred entries, then
		/// left–right mirrored pairs, 16 entries in all.
		/// </summary>
		SizeF[] finalExplosionOffsets1 = {
				   new SizeF(0, -80),
				   new SizeF(0, -176),
				   new SizeF(-80, -96),
				   new SizeF(80, -96),
				   new SizeF(-64, -176),
				   new SizeF(64, -176),
				   new SizeF(-176, -80),
				   new SizeF(176, -80),
				   new SizeF(-224, -96),
				   new SizeF(224, -96),
				   new SizeF(-64, -256),
				   new SizeF(64, -256),
				   new SizeF(-128, -288),
				   new SizeF(128, -288),
				   new SizeF(-176, -304),
				   new SizeF(176, -304),
			   };
		/// <summary>
		/// Second volley, fired ten frames after the first: 14 offsets, all in mirrored pairs.
		/// </summary>
		SizeF[] finalExplosionOffsets2 = {
				   new SizeF(-48, -48),
				   new SizeF(48, -48),
				   new SizeF(-128, -64),
				   new SizeF(128, -64),
				   new SizeF(-208, -48),
				   new SizeF(208, -48),
				   new SizeF(-48, -128),
				   new SizeF(48, -128),
				   new SizeF(-96, -208),
				   new SizeF(96, -208),
				   new SizeF(-160, -256),
				   new SizeF(160, -256),
				   new SizeF(-80, -304),
				   new SizeF(80, -304),
			   };

		/// <summary>
		/// Grows by one generator per flame command; Step updates every entry each frame, and
		/// nothing here removes them.
		/// </summary>
		private List<FlameGenerator> flames = new List<FlameGenerator>();
		/// <summary>
		/// Loop count 1, so the flame chain plays through once, unlike the loop-0 executors below.
		/// </summary>
		private CommandExecutor flameProgram = new CommandExecutor(1);
		private CommandExecutor smallExplosionsProgram;
		private CommandExecutor smallExplosionSoundProgram;
		private CommandExecutor launchProgram;
		/// <summary>
		/// Called from Step once launchProgram reports Done.
		/// </summary>
		private Action destruct;

		public DestructAndLaunch(Action launch, Action destruct)
		{
			// Only queues commands; nothing is spawned until Step starts updating flameProgram.
			foreach(var info in flameOffsetsAndTimings) {
				// Copied into locals inside the loop body so each delegate captures its own
				// offset.
				PointF offset = info.Item1;
				int timing = info.Item2;
				// One frame less than the entry's gap; for example, the first three entries queue
				// waits of 29, 19 and 29 frames.
				flameProgram.Wait(timing - 1);
				flameProgram.Command(delegate() {
						// Location is read when the command runs, not when it is queued, so each
						// burst lands relative to where the boss has drifted by then. The scale
						// comes from rand(150, 180) / 100, giving 1.50–1.79.
						new MiddleExplosion(Functions.rand(150, 180) / 100.0f, Functions.rand(4, 8),
								mover.Location.X + offset.X, mover.Location.Y + offset.Y,
								SoundManager.SEType.Middle01);
						new SplinterThrower(mover.Location.X + offset.X, mover.Location.Y + offset.Y, 35, spTypes, 8, 8, 0.5f, 1, 10, 12);
						// The flame keeps only the offset; Step passes it the current location
						// every frame.
						flames.Add(new FlameGenerator(offset, 5, 100, 0.2f, 0.5f + (Functions.rand(30)/100.0f)));
				});
			}

			// These two executors are built with a loop of 0, unlike flameProgram and
			// launchProgram, so their explosion and sound commands repeat for as long as Step
			// runs.
			smallExplosionsProgram = new CommandExecutor(0);
			smallExplosionsProgram.Wait(5).Command(delegate() {
					new BombEffect2(0, mover.Location.X + Functions.rand(-160, 160), mover.Location.Y + Functions.rand(-160, 150), 0, -1, Functions.rand(100, 150) / 100.0f);
			});
			smallExplosionSoundProgram = new CommandExecutor(0);
			smallExplosionSoundProgram.Wait(20).Command(delegate() {
					SoundManager.PlaySE(SoundManager.SEType.Small01);
			});

			launchProgram = new CommandExecutor(1);
			// 502 is 8 short of the Y 510 centre that Init sets, so the script first waits for the
			// boss to get close to it. After that, 210 frames pass before launch, 420 more before
			// the first volley, and 10 more before the second.
			launchProgram.WaitUntil(() => mover.Location.Y >= 502).
				Wait(210).Command(launch).Wait(420).
				Command(() => {
						// The large sound plays once here because FinalExplode gives its own
						// explosions no sound.
						FinalExplode(finalExplosionOffsets1);
						SoundManager.PlaySE(SoundManager.SEType.Large01);
					}).
				Wait(10).Command(() => {
						FinalExplode(finalExplosionOffsets2);
					});
			this.destruct = destruct;
		}
		/// <summary>
		/// Sends the boss drifting around (240, 510) with a 32×8 random range; launchProgram's
		/// first step depends on it reaching Y 502.
		/// </summary>
		public void Init()
		{
			mover.Destinations = new RandomMove(
					new AccelMoverParameter(0.5f, 0.01f, 0.01f),
					new PointF(240, 510),
					new Size(32, 8));
		}
		public bool Step()
		{
			// The mover moves first, so every command run this frame reads the updated location.
			mover.Update();
			flameProgram.Update();
			smallExplosionsProgram.Update();
			smallExplosionSoundProgram.Update();
			launchProgram.Update();
			// Flames are given the mover location each frame so they follow the boss as it drifts;
			// the boss's armor is 0 once it is destroyed, below every flame's threshold.
			foreach(FlameGenerator fg in flames) {
				fg.Update(mover.Location.X, mover.Location.Y, 30, new Angle(0), 100, 0);
			}

			if(launchProgram.Done) {
				destruct();
			}
			// Returns false in every case, so this pattern never ends through Step; what follows
			// is left to the destruct callback.
			return false;
		}
		/// <summary>
		/// Spawns one silent middle explosion and one splinter burst at each offset; PointF + SizeF
		/// gives the shifted point.
		/// </summary>
		private void FinalExplode(SizeF[] offsets)
		{
			foreach(var offset in offsets) {
				PointF loc = mover.Location + offset;
				new MiddleExplosion(Functions.rand(160, 180) / 100.0f, Functions.rand(5, 8), loc.X, loc.Y, SoundManager.SEType.None);
				new SplinterThrower(loc.X, loc.Y, 30, spTypes, 16, 16, 0.5f, 1, 5, 5);
			}
		}
		public void Terminate()
		{
		}
	}

	/// <summary>
	/// Fires staggered fan patterns from the centre block's four turrets while the boss drifts near
	/// (240, 340).
	/// </summary>
	class CenterBlockRevolveTurrets:ActionBase, IActionObject
	{
		private CenterWeaponSystem center;
		private CommandExecutor[] attackCommands;
		private Action activateCenterWeaponSystem;

		public CenterBlockRevolveTurrets(Action activateCenterWeaponSystem)
		{
			// Taken at construction, before Init activates the weapon system.
			center = weaponSystem.Center;
			this.activateCenterWeaponSystem = activateCenterWeaponSystem;
		}
		public void Init()
		{
			// Runs before the scripts are built; no fan is fired until Step updates them.
			activateCenterWeaponSystem();

			int[] wait;
			float intervalAngle;
			int intervalTime;
			int loop = 2;
			// The alive count is read only here. With more than two turrets alive, fans use 22.5°
			// spacing, time step 9 and pauses of 30/20 frames. With two or fewer, they use 15°,
			// step 5 and pauses of 10/10, which gives tighter, faster fans.
			if(center.NumberOfAliveTurrets() > 2) {
				intervalAngle = 22.5f;
				intervalTime = 9;
				wait = new int[] { 30, 20 };
			} else {
				intervalAngle = 15;
				intervalTime = 5;
				wait = new int[] { 10, 10 };
			}
			// One script per turret, each with loop count 2. A script fires a fan, waits until
			// that turret has no command left, pauses, fires a fan with the other bullet count (8
			// or 9), and waits again.
			attackCommands = new CommandExecutor[] {
				new CommandExecutor(loop).Command(delegate() {
					// Front turrets aim at 270° plus or minus up to 10°; rand's upper bound is
					// exclusive, so 10 + 1 lets +10 occur.
					center.FireTurretFanNWay(9, new Angle(270 + Functions.rand(-10, 10 + 1)), intervalAngle, intervalTime, false, CenterWeaponSystem.Turrets.PortFront);
				}).
				WaitUntil(() => !center.HasTurretCommand(CenterWeaponSystem.Turrets.PortFront)).
				Wait(wait[0]).
				Command(delegate() {
					center.FireTurretFanNWay(8, new Angle(270 + Functions.rand(-10, 10 + 1)), intervalAngle, intervalTime, true, CenterWeaponSystem.Turrets.PortFront);
				}).
				WaitUntil(() => !center.HasTurretCommand(CenterWeaponSystem.Turrets.PortFront)).
				Wait(wait[0]),

				new CommandExecutor(loop, 60).Command(delegate() {
					center.FireTurretFanNWay(8, new Angle(270 + Functions.rand(-10, 10 + 1)), intervalAngle, intervalTime, false, CenterWeaponSystem.Turrets.StarboardFront);
				}).
				WaitUntil(() => !center.HasTurretCommand(CenterWeaponSystem.Turrets.StarboardFront)).
				Wait(wait[0]).
				Command(delegate() {
					center.FireTurretFanNWay(9, new Angle(270 + Functions.rand(-10, 10 + 1)), intervalAngle, intervalTime, true, CenterWeaponSystem.Turrets.StarboardFront);
				}).
				WaitUntil(() => !center.HasTurretCommand(CenterWeaponSystem.Turrets.StarboardFront)).
				Wait(wait[0]),

				new CommandExecutor(loop, 120).Command(delegate() {
					// Rear turrets always aim at exactly 270° and use the wait[1] pause.
					center.FireTurretFanNWay(9, new Angle(270), intervalAngle, intervalTime, true, CenterWeaponSystem.Turrets.PortRear);
				}).
				WaitUntil(() => !center.HasTurretCommand(CenterWeaponSystem.Turrets.PortRear)).
				Wait(wait[1]).
				Command(delegate() {
					center.FireTurretFanNWay(8, new Angle(270), intervalAngle, intervalTime, false, CenterWeaponSystem.Turrets.PortRear);
				}).
				WaitUntil(() => !center.HasTurretCommand(CenterWeaponSystem.Turrets.PortRear)).
				Wait(wait[1]),

				new CommandExecutor(loop, 180).Command(delegate() {
					center.FireTurretFanNWay(8, new Angle(270), intervalAngle, intervalTime, true, CenterWeaponSystem.Turrets.StarboardRear);
				}).
				WaitUntil(() => !center.HasTurretCommand(CenterWeaponSystem.Turrets.StarboardRear)).
				Wait(wait[1]).
				Command(delegate() {
					center.FireTurretFanNWay(9, new Angle(270), intervalAngle, intervalTime, false, CenterWeaponSystem.Turrets.StarboardRear);
				}).
				WaitUntil(() => !center.HasTurretCommand(CenterWeaponSystem.Turrets.StarboardRear)).
				Wait(wait[1]),
			};

			mover.Destinations = new RandomMove(
					new AccelMoverParameter(0.5f, 0.005f, 0.005f),
					new PointF(240, 340),
					new Size(64, 32));
		}
		public bool Step()
		{
			// With every turret and the 8-way turret gone, the boss moves to the next state; the
			// check below still returns true this frame.
			if(center.Is4TurretsDestroyed() && center.IsCenter8WayTurretDestroyed()) {
				goToNextState();
			}
			// Once the four turrets are destroyed, the pattern reports finished and stops moving
			// and firing, even if the 8-way turret still lives.
			if(center.Is4TurretsDestroyed()) {
				return true;
			}
			mover.Update();
			bool isDone = true;
			// Every script is updated each frame whatever the others' state; isDone ends up true
			// only when all four have finished their loops.
			foreach(var p in attackCommands) {
				p.Update();
				isDone &= p.Done;
			}
			return isDone;
		}
		public void Terminate()
		{
		}
	}
}
