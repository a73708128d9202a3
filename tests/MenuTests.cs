/*
 * Tests the title's option, replay and ranking menus, the settings and button files they write,
 * and a few helper routines, by driving frames through Game with fed keys. Settings tests reset
 * level, rotation, render modes and volumes in finally blocks and delete the files they create, so
 * later tests start from the same defaults. Private state is read through Game.Field or
 * reflection, and one test reads a pixel back from the GL back buffer.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using sample;
using sample.Scenes;
using Tao.OpenGl;
using Xunit;

namespace tests
{
	public class MenuTests
	{
		/// <summary>
		/// The config folder inside the temporary data directory; Input.Init reads button.conf from
		/// here, as the button tests show.
		/// </summary>
		static string ConfigDir { get { return Path.Combine(Game.DataDir, "QUALANOR", "versh_0100", "config"); } }

		static bool IsActive(MenuList menu)
		{
			return Game.Field<bool>(menu, "isActive");
		}

		/// <summary>
		/// Puts every setting the option menu changes back to the values these tests treat as
		/// defaults: Normal, no rotation, off-screen shadows, inversed-multiple smoke, and both
		/// volumes at 64.
		/// </summary>
		static void DefaultSettings()
		{
			GameVariables.Level = GameLevel.Normal;
			sample.sample.MainObject.Rotate = 0;
			sample.sample.shadowMode = ShadowMode.OffScreenRendering;
			sample.sample.smokeMode = sample.sample.SmokeRenderingMode.InversedMultiple;
			SoundManager.SEVolume = 64;
			SoundManager.BGMVolume = 64;
		}

		[Fact]
		public void OptionMenuSettingsAreSavedAndReadBackAtTheNextStart()
		{
			Game.Start(() => new TitleScene());
			DefaultSettings();
			try {
				Game.TitleItem(2);
				Assert.NotNull(Game.Objects<Option>().FirstOrDefault());
				// Level right, Rotate left, Shadow right, Smoke right, sound up, music down, then cancel.
				Game.Press(Keys.Right, Keys.Down, Keys.Down, Keys.Left, Keys.Down, Keys.Right, Keys.Down, Keys.Right,
					Keys.Down, Keys.Right, Keys.Down, Keys.Left, Keys.Bomb);
				// Bomb closes the option menu and makes the title active again, and the settings
				// file exists afterwards even though the menu was left by cancelling.
				Assert.Null(Game.Objects<Option>().FirstOrDefault());
				Assert.True(IsActive(Game.Objects<Title>().FirstOrDefault()));
				Assert.True(File.Exists(sample.sample.configFilePath));

				// Resetting first means any non-default value after loading can only have come
				// from the file: Hard, 90, Sprite shadows, smoke Off, and volumes one step either
				// side of 64.
				DefaultSettings();
				Option.loadSettings();
				Assert.Equal(GameLevel.Hard, GameVariables.Level);
				Assert.Equal(90, sample.sample.MainObject.Rotate);
				Assert.Equal(ShadowMode.Sprite, sample.sample.shadowMode);
				Assert.Equal(sample.sample.SmokeRenderingMode.Off, sample.sample.smokeMode);
				// Each press moves a volume by one step, so 64 becomes 65 and 64 becomes 63.
				Assert.Equal(65, SoundManager.SEVolume);
				Assert.Equal(63, SoundManager.BGMVolume);
			} finally {
				DefaultSettings();
				File.Delete(sample.sample.configFilePath);
			}
		}

		[Fact]
		public void OptionMenuBackdropDimsTheTitleBehindIt()
		{
			Game.TitleItem(2);
			Game.Frames(1);
			var pixel = new byte[3];
			// Read after the swap: Mesa keeps the drawn frame in the back buffer.
			Gl.glReadBuffer(Gl.GL_BACK);
			// Reads one pixel from the left half of the 640x480 frame, where the title would show
			// without the option menu; the backdrop must keep each channel below 64.
			Gl.glReadPixels(145, 240, 1, 1, Gl.GL_RGB, Gl.GL_UNSIGNED_BYTE, pixel);
			Assert.True(pixel.Max() < 64, "backdrop pixel " + string.Join(",", pixel));
			Game.Press(Keys.Bomb);
		}

		[Fact]
		public void OptionsFileOfAnotherVersionIsIgnoredABadLevelFallsBackAndAShortFileKeepsWhatItRead()
		{
			Game.Start(() => new TitleScene());
			string path = sample.sample.configFilePath;
			// Writes a settings file as a version int followed by int values, in the layout that
			// loadSettings reads in this test.
			Action<int, int[]> write = (ver, values) => {
				using (var bw = new BinaryWriter(new FileStream(path, FileMode.Create))) {
					bw.Write(ver);
					foreach (int v in values) bw.Write(v);
				}
			};
			// The version loadSettings accepts; a file with any other version is ignored.
			const int ver = 201212110;
			try {
				DefaultSettings();
				// The version is one too high, so the whole file is ignored: Level stays Normal,
				// Rotate 0 and music volume 64, despite the values 2, 90 and 10.
				write(ver + 1, new[] { 2, 90, 1, 0, 10, 10 });
				Option.loadSettings();
				Assert.Equal(GameLevel.Normal, GameVariables.Level);
				Assert.Equal(0, sample.sample.MainObject.Rotate);
				Assert.Equal(64, SoundManager.BGMVolume);

				GameVariables.Level = GameLevel.Easy;
				// The right version but only two values: level 7 falls back to Normal rather than
				// the Easy set just before, rotation 180 is taken, and the shadow mode, absent
				// from the file, keeps its default.
				write(ver, new[] { 7, 180 });
				Option.loadSettings();
				Assert.Equal(GameLevel.Normal, GameVariables.Level);
				Assert.Equal(180, sample.sample.MainObject.Rotate);
				Assert.Equal(ShadowMode.OffScreenRendering, sample.sample.shadowMode);
			} finally {
				DefaultSettings();
				File.Delete(path);
			}
		}

		[Fact]
		public void RotateSnapsToAQuarterTurnWithinOneTurn()
		{
			Game.Start(() => new TitleScene());
			var main = sample.sample.MainObject;
			try {
				// Values land on a multiple of 90 within 0..270: 100 gives 90, 450 gives 90, and
				// 360 gives 0.
				main.Rotate = 100;
				Assert.Equal(90, main.Rotate);
				// Negative values wrap around: -90 gives 270, and -100 also gives 270.
				main.Rotate = -90;
				Assert.Equal(270, main.Rotate);
				main.Rotate = -100;
				Assert.Equal(270, main.Rotate);
				main.Rotate = 450;
				Assert.Equal(90, main.Rotate);
				main.Rotate = 360;
				Assert.Equal(0, main.Rotate);
			} finally {
				main.Rotate = 0;
			}
		}

		[Fact]
		public void ButtonSettingsAreSavedToButtonConfAndReadBack()
		{
			string path = Path.Combine(ConfigDir, "button.conf");
			try {
				Game.TitleItem(2);
				// Maps physical button 2 to the Shot role before the button screen opens, so the
				// saved table differs from the identity mapping.
				Input.inputState.map(2, Button.Shot);
				Game.Press(Keys.Down, Keys.Shot);
				Assert.NotNull(Game.Objects<ButtonSetting>().FirstOrDefault());
				// Three Downs reach the button screen's last row, where Shot closes it, writes
				// button.conf and returns focus to the option menu.
				Game.Press(Keys.Down, Keys.Down, Keys.Down, Keys.Shot);
				Assert.Null(Game.Objects<ButtonSetting>().FirstOrDefault());
				Assert.True(IsActive(Game.Objects<Option>().FirstOrDefault()));

				byte[] saved = File.ReadAllBytes(path);
				// The table is 32 bytes; byte 2 holds the Shot role and byte 0 holds 2, so the
				// mapping was a swap.
				Assert.Equal(32, saved.Length);
				Assert.Equal(Button.Shot, saved[2]);
				Assert.Equal(2, saved[0]);

				// Input.Init reloads button.conf, and the swap reads back in both directions.
				Input.Init();
				Assert.Equal(2, Input.inputState.getRealButtonNum(Button.Shot));
				Assert.Equal(0, Input.inputState.getRealButtonNum(2));
			} finally {
				// Deleting the file before Input.Init restores the default mapping for later
				// tests.
				File.Delete(path);
				Input.Init();
			}
		}

		[Fact]
		public void MapSwapsWithTheButtonHoldingTheRoleAndAShortButtonConfKeepsTheRestIdentity()
		{
			Game.Start(() => new TitleScene());
			string path = Path.Combine(ConfigDir, "button.conf");
			try {
				Input.Init();
				// Mapping button 3 to Bomb swaps the two, so button 1, which held Bomb, takes role
				// 3.
				Input.inputState.map(3, Button.Bomb);
				Assert.Equal(3, Input.inputState.getRealButtonNum(Button.Bomb));
				Assert.Equal(1, Input.inputState.getRealButtonNum(3));
				// Mapping the same pair a second time leaves the mapping as it is instead of
				// swapping back.
				Input.inputState.map(3, Button.Bomb);
				Assert.Equal(3, Input.inputState.getRealButtonNum(Button.Bomb));
				Assert.Equal(1, Input.inputState.getRealButtonNum(3));

				// A three-byte file: its entries are applied, so button 0 takes the Pause role,
				// and the buttons it does not cover keep the identity mapping, so 5 stays 5.
				File.WriteAllBytes(path, new byte[] { 9, 1, 2 });
				Input.Init();
				Assert.Equal(0, Input.inputState.getRealButtonNum(Button.Pause));
				Assert.Equal(2, Input.inputState.getRealButtonNum(2));
				Assert.Equal(5, Input.inputState.getRealButtonNum(5));
			} finally {
				File.Delete(path);
				Input.Init();
			}
		}

		[Fact]
		public void TitleReplayComesBackOnCancelAndRankingLeavesOnPause()
		{
			// Item 1 opens the replay menu over the title, which stays inactive until Bomb closes
			// the menu.
			Game.TitleItem(1);
			Title title = Game.Objects<Title>().FirstOrDefault();
			Assert.NotNull(Game.Objects<ReplayMenu>().FirstOrDefault());
			Assert.False(IsActive(title));
			Game.Press(Keys.Bomb);
			Assert.Null(Game.Objects<ReplayMenu>().FirstOrDefault());
			Assert.True(IsActive(title));

			// The cursor is still on item 1 after the replay menu closes, so two Downs reach item
			// 3, the ranking.
			Game.Press(Keys.Down, Keys.Down, Keys.Shot);
			Assert.IsType<RankingScene>(Game.Scene);
			Game.Until(() => Game.Objects<Ranking>().FirstOrDefault() != null, 5);
			Game.Frames(5);
			// Pause leaves the ranking as well, and the title returns within 100 frames.
			Game.Press(Keys.Pause);
			Game.Until(() => Game.Scene is TitleScene, 100);
		}

		[Fact]
		public void TitleQuitPostsSdlQuitThatEndsTheMainLoop()
		{
			FieldInfo done = typeof(sample.sample).GetField("done", BindingFlags.NonPublic | BindingFlags.Instance);
			try {
				// Item 4 is Quit; the next frame's Feed polls the posted SDL quit event, which
				// sets done, and the finally block clears it so the shared MainObject keeps
				// running.
				Game.TitleItem(4);
				Game.Frames(1);
				Assert.True((bool)done.GetValue(sample.sample.MainObject));
			} finally {
				done.SetValue(sample.sample.MainObject, false);
			}
		}

		[Fact]
		public void ReplaySortByNameThenScoreKeepsEqualScoresInNameOrder()
		{
			var replays = new[] {
				new ReplayInfo { name = "CCC", score = 500 },
				new ReplayInfo { name = "AAA", score = 100 },
				new ReplayInfo { name = "DDD", score = 900 },
				new ReplayInfo { name = "BBB", score = 500 },
			};
			// Sorting by name first and then by score with true gives descending scores, and BBB
			// stays ahead of CCC at the equal score of 500.
			ListFunc.bubbleSort(replays, (v1, v2) => v1.name.CompareTo(v2.name));
			ListFunc.bubbleSort(replays, (v1, v2) => v1.score - v2.score, true);
			Assert.Equal(new[] { "DDD", "BBB", "CCC", "AAA" }, replays.Select(r => r.name));
		}

		[Fact]
		public void LevelResultOnTheGroundLayerTicksAndShowsItsFirstLineAfterSixtyFrames()
		{
			Game.Start(() => new TitleScene());
			// The new LevelResult is updated by the frames stepped after it; its first line turns
			// visible on the 60th frame, not the 59th, while the second is still hidden.
			var result = new LevelResult(1);
			var lines = Game.Field<FloatingText[]>(result, "lines");
			Game.Frames(59);
			Assert.False(lines[0].IsVisible);
			Game.Frames(1);
			Assert.True(lines[0].IsVisible);
			Assert.False(lines[1].IsVisible);
		}
	}
}
