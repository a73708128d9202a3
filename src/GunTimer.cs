/*
 * Paces a gun with two nested counters. The set counter must climb to setInterval before a set
 * starts, and inside a set the shot counter must reach interval before each shot. update is called
 * once per tick and returns true on firing ticks. After nLimit shots a set ends, the set wait
 * restarts and the set count rises until setNLimit sets are done; a limit of 0 or less means
 * unlimited. setParams must load the values first.
 */
namespace sample
{
	class GunTimer
	{
        public enum GunState
        {
            Firing,
            Charging,
            Stopped,
        }

        public GunState		State
		{
			get{
                GunState tmpState = GunState.Stopped;

				if(setTCounter >= setInterval){
					tmpState = GunState.Firing;
				}else if(!isAllOver()){
					tmpState = GunState.Charging;
				}else{
					tmpState = GunState.Stopped;
				}
				return tmpState;
			}
		}

		private int tCounter, setTCounter;
		private	int	interval, setInterval;
		private int nCounter, setNCounter;
		private int nLimit, setNLimit;
		private int initialTCounter;

		public int SetCount{
			get{
				return setInterval - setTCounter;
			}
		}
		public int FireCount{
			get{
				// Ticks until the next shot, as remaining set wait plus remaining shot wait:
				// setInterval 60, setTCounter 20, interval 10 and tCounter 4 give 40 + 10 - 4 =
				// 46.
				return SetCount + interval - tCounter;
			}
		}

		public GunTimer()
		{
		}

		/// <param name="interval">//< 各弾の発射参戦のインターバル</param>
		/// <param name="setInterval">//< 射撃セットのインターバル</param>
		/// <param name="timesLimit">//< 1セット内の発射数（0で無制限）</param>
		/// <param name="setTimesLimit">//< 射撃セット数</param>
		/// <param name="initialCounterValue">カウンタの初期値</param>
		public void setParams(int interval, int setInterval, int initialCounterValue, int initialSetCounterValue,
										int timesLimit, int setTimesLimit)
		{
			tCounter = initialTCounter = initialCounterValue;			//	初期値
			setTCounter = initialSetCounterValue;			//	初期値

			this.interval = interval;
			this.setInterval = setInterval;
			nLimit = timesLimit;
			setNLimit = setTimesLimit;

			nCounter = setNCounter = 0;
		}

		/// <summary>
		/// FIRE_FLAGが必要な時点で立つ
		/// </summary>
		public bool update()
		{
			//	射撃限界に来ていたらshoot処理はもう行わない
			//	射撃セット限界に来ていたらもう行わない
			if( setNLimit <= 0 || setNCounter < setNLimit )
			{
				//	射撃セット間隔のカウント
				if(setTCounter >= setInterval)
				{
					//	射撃間隔
					if(tCounter >= interval)
					{
						// The firing tick resets the shot counter, so with interval 3 and counters
						// at 0 a shot comes every 4th update.
						tCounter = 0;

						//	射撃限界が設定されている場合
						if(nLimit > 0)
						{
							//	射撃限界に達した場合
							if(++nCounter >= nLimit)
							{
								//	猶予期間が指定されている時はその初期化
								if(nLimit > 0)
								{
									// A finished set restores the starting shot counter instead of
									// 0, so each set's first shot keeps the same lead as the very
									// first one.
									tCounter = initialTCounter;
								}
								nCounter = 0;
								setTCounter = 0;		//	次のセットのための初期化

								++setNCounter;		//	射撃セット数を加算する
							}
						}
						return true;
					}else{
						//	射撃までの待機時間
						++tCounter;
					}
				}else{
					//	射撃セット毎の待機時間
					++setTCounter;
				}
			}
			return false;
		}

		public bool isAllOver()
		{
			if(setNLimit > 0){
				return setNCounter >= setNLimit;
			}else if(nLimit > 0){
				return !(nCounter < nLimit);
			}else{
				return false;
			}
		}
	}
}
