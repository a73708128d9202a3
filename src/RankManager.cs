/*
 * Tracks a difficulty rank for the chosen game level. Rank starts at the level's initial value and
 * rises by a small step every rankInterval frames, up to a cap chosen from a five-entry table by
 * MyShip.Left. Each death lowers it by a larger step, but never below the initial value. The
 * per-level tables are filled once in the constructor; init switches level and resets rank and
 * counters.
 */
using System.Collections.Generic;

namespace sample
{

	class RankManager
	{
		const int maxDeadCount = 2;

		Dictionary<GameLevel, float> initialRank = new Dictionary<GameLevel, float>();

		Dictionary<GameLevel, float[]> maxRank = new Dictionary<GameLevel, float[]>();

		Dictionary<GameLevel, float> incRank = new Dictionary<GameLevel, float>();
		Dictionary<GameLevel, float> rankInterval = new Dictionary<GameLevel, float>();
		Dictionary<GameLevel, float> decRank = new Dictionary<GameLevel, float>();

		float rank;
		int frameCount;
		int deadCount;
		GameLevel gLevel;

		public float Rank { get { return rank; } }

		public RankManager( GameLevel level )
		{
			initialRank.Add( GameLevel.Easy, 0.8f );
			maxRank.Add( GameLevel.Easy, new float[5] { 0.8f, 0.95f, 1.0f, 1.1f, 1.1f } );
			// The step is one fortieth of the gap to the first cap. For Easy that gap is 0.8-0.8,
			// so both the rise and the death penalty are 0. Normal gets 0.004 up and 0.04 down;
			// Hard gets 0.0025 up and 0.02 down.
			incRank.Add( GameLevel.Easy, ( maxRank[GameLevel.Easy][0] - initialRank[GameLevel.Easy] ) / 40.0f );
			rankInterval.Add( GameLevel.Easy, 750 );
			decRank.Add( GameLevel.Easy, incRank[GameLevel.Easy] * 10.0f );

			initialRank.Add( GameLevel.Normal, 1.0f );
			maxRank.Add( GameLevel.Normal, new float[5] { 1.16f, 1.2f, 1.24f, 1.3f, 1.3f } );
			incRank.Add( GameLevel.Normal, ( maxRank[GameLevel.Normal][0] - initialRank[GameLevel.Normal] ) / 40.0f );
			rankInterval.Add( GameLevel.Normal, 750 );
			decRank.Add( GameLevel.Normal, incRank[GameLevel.Normal] * 10.0f );

			initialRank.Add( GameLevel.Hard, 1.2f );
			maxRank.Add( GameLevel.Hard, new float[5] { 1.3f, 1.4f, 1.5f, 1.6f, 1.6f } );
			incRank.Add( GameLevel.Hard, ( maxRank[GameLevel.Hard][0] - initialRank[GameLevel.Hard] ) / 40.0f );
			rankInterval.Add( GameLevel.Hard, 600 );
			decRank.Add( GameLevel.Hard, incRank[GameLevel.Hard] * 8.0f );

			init( level );
		}

		public void init( GameLevel level )
		{
			this.gLevel = level;
			rank = initialRank[gLevel];
			frameCount = 0;
			deadCount = 0;
		}

		public void increaseFrameCount()
		{
			if( ++frameCount >= rankInterval[gLevel] ) {
				frameCount = 0;
				rank += incRank[gLevel];
				// MyShip.Left must be 0 to 4 to index the cap table. Example: Normal at index 0
				// reaches its 1.16 cap after 40 steps of 750 frames each.
				if( rank > maxRank[gLevel][MyShip.Left] ) {
					rank = maxRank[gLevel][MyShip.Left];
				}
			}
		}

		public void increaseDeadCount()
		{
			// deadCount saturates at maxDeadCount instead of growing.
			if( ++deadCount > maxDeadCount ) {
				deadCount = maxDeadCount;
			}
			rank -= decRank[gLevel];
			if( rank < initialRank[gLevel] ) {
				rank = initialRank[gLevel];
			} else if( rank > maxRank[gLevel][MyShip.Left] ) {
				rank = maxRank[gLevel][MyShip.Left];
			}
		}

		public void setRank( float value )
		{
			// The value is clamped into the range from the initial rank to the current cap, with
			// the cap checked first.
			rank = value;
			if( rank > maxRank[gLevel][MyShip.Left] ) {
				rank = maxRank[gLevel][MyShip.Left];
			} else if( rank < initialRank[gLevel] ) {
				rank = initialRank[gLevel];
			}
		}
	}

}
