/*
 * Plays Stage1 and Stage2 for long stretches of frames without rendering, checking movement,
 * shooting, bombs, items, the bosses, the level result and the change of stage, and tests gun
 * firing and the bomb and level limits on their own. Run steps frames until a condition holds and
 * answers the Continue prompt by itself, using the continueFrames counter that persists across
 * calls and tests, so long runs carry on after the last ship is lost.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using sample;
using sample.NewBoss2;
using sample.Scenes;
using Xunit;

namespace tests
{
	public class StageOneTwoTests
	{
		/// <summary>
		/// Counts the frames spent while Continue is open; it persists across every Run call, so
		/// the multiple-of-70 timing continues from one prompt to the next.
		/// </summary>
		static int continueFrames;

		/// <summary>
		/// Steps frames without rendering until the condition holds. When the game's own Continue
		/// prompt is open it waits out its input delay and answers Yes.
		/// </summary>
		static void Run(int n, Keys keys, Func<bool> until = null)
		{
			for (int i = 0; i < n; i++) {
				if (until != null && until()) return;
				var k = keys;
				// While Continue is open the given keys are dropped, and Shot goes in only when
				// the count reaches a multiple of 70, such as 70 or 140, which waits out the
				// prompt's input delay.
				if (Continue.Singleton != null) k = ++continueFrames % 70 == 0 ? Keys.Shot : Keys.None;
				Game.Frames(1, k, false);
			}
			// Without a condition Run just steps n frames; with one, running out of frames fails
			// the test.
			if (until != null) Assert.True(until(), "not reached in " + n + " frames");
		}

		static void StartStage1FromTitle()
		{
			Game.TitleItem(0);
			Game.Until(() => MyShip.PlayerShip != null, 10);
		}

		[Fact]
		public void Stage1ShipMovesShootsLasersBombsAndCollectsACarriersItem()
		{
			StartStage1FromTitle();
			var ship = MyShip.PlayerShip;
			Game.Frames(95);
			float x = ship.x, y = ship.y;
			Game.Frames(10, Keys.Left | Keys.Up);
			// Position is sampled after 95 frames; Up raises y, so the ship must end up left of
			// where it was and higher.
			Assert.True(ship.x < x && ship.y > y);

			// Two frames of Shot produce both the normal bullets and the homing lasers.
			Game.Frames(2, Keys.Shot);
			Assert.NotEmpty(Game.Objects<MyBullet>());
			Assert.NotEmpty(Game.Objects<HomingLaser>());
			Run(600, Keys.Shot, () => GameVariables.Score > 0);

			int bombs = MyShip.BombNum;
			// One press spends exactly one bomb and creates a LightningBomb.
			Game.Press(Keys.Bomb);
			Assert.Equal(bombs - 1, MyShip.BombNum);
			Assert.NotEmpty(Game.Objects<LightningBomb>());

			// The first item carrier comes about 600 frames in; shoot it and fly onto what it drops.
			Run(1500, Keys.Shot, () => Game.Objects<PowerUpItem>().Any());
			int level = MyShip.TotalLevel;
			// Steers toward the first live item with a 2-pixel dead zone on each axis, for at most
			// 1200 frames, until the total level rises; y grows upward, so an item above the ship
			// means Up.
			for (int i = 0; i < 1200 && MyShip.TotalLevel <= level; i++) {
				var item = Game.Objects<PowerUpItem>().FirstOrDefault();
				var s = MyShip.PlayerShip;
				var k = Keys.None;
				if (item != null && s != null)
					k = (item.x < s.x - 2 ? Keys.Left : item.x > s.x + 2 ? Keys.Right : Keys.None)
						| (item.y > s.y + 2 ? Keys.Up : item.y < s.y - 2 ? Keys.Down : Keys.None);
				Run(1, k);
			}
			Assert.True(MyShip.TotalLevel > level);
		}

		[Fact]
		public void Stage1BossThenTheLevelResultLeadOnToStage2()
		{
			StartStage1FromTitle();
			var ship = MyShip.PlayerShip;
			// Shoots until a Boss1 appears among the enemies, then keeps shooting until it dies.
			Run(14000, Keys.Shot, () => Enemy.enemies.Any(e => e is Boss1));
			var boss = Enemy.enemies.First(e => e is Boss1);
			Run(6000, Keys.Shot, () => boss.deadFlag);
			Run(300, Keys.Shot, () => Game.Objects<LevelResult>().Any());
			var result = Game.Objects<LevelResult>().First();
			int score = GameVariables.Score;
			// The expected bonus is 100000 per ship left plus 25000 per bomb; for example, 2 ships
			// and 3 bombs add 275000 by the time the result object ends.
			int bonus = MyShip.Left * 100000 + MyShip.BombNum * 25000;
			Run(1000, Keys.None, () => result.deadFlag);
			Assert.Equal(score + bonus, GameVariables.Score);
			// After the result the scene becomes Stage2 at level 2, and a player ship is present.
			Run(200, Keys.None, () => Game.Scene is Stage2 && Scene.Level == 2);
			Assert.NotNull(MyShip.PlayerShip);
		}

		[Fact]
		public void Stage2BossArmGunsFireAndGoWithTheBossThenStage3()
		{
			Game.Start(() => new Stage2());
			Run(12000, Keys.Shot, () => Enemy.enemies.Any(e => e is sample.NewBoss2.Boss2));
			var boss = (sample.NewBoss2.Boss2)Enemy.enemies.First(e => e is sample.NewBoss2.Boss2);
			// The boss's arms and their guns are read from private fields; 12 guns are expected in
			// all.
			var arms = Game.Field<WeaponSystem>(boss, "weaponSystem").Arms;
			var guns = arms.SelectMany(a => Game.Field<EnemyBreakableGun[]>(a, "guns")).ToArray();
			Assert.Equal(12, guns.Length);
			// Enemies that already exist are recorded so that only bullets created later are
			// checked; a new bullet within 8 pixels of a gun on both axes counts as fired by an
			// arm.
			var seen = new HashSet<Enemy>(Enemy.enemies);
			bool armFired = false;
			Run(6000, Keys.Shot, () => {
				foreach (var b in Enemy.enemies.OfType<EnemyBullet>().Where(b => seen.Add(b)))
					armFired |= guns.Any(g => Math.Abs(g.x - b.x) < 8 && Math.Abs(g.y - b.y) < 8);
				return armFired || boss.deadFlag;
			});
			Assert.True(armFired);
			Run(6000, Keys.Shot, () => boss.deadFlag);
			// Once the boss dies, every gun and every arm must be gone with it.
			Assert.All(guns, g => Assert.True(g.deadFlag));
			Assert.All(arms, a => Assert.True(a.Destroyed));
			Run(1000, Keys.None, () => Game.Scene is Stage3 && Scene.Level == 3);
		}

		[Fact]
		public void GunBuiltWithOneBulletTypeFiresThatTypeAlongItsBase()
		{
			Game.Start(() => new Stage1());
			Game.Until(() => MyShip.PlayerShip != null, 10);
			// A gun with a local offset of (0,-20) and only large bullets; when updated at
			// (240,300) facing 90 degrees, its first new bullet appears at (260,300).
			var gun = new EnemyBreakableGun(299, 0, new PointF(0, -20), EnBulletType.large);
			var seen = new HashSet<Enemy>(Enemy.enemies);
			gun.Fire(1);
			EnemyBullet bullet = null;
			// The shot can appear on any of the first three updates, so the loop stops at the
			// first bullet that was not there before.
			for (int i = 0; i < 3 && bullet == null; i++) {
				gun.Update(240, 300, 0, new Angle(90));
				bullet = Enemy.enemies.OfType<EnemyBullet>().FirstOrDefault(b => !seen.Contains(b));
			}
			Assert.NotNull(bullet);
			Assert.Equal(260f, bullet.x, 2);
			Assert.Equal(300f, bullet.y, 2);
			Game.Frames(1);
			// One frame later the bullet has moved only in y, by the large type's speed times
			// Rank, within 0.1; the last check confirms that this speed differs from the normal
			// type's.
			Assert.InRange(bullet.x, 259.5f, 260.5f);
			Assert.InRange(bullet.y - 300f, EnemyBullet.GetBulletSpeed(EnBulletType.large) * GameVariables.Rank - 0.1f,
				EnemyBullet.GetBulletSpeed(EnBulletType.large) * GameVariables.Rank + 0.1f);
			Assert.NotEqual(EnemyBullet.GetBulletSpeed(EnBulletType.normal), EnemyBullet.GetBulletSpeed(EnBulletType.large));
		}

		[Fact]
		public void BombsWaitOutTheirTimeAndRunOutAndLevelsShareACapOfEight()
		{
			Game.Start(() => new Stage1());
			Game.Until(() => MyShip.PlayerShip != null, 10);
			Game.Frames(95);
			Game.Press(Keys.Bomb);
			Assert.Equal(2, MyShip.BombNum);
			// Holding Bomb for 30 frames right after a press does not spend another, but a new
			// press 120 frames after the first one does.
			Game.Frames(30, Keys.Bomb);
			Assert.Equal(2, MyShip.BombNum);
			Game.Frames(90);
			Game.Press(Keys.Bomb);
			Assert.Equal(1, MyShip.BombNum);
			// With no bombs left, a press leaves the count at 0.
			MyShip.BombNum = 0;
			Game.Frames(100);
			Game.Press(Keys.Bomb);
			Assert.Equal(0, MyShip.BombNum);

			// Gun and laser levels share a total of 8: setting 5 and 5 keeps laser at 5 with a
			// total of 8, and setting gun to 9 caps it at 8 and drops laser to 0.
			MyShip.GunLevel = 5;
			MyShip.LaserLevel = 5;
			Assert.Equal(8, MyShip.TotalLevel);
			Assert.Equal(5, MyShip.LaserLevel);
			MyShip.GunLevel = 9;
			Assert.Equal(8, MyShip.GunLevel);
			Assert.Equal(0, MyShip.LaserLevel);
		}
	}
}
