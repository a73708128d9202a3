/*
 * Plays a boss death sequence with three CommandExecutor programs that Init builds and each Step
 * advances together: small stationary blasts, medium explosions that throw splinters, and, after
 * the longest wait, a closing burst. Init must run before Step, since the executors are only
 * created there.
 */
using System;
using System.Drawing;

namespace sample.Boss4
{
	class Boss4Destruction : Boss4ActionBase, IActionObject
	{
		CommandExecutor bombGenerator;
		CommandExecutor middleBombGenerator;
		CommandExecutor finalBombGenerator;

		Splinter.Type[] spTypes =
		{
			Splinter.Type.LargeGreen,
			Splinter.Type.MiddleGreen,
			Splinter.Type.MiddleGray,
			Splinter.Type.MiddleDarkGray,
			Splinter.Type.MiddleBrown,
			Splinter.Type.Pipe
		};
		Action destroyBoss;

		public Boss4Destruction(Action destroyBoss)
		{
			this.destroyBoss = destroyBoss;
		}

		private void Bomb()
		{
			// The two int zeros select the angle-and-speed overload of BombEffect2, and a speed of
			// 0 keeps the blast where it spawns.
			new BombEffect2(mover.Location.X + Functions.rand(-80, 80), mover.Location.Y + Functions.rand(-70, 70), 0, 0);
			SoundManager.PlaySE(SoundManager.SEType.Small01);
		}

		private void MiddleBomb()
		{
			PointF p = new PointF(mover.Location.X + Functions.rand(-40, 40), mover.Location.Y + Functions.rand(-30, 30));

			new MiddleExplosion(Functions.rand(8, 15) / 10f, 7, p.X, p.Y, SoundManager.SEType.Middle01);
			new SplinterThrower(p.X, p.Y, 36, spTypes, 32, 32, 0.75f, 1, 8, 10, 100);
		}

		private void FinalBomb()
		{
			new MiddleExplosion(1.5f, 8, mover.Location.X, mover.Location.Y, SoundManager.SEType.None);
			new MiddleExplosion(10, 1.75f, 10, mover.Location.X, mover.Location.Y, 36, SoundManager.SEType.None, 100);
			new MiddleExplosion(20, 2, 12, mover.Location.X, mover.Location.Y, 36, SoundManager.SEType.None, 100);

			for (int arm = 0; arm < 5; arm++)
			{
				for (int i = 0; i < 16; i++)
				{
					// Five arms of 16 puffs, 80 in all; arms start 72 apart, and each later puff
					// on an arm turns 3 more, flies 0.5 faster and starts 2 later, so i = 15 gives
					// delay 30, angle arm*72 + 45 plus rand(-1, 1), and speed 9.5.
					new BombEffect2(i * 2, mover.Location.X, mover.Location.Y, arm * 72 + i * 3 + Functions.rand(-1, 1), 2 + i * 0.5f, 1.4f);
				}
			}
			SoundManager.PlaySE(SoundManager.SEType.Large01);

			new SplinterThrower(mover.Location.X, mover.Location.Y, 36, spTypes, 64, 64, 0.5f, 1.2f, 30, 32, 100);
		}

		public void Init()
		{
			bombGenerator = new CommandExecutor(0);
			bombGenerator.Command(Bomb);
			bombGenerator.Wait(7);

			middleBombGenerator = new CommandExecutor(0);
			middleBombGenerator.Wait(22);
			middleBombGenerator.Command(MiddleBomb);
			middleBombGenerator.Wait(31);

			finalBombGenerator = new CommandExecutor(1);
			finalBombGenerator.Wait(160);
			finalBombGenerator.Command(() => FinalBomb());
			finalBombGenerator.Wait(20);
		}

		public bool Step()
		{
			bombGenerator.Update();
			middleBombGenerator.Update();
			finalBombGenerator.Update();

			// Step returns false on every call; the end is reported only through destroyBoss,
			// which is called on each Step once the final program is Done.
			if (finalBombGenerator.Done)
			{
				destroyBoss();
			}

			return false;
		}

		public void Terminate()
		{
		}
	}
}
