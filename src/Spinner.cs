/*
 * Integrates a spin: each Update changes angular velocity by alpha toward the chosen direction,
 * capped at maxOmega. After Stop it eases back toward zero, and the velocity is added to Angle
 * each call. Begin does not reset omega, so reversing direction first decelerates through zero.
 */
using System;

namespace sample
{
	/// <summary>
	/// 等加速度運動を行い、相対的な角度を返す。
	/// </summary>
	class Spinner
	{
		enum SpinMode { Stop, Clockwise, CounterClockwise };

		private float omega;
		private readonly float alpha;
		private readonly float maxOmega;

		private SpinMode mode;

		public Angle Angle { get; private set; }

		public Spinner(Angle initialAngle, float alpha, float maxOmega)
		{
			Angle = initialAngle;
			// The sign of alpha is dropped; direction comes only from mode.
			this.alpha = Math.Abs(alpha);
			this.maxOmega = maxOmega;
			mode = SpinMode.Stop;
		}
		/// <summary>
		/// 計算を始める。
		/// </summary>
		public void Begin(bool clockwise)
		{
			mode = (clockwise ? SpinMode.Clockwise : SpinMode.CounterClockwise);
		}
		/// <summary>
		/// 回転を止める。
		/// </summary>
		public void Stop()
		{
			mode = SpinMode.Stop;
		}
		/// <summary>
		/// 相対的な角度を計算する。
		/// </summary>
		public void Update()
		{
			switch (mode)
			{
				case SpinMode.Clockwise:
					// Clockwise drives omega negative.
					omega -= alpha;
					if (omega < -maxOmega) omega = -maxOmega;
					break;
				case SpinMode.CounterClockwise:
					omega += alpha;
					if (omega > maxOmega) omega = maxOmega;
					break;
				case SpinMode.Stop:
					// Eases toward zero, snapping to 0 once within alpha: with alpha 0.5, omega
					// goes 1.2 → 0.7 → 0.2 → 0.
					if (Math.Abs(omega) <= alpha) omega = 0;
					else omega -= Math.Sign(omega) * alpha;
					break;
			}
			Angle += new Angle(omega);
		}
	}
}
