/*
 * Models a rotating enemy gun mount: Move, installed as the per-frame action, turns angle toward a
 * target, either the player ship or a relative offset, and Update, installed as the draw hook,
 * copies position and angle onto the sprite. RotateTo, Rotate, SetAutoAiming and Stop only set
 * state, targetAngle and omega; the turning happens later in Move. Fire spawns one EnemyBullet per
 * fire offset, rotated by the turret angle, unless the player is closer than the sealing distance.
 * Range orders two values into Min and Max for the allowed angle span.
 */
using sample.Boss5.WeaponSystems;
using System;
using System.Drawing;
using System.Linq;


namespace sample
{
	class EnemyTurret : GameObject, IDisposable
	{
		float angle;
		readonly Sprite graphic;
		readonly PointF[] fireOffsets;
		/// <summary>
		/// Per-barrel angle added to angle when firing; the constructors without it use zero for
		/// every barrel.
		/// </summary>
		readonly float[] fireDifference;
		readonly EnBulletType bType;

		float defaultOmega = 1.5f;
		float omega;
		/// <summary>
		/// Clamp for the Angle setter; the shortest constructor allows -360 to 360.
		/// </summary>
		Range<float> rotRange;

		/// <summary>
		/// Absolute heading in Rotating and AutoAiming, but the remaining turn in RelativeRotating.
		/// </summary>
		float targetAngle;

		State state;

		/// <summary>
		/// Zero disables the check in Fire, since a distance is never below zero.
		/// </summary>
		float sealingDistance;

		float autoAimOffset;

		public enum State
		{
			AutoAiming,
			Rotating,
			RelativeRotating,
			Stop,
		}

		public EnemyTurret(Sprite graphic, PointF[] fireOffsets, float[] fireDifference, EnBulletType bType, bool isAutoAiming, Range<float> rotRange, float sealingDistance)
			: base(0, 0)
		{
			this.graphic = graphic;

			angle = graphic.Degree;

			this.fireOffsets = fireOffsets;
			this.fireDifference = fireDifference;
			this.bType = bType;

			this.rotRange = rotRange;

			if (isAutoAiming)
			{
				this.state = State.AutoAiming;
			}
			else
			{
				this.state = State.Stop;
			}

			// 移動関数を設定
			action = Move;
			// 描画関数を設定
			onDraw = Update;

			this.sealingDistance = sealingDistance;
		}

		public EnemyTurret(Sprite graphic, PointF[] fireOffsets, EnBulletType bType, bool isAutoAiming, Range<float> rotRange, float sealingDistance)
			: base(0, 0)
		{
			this.graphic = graphic;

			angle = graphic.Degree;

			this.fireOffsets = fireOffsets;

			fireDifference = new float[fireOffsets.Length];
			for (int i = 0; i < fireDifference.Length; ++i)
			{
				fireDifference[i] = 0f;
			}

			this.bType = bType;

			this.rotRange = rotRange;

			if (isAutoAiming)
			{
				this.state = State.AutoAiming;
			}
			else
			{
				this.state = State.Stop;
			}

			// 移動関数を設定
			action = Move;
			// 描画関数を設定
			onDraw = Update;

			this.sealingDistance = sealingDistance;
		}

		/// <summary>
		/// 距離による攻撃封印を行わない弾
		/// </summary>
		public EnemyTurret(Sprite graphic, PointF[] fireOffsets, EnBulletType bType, bool isAutoAiming, Range<float> rotRange)
			: this(graphic, fireOffsets, bType, isAutoAiming, rotRange, 0f)
		{
		}

		public EnemyTurret(Sprite graphic, PointF[] fireOffsets, EnBulletType bType, bool isAutoaiming)
			: this(graphic, fireOffsets, bType, isAutoaiming, new Range<float>(-360f, 360f))
		{
		}

		public float Angle
		{
			get { return angle; }
			set
			{
				// The remainder keeps the sign, so 400 becomes 40 and -400 becomes -40 before
				// clamping; with rotRange 0 to 90, -30 ends as 0.
				value = value % 360f;
				if (value < -360f)
				{
					value = value + 360f;
				}

				// 範囲制限
				if (value < rotRange.Min)
				{
					value = rotRange.Min;
				}
				else if (value > rotRange.Max)
				{
					value = rotRange.Max;
				}

				angle = value;
			}
		}

		public float DefaultOmega { get { return defaultOmega; } set { defaultOmega = value; } }

		public State RotationState { get { return state; } }

		public int SpritePattern
		{
			get
			{
				return graphic.pattern;
			}
			set
			{
				graphic.pattern = value;
			}
		}

		public float SealingDistance
		{
			get { return sealingDistance; }
			set { sealingDistance = System.Math.Abs(value); }
		}

		public float AutAimOffset
		{
			get { return autoAimOffset; }
			set { autoAimOffset = value; }
		}

		#region IBarrageUnitオーバーライド

		public float Altitude
		{
			get
			{
				return graphic.Altitude;
			}
			set
			{
				graphic.Altitude = value;
			}
		}

		public bool Visible
		{
			get
			{
				return graphic.Visible;
			}
			set
			{
				graphic.Visible = value;
			}
		}

		#endregion
		#region パブリックメソッド

		/// <summary>
		/// 回転デフォルト角速度で指定した方向に
		/// </summary>
		public void RotateTo(float angle)
		{
			RotateTo(angle, 0);
		}

		/// <summary>
		/// 指定した角速度で回転します
		/// </summary>
		/// <param name="angle">角度を扇形の中心線の角度で指定($0 \leq θ \lt 360$)</param>
		/// <param name="omega">角度の変化量($0^∘ \lt ω$)</param>
		public void RotateTo(float angle, float omega)
		{
			targetAngle = angle;
			state = State.Rotating;
			// Zero selects defaultOmega; a nonzero omega is kept as given.
			if (omega == 0)
			{
				if (omega == 0)
				{
					omega = defaultOmega;
				}
				omega = Math.Abs(omega);
			}

			this.omega = omega;
		}

		/// <summary>
		/// 角度オフセットを設定します
		/// </summary>
		/// <param name="difference">$0 \leq θ \lt 360$</param>
		public void Rotate(float difference, float omega)
		{
			targetAngle = difference;
			state = State.RelativeRotating;
			if (omega == 0)
			{
				omega = defaultOmega;
			}

			// Flips omega to share the sign of difference: Rotate(-30, 4) stores omega -4, and
			// each Move adds -4 to the angle while the remaining turn goes -26, -22 and on to -2,
			// which is then added in one step before stopping.
			if (difference * omega < 0)
			{
				omega = -omega;
			}

			this.omega = omega;
		}

		/// <summary>
		/// AutoAiming never returns to Stop by itself; only Stop or another rotate call ends it.
		/// </summary>
		public void SetAutoAiming(float omega)
		{
			state = State.AutoAiming;

			// ゼロの時defaultに設定
			if (omega == 0)
			{
				omega = defaultOmega;
			}
			this.omega = omega;
		}

		public void Stop()
		{
			state = State.Stop;
		}

		// 発射バリエーション
		/// <param name="speed">弾の速さを弾の大きさで指定</param>
		/// <remarks>
		/// 1.0 大玉平均速度=180px/sec
		/// 1.6 小玉平均速度=300px/sec
		/// </remarks>
		public void Fire(float speed)
		{
			// A player nearer than sealingDistance suppresses the whole volley.
			if (Functions.Dist(MyShip.point.X - x, MyShip.point.Y - y) < sealingDistance)
			{
				return;
			}

			for (int i = 0; i < fireOffsets.Length; ++i)
			{
				var offset = fireOffsets[i];

				// Truncates the angle to a multiple of 5 toward zero, so 47 becomes 45 and -47
				// becomes -45; each offset is then rotated by that angle and the velocity points
				// along it at the given speed.
				var cos = Functions.Cos((int)(((angle + fireDifference[i]) / 5)) * 5);
				var sin = Functions.Sin((int)(((angle + fireDifference[i]) / 5)) * 5);
				new EnemyBullet(0, EnemyBullet.bulletSpritePattern[bType], EnemyBullet.bulletInterval[bType], x + offset.X * cos - offset.Y * sin, y + offset.X * sin + offset.Y * cos, EnemyBullet.BASE_Z, speed * cos, speed * sin, EnemyBullet.bulletOmega[bType], EnemyBullet.bulletSize[bType]);
			}
		}

		public void Fire()
		{
			// Only normal and large types have a speed here; any other type fires nothing.
			switch (bType)
			{
				case EnBulletType.normal:
					Fire(Enemy.nBulletVel);
					break;
				case EnBulletType.large:
					Fire(Enemy.lBulletVel);
					break;
				default:
					break;
			}
		}

		#endregion
		#region プライベートメソッド

		void Move()
		{
			#region 角度変化

			if (state != State.Stop)
			{
				// 角度単位を絶対単位から相対単位に
				if (state == State.RelativeRotating)
				{
					if (Math.Abs(targetAngle) > Math.Abs(omega))
					{
						targetAngle -= omega;
						this.Angle = this.Angle + omega;
					}
					else
					{
						this.Angle = this.Angle + targetAngle;
						state = State.Stop;
					}
				}
				else
				{
					// 現在の角度から本機に指向する角度に
					if (state == State.AutoAiming)
					{
						// Keeps the target at the current angle when the player sits on the
						// turret, where no direction exists.
						if (Math.Abs(MyShip.point.X - x) < 0.01f && Math.Abs(MyShip.point.Y - y) < 0.01f)
						{
							targetAngle = angle;
						}
						else
						{
							targetAngle = Functions.Atan(MyShip.point.Y - y, MyShip.point.X - x);
						}
					}

					targetAngle += autoAimOffset;

					// A positive diff lowers the angle and the final step subtracts diff, so the
					// code relies on diff being how far angle lies past targetAngle; within one
					// omega it snaps and, in Rotating only, stops.
					var diff = Functions.AngleDiff(targetAngle, angle);

					if (Math.Abs(diff) > Math.Abs(omega))
					{
						if (diff > 0)
						{
							this.Angle = this.Angle - omega;
						}
						else
						{
							this.Angle = this.Angle + omega;
						}
					}
					else
					{
						this.Angle = this.Angle - diff;
						if (state == State.Rotating)
						{
							state = State.Stop;
						}
					}
				}
			}

			#endregion
		}

		/// <summary>
		/// Draw hook: copies x, y and angle onto the sprite.
		/// </summary>
		void Update()
		{
			graphic.X = x;
			graphic.Y = y;
			graphic.Degree = angle;
		}

		#endregion


		/// <summary>
		/// Marks the turret dead and disposes its sprite; Dispose routes here.
		/// </summary>
		protected override void Die()
		{
			deadFlag = true;
			this.graphic.Dispose();
		}

		public void Dispose()
		{
			Die();
		}
	}

	/// <summary>
	/// The constructor swaps the arguments as needed so Min never exceeds Max, and equal values
	/// give Min equal to Max.
	/// </summary>
	struct Range<T> where T : IComparable
	{
		T max;
		T min;
		public Range(T value1, T value2)
		{
			if (value1.CompareTo(value2) < 0)
			{
				min = value1;
				max = value2;
			}
			else if (value1.CompareTo(value2) > 0)
			{
				min = value2;
				max = value1;
			}
			else
			{
				max = min = value1;
			}
		}

		public T Max { get { return max; } }
		public T Min { get { return min; } }
	}
}
