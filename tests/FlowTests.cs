using System;
using System.IO;
using System.Linq;
using System.Reflection;
using sample;
using sample.Scenes;
using Xunit;

namespace tests
{
	/// <summary>Pause, continue, game over, name entry, ranking, replay menu and playback.</summary>
	public class FlowTests
	{
		static string Record { get { return Path.Combine(Game.DataDir, "QUALANOR", "versh_0100", "record"); } }
		static string ReplayDir { get { return Path.Combine(Game.DataDir, "QUALANOR", "versh_0100", "replay"); } }

		/// <summary>One frame of sample.Run's loop while pause_flag is set: input, then the pause menu, then the game only if it resumed.</summary>
		static void PauseFrame(Pause pause, ref bool paused, Keys keys = Keys.None)
		{
			Game.Feed(keys);
			pause.process();
			if (!paused) {
				sample.sample.MainObject.sceneManager.GoNext();
				GameObject.Tick();
				SplinterManager.Tick();
			}
			sample.sample.MainObject.DrawGLScene();
		}

		static Pause OpenPause(Action resumed)
		{
			var pause = new Pause();
			pause.ResumeEvent += (s, e) => resumed();
			return pause;
		}

		static void EnterStage1(uint seed, GameLevel level = GameLevel.Normal)
		{
			Game.Start(() => new Stage1());
			GameVariables.Reset(level, seed, GameMode.Play);
			Game.Until(() => MyShip.PlayerShip != null, 10);
		}

		[Fact]
		public void PauseFreezesTheStageThenResumesOrReturnsToTitle()
		{
			EnterStage1(7);
			Game.Frames(100);
			bool paused = true;
			var pause = OpenPause(() => paused = false);
			var p0 = MyShip.point;
			// The opening frames ignore input, so the key that opened it does not also choose.
			for (int i = 0; i < 15; i++) PauseFrame(pause, ref paused, Keys.Shot | Keys.Left);
			Assert.True(paused);
			var p1 = MyShip.point;
			Assert.Equal(p0, p1);
			Assert.IsType<Stage1>(Game.Scene);
			for (int i = 0; i < 5 && paused; i++) PauseFrame(pause, ref paused);
			PauseFrame(pause, ref paused, Keys.Shot);
			Assert.False(paused);
			Game.Frames(5, Keys.Left);
			Assert.True(MyShip.point.X < p1.X, "the ship moves again after Resume");

			// Esc resumes too; Down then confirm on "Return to title" leaves the stage.
			paused = true;
			pause = OpenPause(() => paused = false);
			for (int i = 0; i < 17; i++) PauseFrame(pause, ref paused);
			PauseFrame(pause, ref paused, Keys.Pause);
			Assert.False(paused);
			paused = true;
			pause = OpenPause(() => paused = false);
			for (int i = 0; i < 17; i++) PauseFrame(pause, ref paused);
			PauseFrame(pause, ref paused, Keys.Down);
			PauseFrame(pause, ref paused);
			PauseFrame(pause, ref paused, Keys.Shot);
			Assert.False(paused);
			Assert.IsType<TitleScene>(Game.Scene);
			Assert.False(MyShip.isExist);
		}

		[Fact]
		public void LastShipLostAsksToContinueYesRestoresTheShipNoEndsInNameEntry()
		{
			EnterStage1(11);
			MyShip.Left = 0;
			Game.Until(() => Continue.Singleton != null, 6000);
			// Yes: a new ship, the score starts over and the run is marked as continued.
			Game.Frames(61);
			Game.Press(Keys.Shot);
			Assert.Null(Continue.Singleton);
			Assert.True(GameVariables.HasContinued);
			Assert.Equal(0, GameVariables.Score);
			Game.Until(() => MyShip.PlayerShip != null, 5);

			// No: game over, and in a played run the name entry follows.
			new Continue();
			Game.Frames(61);
			Game.Press(Keys.Right);
			Game.Press(Keys.Shot);
			Assert.Null(Continue.Singleton);
			Game.Until(() => Game.Scene is NameRegisterScene, 320);
		}

		[Fact]
		public void GameOverGoesToNameEntryInPlayAndToTitleInReplay()
		{
			EnterStage1(3);
			new GameOver(1);
			Game.Frames(290);
			Assert.IsType<Stage1>(Game.Scene);
			Game.Until(() => Game.Scene is NameRegisterScene, 20);

			EnterStage1(3);
			GameVariables.Reset(GameLevel.Normal, 3, GameMode.Replay);
			new GameOver(1);
			Game.Until(() => Game.Scene is TitleScene, 310);
		}

		/// <summary>Types a three-letter name from the grid (cell 33 is 'A') and confirms END.</summary>
		static void TypeName(int first, params int[] rights)
		{
			Game.Frames(2);
			for (int i = 0; i < first / 16; i++) Game.Press(Keys.Down);
			for (int i = 0; i < first % 16; i++) Game.Press(Keys.Right);
			Game.Press(Keys.Shot);
			foreach (int r in rights) {
				for (int i = 0; i < r; i++) Game.Press(Keys.Right);
				Game.Press(Keys.Shot);
			}
			Game.Press(Keys.Shot);
			Game.Frames(92);
		}

		[Fact]
		public void NameEntrySavesTheRankingAndTheReplayThenShowsTheRanking()
		{
			// A short played run, so there is a replay to save.
			EnterStage1(1234, GameLevel.Hard);
			Game.Frames(60, Keys.Shot);
			foreach (var f in Directory.GetFiles(ReplayDir)) File.Delete(f);
			Game.Start(() => new NameRegisterScene(54321, 2, GameLevel.Hard));
			TypeName(33, 1, 1);
			Game.Press(Keys.Shot);	// Save replay? Yes
			Game.Frames(2);
			Game.Press(Keys.Shot);	// Save completed
			Game.Frames(2);
			Assert.IsType<RankingScene>(Game.Scene);

			var files = Directory.GetFiles(ReplayDir, "*.lbrep");
			Assert.Single(files);
			Assert.StartsWith("ABC00054321_", Path.GetFileName(files[0]));
			var info = new ReplayInfo(files[0]);
			Assert.Equal("ABC", info.name);
			Assert.Equal(54321, info.score);
			Assert.Equal(2, info.level);
			Assert.Equal(GameLevel.Hard, info.difficulty);

			using (var br = new BinaryReader(File.OpenRead(Path.Combine(Record, "hard.ranking")))) {
				Assert.Equal("ABC", new string(br.ReadChars(3)));
				Assert.Equal(2, br.ReadInt32());
				Assert.Equal(54321, br.ReadInt32());
			}
			Assert.Equal(54321, Ranking.getTopScore(GameLevel.Hard));
		}

		[Fact]
		public void TitleRankingShowsTheHallOfAcesAndReturnsToTitle()
		{
			// A session's name entries can leave more than ten scores in a table; it still shows.
			for (int i = 0; i <= Ranking.MAX; i++)
				Ranking.regist(new RankingTuple("RRR".ToCharArray(), 1, i), GameLevel.Normal);
			Game.TitleItem(3);
			Assert.IsType<RankingScene>(Game.Scene);
			var ranking = Game.Objects<Ranking>().FirstOrDefault();
			Assert.NotNull(ranking);
			Game.Frames(120);
			Assert.Equal(1, Game.Field<int>(ranking, "difficulty"));
			Game.Press(Keys.Right);
			Game.Frames(120);
			Assert.Equal(2, Game.Field<int>(ranking, "difficulty"));
			Game.Press(Keys.Left);
			Game.Press(Keys.Left);
			Game.Frames(200);
			Game.Press(Keys.Left);
			Game.Frames(120);
			Assert.Equal(0, Game.Field<int>(ranking, "difficulty"));
			Game.Press(Keys.Shot);
			Game.Until(() => Game.Scene is TitleScene, 80);
		}

		[Fact]
		public void RankingIsKeptPerDifficultyBestFirstAndReadBackFromItsFiles()
		{
			Game.Start(() => new TitleScene());
			foreach (var f in Directory.GetFiles(Record)) File.Delete(f);
			ResetRanking();
			Ranking.regist(new RankingTuple("BBB".ToCharArray(), 1, 500), GameLevel.Easy);
			Ranking.regist(new RankingTuple("AAA".ToCharArray(), 3, 900), GameLevel.Easy);
			Ranking.regist(new RankingTuple("CCC".ToCharArray(), 6, 700), GameLevel.Easy);
			Ranking.regist(new RankingTuple("NNN".ToCharArray(), 2, 100), GameLevel.Normal);
			for (int i = 0; i < 12; i++)
				Ranking.regist(new RankingTuple("HHH".ToCharArray(), 1, i * 10), GameLevel.Hard);
			Assert.Equal(3, Ranking.getRank(600, GameLevel.Easy));
			Assert.Equal(2, Ranking.getRank(700, GameLevel.Easy));
			Ranking.saveRanking();
			Assert.Equal(3 * 11, new FileInfo(Path.Combine(Record, "easy.ranking")).Length);
			Assert.Equal(10 * 11, new FileInfo(Path.Combine(Record, "hard.ranking")).Length);

			ResetRanking();
			Ranking.loadRanking();
			var table = Table();
			Assert.Equal(new[] { 900, 700, 500 }, table[0].Select(t => t.score));
			Assert.Equal(new[] { "AAA", "CCC", "BBB" }, table[0].Select(t => new string(t.name)));
			Assert.Equal(new[] { 3, 6, 1 }, table[0].Select(t => t.level));
			Assert.Equal(new[] { 100 }, table[1].Select(t => t.score));
			Assert.Equal(10, table[2].Count);
			Assert.Equal(110, Ranking.getTopScore(GameLevel.Hard));
			Assert.Equal(20, table[2][9].score);

			// A short file loads the whole records it holds.
			using (var fs = new FileStream(Path.Combine(Record, "easy.ranking"), FileMode.Open)) fs.SetLength(11 * 2 + 5);
			ResetRanking();
			Ranking.loadRanking();
			Assert.Equal(new[] { 900, 700 }, Table()[0].Select(t => t.score));
		}

		static System.Collections.Generic.List<RankingTuple>[] Table()
		{
			return (System.Collections.Generic.List<RankingTuple>[])typeof(Ranking).GetField("ranking", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		}

		static void ResetRanking()
		{
			foreach (var l in Table()) l.Clear();
		}

		/// <summary>Plays Stage1 from the seed with a fixed pattern of keys and returns the score and the ship's place.</summary>
		static Tuple<int, float, float> PlayRun(uint seed, int frames)
		{
			EnterStage1(seed);
			for (int i = 0; i < frames; i++)
				Game.Frames(1, Keys.Shot | (i / 40 % 3 == 0 ? Keys.Left : i / 40 % 3 == 1 ? Keys.Right | Keys.Up : Keys.Down));
			return Tuple.Create(GameVariables.Score, MyShip.point.X, MyShip.point.Y);
		}

		static string SaveReplay(string name, int level, int score, GameLevel difficulty)
		{
			var path = Path.Combine(ReplayDir, name + score.ToString("d8") + "_" + level + ".lbrep");
			GameVariables.Replay.saveToFile(path, name.ToCharArray(), level, score, (int)difficulty, GameVariables.RandSeed);
			return path;
		}

		[Fact]
		public void ReplayMenuPlaysTheChosenReplayWhichReproducesItsRun()
		{
			var played = PlayRun(98765, 500);
			foreach (var f in Directory.GetFiles(ReplayDir)) File.Delete(f);
			Assert.True(played.Item1 > 0, "the run scores");
			SaveReplay("RUN", 1, played.Item1, GameLevel.Normal);

			Game.TitleItem(1);
			Assert.IsType<TitleScene>(Game.Scene);
			Assert.NotNull(Game.Objects<ReplayMenu>().FirstOrDefault());
			Game.Press(Keys.Shot);
			Assert.IsType<Stage1>(Game.Scene);
			Assert.Equal(GameMode.Replay, GameVariables.Mode);
			Assert.Equal(98765u, GameVariables.RandSeed);
			// The press's second frame was the stage's first; PlayRun recorded 3 + 500 frames.
			Game.Frames(503 - 1);
			Assert.Equal(played.Item1, GameVariables.Score);
			Assert.Equal(played.Item2, MyShip.point.X);
			Assert.Equal(played.Item3, MyShip.point.Y);
			Game.Start(() => new TitleScene());
		}

		[Fact]
		public void ReplayFileIsWrittenAndReadBackAndABrokenOneIsRefused()
		{
			EnterStage1(4242);
			Game.Frames(1, Keys.Up | Keys.Shot);
			Game.Frames(1, Keys.Bomb);
			Game.Frames(1, Keys.Left | Keys.Right);
			var path = SaveReplay("XYZ", 3, 777, GameLevel.Easy);
			var bytes = File.ReadAllBytes(path);
			var header = 4 + 3 + 4 + 4 + 8 + 4 + 4;
			int count = BitConverter.ToInt32(bytes, header);
			Assert.Equal(bytes.Length - header - 8, count);
			var log = bytes.Skip(bytes.Length - count).ToArray();
			Assert.Equal((uint)log.Sum(b => b), BitConverter.ToUInt32(bytes, header + 4));
			// Up is bit 0, Shot bit 4, Bomb bit 5, Left 2, Right 3.
			Assert.Equal(new byte[] { 1 | 16, 32, 4 | 8 }, log.Skip(log.Length - 3).ToArray());
			Assert.Equal(4242u, BitConverter.ToUInt32(bytes, header - 4));

			GameVariables.Reset(GameLevel.Normal, 1, GameMode.Play);
			GameVariables.Replay.loadFromFile(path);
			Assert.Equal(GameMode.Replay, GameVariables.Mode);
			Assert.Equal(GameLevel.Easy, GameVariables.Level);
			Assert.Equal(4242u, GameVariables.RandSeed);
			// A loaded replay is saved again with all its frames.
			Assert.Equal(bytes.Skip(header - 8), File.ReadAllBytes(SaveReplay("XYZ", 3, 777, GameLevel.Easy)).Skip(header - 8));

			// A changed frame fails the checksum; the menu shows its error and stays on the title.
			foreach (var f in Directory.GetFiles(ReplayDir)) File.Delete(f);
			bytes[bytes.Length - 1] ^= 2;
			File.WriteAllBytes(Path.Combine(ReplayDir, "BAD.lbrep"), bytes);
			// A file too short for its header is not listed at all.
			File.WriteAllBytes(Path.Combine(ReplayDir, "SHORT.lbrep"), bytes.Take(10).ToArray());
			Game.TitleItem(1);
			var menu = Game.Objects<ReplayMenu>().FirstOrDefault();
			Assert.Single(Game.Field<ReplayInfo[]>(menu, "replays"));
			Game.Press(Keys.Shot);
			Assert.IsType<TitleScene>(Game.Scene);
			Assert.False(Game.Field<bool>(menu, "isActive"));
			Game.Press(Keys.Shot);	// closes the error
			Assert.True(Game.Field<bool>(menu, "isActive"));
			Game.Press(Keys.Bomb);	// back to the title menu
			Assert.True(menu.deadFlag);
			Assert.IsType<TitleScene>(Game.Scene);
		}

		[Fact]
		public void ReplayMenuSortsByEachOrderAndPages()
		{
			EnterStage1(5);
			Game.Frames(2);
			foreach (var f in Directory.GetFiles(ReplayDir)) File.Delete(f);
			var spec = new[] {
				Tuple.Create("BOB", 2, 300, GameLevel.Hard),
				Tuple.Create("AMY", 6, 100, GameLevel.Normal),
				Tuple.Create("CAT", 4, 200, GameLevel.Easy),
			};
			foreach (var s in spec) {
				SaveReplay(s.Item1, s.Item2, s.Item3, s.Item4);
				System.Threading.Thread.Sleep(20);
			}
			for (int i = 0; i < 14; i++) SaveReplay("Z" + i.ToString("d2"), 1, 1, GameLevel.Normal);
			Game.TitleItem(1);
			var menu = Game.Objects<ReplayMenu>().FirstOrDefault();
			Func<string[]> names = () => Game.Field<ReplayInfo[]>(menu, "replays").Where(r => r.score > 1).Select(r => r.name).ToArray();
			Assert.Equal(17, Game.Field<ReplayInfo[]>(menu, "replays").Length);
			Assert.Equal(new[] { "BOB", "CAT", "AMY" }, names());	// Score, best first
			// Left and Right on a list row flip the page, wrapping.
			Game.Press(Keys.Right);
			Assert.Equal(1, Game.Field<int>(menu, "pageNo"));
			Game.Press(Keys.Right);
			Assert.Equal(0, Game.Field<int>(menu, "pageNo"));
			Game.Press(Keys.Left);
			Assert.Equal(1, Game.Field<int>(menu, "pageNo"));
			// On the footer row they change the order.
			Game.Press(Keys.Up);
			Game.Press(Keys.Right);
			Assert.Equal(new[] { "AMY", "BOB", "CAT" }, names());	// Name
			Game.Press(Keys.Right);
			Assert.Equal(new[] { "CAT", "AMY", "BOB" }, names());	// Date, newest first
			Game.Press(Keys.Right);
			Assert.Equal(new[] { "AMY", "CAT", "BOB" }, names());	// Level, furthest first
			Game.Press(Keys.Right);
			Assert.Equal(new[] { "CAT", "AMY", "BOB" }, names());	// Difficulty, Easy first
			Game.Press(Keys.Right);
			Assert.Equal(new[] { "BOB", "CAT", "AMY" }, names());	// back to Score
			Game.Press(Keys.Left);
			Assert.Equal(new[] { "CAT", "AMY", "BOB" }, names());
			Game.Press(Keys.Bomb);
		}
	}
}
