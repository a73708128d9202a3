/*
 * Title menu with five entries, a background sprite and two text labels. succ reacts to button A
 * on the focused entry. Start resets the game variables with the current tick count and moves to
 * the stored next scene. Replay and Option open a menu above this one and deactivate it, Ranking
 * moves to a ranking scene, and Quit posts a quit event.
 */
using System;
using SdlDotNet.Core;
using sample.Scenes;

namespace sample
{
	class Title : MenuList
	{
		/// <summary>
		/// The order must match the menuTexts indices, because succ compares focus with these
		/// values.
		/// </summary>
		private enum Label{ 
			Start,
			Replay,
			Option,
			Ranking,
            Quit,
		};
		Scene nextScene;
	    Sprite background;
	    FloatingText version;
	    FloatingText copyright;

	    const float z = 100;

		public Title(Scene nextScene) : base(5, 0, 4, 100)
		{
			this.nextScene = nextScene;

			for( int i = 0 ; i < menuTexts.Length ; ++i ){
				menuTexts[i].X = 240;
				// Entry 0 gets the largest Y: 195, 165, 135, 105, 75 for entries 0 to 4.
				menuTexts[i].Y = 45 + (menuTexts.Length - i) * 30;
				menuTexts[i].Align = Align.center;
                menuTexts[i].Z = z;
			}
			menuTexts[0].Text = "Game Start";
            menuTexts[1].Text = "Replay";
			menuTexts[2].Text = "Option";
            menuTexts[3].Text = "Ranking";
            menuTexts[4].Text = "Quit";

		    background = new Sprite(240, 240, -200, Sprite.Title, 0) { HasShadow = false };
		    version = new FloatingText(400, 375, "ver.1.0.1", Align.right) { Z = 99 };
		    copyright = new FloatingText(400, 30, "(C) QUALANOR 2012-2013", Align.right) { Z = 99 };

            initialAction = () => GameVariables.CheckGameLevelSetting();
		}

		/// <summary>
		/// Uses Stage1 as the next scene and starts with focus on the given entry.
		/// </summary>
		public Title(int nFocus)
			: this(new Stage1())
		{
			this.focus = nFocus;
		}

	    protected override void Die()
	    {
	        base.Die();
            background.Dispose();
	    }

		protected override void succ()
		{
			if (Input.inputState.Button[(byte)Button.A] == 1)
			{
				switch (focus)
				{
					case (int)Label.Start:
						GameVariables.Reset(GameVariables.Level, (uint)Environment.TickCount, GameMode.Play);
						sample.MainObject.sceneManager.MoveTo(nextScene);
						Die();
						break;
					case (int)Label.Replay:
						new ReplayMenu(this, z + 10, priority - 10);
						isActive = false;
						break;
					case (int)Label.Option:
						new Option(this, z + 10, priority - 10);
						isActive = false;
						break;
                    case (int)Label.Ranking:
				        sample.MainObject.sceneManager.MoveTo(new RankingScene(GameLevel.Normal, false));
                        Die();
                        break;
                    case (int)Label.Quit:
						Events.Add(new QuitEventArgs());
						break;
				}
			}
		}

		public void destroy()
		{
			Die();
		}
	}
}
