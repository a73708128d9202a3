/*
 * Runs a level from a text script. loadScript reads the resource declarations, unloads resources
 * the level does not need, and then turns each command line into a closure filed under its frame
 * number. SceneList loads the script on its first step and calls tickFrame once per frame, which
 * runs the current frame's commands and advances the counter unless a wait command is holding it.
 * Five boolean flags tie these together: generate commands can require flags and keep a flag set
 * while their enemy lives, and wait commands pause the timeline until a flag condition holds.
 */
using System;
using System.Collections.Generic;
using sample.Scenes;
using System.Reflection;
using System.IO;

namespace sample
{
	internal class LevelScriptEngine : StageScene
	{
		private const int unusedFlagNumber = -1;
		private const int numFlags = 5;
		/// <summary>
		/// The constructor sets flag 0 true and nothing here clears it, so unused slots in a
		/// condition, which hold 0, always pass.
		/// </summary>
		private bool[] flags = new bool[numFlags];

		/// <summary>
		/// The key is the frame number; commands for the same frame run in the order their lines
		/// appear.
		/// </summary>
		private Dictionary<int, LinkedList<ScriptCommand>> scriptCommandList;

		private enum OffestType
		{
			LoopX, FoldingX, LoopY, FoldingY, Zero
		}

		private List<string> requiredGraphics;
		private List<string> requiredSounds;
		private List<string> requiredMusics;

		private static string[] commonGraphics =
			{
				"bomb1",
				"smoke",
				"inversedSmoke",
				"MyShip",
				"MyBullet",
				"MyLaser",
				"FireEffect",
				"hitEffect",
				"laserEffect",
				"laserHit",
				"lightningBranch",
				"lightningBall",
				"Item",
				"BombItem",
				"BombPanel",
				"EnBullet1",
				"EnBullet2",
				"cloud",
				"powerGauge",
				"medal",
				"splinter1",
				"splinter2",
				"graySplinter1",
			};

		private static string[] commonSounds = new string[]
			{
				"miniExplo1",
				"midExplo1",
				"largeExplo",
				"SEshot",
				"SElaser",
				"SEhit",
			};

		private static string[] commonMusics = new string[]
			{
			};

		private static string[] essentialGraphics =
			{
				"plain",
				"shadow",
				"font01gray",
				"font01red",
				"charset"
			};

		private static string[] essentialSounds =
			{
			};

		private static string[] essentialMusics =
			{
			};

		private bool waiting;
		private int[] waitFlagNumbers;


		private string scriptFilePath;

		private bool doEnvironmentInitialize;

		public LevelScriptEngine(string scriptname, bool doInit)
		{
			// Scripts are read from a "level" folder beside the entry assembly.
			string gameDirectory = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location) + Path.DirectorySeparatorChar  + "level" + Path.DirectorySeparatorChar;
			requiredGraphics = new List<string>();
			requiredMusics = new List<string>();
			requiredSounds = new List<string>();

			// Seeding the required lists with the common and essential names keeps those resources
			// from being unloaded when the script switches to commands.
			foreach ( String s in commonGraphics )
			{
				requiredGraphics.Add(s);
			}
			foreach ( String s in commonSounds )
			{
				requiredSounds.Add(s);
			}
			foreach ( String s in commonMusics )
			{
				requiredMusics.Add(s);
			}

			foreach ( String s in essentialGraphics )
			{
				requiredGraphics.Add(s);
			}
			foreach ( String s in essentialSounds )
			{
				requiredSounds.Add(s);
			}
			foreach ( String s in essentialMusics )
			{
				requiredMusics.Add(s);
			}

			flags.Initialize();
			flags[0] = true;
			waitFlagNumbers = new int[numFlags];
			doEnvironmentInitialize = doInit;
			scriptCommandList = new Dictionary<int, LinkedList<ScriptCommand>>();
			scriptFilePath = gameDirectory + scriptname;
			frameCounter = 0;
		}

		private void loadScript( string scriptPath )
		{
			using ( FileStream fileStream = new FileStream( scriptPath, FileMode.Open, FileAccess.Read ) )
			using ( StreamReader reader = new StreamReader( fileStream ) )
			{
				string commandOriginal;
				bool isCommand = false;
				string[] tokens;
				char[] separator = { ' ' };

				loadCommonResource();

				do
				{
					commandOriginal = reader.ReadLine();
					// cut off after comment token
					int commentIndex = commandOriginal.IndexOf( '*' );
					if ( commentIndex != -1 )
					{
						commandOriginal = commandOriginal.Substring( 0, commentIndex );
					}
					commandOriginal = commandOriginal.Trim();
					if ( commandOriginal.Length != 0 )
					{
						// Tokens are split on single spaces, so two spaces in a row produce an
						// empty token.
						tokens = commandOriginal.Split( separator );
						int execFrame;
						// read resource declarations
						if ( !isCommand )
						{
							// Resource lines are accepted only at the top. The first line that
							// does not start with "resource" ends that section, and a later
							// resource line would then fail frame parsing.
							if ( tokens[0] == "resource" )
							{
								switch ( tokens[1] )
								{
									case "graphic":
										Sprite.load( tokens[2] );
										requiredGraphics.Add( tokens[2] );
										break;
									case "sound":
										SoundManager.LoadSE( tokens[2] );
										requiredSounds.Add( tokens[2] );
										break;

									case "music":
										SoundManager.LoadBGM( tokens[2] );
										requiredMusics.Add( tokens[2] );
										break;

									default:
										throw new Exception( "unknown resource type." + tokens[1] );
								}
							}
							else
							{
								// The unload step runs once, at the switch to commands, and
								// compares everything currently loaded against the required lists.
								isCommand = true;
								// clear unnecessary resources
								{
									string[] alreadyLoadedGraphics = Sprite.GetLoadedTextureNames();
									foreach ( string s in alreadyLoadedGraphics )
									{
										if ( !requiredGraphics.Contains( s ) )
										{
											Sprite.deleteTexture( s );
										}
									}
									string[] alreadyLoadedSounds = SoundManager.GetLoadedSEs();
									foreach ( string s in alreadyLoadedSounds )
									{
										if ( !requiredSounds.Contains( s ) )
										{
											SoundManager.RemoveSE( s );
										}
									}
									string[] alreadyLoadedMusics = SoundManager.GetLoadedBGMs();
									foreach ( string s in alreadyLoadedMusics )
									{
										if ( !requiredMusics.Contains( s ) )
										{
											SoundManager.RemoveBGM( s );
										}
									}
								}
							}
						}
						// read commands
						if ( isCommand )
						{
							// commands consisting of the script
							// "<frames from beginning> <command name> <command parameter 1> ..."
							// ex)
							// 30 generate zako1 0 480 0 999
							// 100 end

							// convert integer expressions
							execFrame = parseInteger( tokens[0] );
							//各コマンドの追加
							string commandName = tokens[1];
							// add new command if doesn't exist
							if ( !scriptCommandList.ContainsKey( execFrame ) )
							{
								// The frame was evaluated once, at load, so a range such as
								// [60,90] fixes one random frame for each run of the script.
								scriptCommandList.Add( execFrame, new LinkedList<ScriptCommand>() );
							}
							switch ( commandName )
							{
								case "generate":
									IssueGeneratorCommand(execFrame, tokens);
									break;
								case "bgm":
									IssueMusicCommand(execFrame, tokens);
									break;

								case "wait":
									IssueWaitCommand(execFrame, tokens);
									break;

									// not implemented command
								default:
									// An unknown command name is skipped, although its frame
									// already has a list created for it.
									continue;
							}
						}
					}
				} while ( !reader.EndOfStream );

			}
			// These flags are set after the whole script is read and before SceneList starts
			// ticking.
			flags[1] = true;
			flags[2] = false;
			flags[4] = true;
		}

		private void parsePosition( string expression, ref float offset, ref OffestType type )
		{
			// The prefix is detected anywhere by Contains but always stripped from the first three
			// characters. For example, "lpx-40" becomes LoopX with offset -40. Without a prefix,
			// type keeps its incoming value.
			if ( expression.Contains( "lpx" ) )
			{
				type = OffestType.LoopX;
				expression = expression.Substring( 0 + 3 );
			}
			else if ( expression.Contains( "fpx" ) )
			{
				type = OffestType.FoldingX;
				expression = expression.Substring( 0 + 3 );
			}
			else if ( expression.Contains( "lpy" ) )
			{
				type = OffestType.LoopY;
				expression = expression.Substring( 0 + 3 );
			}
			else if ( expression.Contains( "fpy" ) )
			{
				type = OffestType.FoldingY;
				expression = expression.Substring( 0 + 3 );
			}

			offset = parseInteger( expression );
		}

		private int[] parseCheckFlagExpression( string checkFlagExpression )
		{
			int[] answer = new int[numFlags];
			int numParsed = 0, index = 0;
			bool isNegation = false;
			// Reads up to five single-digit flag numbers, negating each one that follows '!', and
			// ignores other characters; "1!2" gives [1, -2, 0, 0, 0].
			for ( ; index < checkFlagExpression.Length && numParsed < numFlags; ++index )
			{
				switch ( checkFlagExpression[index] )
				{
					case '!':
						isNegation = true;
						break;
					case '0':
					case '1':
					case '2':
					case '3':
					case '4':
					case '5':
					case '6':
					case '7':
					case '8':
					case '9':
						answer[numParsed] = int.Parse( checkFlagExpression.Substring( index, 1 ) ) * ( isNegation ? -1 : 1 );
						++numParsed;
						isNegation = false;
						break;
					case 'x':
						break;
					default:
						break;
				}
			}
			for ( ; index < numFlags; ++index )
			{
				answer[index] = 0;
			}

			return answer;
		}

		// convert
		// [a, b] into drend(a, b + 1)
		private int parseInteger( string expression )
		{
			// For "[10,20]" the comma index is 3, so lower is "10" and upper is the 2 characters
			// from index 4, "20". Anything else must parse as a plain integer.
			if ( expression[0] == '[' && expression[expression.Length - 1] == ']' )
			{
				int sepIndex = expression.IndexOf( ',' );
				int lower = int.Parse( expression.Substring( 1, sepIndex - 1 ) );
				int upper = int.Parse( expression.Substring( sepIndex + 1, expression.Length - sepIndex - 2 ) );
				return Functions.rand( lower, upper + 1 );
			}
			return int.Parse( expression );
		}

		private float getPosition( float offset, OffestType type, int range )
		{
			switch ( type )
			{
				case OffestType.Zero:
					return offset;

				case OffestType.LoopX:
					// The float remainder keeps the sign, so a negative result is shifted up. For
					// example, ship X 100 with offset -150 and range 480 gives -50, which becomes
					// 430.
					offset = ( MyShip.point.X + offset ) % range;
					if ( offset < 0 )
					{
						offset += range;
					}
					return offset;

				case OffestType.LoopY:
					offset = ( MyShip.point.Y + offset ) % range;
					if ( offset < 0 )
					{
						offset += range;
					}
					return offset;

				case OffestType.FoldingX:
					// Mirrors the position back at the edges. For example, ship X 400 plus 150 is
					// 550, which folds to 410; a negative sum is reflected to its absolute value.
					offset = MyShip.point.X + offset;
					if ( offset > range )
					{
						offset = range - ( offset - range );
					}
					else if ( offset < 0 )
					{
						offset = -offset;
					}
					return offset;

				case OffestType.FoldingY:
					offset = MyShip.point.Y + offset;
					if ( offset > range )
					{
						offset = range - ( offset - range );
					}
					else if ( offset < 0 )
					{
						offset = -offset;
					}
					return offset;
			}
			return offset;
		}

		private delegate GameObject Generate();

		// exec after function
		private void IssueGeneratorCommand( int execFrame, string[] tokens )
		{
			Generate generatorCore = null;

			// The tokens are the frame, "generate", the enemy name, x, y, the flag condition and
			// the bound flag, followed by enemy-specific values.
			string zakoName = tokens[2];
			float x = 0, y = 0;
			string flagExpression = null;
			int boundFlagNumber = 0;
			OffestType xOffsetBaseType = OffestType.Zero, yOffsetBaseType = OffestType.Zero;

			parsePosition( tokens[3], ref x, ref xOffsetBaseType );
			parsePosition( tokens[4], ref y, ref yOffsetBaseType );

			flagExpression = tokens[5];
			boundFlagNumber = int.Parse( tokens[6] );


			// An unknown name leaves generatorCore null, so the command does nothing when it runs.
			switch ( zakoName )
			{
				case "zako1":
					{
						generatorCore = () => new zako1( 0, 0, x, y );
					}
					break;
				case "zako2":
					{
						zako2.Side side = ( tokens[7] == "left" ) ? zako2.Side.Left : zako2.Side.Right;
						int stopRange = parseInteger( tokens[8] );
						// zako2 receives y before x, along with a side chosen from tokens[7].
						generatorCore = () => new zako2( 0, 0, side, y, x, stopRange );
					}
					break;
				case "zako3":
					{
						generatorCore = () => new zako3( 0, x, y );
					}
					break;
				case "zako4":
					{
						// zako4 gets the turn value from tokens[7] in place of y.
						float turnY = parseInteger( tokens[7] );
						generatorCore = () => new zako4( 0, x, turnY );
					}
					break;
				case "zako5":
					{
						generatorCore = () => new zako5( 0, x, y );
					}
					break;
			}

			int[] checkFlagNumbers = parseCheckFlagExpression(flagExpression);

			ScriptCommand command = () =>
				{
					if ( checkFlag( checkFlagNumbers ) && generatorCore != null )
					{
						// fix position
						x = getPosition( x, xOffsetBaseType, 480 );
						y = getPosition( y, yOffsetBaseType, 480 );
						GameObject gameObject = generatorCore();
						// A bound flag of 0 means none. Otherwise the flag stays set while the
						// spawned object lives and is cleared by its deadEvent, which lets a wait
						// command hold until the enemy is gone.
						if ( boundFlagNumber != 0 )
						{
							flags[boundFlagNumber] = true;
							gameObject.deadEvent += ( sender, e ) =>
								{
									flags[boundFlagNumber] = false;
								};
						}
					}
				};

			scriptCommandList[execFrame].AddLast( command );
		}

		private bool checkFlag( int[] checkFlagNumbers )
		{
			bool ret = true;
			for ( int i = 0; i < numFlags; ++i )
			{
				// Each entry checks flags[|n|], inverted when n is negative, and all five must
				// pass; for example, [1, -2, 0, 0, 0] needs flag 1 set and flag 2 clear.
				ret &= flags[Math.Abs( checkFlagNumbers[i] )] ^ ( checkFlagNumbers[i] < 0 );
			}
			return ret;
		}

		// exec after function
		private void IssueMusicCommand( int execFrame, string[] tokens )
		{
			string operation = tokens[2];
			ScriptCommand command = null;
			// Unknown operations throw while the script loads; the track name for play is read
			// when the command runs.
			switch ( operation )
			{
				case "play":
					command = () =>
						{
							SoundManager.PlayBGM(tokens[3]);
						};
					break;
				case "stop":
					command = () =>
						{
							SoundManager.StopBGM();
						};
					break;
				default:
					{
						throw new Exception( "undifined music operation : " + operation );
					}
			}
			scriptCommandList[execFrame].AddLast( command );

		}

		// exec after function
		private void IssueWaitCommand( int execFrame, string[] tokens )
		{
			var waitFlagExpression = tokens[2];
			var checkFlagNumbers = parseCheckFlagExpression(waitFlagExpression);
			scriptCommandList[execFrame].AddLast(
				() =>
				{
					// The remaining commands of this frame still run, and the counter still
					// advances on this tick. tickFrame then holds later frames until the condition
					// is met.
					waiting = true;
					waitFlagNumbers = checkFlagNumbers;
				});
		}

		private int frameCounter;

		private void tickFrame()
		{
			if ( waiting )
			{
				// While waiting, frameCounter stays put and no commands run. Once the flags match,
				// the next tick resumes at the held frame.
				if ( checkFlag( waitFlagNumbers ) )
				{
					waiting = false;
				}
			}
			else
			{
				if ( scriptCommandList.ContainsKey( frameCounter ) )
				{
					foreach ( ScriptCommand command in scriptCommandList[frameCounter] )
					{
						command();
					}
				}
				++frameCounter;
			}
			return;
		}

		protected override System.Collections.IEnumerator SceneList()
		{
			// The script is loaded on the first step of the coroutine, not in the constructor.
			loadScript( scriptFilePath );
			if ( doEnvironmentInitialize )
			{
				MyShip.Init();
				new MyShip( 50, 0, 240.0f, 0.0f );
				new HUD();
				new Cloud( -200 );

				Enemy.nBulletVel = 6.0f;
				Enemy.lBulletVel = 6.75f;
			}


			while ( true )
			{
				tickFrame();
				yield return null;
			}
		}

		public override void Destroy( Scene NextScene )
		{
			// Resources are released only when leaving for the title or name entry scene.
			// Essential graphics and musics are removed from the lists first, so they stay loaded.
			if ( NextScene is TitleScene || NextScene is NameRegisterScene )
			{
				DeleteAllGameObjects();

				foreach ( String s in essentialGraphics )
				{
					requiredGraphics.Remove( s );
				}
				foreach ( String s in requiredGraphics )
				{
					Sprite.deleteTexture( s );
				}
				SoundManager.StopBGM();
				foreach ( String s in essentialMusics )
				{
					requiredMusics.Remove( s );
				}
				foreach ( String s in requiredMusics )
				{
					SoundManager.RemoveBGM( s );
				}
			}
		}

		private delegate void ScriptCommand();
	}
}
