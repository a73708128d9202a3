/*
 * Steps a sprite pattern index through the frames first, first + stride and so on up to last,
 * advancing one frame every interval calls of Step, which the constructor installs as the object's
 * action. One of the four Animate methods starts playback from the Stop state: play once, play
 * reversed, repeat, or ping-pong. Step then moves Current and returns to Stop when the requested
 * count is reached. Callers read Current to pick the image.
 */
using System;

using SdlDotNet.Graphics;

namespace sample {
    class SpriteAnimation : GameObject {
        private int first;
        private int last;
        private int interval;
        private int stride;

        private int changeTimer;
        private int repeatCounter;
        private int repeatMax;
        
        /// <summary>
        /// For frames 4 to 8 and an interval of 3, this gives (8 - 4) * 3 = 12.
        /// </summary>
        public int NumFrames { get { return (last - first) * interval; } }

        private State state = State.Stop;
        private bool isForth = true;

        public SpriteAnimation(int first, int numPattern, int stride, int interval) : base(0, 0) {
            if (interval <= 0) throw new ArgumentException("intervalの値は1以上の整数を指定してください");
            if (stride <= 0) throw new ArgumentException("strideの値は1以上の整数を指定してください");

            this.first = first;
            // For first 4, three patterns and stride 2, last is 4 + 2 * 2 = 8, giving frames 4, 6
            // and 8.
            this.last  = first + (numPattern - 1) * stride;
            this.stride = stride;
            this.interval = interval;

            Current = first;
            action = Step;
        }

        public int Current { get; private set; }
        public State AnimationState { get { return state; } }

		/// <summary>
		/// アニメーションを順方向に1回だけ再生します
		/// </summary>
		/// <returns>再生を開始した場合はtrue</returns>
        public bool AnimateOnce() {
            // A start request while anything is playing is refused rather than restarting it.
            if (state != State.Stop) return false;

            isForth = true;
            state = State.Animating;
            Current = first;
            changeTimer = 0;
            return true;
        }

		/// <summary>
		/// アニメーションを逆方向に1回だけ再生します
		/// </summary>
		/// <returns>再生を開始した場合はtrue</returns>
        public bool AnimateReverseOnce() {
            if (state != State.Stop) return false;

            isForth = false;
            state = State.Animating;
            Current = last;
            changeTimer = 0;
            return true;
        }

		/// <summary>
		/// アニメーションを順方向にn回リピートします
		/// </summary>
		/// <param name="n">0以下の場合は無限ループ</param>
		/// <returns>再生を開始した場合はtrue</returns>
        public bool AnimateRepeat(int n = 0) {
            if (state != State.Stop) return false;

            isForth = true;
            state = State.Repeating;
            Current = first;
            changeTimer = 0;
            repeatCounter = 0;
            repeatMax = n;

            return true;
        }

		/// <summary>
		/// アニメーションを往復運動するようn往復リピートします
		/// </summary>
		/// <param name="n">0以下の場合は無限ループ</param>
		/// <returns>再生を開始した場合はtrue</returns>
        public bool AnimateBackAndForth(int n) {
            if (state != State.Stop) return false;

            isForth = true;
            state = State.BackAndForth;
            Current = first;
            changeTimer = 0;
            repeatCounter = 0;
            repeatMax = n;

            return true;
        }

        private void Step() {
            if (state == State.Stop) {
                return;
            }

            // interval で指定した回数だけ待ちます
            changeTimer++;
            // A timer beyond interval means the object state is broken, so it throws.
            if (changeTimer != interval) {
				if (changeTimer <= interval)
					return; 
				else
					throw new Exception("オブジェクトの状態が不正です");
			}

			// 待ち終わりました
			changeTimer = 0;

			// 終端の場合
			if ((isForth && Current == last) ||
				(!isForth && Current == first)) {

				switch (state) {
					// アニメーションが終わったので止まります
					case State.Animating:
						state = State.Stop;
						break;

					// リピートしながらアニメーションします
					case State.Repeating:
						repeatCounter++;
						// A repeatMax of zero or less never matches, so the loop runs forever.
						// Otherwise the last frame is shown for a full interval before jumping
						// back to first.
						if (repeatMax > 0 && repeatCounter == repeatMax) {
							state = State.Stop;
						} else {
							Current = first;
						}
						break;

					// 進行方向を変更し、先頭または終端に達していた場合はカウントします
					case State.BackAndForth:
						// A round trip is counted only on reaching first while going back. With
						// frames 4, 6, 8 and n = 1, the sequence is 4, 6, 8, 6, 4, and playback
						// stops at 4.
						if (!isForth) repeatCounter++;
						isForth = !isForth;

						if (repeatMax > 0 && repeatCounter == repeatMax) {
							state = State.Stop;
						} else if (last != first) {
							Current += isForth ? stride : -stride;
						}
						break;

					default:
						throw new Exception("オブジェクトの状態が不正です");
				}
			}
			// 終端ではない場合、フレームを進めます
			else {
				if ((isForth && Current > last) ||
					(!isForth && Current < first))
					throw new Exception("オブジェクトの状態が不正です");

				Current += isForth ? stride : -stride;
			}
        }

        public void Destroy() {
            Die();
        }

        protected override void Die() {
            deadFlag = true;
            state = State.Stop;
        }


        public enum State {
            Animating, Repeating, BackAndForth, Stop,
        }
    }
}
