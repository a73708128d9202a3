using System;
using System.Diagnostics;
using System.Drawing;
using sample.MoveUtility;
using sample.Scenes;

namespace sample
{
    /// <summary>
    /// 自機狙い機。sprite対応
    /// </summary>
    class zako2 : Enemy
    {
        #region 変数
        const float VELOCITY = 6f;
        const int OUT_RANGE = 64;
        const int HIT_WIDTH = 30;
        const int HIT_HEIGHT = 30;
        Sprite graphic;
        int counter;
        float stopX;
        float vx;
        /// <summary>
        /// 移動プレートの傾き計算
        /// </summary>
        float angDiff;
        Side S;
        //当たり判定
        colRectangle colRect;
        CommandExecutor attackCommand;
        AccelMoveHelper mover;
        Angle leavingDirection;
        bool aimFlag = true;
        float fireVel = nBulletVel;
        Splinter.Type[] spType = new Splinter.Type[] { Splinter.Type.MiddleBlue, Splinter.Type.MiddleGray, Splinter.Type.Pipe };
        #endregion
        #region enum
        public enum Side
        {
            Left, Right
        }
        #endregion

        #region コントラクタ
        public zako2(int priority, int delay, Side S, float y, float stopX, int stopRange)
            : base(priority, delay, new SizeF(OUT_RANGE, OUT_RANGE))
        {
            this.S = S;
            if (S == Side.Left)
            {
                x = -30;
                this.y = y;
                this.stopX = stopX + Functions.rand(stopRange);
                vx = VELOCITY;
                leavingDirection = new Angle(330);
            }
            else
            {//Side==Right
                x = 480 + 30;
                this.y = y;
                this.stopX = 480 - (Functions.rand(stopRange) + stopX);
                vx = -VELOCITY;
                leavingDirection = new Angle(210);
            }
            SetAttackParameter();
            ef = 500;
            graphic = new Sprite(x, y, 30, Sprite.Zako2, 0);
            graphic.Visible = false;
            initialAction = () =>
            {
                graphic.Visible = true;
            };
            //Actionのセット
            action = Action1;
            //Drawのセット
            onDraw = Draw;
            afterDraw = AfterDraw;
            //当たり判定のセット
            colRect = new colRectangle(new RectangleF(x - 15, y - 15, HIT_WIDTH, HIT_HEIGHT));
        }

        public zako2(int delay, Side side, float y, float stopX)
            : this(0, delay, side, y, stopX, 20)
        {
        }
        void SetAttackParameter()
        {
            switch (GameVariables.Level)
            {
                case GameLevel.Easy:
                    attackCommand = new CommandExecutor(0)
                        .Wait(30)
                        .Command(() => Fire(nBulletVel, EnBulletType.normal))
                        .Wait(60);
                    break;
                case GameLevel.Normal:
                case GameLevel.Hard:
                    attackCommand = new CommandExecutor(0)
                        .Command(() => Fire(nBulletVel, EnBulletType.normal))
                        .Wait(10)
                        .Command(() => Fire(nBulletVel, EnBulletType.normal))
                        .Wait(75);
                    break;
                default:
                    attackCommand = new CommandExecutor(0);
                    break;
            }
        }
        #endregion
        #region オーバーライド
        public override void onDestroyed()
        {
            Die();
            SoundManager.PlaySE(SoundManager.SEType.Small01);
            new BombEffect2(x, y, 0, 0);
            GameVariables.addScore(ef);
            Medal.countUp(x, y);
            //破片効果
            throwSplinters(x, y, graphic.Z, spType, 32, 32, 0.3f, 0.6f, 1, 3);
        }
        #endregion
        #region 行動関数
        void Action1()
        {
            if ((S == Side.Left && x < stopX) || (S == Side.Right && x > stopX))
            {
                x += vx;
                if (Math.Abs(stopX - x) < 120f)
                {
                    vx -= vx > 0 ? 0.1f : -0.1f;
                }
                colRect.CenterX = x;
                colRect.CenterY = y;
            }
            else
            {
                action = Action2;
                counter = 0;
                mover = new AccelMoveHelper(new PointF(x, y));
                mover.Destinations = new DirectionalMove(new PointF(x, y), leavingDirection, 80, new AccelMoverParameter(1f, 0.1f, 0.1f), 10, 10);
            }
        }
        void Action2()
        {
            mover.Update();
            x = mover.Location.X;
            y = mover.Location.Y;
            attackCommand.Update();
            colRect.CenterX = x;
            colRect.CenterY = y;
            counter += 1;
            if (isFrameOut()) Die();
        }
        #endregion
        #region 描画関連関数

        void Draw()
        {
            graphic.X = x;
            graphic.Y = y;
            if (aimFlag)
            {
                graphic.Degree = Functions.Atan(MyShip.point.Y - y, MyShip.point.X - x);
            }
        }

        void AfterDraw()
        {
#if DEBUG
            DrawRect();
#endif
        }
        [Conditional("DEBUG")]
        void DrawRect()
        {
            Sprite.DrawRect(colRect.Rect, Color.White);
        }
        #endregion
        #region 当たり判定
        public override ColType isCollisioned(Collision c)
        {
            if (!this.deadFlag)
            {
                if (colRect.isCollisioned(c))
                {
                    if (c.power > 0 && isFrameIn())
                    {
                        onDestroyed();
                        return ColType.Destroyed;
                    }
                    return ColType.Collisioned;
                }
                else
                    return ColType.NotCollisioned;
            }
            else
                return ColType.NotCollisioned;
        }
        #endregion
        #region 消す
        protected override void Die()
        {
            deadFlag = true;
            armor = 0;
            graphic.Dispose();
        }
        #endregion
    }
}
