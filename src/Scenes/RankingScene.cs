/*
 * Scene that creates a Ranking for the given difficulty and auto-transition flag on its first
 * step. After that it yields forever, leaving all further work to that Ranking.
 */
using System.Collections.Generic;

namespace sample.Scenes
{
    class RankingScene : Scene
    {
        GameLevel difficulty;
        bool auto;
        public RankingScene(GameLevel difficulty, bool autoTransition)
        {
            this.difficulty = difficulty;
            this.auto = autoTransition;
        }

        protected override System.Collections.IEnumerator SceneList()
        {
            new Ranking(difficulty, auto);
            while (true) { yield return null; }
        }

        public override void Destroy(Scene NextScene) { /* nothing to do */ }
    }
}
