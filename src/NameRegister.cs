/*
 * A post-game name-entry screen shows the score and rank and lets the player spell three
 * characters from a 16 by 6 font grid. It then registers the ranking entry and opens a nested
 * dialog that offers to save the replay. Each frame, move reads input: it moves the cursor, OK
 * advances to the next slot and Cancel steps back, and the character under the cursor is written
 * into the current slot. OK on END starts a 90-frame blink. When the blink ends, the entry is
 * registered, the dialog is created and action switches to wait. Once the dialog dies, wait tears
 * the screen down, saves the rankings and changes scene.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using sample.Scenes;
using static sample.sample;

namespace sample {
	class NameRegister : GameObject {
		/// <summary>
		/// Grid cell i shows font pattern i, which maps to character code i + 32, so the 96 cells
		/// span codes 32 to 127.
		/// </summary>
		private const int N_COL = 16, N_ROW = 6, N_CHARS = N_COL*N_ROW;
		private Sprite.SpritePattern fontSpritePattern=Sprite.Font01Gray;
		private char[] name;
		private int rank;
		private FloatingText enterYourName;
		private FloatingText yourScore;
		private FloatingText yourRank;
		private FloatingText end;
		private int enteringPosition;
		private Sprite[] chars;
		private Sprite[] enteredChars;
		private Sprite[] underbar;
		/// <summary>
		/// This is both the per-frame step of the cursor pulse and the number of frames between
		/// blink toggles.
		/// </summary>
		private int blinkInterval=2;
		private Sprite cursor;
		private int selectPosition;
		/// <summary>
		/// A held direction repeats once every moveInterval frames, but only after being held
		/// longer than moveThreshold frames.
		/// </summary>
		private int moveInterval=4;
		private int moveThreshold=15;
		private int animCounter;
		private int blinkCounter;
		private int blinkTimer;
		private int score;
		private int level;
		private GameLevel difficulty;

		private const float Z = 100f;
		
		private ReplaySaveWindow child;

		public NameRegister(int score, int level, GameLevel difficulty) : base(0, 0) {
			this.score = score;
			this.level = level;
			this.difficulty = difficulty;
			name = new char[3];
			for(int i=0; i < name.Length; i++) {
				name[i] = ' ';
			}
			enteringPosition = 0;
			rank = Ranking.getRank(score, difficulty);
			enterYourName = new FloatingText(240, 480-20, "Enter your name", Align.center);
			yourScore =     new FloatingText(240, enterYourName.Y-64, score + " pts", Align.center);
			yourRank =      new FloatingText(240, yourScore.Y-24, rank + suffix(rank), Align.center);
			enterYourName.Z = yourScore.Z = yourRank.Z = Z+2;

			enteredChars = new Sprite[name.Length];
			underbar = new Sprite[name.Length];
			for(int i = 0; i < underbar.Length; i++) {
				// The three slots sit 12 px apart around x = 240: i = 0, 1, 2 gives 228, 240, 252.
				enteredChars[i] = new Sprite(240+(i-1)*12, yourRank.Y-32-16, Z+1, fontSpritePattern, charToPatternNum(name[i]));
				underbar[i] = new Sprite(enteredChars[i].X, enteredChars[i].Y-2, enteredChars[i].Z-1, fontSpritePattern, charToPatternNum('_'));
			}
			end = new FloatingText(underbar[underbar.Length-1].X+10, underbar[0].Y+12, "END", Align.left);
			end.Z = Z+2;
			
			
			chars = new Sprite[N_CHARS];
			for(int i = 0; i < chars.Length; i++) {
				// Columns are centred on 240, so column 0 is at x = 120 and column 15 at x = 360.
				// Rows step down 32 px each, starting 96 px below END.
				chars[i] = new Sprite(240+(i%N_COL-7.5f)*16, end.Y-32*3-i/N_COL*32, Z+1, fontSpritePattern, i);
			}
			selectPosition = 0;
			cursor = new Sprite(chars[selectPosition].X, chars[selectPosition].Y, chars[selectPosition].Z-1, Sprite.WhitePlain);
			cursor.Red=0; cursor.Green=0; cursor.magniX = 12; cursor.magniY = 24;
			cursor.HasShadow=false;

			this.action = move;
			this.onDraw = updateGraphics;

			

		}
		
		/// <summary>
		/// Ranks 1, 2 and 3 get st, nd and rd, and every other rank gets th.
		/// </summary>
		string suffix(int rank) {
			string str = null;
			switch(rank) {
				case 1: str = "st"; break;
				case 2: str = "nd"; break;
				case 3: str = "rd"; break;
				default: str = "th"; break;
			}
			return str;
		}
		
		/// <summary>
		/// Space (code 32) maps to pattern 0 and '_' (code 95) to pattern 63, matching the grid
		/// layout.
		/// </summary>
		int charToPatternNum(char c) {
			return c - 32;
		}
		char patternNumToChar(int n) {
			return (char)(n + 32);
		}
		
		/// <summary>
		/// OK and Cancel are handled before the slot is refreshed, so the current slot always shows
		/// the character under the cursor. blinkTimer is nonzero only after OK was pressed on END.
		/// </summary>
		void move() {
			animCounter+=blinkInterval;
			moveCursor();
			enterChar();
			cancelChar();
			updateEnteredChar();
			if(blinkTimer > 0) {
				if(++blinkCounter == blinkInterval) {
					blinkCounter = 0;
					end.IsVisible = !end.IsVisible;
					foreach(Sprite s in enteredChars) s.Visible = !s.Visible;
				}
				// When the 90-frame blink expires, the entry is stored, the dialog is created, all
				// slots are forced visible and control passes to wait.
				if(--blinkTimer == 0) {
					Ranking.regist(new RankingTuple(name, level, score), difficulty);
					child = new ReplaySaveWindow(priority-10, 120f, name, score, level);
					action = wait;
					end.IsVisible = true;
					cursor.Visible = false;
					
					foreach(Sprite s in enteredChars) s.Visible = true;
				}
			}
		}
		
		void wait() {
			// Polls the dialog each frame. Teardown and the scene change happen only after the
			// dialog has died.
			if(child.deadFlag) Die();
		}
		
		void moveCursor() {


			// A direction fires on its first pressed frame. After more than 15 frames held, it
			// fires again whenever the count mod 4 is 1 (17, 21, 25…). Moves wrap around the grid:
			// Left from 0 goes to 95, and Up from cell 3 gives -13 + 96 = 83, the same column in
			// the bottom row.
			if(Input.inputState.Left == 1 || Input.inputState.Left%moveInterval==1 && Input.inputState.Left > moveThreshold)
				if(--selectPosition < 0) selectPosition += N_CHARS;
			if(Input.inputState.Right == 1 || Input.inputState.Right%moveInterval==1 && Input.inputState.Right > moveThreshold)
				if(++selectPosition >= N_CHARS) selectPosition -= N_CHARS;
			if(Input.inputState.Up == 1 || Input.inputState.Up%moveInterval==1 && Input.inputState.Up > moveThreshold)
				if((selectPosition -= N_COL) < 0) selectPosition += N_CHARS;
			if(Input.inputState.Down == 1 || Input.inputState.Down%moveInterval==1 && Input.inputState.Down > moveThreshold)
				if((selectPosition += N_COL) >= N_CHARS) selectPosition -= N_CHARS;
		}
		void enterChar() {
			// Positions 0 to 2 are letter slots and 3 is END. OK on END sets the blink to 90, and
			// pressing it again restarts the count.
			if(Input.inputState.Button[Button.OK] == 1) {
				if(enteringPosition < name.Length) enteringPosition++;
				else if(enteringPosition == name.Length) blinkTimer = 90;
			}
		}
		
		void cancelChar() {
			// Within the letter slots, Cancel moves the cursor back to the previous slot's
			// character and blanks the current slot with a space. From END it only steps back to
			// slot 2, which updateEnteredChar then overwrites with the cursor's character.
			if(Input.inputState.Button[Button.Cancel] == 1 && enteringPosition > 0) {
				if(enteringPosition < name.Length) {
					selectPosition = charToPatternNum(name[enteringPosition-1]);
					name[enteringPosition] = patternNumToChar(0);
				}
				enteringPosition--;
			}
		}
		
		void updateEnteredChar() {
			if(enteringPosition < name.Length) name[enteringPosition] = patternNumToChar(selectPosition);
		}
		
		void updateGraphics() {
			// The absolute cosine keeps the alpha between 0.3 and 1.0 as animCounter grows.
			cursor.Alpha = Math.Abs(Functions.Cos(animCounter))*.7f+.3f;
			if(enteringPosition < name.Length) {
				cursor.X = chars[selectPosition].X;
				cursor.Y = chars[selectPosition].Y;
				cursor.magniX = 12;
			}
			else {
				cursor.X = end.X + 12;
				cursor.Y = end.Y - 10;
				cursor.magniX = 28;
			}
			
			for(int i = 0; i < name.Length; i++) {
				enteredChars[i].pattern = charToPatternNum(name[i]);
			}

			switch(enteringPosition) {
				// Position 3 equals name.Length, meaning END is selected, so END is shown fully
				// opaque.
				case 3:
					end.Alpha = 1f;
					foreach(Sprite s in underbar) s.Alpha=.5f;
					break;
				default:
					end.Alpha = .5f;
					for(int i = 0; i < underbar.Length; i++) {
						underbar[i].Alpha = (i == enteringPosition? 0.8f : .5f);
					}
					break;
			}
		}

		/// <summary>
		/// Called from wait after the replay dialog has died. It releases every sprite and text,
		/// persists the rankings and moves to the ranking scene.
		/// </summary>
		protected override void Die() {
			this.deadFlag=true;
			enterYourName.destroy();
			yourScore.destroy();
			yourRank.destroy();
			end.destroy();
			foreach(Sprite s in chars) s.Dispose();
			foreach(Sprite s in enteredChars) s.Dispose();
			foreach(Sprite s in underbar) s.Dispose();
			cursor.Dispose();

			Ranking.saveRanking();
			
			MainObject.sceneManager.MoveTo(new RankingScene(difficulty, true));
		}
		
		/// <summary>
		/// A modal Yes/No dialog runs a small state machine. Deciding goes to Saving on Yes, and
		/// Saving ends in Completed or Failed. Completed and Failed close on OK or Cancel, and No
		/// closes at once.
		/// </summary>
		class ReplaySaveWindow : MenuList {
			private Sprite back;
			private FloatingText savingText;
			private FloatingText completeText;
			private FloatingText failedText;
			private FloatingText errorText;
			private string playername;
			private int score;
			private int level;
			private State state;

			public ReplaySaveWindow(int priority, float z, char[] name, int score, int level) : base(3, 1, 2, priority) {
				PointF menuCenter = new PointF(clipped.Left + clipped.Width/2, clipped.Top + clipped.Height/2);
				menuTexts[0].Text = "Save replay?";
				menuTexts[0].X    = menuCenter.X;
				menuTexts[0].Y    = menuCenter.Y + 30 ;
				menuTexts[0].Alpha= 1.0f;

				menuTexts[1].Text = "Yes";
				menuTexts[1].X    = menuCenter.X;
				menuTexts[1].Y    = menuCenter.Y - 10;

				menuTexts[2].Text = "No";
				menuTexts[2].X    = menuCenter.X;
				menuTexts[2].Y    = menuCenter.Y - 30;

				menuTexts[0].Align = menuTexts[1].Align = menuTexts[2].Align = Align.center;
				menuTexts[0].Z = menuTexts[1].Z = menuTexts[2].Z = z + 1;
				
				back = new Sprite(menuCenter.X, menuCenter.Y, z, Sprite.WhitePlain, 0, 0, 0.75f, AlphaOptions.normal, 360, 120f,false);
				back.Red = back.Green = 0;
				back.Blue = 0.2f;
				
				savingText = new FloatingText(menuCenter.X, menuCenter.Y + 10, "saving...", Align.center);
				savingText.Z = z + 3;
				savingText.IsVisible = false;
				
				completeText = new FloatingText(savingText.X, savingText.Y, "Save completed", Align.center);
				completeText.IsVisible = false;
				completeText.Z = savingText.Z;
				
				failedText = new FloatingText(menuCenter.X, menuCenter.Y + 30, "SAVE FAILED!", Align.center);
				failedText.Z = z + 3;
				failedText.Color = Color.Yellow;
				failedText.IsVisible = false;
				
				errorText = new FloatingText(failedText.X, failedText.Y-40, "", Align.center);
				errorText.Z = failedText.Z;
				errorText.Color = Color.Yellow;
				errorText.IsVisible = false;
				
				// playername starts null and string concatenation treats it as empty. Invalid
				// file-name characters become '_', so the name is usable in a path.
				foreach(char c in name) {
					playername += convertChar(c);
				}
				this.score = score;
				this.level = level;

				state = State.Deciding;

				
			}
			
			enum State {
				Deciding,
				Saving,
				Completed,
				Failed,
			}

			protected override void succ() {
				base.succ();
				switch (state) {
					case State.Deciding:
						// OK confirms the focused entry. Focus 1 is "Yes" and focus 2 is "No";
						// entry 0 is the title.
						if(Input.inputState.Button[Button.OK] == 1) {
							switch(focus) {
								case 1:
									menuTexts[0].IsVisible = menuTexts[1].IsVisible = menuTexts[2].IsVisible = false;
									savingText.IsVisible = true;
									// The file write happens on the next succ call, in the Saving
									// case.
									state = State.Saving;
									break;
								case 2:
									Die();
									break;
							}
						}
						break;
					case State.Saving:
						string fullpath;
						try {
							string exepath = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
							// The file name is the player name, the score padded to 8 digits, the
							// current date as year-MM-dd, the level or "all" when it is above 5,
							// and the replay version, joined by underscores before the extension.
							// For example, score 12345 appears as 00012345.
							fullpath = Path.Combine(ReplaySaveDirPath, playername + score.ToString("d8") + "_" + DateTime.Now.Year.ToString() + "-" + DateTime.Now.Month.ToString("d2") + "-" + DateTime.Now.Day.ToString("d2") + "_"
								+ (level <= 5 ? level.ToString() : "all") + "_" + Replay.version + "." + Replay.REPLAY_EXTENSION);

							// Creates the save directory on first use so the write can succeed.
							if(!Directory.Exists(ReplaySaveDirPath)) Directory.CreateDirectory(ReplaySaveDirPath);
							GameVariables.Replay.saveToFile(fullpath, playername.ToCharArray(), level, score, (int)GameVariables.Level, GameVariables.RandSeed);

							state = State.Completed;
						} catch(Replay.FailedSavingReplayException e) {
							setErrorMode();
							errorText.Text = e.Message;
						} catch(UnauthorizedAccessException) {
							setErrorMode();
							errorText.Text = "failed to create replay directory";
						} catch(IOException) {
							setErrorMode();
							errorText.Text = "directory error";
						} catch(Exception) {
							setErrorMode();
							errorText.Text = "unknown error";
						}
						break;
					case State.Completed:
						savingText.IsVisible = false;
						completeText.IsVisible = true;

						if(Input.inputState.Button[Button.OK] == 1 || Input.inputState.Button[Button.Cancel] == 1)
							Die();
						break;
					case State.Failed:
						if(Input.inputState.Button[Button.OK] == 1 || Input.inputState.Button[Button.Cancel] == 1)
							Die();
						break;
				}
			}

			/// <summary>
			/// Hides every menu and status text, turns the backdrop red and shows the failure
			/// texts. Failed then waits for OK or Cancel.
			/// </summary>
			void setErrorMode() {
				savingText.IsVisible = false;
				completeText.IsVisible = false;
				foreach(FloatingText ft in menuTexts) ft.IsVisible = false;
				state = State.Failed;
				back.Red = 0.5f; back.Green = back.Blue = 0;
				failedText.IsVisible = true;
				errorText.IsVisible = true;
			}

			protected override void Die() {
				base.Die();
				back.Dispose();
				savingText.destroy();
				completeText.destroy();
				failedText.destroy();
				errorText.destroy();
			}

			/// <summary>
			/// Each character is checked against the platform's invalid file-name characters and
			/// replaced by '_' on a match.
			/// </summary>
			string convertChar(char c) {
				foreach(char invalidchar in Path.GetInvalidFileNameChars()) {
					if(c == invalidchar) {c = '_';break;}
				}
				return c.ToString();
			}
		}
	}
}
