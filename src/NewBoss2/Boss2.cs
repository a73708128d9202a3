/*
 * The stage-two boss spreads its work across an Appearance for drawing, an AccelMoveHelper for
 * motion, a WeaponSystem for its weapons and a CollisionGroup for its body. An ActionManager runs
 * five action groups in turn: entry, first attack set, a transition, second attack set, and
 * destruction. Each frame Step advances the current action, copies the mover's location into x and
 * y, and pushes location and armor to the parts before checking the phase and timeout rules.
 * Defeat or timeout jumps to the destruction group, whose callback sets done so Step then calls
 * Die.
 */
using System.Drawing;
using sample.MoveUtility;
using sample.Actions;
using sample.NewBoss2.ActionPatterns;

namespace sample.NewBoss2
{
    /// <summary>
    /// ２面ボス
    /// </summary>
    class Boss2 : Boss
    {
        private static readonly Angle angle = new Angle(0f);
        
        /// <summary>
        /// 描画を担当するオブジェクト
        /// </summary>
        private Appearance appearance;

        /// <summary>
        /// 武器の自律制御を担当するオブジェクト
        /// </summary>
        private WeaponSystem weaponSystem;

        /// <summary>
        /// ボスの行動状態
        /// </summary>
        private int actionState;

        /// <summary>
        /// 終了フラグ
        /// </summary>
        private bool done = false;

        /// <summary>
        /// ボスの部品をボスの重心から見てどのくらい上に持ち上げるか
        /// </summary>
        private float z = 30f;

        /// <summary>
        /// 時間内に倒せなかったときに自爆するまでの時間（フレーム数）
        /// </summary>
        private int selfDestructionTimer = 4 * 60 * 20;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Boss2() : base(1500)
        {
            this.x = 240;
            this.y = 680;
            this.appearance = new Appearance(this.x, this.y, this.z, this.initialArmor);
            this.mover = new AccelMoveHelper(new PointF(this.x, this.y));
            this.weaponSystem = new WeaponSystem(new PointF(this.x, this.y), Boss2.angle, this.z);
            this.collisions = new CollisionGroup();
            this.collisions.AddCollision(0f, 0f, 128f, 180f);
            // Actions report completion through this callback, which moves to the next group and
            // bumps actionState. actionState therefore tracks the group index, starting at 0 for
            // the entry.
            ActionBase.Init(this.mover, this.weaponSystem, () => {
                this.actionManager.GoNextGroup();
                this.actionState++;
            });
            this.actionManager = new ActionManager(
                new IActionObject[] {
                    new EnterTheBattleField(),
                },
                new IActionObject[] {
                    new FireFrontGunsAndTurrets(),
                    new FireArmGuns(),
                    new FireFanTurrets(),
                },
                new IActionObject[] {
                    new TransitState(
                        () => {
                            // The transition group's two callbacks turn invincibility on and off.
                            this.invincible = true;
                        },
                        () => {
                            this.invincible = false;
                        }
                    )
                },
                new IActionObject[] {
                    new FireFrontGunsAndTurretsInTurn(),
                    new FireFanArmGuns(),
                    new FireTurretsAndArmGuns(),
                    new FireFrontGunsAndArmGuns()
                },
                new IActionObject[] {
                    new Destruct(() => {
                        this.weaponSystem.ExplodeArms();
                        this.done = true;
                    })
                }
            );
            // This score is only granted when onDestroyed finds armor at or below zero.
            this.ef = 120000;
            this.action = this.Step;
        }

        /// <summary>
        /// 毎フレームの更新処理です
        /// </summary>
        private void Step()
        {
            this.actionManager.Step();
            this.x = this.mover.Location.X;
            this.y = this.mover.Location.Y;
            this.appearance.Update(this.mover.Location, this.armor);
            this.collisions.Update(this.x, this.y, Boss2.angle);
            this.weaponSystem.Update(this.mover.Location, Boss2.angle, this.z, this.armor);
            this.CheckStateTransition();
            this.CheckSelfDestruction();
            if (this.done) {
                this.Die();
            }
        }

        /// <summary>
        /// 状態の移行をチェックします
        /// </summary>
        private void CheckStateTransition()
        {
            // Phase one ends early once armor falls below 800. The boss skips to the transition
            // group, sets actionState by hand because the completion callback is bypassed, and
            // cancels attacks in flight.
            if (this.actionState == 1 && this.armor < 800) {
                this.actionState = 2;
                this.actionManager.GoNextGroup();
                this.middleExplosion(1.5f, 5, this.x - 64, this.y - 10, SoundManager.SEType.Middle01);
                this.weaponSystem.CancelAllAttacks();
            }
        }

        /// <summary>
        /// 自爆のチェックをします
        /// </summary>
        private void CheckSelfDestruction()
        {
            // Because of the post-decrement, onDestroyed fires when the timer read 0, on the
            // 4801st frame. After that the value is negative and never equals 0 again, so this
            // fires once.
            if (this.selfDestructionTimer-- == 0) {
                this.onDestroyed();
            }
        }

        /// <summary>
        /// 被弾したときの処理です
        /// </summary>
        protected override void OnHit()
        {
            base.OnHit();
            this.appearance.Hit();
            this.weaponSystem.Hit();
        }

        /// <summary>
        /// 自機の弾から当たり判定を受けたとき
        /// </summary>
        protected override bool IsHit(Collision c)
        {
            // Hits on the weapon parts count as hits on the boss.
            return base.IsHit(c) || this.weaponSystem.IsCollisioned(c);
        }

        /// <summary>
        /// ボスが倒されたとき
        /// </summary>
        public override void onDestroyed()
        {
            // A timeout also lands here, but with armor left no score is added.
            if (this.armor <= 0) {
                GameVariables.addScore(this.ef);
            }
            this.weaponSystem.CancelAllAttacks();
            // Group 4 is the Destruct action; its callback explodes the arms and sets done, which
            // Step acts on.
            this.actionManager.GoGroup(4);
        }

        /// <summary>
        /// 死亡処理を行います
        /// </summary>
        protected override void Die()
        {
            base.Die();
            this.appearance.Destruct();
            this.weaponSystem.Destruct();
        }
    }
}
