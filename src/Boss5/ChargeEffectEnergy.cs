/*
 * A charge particle that, after each Init, flies in from 256 pixels out toward the base point over
 * tMax frames, at a random angle offset from the base direction. It shrinks and fades in as it
 * goes. Done turns true when the run ends, and Init can start it again.
 */
using System.Drawing;

namespace sample.Boss5
{
	/// <summary>
	/// Bugスライム戦前半で、溜め中に舞う、エネルギー粒子です
	/// </summary>
	class ChargeEffectEnergy
	{
		private const float tMax = 30;
		private Sprite graphic;
		private float t;
		private Angle angle;

		/// <summary>
		/// 演出が終わっているかどうか
		/// </summary>
		public bool Done
		{
			get;
			private set;
		}

		/// <summary>
		/// コンストラクタです
		/// </summary>
		public ChargeEffectEnergy()
		{
			// One of two random looks is picked: an additive reddish tint, or the sprite's own
			// colors.
			this.graphic = new Sprite(0, 0, 40, Sprite.ChargeEffect);
			switch (Functions.rand(2)) {
				case 0:
					this.graphic.Red = 1.0f;
					this.graphic.Blue = 0.66f;
					this.graphic.Green = 0.00f;
					break;
				case 1:
					this.graphic.Alpha = 0.75f;
					break;
			}
			this.graphic.AlphaOption = AlphaOptions.addition;
			this.graphic.Visible = false;
			// t starts below zero so that nothing is placed until Init sets it to tMax.
			this.t = -1;
		}
		/// <summary>
		/// 更新します
		/// </summary>
		public void Update(PointF baseLocation, Angle baseAngle)
		{
			// Values are taken for the current t before it drops, so the sprite is placed 31
			// times. At t=30 it is 256 out, scaled 2.0, with alpha 0; at t=0 it sits on the base
			// point, scaled 0.2, with alpha 1.
			Angle a = baseAngle + this.angle;
			this.graphic.X = baseLocation.X + this.Dist(this.t) * Functions.Cos(a.Value);
			this.graphic.Y = baseLocation.Y + this.Dist(this.t) * Functions.Sin(a.Value);
			// Adding 180 turns the sprite to face back toward the base point.
			this.graphic.Degree = a.Value + 180.0f;
			this.graphic.magniX = this.ScaleX(this.t);
			this.graphic.magniY = this.ScaleY(this.t);
			this.graphic.Alpha = this.Alpha(this.t);
			this.t--;
			if (this.t < 0) {
				this.Done = true;
				this.graphic.Visible = false;
			}
		}
		/// <summary>
		/// 初期化します
		/// </summary>
		public void Init()
		{
			this.Done = false;
			this.angle = new Angle(Functions.rand(-80, 81));
			this.t = ChargeEffectEnergy.tMax;
			this.graphic.Visible = true;
		}
		/// <summary>
		/// 破棄します
		/// </summary>
		public void Destruct()
		{
			this.graphic.Dispose();
		}
		private float Dist(float t)
		{
			return t / ChargeEffectEnergy.tMax * 256;
		}
		private float ScaleX(float t)
		{
			return t / ChargeEffectEnergy.tMax * 1.8f + 0.2f;
		}
		private float ScaleY(float t)
		{
			return t / ChargeEffectEnergy.tMax * 1.8f + 0.2f;
		}
		private float Alpha(float t)
		{
			return (ChargeEffectEnergy.tMax - t) / ChargeEffectEnergy.tMax;
		}
	}
}
