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
			Game.Start(() => new TitleScene());
			Game.Frames(3);
			Game.Press(Keys.Shot);
			Assert.IsType<Stage1>(Game.Scene);
			Assert.Equal(GameMode.Play, GameVariables.Mode);
			Game.Until(() => MyShip.PlayerShip != null && Scene.Level == 1, 10);
		}
	}
}
