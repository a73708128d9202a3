/*
 * Sets the play area's x to 60, loads the title texture, waits one frame, creates the title object
 * for the first stage, then yields every frame; Destroy removes all game objects and that texture.
 */
using System.Collections;

using SdlDotNet.Audio;

namespace sample.Scenes {
	class TitleScene : Scene {
		protected override IEnumerator SceneList() {
			sample.clipped.X = 60;
			Sprite.load("title");
			//タイトルのロゴ
			yield return null;
			new Title(new Stage1());

			//ここは永遠に抜けられません
			while(true) {
				yield return null;
			}
		}
		void Sound_SoundEvent(object sender, SoundEventArgs e) {

		}
		public override void Destroy(Scene NextScene) {
			base.Destroy(NextScene);
			DeleteAllGameObjects();
			Sprite.deleteTexture("title");
		}
	}
}
