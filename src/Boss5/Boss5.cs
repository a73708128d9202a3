/*
 * Fifth boss. It runs eight numbered action groups through an ActionManager and follows an
 * AccelMoveHelper mover whose location it copies each frame to itself, its appearance and its
 * weapon system. Losing the front super cannon jumps to group 7, which destructs and launches. If
 * 18000 steps pass first, it switches to an escape move and dies on arrival.
 */
using System.Drawing;
using sample.Boss5.ActionPatterns;
using sample.Boss5.WeaponSystems;
using sample.MoveUtility;
using sample.Actions;
namespace sample.Boss5 {
	/// <summary>
	/// TypeD
	/// </summary>
	class Boss5 : Boss {
		private Boss5Appearance appearance;
		private WeaponSystem weaponSystem;
		private bool isDestructing;
		//目的地の指示によりAccelMoveHelperが自動的に動く
		public Boss5()
			: base(int.MaxValue) {
			x = 240;
			y = 900;
			// The mover, the appearance and the weapon system all start from the same point, (240,
			// 900).
			mover = new AccelMoveHelper(new PointF(x, y));
			appearance = new Boss5Appearance(new PointF(x, y), 30);
			weaponSystem = new WeaponSystem(new PointF(x, y), 35);

			// Shares the mover, the weapon system and a group-advance callback with ActionBase.
			// The callback reads actionManager only when it is invoked, so actionManager can still
			// be assigned after this call.
			ActionBase.Init(mover, weaponSystem, () => actionManager.GoNextGroup());
			// The inline numbers are the group indices. onDestroyed jumps straight to index 7.
			actionManager = new ActionManager(
				new IActionObject[][] {
  					new IActionObject[]{new EnterTheBattleField(() => weaponSystem.Rear.Activate())}, //0
					new IActionObject[]{
  						new RearBlockAttackAction(new PointF(240, 510),new Size(96,32),300, () => weaponSystem.Rear.CenterContinuable),
						new ConditionalMove(new PointF(-10, 490),()=>weaponSystem.Rear.StarboardContinuable),
						new RearBlockAttackAction(new PointF(-10, 490),new Size(32,16),300, () => weaponSystem.Rear.StarboardContinuable),
						new ConditionalMove(new PointF(240, 510),()=>weaponSystem.Rear.CenterContinuable),
						new RearBlockAttackAction(new PointF(240, 510),new Size(96,32),300, () => weaponSystem.Rear.CenterContinuable),
						new ConditionalMove(new PointF(490, 490),()=>weaponSystem.Rear.PortContinuable),
						new RearBlockAttackAction(new PointF(490, 490),new Size(32,16),300, () => weaponSystem.Rear.PortContinuable),
						new ConditionalMove(new PointF(240, 510),()=>weaponSystem.Rear.CenterContinuable),
  					}, //1
					new IActionObject[]{new StateTransition(new PointF(240,340))}, //2
					new IActionObject[]{
						new CenterBlockRevolveTurrets(()=>weaponSystem.Center.ActivateTurrets()),
						new CenterBlockAttack(),
						new CenterBlock8WayRandomly(),
					},//3
					new IActionObject[]{new StateTransition(new PointF(240,240))}, //4
					new IActionObject[]{new PrepareFrontBlockAttack(appearance.OpenHatch,weaponSystem.Front.StartSuperCannon)}, //5
					new IActionObject[]{new FrontShootStraight(),new FrontFireNWay(),new FrontFireAllRange(),new FrontFireClusteredFan(),new FrontBlockAttack()}, //6
					new IActionObject[]{new DestructAndLaunch(()=>BossELaunchOK = true,Die)}, //7
			});

			action = Step;
			collisions = new CollisionGroup();
			lockable = false;
		}
		/// <summary>
		/// Unlike Escape, this method calls no mover.Update. It only copies the mover's location
		/// after the action manager's step.
		/// </summary>
		private void Step() {
			actionManager.Step();
			this.x = mover.Location.X;
			this.y = mover.Location.Y;
			appearance.Update(mover.Location);
			weaponSystem.Update(mover.Location);
			// The isDestructing flag starts destruction only once and also keeps the escape timer
			// from taking over afterwards.
			if (!isDestructing&&!weaponSystem.Front.IsSuperCannonAlive()) { isDestructing = true; onDestroyed(); }
			//一定時間たつと逃げる
			if (!isDestructing && timeLimit <= 0) {
				mover.Destinations = new RandomCruiseMove(new PointF[] { new PointF(240, 980) }, new Size(0, 0), new AccelMoverParameter(1, 0.01f, 0.01f), 1);
				IsEscaping = true;
				action = Escape;
			}
			timeLimit--;
		}
		private int timeLimit = 18000;
		public bool BossELaunchOK { get; private set; }
		public bool IsEscaping { get; private set; }
		private void Escape() {
			mover.Update();
			x = mover.Location.X;
			y = mover.Location.Y;
			appearance.Update(mover.Location);
			weaponSystem.Update(mover.Location);
			// Dies once the escape move reports done, without going through onDestroyed.
			if (mover.AllMoveDone) Die();
		}
		public override void onDestroyed() {
			armor = 0;
			actionManager.GoGroup(7);//自壊や射出の挙動
		}
		protected override void Die() {
			base.Die();
			weaponSystem.Destruct();
			appearance.Destroy();
		}
	}
}
