/*
 * Confirms that the first title item starts Stage1 in play mode, with a ship at level one.
 */
using sample;
using sample.Scenes;
using Xunit;

namespace tests
{
	public class JobTests
	{
		[Fact]
		public void TitleGameStartEntersStage1WithThePlayerShip()
		{
			Game.TitleItem(0);
			Assert.IsType<Stage1>(Game.Scene);
			Assert.Equal(GameMode.Play, GameVariables.Mode);
			Game.Until(() => MyShip.PlayerShip != null && Scene.Level == 1, 10);
		}
	}
}
