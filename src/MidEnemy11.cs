/*
 * Drives a mid-size enemy with one main turret, four breakable sub-turrets and two front guns. The
 * constructor builds the turrets and collision boxes, then setParams fills in per-level timings.
 * Each frame, update moves the enemy and runs two independent attack state machines, one for the
 * sub-turrets and one for the main turret; each is a delegate field that swaps itself to the next
 * step. The sub-turrets' death events raise subTurretDestructionCount, which makes the main turret
 * switch patterns and lets the hull take hits. When armor runs out, onDestroyed replaces the
 * per-frame action with a 120-frame destruction sequence that ends in Die.
 */
using System;

using System.Drawing;

namespace sample
{
	/// <summary>
	/// 中型機11
	/// </summary>
	class MidEnemy11 : MidEnemyA, IEnemyHavingTurrets
	{
		// メンバ定数

		/// <summary>
		/// コンストラクタ内で生成される副砲の数
		/// </summary>
		private const int N_SUBTURRETS = 4;

		/// <summary>
		/// 副砲が壊された時に発煙する間隔
		/// </summary>
		private const int smokeInterval = 6;

		// オフセット

		private PointF turretOffset = new PointF(0, 96);

		/// <summary>
		/// Sub-turret positions relative to the enemy's centre, with indices 0 and 3 on the +x side
		/// and 1 and 2 on the -x side. subAttack2 relies on this order for which way each turret
		/// sweeps.
		/// </summary>
		private PointF[] subTurretOffset = {
			new PointF( 20,  34),
			new PointF(-19,  34),
			new PointF(-19,  -2),
			new PointF( 20,  -2)
		};

		private PointF[] frontGunOffset = 
		{
			new PointF(-32, -96),
			new PointF( 33, -96)
		};

		// メンバ変数

		private Sprite body, turretGraphic;

		private Sprite[] subTurretGraphics;
		private Sprite[] subTurretDestructionGraphics;	// 破壊用の画像

		private EnemyBreakableTurret mainTurret;			// 主砲
		private EnemyBreakableTurret[] subTurrets;		// 副砲

		private Splinter.Type[] spTypes;	// 破片タイプ

		/// <summary>
		/// 破壊された副砲の数
		/// </summary>
		private int subTurretDestructionCount;

		/// <summary>
		/// Scratch slots shared by the sub-turret steps. Slot 0 is a frame timer, 1 is the shot
		/// interval timer, 2 is the active turret index, 3 is an aim-side sign of ±1, and 4 is the
		/// shot count.
		/// </summary>
		private float[] subTurretAttackCounter = new float[8];

		/// <summary>
		/// 本体の当たり判定の有無
		/// </summary>
		private bool enableBodyCollision;

		private float vy = -2.4f;
		private float ay = 0.01f;

		private int[] smokeCounter;	// 副砲が壊れた時の発煙用のカウンタ
		private int destructionCounter;

		// 副砲の攻撃用
		// No.1
		private Action subTurretAction;
		private bool subTurretActionInitFlag = true;
		private int subTurretAttackInterval1;	// 攻撃間隔(フレーム数指定)
		// No.2
		private float subTurretFireSpace2;		// 攻撃の角度差
		private int nSubTurretFire2;			// 攻撃回数
		private float subTurretAttackInterval2;	// 攻撃時の副砲同士の時間差
		private float subTurretOmega2;			// 副砲の回転速度
		private int subTurretWait2;				// 準備時間

		// 主砲の攻撃用
		// No.1
		private Action mainTurretAction;
		/// <summary>
		/// Step index inside the current main-turret pattern. Both mainTurretAttack1 and
		/// mainTurretAttack2 reuse it, along with MTCounters and flagMTinit.
		/// </summary>
		private int MTState;
		private bool flagMTinit = true;
		private int[] MTCounters = new int[8];
		private float[] MTVariables = new float[4];
		private int nMTFire1;
		private int intervalMTAttack1;
		private float spaceMTAttack1;
		private int waitMTAttack1a;
		private int waitMTAttack1b;
		private float omegaMTAttack1a;
		private float omegaMTAttack1b;
		// No.2
		private float thetaMTAttack2;
		private float omegaMTAttack2a = 2.0f;
		private float omegaMTAttack2b = 2.0f;
		private int waitMTAttack2a = (int)(60 * 0.5f);
		private int waitMTAttack2b = (int)(60 * 1.0f);
		private int nMTFire2;
		private int intvlMTAttack2;

		// 前面機関砲
		private Action frontGunAction;
		// No.1
		private int nFrontGunFire1;
		private int frontGunInterval1;
		private int frontGunWait1;
		private bool frontGunInitActionFlag = true;
		private int frontGunWaitCounter1;
		private int frontGunIntervalCounter1;
		private int frontGunFireCounter1;
		private bool frontGunDone1;
		// No.2
		private int frontGunWait2 = 60;
		private int frontGunWaitCounter2;

		private int counter;
		
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="delay">登場遅延時間(フレーム数指定)</param>
		/// <param name="x">登場時のx座標（絶対座標）</param>
		/// <param name="y">登場時のy座標（絶対座標）</param>
		public MidEnemy11(int delay, float x, float y) : base(3, 310, delay)
		{
			int i;

			this.x = x;
			this.y = y;
			body = new Sprite(x, y, 25.0f, Sprite.MidEnemy11, 0);
			turretGraphic = new Sprite(x + turretOffset.X, y + turretOffset.Y, 26.0f, Sprite.MidEnemy11, 2);

			// 主砲
			mainTurret = new EnemyBreakableTurret(
				priority - 50,
				x + turretOffset.X, y + turretOffset.Y,
				turretGraphic, 2, 3,
				new Splinter.Type[] 
				{
					Splinter.Type.Pipe,
					Splinter.Type.MiddleGray,
					Splinter.Type.MiddleDarkGray,
					Splinter.Type.LargeGray
				},
				new PointF[]
				{
					new PointF(43, -8),
					new PointF(43,  9)
				},
				null, this,
				turretOffset, true,
				EnBulletType.large, false,
				new Range<float>(-360.0f, 360.0f), 0.0f, 1.0f, 0, false, 0.0f);
			mainTurret.enableCollision = false;
			mainTurret.lockable = false;
			// The main turret starts facing 90 degrees and cannot be hit. Hits on this area go to
			// the enemy's own collision box 0, which sits on the same offset (0, 96).
			mainTurret.TurretController.Angle = 90.0f;

			// 副砲
			subTurretGraphics = new Sprite[N_SUBTURRETS];
			subTurretDestructionGraphics = new Sprite[N_SUBTURRETS];
			subTurrets = new EnemyBreakableTurret[N_SUBTURRETS];
			for (i = 0; i < N_SUBTURRETS; i++)
			{
				// ふつうの画像
				subTurretGraphics[i] = new Sprite(
					x + subTurretOffset[i].X, y + subTurretOffset[i].Y,
					27.0f,
					Sprite.MidEnemy11, 4);
				subTurretGraphics[i].HasShadow = false;
				// Sprites on the -x side (indices 1 and 2) are turned 180 degrees so they face
				// outward.
				subTurretGraphics[i].Degree = (i == 0 || i == 3) ? 0 : 180;

				// 破壊後の画像
				subTurretDestructionGraphics[i] = new Sprite(
					x + subTurretOffset[i].X, y + subTurretOffset[i].Y,
					26.0f, Sprite.MidEnemy11, 6);
				subTurretDestructionGraphics[i].HasShadow = false;
				subTurretDestructionGraphics[i].Visible = false;

				// Each sub-turret gets a 32x32 hit box centred on its position. Only index 3
				// passes 90 instead of 70 in that argument.
				subTurrets[i] = new EnemyBreakableTurret(
					priority - 50,
					x + subTurretOffset[i].X, y + subTurretOffset[i].Y,
					subTurretGraphics[i], 4, 5,
					new Splinter.Type[] { Splinter.Type.MiddleGray, Splinter.Type.Pipe },
					new PointF[] { new PointF(20, 0) },
					new colRectangle[]  {
						new colRectangle(new RectangleF(x + subTurretOffset[i].X - 16, y + subTurretOffset[i].Y - 16, 32, 32), 0)
					},
					this, 
					subTurretOffset[i], true,
					EnBulletType.normal, true,
					new Range<float>(-360.0f, 360.0f), 48, (i>2 ? 90:70), 1000, true, 1.2f);
				// Raises subTurretDestructionCount when a sub-turret dies. mainTurretAttack1 and
				// checkSubTurretState compare this count with N_SUBTURRETS.
				subTurrets[i].deadEvent += new GameObject.deadEventHandler(delegate(GameObject sender, System.EventArgs e)
				{
					subTurretDestructionCount++;
				});
				subTurrets[i].TurretController.DefaultOmega = 3.0f;
			}

			// 当たり判定の登録
			collisionOffsets[0] = new PointF(0, 96);
			collisionSize[0] = new SizeF(64, 64);
			collisionOffsets[1] = new PointF(0, -31);
			collisionSize[1] = new SizeF(80, 192);
			collisionOffsets[2] = new PointF(0, -81);
			collisionSize[2] = new SizeF(128, 32);

			setCollision();

			smokeCounter = new int[N_SUBTURRETS];

			// Must run after the sub-turrets exist, because the Hard case scales their
			// SealingDistance.
			setParams();

			subTurretAction = readyToSubAttack1;
			mainTurretAction = mainTurretAttack1;
			frontGunAction = readyToFrontGunAttack1;

			lockable = false;

			action = update;
			onDraw = updateGraphics;
		}

		/// <summary>
		/// 難易度別のパラメータの設定
		/// </summary>
		protected void setParams()
		{
			armor = 90;
			ef = 27500;
			spTypes = new Splinter.Type[] { 
					Splinter.Type.LargeGray, 
					Splinter.Type.MiddleDarkGray, 
					Splinter.Type.MiddleGray, 
					Splinter.Type.MiddleBlue, 
					Splinter.Type.Pipe 
			};

			// Any level other than Easy, Normal or Hard matches no case and leaves these fields at
			// their defaults.
			switch (GameVariables.Level)
			{
				// ふつう, やさしい
				case GameLevel.Easy:
				case GameLevel.Normal:
					// 副砲攻撃 No.1
					subTurretAttackInterval1 = 10;

					// 副砲攻撃 No.2
					subTurretFireSpace2 = 15.0f;
					nSubTurretFire2 = 4;
					subTurretAttackInterval2 = 0.0f;
					subTurretOmega2 = 2.0f;
					subTurretWait2 = 60;

					// 前方機関砲攻撃 No.1
					nFrontGunFire1 = 3;
					frontGunInterval1 = 45;
					frontGunWait1 = 90;

					// 主砲攻撃 No.1
					nMTFire1 = 2;
					intervalMTAttack1 = 10;
					spaceMTAttack1 = 30.0f;
					waitMTAttack1a = 90;
					waitMTAttack1b = 45;
					omegaMTAttack1a = 2.0f;
					omegaMTAttack1b = 2.0f;

					// 主砲攻撃 No.2
					thetaMTAttack2 = -15.0f;
					nMTFire2 = 6;
					omegaMTAttack2b = 1.5f;
					intvlMTAttack2 = 10;
					break;

				     // むずかしい
				case GameLevel.Hard:
					for (int i = 0; i < N_SUBTURRETS; i++)
					{
						// Multiplied rather than assigned, so on Hard each sub-turret's distance
						// drops to 80% of whatever its turret code set.
						subTurrets[i].TurretController.SealingDistance *= 0.8f;
					}

					// 副砲攻撃 No.1
					subTurretAttackInterval1 = 8;

					// 副砲攻撃 No.2
					subTurretFireSpace2 = 15.0f;
					nSubTurretFire2 = 4;
					subTurretAttackInterval2 = 0.0f;
					subTurretOmega2 = 2.0f;
					subTurretWait2 = 60;

					// 前方機関砲攻撃 No.1
					nFrontGunFire1 = 4;
					frontGunInterval1 = 33;
					frontGunWait1 = 90;

					// 主砲攻撃 No.1
					nMTFire1 = 3;
					intervalMTAttack1 = 7;
					spaceMTAttack1 = 20.0f;
					waitMTAttack1a = 60;
					waitMTAttack1b = 30;
					omegaMTAttack1a = 3.0f;
					omegaMTAttack1b = 4.0f;

					// 主砲攻撃 No.2
					thetaMTAttack2 = -25.0f;
					nMTFire2 = 9;
					omegaMTAttack2b = 2.0f;
					intvlMTAttack2 = 5;
					break;
			}
		}

		/// <summary>
		/// 毎ステップ呼ばれる
		/// </summary>
		protected void update()
		{
			// Counts frames up to 1800, then switches for good to retreat. After that no attack
			// pattern runs.
			if (++counter < 1800)
			{
				move();
				attack();
			}
			else
			{
				retreat();

				// The enemy is removed only once it has climbed above y = -128.
				if (y < -128)
					Die();
			}

			// Runs in both branches, so smoke and the hull-collision switch keep updating during
			// the retreat.
			checkSubTurretState();

			updateCollisionPosition(0.0f);
		}

		/// <summary>
		/// 移動
		/// </summary>
		protected void move()
		{
			// Decelerating entry. vy rises by 0.01 each frame from -2.4, so the enemy climbs for
			// about 240 frames and roughly 288 units, then stops for good because vy is no longer
			// negative.
			if (vy < 0)
			{
				y += vy;
				vy += ay;
			}
		}

		/// <summary>
		/// 敵機を退却させる
		/// </summary>
		protected void retreat()
		{
			// Speeds up by 0.01 per frame until vy passes -3, then climbs at that rate.
			if (vy > -3f)
			{
				vy -= 0.01f;
			}
			y += vy;
		}

		/// <summary>
		/// 攻撃
		/// </summary>
		protected void attack()
		{
			// Sub-turret and main-turret patterns advance every frame, each in step with its own
			// delegate.
			subTurretAction();
			mainTurretAction();
		}


		#region　主砲の副砲攻撃
		/// <summary>
		/// 副砲がすべて初期位置になり、準備ができたことを確認する。
		/// </summary>
		protected void readyToSubAttack1()
		{
			int i;
			bool isReady;

			// On the first frame, every live turret is sent to its diagonal: 45, 135, 225 and 315
			// degrees for indices 0 to 3.
			if (subTurretActionInitFlag)
			{
				for (i = 0; i < N_SUBTURRETS; i++)
					if (!subTurrets[i].deadFlag)
						subTurrets[i].TurretController.RotateTo(45.0f + i * 360.0f / 4.0f);
				subTurretActionInitFlag = false;

				subTurretAttackCounter[0] = 0;
			}

			isReady = true;

			for (i = 0; i < N_SUBTURRETS; i++)
			{
				if (!subTurrets[i].deadFlag)
					isReady &= (subTurrets[i].TurretController.RotationState ==
						EnemyTurret.State.Stop);
			}

			// 副砲攻撃に移行
			if (isReady)
			{
				// Counts only frames in which all live turrets have stopped. The 30th such frame
				// starts subAttack1.
				if (++subTurretAttackCounter[0] == 30)
				{
					subTurretAction = subAttack1;
					subTurretActionInitFlag = true;
				}
			}
		}

		/// <summary>
		/// 副砲攻撃 No.1
		/// </summary>
		protected void subAttack1()
		{
			int i;
			bool isReady;

			if (subTurretActionInitFlag)
			{
				subTurretActionInitFlag = false;

				// Odd indices turn +360 and even indices -360 at speed 3, so each takes about 120
				// frames for a full turn.
				for (i = 0; i < N_SUBTURRETS; i++)
				{
					if (!subTurrets[i].deadFlag)
						subTurrets[i].TurretController.Rotate(
							(i % 2) != 0 ? 360 : -360,
							3.0f);
				}

				subTurretAttackCounter[0] = 0;
				subTurretAttackCounter[1] = 0;
			}

			isReady = true;

			for (i = 0; i < N_SUBTURRETS; i++)
			{
				if (!subTurrets[i].deadFlag)
					isReady &= (subTurrets[i].TurretController.RotationState ==
						EnemyTurret.State.Stop);
			}

			// Fires while any live turret is still turning. With interval 10, about 12 volleys go
			// out during the 120-frame spin. If all are dead, it moves on after 30 frames.
			if (!isReady)
			{
				if (++subTurretAttackCounter[0] == subTurretAttackInterval1)
				{
					subTurretAttackCounter[0] = 0;

					for (i = 0; i < N_SUBTURRETS; i++)
					{
						if (!subTurrets[i].deadFlag)
							subTurrets[i].TurretController.Fire();
					}
				}
			}
			else
			{
				if (++subTurretAttackCounter[1] < 30)
					return;

				subTurretAction = subAttack2;
				subTurretActionInitFlag = true;
			}
		}

		/// <summary>
		/// 副砲攻撃 No.2
		/// </summary>
		protected void subAttack2()
		{
			int j, i;

			if (subTurretActionInitFlag)
			{
				subTurretActionInitFlag = false;

				subTurretAttackCounter[0] = 0;
				subTurretAttackCounter[1] = 0;
				subTurretAttackCounter[2] = 0;
				subTurretAttackCounter[3] = 1;
				subTurretAttackCounter[4] = 0;
				// Frames between shots during a sweep. With Easy/Normal values, 15 / 2 = 7.5, so a
				// float counter reaches it every 8 frames.
				subTurretAttackInterval2 = subTurretFireSpace2 / subTurretOmega2;
			}

			// Setup phase lasting subTurretWait2 frames. Each live turret tracks an aim point
			// offset from the ship by ±fireSpace·(n-1), which is ±45 degrees for 15 and 4. Slot 2
			// records the highest live index.
			if (++subTurretAttackCounter[0] < subTurretWait2)
			{
				subTurretAttackCounter[3] = 1;
				for (i = 0; i < N_SUBTURRETS; i++)
				{
					// The sign starts at 1 and flips before each turret, so indices 0 and 2 aim at
					// -45 and indices 1 and 3 aim at +45.
					subTurretAttackCounter[3] = -subTurretAttackCounter[3];

					if (!subTurrets[i].deadFlag)
					{
						subTurrets[i].TurretController.RotateTo(Functions.Atan(
							MyShip.point.Y - (y + subTurretOffset[i].Y),
							MyShip.point.X - (x + subTurretOffset[i].X))
							+ subTurretAttackCounter[3] * subTurretFireSpace2 * (nSubTurretFire2 - 1));

						if (subTurretAttackCounter[2] < i)
							subTurretAttackCounter[2] = i;
					}
				}

				// On the last setup frame, the highest live turret starts sweeping. The span is
				// fireSpace·(n+2) = 15·6 = 90 degrees, positive for even indices and negative for
				// odd. At speed 2 this takes 45 frames and crosses from one side of the ship to
				// the other.
				if (subTurretAttackCounter[0] + 1 == subTurretWait2)
				{
					subTurrets[(int)subTurretAttackCounter[2]].TurretController.Rotate(
						subTurretFireSpace2 * (nSubTurretFire2 + 2) * ((int)subTurretAttackCounter[2] % 2 == 0 ? 1 : -1),
						subTurretOmega2);
				}
				return;
			}

			// 次の回転を始める判定
			for (j = (int)subTurretAttackCounter[2]; j >= 0; j--)
			{
				if (!subTurrets[(int)subTurretAttackCounter[2]].deadFlag)
				{
					if (subTurrets[(int)subTurretAttackCounter[2]].TurretController.RotationState ==
						EnemyTurret.State.RelativeRotating)
						break;

					subTurrets[(int)subTurretAttackCounter[2]].TurretController.Rotate(
						subTurretFireSpace2 * (nSubTurretFire2 + 2) * ((int)subTurretAttackCounter[2] % 2 == 0 ? 1 : -1),
						subTurretOmega2);

					break;
				}

				subTurretAttackCounter[2] = j - 1;	// 破壊されている場合はもう一度
				subTurretAttackCounter[1] = 0;
				subTurretAttackCounter[4] = 0;
			}

			// 撃ち続ける
			if (subTurretAttackCounter[2] >= 0)
			{
				if (++subTurretAttackCounter[1] >= subTurretAttackInterval2)
				{
					subTurretAttackCounter[1] = 0;
					// Post-increment, so slot-4 values 0 to n-1 each fire, giving 4 shots. The
					// next tick hands off to the next lower live turret, and the while loop skips
					// dead ones.
					if (subTurretAttackCounter[4]++ >= nSubTurretFire2)
					{
						subTurretAttackCounter[4] = 0;

						while (--subTurretAttackCounter[2] >= 0 &&
							subTurrets[(int)subTurretAttackCounter[2]].deadFlag)
						{ }
					}
					else
					{
						subTurrets[(int)subTurretAttackCounter[2]].TurretController.Fire();
					}
				}

				// 次の回転ができる準備
				subTurretAttackCounter[3] =
					(((int)subTurretAttackCounter[2] + 1) % 2 == 0 ? 1 : -1);
				for (j = (int)subTurretAttackCounter[2] + 1; j < N_SUBTURRETS; j++)
				{
					subTurretAttackCounter[3] = -subTurretAttackCounter[3];

					if (!subTurrets[j].deadFlag)
						subTurrets[j].TurretController.RotateTo(Functions.Atan(
							MyShip.point.Y - (y + subTurretOffset[j].Y),
							MyShip.point.X - (x + subTurretOffset[j].X))
							+ subTurretAttackCounter[3] * subTurretFireSpace2 * (nSubTurretFire2 - 1));
				}
				return;
			}

			// Once slot 2 is below zero and every turret has swept, it waits 30 frames and returns
			// to readyToSubAttack1.
			if (++subTurretAttackCounter[1] >= 30)
			{
				subTurretActionInitFlag = true;
				subTurretAction = readyToSubAttack1;
			}
		}
		#endregion

		#region　主砲攻撃
		/// <summary>
		/// 主砲攻撃 No.1
		/// </summary>
		protected void mainTurretAttack1()
		{
			if (flagMTinit)
			{
				flagMTinit = false;
				MTCounters[0] = 0;
				MTCounters[1] = 0;
				MTCounters[2] = 0;

				MTState = 0;

				// Aims at the ship at speed omegaMTAttack1a. State 0 gives up waiting after
				// waitMTAttack1a frames even if the turn has not finished.
				mainTurret.TurretController.RotateTo(
						Functions.Atan(MyShip.point.Y - (y + turretOffset.Y),
						MyShip.point.X - (x + turretOffset.X)), omegaMTAttack1a);
			}

			switch (MTState)
			{
				// 1方向に向かう
				case 0:
					if (++MTCounters[0] >= waitMTAttack1a ||
						mainTurret.TurretController.RotationState == EnemyTurret.State.Stop)
					{
						MTState = 1;
						MTCounters[0] = 0;
						mainTurret.TurretController.Stop();

					}
					break;

				// 1方向で攻撃1
				case 1:
				case 3:
				case 5:
					// States 1, 3 and 5 each fire nMTFire1 shots, spaced intervalMTAttack1 frames
					// apart. With 30 degrees, the three bursts point at the aim, aim+30 and
					// aim-30, because state 3 turns back by twice the spacing.
					if (++MTCounters[1] >= intervalMTAttack1)
					{
						MTCounters[1] = 0;
						mainTurret.TurretController.Fire();

						if (++MTCounters[2] >= nMTFire1)
						{
							MTCounters[2] = 0;

							if (MTState == 1)
								mainTurret.TurretController.Rotate(spaceMTAttack1, omegaMTAttack1b);
							else if (MTState == 3)
								mainTurret.TurretController.Rotate(-2.0f * spaceMTAttack1, omegaMTAttack1b);

							// States 1 and 3 move into a rotation wait. State 5 goes straight to
							// 6, with MTCounters[0] already cleared when state 0 ended.
							MTState++;
						}
					}
					break;

				// 回転終了待ち1
				case 2:
				case 4:
					if (mainTurret.TurretController.RotationState == EnemyTurret.State.Stop)
						MTState++;
					break;

				// 待った後、攻撃を再始動
				case 6:
					if (++MTCounters[0] >= waitMTAttack1b)
					{
						flagMTinit = true;

						// Once all four sub-turrets are destroyed, every cycle alternates with
						// mainTurretAttack2. Otherwise this pattern restarts.
						if (subTurretDestructionCount >= N_SUBTURRETS)
							mainTurretAction = mainTurretAttack2;
						else
							mainTurretAction = mainTurretAttack1;
					}
					break;
			}
		}

		/// <summary>
		/// 主砲攻撃 No.2
		/// </summary>
		protected void mainTurretAttack2()
		{
			if (flagMTinit)
			{
				flagMTinit = false;
				// Preloaded to the interval so the first shot of state 1 comes on its first frame.
				MTCounters[0] = intvlMTAttack2;
				MTCounters[1] = 0;
				MTCounters[2] = 0;

				mainTurret.TurretController.Rotate(thetaMTAttack2, omegaMTAttack2a);

				MTState = 0;
			}

			switch (MTState)
			{
				// 回転
				case 0:
					if (mainTurret.TurretController.RotationState == EnemyTurret.State.Stop)
					{
						MTState++;
						// The turn angle is nMTFire2 · interval · omega, so the turn lasts as long
						// as the volley. On Easy/Normal that is 6·10·1.5 = 90 degrees over 60
						// frames; on Hard it is 9·5·2 = 90 degrees over 45 frames.
						mainTurret.TurretController.Rotate(
							nMTFire2 * intvlMTAttack2 * omegaMTAttack2b,
							omegaMTAttack2b);
					}
					break;

				// 攻撃
				case 1:
				case 3:
					if (++MTCounters[0] >= intvlMTAttack2)
					{
						MTCounters[0] = 0;
						// Post-increment, so counts 0 to n-1 fire nMTFire2 shots. The next tick
						// ends the state.
						if (MTCounters[1]++ < nMTFire2)
						{
							mainTurret.TurretController.Fire();
						}
						else
						{
							MTCounters[1] = 0;
							MTState++;
						}
					}
					break;

				// 回転
				case 2:
					if (++MTCounters[2] >= waitMTAttack2a)
					{
						MTCounters[2] = 0;
						// After waitMTAttack2a frames, it turns back the same span and resets the
						// shot timer so the return sweep also fires right away.
						mainTurret.TurretController.Rotate(
							-nMTFire2 * intvlMTAttack2 * omegaMTAttack2b,
							omegaMTAttack2b);
						MTCounters[0] = intvlMTAttack2;
						MTState++;
					}
					break;

				// 待った後、攻撃を再始動
				case 4:
					// MTCounters[2] was cleared in state 2, so this waits waitMTAttack2b frames
					// before handing back to mainTurretAttack1.
					if (++MTCounters[2] >= waitMTAttack2b)
					{

						flagMTinit = true;
						mainTurretAction = mainTurretAttack1;
					}
					break;
			}
		}
		#endregion

		#region 前方機関砲
		/// <summary>
		/// 前方機関砲攻撃 No.1
		/// </summary>
		protected void frontAttack1()
		{
			if (frontGunInitActionFlag)
			{
				frontGunInitActionFlag = false;
				frontGunWaitCounter1 = 0;
				frontGunIntervalCounter1 = 0;
				frontGunFireCounter1 = 0;
				frontGunDone1 = false;
			}

			// Each time the interval elapses, one bullet is fired straight at 270 degrees from
			// each front gun. This repeats nFrontGunFire1 times, then waits frontGunWait1 frames
			// and restarts the same pattern.
			if (!frontGunDone1)
			{
				if (++frontGunIntervalCounter1 >= frontGunInterval1)
				{
					frontGunIntervalCounter1 = 0;
					Fire(270.0f, Enemy.nBulletVel, EnBulletType.normal,
						new PointF(x + frontGunOffset[0].X, y + frontGunOffset[0].Y));
					Fire(270.0f, Enemy.nBulletVel, EnBulletType.normal,
						new PointF(x + frontGunOffset[1].X, y + frontGunOffset[1].Y));
					if (++frontGunFireCounter1 == nFrontGunFire1)
					{
						frontGunDone1 = true;
					}
				}
			}
			else if (frontGunDone1)
			{
				if (++frontGunWaitCounter1 >= frontGunWait1)
				{
					frontGunInitActionFlag = true;
					frontGunAction = frontAttack1;
				}
			}
		}

		/// <summary>
		/// 前方機関砲攻撃のための状態移行
		/// No.2
		/// </summary>
		protected void readyToFrontGunAttack1()
		{
			if (frontGunInitActionFlag)
			{
				frontGunInitActionFlag = false;
				frontGunWaitCounter2 = 0;
			}

			// Single wait of frontGunWait2 frames before frontAttack1 takes over.
			if (++frontGunWaitCounter2 >= frontGunWait2)
			{
				frontGunInitActionFlag = true;
				frontGunAction = frontAttack1;
			}
		}
		#endregion

		/// <summary>
		/// 敵機自身と矩形との当たり判定を調べる
		/// </summary>
		/// <param name="c">当たり判定</param>
		/// <returns>当たった場合はtrue, 当たらない場合はfalse</returns>
		public override ColType isCollisioned(Collision c)
		{
			// Until all four sub-turrets are gone, only box 0 over the main turret can be hit.
			// Afterwards the hull and front boxes count too.
			int n = enableBodyCollision ? 3 : 1;

			if (!deadFlag && armor > 0)
			{
				for (int i = 0; i < n; i++)
				{
					if (collisions[i].isCollisioned(c) &&
						c.power > 0)
					{
						// A hit outside the safe zone costs armor. Inside it, the hit registers
						// but does no damage.
						if (outOfSafezone())
						{
							if (!previousFlash)
								flashFlag = true;

							armor -= c.power;
							if (armor <= 0)
							{
								// The killing hit reports Collisioned. Other damaging hits report
								// Damaged and flash the sprites.
								onDestroyed();
								return ColType.Collisioned;
							}
							return ColType.Damaged;
						}
						else
							return ColType.NotDamaged;
					}
				}
			}

			return ColType.NotCollisioned;
		}

		/// <summary>
		/// Graphicを描画する
		/// </summary>
		private void updateGraphics()
		{
			body.X = x;
			body.Y = y;
			turretGraphic.X = x + turretOffset.X;
			turretGraphic.Y = y + turretOffset.Y;

			for (int i = 0; i < N_SUBTURRETS; i++)
			{
				// A destroyed sub-turret's wreck sprite is made visible once and then follows the
				// enemy every frame.
				if (subTurrets[i].deadFlag && !subTurretDestructionGraphics[i].Visible)
					subTurretDestructionGraphics[i].Visible = true;

				subTurretDestructionGraphics[i].X = x + subTurretOffset[i].X;
				subTurretDestructionGraphics[i].Y = y + subTurretOffset[i].Y;
			}

			// The flash uses each sprite's alternate pattern: body 1 instead of 0, and turret 3
			// instead of 2.
			if (flashFlag)
			{
				body.pattern = 1;
				turretGraphic.pattern = 3;
			}
			else
			{
				body.pattern = 0;
				turretGraphic.pattern = 2;
			}
		}

		/// <summary>
		/// 副砲の状態のチェック
		/// </summary>
		private void checkSubTurretState()
		{
			int i;

			if (subTurretDestructionCount == N_SUBTURRETS)
			{
				// Checked every frame, so these stay on once the count reaches 4. onDestroyed
				// turns them off again.
				lockable = true;
				enableBodyCollision = true;
			}

			for (i = 0; i < N_SUBTURRETS; i++)
			{
				if (subTurrets[i].deadFlag)
				{
					// Post-increment compares the old value, which cycles 0 to 6, so each dead
					// turret emits smoke every 7 frames.
					if (smokeCounter[i]++ == smokeInterval)
					{
						smokeCounter[i] = 0;
						new SmokeEffect1(
							x + subTurretOffset[i].X,
							y + subTurretOffset[i].Y,
							28.0f,
							0.5f, 1.005f);
					}
				}
			}
		}

		/// <summary>
		/// 機体が破壊されている間、そのアニメーションを行う
		/// </summary>
		private void destruction()
		{
			checkSubTurretState();

			// A burst every 10 frames, placed at random either along the hull strip or across the
			// front section 81 units above centre. Frames 0 to 120 give 13 bursts.
			if (destructionCounter % 10 == 0)
			{
				float dx;
				float dy;

				if (Functions.rand(2) == 0)
				{
					dx = x + Functions.rand(-24, 24 + 1);
					dy = y + Functions.rand(-100, 100 + 1);
				}
				else
				{
					dx = x + Functions.rand(-56, 56 + 1);
					dy = y - 81 + Functions.rand(-12, 12 + 1);
				}
				// The burst's angle points from the enemy's centre toward the burst point.
				new BombEffect2(0, dx, dy, (int)Functions.Atan(dy - y, dx - x),
					Functions.rand(100, 300) / 100.0f, Functions.rand(100, 200) / 100.0f);
				SoundManager.PlaySE(SoundManager.SEType.Small01);
			}

			// On frame 120 the big explosion, splinters, medal count and ef score (27500) come
			// once, and then the enemy is removed.
			if (destructionCounter == 120)
			{
				middleExplosion(2, 14);
				throwSplinters(x, y, 15, spTypes, 52, 200, defaultSplinterScaleMin, defaultSplinterScaleMax, 30, 40);

				Medal.countUp(x, y);

				GameVariables.addScore(ef);

				Die();
			}

			destructionCounter++;
		}

		/// <summary>
		/// 機体撃破されたときの処理
		/// </summary>
		public override void onDestroyed()
		{
			enableBodyCollision = false;
			lockable = false;
			// Replacing action stops update, so movement and attacks end. destruction still calls
			// checkSubTurretState, so the smoke continues.
			action = destruction;
			body.Red = turretGraphic.Red = 0.75f;
			body.Green = body.Blue = turretGraphic.Green = turretGraphic.Blue = 0.2f;

			// Every wreck sprite and every live sub-turret is tinted red, and live turrets stop
			// turning.
			for (int i = 0; i < N_SUBTURRETS; i++)
			{
				subTurretDestructionGraphics[i].Red = 0.75f;
				subTurretDestructionGraphics[i].Green = subTurretDestructionGraphics[i].Blue = 0.2f;

				if (!subTurrets[i].deadFlag)
				{
					subTurretGraphics[i].Red = 0.75f;
					subTurretGraphics[i].Green = subTurretGraphics[i].Blue = 0.2f;
					subTurrets[i].TurretController.Stop();
				}
			}
		}

		protected override void Die()
		{
			// Disposes the body sprite, the main turret, all four sub-turrets and their wreck
			// sprites.
			deadFlag = true;
			body.Dispose();
			mainTurret.Dispose();
			foreach (EnemyBreakableTurret ebt in subTurrets)
			{
				ebt.Dispose();
			}

			foreach (Sprite s in subTurretDestructionGraphics)
			{
				s.Dispose();
			}
		}

		public float getAngle()
		{
			// Always reports angle 0, while getX and getY return the enemy's current position.
			return 0.0f;
		}

		public float getX()
		{
			return x;
		}

		public float getY()
		{
			return y;
		}
	}
}
