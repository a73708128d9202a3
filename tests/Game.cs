using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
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
	/// keys fed through Input. A stage left running by an earlier test is first left for the title
	/// the way the program leaves it (its Destroy frees its music and art), so it can be entered
	/// again.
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
			} else if (Scene is StageScene) {
				Frames(3);
				sample.sample.MainObject.sceneManager.MoveTo(new TitleScene());
			}
			GameObject.DeleteAll();
			SplinterManager.RemoveAll();
			GameObject.Tick();
			sample.sample.MainObject.sceneManager = new SceneManager(first());
		}

		public static Scene Scene { get { return sample.sample.MainObject.sceneManager.Current; } }

		/// <summary>
		/// Steps n frames holding the keys. Without draw, only the objects' own draw hooks run and
		/// nothing is rendered, so whole stages fit in a test.
		/// </summary>
		public static void Frames(int n, Keys keys = Keys.None, bool draw = true)
		{
			for (int i = 0; i < n; i++) {
				Feed(keys);
				if (Continue.Singleton != null) {
					Continue.Singleton.Update();
				} else {
					sample.sample.MainObject.sceneManager.GoNext();
					GameObject.Tick();
					SplinterManager.Tick();
				}
				if (draw) {
					sample.sample.MainObject.DrawGLScene();
				} else {
					GameObject.Draw();
					GameObject.PostDraw();
				}
			}
		}

		/// <summary>The start of a frame of sample.Run: events, then the keys through Input, then sound.</summary>
		public static void Feed(Keys keys)
		{
			while (Events.Poll()) ;
			Input.inputState.Clear();
			Input.inputState.setKeyState((keys & Keys.Up) != 0, (keys & Keys.Down) != 0, (keys & Keys.Left) != 0,
				(keys & Keys.Right) != 0, (keys & Keys.Shot) != 0, (keys & Keys.Bomb) != 0);
			Input.inputState.presentButton[Button.Pause] = (keys & Keys.Pause) != 0;
			Input.inputState.Update();
			SoundManager.Update();
		}

		/// <summary>The live game objects of a type.</summary>
		public static IEnumerable<T> Objects<T>() where T : GameObject
		{
			var pool = (GameObject[])typeof(GameObject).GetField("gameObjects", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
			return pool.OfType<T>().Where(o => !o.deadFlag);
		}

		/// <summary>A private field of an object, found on its type or a base type.</summary>
		public static T Field<T>(object o, string name)
		{
			for (Type t = o.GetType(); ; t = t.BaseType) {
				FieldInfo f = t.GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
				if (f != null) return (T)f.GetValue(o);
			}
		}

		/// <summary>Presses each key (or combination) in turn for one frame, letting go the next.</summary>
		public static void Press(params Keys[] keys)
		{
			foreach (Keys k in keys) {
				Frames(1, k);
				Frames(1);
			}
		}

		/// <summary>Starts at the title menu and confirms the item at the given index.</summary>
		public static void TitleItem(int index)
		{
			Start(() => new TitleScene());
			Frames(3);
			for (int i = 0; i < index; i++) Press(Keys.Down);
			Press(Keys.Shot);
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
