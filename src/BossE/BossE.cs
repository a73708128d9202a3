/*
 * Runs a multi-phase boss. The constructor sets up position, appearance, collisions, weapons, a
 * mover and an ActionManager holding groups of action objects: launch, entry, a first attack loop,
 * wing unfolding, a second attack loop, the final attack and destruction. Each frame, Step
 * advances the manager, copies the mover's location, updates weapons, appearance and collisions,
 * and checks the armor thresholds that jump to the next group. Hits count only in the combat
 * states and only while not invincible. Destruction clears bullets and advances the manager, and
 * the Destruct callback sets done so that Step calls Die.
 */
using System.Drawing;
using sample.BossE.Appearance;
using sample.BossE.ActionPatterns;
using sample.MoveUtility;
using sample.Actions;

namespace sample.BossE
{
	class BossE : Boss
	{
		enum State
		{
			Launching,
			GoingUp,
			EnteringTheBattleField,
			FirstAttack,
			SecondAttack,
			FinalAttack,
			Destructing
		}

		public bool IsSecondState
		{
			get;
			private set;
		}

		Assembled appearance;
		Angle angle;
		WeaponSystem weaponSystem;
		State state;
		float z = 25;
		bool done;

		public BossE()
			: base(1450)
		{
			x = 240;
			y = 444;

			angle = new Angle(90);

			appearance = new Assembled(new PointF(x, y), angle, z);
			InitCollision();

			weaponSystem = new WeaponSystem(z);

			mover = new AccelMoveHelper(new PointF(x, y));

			action = Step;
			InitActionPattners();

			// This stays false until the entry group's callback sets lockable to true.
			lockable = false;
			ef = 1000000;

			state = State.Launching;
		}

		private void InitCollision()
		{
			collisions = new CollisionGroup();
			collisions.AddCollision(-23, 0, 42, 42);
			collisions.AddCollision(0, 0, 32, 32);
			collisions.AddCollision(28, 0, 24, 24);

			collisions.AddCollision(47, 0, 10, 10);
			collisions.AddCollision(58, 0, 8, 8);
			collisions.AddCollision(68, 0, 8, 8);
		}

		/// <summary>
		/// Called from the UnfoldWings group's first callback, so the wings become hittable once
		/// they unfold. Each offset has a mirror image in y.
		/// </summary>
		private void AddUnfoldedWingCollision()
		{
			collisions.AddCollision(-27, 19, 28, 28);
			collisions.AddCollision(-27, -19, 28, 28);

			collisions.AddCollision(-15, 41, 16, 16);
			collisions.AddCollision(-23, 57, 16, 16);
			collisions.AddCollision(-31, 73, 16, 16);

			collisions.AddCollision(-15, -41, 16, 16);
			collisions.AddCollision(-23, -57, 16, 16);
			collisions.AddCollision(-31, -73, 16, 16);
		}

		private void DestroyAllBullets()
		{
			foreach (Enemy enemy in Enemy.enemies)
			{
				if (enemy is EnemyBullet)
				{
					enemy.onDestroyed();
				}
			}
		}

		private void InitActionPattners()
		{
			// Gives every action the shared mover, the weapon system and a callback that advances
			// actionManager. The lambda reads actionManager only when it is called, so it works
			// even though the manager is assigned just below.
			ActionBase.Init(mover, () => { actionManager.GoNextGroup(); }, weaponSystem);

			actionManager = new ActionManager(new IActionObject[][]{
				new IActionObject[]{ new LaunchFromCarrier(() => { this.z = 35; }, appearance.Ignite) },
				new IActionObject[]{ new EnterTheBattleField(() => { this.lockable = true; this.state= State.FirstAttack; this.invincible = false; }) },
				new IActionObject[]{ 
					new RapidlyFireNWay(), new MoveOnly(30),
					new GunsStayAndRevolve(), new MoveOnly(60),
					new FireClusteredBullets(), new MoveOnly(60),
					new FanFireAndAutoAiming(), new MoveOnly(60)
				},
				new IActionObject[]{ new UnfoldWings(() => { appearance.UnfoldWings(); AddUnfoldedWingCollision(); }, () => { this.invincible = true; }, () => { invincible = false; IsSecondState = true; }) },
				new IActionObject[]{ 
					new FireFanClustered(), new MoveOnly(60),
					new FireCannonBrokenLine(), new MoveOnly(60),
					new FireCannonClusteredWithNWay(), new MoveOnly(45),
					new FireCannonRevolving(), new MoveOnly(60),
					new FireCannonsAndGunsRevolving(), new MoveOnly(30),
					new FireCannonAllRange(), new MoveOnly(60)
				},
				new IActionObject[]{ new FinalAttack() },
				new IActionObject[]{ new Destruct(() => { done = true; GameVariables.addScore(ef); }) }
			});
		}

		void Step()
		{
			actionManager.Step();

			x = mover.Location.X;
			y = mover.Location.Y;

			weaponSystem.Update(new PointF(x, y), angle);
			appearance.Update(new PointF(x, y), angle, z);

			// collisions.Update() を最初に呼ぶとappearanceの初期化で一瞬動けなくなってしまう
			collisions.Update(x, y, angle);
			CheckStateTransition();

			// done is set by the Destruct callback, which also adds ef to the score. Die then runs
			// after this frame's updates.
			if (done)
			{
				Die();
			}
		}

		private void CheckStateTransition()
		{
			// Armor thresholds. Below 1000 in the first attack loop, the boss jumps to the
			// wing-unfolding group. Below 200 in the second loop, it jumps to the final attack and
			// armor is reset to 100.
			if (state == State.FirstAttack && armor < 1000)
			{
				actionManager.GoNextGroup();
				state = State.SecondAttack;
			}
			else if (state == State.SecondAttack && armor < 200)
			{
				actionManager.GoNextGroup();
				state = State.FinalAttack;
				armor = 100;
			}
		}

		protected override bool IsHit(Collision c)
		{
			// Collisions register only in the entry and attack states, so the boss cannot be hit
			// while launching.
			return (state == State.EnteringTheBattleField
				|| state == State.FirstAttack || state == State.SecondAttack || state == State.FinalAttack)
				&& base.IsHit(c);
		}

		protected override void OnHit()
		{
			if (!invincible)
			{
				base.OnHit();
				appearance.Hit();
			}
		}

		public override void onDestroyed()
		{
			// Removes every EnemyBullet in Enemy.enemies and cancels weapon attacks, then advances
			// the manager, which after the final attack reaches the Destruct group.
			DestroyAllBullets();
			weaponSystem.CancelAllAttack();
			actionManager.GoNextGroup();
		}

		protected override void Die()
		{
			base.Die();
			appearance.Destroy();
		}
	}
}
