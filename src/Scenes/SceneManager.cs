/*
 * Holds the active scene and advances it one frame per GoNext call; MoveTo records the outgoing
 * scene in lastScene and calls its Destroy with the incoming scene before switching.
 */
using System.Windows.Forms;

using SdlDotNet.Core;

namespace sample.Scenes {
    class SceneManager {
        Scene currentScene;
        public Scene lastScene;

        public Scene Current {
            get{ return currentScene; }
        }
        public SceneManager(Scene startScene) {
            currentScene = startScene;
        }
        public void MoveTo(Scene nextScene) {
            lastScene = currentScene;

            currentScene.Destroy(nextScene);
            currentScene = nextScene;
        }

        public void GoNext() {
            currentScene.GoNextFrame();
        }
    }
}
