/*
 * Runs a list of actions one per Update call, treating Wait and WaitUntil entries as pauses before
 * the next entry, and repeats the list loop times, or forever when loop is 0. Entries can only be
 * added before the first command runs and creates the iterator; Reset rewinds to the first entry.
 */
using System;
using System.Collections.Generic;

namespace sample
{
	class CommandExecutor
	{
		List<Action> commandList;
		IEnumerator<Action> commandIterator;
		int wait;
		Func<bool> waitUntil;

		int repeat;
		int repeatCount;
		readonly bool infinite;
		public bool Done { get; private set; }

		public CommandExecutor(int loop)
		{
			commandList = new List<Action>();

			repeat = loop;
			if (loop == 0)
			{
				infinite = true;
			}
			else if (loop < 0)
			{
				throw new ArgumentException("loop must be larger or equals to 0");
			}

			Done = false;
		}

		public CommandExecutor(int loop, int initialWait)
			: this(loop)
		{
			wait = initialWait;
		}

		public CommandExecutor(int delay, Action command)
			: this(1)
		{
			if (delay > 0)
			{
				Wait(delay);
			}

			Command(command);
		}

		/// <summary>
		/// コマンドを実行します
		/// </summary>
		/// <returns>ループが終了した場合にtrueを返します</returns>
		public bool Update()
		{
			if (Done)
			{
				return true;
			}

			if (wait > 0)
			{
				--wait;
			}
			else if (waitUntil != null)
			{
				if (waitUntil())
				{
					waitUntil = null;
				}
			}
			else
			{
				// Created lazily on the first runnable frame; the list needs at least one entry by
				// then, because Current is invoked right after the first MoveNext.
				if (commandIterator == null)
				{
					commandIterator = commandList.GetEnumerator();
					commandIterator.MoveNext();
				}

				commandIterator.Current();
			}

			// 毎フレームじゃないと、中途でBeginにならない可能性がある。
			if (commandIterator != null && wait == 0 && waitUntil == null && !commandIterator.MoveNext())
			{
				if (!infinite)
				{
					++repeatCount;
					if (repeatCount == repeat)
					{
						Done = true;
						return true;
					}
				}

				commandIterator.Reset();
				commandIterator.MoveNext();
			}

			return false;
		}

		public void Reset()
		{
			Done = false;
			wait = 0;
			waitUntil = null;

			if (commandIterator != null)
			{
				commandIterator.Reset();
				commandIterator.MoveNext(); // enumeratorはMoveNextするまでcurrentが無いので
			}

			repeatCount = 0;
		}

		// シーケンスが始まる前だけ追加できる

		public CommandExecutor Command(Action command)
		{
			if (commandIterator != null)
			{
				throw new InvalidOperationException("Mustn't add commands after command execution begins.");
			}

			commandList.Add(command);
			return this;
		}

		public CommandExecutor Wait(int waitCount)
		{
			if (commandIterator != null)
			{
				throw new InvalidOperationException("Mustn't add waits after command execution begins.");
			}

			if (waitCount < 1)
			{
				return this;
			}
			
			// Stores waitCount - 1 because the countdown's last frame also advances: Wait(3) run
			// on frame N leaves wait at 2, frames N+1 and N+2 count it to 0 and advance, and the
			// next entry runs on N+3.
			commandList.Add(() => wait = waitCount - 1);
			return this;
		}

		public CommandExecutor WaitUntil(Func<bool> waitJudge)
		{
			if (commandIterator != null)
			{
				throw new InvalidOperationException("Mustn't add waits after command execution begins.");
			}

			commandList.Add(() => waitUntil = waitJudge);
			return this;
		}
	}
}
