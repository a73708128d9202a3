using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using sample;
using sample.Scenes;
using Xunit;

namespace tests
{
	/// <summary>
	/// Stages 3 to 5 entered fresh, their bosses, the hidden boss, the ending's staff roll and the
	/// name entry that follows. The player holds Shot in taps (so the continue prompt sees a fresh
	/// press) and goes on with the game's own continue.
	/// </summary>
	public class StageThreeToEndTests
	{
		static void Begin(Func<Scene> first, GameLevel level)
		{
			Game.Start(first);
			GameVariables.Reset(level, 1234, GameMode.Play);
		}

		/// <summary>
		/// Taps Shot every other frame (so the continue prompt sees fresh presses) and renders only
		/// every 100th frame: whole stages run thousands of frames.
		/// </summary>
		static int frame;
		static void Play(int n, Keys keys = Keys.None)
		{
			for (int i = 0; i < n; i++, frame++) {
				Game.Frames(1, frame % 2 == 0 ? keys : keys & ~Keys.Shot, frame % 100 == 0);
			}
		}

		static T PlayUntilBoss<T>(int max) where T : Enemy
		{
			PlayUntil(() => Enemy.enemies.OfType<T>().Any(), max);
			return Enemy.enemies.OfType<T>().First();
		}

		static void PlayUntil(Func<bool> condition, int max, Keys keys = Keys.Shot)
		{
			for (int i = 0; i < max && !condition(); i++) Play(1, keys);
			Assert.True(condition(), "not reached in " + max + " frames");
		}

		[Fact]
		public void Stage3BossDestroyedLeadsToStage4WithTheShipCarriedOver()
		{
			Begin(() => new Stage3(), GameLevel.Normal);
			var boss = PlayUntilBoss<Boss3>(16000);
			PlayUntil(() => Game.Scene is Stage4, 16000);
			Assert.True(boss.deadFlag && boss.armor <= 0);
			MyShip ship = MyShip.PlayerShip;
			PlayUntil(() => Scene.Level == 4, 5);
			Assert.Same(ship, MyShip.PlayerShip);
		}

		[Fact]
		public void Stage4BossDestroyedLeadsToStage5()
		{
			Begin(() => new Stage4(), GameLevel.Normal);
			var boss = PlayUntilBoss<sample.Boss4.Boss4>(30000);
			PlayUntil(() => Game.Scene is Stage5, 15000);
			Assert.True(boss.deadFlag && boss.armor <= 0);
			PlayUntil(() => Scene.Level == 5, 5);
			Assert.NotNull(MyShip.PlayerShip);
		}

		[Fact]
		public void Stage5BossDestroyedAfterAContinueLeadsToNameEntryWithoutTheHiddenBoss()
		{
			Begin(() => new Stage5(), GameLevel.Normal);
			var boss = PlayUntilBoss<sample.Boss5.Boss5>(22000);
			PlayUntil(() => Game.Scene is NameRegisterScene, 30000);
			Assert.True(boss.armor <= 0 && !boss.IsEscaping);
			Assert.True(GameVariables.HasContinued);
			Assert.Empty(Enemy.enemies.OfType<sample.BossE.BossE>());
		}

		[Fact]
		public void Stage5HiddenBossComesOnEasyWithoutAContinueAndLeadsToTheEnding()
		{
			Begin(() => new Stage5(), GameLevel.Easy);
			sample.BossE.BossE bossE = null;
			for (int i = 0; i < 40000 && bossE == null; i++) {
				if (MyShip.Left < 1) MyShip.Left = 1; // extends stand in for skill, so no continue is needed
				Play(1, Keys.Shot);
				bossE = Enemy.enemies.OfType<sample.BossE.BossE>().FirstOrDefault();
			}
			Assert.NotNull(bossE);
			for (int i = 0; i < 20000 && !(Game.Scene is Ending); i++) {
				if (MyShip.Left < 1) MyShip.Left = 1;
				Play(1, Keys.Shot);
			}
			Assert.IsType<Ending>(Game.Scene);
			Assert.True(bossE.deadFlag && bossE.armor <= 0);
			Assert.False(GameVariables.HasContinued);
		}

		[Fact]
		public void EndingStaffRollScrollsAcrossDiesAndLeadsToNameEntryRankedAsAll()
		{
			Begin(() => new Ending(), GameLevel.Easy);
			Game.Frames(1);
			Staffroll roll = Game.Objects<Staffroll>().Single();
			FloatingText first = Game.Objects<FloatingText>().Single(t => t.Text == "versh");
			float x0 = first.X;
			Assert.InRange(x0, sample.sample.clipped.Right - 4, sample.sample.clipped.Right); // enters at the right edge
			Game.Frames(10);
			Assert.Equal(x0 - 20, first.X);
			Game.Until(() => first.X < sample.sample.clipped.Right - 100, 200);
			Assert.True(first.IsVisible && !roll.deadFlag);

			PlayUntil(() => Game.Scene is NameRegisterScene, 2000, Keys.None);
			Assert.True(roll.deadFlag && first.deadFlag);
			Assert.DoesNotContain(Game.Objects<FloatingText>(), t => t.Text.StartsWith("(C)"));

			Game.Frames(2);
			for (int i = 0; i < 4; i++) Game.Press(Keys.Shot); // three letters, then END
			Game.Frames(95);
			Game.Press(Keys.Shot); // save the replay: Yes
			Game.Frames(3);
			Game.Press(Keys.Shot);
			Game.Until(() => Game.Scene is RankingScene, 10);
			string dir = Path.Combine(Game.DataDir, "QUALANOR", "versh_0100");
			Assert.Single(Directory.GetFiles(Path.Combine(dir, "replay"), "*_all_*.lbrep"));
			var levels = new List<int>();
			using (var br = new BinaryReader(File.OpenRead(Path.Combine(dir, "record", "easy.ranking")))) {
				while (br.BaseStream.Position < br.BaseStream.Length) {
					br.ReadChars(RankingTuple.N_NAME);
					levels.Add(br.ReadInt32());
					br.ReadInt32();
				}
			}
			Assert.Contains(6, levels);
		}

		[Fact]
		public void Stage4MovingOnToStage5LetsGoOfItsMusicSoTheNextRunLoadsItAgain()
		{
			Begin(() => new Stage4(), GameLevel.Normal);
			PlayUntil(() => Scene.Level == 4, 5);
			sample.sample.MainObject.sceneManager.MoveTo(new Stage5()); // as Stage4 does after its result
			PlayUntil(() => Scene.Level == 5, 5);
			sample.sample.MainObject.sceneManager.MoveTo(new TitleScene()); // the run ends
			Game.Frames(2);
			sample.sample.MainObject.sceneManager.MoveTo(new Stage4()); // the next run reaches Stage4
			PlayUntil(() => Scene.Level == 4, 5);
		}
	}
}
