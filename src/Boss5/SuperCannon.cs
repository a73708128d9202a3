/*
 * A boss cannon that follows a base point, stays folded until Start, unfolds, then aims and fires
 * at the player. The action delegate runs Wait, switches to Unfold once Start is called, and moves
 * to Step after 210 frames, when the cannon also becomes lockable and can take hits. Each Fire
 * call sets a 120-frame countdown that Step counts down to a single shot. With IsAutoAiming set,
 * Step turns at most 0.75 degrees a frame toward a player position recorded a few frames earlier.
 */
using System;
using System.Drawing;
using sample.MoveUtility;
using sample.Boss5;
using System.Collections.Generic;

namespace sample.Boss5
{
    class SuperCannon : MidEnemyB
    {
        const int offsetY = 208;//三角形の母艦の高さ分y座標を補正しないと合体してしまう
        PointF gunPointOffset = new PointF(120f, 0f);//銃口の出現位置
        /// <summary>
        /// While the counter is -1, Step never fires, until Fire sets it to 120. The counter keeps
        /// falling past 0, so each Fire call yields exactly one shot.
        /// </summary>
        int fireCounter = -1;//攻撃間隔
        SuperCannonAppearance graphic;

        /// <summary>
        /// オブジェクトの生成
        /// </summary>
        public SuperCannon()
            : base(290, 0, new SizeF(64, 64))
        {
            z = 35;
            angle = new Angle(270f);
            graphic = new SuperCannonAppearance();
            graphic.Update(new PointF(x, y), angle, z);

            //当たり判定の設定
            SetupCollision();

            armor = 1200f;
            ef = 100000;
            // The Hard level shoots at 17.5, and every other level at 15.
            shotSpeed = GameVariables.Level == GameLevel.Hard ? 17.5f : 15f;
            lockable = false;

            //Actionのセット
            action = Wait;
            playerShipTrace = new Queue<PointF>();
            // Seeded here so that Peek in Step always has an entry.
            playerShipTrace.Enqueue(MyShip.point);
        }

        void SetupCollision()
        {
            //当たり判定の設定
            colGroup = new CollisionGroup();
            colGroup.AddCollision(-26f, 0f, 24f, 24f);
            colGroup.AddCollision(-2f, 0f, 24f, 24f);
            colGroup.AddCollision(22f, 0f, 24f, 24f);
            colGroup.AddCollision(46f, 0f, 24f, 24f);
            colGroup.AddCollision(62f, 0f, 24f, 24f);
            colGroup.AddCollision(78f, 0f, 24f, 24f);
        }

        void Wait()
        {
            graphic.Update(new PointF(x, y), angle, z);
        }

        readonly float shotSpeed;
        void Step()
        {
            graphic.Update(new PointF(x, y), angle, z);

            if (IsAutoAiming)
            {
                // Peek takes the oldest entry. Up to three are kept, and the newest is added after
                // aiming, so the aim trails the player by about three frames.
                var target = playerShipTrace.Peek();
                angle = angle.RotateTo(new Angle(Functions.Atan(target.Y - y, target.X - x)), 0.75f);
            }

            if (fireCounter == 0)
            {
                // The muzzle sits 120 along the barrel, rotated with the current angle, relative
                // to the cannon centre.
                var gunPoint = Functions.Rotate(gunPointOffset, angle) + new SizeF(x, y);
                Fire(angle.Value, shotSpeed, Sprite.SuperCannonBullet, 71, 1, 0f, new SizeF(20f, 20f), 0, gunPoint);
                SoundManager.PlaySE(SoundManager.SEType.Cannon);
            }
            fireCounter--;
            playerShipTrace.Enqueue(MyShip.point);
            if (playerShipTrace.Count > 3)
            {
                playerShipTrace.Dequeue();
            }
        }

        bool combatReady = false;
        Queue<PointF> playerShipTrace;
        int waitCounter = 0;
        void Unfold()
        {
            waitCounter++;
            // At frame 30 the graphic opens. At frame 30 + 90*2 = 210 the counter resets and
            // control passes to Step.
            if (waitCounter == 30)
            {
                graphic.Unfold();
            }
            else if (waitCounter == 30 + 90 * 2)
            {
                waitCounter = 0;
                lockable = true;
                combatReady = true;
                action = Step;
            }
            graphic.Update(new PointF(x, y), angle, z);
        }

        public bool IsAutoAiming
        {
            get;
            set;
        }

        public void Start()
        {
            action = Unfold;
        }

        const int fireWaitTime = 120;
        public void Fire()
        {
            graphic.Charge();
            SoundManager.PlaySE(SoundManager.SEType.Charge);
            fireCounter = fireWaitTime;
        }

        public void UpdateLocation(PointF baseLocation)
        {
            x = baseLocation.X;
            y = baseLocation.Y + offsetY;
        }

        protected override bool IsHit(Collision c)
        {
            // combatReady is false until Unfold ends, so hits before then are ignored, and so is
            // any zero-power collision.
            return c.power > 0 && base.IsHit(c) && combatReady;
        }
        protected override void OnHit(Collision c)
        {
            base.OnHit(c);
            graphic.Hit();
        }

        public override bool isFrameOut()
        {
            return false;
        }

        protected override void Die()
        {
            base.Die();
            graphic.Destruct();
        }

        public override void onDestroyed()
        {
            GameVariables.addScore(ef);
            middleExplosion(2f, 9);
            var types = new Splinter.Type[] { Splinter.Type.LargeGray, Splinter.Type.MiddleDarkGray,
                Splinter.Type.MiddleGray, Splinter.Type.Pipe };
            throwSplinters(x, y, z, types, 10, 30, 0.8f, 1.2f, 32, 36);
            Die();
        }
    }
}
