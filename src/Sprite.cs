/*
 * Keeps every on-screen quad in one static list, loads images into power-of-two OpenGL textures,
 * and draws the list each frame with optional drop shadows. Init must run first: it builds the
 * texture dictionaries, the sprite list, the white and black plain textures, the shadow overlay
 * sprite and the shared "common" atlas. load then turns named image files into textures and fills
 * the static SpritePattern fields with pixel rectangles, which SpritePattern converts to texture
 * coordinates. Each Sprite adds itself to the list when constructed. drawAllSprites sorts the list
 * by z, recomputes corner offsets from position, altitude, scale and angle, and emits one textured
 * quad per visible sprite, caching the last blend mode, colour and texture in static fields.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using SdlDotNet.Graphics;
using Tao.OpenGl;
using jp.takel.PseudoRandom;

namespace sample
{
	/// <summary>
	/// Each instance holds the state of one textured quad. Static members hold the shared texture
	/// registry, the render-state cache and the list that drawing walks. The default sort uses
	/// CompareTo, which orders by z.
	/// </summary>
	public class Sprite : IComparable<Sprite>
	{
		//================================================================================
		// public define
		//================================================================================
		public const float baseAlt = 100.0f;
		/// <summary>
		/// Sprites built without an altitude get 100, which equals baseAlt, so
		/// updateVerticesPosition draws them at their own x and y with no perspective scaling.
		/// </summary>
		public const float defaultAlt = 100.0f;
		/// <summary>
		/// Numerator of the altitude scale 200 / (300 - altitude): altitude 100 gives 1, 50 gives
		/// 0.8 and 200 gives 2. Altitude must stay below 300, or the divisor reaches zero or turns
		/// negative.
		/// </summary>
		private const float scaleFactor = 200.0f;
		/// <summary>
		/// Bound for Z in both directions, so z stays within [-200, 200]. drawAllSprites also uses
		/// -200 to decide where the shadow pass goes in Sprite shadow mode.
		/// </summary>
		private const float camToDefaultAlt = 200.0f;
		/// <summary>
		/// Opacity of the full-screen shadow overlay sprite, and the multiplier for each sprite's
		/// shadow alpha in ShadowMode.Sprite.
		/// </summary>
		protected const float shadowAlpha = 0.4f;
		protected const float shadowVpx = 510.0f;
		protected const float shadowVpy = -30.0f;
		/// <summary>
		/// Pixel shift of a shadow, +x and -y, at altitude 100. Other altitudes scale it linearly,
		/// so 50 gives 20.
		/// </summary>
		protected const float shadowDistance = 40.0f;
		/// <summary>
		/// Number of power-of-two sizes in textureSize, from 2^0 to 2^11, so no image side may
		/// exceed 2048 pixels.
		/// </summary>
		private const int ARRAYSIZE = 12;
		/// <summary>
		/// Count of done events made in Init. The vertex update callbacks split the list into
		/// exactly two halves to match.
		/// </summary>
		private const int NUM_THREAD = 2;

		/// <summary>
		/// Diffuse colour for the first pass of the reverse blend mode in draw.
		/// </summary>
		private static float[] colorWhite = new float[]{1f, 1f, 1f, 1f};
		/// <summary>
		/// Scratch colour shared by DrawLine, draw and drawShadow. Each call overwrites it, so it
		/// holds meaning only until the next such call.
		/// </summary>
		protected static float[] colorTemp = new float[4];
		/// <summary>
		/// 200/300, about 0.667: every shadow is drawn at two thirds of sprite size, scaled toward
		/// the point (240, 240), whatever the altitude.
		/// </summary>
		protected static float shadowScaleFactor = scaleFactor / 300.0f;
		
		//================================================================================
		// private define
		//================================================================================
		private float x;
		/// <summary>
		/// Together with x above, this is the sprite centre before altitude scaling. The X and Y
		/// setters truncate to whole numbers when the angle is a multiple of 90.
		/// </summary>
		private float y;
		/// <summary>
		/// Depth written into every vertex and the main sort key. The Z setter keeps it within
		/// ±200, but the protected constructor stores it unclamped.
		/// </summary>
		private float z;
		private float horiOffset;    // half of the width of the picture
		private float vertOffset;    // half of the height of the picture
		private float uvLeft;        // uv lower bound of the x coordinate
		private float uvRight;       // uv upper bound of the x coordinate
		private float uvTop;         // uv lower bound of the y coordinate
		private float uvBottom;      // uv upper bound of the y coordinate
		/// <summary>
		/// Quad centre after altitude scaling about (240, 240), recomputed by
		/// updateVerticesPosition on every drawAllSprites.
		/// </summary>
		private float renderX;
		private float renderY;
		private float ulOffX; // 左上の点のデフォルト位置から(renderX, renderY)までのxベクトル
		private float ulOffY; // 左上の点のデフォルト位置から(renderX, renderY)までのyベクトル
		private float urOffX; // The x vector from the default location of the upper right point to (renderX, renderY)
		private float urOffY; // The y vector from the default location of the upper right point to (renderX, renderY)
		/// <summary>
		/// Corner offsets for the shadow quad, filled by updateShadowVerticesPositions in the same
		/// way as the four fields above.
		/// </summary>
		private float sUlOffX; // 左上の点のデフォルト位置から(renderX, renderY)までのxベクトル
		private float sUlOffY; // 左上の点のデフォルト位置から(renderX, renderY)までのyベクトル
		private float sUrOffX; // The x vector from the default location of the upper right point to (renderX, renderY)
		private float sUrOffY; // The y vector from the default location of the upper right point to (renderX, renderY)
		/// <summary>
		/// Centre of the shadow quad: the position is scaled by shadowScaleFactor about (240, 240),
		/// then shifted by the altitude-dependent shadow distance.
		/// </summary>
		private float shadowRenderX;
		private float shadowRenderY;
		protected float[] color;		// diffuse color(red, green, blue, alpha)
        /// <summary>
        /// Rotation in degrees. The Degree setter wraps it into [0, 360], while the constructors
        /// store it as given.
        /// </summary>
        private float angle;
        /// <summary>
        /// Horizontal and vertical scale multipliers. A negative value mirrors the quad on that
        /// axis, as shadowObj does with my = -1.
        /// </summary>
        private float mx;
        private float my;
		/// <summary>
		/// Frame table this sprite draws from. The Pattern setter keeps texID and maxPat consistent
		/// with it.
		/// </summary>
		private SpritePattern spritePattern;
		protected int texID; // handle for the texture
		/// <summary>
		/// Current frame index into spritePattern, kept as value modulo maxPat by the pattern
		/// setter.
		/// </summary>
		private int pat;
		private int maxPat;
        private AlphaOptions alphaOption;
		/// <summary>
		/// When false, draw and drawShadow return without emitting anything. The sprite stays in
		/// the list and is still sorted.
		/// </summary>
		private bool visible;
        private bool hasShadow = true;
        /// <summary>
        /// Controls size and shadow offset only, not depth. At 100 the sprite draws unscaled,
        /// values between -20 and 0 fade it, and any negative value suppresses its shadow.
        /// </summary>
        private float altitude = defaultAlt;

		/// <summary>
		/// Texture registry keyed by name. texIdToTexture below indexes the same objects by GL
		/// texture ID, so SpritePattern can look up padded sizes. Both are filled in the Texture
		/// constructor and cleared together in deleteTexture.
		/// </summary>
		protected static Dictionary<string, Texture> texture_dict;
		protected static Dictionary<int, Texture> texIdToTexture;
		/// <summary>
		/// Every constructed sprite that has not been disposed, in draw order after drawAllSprites
		/// sorts it. Constructing a sprite before Init throws, because this list is still null.
		/// </summary>
		protected static List<Sprite> spritesList;
		/// <summary>
		/// Powers of two from 1 to 2048, searched by Texture to round image sides up.
		/// </summary>
		private static int[] textureSize;
		/// <summary>
		/// Index in spritesList just before each sort. It is the tie-breaker that keeps sprites
		/// with equal keys in their previous order, since List.Sort is unstable.
		/// </summary>
		protected int SortID;

		/// <summary>
		/// Full-screen black quad at z -190 with alpha 0.4, shown only in OffScreenRendering shadow
		/// mode.
		/// </summary>
		private static Sprite shadowObj;
		//================================================================================
		// sprite patterns
		//================================================================================
		public static SpritePattern Bomb;
		public static SpritePattern Smoke;
		public static SpritePattern InvSmoke;
		public static SpritePattern FireEffect;
		public static SpritePattern HitEffect;
		public static SpritePattern LaserEffect;
		public static SpritePattern LaserHit;
		public static SpritePattern EnemyBullet1;
		public static SpritePattern EnemyBullet2;
		public static SpritePattern Splinter1;
		public static SpritePattern Splinter2;
		public static SpritePattern GraySplinter1;
		public static SpritePattern LightningBall;
		public static SpritePattern ChargeEffect;
		public static SpritePattern SuperCannonBullet;
		public static SpritePattern BossEExhaust;
		public static SpritePattern MyShip;
		public static SpritePattern MyBullet;
		public static SpritePattern MyLaser;
		public static SpritePattern PowerUpItem;
		public static SpritePattern BombItem;
		public static SpritePattern BombPanel;
		public static SpritePattern ItemCarrier;
		public static SpritePattern Medal;
		public static SpritePattern Zako1;
		public static SpritePattern Zako2;
		public static SpritePattern Zako3;
		public static SpritePattern Zako4;
		public static SpritePattern Zako5;
		public static SpritePattern MidEnemy1;
		public static SpritePattern MidEnemy2;
		public static SpritePattern MidEnemy3;
		public static SpritePattern MidEnemy4;
		public static SpritePattern MidEnemy5;
		public static SpritePattern MidEnemy5Cover;
		public static SpritePattern MidEnemy6;
		public static SpritePattern MidEnemy7;
		public static SpritePattern MidEnemy8;
		public static SpritePattern MidEnemy9;
		public static SpritePattern MidEnemy10;
		public static SpritePattern MidEnemy11;
		public static SpritePattern MidEnemy12;
		public static SpritePattern MidEnemy13;
		public static SpritePattern CarrierCraft1;
		public static SpritePattern Mine;
		public static SpritePattern Turrets;
		public static SpritePattern Boss1Body;
		public static SpritePattern Boss1Parts;
		public static SpritePattern Boss2Body;
		public static SpritePattern Boss2Arm;
		public static SpritePattern Boss2Turret;
		public static SpritePattern Boss3A;
		public static SpritePattern Boss3B;
		public static SpritePattern Boss4;
		public static SpritePattern Boss5;
		public static SpritePattern SuperCannon;
		public static SpritePattern BossE;
		public static SpritePattern Cloud;
		public static SpritePattern Title;
		public static SpritePattern Charset;
		public static SpritePattern Font01Gray;
		public static SpritePattern Font01Red;
		public static SpritePattern PowerGauge;
		public static SpritePattern WhitePlain;
		public static SpritePattern BlackPlain;
		//================================================================================
		// graphic path
		//================================================================================
		private static string fullpath;
		private static string graphicPath = "graphic";
		private static string playerPath = Path.Combine(graphicPath, "player");
		private static string enemyPath = Path.Combine(graphicPath, "enemy");
		private static string systemPath = Path.Combine(graphicPath, "system");
		private static string itemPath = Path.Combine(graphicPath, "item");
		private static string effectPath = Path.Combine(graphicPath, "effect");
		private static string backgroundPath = Path.Combine(graphicPath, "background");
		//================================================================================
		// default texture
		//================================================================================
		protected const string plain = "plain";
		/// <summary>
		/// Names of the textures Init creates. deleteTexture never removes plain.
		/// </summary>
		protected const string shadow = "shadow";

		/// <summary>
		/// Thread-pool callbacks for the vertex updates. Each expects an object[] of {bool
		/// firstHalf, ManualResetEvent}.
		/// </summary>
		private static System.Threading.WaitCallback updateVertexWork;
		private static System.Threading.WaitCallback updateShadowVertexWork;
		/// <summary>
		/// One event per half, set by the callbacks when their half of spritesList is finished. A
		/// ManualResetEvent stays signalled once set until Reset is called.
		/// </summary>
		private static System.Threading.ManualResetEvent[] doneEvents;

		public float X{
			get{
				return x;
			}
			// Truncates toward zero when the angle is a multiple of 90, so axis-aligned quads sit
			// on whole units: 12.7 becomes 12 and -3.5 becomes -3. The check reads the current
			// Degree, so set the angle first.
			set{
				x = (this.Degree % 90.0f == 0.0f) ? (int)value : value;
			}
		}
		public float Y{
			get{
				return y;
			}
			set{
				y = (this.Degree % 90.0f == 0.0f) ? (int)value : value;
			}
		}
		public float Z{
			get{
				return z;
			}
			// Clamps to [-200, 200]: 250 becomes 200 and -500 becomes -200.
			set{
				z = (value < -camToDefaultAlt) ? -camToDefaultAlt : ((value > camToDefaultAlt) ? camToDefaultAlt : value);
			}
		}
		public float Alpha{
			get{
				return color[3];
			}
			// Clamps to [0, 1]. color must already exist, and both constructors allocate it before
			// setting Alpha.
			set{
				color[3] = value < 0.0f ? 0.0f : value > 1.0f ? 1.0f : value;
			}
		}
		public float Degree{
			get{
				return angle;
			}
			// Wraps into [0, 360]: 450 becomes 90, -90 becomes 270 and 360 becomes 0. Zero and
			// -360 become 360, because the non-positive branch always adds 360; cos and sin treat
			// 360 the same as 0.
			set{
				angle = value > 0.0f ? value % 360.0f : (value % 360.0f) + 360.0f;
			}
		}
		public float magniX{
			get{
				return mx;
			}
			set{
				mx = value;
			}
		}
		public float magniY{
			get{
				return my;
			}
			set{
				my = value;
			}
		}
		public int pattern{
			get{
				return pat;
			}
			set{
				System.Drawing.RectangleF uvData;
				// Wraps the index by the frame count, so value 5 with 4 frames gives frame 1. The
				// index must be non-negative, since C# % keeps the sign of the left operand.
				pat = value % maxPat;
				// The half-sizes and UVs are cached here, and assigning Pattern refreshes them
				// through this setter.
				horiOffset = spritePattern.GetPatternSize(pat).Width / 2.0f;
				vertOffset = spritePattern.GetPatternSize(pat).Height / 2.0f;
				// UVs are fractions of the padded texture. Left and Top give the frame's corner,
				// and Right and Bottom add the frame span. uvTop is the smaller v, which is the
				// frame's upper image row.
				uvData = spritePattern.GetUvData(pat);
				uvLeft = uvData.Left;
				uvRight = uvData.Right;
				uvTop = uvData.Top;
				uvBottom = uvData.Bottom;
			}
		}
        public AlphaOptions AlphaOption {
            get{ return this.alphaOption; }
            set{ this.alphaOption = value; }
        }
		public bool Visible {
			get{ return visible; }
			set{ visible = value; }
		}
		
		public bool HasShadow {
			get{ return this.hasShadow; }
			set{ this.hasShadow = value; }
		}
		public float Altitude {
			get { return altitude; }
			set { this.altitude = value; }
		}
		public static int SpritesCount {
			get { return spritesList.Count; }
		}
		public SpritePattern Pattern {
			get { return spritePattern; }
			
			set {
				spritePattern = value;
				// The texture ID, the frame count, the sizes and the UVs are refreshed here.
				texID = spritePattern.TextureID;
				maxPat = spritePattern.NumPattern;
				// Re-applies the current index, so it wraps into the new frame count and refreshes
				// size and UV. For example, frame 6 on a 4-frame pattern becomes 2.
				this.pattern = pat;
			}
		}
		public float Red {
			get { return color[0]; }
			set { color[0] = value < 0.0f ? 0.0f : value > 1.0f ? 1.0f : value; }
		}
		public float Green {
			get { return color[1]; }
			set { color[1] = value < 0.0f ? 0.0f : value > 1.0f ? 1.0f : value; }
		}
		public float Blue {
			get { return color[2]; }
			set { color[2] = value < 0.0f ? 0.0f : value > 1.0f ? 1.0f : value; }
		}
		/// <summary>
		/// Order matters here. spritePattern and maxPat must be set before the pattern setter,
		/// which reads both, and color must exist before the Alpha setter. Z goes through its
		/// clamp, but x, y and angle are stored raw, so no truncation or angle wrapping happens
		/// here. The new sprite joins spritesList and is drawn from the next drawAllSprites until
		/// Dispose.
		/// </summary>
		public Sprite(float x, float y, float z, SpritePattern spritePat, int pat, float angle, float alpha, AlphaOptions alphaOption, float mx, float my, float altitude, bool hasShadow) {
            texID = spritePat.TextureID;
			spritePattern = spritePat;
			this.x = x;
			this.y = y;
			this.Z = z;
			ulOffX = ulOffY = urOffX = urOffY = 0;
			sUlOffX = sUlOffY = sUrOffX = sUrOffY = 0;
			color = new float[4]{1.0f, 1.0f, 1.0f, 1.0f};
			maxPat = spritePat.NumPattern;
			this.pattern = pat;
			this.angle = angle;
			this.Alpha = alpha;
            this.AlphaOption = alphaOption;
			this.magniX = mx;
			this.magniY = my;
			this.altitude = altitude;
        	this.hasShadow = hasShadow;
			visible = true;
			
			Sprite.spritesList.Add(this);
		}
        /// <summary>
        /// Convenience overloads. They all chain to the full constructor with altitude 100 and,
        /// unless given, shadow on, angle 0, alpha 1, normal blending and unit scale.
        /// </summary>
        public Sprite(float x, float y, float z, SpritePattern spritePat, int pat, float angle, float alpha, AlphaOptions alphaOption, float mx, float my, bool hasShadow)
            : this(x, y, z, spritePat, pat, angle, alpha, alphaOption, mx, my, Sprite.defaultAlt, hasShadow) {}
        public Sprite(float x, float y, float z, SpritePattern spritePat, int pat, float angle, float alpha, AlphaOptions alphaOption, float mx, float my)
			: this(x, y, z, spritePat, pat, angle, alpha, alphaOption, mx, my, Sprite.defaultAlt, true) {}
        public Sprite(float x, float y, float z, SpritePattern spritePat, int pat, bool hasShadow)
			: this(x, y, z, spritePat, pat, 0.0f, 1.0f, AlphaOptions.normal, 1.0f, 1.0f, Sprite.defaultAlt, hasShadow) {}
        public Sprite(float x, float y, float z, SpritePattern spritePat, int pat)
			: this(x, y, z, spritePat, pat, 0.0f, 1.0f, AlphaOptions.normal, 1.0f, 1.0f) {}
        public Sprite(float x, float y, float z, SpritePattern spritePat, int pat, float angle, float alpha, AlphaOptions alphaOption)
			: this(x, y, z, spritePat, pat, angle, alpha, alphaOption, 1.0f, 1.0f) {}
        public Sprite(float x, float y, float z, SpritePattern spritePat, int pat, float angle)
			: this(x, y, z, spritePat, pat, angle, 1.0f, AlphaOptions.normal, 1.0f, 1.0f) {}
        public Sprite(float x, float y, float z, SpritePattern spritePat)
			: this(x, y, z, spritePat, 0) {}

		// コンストラクタ（仮想テクスチャ座標版）
		protected Sprite(float z, float alpha, AlphaOptions alphaOption, float altitude, bool hasShadow) {
			// Leaves spritePattern, texID, frame data, position and angle at their defaults for
			// the subclass to supply before drawing. z is stored without the Z clamp, and the
			// sprite is listed immediately.
			this.z = z;
			mx = 1.0f;
			my = 1.0f;
			color = new float[4]{1.0f, 1.0f, 1.0f, 1.0f};
			this.altitude = altitude;
       		this.hasShadow = hasShadow;

            this.Alpha = alpha;
            this.AlphaOption = alphaOption;

			visible = true;
			Sprite.spritesList.Add(this);
		}
		
		/// <summary>
		/// Computes the upper-left and upper-right corner offsets from the centre, and the render
		/// centre. The upper-left offset starts as (-halfWidth*mx, halfHeight*my). Away from
		/// baseAlt, both the offsets and the centre are scaled by 200/(300 - altitude) about (240,
		/// 240). Example: altitude 50, x 340, a 64-wide frame and mx 1 give factor 0.8, renderX 320
		/// and ulOffX -25.6. The upper-right offset mirrors only x, so the two offsets and their
		/// negations give all four corners for PutVertices.
		/// </summary>
		protected void updateVerticesPosition() {
			ulOffX = -this.horiOffset * this.magniX;
			ulOffY = this.vertOffset * this.magniY;
			float factor;
			if (altitude == Sprite.baseAlt) {
				renderX = this.x;
				renderY = this.y;
			} else {
				factor = scaleFactor / (300.0f - altitude);
				ulOffX *= factor;
				ulOffY *= factor;
				renderX = 240.0f + (this.x - 240.0f)*factor;
				renderY = 240.0f + (this.y - 240.0f)*factor;
			}
			// Taken before rotation, so upper-right is the x-mirror of the unrotated upper-left.
			urOffX = -ulOffX;
			urOffY = ulOffY;

			
        	float memory;
        	// Rotates both offsets counter-clockwise (in y-up terms) by angle degrees with the
        	// standard 2D matrix. memory keeps the old x because the new y needs it. At 90
        	// degrees, (-32, 32) becomes (-32, -32).
        	float cos = (float)Math.Cos(this.angle * Math.PI / 180.0);
        	float sin = (float)Math.Sin(this.angle * Math.PI / 180.0);
        	memory = this.ulOffX;
        	this.ulOffX = this.ulOffX * cos - this.ulOffY * sin;
        	this.ulOffY = memory * sin + this.ulOffY * cos;
        	memory = this.urOffX;
        	this.urOffX = this.urOffX * cos - this.urOffY * sin;
        	this.urOffY = memory * sin + this.urOffY * cos;
		}

		/// <summary>
		/// Builds the corners the same way as updateVerticesPosition, but always scales by
		/// shadowScaleFactor instead of the altitude factor. The centre is scaled about (240, 240),
		/// then pushed +x and -y by shadowDistance times altitude/100; both branches agree at
		/// altitude 100. Example: x 340 at altitude 50 gives 240 + 66.7 + 20 = 326.7.
		/// </summary>
		protected void updateShadowVerticesPositions() {
			sUlOffX = -this.horiOffset * this.magniX * shadowScaleFactor;
			sUlOffY = this.vertOffset * this.magniY * shadowScaleFactor;
			if (altitude == Sprite.baseAlt) {
				shadowRenderX = 240.0f + (this.x - 240.0f)*shadowScaleFactor + shadowDistance;
				shadowRenderY = 240.0f + (this.y - 240.0f)*shadowScaleFactor - shadowDistance;
			} else {
				shadowRenderX = 240.0f + (this.x - 240.0f)*shadowScaleFactor + altitude / 100.0f*shadowDistance;
				shadowRenderY = 240.0f + (this.y - 240.0f)*shadowScaleFactor - altitude / 100.0f*shadowDistance;
			}
			sUrOffX = -sUlOffX;
			sUrOffY = sUlOffY;

			
        	// Same rotation as the main quad, so the shadow turns with the sprite.
        	float memory;
        	float cos = (float)Math.Cos(this.angle * Math.PI / 180.0);
        	float sin = (float)Math.Sin(this.angle * Math.PI / 180.0);
        	memory = this.sUlOffX;
        	this.sUlOffX = this.sUlOffX * cos - this.sUlOffY * sin;
        	this.sUlOffY = memory * sin + this.sUlOffY * cos;
        	memory = this.sUrOffX;
        	this.sUrOffX = this.sUrOffX * cos - this.sUrOffY * sin;
        	this.sUrOffY = memory * sin + this.sUrOffY * cos;
		}

		/// <summary>
		/// Thread-pool entry that updates one half of spritesList, split at Count / 2. With 5
		/// sprites, the first half covers indices 0 to 1 and the second covers 2 to 4, so the two
		/// calls together touch every sprite once. The list must not change size while either half
		/// runs, since each reads Count on its own. The event in slot 1 is set when the half is
		/// done.
		/// </summary>
		protected static void UpdateListVertices(object paramArray) {
			bool firstHalf = (bool)((object[])paramArray)[0];
			int oStart, oEnd;
			if (firstHalf) {
				oStart = 0;
				oEnd = spritesList.Count / 2;
			} else {
				oStart = spritesList.Count / 2;
				oEnd = spritesList.Count;
			}
			for (int i = oStart; i < oEnd; i++){
				spritesList[i].updateVerticesPosition();
			}
			((System.Threading.ManualResetEvent)((object[])paramArray)[1]).Set();
		}
		
		/// <summary>
		/// Shadow counterpart of UpdateListVertices, with the same split and the same {bool,
		/// ManualResetEvent} argument.
		/// </summary>
		protected static void UpdateListShadowVertices(object paramArray) {
			bool firstHalf = (bool)((object[])paramArray)[0];
			int oStart, oEnd;
			if (firstHalf) {
				oStart = 0;
				oEnd = spritesList.Count / 2;
			} else {
				oStart = spritesList.Count / 2;
				oEnd = spritesList.Count;
			}
			for (int i = oStart; i < oEnd; i++){
				spritesList[i].updateShadowVerticesPositions();
			}
			((System.Threading.ManualResetEvent)((object[])paramArray)[1]).Set();
		}
		
		/// <summary>
		/// Must run once, with a GL context current, before any sprite or texture is created. The
		/// texture steps below call GL, and the sprite constructors need spritesList. Relative
		/// folders are anchored to the executable's directory, so loading does not depend on the
		/// working directory.
		/// </summary>
		public static void Init() {
			Sprite.fullpath = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
			Sprite.playerPath = Path.Combine(Sprite.fullpath, Sprite.playerPath);
			Sprite.enemyPath = Path.Combine(Sprite.fullpath, Sprite.enemyPath);
			Sprite.effectPath = Path.Combine(Sprite.fullpath, Sprite.effectPath);
			Sprite.itemPath = Path.Combine(Sprite.fullpath, Sprite.itemPath);
			Sprite.backgroundPath = Path.Combine(Sprite.fullpath, Sprite.backgroundPath);
			// systemPath gets a trailing separator here. The following Path.Combine returns it
			// unchanged, because a rooted second argument takes precedence.
			Sprite.systemPath = Sprite.fullpath + Path.DirectorySeparatorChar
				+ Sprite.systemPath + Path.DirectorySeparatorChar;
			Sprite.systemPath = Path.Combine(Sprite.fullpath, Sprite.systemPath);

		    // textureSize[i] = 2^i, giving 1, 2, 4 up to 2048.
		    textureSize = new int[ARRAYSIZE];
		    for (int i = 0; i < ARRAYSIZE; i++) {
		    	textureSize[i] = (int)Math.Pow(2, i);
		    }

            Sprite.texture_dict = new Dictionary<string, Sprite.Texture>();
            Sprite.texIdToTexture = new Dictionary<int, Sprite.Texture>();
			spritesList = new List<Sprite>();
			// Orders sprites by texture ID, then SortID.
			textureComparer = new TexIdComparer();
			Texture plainTex;
			//================================================================================
			// create default texture
			//================================================================================
			Sprite.createTexture(1, 1, Sprite.plain, 1);
			
			// createTexture registered the texture under its name, so this lookup finds it. The
			// 1x1 surface is filled white and re-uploaded, so WhitePlain samples white and the
			// diffuse colour alone sets the pixel colour.
			plainTex = Sprite.texture_dict[Sprite.plain];
			Sprite.WhitePlain = new SpritePattern(plainTex.textureID, new Rectangle[]{new Rectangle(0, 0, 1, 1)});
			plainTex.SrcSurface.Fill(Color.White);
			plainTex.updateTexture();

			// 512x512 black texture. BlackPlain uses only its top-left 480x480, which
			// SpritePattern maps to UVs from 0 to 0.9375.
			Sprite.createTexture(512, 512, Sprite.shadow, 1);
			
			Texture shadowTex = Sprite.texture_dict[Sprite.shadow];
			Sprite.BlackPlain = new SpritePattern(shadowTex.textureID, new Rectangle[]{new Rectangle(0, 0, 480, 480)});
			shadowTex.SrcSurface.Fill(Color.Black);
			shadowTex.updateTexture();
			
			sample.backTexture = shadowTex.textureID;
			// shadowObj is centred at (240, 240) at z -190, with alpha shadowAlpha, my = -1 to
			// mirror it vertically, and no shadow of its own. Like every sprite, it enters
			// spritesList here.
			shadowObj = new Sprite(240f, 240f, -190.0f, Sprite.BlackPlain, 0, 0.0f, Sprite.shadowAlpha, AlphaOptions.normal, 1.0f, -1.0f, Sprite.defaultAlt, false);
			
            // The common atlas is loaded here at start-up. Every other texture waits for its own
            // load call.
            Sprite.load("common");
			
			// Events start unsignalled, and the vertex callbacks set them.
			doneEvents = new System.Threading.ManualResetEvent[NUM_THREAD];
			for (int i = 0; i < NUM_THREAD; i++) {
				doneEvents[i] = new System.Threading.ManualResetEvent(false);
			}
			updateVertexWork = new System.Threading.WaitCallback(Sprite.UpdateListVertices);
			updateShadowVertexWork = new System.Threading.WaitCallback(Sprite.UpdateListShadowVertices);
		}
		
		// create 2d texture from the image file
		// if the texture is loaded before, it returns immediately
		public static void createTexture(string filename, string texturename, int num_pattern) {
			// Tries filename with the extensions .resource, .png and .PNG in that order, and
			// builds a Texture under texturename, which the Texture constructor registers. A name
			// that is already present returns at once even if filename differs, so a name keeps
			// its first image.
			Surface image = null;
		    if(isLoaded(texturename)) {
		    	return;
		    }
			// The .resource form is a 7-byte marker followed by image bytes XORed with a Mersenne
			// Twister stream from a fixed seed. XORing with the same stream restores them, and the
			// result is passed to the Surface constructor as image data. A mismatched marker
			// throws.
			if (File.Exists(filename + ".resource")) {
                byte[] buffer = null;
                using (FileStream fs = File.OpenRead(filename+ ".resource"))
                {
                    byte[] header = new byte[7];
                    fs.Read(header, 0, header.Length);
                    for (int i = 0; i < header.Length; i++)
                    {
                        if (header[i] != (byte)"FEGSRES"[i]) throw new Exception("image loading error : file " + filename + ".resource is broken");
                    }
                    // Everything after the 7-byte marker.
                    buffer = new byte[fs.Length - 7];
                    fs.Read(buffer, 0, buffer.Length);
                }
                MersenneTwister twister = new MersenneTwister(19880227u);
                // Each byte is XORed with one draw in [0, 256), in file order. A fresh generator
                // is made for every file, so each stream starts from the seed.
                for (int i = 0; i < buffer.Length; i++) buffer[i] = (byte)(buffer[i] ^ twister.NextUInt(256));
                image = new SdlDotNet.Graphics.Surface(buffer);
			} else if (File.Exists(filename + ".png")) {
				image = new Surface(filename + ".png");
			} else if (File.Exists(filename + ".PNG")) {
				image = new Surface(filename + ".PNG");
		    } else if (!isLoaded(texturename)) {
		    	throw new System.Exception("image loading error : " + filename + " not found");
		    }
			// The Texture constructor closes image, registers the result, and throws if the name
			// is already taken.
			new Texture(image, texturename, num_pattern);
		}
		
		/// <summary>
		/// Checks by texture name only, not by file.
		/// </summary>
		public static bool isLoaded(string textureName) {
			return Sprite.texture_dict.ContainsKey(textureName);
		}
		
		/// <summary>
		/// Returns a copy of the key set, so callers can delete textures while looping over it.
		/// </summary>
		public static string[] GetLoadedTextureNames() {
			string[] tex_names = new string[texture_dict.Keys.Count];
			texture_dict.Keys.CopyTo(tex_names, 0);
			return tex_names;
		}

		/// <summary>
		/// Loads a texture by logical name and builds its SpritePattern from pixel rectangles in
		/// the image's top-left-origin coordinates; rectangle order sets the frame numbers. For a
		/// name that is already loaded, the file is skipped but the pattern object is rebuilt.
		/// Unknown names do nothing. The num_pattern passed to createTexture only sizes the
		/// texture's display-list block, and is independent of the rectangle count.
		/// </summary>
		public static void load(string textureName) {
			List<Rectangle> RecList = new List<Rectangle>();
			int px, py;
			switch(textureName) {
				case "common" :
					px = 0;
					py = 0;
				    // All patterns in this case share the single common atlas texture.
				    Sprite.createTexture(Path.Combine(Sprite.systemPath, "common"), "common", 1);
				    
				    // Bomb is a 4x4 grid of 64 px cells starting at (256, 256), in row-major
				    // order, so frame 5 is row 1, column 1 at (320, 320).
				    px = 0x000100;
				    py = 0x000100;
				    RecList = new List<Rectangle>();
				    for (int i = 0; i < 4; i++) {
				        for(int j = 0; j < 4; j++) {
				        	RecList.Add(new Rectangle(px + j*64, py + i*64, 64, 64));
				        }
				    }
				    
				    Sprite.Bomb = new SpritePattern(Sprite.texture_dict[textureName].textureID, RecList.ToArray());
				    
				    // InvSmoke is a 4x4 grid of 128 px cells starting at x 512, each trimmed 2 px
				    // per side to 124x124, so frame 0 spans (514, 2) to (638, 126).
				    px = 0x000200;
				    py = 0x000000;
                    RecList = new List<Rectangle>();
                    for (int i = 0; i < 4; i++) {
                        for(int j = 0; j < 4; j++) {
                            RecList.Add(new Rectangle(px + j * 128 + 2, py + i * 128 + 2, 124, 124));
                        }
                    }

                    Sprite.InvSmoke = new SpritePattern(Sprite.texture_dict[textureName].textureID, RecList.ToArray());

				    // Smoke uses the same trimmed grid directly below, starting at y 512.
				    px = 0x000200;
				    py = 0x000200;
				    RecList = new List<Rectangle>();
				    for (int i = 0; i < 4; i++) {
				        for(int j = 0; j < 4; j++) {
				            RecList.Add(new Rectangle(px + j*128 + 2, py + i*128 + 2, 124, 124));
				        }
				    }
				    
				    Sprite.Smoke = new SpritePattern(Sprite.texture_dict[textureName].textureID, RecList.ToArray());
				    
				    // A single 22x25 frame at (192, 608).
				    px = 0x0C0;
				    py = 0x260;
				    RecList = new List<Rectangle>();
				    RecList.Add(new Rectangle(px, py, 22, 25));
				    
				    Sprite.FireEffect = new SpritePattern(Sprite.texture_dict[textureName].textureID, RecList.ToArray());
				    
				    // Six 20x48 frames in one row, starting at (128, 640).
				    px = 0x080;
				    py = 0x280;
				    RecList = new List<Rectangle>();
				    for (int i = 0; i < 6; i++) {
				        RecList.Add(new Rectangle(px + (i*20), py, 20, 48));
				    }
				    
				    Sprite.HitEffect = new SpritePattern(Sprite.texture_dict[textureName].textureID, RecList.ToArray());
				    
				    // Fourteen 32 px frames, four per row from y 512. Frame 13 is row 3, column 1
				    // at (32, 608).
				    px = 0x000000;
				    py = 0x200;
				    RecList = new List<Rectangle>();
				    for (int i = 0; i < 14; i++) {
				        RecList.Add(new Rectangle(px + (i%4)*32, py + (i/4)*32, 32, 32));
				    }
				    
				    Sprite.LaserEffect = new SpritePattern(Sprite.texture_dict[textureName].textureID, RecList.ToArray());
				    
				    // Column-major: i / 4 picks the 48 px column and i % 4 the 32 px row, so frame
				    // 5 sits at (48, 672).
				    px = 0x000000;
				    py = 0x280;
				    RecList = new List<Rectangle>();
				    for (int i = 0; i < 7; i++) {
				        RecList.Add(new Rectangle(px + (i/4)*48, py + (i%4)*32, 48, 32));
				    }
				    
				    Sprite.LaserHit = new SpritePattern(Sprite.texture_dict[textureName].textureID, RecList.ToArray());
				    
				    // Four 30x16 frames stacked vertically at x 192.
				    px = 0x0C0;
				    py = 0x200;
				    RecList = new List<Rectangle>();
				    for (int i = 0; i < 4; i++) {
				        RecList.Add(new Rectangle(px, py + i*16, 30, 16));
				    }
				    
				    Sprite.EnemyBullet1 = new SpritePattern(Sprite.texture_dict[textureName].textureID, RecList.ToArray());
				    
				    px = 0x080;
				    py = 0x200;
				    RecList = new List<Rectangle>();
				    for (int i = 0; i < 4; i++) {
				        RecList.Add(new Rectangle(px, py + i*32, 64, 32));
				    }
				    
				    Sprite.EnemyBullet2 = new SpritePattern(Sprite.texture_dict[textureName].textureID, RecList.ToArray());
				    
				    // 2*8*4 = 64 frames, eight 32 px cells per row, filling 256x256 from the
				    // origin.
				    px = 0x000000;
				    py = 0x000000;
				    RecList = new List<Rectangle>();
				    for (int i = 0; i < 2 * 8 * 4; i++) {
				        RecList.Add(new Rectangle(px + (i%8)*32, py + (i/8)*32, 32, 32));
				    }
				    
				    Sprite.Splinter1 = new SpritePattern(Sprite.texture_dict[textureName].textureID, RecList.ToArray());
				    
				    // The same 64-frame layout, starting at y 256.
				    px = 0x000000;
				    py = 0x100;
				    RecList = new List<Rectangle>();
				    for (int i = 0; i < 2 * 8 * 4; i++) {
				        RecList.Add(new Rectangle(px + (i%8)*32, py + (i/8)*32, 32, 32));
				    }
				    
				    Sprite.Splinter2 = new SpritePattern(Sprite.texture_dict[textureName].textureID, RecList.ToArray());
				    
				    // Thirty-two frames, eight per row in four rows, starting at x 256.
				    px = 0x100;
				    py = 0x000;
				    RecList = new List<Rectangle>();
				    for (int i = 0; i < 1 * 8 * 4; i++) {
				        RecList.Add(new Rectangle(px + (i%8)*32, py + (i/8)*32, 32, 32));
				    }
				    
				    Sprite.GraySplinter1 = new SpritePattern(Sprite.texture_dict[textureName].textureID, RecList.ToArray());
                    
                    // Two 64x16 frames, one above the other.
                    px = 0x0C0;
                    py = 0x240;
                    RecList = new List<Rectangle>();
                    RecList.Add(new Rectangle(px, py, 64, 16));
                    RecList.Add(new Rectangle(px, py + 16, 64, 16));
				    
				    Sprite.MyBullet = new SpritePattern(Sprite.texture_dict[textureName].textureID, RecList.ToArray());
                    
                    // The outer loop is the row and the inner loop the column, so frame 6 is row
                    // 1, column 2 at (156, 710).
                    px = 0x080;
                    py = 0x2C0;
				    RecList = new List<Rectangle>();
				    for(int j = 0; j < 4; j++) {
				        for (int i = 0; i < 4; i++) {
				            RecList.Add(new Rectangle(px + i*14, py + j*6, 14, 6));
				        }
				    }
				    
				    Sprite.MyLaser = new SpritePattern(Sprite.texture_dict[textureName].textureID, RecList.ToArray());
				    
				    // Sixteen 32 px frames, four per row, starting at y 768.
				    px = 0x000000;
				    py = 0x300;
				    RecList = new List<Rectangle>();
				    for (int i = 0; i < 4*4; i++) {
				        RecList.Add(new Rectangle(px + (i%4)*32, py + (i/4)*32, 32, 32));
				    }
				    
				    Sprite.PowerUpItem = new SpritePattern(Sprite.texture_dict[textureName].textureID, RecList.ToArray());
				    
				    // Eight frames in two rows of four 32 px cells, starting at (256, 704).
				    px = 0x100;
				    py = 0x2C0;
				    RecList = new List<Rectangle>();
				    for (int i = 0; i < 4*2; i++) {
				        RecList.Add(new Rectangle(px + (i%4)*32, py + (i/4)*32, 32, 32));
				    }
				    
				    Sprite.BombItem = new SpritePattern(Sprite.texture_dict[textureName].textureID, RecList.ToArray());
				    
				    px = 0x080;
				    py = 0x2E0;
				    RecList = new List<Rectangle>();
				    RecList.Add(new Rectangle(px, py, 32, 32));
                    
				    Sprite.BombPanel = new SpritePattern(Sprite.texture_dict[textureName].textureID, RecList.ToArray());

                    // Two 128 px frames side by side, starting at (256, 128).
                    px = 0x100;
                    py = 0x080;
                    RecList = new List<Rectangle>();
                    RecList.Add(new Rectangle(px, py, 128, 128));
                    RecList.Add(new Rectangle(px + 128, py, 128, 128));

                    Sprite.ItemCarrier = new SpritePattern(Sprite.texture_dict[textureName].textureID, RecList.ToArray());
                    
				    // Irregular layout, 11 frames in all. Frames 0 to 3 are 32x18 across the row
				    // at y 896, frame 4 is 24x20, frames 5 and 6 are 48x20, and frames 7 to 10 are
				    // single larger cells.
				    px = 0x000000;
				    py = 896;
				    RecList = new List<Rectangle>();
				    for (int i = 0; i < 4; i++) {
				        RecList.Add(new Rectangle(px + i*32, py, 32, 18));
				    }
				    RecList.Add(new Rectangle(px + 4, py + 18, 24, 20));
				    for (int i = 0; i < 2; i++) {
				        RecList.Add(new Rectangle(px + i*48 + 32, py + 18, 48, 20));
				    }
				    RecList.Add(new Rectangle(px + 0, py + 40, 48, 20));
				    RecList.Add(new Rectangle(px + 64, py + 39, 64, 34));
				    RecList.Add(new Rectangle(px + 0, py + 64, 64, 48));
				    RecList.Add(new Rectangle(px + 69, py + 73, 54, 54));
				    Sprite.Medal = new SpritePattern(Sprite.texture_dict[textureName].textureID, RecList.ToArray());
				    
				    // Six rows of sixteen 10x22 cells give frames 0 to 95 in row-major order, so a
				    // glyph's frame is row*16 + column. Frame 96 is a separate 10x20 cell.
				    px = 0x080;
				    py = 0x300;
				    RecList = new List<Rectangle>();
				    for (int i = 0; i < 6; i++) {
				    	for (int j = 0; j < 16; j++) {
				    		RecList.Add(new Rectangle(px + j*10, py + i*22, 10, 22));
				    	}
				    }
				    RecList.Add(new Rectangle(px + 139, py + 5, 10, 20));
				    Sprite.Font01Gray = new SpritePattern(Sprite.texture_dict[textureName].textureID, RecList.ToArray());
				    
				    // The same 97-frame layout as Font01Gray, shifted to x 328.
				    px = 0x148;
				    py = 0x300;
				    RecList = new List<Rectangle>();
				    for (int i = 0; i < 6; i++) {
				    	for (int j = 0; j < 16; j++) {
				    		RecList.Add(new Rectangle(px + j*10, py + i*22, 10, 22));
				    	}
				    }
				    RecList.Add(new Rectangle(px + 139, py + 5, 10, 20));
				    Sprite.Font01Red = new SpritePattern(Sprite.texture_dict[textureName].textureID, RecList.ToArray());
				    
				    // Frame 0 is a 150x24 bar. Frames 1 to 16 are two rows of eight 24x20 cells
				    // stepped 23 px apart, so neighbouring cells share one pixel column.
				    px = 0x100;
				    py = 0x280;
				    RecList = new List<Rectangle>();
				    RecList.Add(new Rectangle(px, py, 150, 24));
				    for (int i = 0; i < 2; i++) {
				    	for (int j = 0; j < 8; j++) {
    					    RecList.Add(new Rectangle(px + j*23, py + 24 + 19*i, 24, 20));
				    	}
				    }
				    
				    Sprite.PowerGauge = new SpritePattern(Sprite.texture_dict[textureName].textureID, RecList.ToArray());
					break;
				// Loads the texture only; this case builds no SpritePattern.
				case "lightningBranch" :
				    Sprite.createTexture(Path.Combine(Sprite.effectPath, "lightningBranch1"), "lightningBranch", 1);
				    break;
				// Two 128 px frames side by side. Cases other than common append to the empty
				// RecList made at the top of the method.
				case "lightningBall" :
				    Sprite.createTexture(Path.Combine(Sprite.effectPath, "lightningBall2"), "lightningBall", 2);
                    RecList.Add(new Rectangle(0x000, 0x000, 128, 128));
				    RecList.Add(new Rectangle(0x080, 0x000, 128, 128));

				    Sprite.LightningBall = new SpritePattern(Sprite.texture_dict[textureName].textureID, RecList.ToArray());
				    break;
				case "chargeEffect" :
				    Sprite.createTexture(Path.Combine(Sprite.effectPath, "chargeEffect"), "chargeEffect", 1);
				    RecList.Add(new Rectangle(0x000, 0x000, 64, 32));

				    Sprite.ChargeEffect = new SpritePattern(Sprite.texture_dict[textureName].textureID, RecList.ToArray());
				    break;
				case "superCannonBullet" :
				    Sprite.createTexture(Path.Combine(Sprite.effectPath, "superCannonBullet"), "superCannonBullet", 2);
				    for (int i = 0; i < 2; i++) {
				        RecList.Add(new Rectangle(0x000, (0x020 * i), 80, 32));
				    }

				    Sprite.SuperCannonBullet = new SpritePattern(Sprite.texture_dict[textureName].textureID, RecList.ToArray());
				    break;
				case "bossEExhaust" :
				    Sprite.createTexture(Path.Combine(Sprite.effectPath, "bossEExhaust"), "bossEExhaust", 3);
				    for (int i = 0; i < 3; i++) {
				        RecList.Add(new Rectangle(i * 0x60, 0x000, 96, 288));
				    }

				    Sprite.BossEExhaust = new SpritePattern(Sprite.texture_dict[textureName].textureID, RecList.ToArray());
				    break;
				// Seven 64 px frames, four per row, so frames 4 to 6 sit on the second row.
				case "MyShip" :
				    Sprite.createTexture(Path.Combine(Sprite.playerPath, "Myship2"), "MyShip", 7);
				    for (int i = 0; i < 7; i++) {
                        RecList.Add(new Rectangle((i % 4) * 0x040, (i / 4) * 0x040, 64, 64));
				    }

				    Sprite.MyShip = new SpritePattern(Sprite.texture_dict[textureName].textureID, RecList.ToArray());
				    break;
				case "zako1" :
				    Sprite.createTexture(Path.Combine(Sprite.enemyPath, "zako1"), "zako1", 1);
				    
				    Sprite.Zako1 = new SpritePattern(Sprite.texture_dict[textureName].textureID, new Rectangle[]{new Rectangle(0, 0, 64, 64)});
				    break;
				case "zako2" :
				    Sprite.createTexture(Path.Combine(Sprite.enemyPath, "zako2"), "zako2", 1);
				    
				    Sprite.Zako2 = new SpritePattern(Sprite.texture_dict[textureName].textureID, new Rectangle[]{new Rectangle(0, 0, 64, 64)});
				    break;
				case "zako3" :
				    Sprite.createTexture(Path.Combine(Sprite.enemyPath, "zako3"), "zako3", 1);
				    
				    Sprite.Zako3 = new SpritePattern(Sprite.texture_dict[textureName].textureID, new Rectangle[]{new Rectangle(0, 0, 64, 64)});
				    break;
				case "zako4" :
				    Sprite.createTexture(Path.Combine(Sprite.enemyPath, "zako4"), "zako4", 5);
				    for (int i = 0; i < 5; i++) {
                        RecList.Add(new Rectangle((i % 4) * 64, (i / 4) * 64, 64, 64));
				    }

				    Sprite.Zako4 = new SpritePattern(Sprite.texture_dict[textureName].textureID, RecList.ToArray());
				    break;
				case "zako5" :
				    Sprite.createTexture(Path.Combine(Sprite.enemyPath, "zako5"), "zako5", 1);
				    
				    Sprite.Zako5 = new SpritePattern(Sprite.texture_dict[textureName].textureID, new Rectangle[]{new Rectangle(0, 0, 64, 64)});
				    break;
				// Ten frames in left/right pairs. Even frames are at x 0 and odd frames at x 128,
				// and each pair shares its y and size.
				case "turrets" :
				    Sprite.createTexture(Path.Combine(Sprite.enemyPath, "turrets"), "turrets", 10);
				    RecList.Add(new Rectangle(0x000, 0x000, 96, 48));
				    RecList.Add(new Rectangle(0x080, 0x000, 96, 48));
				    RecList.Add(new Rectangle(0x000, 0x030, 64, 32));
				    RecList.Add(new Rectangle(0x080, 0x030, 64, 32));
				    RecList.Add(new Rectangle(0x000, 0x050, 64, 32));
				    RecList.Add(new Rectangle(0x080, 0x050, 64, 32));
				    RecList.Add(new Rectangle(0x000, 0x070, 96, 64));
				    RecList.Add(new Rectangle(0x080, 0x070, 96, 64));
				    RecList.Add(new Rectangle(0x000, 0x0b0, 64, 32));
				    RecList.Add(new Rectangle(0x080, 0x0b0, 64, 32));

				    Sprite.Turrets = new SpritePattern(Sprite.texture_dict[textureName].textureID, RecList.ToArray());
				    break;
				case "midEnemy1" :
				    Sprite.createTexture(Path.Combine(Sprite.enemyPath, "midEnemy1"), "midEnemy1", 2);
				    RecList.Add(new Rectangle(0x000, 0x000, 128, 128));
				    RecList.Add(new Rectangle(0x080, 0x000, 128, 128));

				    Sprite.MidEnemy1 = new SpritePattern(Sprite.texture_dict[textureName].textureID, RecList.ToArray());
				    break;
				case "midEnemy2" :
				    Sprite.createTexture(Path.Combine(Sprite.enemyPath, "midEnemy2"), "midEnemy2", 6);
				    // Three rows, each adding a left and then a right 96 px cell, so in row k
				    // frame 2k is the left cell and 2k+1 the right.
				    for (int i = 0; i < 3; i++) {
				        RecList.Add(new Rectangle(0x000, i * 0x60, 96, 96));
				        RecList.Add(new Rectangle(0x060, i * 0x60, 96, 96));
				    }
				    
				    Sprite.MidEnemy2 = new SpritePattern(Sprite.texture_dict[textureName].textureID, RecList.ToArray());
				    break;
				case "midEnemy3" :
				    Sprite.createTexture(Path.Combine(Sprite.enemyPath, "midEnemy3"), "midEnemy3", 8);
				    RecList.Add(new Rectangle(0x000, 0x000, 140, 128));
				    RecList.Add(new Rectangle(0x000, 0x080, 140, 128));
				    // Six 8x22 strips follow the two 140x128 frames, starting at x 141 and spaced
				    // 9 px apart.
				    for (int i = 0; i < 6; i++) {
				        RecList.Add(new Rectangle(141 + i * 9, 0x000, 8, 22));
				    }
				    
				    Sprite.MidEnemy3 = new SpritePattern(Sprite.texture_dict[textureName].textureID, RecList.ToArray());
				    break;
				case "midEnemy4" :
				    Sprite.createTexture(Path.Combine(Sprite.enemyPath, "midEnemy4"), "midEnemy4", 4);
				    RecList.Add(new Rectangle(0x000, 0x000, 160, 128));
				    RecList.Add(new Rectangle(0x000, 0x080, 160, 128));
				    RecList.Add(new Rectangle(0x080, 0x000, 128, 32));
				    RecList.Add(new Rectangle(0x0a0, 0x020, 64, 32));
				    
				    Sprite.MidEnemy4 = new SpritePattern(Sprite.texture_dict[textureName].textureID, RecList.ToArray());
				    break;
				case "midEnemy5" :
				    Sprite.createTexture(Path.Combine(Sprite.enemyPath, "midEnemy5"), "midEnemy5", 2);
				    RecList.Add(new Rectangle(0x000, 0x000, 128, 128));
				    RecList.Add(new Rectangle(0x080, 0x000, 128, 128));

				    Sprite.MidEnemy5 = new SpritePattern(Sprite.texture_dict[textureName].textureID, RecList.ToArray());
				    break;
				case "midEnemy5cover" :
				    Sprite.createTexture(Path.Combine(Sprite.enemyPath, "midEnemy5cover"), "midEnemy5cover", 1);
				    RecList.Add(new Rectangle(0x000, 0x000, 32, 64));

				    Sprite.MidEnemy5Cover = new SpritePattern(Sprite.texture_dict[textureName].textureID, RecList.ToArray());
				    break;
				case "midEnemy6" :
				    Sprite.createTexture(Path.Combine(Sprite.enemyPath, "midEnemy6"), "midEnemy6", 2);
				    RecList.Add(new Rectangle(0x000, 0x000, 128, 128));
				    RecList.Add(new Rectangle(0x080, 0x000, 128, 128));

				    Sprite.MidEnemy6 = new SpritePattern(Sprite.texture_dict[textureName].textureID, RecList.ToArray());
				    break;
				case "midEnemy7" :
				    Sprite.createTexture(Path.Combine(Sprite.enemyPath, "midEnemy7"), "midEnemy7", 6);
				    // Each 128 px row adds three cells with widths 80, 64 and 64 at x 0, 80 and
				    // 144. Frames 3 to 5 repeat them one row down.
				    for (int i = 0; i < 2; i++) {
				        RecList.Add(new Rectangle(0x000, i * 128, 80, 128));
				        RecList.Add(new Rectangle(0x050, i * 128, 64, 128));
				        RecList.Add(new Rectangle(0x090, i * 128, 64, 128));
				    }
				    
				    Sprite.MidEnemy7 = new SpritePattern(Sprite.texture_dict[textureName].textureID, RecList.ToArray());
				    break;
				case "midEnemy8" :
				    Sprite.createTexture(Path.Combine(Sprite.enemyPath, "midEnemy8"), "midEnemy8", 6);
				    RecList.Add(new Rectangle(0x000, 0x000, 160, 128));
				    RecList.Add(new Rectangle(0x000, 0x080, 160, 128));
				    RecList.Add(new Rectangle(0x0a0, 0x000, 32, 32));
				    RecList.Add(new Rectangle(0x0a0, 0x080, 32, 32));
				    RecList.Add(new Rectangle(0x0c0, 0x000, 32, 32));
				    RecList.Add(new Rectangle(0x0c0, 0x080, 32, 32));
				    
				    Sprite.MidEnemy8 = new SpritePattern(Sprite.texture_dict[textureName].textureID, RecList.ToArray());
				    break;
				case "midEnemy9" :
				    Sprite.createTexture(Path.Combine(Sprite.enemyPath, "midEnemy9"), "midEnemy9", 10);
				    RecList.Add(new Rectangle(0x000, 0x000, 128, 160));
				    RecList.Add(new Rectangle(0x080, 0x000, 128, 160));
				    // Frames 2 to 5 stack 64x24 cells at x 64 from y 160, and frames 6 to 9 repeat
				    // them at x 192.
				    for (int i = 0; i < 4; i++) {
				        RecList.Add(new Rectangle(0x040, 0x0a0 + i*24, 64, 24));
				    }
				    for (int i = 0; i < 4; i++) {
				        RecList.Add(new Rectangle(0x0c0, 0x0a0 + i*24, 64, 24));
				    }
				    
				    Sprite.MidEnemy9 = new SpritePattern(Sprite.texture_dict[textureName].textureID, RecList.ToArray());
				    break;
				case "midEnemy10" :
				    // Two 224x256 halves at x 0 and 256, then five 32 px cells down x 224 and five
				    // down x 480.
				    Sprite.createTexture(Path.Combine(Sprite.enemyPath, "midEnemy10"), "midEnemy10", 12);
				    RecList.Add(new Rectangle(0x000, 0x000, 224, 256));
				    RecList.Add(new Rectangle(0x100, 0x000, 224, 256));
				    for (int i = 0; i < 5; i++) {
				        RecList.Add(new Rectangle(0x0e0, i*32, 32, 32));
				    }
				    for (int i = 0; i < 5; i++) {
				        RecList.Add(new Rectangle(0x1e0, i*32, 32, 32));
				    }
				    
				    Sprite.MidEnemy10 = new SpritePattern(Sprite.texture_dict[textureName].textureID, RecList.ToArray());
				    break;
				case "midEnemy11" :
				    Sprite.createTexture(Path.Combine(Sprite.enemyPath, "midEnemy11"), "midEnemy11", 8);
				    // Each part is added at x and again at x + 256, so even frames use the left
				    // half and odd frames the right.
				    RecList.Add(new Rectangle(0x000, 0, 160, 256));
				    RecList.Add(new Rectangle(0x100, 0, 160, 256));
				    RecList.Add(new Rectangle(160, 0, 96, 64));
				    RecList.Add(new Rectangle(0x100 + 160, 0, 96, 64));
				    RecList.Add(new Rectangle(176, 64, 64, 32));
				    RecList.Add(new Rectangle(0x100 + 176, 64, 64, 32));
				    RecList.Add(new Rectangle(192, 96, 32, 32));
				    RecList.Add(new Rectangle(0x100 + 192, 96, 32, 32));

				    Sprite.MidEnemy11 = new SpritePattern(Sprite.texture_dict[textureName].textureID, RecList.ToArray());
				    break;
				case "midEnemy12" :
				    Sprite.createTexture(Path.Combine(Sprite.enemyPath, "midEnemy12"), "midEnemy12", 20);
				    // In every loop except the last, the inner index picks the copy at x or x +
				    // 512, so consecutive frame pairs are the same piece on the two halves. The
				    // last loop pairs cells at x 272 and 784 that differ in height.
				    RecList.Add(new Rectangle(0x000, 0x000, 512, 240));
				    RecList.Add(new Rectangle(0x200, 0x000, 512, 240));
				    for (int j = 0; j < 2; j++) {
				        for (int i = 0; i < 2; i++) {
				            RecList.Add(new Rectangle(i * 0x200 + j * 0x40, 0xf0, 64, 64));
				        }
				    }
				    for (int j = 2; j < 5; j++) {
				        for (int i = 0; i < 2; i++) {
				            RecList.Add(new Rectangle(i * 0x200 + j * 0x40, 0xf0, 64, 48));
				        }
				    }
				    for (int j = 0; j < 2; j++) {
				        for (int i = 0; i < 2; i++) {
				            RecList.Add(new Rectangle(i * 0x200 + j * 112, 0x130, 112, 48));
				        }
				    }
				    for (int i = 0; i < 2; i++) {
				        RecList.Add(new Rectangle(i * 0x200 + 208, 0x130, 96, 48));
				    }
				    for (int i = 0; i < 2; i++) {
				        RecList.Add(new Rectangle(i * 0x200 + 304, 0x130, 48, 32));
				    }
				    for (int i = 0; i < 2; i++) {
				        RecList.Add(new Rectangle(0x110, 0x40 + i * 0x40, 112, 48));
				        RecList.Add(new Rectangle(0x310, 0x48 + i * 0x40, 112, 32));
				    }
				    
				    Sprite.MidEnemy12 = new SpritePattern(Sprite.texture_dict[textureName].textureID, RecList.ToArray());
				    break;
				case "midEnemy13" :
				    Sprite.createTexture(Path.Combine(Sprite.enemyPath, "midEnemy13"), "midEnemy13", 18);
				    // Left and right copies 256 px apart are interleaved, so frames 2k and 2k+1
				    // are the same cell on each half.
				    RecList.Add(new Rectangle(0x000, 0x000, 128, 192));
				    RecList.Add(new Rectangle(0x100, 0x000, 128, 192));
				    for (int i = 0; i < 4; i++) {
				        RecList.Add(new Rectangle(0x080 + i*0x20, 0x000, 32, 192));
				        RecList.Add(new Rectangle(0x080 + i*0x20 + 0x100, 0x000, 32, 192));
				    }
				    for (int i = 0; i < 4; i++) {
				        RecList.Add(new Rectangle(i * 0x30, 0xc0, 48, 32));
				        RecList.Add(new Rectangle(0x100 + i * 0x30, 0xc0, 48, 32));
				    }
				    
				    Sprite.MidEnemy13 = new SpritePattern(Sprite.texture_dict[textureName].textureID, RecList.ToArray());
				    break;
				case "carrierCraft1" :
				    Sprite.createTexture(Path.Combine(Sprite.enemyPath, "carrierCraft1"), "carrierCraft1", 8);
				    RecList.Add(new Rectangle(0x000, 0x000, 64, 32));
				    RecList.Add(new Rectangle(0x040, 0x000, 64, 32));
				    RecList.Add(new Rectangle(0x000, 0x020, 32, 16));
				    RecList.Add(new Rectangle(0x040, 0x020, 32, 16));
				    RecList.Add(new Rectangle(0x000, 0x030, 64, 32));
				    RecList.Add(new Rectangle(0x040, 0x030, 64, 32));
				    RecList.Add(new Rectangle(0x000, 0x050, 64, 32));
				    RecList.Add(new Rectangle(0x040, 0x050, 64, 32));

				    Sprite.CarrierCraft1 = new SpritePattern(Sprite.texture_dict[textureName].textureID, RecList.ToArray());
				    break;
				case "mine" :
				    Sprite.createTexture(Path.Combine(Sprite.enemyPath, "mine"), "mine", 24);
				    // Frames 0 to 11 form a 4x3 grid of 32 px cells at x 0, and frames 12 to 23
				    // the same grid at x 128.
				    for (int i = 0; i < 3; i++) {
				        for (int j = 0; j < 4; j++) {
				            RecList.Add(new Rectangle(j * 0x020, i * 0x020, 32, 32));
				        }
				    }
				    for (int i = 0; i < 3; i++) {
				        for (int j = 0; j < 4; j++) {
				            RecList.Add(new Rectangle(0x080 + j * 0x20, i * 0x020, 32, 32));
				        }
				    }
				    
				    Sprite.Mine = new SpritePattern(Sprite.texture_dict[textureName].textureID, RecList.ToArray());
				    break;
				case "boss1body" :
				    Sprite.createTexture(Path.Combine(Sprite.enemyPath, "boss1body"), "boss1body", 2);
				    RecList.Add(new Rectangle(0x000, 0x000, 256, 256));
				    RecList.Add(new Rectangle(0x100, 0x000, 256, 256));
				    
				    Sprite.Boss1Body = new SpritePattern(Sprite.texture_dict[textureName].textureID, RecList.ToArray());
				    break;
				case "boss1parts" :
				    Sprite.createTexture(Path.Combine(Sprite.enemyPath, "boss1parts"), "boss1parts", 9);
				    // Frame 0 is a 142x36 strip and frames 1 to 4 are 12 px squares spaced 13 px
				    // apart. Frames 5 to 8 are 78x94 panels in two columns 79 px apart and two
				    // rows, so frame 8 (j = 3) is at (80, 135).
				    RecList.Add(new Rectangle(1, 1, 142, 36));
				    for (int i = 0; i < 4; i++) {
                        RecList.Add(new Rectangle(145 + i * 13, 1, 12, 12));
				    }

				    for (int j = 0; j < 4; j++) {
				        RecList.Add(new Rectangle(1 + (j % 2) * 79, j < 2 ? 39 : 135, 78, 94));
				    }
				    
				    Sprite.Boss1Parts = new SpritePattern(Sprite.texture_dict[textureName].textureID, RecList.ToArray());
				    break;
				case "boss2body" :
				    Sprite.createTexture(Path.Combine(Sprite.enemyPath, "boss2body"), "boss2body", 2);
				    for (int i = 0; i < 2; i++) {
				        RecList.Add(new Rectangle(i * 256, 0, 256, 256));
				    }

				    Sprite.Boss2Body = new SpritePattern(Sprite.texture_dict[textureName].textureID, RecList.ToArray());
				    break;
				case "boss2arm" :
				    Sprite.createTexture(Path.Combine(Sprite.enemyPath, "boss2arm"), "boss2arm", 4);
				    // Four 512x128 bands stacked down the image.
				    for (int i = 0; i < 4; i++) {
				    	RecList.Add(new Rectangle(0, i*128, 512, 128));
				    }
				    
				    Sprite.Boss2Arm = new SpritePattern(Sprite.texture_dict[textureName].textureID, RecList.ToArray());
				    break;
				case "boss2turret" :
				    Sprite.createTexture(Path.Combine(Sprite.enemyPath, "boss2turret"), "boss2turret", 2);
				    for (int i = 0; i < 2; i++) {
				    	RecList.Add(new Rectangle(0, i*32, 64, 32));
				    }
				    
				    Sprite.Boss2Turret = new SpritePattern(Sprite.texture_dict[textureName].textureID, RecList.ToArray());
				    break;
				case "boss3A" :
				    Sprite.createTexture(Path.Combine(Sprite.enemyPath, "boss3A"), "boss3A", 20);
				    // Frames 10 to 19 repeat frames 0 to 9 exactly 256 px lower. For example,
				    // frame 5 at y 112 pairs with frame 15 at y 368.
				    RecList.Add(new Rectangle(0, 0, 160, 240));
				    RecList.Add(new Rectangle(160, 0, 80, 240));
				    RecList.Add(new Rectangle(240, 0, 80, 240));
				    RecList.Add(new Rectangle(320, 0, 32, 240));
				    RecList.Add(new Rectangle(352, 0, 32, 240));
				    RecList.Add(new Rectangle(384, 0x70, 32, 96));
				    RecList.Add(new Rectangle(416, 0x70, 32, 96));
				    RecList.Add(new Rectangle(384, 0x00, 32, 32));
				    RecList.Add(new Rectangle(384, 0x20, 64, 32));
				    RecList.Add(new Rectangle(384, 0x40, 96, 48));
				    RecList.Add(new Rectangle(0, 256, 160, 240));
				    RecList.Add(new Rectangle(160, 256, 80, 240));
				    RecList.Add(new Rectangle(240, 256, 80, 240));
				    RecList.Add(new Rectangle(320, 256, 32, 240));
				    RecList.Add(new Rectangle(352, 256, 32, 240));
				    RecList.Add(new Rectangle(384, 368, 32, 96));
				    RecList.Add(new Rectangle(416, 368, 32, 96));
				    RecList.Add(new Rectangle(384, 256, 32, 32));
				    RecList.Add(new Rectangle(384, 288, 64, 32));
				    RecList.Add(new Rectangle(384, 320, 96, 48));
				    
				    Sprite.Boss3A = new SpritePattern(Sprite.texture_dict[textureName].textureID, RecList.ToArray());
				    break;
				case "boss3B" :
				    Sprite.createTexture(Path.Combine(Sprite.enemyPath, "boss3B"), "boss3B", 4);
				    // Four full-width bands with heights 144, 96, 144 and 96, stacked from the
				    // top.
				    RecList.Add(new Rectangle(0, 0, 320, 144));
				    RecList.Add(new Rectangle(0, 144, 320, 96));
				    RecList.Add(new Rectangle(0, 240, 320, 144));
				    RecList.Add(new Rectangle(0, 384, 320, 96));
				    
				    Sprite.Boss3B = new SpritePattern(Sprite.texture_dict[textureName].textureID, RecList.ToArray());
				    break;
				case "boss4" :
				    Sprite.createTexture(Path.Combine(Sprite.enemyPath, "boss4"), "boss4", 58);
				    // Fifty-eight frames: two 160x176 bodies, eight 32x16 cells alternating
				    // between x and x + 160, two 96x80 and two 16x80 cells, ten 32x80 strips, two
				    // 64x48 cells, and thirty-two 32 px cells alternating between the columns at x
				    // 320 and 352.
				    RecList.Add(new Rectangle(0, 0, 160, 176));
				    RecList.Add(new Rectangle(160, 0, 160, 176));
				    for (int j = 0; j < 4; j++) {
				        for (int i = 0; i < 2; i++) {
				            RecList.Add(new Rectangle(i * 160 + j * 32, 176, 32, 16));
				        }
				    }
				    for (int i = 0; i < 2; i++) {
				        RecList.Add(new Rectangle(i * 0xa0, 0xc0, 96, 80));
				    }
				    for (int i = 0; i < 2; i++) {
				        RecList.Add(new Rectangle(i * 0xa0 + 96, 0xc0, 16, 80));
				    }
				    for (int i = 0; i < 5; i++) {
				        RecList.Add(new Rectangle(i * 32, 272, 32, 80));
				        RecList.Add(new Rectangle(160 + i * 32, 272, 32, 80));
				    }
				    RecList.Add(new Rectangle(0, 0x160, 64, 48));
				    RecList.Add(new Rectangle(0xa0, 0x160, 64, 48));
				    for (int i = 0; i < 16; i++) {
				        RecList.Add(new Rectangle(0x140, i*32, 32, 32));
				        RecList.Add(new Rectangle(0x160, i*32, 32, 32));
				    }
				    
				    Sprite.Boss4 = new SpritePattern(Sprite.texture_dict[textureName].textureID, RecList.ToArray());
				    break;
				case "boss5" :
				    Sprite.createTexture(Path.Combine(Sprite.enemyPath, "boss5"), "boss5", 52);
				    // Frame 0 is the 736x1024 body. The other 51 frames are cells in the columns
				    // from x 736 rightward, in the order listed, for 52 in all.
				    RecList.Add(new Rectangle(0, 0, 736, 1024));
				    RecList.Add(new Rectangle(0x2e0, 0x000, 0x40, 0x40));
				    RecList.Add(new Rectangle(0x320, 0x000, 0x40, 0x40));
				    for (int i = 0; i < 9; i++) {
				        RecList.Add(new Rectangle(0x2e0, 64 + i*48, 0x40, 48));
				    }
				    RecList.Add(new Rectangle(0x2e0, 0x1f0, 0x40, 48));
				    RecList.Add(new Rectangle(0x2e0, 0x220, 0x40, 0x40));
				    // This loop and the next each add eight frames alternating between x 864 and
				    // 896, first the block above y 128 and then the block below it.
				    for (int i = 0; i < 4; i++) {
				        RecList.Add(new Rectangle(0x360, i*32, 32, 32));
				        RecList.Add(new Rectangle(0x360 + 32, i*32, 32, 32));
				    }
				    for (int i = 0; i < 4; i++) {
				        RecList.Add(new Rectangle(0x360, 128 + i*32, 32, 32));
				        RecList.Add(new Rectangle(0x360 + 32, 128 + i*32, 32, 32));
				    }
				    for (int i = 0; i < 4; i++) {
				        RecList.Add(new Rectangle(0x2e0, 0x260 + i*48, 48, 48));
				    }
				    for (int i = 0; i < 4; i++) {
				        RecList.Add(new Rectangle(0x2e0, 0x320 + i*32, 48, 32));
				    }
				    for (int i = 0; i < 8; i++) {
				        RecList.Add(new Rectangle(0x310, 0x260 + i*32, 32, 32));
				    }
				    
				    for (int i = 0; i < 4; i++) {
				        RecList.Add(new Rectangle(0x330, 0x260 + i*0x50, 0x60, 0x50));
				    }
				    RecList.Add(new Rectangle(0x390, 0x260, 0x70, 0x60));
				    RecList.Add(new Rectangle(0x390, 0x2c0, 0x60, 0x40));
				    
				    Sprite.Boss5 = new SpritePattern(Sprite.texture_dict[textureName].textureID, RecList.ToArray());
				    break;
				case "superCannon" :
				    Sprite.createTexture(Path.Combine(Sprite.enemyPath, "superCannon"), "superCannon", 20);
				    // Frames alternate between cells at x and x + 128. Frames 8 to 15 are the
				    // 32x48 cells from the loop, and frames 16 to 19 are 32 px squares.
				    RecList.Add(new Rectangle(0x000, 0x000, 48, 48));
				    RecList.Add(new Rectangle(0x080, 0x000, 48, 48));
				    RecList.Add(new Rectangle(0x030, 0x000, 48, 48));
				    RecList.Add(new Rectangle(0x0b0, 0x000, 48, 48));
				    RecList.Add(new Rectangle(0x060, 0x008, 32, 16));
				    RecList.Add(new Rectangle(0x0e0, 0x008, 32, 16));
				    RecList.Add(new Rectangle(0x060, 0x018, 32, 16));
				    RecList.Add(new Rectangle(0x0e0, 0x008, 32, 16));
				    for (int i = 0; i < 4; i++) {
				        RecList.Add(new Rectangle(i * 0x20, 0x30, 32, 48));
				        RecList.Add(new Rectangle(i * 0x20 + 128, 0x30, 32, 48));
				    }
				    RecList.Add(new Rectangle(0x000, 0x060, 32, 32));
				    RecList.Add(new Rectangle(0x080, 0x060, 32, 32));
				    RecList.Add(new Rectangle(0x020, 0x060, 32, 32));
				    RecList.Add(new Rectangle(0x0a0, 0x060, 32, 32));
				    
				    Sprite.SuperCannon = new SpritePattern(Sprite.texture_dict[textureName].textureID, RecList.ToArray());
				    break;
			    case "bossE" :
			    	Sprite.createTexture(Path.Combine(Sprite.enemyPath, "bossE"), "bossE", 28);
			    	// Pieces alternate between the left half and a copy 256 px to the right, in
			    	// the groups listed. The last two 80x16 frames exist only on the left.
			    	RecList.Add(new Rectangle(0, 0, 192, 64));
			    	RecList.Add(new Rectangle(256, 0, 192, 64));
			    	for (int i = 0; i < 2; i++) {
			    		RecList.Add(new Rectangle(0, 64 + i*32, 96, 32));
			    		RecList.Add(new Rectangle(256, 64 + i*32, 96, 32));
			    		RecList.Add(new Rectangle(96, 64 + i*32, 96, 32));
			    		RecList.Add(new Rectangle(352, 64 + i*32, 96, 32));
			    	}
			    	for (int i = 0; i < 2; i++) {
			    		RecList.Add(new Rectangle(0, 128 + i*32, 128, 32));
			    		RecList.Add(new Rectangle(256, 128 + i*32, 128, 32));
			    		RecList.Add(new Rectangle(128, 128 + i*32, 128, 32));
			    		RecList.Add(new Rectangle(384, 128 + i*32, 128, 32));
			    	}
					RecList.Add(new Rectangle(0, 192, 128, 96));
					RecList.Add(new Rectangle(256, 192, 128, 96));
					RecList.Add(new Rectangle(128, 192, 128, 96));
					RecList.Add(new Rectangle(384, 192, 128, 96));
					RecList.Add(new Rectangle(0, 288, 96, 160));
					RecList.Add(new Rectangle(256, 288, 96, 160));
					RecList.Add(new Rectangle(96, 288, 96, 160));
					RecList.Add(new Rectangle(352, 288, 96, 160));
					RecList.Add(new Rectangle(0, 448, 80, 16));
			    	RecList.Add(new Rectangle(80, 448, 80, 16));
			    	
			    	
			    	Sprite.BossE = new SpritePattern(Sprite.texture_dict[textureName].textureID, RecList.ToArray());
			    	break;
				case "cloud" :
				    // One 480x512 frame starting 16 px in from the left edge.
				    Sprite.createTexture(Path.Combine(Sprite.backgroundPath, "cloud002"), "cloud", 1);
				    RecList.Add(new Rectangle(16, 0, 480, 512));

				    Sprite.Cloud = new SpritePattern(Sprite.texture_dict[textureName].textureID, RecList.ToArray());
				    break;
				case "title" :
				    Sprite.createTexture(Path.Combine(Sprite.backgroundPath, "title"), "title", 1);
				    RecList.Add(new Rectangle(0, 0, 360, 480));

				    Sprite.Title = new SpritePattern(Sprite.texture_dict[textureName].textureID, RecList.ToArray());
				    break;
			}
		}
		
        /// <summary>
        /// Creates a texture from a blank 32-bit surface with alpha. Its contents come from later
        /// drawing through getSurface followed by updateTexture. Texture rounds the sides up to
        /// powers of two, so a 480x480 request becomes 512x512.
        /// </summary>
        public static void createTexture(int width, int height, string texturename, int num_pattern) {
			new Texture(new SdlDotNet.Graphics.Surface(width, height, 32, true), texturename, num_pattern);
        }
		
		/// <summary>
		/// Compiles one more display-list frame for a pixel region. Regions beyond the texture's
		/// num_pattern are dropped without error.
		/// </summary>
		public static void setSprite(string texturename, Rectangle region) {
			texture_dict[texturename].setSprite(region.X, region.Y, region.Width, region.Height);
		}

		/// <summary>
		/// Returns the live backing surface held by the Texture. Edits reach the GPU only after
		/// updateTexture.
		/// </summary>
		public static SdlDotNet.Graphics.Surface getSurface(string texturename) {
		return texture_dict[texturename].SrcSurface;
		}
		
		public static void updateTexture(string texturename) {
			texture_dict[texturename].updateTexture();
		}

		//全てのスプライトが参照しているテクスチャをメモリから消去します
		public static void deleteTexture(string texturename) {
			// plain is never removed. Any other name is dropped from both registries, and
			// terminate frees its GL texture and display lists. An unknown name throws
			// KeyNotFoundException from the dictionary indexer. Sprites that use the texture stay
			// in the list with its old ID.
			if(texturename != plain) {
				Sprite.texIdToTexture.Remove(texture_dict[texturename].textureID);
				texture_dict[texturename].terminate();
				texture_dict.Remove(texturename);
			}
			return;
		}
		
		public static void deleteAllTextures() {
			// Keys are copied first because deleteTexture removes entries, and changing a
			// Dictionary while enumerating it throws. plain survives this loop.
			string[] tex_names = new string[texture_dict.Keys.Count];
			texture_dict.Keys.CopyTo(tex_names, 0);
			foreach (string tex_name in tex_names) {
				Sprite.deleteTexture(tex_name);
			}
		}
		
		/// <summary>
		/// Orders by z ascending, so lower z draws first. The difference is scaled by 100 and
		/// truncated, so z values within 0.01 count as equal: 10.004 against 10.0 gives 0 and falls
		/// back to SortID, which keeps their previous order.
		/// </summary>
		int IComparable<Sprite>.CompareTo(Sprite other) {
			int ret = (int)((this.z - other.z)*100.0f);
			if (ret == 0) {
				return this.SortID - other.SortID;
			}
			return ret;
		}
		
		/// <summary>
		/// Bytes used by all live textures at 4 bytes per padded texel, e.g. 262144 for a 512x128
		/// texture.
		/// </summary>
		public static int allTexturesVolume {
			get {
				return Texture.texturesVolume;
			}
		}

		/// <summary>
		/// Alternative order by texture ID and then SortID, which groups sprites that share a
		/// texture.
		/// </summary>
		protected class TexIdComparer : IComparer<Sprite> {
			public int Compare(Sprite x, Sprite y) {
				int ret = x.texID - y.texID;
				if (ret == 0) {
					return x.SortID - y.SortID;
				}
				return ret;
			}
		}
		
		private static IComparer<Sprite> textureComparer;

		/// <summary>
		/// Owns one GL texture, its padded RGBA surface and a block of nPattern display lists.
		/// Constructing one registers it in both static dictionaries, and deleteTexture undoes
		/// that.
		/// </summary>
		protected class Texture {
		    private int texID;
		    private int nPattern;
		    /// <summary>
		    /// First ID of the consecutive display lists from glGenLists; frame k uses hPattern +
		    /// k.
		    /// </summary>
		    private int hPattern;
		    /// <summary>
		    /// Number of display lists compiled so far by setSprite.
		    /// </summary>
		    private int usedPattern;
		    /// <summary>
		    /// Power-of-two side that covers the longest image edge.
		    /// </summary>
		    private int size;
		    private int width;
		    private int height;
		    private string name;
		    private Surface source;
		    private Size[] patternSizes;
		    private RectangleF[] patternUvs;
		    public static int texturesVolume;
		    
		    public int textureID {
		        get{ return texID; }
		    }
		    public int displayListID {
		        get{ return hPattern; }
		    }
		    public int Width {
		        get{ return width; }
		    }
		    public int Height {
		        get{ return height; }
		    }
		    public int NPattern {
		        get{ return nPattern; }
		    }
		    public Surface SrcSurface {
		    	get{ return source; }
		    }
            /// <summary>
            /// Each side rounds up to the next power of two, so a 300x100 image gives width 512,
            /// height 128 and size 512. The image is copied into the top-left of a new surface
            /// whose masks put bytes in R, G, B, A order on little-endian machines, matching
            /// GL_RGBA. That keeps SpritePattern pixel rectangles valid while UVs use the padded
            /// size. image is closed here, so the caller must not use it afterwards.
            /// </summary>
            public Texture(Surface image, string texturename, int num_pattern) {
		        this.nPattern = num_pattern;
		        this.patternSizes = new Size[num_pattern];
		        this.patternUvs = new RectangleF[num_pattern];
		    	this.hPattern = Gl.glGenLists(nPattern);
		    	if (image != null) {
		    	    int maxLength = Math.Max(image.Width, image.Height);
		    	    int i = 0;
		    	    // Stops at the first power of two not smaller than the side. A side above 2048
		    	    // runs past textureSize and throws IndexOutOfRangeException.
		    	    while (maxLength > Sprite.textureSize[i]) {
		    	    	++i;
		    	    }
		    	    this.size = Sprite.textureSize[i];
		    	    
		    	    i = 0;
		    	    while (image.Width > Sprite.textureSize[i]) {
		    	    	++i;
		    	    }
		    	    this.width = Sprite.textureSize[i];

		    	    i = 0;
		    	    while (image.Height > Sprite.textureSize[i]) {
		    	    	++i;
		    	    }
		    	    this.height = Sprite.textureSize[i];
		    	    
		    	    this.source = new Surface(this.width, this.height, 32, 0x000000ff, 0x0000ff00, 0x00ff0000, unchecked((int)0xff000000));
		    	    image.Alpha = (byte)255;
		    	    this.source.Blit(image, new Point(0, 0));
		    	    image.Close();
                
					// Linear filtering in both directions. lastUsedTexFilter records this for the
					// shared render-state cache.
					Gl.glGenTextures(1, out texID);
                    Gl.glBindTexture(Gl.GL_TEXTURE_2D, texID);
                    Gl.glTexParameteri(Gl.GL_TEXTURE_2D, Gl.GL_TEXTURE_MAG_FILTER, Gl.GL_LINEAR);
                    Gl.glTexParameteri(Gl.GL_TEXTURE_2D, Gl.GL_TEXTURE_MIN_FILTER, Gl.GL_LINEAR);
                    Sprite.lastUsedTexFilter = Gl.GL_LINEAR;
                    
					// The full allocation with glTexImage2D happens only here. updateTexture later
					// replaces pixels at the same size with glTexSubImage2D.
					Gl.glTexImage2D(Gl.GL_TEXTURE_2D, 0x0000, Gl.GL_RGBA8, this.width, this.height, 0x0000, Gl.GL_RGBA, Gl.GL_UNSIGNED_BYTE, this.source.Pixels);

					this.name = texturename;
					// Dictionary.Add throws on a repeated name or texture ID, so each name maps to
					// one live Texture.
					Sprite.texture_dict.Add(name, this);
					Sprite.texIdToTexture.Add(texID, this);
					texturesVolume += this.width * this.height * 4;
				} else {
					throw new System.Exception("loading texture faild");
				}
			}

            /// <summary>
            /// Compiles a display list that binds the texture and draws a w×h quad centred on the
            /// origin, then records the frame's size and UV rectangle. The region's top row
            /// (smaller v) goes on the +h/2 edge. On a 256x256 texture, region (64, 0, 32, 32)
            /// gives texPos (0.25, 0) and spans of 0.125. Calls past nPattern return without
            /// effect.
            /// </summary>
            public void setSprite(int x, int y, int w, int h) {
		        if(usedPattern >= nPattern) return;
		        PointF texPos = new PointF((float)x / width, (float)y / height);
		        float uvSpanX = (float)w / this.width, uvSpanY = (float)h / this.height;
		        Gl.glNewList(hPattern + usedPattern, Gl.GL_COMPILE);
                Gl.glBindTexture(Gl.GL_TEXTURE_2D, texID);
                Gl.glBegin(Gl.GL_QUADS);
                Gl.glTexCoord2f(texPos.X, texPos.Y + uvSpanY);
                Gl.glVertex3f(-w/2.0f, -h/2.0f, 0);
                Gl.glTexCoord2f(texPos.X + uvSpanX, texPos.Y + uvSpanY);
                Gl.glVertex3f( w/2.0f, -h/2.0f, 0);
                Gl.glTexCoord2f(texPos.X + uvSpanX, texPos.Y);
                Gl.glVertex3f( w/2.0f,  h/2.0f, 0);
                Gl.glTexCoord2f(texPos.X, texPos.Y);
                Gl.glVertex3f(-w/2.0f,  h/2.0f, 0);
                Gl.glEnd();
                Gl.glEndList();
                this.patternSizes[usedPattern] = new Size(w, h);
                this.patternUvs[usedPattern] = new RectangleF(texPos.X, texPos.Y, uvSpanX, uvSpanY);
		        usedPattern++;
            }
            /// <summary>
            /// Re-sends the entire padded surface. The sizes match the original allocation, because
            /// source is assigned only in the constructor.
            /// </summary>
            public void updateTexture() {

				Gl.glBindTexture(Gl.GL_TEXTURE_2D, texID);
				Gl.glTexSubImage2D(Gl.GL_TEXTURE_2D, 0x0000, 0x0000, 0x0000, this.width, this.height, Gl.GL_RGBA, Gl.GL_UNSIGNED_BYTE, this.source.Pixels);
            }
            /// <summary>
            /// Frees the GL objects and subtracts the volume. The caller removes the dictionary
            /// entries, as deleteTexture does.
            /// </summary>
            public void terminate(){
                Gl.glDeleteTextures(1, ref texID);
                Gl.glDeleteLists(this.hPattern, this.nPattern);
                texturesVolume -= this.width * this.height * 4;
            }
            
            /// <summary>
            /// Entries at or beyond usedPattern hold default values.
            /// </summary>
            public Size GetPatternSize(int pattern) {
                return patternSizes[pattern];
            }
            
            public RectangleF GetPatternUv(int pattern) {
            	return patternUvs[pattern];
            }
		}

		/// <summary>
		/// Render-state cache shared by all sprites: the last bound texture, blend mode, diffuse
		/// colour and filter. draw skips GL calls when the cached value matches, so code that
		/// changes these GL states elsewhere has to keep the cache in step.
		/// </summary>
		protected static int lastUsedTexture = 0;
		protected static AlphaOptions lastBlendType = AlphaOptions.normal;
		protected static float[] lastUsedColor = new float[4];
		protected static int lastUsedTexFilter = -1;
		
		/// <summary>
		/// Runs each frame. It numbers the sprites, sorts them by z, recomputes every corner set,
		/// resets the diffuse colour to white, then draws in order. In Sprite shadow mode, the
		/// whole shadow pass runs once, just before the first sprite whose z is above -200. Shadows
		/// therefore land after sprites at z -200 and before all others, and if every sprite is at
		/// -200 no shadows are drawn that frame.
		/// </summary>
		public static void drawAllSprites() {
			int i;
			for (i = 0; i < spritesList.Count; i++) {
				// Numbering just before Sort makes SortID the tie-breaker that keeps the previous
				// order for equal z.
				spritesList[i].SortID = i;
			}
			spritesList.Sort();
			// The overlay sprite takes part only in OffScreenRendering mode.
			shadowObj.Visible = sample.shadowMode == ShadowMode.OffScreenRendering;
			bool mode2Visible = (sample.shadowMode == ShadowMode.Sprite);
			foreach (Sprite s in spritesList) {
				s.updateVerticesPosition();
			}
			// A fresh white array, so the colour check in draw starts from a known material state.
			lastUsedColor = new float[]{1.0f, 1.0f, 1.0f, 1.0f};
			Gl.glMaterialfv(Gl.GL_FRONT, Gl.GL_DIFFUSE, lastUsedColor);
			foreach (Sprite s in spritesList) {
				if (mode2Visible && s.z > -Sprite.camToDefaultAlt) {
					Sprite.drawAllShadow();
					mode2Visible = false;
				}
				s.draw();
			}
		}
		
		/// <summary>
		/// Recomputes shadow corners for every sprite, sets normal blending and black material,
		/// then lets each sprite draw its own shadow. lastBlendType and lastUsedColor are updated
		/// so later draw calls see the changed state.
		/// </summary>
		public static void drawAllShadow() {
			foreach (Sprite s in spritesList) {
				s.updateShadowVerticesPositions();
			}
			Gl.glBlendFunc(Gl.GL_SRC_ALPHA, Gl.GL_ONE_MINUS_SRC_ALPHA);
			Sprite.lastBlendType = AlphaOptions.normal;
			lastUsedColor = new float[]{0,0,0,1f};
			Gl.glMaterialfv(Gl.GL_FRONT, Gl.GL_DIFFUSE, lastUsedColor);

			foreach (Sprite s in spritesList) {
				s.drawShadow();
			}
		}
		
		/// <summary>
		/// Converts the 0 to 255 channels to 0 to 1 and draws one untextured line at depth 100 with
		/// normal blending. Texturing is re-enabled afterwards for the sprites that follow.
		/// </summary>
		public static void DrawLine(PointF p1, PointF p2, Color color) {
			float r = ((float)color.R) / 255; 
			float g = ((float)color.G) / 255; 
			float b = ((float)color.B) / 255; 
			float a = ((float)color.A) / 255; 
			colorTemp[0] = r;
			colorTemp[1] = g;
			colorTemp[2] = b;
			colorTemp[3] = a;
		    Gl.glBlendFunc(Gl.GL_SRC_ALPHA, Gl.GL_ONE_MINUS_SRC_ALPHA);
		    Gl.glDisable(Gl.GL_TEXTURE_2D);
		    Gl.glBegin(Gl.GL_LINES);
		        Gl.glMaterialfv(Gl.GL_FRONT, Gl.GL_DIFFUSE, colorTemp);
		        Gl.glVertex3f(p1.X, p1.Y, Sprite.defaultAlt);
		        Gl.glVertex3f(p2.X, p2.Y, Sprite.defaultAlt);
		    Gl.glEnd();
		    Gl.glEnable(Gl.GL_TEXTURE_2D);
		}
		
		/// <summary>
		/// Outlines rect with four DrawLine calls, in the order top, right, bottom and left edge.
		/// </summary>
		public static void DrawRect(RectangleF rect, Color color) {
			DrawLine(new PointF(rect.Left, rect.Top), new PointF(rect.Right, rect.Top), color);
			DrawLine(new PointF(rect.Right, rect.Top), new PointF(rect.Right, rect.Bottom), color);
			DrawLine(new PointF(rect.Right, rect.Bottom), new PointF(rect.Left, rect.Bottom), color);
			DrawLine(new PointF(rect.Left, rect.Bottom), new PointF(rect.Left, rect.Top), color);
		}

		/// <summary>
		/// Sets the blend mode and colour only when they differ from the cache, then emits the quad
		/// with the offsets from updateVerticesPosition, so that method must already have run this
		/// frame.
		/// </summary>
		public virtual void draw() {
			if (!this.visible) return;
			
			// reverse always re-enters the switch because it draws an extra pass. The other modes
			// re-enter only when the mode changes.
			if (Sprite.lastBlendType != this.alphaOption || this.alphaOption == AlphaOptions.reverse) {
				switch(this.alphaOption){	    	
				case AlphaOptions.normal:			Gl.glBlendFunc(Gl.GL_SRC_ALPHA, Gl.GL_ONE_MINUS_SRC_ALPHA);	break;
				case AlphaOptions.addition:			Gl.glBlendFunc(Gl.GL_SRC_ALPHA, Gl.GL_ONE);					break;
				case AlphaOptions.multiple:			Gl.glBlendFunc(Gl.GL_ZERO, Gl.GL_SRC_COLOR);				break;
				case AlphaOptions.inversedMultiple:	Gl.glBlendFunc(Gl.GL_ZERO, Gl.GL_ONE_MINUS_SRC_COLOR);		break;
				// The first pass uses GL_ONE_MINUS_DST_COLOR, GL_ZERO with white diffuse, so the
				// framebuffer becomes texel colour times (1 - destination), which inverts the
				// background under white texels. Blending then returns to normal and the regular
				// draw at the end lays the sprite over it, so the cache records normal.
				case AlphaOptions.reverse:			
					Gl.glBlendFunc(Gl.GL_ONE_MINUS_DST_COLOR, Gl.GL_ZERO);
					Gl.glMaterialfv(Gl.GL_FRONT, Gl.GL_DIFFUSE, Sprite.colorWhite);
					this.PutVertices(this.renderX, this.renderY, this.ulOffX, this.ulOffY, this.urOffX, this.urOffY);
					Gl.glBlendFunc(Gl.GL_SRC_ALPHA, Gl.GL_ONE_MINUS_SRC_ALPHA);	
					break;
				}
				
				Sprite.lastBlendType = (this.alphaOption == AlphaOptions.reverse) ? AlphaOptions.normal : this.alphaOption;
			}
			// Skips glMaterialfv when all four channels equal the colour last sent.
			if (color[0] != lastUsedColor[0] || color[1] != lastUsedColor[1] || color[2] != lastUsedColor[2] || color[3] != lastUsedColor[3]) {
				Gl.glMaterialfv(Gl.GL_FRONT, Gl.GL_DIFFUSE, color);
				lastUsedColor = color;
			}
			
			// Altitudes between -20 and 0 fade the sprite to alpha × 0.5·(1 + altitude/20). So -10
			// gives a quarter of its alpha, and values near 0 give about half.
			if (altitude < 0 && altitude > -20) {
				colorTemp[0] = color[0];
				colorTemp[1] = color[1];
				colorTemp[2] = color[2];
				colorTemp[3] = color[3] * 0.5f * (1 + altitude / 20.0f);
				Gl.glMaterialfv(Gl.GL_FRONT, Gl.GL_DIFFUSE, colorTemp);
				lastUsedColor = colorTemp;
			}
			
			this.PutVertices(this.renderX, this.renderY, this.ulOffX, this.ulOffY, this.urOffX, this.urOffY);
		}
		
		/// <summary>
		/// The shadow is black with the sprite's alpha in OffScreenRendering mode, or alpha × 0.4
		/// in Sprite mode, so alpha 1 gives 0.4. Invisible, shadowless and negative-altitude
		/// sprites are skipped. The quad reuses the sprite's UVs, so the shadow keeps the frame's
		/// silhouette.
		/// </summary>
		public virtual void drawShadow() {
			if(!this.visible || !this.hasShadow || this.altitude < 0) return;
			
			if (sample.shadowMode == ShadowMode.OffScreenRendering && lastUsedColor[3] != this.Alpha) {
				colorTemp[0] = colorTemp[1] = colorTemp[2] = 0.0f;
				colorTemp[3] = this.Alpha;
				Gl.glMaterialfv(Gl.GL_FRONT, Gl.GL_DIFFUSE, colorTemp);
			} else if (sample.shadowMode == ShadowMode.Sprite && lastUsedColor[3] != this.Alpha * Sprite.shadowAlpha) {
				colorTemp[0] = colorTemp[1] = colorTemp[2] = 0.0f;
				colorTemp[3] = this.Alpha * Sprite.shadowAlpha;
				Gl.glMaterialfv(Gl.GL_FRONT, Gl.GL_DIFFUSE, colorTemp);
			}
			lastUsedColor = colorTemp;
			this.PutVertices(this.shadowRenderX, this.shadowRenderY, this.sUlOffX, this.sUlOffY, this.sUrOffX, this.sUrOffY);
		}

		/// <summary>
		/// Emits one quad from a centre and two corner offsets. Centre minus upperRight and centre
		/// minus upperLeft are the lower-left and lower-right corners; centre plus upperRight and
		/// centre plus upperLeft are the upper ones. The lower corners take uvBottom and the upper
		/// ones uvTop, with left and right u on the matching sides. A negative scale swaps these
		/// and mirrors the image.
		/// </summary>
		protected virtual void PutVertices(float centerX, float centerY, float upperLeftX, float upperLeftY, float upperRightX, float upperRightY) {
#region texbind
		    if (Sprite.lastUsedTexture != this.texID) {
		        Gl.glBindTexture(Gl.GL_TEXTURE_2D, this.texID);
		    }
		    
		    Sprite.lastUsedTexture = this.texID;

		    Gl.glBindTexture(Gl.GL_TEXTURE_2D, this.texID);
#endregion

		    Gl.glBegin(Gl.GL_QUADS);
		    Gl.glTexCoord2f(uvLeft, uvBottom);
		    Gl.glVertex3f(centerX - upperRightX, centerY - upperRightY, z);
		    Gl.glTexCoord2f(uvRight, uvBottom);
		    Gl.glVertex3f(centerX - upperLeftX, centerY - upperLeftY, z);
		    Gl.glTexCoord2f(uvRight, uvTop);
		    Gl.glVertex3f(centerX + upperRightX, centerY + upperRightY, z);
		    Gl.glTexCoord2f(uvLeft, uvTop);
		    Gl.glVertex3f(centerX + upperLeftX, centerY + upperLeftY, z);
		    Gl.glEnd();
		}
		/// <summary>
		/// Removes the sprite from spritesList, so it is no longer updated or drawn; its texture
		/// stays loaded. Removal matches by reference, and a second call does nothing.
		/// </summary>
		public void Dispose() {
			Sprite.spritesList.Remove(this);
		}
	
		/// <summary>
		/// Frame table for one texture, with sizes in pixels and UVs as fractions of the padded
		/// texture. The texture must already be in texIdToTexture, or construction throws
		/// KeyNotFoundException.
		/// </summary>
		public class SpritePattern {
		    private int texId;
		    private int nPat;
		    private Size[] patternSizes;
		    private RectangleF[] patternUvs;
		    
		    public SpritePattern(int textureId, Rectangle[] patterns) {
		        texId = textureId;
		        nPat = patterns.Length;
		        SetPatterns(patterns);
		    }
	            
	        private void SetPatterns(Rectangle[] patterns) {
	            patternSizes = new Size[patterns.Length];
	            patternUvs = new RectangleF[patterns.Length];
	            for (int i = 0; i < patterns.Length; i++) {
	                patternSizes[i] = patterns[i].Size;
	                
	                // Dividing by the padded size turns pixel rectangles into UVs. Bomb frame 0 at
	                // (256, 256, 64, 64) on a 1024x1024 texture gives (0.25, 0.25, 0.0625,
	                // 0.0625).
	                float uvLeft = (float)patterns[i].Left / Sprite.texIdToTexture[texId].Width;
	                float uvTop = (float)patterns[i].Top / Sprite.texIdToTexture[texId].Height;
	                float uvRenderWidth = (float)patterns[i].Width / Sprite.texIdToTexture[texId].Width;
	                float uvRenderHeight = (float)patterns[i].Height / Sprite.texIdToTexture[texId].Height;
	                patternUvs[i] = new RectangleF(uvLeft, uvTop, uvRenderWidth, uvRenderHeight);
	            }
	        }
		    
		    public int TextureID {
		        get { return texId; }
		    }
		    
		    public int NumPattern {
		        get { return nPat; }
		    }
		    
		    /// <summary>
		    /// n must be within 0 to NumPattern - 1. The Sprite pattern setter keeps it there by
		    /// wrapping.
		    /// </summary>
		    public Size GetPatternSize(int n) {
		        return patternSizes[n];
		    }
		    
		    public RectangleF GetUvData(int n) {
		        return patternUvs[n];
		    }
		}
	}
}
