/*
 * Keeps the heads-up display up to date: the gauge with its GUN and HOMING labels, top and current
 * scores, remaining ships and bombs. The constructor builds every sprite and text once and hides
 * the count-based ones. update runs as the draw callback. It shifts everything by the change in
 * clipped.X, then refreshes texts, visibility and transparency from MyShip and GameVariables. Die
 * disposes every element the constructor created.
 */
using System;
using System.Drawing;
using static sample.sample;

namespace sample
{
    class HUD : GameObject
    {
        private const int N_GAUGE = 8;
        private const int MAX_BOMBS = 7;
        private const int MAX_SHIPS = 4;

        private Sprite gaugeFrame;
        private Sprite[] gauge;
        private FloatingText gaugeTextGun;
        private FloatingText gaugeTextHoming;
        private FloatingText topScore;
        private FloatingText nowScore;
        private Sprite[] bombs;
        private Sprite[] ships;
        /// <summary>
        /// Holds clipped.X from the previous update. Because it starts at 0, constructor positions
        /// are laid out for clipped.X = 0, and the first update shifts them by the full current
        /// offset.
        /// </summary>
        private int prevClippedX;

        private PointF gaugeBasePoint = new PointF(217, 15);
        private string gunLabel = "GUN:";
        private string homingLabel = "HOMING:";
        private float gaugeFrameBaseAlpha = 1.0f;
        private float gaugeFrameTransAlpha = 0.3f;
        private float gaugeBaseAlpha = 0.75f;
        private float gaugeTransAlpha = 0.2f;
        private float gaugeTextBaseAlpha = 1.0f;
        private float gaugeTextTransAlpha = 0.3f;

        private string topLabel = "TOP : ";
        private string scoreLabel = "SCORE : ";
        private string scoreFormat = "d8";
        private float bombsBaseAlpha = 1.0f;
        private float bombsTransAlpha = 0.3f;

        public HUD()
            : base(10, 0)
        {
            gaugeFrame = new Sprite(gaugeBasePoint.X + 64, gaugeBasePoint.Y - 1, 199, Sprite.PowerGauge, 0);
            gaugeFrame.HasShadow = false;

            gauge = new Sprite[N_GAUGE];
            for (int i = 0; i < gauge.Length; i++)
            {
                // Cell i sits at base X + 1 + 18i, so with base X 217 the eight cells run from 218
                // to 344.
                gauge[i] = new Sprite(gaugeBasePoint.X + 1 + i * 18, gaugeBasePoint.Y - 1, 200, Sprite.PowerGauge, i + 1);
                gauge[i].Visible = false;
                gauge[i].HasShadow = false;
            }

            // Both labels start with level 1 in their text, and update rewrites them every frame.
            gaugeTextGun = new FloatingText(gaugeFrame.X - 75, gaugeFrame.Y + 13, gunLabel + 1, Align.left);
            gaugeTextHoming = new FloatingText(gaugeFrame.X + 74, gaugeFrame.Y + 2, homingLabel + 1, Align.right);

            topScore = new FloatingText(360, 480, topLabel + GameVariables.TopScore.ToString(scoreFormat), Align.right);
            nowScore = new FloatingText(360, 465, scoreLabel + GameVariables.Score.ToString(scoreFormat), Align.right);

            ships = new Sprite[MAX_SHIPS];
            for (int i = 0; i < ships.Length; i++)
            {
                ships[i] = new Sprite( 14 + 24 * i, 480 - 16, 200, Sprite.MyShip, 4, 0, 1, AlphaOptions.normal, 0.5f, 0.5f);
                ships[i].Visible = false;
                ships[i].HasShadow = false;
            }

            bombs = new Sprite[MAX_BOMBS];
            for (int i = 0; i < bombs.Length; i++)
            {
                bombs[i] = new Sprite( 12f + 24 * i, 12, 200, Sprite.BombPanel,
                    0, 0, bombsBaseAlpha, AlphaOptions.normal, 1f, 1f, false);
                bombs[i].Visible = false;
            }

            // The per-frame action does nothing; all HUD work runs in update, which is wired as
            // the draw callback.
            this.action = delegate { };
            prevClippedX = 0;
            this.onDraw = new Action(update);
        }

        /// <summary>
        /// Shifting by the change since the last frame, rather than setting absolute positions,
        /// keeps each element's own layout offset while following clipped.X. For example, clipped.X
        /// going from 60 to 64 moves every element 4 px right.
        /// </summary>
        private void update()
        {
            //自機の動きに連動してHUDを動かす
            int dif = clipped.X - prevClippedX;
            prevClippedX = clipped.X;

            gaugeFrame.X += dif;
            foreach (Sprite s in gauge)
            {
                s.X += dif;
            }
            gaugeTextGun.X += dif;
            gaugeTextHoming.X += dif;

            nowScore.x += dif;
            topScore.x += dif;

            foreach (Sprite s in ships)
            {
                s.X += dif;
            }

            foreach (Sprite s in bombs)
            {
                s.X += dif;
            }

            gaugeTextGun.Text = gunLabel + MyShip.GunLevel;
            gaugeTextHoming.Text = homingLabel + MyShip.LaserLevel;

            //とりあえずすべて非表示にする
            foreach (Sprite s in gauge)
            {
                s.Visible = false;
            }

            //GUNゲージの表示
            for (int i = 0; i < MyShip.GunLevel; i++)
            {
                gauge[i].Visible = true;
                gauge[i].pattern = 1 + i;
            }

            //Homingゲージの表示
            for (int i = 0; i < MyShip.LaserLevel; i++)
            {
                // HOMING cells fill from the right. With LaserLevel 2, cells 7 and 6 get patterns
                // 16 and 15. This loop runs after the GUN loop, so where the two levels together
                // pass 8, the shared cells show HOMING.
                gauge[gauge.Length - 1 - i].Visible = true;
                gauge[gauge.Length - 1 - i].pattern = gauge.Length - 1 - i + 9;
            }

            //自機が重なったら薄くする
            if (gaugeFrame.X - 90 < MyShip.point.X && MyShip.point.X < gaugeFrame.X + 90
                && gaugeFrame.Y - 25 < MyShip.point.Y && MyShip.point.Y < gaugeFrame.Y + 25)
            {
                // The ship is inside a box 180 px wide and 50 px tall centred on the frame, tested
                // with strict bounds, so every gauge element fades.
                gaugeFrame.Alpha = gaugeFrameTransAlpha;

                foreach (Sprite s in gauge) { s.Alpha = gaugeTransAlpha; }
                gaugeTextGun.Alpha = gaugeTextTransAlpha;
                gaugeTextHoming.Alpha = gaugeTextTransAlpha;
            }
            else
            {
                gaugeFrame.Alpha = gaugeFrameBaseAlpha;
                foreach (Sprite s in gauge) { s.Alpha = gaugeBaseAlpha; }
                gaugeTextGun.Alpha = gaugeTextBaseAlpha;
                gaugeTextHoming.Alpha = gaugeTextBaseAlpha;
            }

            //点数の表示
            topScore.Text = topLabel + GameVariables.TopScore.ToString(scoreFormat);
            nowScore.Text = scoreLabel + GameVariables.Score.ToString(scoreFormat);

            //残機の表示
            for (int i = 0; i < ships.Length; i++)
            {
                // Only as many icons as the arrays hold can show. If MyShip.Left is above 4 the
                // display stays at 4 ships, and bombs likewise stop at 7.
                if (i < MyShip.Left)
                {
                    ships[i].Visible = true;
                }
                else
                {
                    ships[i].Visible = false;
                }
            }

            //ボンバーの表示
            for (int i = 0; i < bombs.Length; i++)
            {
                if (i < MyShip.BombNum)
                {

                    bombs[i].Visible = true;
                }
                else
                {
                    bombs[i].Visible = false;
                }
            }

            // The bomb fade zone widens with the bomb count. With 3 bombs, the icons fade while
            // the ship is left of clipped.Left + 92 and its Y is under 40.
            if (MyShip.point.X < clipped.Left + 24 * MyShip.BombNum + 20 && MyShip.point.Y < 40)
            {
                foreach (Sprite s in bombs)
                {
                    s.Alpha = bombsTransAlpha;
                }
            }
            else
            {
                foreach (Sprite s in bombs)
                {
                    s.Alpha = bombsBaseAlpha;
                }
            }
        }

        protected override void Die()
        {
            // Sets deadFlag first, then releases every sprite and text the constructor built.
            deadFlag = true;

            gaugeFrame.Dispose();
            foreach (Sprite s in gauge) { s.Dispose(); }
            gaugeTextGun.destroy();
            gaugeTextHoming.destroy();
            topScore.destroy();
            nowScore.destroy();
            foreach (Sprite s in ships) { s.Dispose(); }
            foreach (Sprite s in bombs) { s.Dispose(); }
        }
    }
}
