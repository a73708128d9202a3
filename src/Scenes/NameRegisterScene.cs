/*
 * Scene that creates a NameRegister for the finished run's score, reached level and difficulty,
 * then yields forever; Destroy does nothing.
 */
using System.Collections.Generic;
using System.Collections;

namespace sample.Scenes
{
	class NameRegisterScene : Scene
	{
		int score;
		int arrivedLevel;// 到達面数
		GameLevel difficulty;

		public NameRegisterScene(int score, int level, GameLevel difficulty)
		{
			this.score = score;
			this.arrivedLevel = level;
			this.difficulty = difficulty;
			sample.clipped.X = 60;
		}

		protected override IEnumerator SceneList()
		{
			new NameRegister(score, arrivedLevel, difficulty);

			while (true) yield return null;
		}

        public override void Destroy(Scene NextScene)
		{
		}
	}
}
