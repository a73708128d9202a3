using System;
using System.IO;
using sample;
using sample.Scenes;
using SdlDotNet.Core;
using SdlDotNet.Graphics;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace tests
{
	[Flags]
	public enum Keys { None = 0, Up = 1, Down = 2, Left = 4, Right = 8, Shot = 16, Bomb = 32, Pause = 64 }

	/// <summary>
	/// Starts the program once per test run with sample's own start code (window, GL context,
	/// sound, input, settings, ranking), then steps frames in the order of sample.Run's loop, with
	/// keys fed through Input.
	/// </summary>
	static class Game
	{
		public static string DataDir;
		static bool started;

		// Makes this exe the entry assembly, so the program finds its art beside it.
		public static void Main() { }

		public static void Start(Func<Scene> first)
		{
			if (!started) {
				AppDomain.CurrentDomain.ExecuteAssembly(typeof(Game).Assembly.Location);
				Environment.CurrentDirectory = Path.GetDirectoryName(typeof(Game).Assembly.Location);
				DataDir = Path.Combine(Path.GetTempPath(), "versh-tests-" + Guid.NewGuid().ToString("N"));
				Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", DataDir);
				Video.Initialize();
				sample.sample.MainObject = new sample.sample(new[] { "-vsync" });
				sample.sample.MainObject.InitGL();
				Sprite.Init();
				sample.sample.MainObject.ResizeWindow(null, new VideoResizeEventArgs(640, 480));
				Input.Init();
				Ranking.loadRanking();
				Option.loadSettings();
				SplinterManager.Setup(GameVariables.MaxSplinters);
				started = true;
			}
			GameObject.DeleteAll();
			SplinterManager.RemoveAll();
			GameObject.Tick();
			sample.sample.MainObject.sceneManager = new SceneManager(first());
		}

		public static Scene Scene { get { return sample.sample.MainObject.sceneManager.Current; } }

		public static void Frames(int n, Keys keys = Keys.None)
		{
			for (int i = 0; i < n; i++) {
				while (Events.Poll()) ;
				Input.inputState.Clear();
				Input.inputState.setKeyState((keys & Keys.Up) != 0, (keys & Keys.Down) != 0, (keys & Keys.Left) != 0,
					(keys & Keys.Right) != 0, (keys & Keys.Shot) != 0, (keys & Keys.Bomb) != 0);
				Input.inputState.presentButton[Button.Pause] = (keys & Keys.Pause) != 0;
				Input.inputState.Update();
				SoundManager.Update();
				if (Continue.Singleton != null) {
					Continue.Singleton.Update();
				} else {
					sample.sample.MainObject.sceneManager.GoNext();
					GameObject.Tick();
					SplinterManager.Tick();
				}
				sample.sample.MainObject.DrawGLScene();
			}
		}

		/// <summary>Presses the keys for one frame and lets them go for the next.</summary>
		public static void Press(Keys keys)
		{
			Frames(1, keys);
			Frames(1);
		}

		/// <summary>Steps frames, holding the keys, until the condition holds; fails after max frames.</summary>
		public static void Until(Func<bool> condition, int max, Keys keys = Keys.None)
		{
			for (int i = 0; i < max; i++) {
				if (condition()) return;
				Frames(1, keys);
			}
			Assert.True(condition(), "not reached in " + max + " frames");
		}
	}
}
