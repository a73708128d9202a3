/*
 * Wraps a Sprite that follows a parent object each frame. Update places the sprite at the parent's
 * point plus an offset rotated by the parent's angle, and adds the Z and angle offsets. Hit flags
 * the current frame, and the next Update shifts the sprite's pattern by hitPatternDifference to
 * show a flash. The altitude overload first tints the sprite darker near the ground and then runs
 * the normal update. The base pattern and base alpha are kept apart from the sprite so that
 * flashes and alpha scaling never overwrite them.
 */
using System.Drawing;
using SdlDotNet.Audio;
using SdlDotNet.Graphics;

namespace sample
{
	// 画面上に見える物
	class GameObjectAppearance
	{
		Sprite sprite;

		// 補正値
		PointF offset;
		Angle angleOffset;
		float offsetZ;

		// スプライトの透過度は随時変更されるので、不変情報として保存しておく
		float baseAlpha;

		// 表示パターン番号は、外部からの指定以外に被撃ち判定によっても変更されるので、不変情報として保存しておく
		int basePattern;

		// 被撃ち判定によって変更される際の、表示パターン番号の変位
		int hitPatternDifference;

		// 被撃ち判定用
		bool hitThisFrame, hitPrevFrame;

		// 表示パターンを被撃ち判定として利用する場合のコンストラクタ
		public GameObjectAppearance(Sprite sprite, PointF offset, Angle angleOffset, float offsetZ, int hitPatternDiff = 0)
		{
			this.sprite = sprite;
			this.offset = offset;
			this.angleOffset = angleOffset;
			this.offsetZ = offsetZ;
			// Captures the sprite's starting pattern and alpha as the values that later changes
			// are measured from.
			basePattern = sprite.pattern;
			baseAlpha = sprite.Alpha;
			hitPatternDifference = hitPatternDiff;
			BaseColor = Color.White;
			AlphaFactor = 1.0f;
		}
		public GameObjectAppearance(Sprite sprite)
			: this(sprite, new PointF(0, 0), new Angle(0), 0) { }

		// 表示状態
		public bool Visible
		{
			get { return sprite.Visible; }
			set { sprite.Visible = value; }
		}

		public int Pattern
		{
			get { return basePattern; }
			set { basePattern = value; }
		}

		// 拡大率
		public SizeF Scale
		{
			get { return new SizeF(sprite.magniX, sprite.magniY); }
			set { sprite.magniX = value.Width; sprite.magniY = value.Height; }
		}

		// 透過度
		public float Alpha { get { return sprite.Alpha; } }
		/// <summary>
		/// The sprite's alpha is always baseAlpha times this factor. For example, a base of 0.8 and
		/// a factor of 0.5 give 0.4.
		/// </summary>
		public float AlphaFactor
		{
			get { return alphaFactor; }
			set
			{
				alphaFactor = value;
				sprite.Alpha = baseAlpha * alphaFactor;
			}
		}
		float alphaFactor;

		// 角度
		public Angle Angle { get { return new Angle(sprite.Degree); } }
		public Angle ExtraAngleOffset { get; set; }

		// 位置
		public PointF Position { get { return new PointF(sprite.X, sprite.Y); } }

		// 位置補正
		public PointF ExtraPositionOffset { get; set; }

		// 自分の高さ～低い値の方が手前で、高い値は奥なのだ～
		public float Z { get { return sprite.Z; } }
		public float ExtraZOffset { get; set; }

		// 高度
		public float Altitude { get { return sprite.Altitude; } }
		public float AltitudeOffset { get; set; }

		// 色
		public Color BaseColor { get; set; }

		// 各フレームごとの処理
		public void Update(PointF basePoint, Angle baseAngle, float baseZ)
		{
			// The extra offset is added before rotation, so it turns with the parent.
			PointF p = new PointF(offset.X + ExtraPositionOffset.X, offset.Y + ExtraPositionOffset.Y);
			PointF rotated = Functions.Rotate(p, baseAngle);
			sprite.X = basePoint.X + rotated.X;
			sprite.Y = basePoint.Y + rotated.Y;
			sprite.Z = baseZ + offsetZ + ExtraZOffset;
			sprite.Degree = (baseAngle + angleOffset + ExtraAngleOffset).Value;

			// A hit shifts the pattern only if the previous frame was not also a hit. With a base
			// pattern of 0, a difference of 1 and a hit every frame, the pattern goes 1, 0, 1, 0.
			// Pattern set from outside takes effect on the next non-flash Update.
			if (hitThisFrame && !hitPrevFrame)
				sprite.pattern += hitPatternDifference;
			else
			{
				hitThisFrame = false;
				sprite.pattern = basePattern;
			}

			hitPrevFrame = hitThisFrame;
			hitThisFrame = false;
		}

		// 高度込みの影響を加味する場合の各フレームごとの処理
		public void Update(PointF basePoint, Angle baseAngle, float baseZ, float altitude)
		{
			// The altitude is set first because the colour correction below reads sprite.Altitude.
			sprite.Altitude = altitude + AltitudeOffset;

			// 地表に近づくほど暗くする
			sprite.Red = TextureColorCorrected(BaseColor.R, sprite.Altitude);
			sprite.Green = TextureColorCorrected(BaseColor.G, sprite.Altitude);
			sprite.Blue = TextureColorCorrected(BaseColor.B, sprite.Altitude);

			Update(basePoint, baseAngle, baseZ);
		}

		// 色
		float TextureColorCorrected(byte colorLevel, float altitude)
		{
			// 高度100以上は、最大を255に
			if (altitude < 100.0f)
				return (float)colorLevel / byte.MaxValue * (((altitude + 20.0f) / 120.0f) * 0.4f + 0.4f);
			// At altitude 100 or above the full level is returned. Below that the level is scaled
			// by ((altitude + 20) / 120) * 0.4 + 0.4, which gives about 0.47 at 0 and 0.8 just
			// under 100.
			return (float)colorLevel / byte.MaxValue;
		}

		/// <summary>
		/// このフレームに当たったよん状態にします。
		/// </summary>
		public void Hit()
		{
			hitThisFrame = true;
		}

		public void Destroy()
		{
			// The sprite is disposed, so this appearance must not be updated afterwards.
			sprite.Dispose();
		}
	}
}
