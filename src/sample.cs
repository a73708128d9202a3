/*
 * Starts the game and runs its frame loop, and defines three game objects: a straight player shot,
 * a short sprite effect that grows, fades and drifts, and a homing laser drawn as a ribbon of
 * quads. Main builds one sample instance, whose constructor prepares save folders, settles
 * fullscreen and vsync, and opens the OpenGL window. Run then sets up GL, sprites, input and the
 * title scene, and loops until Quit sets done. Each frame polls events, updates input and sound,
 * handles pause and continue, advances the scene and objects, paces to 60 FPS and draws. The
 * projection depends on Rotate and clipped, and DrawGLScene briefly unrotates it to capture
 * shadows.
 */
using System.IO;
using System.Text.RegularExpressions;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Drawing;
using System.Windows.Forms;

using SdlDotNet.Core;
using SdlDotNet.Graphics;
using SdlDotNet.Input;
using SdlDotNet.Audio;
using Tao.OpenGl;
using Tao.Platform.Windows;

using sample.Scenes;

namespace sample {
	/// <summary>
	/// Holds window, timing and save-path state for the running game.
	/// </summary>
	class sample {
#region 定数表
		/// <summary>
		/// Window size in pixels; ResizeWindow centres the viewport inside it, and the shadow copy
		/// in DrawGLScene uses windowWidth to find the viewport's left edge.
		/// </summary>
		private int windowWidth = 640;
		private int windowHeight = 480;

		/// <summary>
		/// Play area in world units, used as the orthographic bounds; its 360 by 480 size matches
		/// the 360 by 480 viewport that an unrotated 640 by 480 window gets, so one unit is one
		/// pixel. Left also places the fps digits and the shadow copy offset.
		/// </summary>
		public static Rectangle clipped = new Rectangle(60, 0, 360, 480);

		//視野比
		const double aspect = 4.0 / 3.0;
		const int screenBpp = 32;

		//画面幅と画面高さ
		public const int screenWidth = 480;
		public const int screenHeight = 480;

		/// <summary>
		/// Passed to glOrtho as its near and far values, so eye-space depths from -200 to 200 are
		/// kept; NEAR is also the depth of the fps digits.
		/// </summary>
		public const float FAR = -200f;
		public const float NEAR = 200f;

		//60FPS
		const int FPSlimit = 60;
		//フレーム間の理想時間
		const double interval = 1000.0 / FPSlimit;
		/// <summary>
		/// Set by Main before Run and cleared after Run returns.
		/// </summary>
		public static sample MainObject;
#endregion

		/// <summary>
		/// With OffScreenRendering, DrawGLScene renders shadows first and copies them into
		/// backTexture before drawing sprites.
		/// </summary>
		public static ShadowMode shadowMode = ShadowMode.OffScreenRendering;
		public enum SmokeRenderingMode
		{
			Off, InversedMultiple
		}
		public static SmokeRenderingMode smokeMode = SmokeRenderingMode.InversedMultiple;
		int viewportWidth, viewportHeight;
		public static string configDirPath;
		public static string configFilePath;
		public static string AppdataPath { get; private set; }
		public static string ButtonConfigfilePath { get; private set; }
		public static string ReplaySaveDirPath { get; private set; }
		public static string RankingDirPath { get; private set; }
		static bool isFullscreen = false;
		/// <summary>
		/// GL texture name that receives the shadow copy each frame; under GL's rules it must be
		/// large enough for the copied region, which reaches x 420 and y 480 with the defaults.
		/// </summary>
		public static int backTexture;

		/// <summary>
		/// Loop flag for Run; only Quit sets it, and Quit runs both on the SDL quit event and when
		/// the start dialog is cancelled.
		/// </summary>
		bool done;
		int rotate;
		public int Rotate {
			get { return rotate; }
			set {
				// Snaps toward zero to a multiple of 90, then wraps once: 135 gives 90, -100 gives
				// -90 and then 270, and 450 gives 90. Because only one wrap is applied, snapped
				// values outside -360 to 630 stay out of the 0 to 270 range.
				rotate = value - value % 90;
				if(rotate < 0) {
					rotate += 360;
				} else if(rotate >= 360) {
					rotate -= 360;
				}
				// The projection is rebuilt at once, which is what lets DrawGLScene change Rotate
				// temporarily mid-frame; ResizeWindow ignores its event argument, so null is
				// passed.
				ResizeWindow(this, null);
			}
		}
		bool vsync;
		bool nowait;	//非ブロッキングのキー入力を行うかどうか
		/// <summary>
		/// Counts only frames in which scene and object logic ran, so paused frames and continue
		/// frames are not counted.
		/// </summary>
		uint totalFrames;
		/// <summary>
		/// Start time of the current one-second fps window, in stopwatch milliseconds.
		/// </summary>
		double prevTime;
		uint frames;
		/// <summary>
		/// Stopwatch time in milliseconds before which the next frame may not start; it is used
		/// only when neither vsync nor nowait is set.
		/// </summary>
		double nextTime;


		public Scenes.SceneManager sceneManager;
		Pause pause;
		public static Random random;
		/// <summary>
		/// Records the desktop resolution before any video mode is set, so that after Run ends a
		/// fullscreen session that left a different resolution can switch back.
		/// </summary>
		public static void Main(string[] args) {
			//画面の幅と高さを取得
			Video.Initialize();
			Size defaultScreenSize = new Size(VideoInfo.ScreenWidth, VideoInfo.ScreenHeight);

			//メインオブジェクト
			MainObject = new sample(args);
			MainObject.Run();
			MainObject = null;

			//終了時に画面を戻す
			if(isFullscreen)
				if(VideoInfo.ScreenWidth != defaultScreenSize.Width || VideoInfo.ScreenHeight != defaultScreenSize.Height)
					Video.SetVideoMode(defaultScreenSize.Width, defaultScreenSize.Height);
		}
		/// <summary>
		/// All setup happens here, including the start dialog and window creation; if the dialog is
		/// cancelled, done is already true and Run returns at once.
		/// </summary>
		public sample(string[] args) {
			Initialize(args);
		}

		int counter;
		TimePerFrameRecorder glDrawRecorder, glShadowRecorder;
		/// <summary>
		/// GL state, textures and the viewport are prepared before input, saved rankings and
		/// options are loaded, then the title scene is created and the loop runs until done;
		/// textures are freed after the loop.
		/// </summary>
		public void Run() {
			// done can already be set by a cancelled start dialog, and in that case no GL setup is
			// attempted.
			if(done)
				return;

			InitGL();
			Sprite.Init();
			ResizeWindow(this, new VideoResizeEventArgs(windowWidth, windowHeight));
			Input.Init();
			Ranking.loadRanking();
			Option.loadSettings();

			//フレームレートに使う
			frames = 0;
			Stopwatch stopwatch = new Stopwatch();
			// The first frame may start one interval after the stopwatch starts.
			nextTime = interval;
			stopwatch.Start();
			float fps = 0f;

			//fpsの表示
			fpsDisplay = new Sprite[7];
			// One sprite per character of a string such as 59.9fps, placed 10 units apart; DrawFps
			// rewrites their glyphs and x positions every frame.
			for(int i = 0; i < fpsDisplay.Length; i++) {
				fpsDisplay[i] = new Sprite(100f + i * 10f, 469f, NEAR, Sprite.Font01Gray, 0, false);
			}

			//シーンのスタック
			Stack<int> scenesStack = new Stack<int>();

			//フラグ類

			bool pause_flag = false;//ポーズ
			bool isPausing_mayBeExistedPauseObj = false;//ポーズ内だが、ポーズオブジェクトが残っている時
			SplinterManager.Setup(GameVariables.MaxSplinters);

			/*------------------Start-Menu------------------*/

			sceneManager = new Scenes.SceneManager(new Scenes.TitleScene());

			/*-------------------メインループ-------------------*/
			
			bool isFpsDisplay = false;
			while(!done) {
				while(Events.Poll());

				Input.inputState.Clear();
				Input.inputState.Update(); //キー入力情報の更新。

				SoundManager.Update();


				//ポーズキーが押されていて、シーンがスタートシーンで、コンティニュー中でなければ
				if(!pause_flag && Input.inputState.Button[(int)Button.Pause] == (uint)Button.pressed && sceneManager.Current is Scenes.StageScene && Continue.Singleton == null) {
					// pause_flag stays set until the Pause object raises ResumeEvent, whose
					// handler clears it; a new Pause object is created each time pausing starts.
					pause_flag = !pause_flag;
					pause = new Pause();
					pause.ResumeEvent += (sender, e) => { pause_flag = false; };
				}


				//コンティニュー処理
				if(!pause_flag && Continue.Singleton != null) {
					// While a continue prompt exists, it gets updated instead of the scene and
					// objects, which the block below skips.
					Continue.Singleton.Update();
				}


				//ポーズ処理
				if(pause_flag && !isPausing_mayBeExistedPauseObj)
					pause.process();

				//ポーズされていない時だけ、ゲームの処理
				if(!pause_flag || isPausing_mayBeExistedPauseObj) {

					//コンティニュー状態でなければ、シーンの移行とオブジェクトの処理
					if(Continue.Singleton == null) {
						sceneManager.GoNext();

						GameObject.Tick();

						SplinterManager.Tick();
						totalFrames++;
					}
				}


				isPausing_mayBeExistedPauseObj = false;


				if(Input.inputState.FpsDisplaySwitchKey == (uint)Button.pressed) {
					isFpsDisplay = !isFpsDisplay;
				}

				//高速化のため
				if(!vsync && !nowait) {
					// Busy-waits with Sleep(0) until nextTime. If it had to wait, nextTime moves
					// on by exactly one interval (about 16.67 ms) to keep a steady cadence. If the
					// frame was already late, nextTime restarts from now, so lost time is not made
					// up by a burst of fast frames: with nextTime at 33.3 and a late arrival at
					// 40, the new nextTime is 56.7.
					bool isFrameSkip = false;
					while(stopwatch.Elapsed.TotalMilliseconds < nextTime) {
						isFrameSkip = true;
						Thread.Sleep(0);
					}
					if(isFrameSkip) {
						nextTime += interval;
					} else {
						nextTime = stopwatch.Elapsed.TotalMilliseconds + interval;
					}
				}

				// DrawFps only changes glyphs, positions and visibility; the digits are drawn by
				// DrawGLScene together with every other sprite.
				DrawFps(fps, isFpsDisplay);

				DrawGLScene();

				//フレームレートを求めてタイトルバーに表示させる。
				frames++;
				// Once more than a second has passed, fps is the frame count divided by the
				// elapsed seconds, so 61 frames over 1016 ms gives about 60.0; the window then
				// restarts.
				if(stopwatch.Elapsed.TotalMilliseconds - prevTime > 1000) {
					fps = (float)(frames / ((stopwatch.Elapsed.TotalMilliseconds - prevTime) / 1000.0));
					Video.WindowCaption = "versh - FPS : " + fps.ToString("f1");

					prevTime = stopwatch.Elapsed.TotalMilliseconds;
					frames = 0;
				}
			}

			//glテクスチャを解放
			Sprite.deleteAllTextures();
		}

		/// <summary>
		/// Creates the save folders under the user's application data folder, settles fullscreen
		/// and vsync from the saved file, the start dialog and command-line switches, then opens
		/// the window and sets up sound.
		/// </summary>
		public void Initialize(string[] args) {
			string defaultVersionName = "versh_0100";

			AppdataPath = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "QUALANOR"), defaultVersionName);
			// If either caught failure occurs while creating folders, a message box is shown and
			// the process ends with exit code 1 before any path below is used.
			try {
				if(!Directory.Exists(AppdataPath)) {
					Directory.CreateDirectory(AppdataPath);
				}
				configDirPath = Path.Combine(AppdataPath, "config");
				if(!Directory.Exists(configDirPath)) {
					Directory.CreateDirectory(configDirPath);
				}
				ReplaySaveDirPath = Path.Combine(AppdataPath, "replay");
				if(!Directory.Exists(ReplaySaveDirPath)) {
					Directory.CreateDirectory(ReplaySaveDirPath);
				}
				RankingDirPath = Path.Combine(AppdataPath, "record");
				if(!Directory.Exists(RankingDirPath)) {
					Directory.CreateDirectory(RankingDirPath);
				}
			} catch(IOException e) {
				System.Windows.Forms.MessageBox.Show(e.Message, "Initialization error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				Environment.Exit(1); ;
			} catch(UnauthorizedAccessException e) {
				System.Windows.Forms.MessageBox.Show(e.Message, "Initialization error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				Environment.Exit(1);
			}
			configFilePath = Path.Combine(configDirPath, "system.conf");
			ButtonConfigfilePath = Path.Combine(configDirPath, "button.conf");
			string programOption_config_path = Path.Combine(configDirPath, "programOption.txt");


			//引数がなく、FEGSversh.exeから直接起動された場合
			if(args.Length == 0) {
				// Only lines that begin with FULLSCREEN= or VSYNC= followed by 0 or 1 count, in
				// any letter case; a 1 sets the flag, a 0 leaves it unchanged, and other lines are
				// ignored.
				if(File.Exists(programOption_config_path)) {
					using(FileStream fs = new FileStream(programOption_config_path, FileMode.Open))
					using(StreamReader sr = new StreamReader(fs)) {
						//設定ファイルから読み取り
						Regex r_fullscreen = new Regex(@"^FULLSCREEN=[01]", RegexOptions.IgnoreCase);
						Regex r_vsync = new Regex(@"^VSYNC=[01]", RegexOptions.IgnoreCase);
						while(!sr.EndOfStream) {
							string line = sr.ReadLine();
							Match m = r_fullscreen.Match(line);
							if(m.Success) {
								if(m.Value[m.Length - 1] == '1') {
									isFullscreen = true;
								}
								continue;
							}
							m = r_vsync.Match(line);
							if(m.Success) {
								if(m.Value[m.Length - 1] == '1') {
									vsync = true;
								}
								continue;
							}
						}
					}
				}
				// The dialog starts from the saved values, and its choices replace them; they are
				// written back with FileMode.Create, which overwrites the file.
				StartOption start_option = new StartOption();
				start_option.IsFullscreenMode = isFullscreen;
				start_option.IsVsyncEnabled = vsync;
				System.Windows.Forms.DialogResult dr = start_option.ShowDialog();
				if(dr == System.Windows.Forms.DialogResult.Cancel) {
					//DialogResultがCancel（つまりExitボタンが押された）なら終了する
					Quit(this, new QuitEventArgs());
					// Returning here skips window creation; Quit has set done, so Run exits before
					// it touches GL.
					return;
				}
				isFullscreen = start_option.IsFullscreenMode;
				vsync = start_option.IsVsyncEnabled;
				using(FileStream fs = new FileStream(programOption_config_path, FileMode.Create)) {
					using(StreamWriter sw = new StreamWriter(fs)) {
						sw.WriteLine("FULLSCREEN={0}", isFullscreen ? 1 : 0);
						sw.WriteLine("VSYNC={0}", vsync ? 1 : 0);
					}
				}
				start_option.Dispose();
				// Lets Mono take the closed dialog off the screen before the game window opens.
				System.Windows.Forms.Application.DoEvents();
			}
			bool isHardwareBlit = VideoInfo.HasHardwareBlits;

			//引数を処理
			foreach(string str in args) {
				// Switches are applied after the dialog and can only turn options on: -f must
				// match exactly, while any argument that contains -vsync, such as --vsync, enables
				// vsync.
				if(str.Equals("-f")) {
					isFullscreen = true;
				} else if(str.Contains("-vsync")) {
					vsync = true;
				}
			}
			Events.Quit += new EventHandler<QuitEventArgs>(Quit);
			Video.WindowIcon(new System.Drawing.Icon("icon.ico"));
			// GL attributes must be set before SetVideoMode creates the GL context. Swap control
			// is left off here because InitGL sets the swap interval from vsync.
			Video.GLSetAttribute(OpenGLAttr.RedSize, 8);
			Video.GLSetAttribute(OpenGLAttr.GreenSize, 8);
			Video.GLSetAttribute(OpenGLAttr.BlueSize, 8);
			Video.GLSetAttribute(OpenGLAttr.AlphaSize, 8);
			Video.GLSetAttribute(OpenGLAttr.DoubleBuffer, 1);
			Video.GLSetAttribute(OpenGLAttr.SwapControl, 0);
			Video.SetVideoMode(windowWidth, windowHeight, screenBpp, false, true, isFullscreen, isHardwareBlit, true);
			if(isFullscreen) {
				SdlDotNet.Input.Mouse.ShowCursor = false;
			}

			//SDL_mixerの初期化
			SoundManager.Init();
			SoundManager.BGMVolume = 64;
			SoundManager.SEVolume = 64;

			GameVariables.Reset(GameLevel.Normal, (uint)Environment.TickCount, GameMode.Play);

			random = new Random();
			
		}


		/// <summary>
		/// Only sets done, so the current frame finishes before Run leaves its loop.
		/// </summary>
		public void Quit(object sender, QuitEventArgs e) {
			done = true;
		}

		/// <summary>
		/// Fits a centred viewport into the window and sets an orthographic projection over
		/// clipped, rotated by Rotate about the z axis. At 0 and 180 degrees the viewport is 3:4
		/// portrait: a 640 by 480 window gives 360 by 480 at x 140. At 90 and 270 it is 4:3: the
		/// same window's ratio is not greater than 4/3, so the viewport is 640 by 480 at 0,0.
		/// Ignores its arguments and always returns true.
		/// </summary>
		public bool ResizeWindow(object sender, VideoResizeEventArgs e) {
			if(Rotate % 180 == 0) {
				if(((double)windowWidth / windowHeight) > 1) {
					viewportHeight = windowHeight;
					viewportWidth = (int)(viewportHeight / aspect);
				} else {
					viewportWidth = windowWidth;
					viewportHeight = (int)(viewportWidth * aspect);
				}

				Gl.glViewport(windowWidth / 2 - viewportWidth / 2, windowHeight / 2 - viewportHeight / 2, viewportWidth, viewportHeight);
				Gl.glMatrixMode(Gl.GL_PROJECTION);
				Gl.glLoadIdentity();
				Gl.glRotatef(Rotate, 0f, 0f, 1f);
				// glOrtho takes bottom before top, so clipped.Top (0) maps to the viewport's
				// bottom edge and clipped.Bottom (480) to its top.
				Gl.glOrtho(clipped.Left, clipped.Right, clipped.Top, clipped.Bottom, FAR, NEAR);
				Gl.glMatrixMode(Gl.GL_MODELVIEW);
				Gl.glLoadIdentity();
			} else {
				if(((double)windowWidth / windowHeight) > aspect) {
					viewportHeight = windowHeight;
					viewportWidth = (int)(viewportHeight * aspect);
				} else {
					viewportWidth = windowWidth;
					viewportHeight = (int)(viewportWidth / aspect);
				}

				
				Gl.glViewport(windowWidth / 2 - viewportWidth / 2, windowHeight / 2 - viewportHeight / 2, viewportWidth, viewportHeight);
				Gl.glMatrixMode(Gl.GL_PROJECTION);
				Gl.glLoadIdentity();
				Gl.glRotatef(Rotate, 0f, 0f, 1f);
				Gl.glOrtho(clipped.Left, clipped.Right, clipped.Top, clipped.Bottom, FAR, NEAR);
				Gl.glMatrixMode(Gl.GL_MODELVIEW);
				Gl.glLoadIdentity();
			}

			return true;
		}

		/// <summary>
		/// Clears the screen, lets game objects draw, optionally renders shadows into backTexture
		/// and clears again, then draws all sprites, runs the post-draw hooks and swaps buffers.
		/// </summary>
		public void DrawGLScene() {
			Gl.glClear(Gl.GL_COLOR_BUFFER_BIT);
			Gl.glLoadIdentity();
			// With clipped.X at its default of 60 the shift is zero.
			Gl.glTranslatef(60 -clipped.X, 0f, 0f);
			
			GameObject.Draw();

			if(shadowMode == ShadowMode.OffScreenRendering) {
				//影を描く直前の回転状態を維持する
				int rotateBak = Rotate;
				// Shadows are drawn unrotated because Rotate's setter rebuilds the projection; the
				// copy below relies on the 0-degree viewport layout.
				Rotate = 0;	//横方向に戻す
				Sprite.drawAllShadow();
				//back_textureに、影を保存する
				Gl.glBindTexture(Gl.GL_TEXTURE_2D, backTexture);
				// Copies the viewport area into backTexture at x offset clipped.Left. With the
				// defaults the source starts at window x (640 - 360) / 2 = 140, the unrotated
				// viewport's left edge, and 360 by 480 pixels are copied.
				Gl.glCopyTexSubImage2D(Gl.GL_TEXTURE_2D, 0, clipped.Left, 0, (windowWidth - clipped.Width) / 2, 0, clipped.Width, clipped.Height);
				Rotate = rotateBak;
				// Discards the shadow pass from the back buffer, so the shadows remain only in
				// backTexture.
				Gl.glClear(Gl.GL_COLOR_BUFFER_BIT);
			}

			//影の上に本物のスプライトを描く
			Sprite.drawAllSprites();
			GameObject.PostDraw();

			Video.GLSwapBuffers();
		}


		private Sprite[] fpsDisplay;
		/// <summary>
		/// Formats fps three wide with one decimal, followed by fps, and turns each character into
		/// a glyph index by subtracting the space character: 59.9 gives 59.9fps, and '5' becomes
		/// 21. Values of 100 or more are capped at 99 so the text never exceeds seven characters,
		/// and a six-character result such as 5.0fps gets a leading space.
		/// </summary>
		private void DrawFps(float fps, bool enabled) {
			if(fps >= 100) {
				fps = 99f;
			}
			string fpsDisplayStr = string.Format("{0,3:f1}{1}", fps, "fps");
			if(fpsDisplayStr.Length < 7) {
				fpsDisplayStr = " " + fpsDisplayStr;
			}
			for(int i = 0; i < fpsDisplay.Length; i++) {
				fpsDisplay[i].pattern = fpsDisplayStr[i] - ' ';
				// x is recomputed from clipped.Left every frame, so the digits follow a moved play
				// area.
				fpsDisplay[i].X = clipped.Left + 100f + i * 10f;
				fpsDisplay[i].Visible = enabled;
			}
		}
		/// <summary>
		/// Sets the fixed GL state that all drawing uses: 2D texturing, linear magnification,
		/// clamped wrapping, smooth shading, a transparent black clear colour, one light and
		/// blending, then the swap interval. Run calls it after Initialize has settled vsync.
		/// </summary>
		public void InitGL() {
			//texture
			Gl.glEnable(Gl.GL_TEXTURE_2D);

			Gl.glTexParameteri(Gl.GL_TEXTURE_2D, Gl.GL_TEXTURE_MAG_FILTER, Gl.GL_LINEAR);
			Gl.glTexParameteri(Gl.GL_TEXTURE_2D, Gl.GL_TEXTURE_WRAP_S, Gl.GL_CLAMP);
			Gl.glTexParameteri(Gl.GL_TEXTURE_2D, Gl.GL_TEXTURE_WRAP_T, Gl.GL_CLAMP);

			Gl.glShadeModel(Gl.GL_SMOOTH);
			Gl.glClearColor(0, 0, 0, 0);

			Gl.glClearDepth(0);

			// A w component of 0 makes LIGHT0 directional, shining along the z axis.
			Gl.glLightfv(Gl.GL_LIGHT0, Gl.GL_POSITION, new float[4] { 0f, 0f, 300f, 0f });
			Gl.glEnable(Gl.GL_LIGHTING);
			Gl.glEnable(Gl.GL_LIGHT0);
			Gl.glMaterialfv(Gl.GL_FRONT_AND_BACK, Gl.GL_AMBIENT, new float[4] { 0f, 0f, 0f, 0f });
			Gl.glMaterialfv(Gl.GL_FRONT, Gl.GL_DIFFUSE, new float[4] { 1f, 1f, 1f, 1f });

			Gl.glEnable(Gl.GL_BLEND);
			Gl.glDisable(Gl.GL_DEPTH);

			float[] borderColor = { 0, 0, 0, 0 };
			Gl.glTexParameterfv(Gl.GL_TEXTURE_2D, Gl.GL_TEXTURE_BORDER_COLOR, borderColor);


			// 垂直同期コード
			// http://www.opengl.org/wiki/Swap_Interval
			if(GlExtensionLoader.IsExtensionSupported("WGL_EXT_swap_control")) {
				IntPtr proc = Wgl.wglGetProcAddress("wglSwapIntervalEXT");
				if(proc == IntPtr.Zero) {
					return;
				}
				if(vsync == false) {
					Wgl.wglSwapIntervalEXT(0);
				} else {
					Wgl.wglSwapIntervalEXT(1);
				}
			}
		}
	}

	/// <summary>
	/// Player shot that moves 16 units per frame along its angle, carrying a 20 by 60 collision
	/// rectangle built with its power; when it touches an enemy it spawns a hit effect and dies.
	/// </summary>
	class MyBullet : GameObject {

		const float speed = 8 * 2;
		const int WIDTH = 20;
		const int HEIGHT = 60;

		Sprite sprite;
		float vx, vy;
		colRectangle colRect;

		public MyBullet(int priority, int delay, float x, float y, float angle, float power, bool isMain)
			: base(priority, delay, new SizeF(WIDTH, WIDTH)) {
			this.x = x;
			this.y = y;

			vx = speed * Functions.Cos(angle);
			vy = speed * Functions.Sin(angle);

			sprite = new Sprite(x, y, 45f, Sprite.MyBullet, isMain ? 0 : 1, angle, 0.4f, AlphaOptions.addition, 1f, 1f, false);

			colRect = new colRectangle(new RectangleF(0f, 0f, WIDTH, HEIGHT), power);

			colRect.CenterX = x;
			colRect.CenterY = y;

			action = new Action(Move);
			onDraw = new Action(UpdateSprite);

		}

		private void Move() {
			x += vx;
			y += vy;

			colRect.CenterX = x;
			colRect.CenterY = y;

			ColType type;
			// Every enemy is tested. A Damaged result also plays the hit sound, Destroyed or
			// NotDamaged hit silently, and any other result lets the shot pass.
			foreach(Enemy enemy in Enemy.enemies) {
				type = enemy.isCollisioned(colRect);
				if(type == ColType.Damaged) {
					SoundManager.PlaySE(SoundManager.SEType.ShotHit1);
					hit();
				} else if(type == ColType.Destroyed || type == ColType.NotDamaged) {
					hit();
				}
			}

			if(isFrameOut()) {
				Die();
			}
		}

		virtual protected void hit() {
			// The random spread is centred on zero by subtracting 20 before scaling by a tenth,
			// and power starts at 1 plus a tenth of a random value.
			float targetAngle = (Functions.rand(41) - 20) / 10f;
			float targetPower = Functions.rand(6) / 10f + 1;
			new BombEffect1(0, 0, x, y + 0f, sprite.Z + 1, Sprite.HitEffect, 2, 5, targetAngle, 2.0f, 0, 0f, sprite.Alpha, sprite.AlphaOption, targetPower, 1f, false);
			Die();
		}
		/// <summary>
		/// Marks the object dead and releases its sprite.
		/// </summary>
		protected override void Die() {
			deadFlag = true;
			sprite.Dispose();
		}

		private void UpdateSprite() {
			sprite.X = x;
			sprite.Y = y;
		}

		private void DrawRect() {
			Sprite.DrawRect(colRect.Rect, Color.FromArgb(50, 255, 255, 255));
		}
	}

	/// <summary>
	/// Short effect whose sprite fades by 0.2, grows 1.3 times and moves 5.1 units along angle on
	/// each Move call; framecounter counts the calls, and Die is called on the call after it
	/// reaches 3.
	/// </summary>
	class FireEffect : GameObject {
		private float angle;
		private int framecounter;

		private Sprite sprite;
		public FireEffect(int priority, int delay, float x, float y, float angle)
			: base(priority, delay) {
			this.x = x;
			this.y = y;

			this.angle = angle;

			sprite = new Sprite(x, y, 47.5f, Sprite.FireEffect, 0, angle, 0.7f, AlphaOptions.addition, 1f, 1f, false);

			action = new Action(Move);
			onDraw = new Action(UpdateSprite);
		}

		public void Move() {
			if(framecounter == 3)
				Die();
			else
				framecounter++;

			// From the starting alpha of 0.7, three calls leave 0.1, and by then the size is about
			// 2.2 times the start.
			sprite.Alpha -= 0.2f;
			sprite.magniX *= 1.3f;
			sprite.magniY *= 1.3f;
			sprite.X += (float)(Functions.Cos(angle) * 17f * 0.3f);
			sprite.Y += (float)(Functions.Sin(angle) * 17f * 0.3f);
		}

		public void UpdateSprite() {

		}

		protected override void Die() {
			deadFlag = true;
			sprite.Dispose();
		}
	}

	/// <summary>
	/// Laser that steers toward a target and is drawn as a ribbon of 14 quads following its last 14
	/// head positions. Move1 chases a live target; Move2 flies toward a fixed point while briefly
	/// looking for a target; Move3 shrinks the ribbon after a hit and then dies.
	/// </summary>
	class HomingLaser : GameObject {

		const int N_TAIL = 14;
		const int INTERVAL = 1;
		const float MAXSPEED = 20f;
		const float MAX_ANGULAR_VELOCITY = 15f;
		const int WIDTH = 40; //スプライトの横幅
		const int HEIGHT = 40;//スプライトの縦幅

		const float BASE_Z = 45f;
		const float ALPHA = 0.5f;
		const AlphaOptions ALPHATYPE = AlphaOptions.addition;

		/// <summary>
		/// Ring buffer of recent head states: headIndex holds the newest, headIndex+1, +2 and so on
		/// (mod 14) hold older ones, and the slot just before headIndex holds the oldest.
		/// </summary>
		PointF[] tailsPosition;
		float[] tailsAngle, tailsMagPower;
		int headIndex;

		private float speed = 12f;
		/// <summary>
		/// Largest turn per frame; ChangeSpeed lowers it as speed rises.
		/// </summary>
		private float angularVelocityLimit = MAX_ANGULAR_VELOCITY;

		TransformableSprite[] sprites;
		float angle;
		float angleDiff;
		Enemy target;
		int counter;
		colRectangle colRect;
		PointF targetPoint;
		readonly float broadness;

		/// <summary>
		/// Counts segments shown, or hidden in Move3, at one per frame, starting at 1.
		/// </summary>
		private int visibleCounter = 1;

		public HomingLaser(int priority, int delay, float x, float y, float angle, Enemy target, PointF targetPoint, float power, int level) : base(priority, delay, new SizeF(WIDTH, HEIGHT)) {
			this.x = x;
			this.y = y;
			this.angle = angle;

			this.target = target;
			this.targetPoint = targetPoint;

			tailsPosition = new PointF[N_TAIL];
			tailsAngle = new float[N_TAIL];
			tailsMagPower = new float[N_TAIL];
			for(int i = 0; i < tailsPosition.Length; i++) {
				tailsPosition[i].X = x;
				tailsPosition[i].Y = y;
				tailsAngle[i] = angle;
				tailsMagPower[i] = 1f;
			}
			headIndex = tailsPosition.Length - 1;

			sprites = new TransformableSprite[N_TAIL];
			int baseI = 128;
			int baseJ = 704;
			// All segments start hidden. Alpha falls from 0.55 at the head segment (i 0) to about
			// 0.13 at the last (i 13), and z drops by 0.1 per segment.
			for(int i = 0; i < sprites.Length; i++) {
				sprites[i] =
					new TransformableSprite(
					x, y,
					x, y,
					x, y,
					x, y,
					BASE_Z - i * 0.1f,
					"common",
					baseI + (i % 4) * N_TAIL + 1 + 1, baseJ + i / 4 * 6 + 1,
					baseI + (i % 4) * N_TAIL + 1 - 1 + 12, baseJ + i / 4 * 6 + 1,
					baseI + (i % 4) * N_TAIL + 1 - 1 + 12, baseJ + i / 4 * 6 + 1 + 4,
					baseI + (i % 4) * N_TAIL + 1 + 1, baseJ + i / 4 * 6 + 1 + 4,
					(float)(sprites.Length - i) / sprites.Length * 0.5f * 0.9f + 0.1f, AlphaOptions.addition, 100f, false);
				sprites[i].Visible = false;
			}
			// Half-width of the ribbon: level 0 gives 2, and level 10 gives 4.
			broadness = 4 * (1f + level / 10f) / 2f;

			colRect = new colRectangle(new RectangleF(0f, 0f, WIDTH, HEIGHT), power);

			// Without a target, the laser starts in Move2 and flies toward targetPoint.
			if(this.target != null) {
				action = new Action(Move1);
			} else {
				action = new Action(Move2);
			}
			onDraw = new Action(UpdateSprite);

			new BombEffect1(0, 0, x, y, BASE_Z + 1f, Sprite.LaserEffect, 1, 13, 0f, 0f, (int)angle, 0f, 0.5f, AlphaOptions.addition, sprites[0].magniY / 1.8f, sprites[0].magniY / 1.8f, false);
		}

		/// <summary>
		/// Aims at the target's current position, so target must not be null.
		/// </summary>
		public HomingLaser(int priority, int delay, float x, float y, float angle, Enemy target, float power, int level)
			: this(priority, delay, x, y, angle, target, new PointF(target.x, target.y), power, level) {
		}

		//ターゲットが存在していて、見えているとき
		private void Move1() {
			// ChangeAngle runs first because ChangeSpeed uses the angleDiff it just computed and
			// moves along the new angle.
			ChangeAngle();
			ChangeSpeed();

			colRect.CenterX = x;
			colRect.CenterY = y;

			//ターゲットが死んでいるとき
			if(target == null || target.deadFlag
				|| target.armor <= 0 || target.lockable == false) {

				//発射からしばらく経っていなければ、再度ターゲットを探索
				if(counter < 50) {
					target = SearchEnemy();
				} else {
					target = null;
				}
				if(target != null) {
					//ターゲットが見つかったかどうかをチェック
					targetPoint.X = target.x;
					targetPoint.Y = target.y;
				} else {
					//見つからなければ、MOVE2に移る
					targetPoint.X = Functions.rand(480);
					targetPoint.Y = 680;
					target = null;
					action = new Action(Move2);
				}
			} else {
				//ターゲットが生きているとき
				targetPoint.X = target.x;
				targetPoint.Y = target.y;
			}

			MoveTails();
			// With INTERVAL at 1, each call shows one more segment, starting at the head: call 1
			// shows sprites[0], call 14 shows sprites[13], and visibleCounter then stays at 14.
			if(visibleCounter % INTERVAL == 0) {
				sprites[visibleCounter / INTERVAL - 1].Visible = true;
			}
			if(visibleCounter < N_TAIL) {
				visibleCounter++;
			}
			checkCollision();
		}
		//ターゲットが存在しない、または見えないとき
		private void Move2() {
			//ほんの少しの間だけ敵を探して、敵がいたらモード1に移行
			if(counter < 50) {
				// A target found here switches action for the next frame; this frame still
				// finishes as Move2.
				target = SearchEnemy();
				if(target != null) {
					targetPoint.X = target.x;
					targetPoint.Y = target.y;
					action = new Action(Move1);
				}
			}

			ChangeAngle();
			ChangeSpeed();

			colRect.CenterX = x;
			colRect.CenterY = y;

			MoveTails();
			if(visibleCounter % INTERVAL == 0) {
				sprites[visibleCounter / INTERVAL - 1].Visible = true;
			}
			if(visibleCounter < N_TAIL) {
				visibleCounter++;
			}
			checkCollision();

			//消滅させうる敵がいないときは消滅
			if(counter > 50 && isFrameOut(
				tailsPosition[(headIndex - 1 + tailsPosition.Length) % tailsPosition.Length],
				new Size(WIDTH * 2, HEIGHT * 2))) {

				Die();
			}

		}

		//ターゲットを倒したとき
		private void Move3() {
			// The head no longer moves, but MoveTails keeps writing its position, so the ribbon
			// collapses onto the hit point while one segment is hidden per call; on the 14th call
			// sprites[13] is hidden and the laser dies.
			MoveTails();
			if(visibleCounter % INTERVAL == 0) {
				sprites[visibleCounter / INTERVAL - 1].Visible = false;
			}

			if(visibleCounter < N_TAIL) {
				visibleCounter++;
			} else {
				Die();
			}
		}

		private void ChangeSpeed() {
			counter++;

			// Speed changes by 0.4 minus 0.2 for every 15 units of turn: no turn adds 0.4, a turn
			// of 30 keeps the speed, and a turn of 45 removes 0.2. The result is clamped to 4..20.
			speed = speed - 0.2f * Math.Abs(angleDiff / MAX_ANGULAR_VELOCITY) + 0.4f;
			if(speed < 4)
				speed = 4;
			else if(speed > MAXSPEED)
				speed = MAXSPEED;

			x += (float)(speed * Functions.Cos(angle));
			y += (float)(speed * Functions.Sin(angle));

			// Equals 15 times (1 - speed/20): speed 12 gives 6, speed 4 gives 12 and speed 20
			// gives 0, so faster lasers turn less. Since speed is at least 4, the cap of 15 is
			// never reached.
			angularVelocityLimit = MAX_ANGULAR_VELOCITY * (0.9f - (speed / MAXSPEED) + 0.1f);
			if(angularVelocityLimit > MAX_ANGULAR_VELOCITY) {
				angularVelocityLimit = MAX_ANGULAR_VELOCITY;
			}
		}
		private void ChangeAngle() {
			// Turns by at most the limit toward the bearing of targetPoint, and snaps exactly onto
			// that bearing when it is within the limit; a zero difference leaves angle unchanged.
			angleDiff = Functions.AngleDiff(angle, Functions.Atan(targetPoint.Y - y, targetPoint.X - x));
			if(angleDiff > 0) {
				if(angleDiff > angularVelocityLimit) {
					angle += angularVelocityLimit;
				} else {
					angle = Functions.Atan(targetPoint.Y - y, targetPoint.X - x);
				}
			} else if(angleDiff < 0) {
				if(angleDiff < -angularVelocityLimit) {
					angle -= angularVelocityLimit;
				} else {
					angle = Functions.Atan(targetPoint.Y - y, targetPoint.X - x);
				}
			}
		}
		/// <summary>
		/// Considers only enemies that are not bullets, are in frame and lockable, and have armor
		/// above 0, ranking them by squared distance from the laser; returns null if none qualify.
		/// </summary>
		private Enemy SearchEnemy() {
			float currentDistance = 0;
			Enemy returnEnemy = null;
			foreach(Enemy target in Enemy.enemies) {
				if(!(target is EnemyBullet)) {
					if(target.isFrameIn() && target.lockable && target.armor > 0 && currentDistance < (target.x - x) * (target.x - x) + (target.y - y) * (target.y - y)) {
						currentDistance = (target.x - x) * (target.x - x) + (target.y - y) * (target.y - y);
						returnEnemy = target;
					}
				}
			}
			return returnEnemy;
		}
		/// <summary>
		/// Moves headIndex back one slot, wrapping from 0 to 13, and overwrites that slot, which
		/// held the oldest state; the stored width factor at speed 12 is 1.2.
		/// </summary>
		private void MoveTails() {
			if(headIndex > 0) {
				headIndex--;
			} else {
				headIndex = tailsPosition.Length - 1;
			}

			tailsPosition[headIndex].X = x;
			tailsPosition[headIndex].Y = y;
			tailsAngle[headIndex] = angle;
			tailsMagPower[headIndex] = speed / 12f + 0.2f;
		}
		/// <summary>
		/// Any hit result switches to Move3 and spawns a hit effect 44 units ahead along the angle;
		/// visibleCounter restarts at 1 so that Move3 hides segments starting from the head.
		/// </summary>
		private void checkCollision() {
			ColType type;
			foreach(Enemy enemy in Enemy.enemies) {
				type = enemy.isCollisioned(colRect);
				if(type == ColType.Damaged || type == ColType.Destroyed || type == ColType.NotDamaged) {
					visibleCounter = 1;
					action = new Action(Move3);
					new BombEffect1(0, 0,
						x + 44 * Functions.Cos(angle),
						y + 44 * Functions.Sin(angle),
						46, Sprite.LaserHit, 2, 6, 0f, 0f, (int)angle, 0f, 0.5f, AlphaOptions.addition,
						2.0f, sprites[0].magniY, false);
				}
			}
		}

		/// <summary>
		/// Builds the four corners of each segment. px[0] and px[3] reuse the previous segment's
		/// far edge, so neighbouring quads share an edge, and px[1] and px[2] lie broadness to
		/// either side of tail point n; the head segment's near edge sits 6 units ahead of the
		/// newest point.
		/// </summary>
		private void UpdateSprite() {
			float _x, _y;
			float _angle = tailsAngle[headIndex];

			//最も先頭にある尻尾による影響
			_x = tailsPosition[headIndex].X + Functions.Cos(tailsAngle[headIndex]) * 6f - broadness * -Functions.Sin(tailsAngle[headIndex]);
			_y = tailsPosition[headIndex].Y + Functions.Sin(tailsAngle[headIndex]) * 6f - broadness * +Functions.Cos(tailsAngle[headIndex]);
			float rightBelowX = tailsPosition[headIndex].X + Functions.Cos(tailsAngle[headIndex]) * 6f + broadness * -Functions.Sin(tailsAngle[headIndex]);
			float rightBelowY = tailsPosition[headIndex].Y + Functions.Sin(tailsAngle[headIndex]) * 6f + broadness * +Functions.Cos(tailsAngle[headIndex]);

			float nextAngle;
			float beforeNextAngle = _angle;
			int idx;
			//２番目以降の尻尾の描画
			for(int i = 0, n = headIndex; i < N_TAIL;) {
				sprites[i].px[0] = _x;
				sprites[i].py[0] = _y;
				sprites[i].px[3] = rightBelowX;
				sprites[i].py[3] = rightBelowY;

				idx = (headIndex + (i + 1)) % tailsPosition.Length;
				if(i != N_TAIL - 1) {
					beforeNextAngle = Functions.Atan(tailsPosition[n].Y - tailsPosition[idx].Y, tailsPosition[n].X - tailsPosition[idx].X);
					// The edge angle is halfway between the direction toward the next older point
					// and the previous direction, which keeps the ribbon joined at bends; the last
					// segment reuses the previous direction.
					nextAngle = Functions.AngleDiff(beforeNextAngle, _angle) / 2f + beforeNextAngle;
					_angle = beforeNextAngle;
				} else {
					nextAngle = _angle;
				}
				//しっぽの座標の計算
				_x = sprites[i].px[1] = tailsPosition[n].X + Functions.Cos(nextAngle - 90) * broadness;
				_y = sprites[i].py[1] = tailsPosition[n].Y + Functions.Sin(nextAngle - 90) * broadness;
				rightBelowX = sprites[i].px[2] = tailsPosition[n].X + Functions.Cos(nextAngle + 90) * broadness;
				rightBelowY = sprites[i].py[2] = tailsPosition[n].Y + Functions.Sin(nextAngle + 90) * broadness;

				i++; n = (headIndex + i) % tailsPosition.Length;
			}
		}

		private void DrawRect() {
			Sprite.DrawRect(colRect.Rect, Color.FromArgb(50, 255, 255, 255));
		}
		/// <summary>
		/// Marks the laser dead and disposes all 14 segment sprites.
		/// </summary>
		protected override void Die() {
			deadFlag = true;

			//スプライトの廃棄
			for(int i = 0; i < sprites.Length; i++) {
				sprites[i].Dispose();
			}
		}
	}
}
