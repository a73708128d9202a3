/*
 * Shows the level-clear tally: a half-transparent dark panel with a title, one line each for
 * remaining lives and bombs with their bonus, and a bonus total. A chain of methods swapped into
 * action drives it. act1 reveals one line per 60 frames. act2 shows the total and waits. act3
 * moves the bonus into the score 1000 per frame, or all at once on a fresh press of button 0. act4
 * pauses, and act5 fades out before Die. updateGraphics keeps everything fixed against the
 * scrolling clipped area and applies the fade.
 */
using System;
using Tao.OpenGl;
using SdlDotNet;

namespace sample
{
    class LevelResult : GameObject
    {
        const int N_LINES = 2;
        const int SHIPBONUS = 100000;
        const int BOMBBONUS = 25000;

        Sprite back;
        FloatingText head;
        FloatingText[] lines;
        int[] bonus;
        FloatingText bonusText;
        int totalBonus;

        int prevX;
        int counter;
        bool prevButton0;
        float alpha = 1.0f;

        public LevelResult(int level) : base(DrawLayer.GroundFlat)
        {
            // Remembers the clipped area's left edge so updateGraphics can follow horizontal
            // scrolling.
            prevX = sample.clipped.Left;
            int cx = sample.clipped.Width / 2 + prevX;
            back = new Sprite(cx, sample.clipped.Top + 240, 100, Sprite.WhitePlain,
                    0, 0, 0.5f, AlphaOptions.normal, 360, 300);
            back.Red = back.Green = back.Blue = 0;
            head = new FloatingText(cx, 370, "Level " + level + " Clear", Align.center);
            head.Z = back.Z + 1;
            lines = new FloatingText[N_LINES];
            bonus = new int[N_LINES];
            // For example, 2 lives and 3 bombs give 200000 + 75000 = 275000 in total.
            bonus[0] = MyShip.Left * SHIPBONUS;
            bonus[1] = MyShip.BombNum * BOMBBONUS;
            string[] Items = { "Lives", "Bombs" };
            int[] nums = { MyShip.Left, MyShip.BombNum };
            totalBonus = 0;
            for (int i = 0; i < N_LINES; i++) {
                // Lines stack downward from y 256 (i = 0) to 224 (i = 1).
                lines[i] = new FloatingText(cx, 240 + (0.5f - i) * 32,
                        string.Format("{0,6} {1,2} {2,8}", Items[i], nums[i], bonus[i]),
                        Align.center);
                lines[i].IsVisible = false;
                lines[i].Z = back.Z + 1;
                totalBonus += bonus[i];
            }
            bonusText = new FloatingText(cx, 130, "Bonus " + String.Format("{0,10}", totalBonus),
                    Align.center);
            bonusText.Z = back.Z + 1;
            bonusText.IsVisible = false;
            action = act1;
            onDraw = updateGraphics;
        }

        void nop() {}

        void act1()
        {
            // Lines appear at 60 and 120 frames. At 180 the loop finds every line visible and
            // moves on to act2, with counter already reset.
            if (++counter == 60) {
                counter = 0;
                int i;
                for (i = 0; i < N_LINES; i++) {
                    if (!lines[i].IsVisible) {
                        lines[i].IsVisible = true;
                        break;
                    }
                }
                if (i == N_LINES) action = act2;
            }
            // Tracking the button in act1 and act2 means a button held since earlier is not taken
            // as a fresh press in act3.
            prevButton0 = Input.inputState.presentButton[0];
        }

        void act2()
        {
            bonusText.IsVisible = true;
            // The counter is not reset here because act3 does not use it.
            if (++counter == 90) action = act3;
            prevButton0 = Input.inputState.presentButton[0];
        }

        void act3()
        {
            // Moves 1000 per frame unless button 0 is down now but was up last frame. On that
            // fresh press, or once less than 1000 remains, the rest is added in one go. For
            // example, 275000 takes 275 frames without a press.
            if (totalBonus >= 1000 && (!Input.inputState.presentButton[0] || prevButton0)) {
                totalBonus -= 1000;
                GameVariables.addScore(1000);
            } else {
                GameVariables.addScore(totalBonus);
                totalBonus = 0;
                counter = 0;
                action = act4;
            }
            prevButton0 = Input.inputState.presentButton[0];
        }

        void act4()
        {
            if (++counter == 15) {
                counter = 0;
                action = act5;
            }
        }

        void act5()
        {
            // Fades by 0.6/54 per frame, about 1/90, so alpha reaches zero after roughly 90
            // frames.
            if (alpha > 0) alpha -= 0.6f / 54;
            else {
                action = nop;
                Die();
            }
        }

        void updateGraphics()
        {
            bonusText.Text = "Bonus " + String.Format("{0,10}", totalBonus);
            // The assignment updates prevX inside the expression. If the left edge moves from 0 to
            // 3, dx is 3 and every element shifts by 3.
            int dx = -prevX + (prevX = sample.clipped.Left);
            back.X += dx;
            head.X += dx;
            for (int i = 0; i < N_LINES; i++) lines[i].X += dx;
            bonusText.X += dx;
            // The panel stays at half the text's opacity throughout the fade.
            back.Alpha = 0.5f * alpha;
            head.Alpha = alpha;
            for (int i = 0; i < N_LINES; i++) lines[i].Alpha = alpha;
            bonusText.Alpha = alpha;
        }

        /// <summary>
        /// The panel sprite is released with Dispose; the texts use destroy.
        /// </summary>
        protected override void Die()
        {
            deadFlag = true;
            back.Dispose();
            head.destroy();
            bonusText.destroy();
            for (int i = 0; i < N_LINES; i++) lines[i].destroy();
        }
    }
}
