/*
 * Holds the game's global run state in static fields: level, score and top score, seed, mode,
 * replay, rank manager and continue flags. Reset starts a run and reseeds the game's random
 * source, addScore raises the top score and grants extends, and a replay may swap the level
 * temporarily, which CheckGameLevelSetting later restores.
 */
using System;
using sample.Boss5.WeaponSystems;

namespace sample
{
	static class GameVariables
	{
		public const int extend1 = 4000000;
		public const int extend2 = 8000000;

		static int frameCount;
		public static int FrameCount { get { return frameCount; } }
		static GameLevel gameLevel;
		public static GameLevel Level { get { return gameLevel; } set { gameLevel = value; } }
		static int score;
		public static int Score { get { return score; } }
		static int topScore;
		public static int TopScore { get { return topScore; } }
		static uint randSeed;
		public static uint RandSeed { get { return randSeed; } }
		
		static GameMode mode;
		public static GameMode Mode { get { return mode; } }

		static Replay replay;
		public static Replay Replay { get { return replay; } }

		static RankManager rManager;
		public static RankManager RankManager { get { return rManager; } }
		public static float Rank { get { return rManager.Rank; } }

		public static bool AutoBomb { get { return gameLevel == GameLevel.Easy; } }

		static int maxSplinters;
		public static int MaxSplinters { get { return maxSplinters; } }

		static GameLevel originalGameLevel;
		/// <summary>
		/// Set by SaveOriginalGameLevel and cleared by CheckGameLevelSetting; while set,
		/// originalGameLevel holds the level from before the first replay.
		/// </summary>
		static bool gameLevelTemporaryChanged;

		public static bool HasContinued { get; set; }
		public static bool IsContinueAllowed { get; set; }

		static GameVariables()
		{
			frameCount = 0;

			rManager = new RankManager(GameLevel.Normal);

			gameLevel = GameLevel.Normal;

			replay = new Replay();

			maxSplinters = 1024;
		}

		public static void CheckGameLevelSetting()
		{
			if (gameLevelTemporaryChanged)
			{
				gameLevel = originalGameLevel;
				gameLevelTemporaryChanged = false;
			}
		}

		static void SaveOriginalGameLevel()
		{
			// Saves only once, so a second replay Reset cannot overwrite the player's level with
			// the previous replay's level.
			if (!gameLevelTemporaryChanged)
			{
				originalGameLevel = gameLevel;
				gameLevelTemporaryChanged = true;
			}
		}

		public static void Reset(GameLevel level, uint seed, GameMode gameMode)
		{
			frameCount = 0;
			if (gameMode == GameMode.Replay)
			{
				SaveOriginalGameLevel();
			}

			gameLevel = level;
			score = 0;

			// ランキングから引っ張る
			topScore = Ranking.getTopScore(level);

			randSeed = seed;
			// Reseeds Functions from the given seed, which RandSeed keeps; replay mode keeps the
			// loaded replay and calls setIterator instead of replacing it.
			Functions.SetSeed(seed);
			Splinter.ResetScrollSpeed();

			mode = gameMode;
			if (gameMode != GameMode.Replay)
			{
				replay = new Replay();
			}
			else
			{
				replay.setIterator();
			}

			sample.random = new Random(Environment.TickCount);

			// == ここから非リプレイ可能な要素

			ItemCarrier.Init();

			rManager.init(gameLevel);

			HasContinued = false;
			IsContinueAllowed = true;

			Medal.resetState();
		}

		public static void addScore(int value)
		{
			var oldScore = score;
			score += value;
			if (score > topScore)
			{
				topScore = score;
			}

			// 余計なAIP呼び出しを抑止した
			if (oldScore < extend1 && score >= extend1)
			{
				MyShip.Extend();
			}
			if (oldScore < extend2 && score >= extend2)
			{
				MyShip.Extend();
			}
		}

        /// <summary>
        /// Clears only the score; topScore keeps its value.
        /// </summary>
        public static void ResetScore()
        {
            score = 0;
        }
	}
}
