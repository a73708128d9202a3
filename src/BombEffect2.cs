namespace sample
{
	/// <summary>
	/// 爆発エフェクト（炎と、後に残る煙）
	/// </summary>
	class BombEffect2 : GameObject
	{
		/// <summary>炎のデフォルトのz座標</summary>
		public const float DEFAULT_FLASH_Z = 50f;
		/// <summary>煙のデフォルトのz座標</summary>
		public const float DEFAULT_SMOKE_Z = 40f;

		// 各スプライトのαブレンドタイプ
		private const AlphaOptions 
			FLASH_ALPHA_TYPE = AlphaOptions.addition;	// 炎
		/// <summary>
		/// Flash is drawn with additive blending at full alpha, so overlapping flames brighten
		/// rather than occlude each other.
		/// </summary>
		private const float FLASH_ALPHA = 1f;
		private const AlphaOptions
			SMOKE_ALPHA_TYPE = AlphaOptions.multiple;	// 煙
		private const float SMOKE_ALPHA = 1f;
		/// <summary>
		/// The smoke starts at 70% of the flame size; with mag 2 the smoke begins at 1.4.
		/// </summary>
		private const float SMOKE_FLASH_RATIO = 0.7f;	// 煙の炎に対する大きさの比

		private float vx;			//	x方向速度
		private float vy;			//	y方向速度
		/// <summary>
		/// Applied once per pattern step to both sprites, so after n steps the size is mag *
		/// scaller^n; with scaller 1 the size stays fixed.
		/// </summary>
		private float scaller;	// パターンごとの拡大率

		private Sprite flash;		//	爆炎
		private Sprite smoke;		//	爆煙

		private int counter;        // フレーム数カウンタ
		private int interval;		// スプライトパターンを変更するフレーム間隔
		private int nPat;			// 表示したパターンの数
		private int maxPat;     // 最大パターン数（これを超えたら後は煙だけ残して消す）
		/// <summary>
		/// Smoke lags the flame by this many pattern steps, so the smoke animation ends smokeDelay
		/// steps after the flame ends.
		/// </summary>
		private readonly int smokeDelay;  // 煙を表示し始めるパターン

		/// <summary>
		/// 爆発エフェクト
		/// エフェクト後煙を残し、自分は消滅する
		/// </summary>
		/// <param name="priority">処理優先度（大きいほど先に処理される）</param>
		/// <param name="delay">発生までの時間（カウンタ計測時間のフレーム数）</param>
		/// <param name="x">爆発所中心座標x</param>
		/// <param name="y">爆発所中心座標y</param>
		/// <param name="zFlash">爆炎のz座標</param>
		/// <param name="zSmoke">のこる煙のz座標</param>
		/// <param name="vx">飛ぶx方向速度</param>
		/// <param name="vy">飛ぶy方向速度</param>
		/// <param name="omega">爆炎角速度</param>
		/// <param name="mag">拡大率</param>
		/// <param name="scaller">拡大率の定数倍</param>
		/// <param name="type">爆発の種類</param>
        public BombEffect2(
				int priority, int delay,
				float x, float y,
				float zFlash, float zSmoke,
				float vx, float vy, float omega,
				float mag, float scaller,
				BombType type)
            : base(priority, delay)
        {
            this.x = x;
            this.y = y;
			this.vx = vx;
			this.vy = vy;
			this.scaller = scaller;
			flash = new Sprite(x, y, zFlash,
				BombData.spritePattern[type], 0, Functions.rand(360),
				FLASH_ALPHA, FLASH_ALPHA_TYPE,
				mag, mag, true);
			smoke = new Sprite(x, y, zSmoke,
				BombData.smokePattern[type], 0, Functions.rand(360),
				SMOKE_ALPHA, SMOKE_ALPHA_TYPE,
				mag * SMOKE_FLASH_RATIO, mag * SMOKE_FLASH_RATIO);
			// Both sprites start hidden so nothing shows during the spawn delay; initialAction
			// reveals only the flame.
			flash.Visible = false;
			smoke.Visible = false;

			nPat = 0;
			maxPat= BombData.maxPattern[type];
			smokeDelay = 1;  // 常に１フレーム目から
			interval = BombData.interval[type];
			counter = 0;

			// Runs once when the delay expires, not at construction.
			initialAction = () =>
			{
				flash.Visible = true;
			};
            this.action = process;
			this.onDraw = update;
		}

		/// <summary>
		/// 炎だけ作る
		/// アルファブレンドが加算合成であることに注意!!
		/// </summary>
		/// <param name="delay">発生までの時間（カウンタ計測時間のフレーム数）</param>
		/// <param name="x">爆発所中心座標x</param>
		/// <param name="y">爆発所中心座標y</param>
		/// <param name="vx">飛ぶx方向速度</param>
		/// <param name="vy">飛ぶy方向速度</param>
		/// <param name="mag">拡大率</param>
		/// <param name="scaller">拡大率の定数倍</param>
		/// <param name="type">爆発の種類</param>
		public BombEffect2(int delay, float x, float y,
				float vx, float vy,
				float mag, float scaller,
				BombType type)
			: this(0, delay, x, y,
				DEFAULT_FLASH_Z, DEFAULT_SMOKE_Z, vx, vy, 0f, mag, scaller, type)
		{
		}

		/// <summary>
		/// 炎だけ作る
		/// アルファブレンドが加算合成であることに注意!!
		/// </summary>
		/// <param name="delay">発生までの時間（カウンタ計測時間のフレーム数）</param>
		/// <param name="x">爆発所中心座標x</param>
		/// <param name="y">爆発所中心座標y</param>
		/// <param name="angle">飛ぶ方向</param>
		/// <param name="velocity">飛ぶ速さ</param>
		/// <param name="mag">拡大率</param>
		/// <param name="scaller">拡大率の定数倍</param>
		/// <param name="type">爆発の種類</param>
		public BombEffect2(int delay, float x, float y,
				int angle, float velocity,
				float mag, float scaller,
				BombType type)
			: this(0, delay, x, y,
			DEFAULT_FLASH_Z, DEFAULT_SMOKE_Z,
			velocity * Functions.Cos(angle), velocity * Functions.Sin(angle), 0f,
			mag, scaller, type)
		{
		}

		/// <summary>
		/// 炎だけ作る
		/// </summary>
		/// <param name="delay">発生までの時間（カウンタ計測時間のフレーム数）</param>
		/// <param name="x">爆発所中心座標x</param>
		/// <param name="y">爆発所中心座標y</param>
		/// <param name="vx">飛ぶx方向速度</param>
		/// <param name="vy">飛ぶy方向速度</param>
		/// <param name="mag">効果範囲</param>
		public BombEffect2(int delay, float x, float y,
				float vx, float vy, float mag)
			: this(0, delay, x, y,
				DEFAULT_FLASH_Z, DEFAULT_SMOKE_Z,
				vx, vy, 0f,
				mag, 1f, BombType.small1)
		{
		}

		/// <summary>
		/// 炎だけ作る
		/// </summary>
		/// <param name="delay">発生までの時間（カウンタ計測時間のフレーム数）</param>
		/// <param name="x">爆発所中心座標x</param>
		/// <param name="y">爆発所中心座標y</param>
		/// <param name="angle">飛ぶ方向</param>
		/// <param name="velocity">飛ぶ速さ</param>
		/// <param name="mag">効果範囲</param>
		public BombEffect2(int delay, float x, float y,
				int angle, float velocity, float mag)
			: this(0, delay, x, y,
				DEFAULT_FLASH_Z, DEFAULT_SMOKE_Z,
				velocity * Functions.Cos(angle), velocity * Functions.Sin(angle), 0f,
				mag, 1f, BombType.small1)
		{
		}

		/// <summary>
		/// 炎だけ作る
		/// デバッグ用
		/// </summary>
		/// <param name="x">爆発所中心座標x</param>
		/// <param name="y">爆発所中心座標y</param>
		/// <param name="vx">飛ぶx方向速度</param>
		/// <param name="vy">飛ぶy方向速度</param>
		public BombEffect2(float x, float y,
				float vx, float vy)
			: this(0, 0, x, y,
				DEFAULT_FLASH_Z, DEFAULT_SMOKE_Z,
				vx, vy, 0f,
				1f, 1, BombType.small1)
		{
		}

		/// <summary>
		/// 炎だけ作る
		/// デバッグ用
		/// </summary>
		/// <param name="x">爆発所中心座標x</param>
		/// <param name="y">爆発所中心座標y</param>
		/// <param name="angle">飛ぶ方向</param>
		/// <param name="velocity">飛ぶ速さ</param>
		public BombEffect2(float x, float y,
				int angle, float velocity)
			: this(0, 0, x, y,
				DEFAULT_FLASH_Z, DEFAULT_SMOKE_Z,
				velocity * Functions.Cos(angle), velocity * Functions.Sin(angle), 0f,
				1f, 1, BombType.small1)
		{
		}

		/// <summary>
		/// 炎だけ作る
		/// </summary>
		/// <param name="priority">処理優先度（大きいほど先に処理される）</param>
		/// <param name="delay">発生までの時間（カウンタ計測時間のフレーム数）</param>
		/// <param name="x">爆発所中心座標x</param>
		/// <param name="y">爆発所中心座標y</param>
		/// <param name="zFlash">爆炎のz座標</param>
		/// <param name="zSmoke">のこる煙のz座標</param>
		/// <param name="vx">飛ぶx方向速度</param>
		/// <param name="vy">飛ぶy方向速度</param>
		/// <param name="omega">爆炎角速度</param>
		/// <param name="mag">拡大率</param>
		/// <param name="scaller">拡大率の定数倍</param>
		/// <param name="altitude">爆炎のy方向大きさ</param>
		/// <param name="type">爆発の種類</param>
		public BombEffect2(
				int priority, int delay,
				float x, float y,
				float zFlash, float zSmoke,
				float vx, float vy, float omega,
				float mag, float scaller,
				float altitude,
				BombType type)
			: this (priority, delay, x, y,
				zFlash, zSmoke,
				vx, vy, omega, mag, scaller,
				type)
        {
			// Runs after the chained constructor has created both sprites, so they are never null
			// here.
			flash.Altitude = altitude;
			smoke.Altitude = altitude;
        }

		/// <summary>
		/// 爆炎のy方向の大きさ、つまり表示系サイズ
		/// </summary>
		public float Altitude
		{
			get { return flash.Altitude; }
			// Setting this keeps flame and smoke heights in step; the getter reads only the flame.
			set { flash.Altitude = smoke.Altitude = value; }
		}

		/// <summary>
		/// 爆発エフェクト
		/// エフェクト後煙を残し、自分は消滅する
		/// </summary>
		void process()
		{
			// Moving before animating means the position used for drawing already includes this
			// frame's velocity.
			move();
			animate();
		}  // private void process()

		/// <summary>
		/// 炎を移動する
		/// </summary>
		private void move()
		{
			// Velocity is constant; there is no drag, so the effect drifts until it dies.
			x += vx;
			y += vy;
		}  // private void move()

		/// <summary>
		/// 炎の拡大アニメーションの生成
		/// パターン、大きさの変更
		/// 毎フレーム呼ばれる
		/// </summary>
		private void animate()
		{
			// パターン、大きさ
			if (counter == interval)
			{
				// One pattern step happens every interval+1 frames, since the counter runs
				// 0..interval inclusive; small1 with interval 2 steps every 3 frames.
				if (nPat < maxPat) // 炎

				{
					flash.pattern++;
					flash.magniX *= scaller;
					flash.magniY *= scaller;
				}
				else if (nPat == maxPat)
				{
					// With maxPat 15 the flame shows patterns 0..15 and is hidden on step 15,
					// after which only smoke remains.
					flash.Visible = false;
				}

				// Smoke appears on step 1 and starts advancing from step 2, so it shows its first
				// pattern for one step.
				if (nPat == smokeDelay)
				{
					smoke.Visible = true;
				}

				// Smoke advances for steps smokeDelay+1 through maxPat+smokeDelay-1; with maxPat
				// 15 and smokeDelay 1 that is steps 2..15.
				if (nPat > smokeDelay && nPat < maxPat + smokeDelay)   // 煙
				{
					smoke.pattern++;
					smoke.magniX *= scaller;
					smoke.magniY *= scaller;
				}

				// 煙の終了に伴って自分を消滅する
				else if (nPat == maxPat + smokeDelay)
				{
					// The object dies only when the smoke finishes, at step maxPat+smokeDelay (16
					// for small1), about 51 frames in total.
					smoke.Visible = false;
					Die();
				}

				// フレームリセット、インデックスのインクリメント
				counter = 0;							
				nPat++;
			}
			else
			{
				counter++;
			}
		}  // private void animate()

		/// <summary>
		/// Runs at draw time and copies the object's position onto both sprites, so the sprites
		/// follow move() without their own velocity.
		/// </summary>
		private void update()
		{
			// 炎の位置情報をセット
			flash.X = x;
			flash.Y = y;

			// Checked every frame, so switching smoke off mid-effect hides the smoke already
			// shown; the animation still runs and Die still fires on schedule.
			if (sample.smokeMode == sample.SmokeRenderingMode.Off)
			{
				smoke.Visible = false;
			}

			// 煙の位置情報をセット
			smoke.X = x;
			smoke.Y = y;
		}  // private void update()

		/// <summary>
		/// Both sprites are disposed here, so nothing may touch flash or smoke after deadFlag is
		/// set.
		/// </summary>
		protected override void Die()
		{
			deadFlag = true;
			flash.Dispose();
			smoke.Dispose();
		}  // protected override void Die()
	}  // class BombEffect2 : GameObject
}
