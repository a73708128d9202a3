/*
 * Runs a two-form boss enemy as a frame-driven state machine. The base action delegate is pointed
 * at form01 or form02, and each of those runs the pattern method held in actPattern, then calls
 * update() to move the arms, turrets, gun muzzles and collision box with the body. Each pattern
 * sets itself up on its first call after actPatInitFlag is cleared, steps through stages recorded
 * in actPatFlags and the shared waitCounter1/waitFrameNum1 pair, and hands off through
 * setActPattern. Form one loops act2 to act7 until armor falls to FORM01_ARMOR_LIMIT; form01to02
 * then recenters the body, form two loops act1 to act4, and destruction switches to the staged
 * explode pattern.
 */
using System.Drawing;
using Tao.OpenGl;

namespace sample {
	internal class Boss2 : Enemy {
		const int N_ARMS = 2;
		const int N_TURRETS = 2;
		const int N_CNTR_GUNS = 6;
		/// <summary>
		/// Size of actPatFlags; the patterns use at most the first five, and form02act2 sets them
		/// in order to count its cycles.
		/// </summary>
		const int N_FLAGS = 8;
		/// <summary>
		/// Starting armor; also the divisor for the flame intensity and the armor gauge.
		/// </summary>
		const int MAX_ARMOR = 3150;
		/// <summary>
		/// form01 hands over to form01to02 once armor is at or below this, i.e. after 1620 of the
		/// 3150 points are lost.
		/// </summary>
		const int FORM01_ARMOR_LIMIT = 1530;

		/// <summary>
		/// Decremented once per update() call; once it is 0, setActPattern swaps any requested
		/// pattern for escape, so the boss leaves at its next pattern change rather than at once.
		/// </summary>
		int timeLimit = 9000;			//活動限界時間。これを過ぎると逃走
		float vx, vy;					//本体x軸,y軸方向移動速度
		float ax, ay;					//本体x軸,y軸方向移動加速度

		/// <summary>
		/// Splinter kinds handed to throwSplinters by every debris burst in explode.
		/// </summary>
		Splinter.Type[] spType = new Splinter.Type[]{ Splinter.Type.LargeYellow,
													  Splinter.Type.MiddleYellow,
													  Splinter.Type.MiddleGray,
													  Splinter.Type.MiddleDarkGray,
													  Splinter.Type.MiddleYellow,
													  Splinter.Type.Pipe};


		Sprite bodyGraphic;				//本体
		PointF[] armOffsets;			//腕の、本体を基準とした座標オフセット

		PointF[] turretOffsets;			//砲門（タレット）の、本体を基準とした座標オフセット
		colRectangle bodyCol;			//本体のコリジョン

		PointF[] centerGunOffsets;		//中心部銃座の、本体を基準とした座標オフセット
		PointF[] centerGunPositions;	//中心部銃座の発射位置
		GunTimer gTimer;

		EnemyTurret[] turrets;			//砲座
		GunTimer[] tTimers;

		Boss2Arm[] arms;				//腕
		GunTimer[] aTimers;				//機銃用タイマー

		/// <summary>
		/// Per-arm firing directions in degrees for the fans in form01act7 and form02act4, stepped
		/// by 30 after each shot.
		/// </summary>
		float[] armFireAngles;			//腕に取り付けた機銃の射撃角

		/// <summary>
		/// flashFlag is set by damage() and read by updateGraphics; previousFlash keeps the value
		/// from the previous update cycle.
		/// </summary>
		bool flashFlag;
		bool previousFlash;

		float bulletVel;				//小弾速度
		float lBulletVel;				//大弾速度

		//行動パターン関連
		float armAngle;					//腕の角度
		/// <summary>
		/// Shared frame counter and its target; every pattern reuses the pair for its own waits, so
		/// each resets both when it initializes or between stages.
		/// </summary>
		int waitCounter1, waitFrameNum1;//待ち時間用カウンタ
		/// <summary>
		/// Pattern run by form01/form02 on each call; changed through setActPattern, except
		/// onDestroyed, which assigns explode directly so escape can't replace it.
		/// </summary>
		System.Action actPattern;		//現在行っている行動パターンの関数ポインタ
		/// <summary>
		/// False means the pattern in actPattern hasn't set up its timers and flags yet; every
		/// transition clears it so the next pattern starts in its initialization block.
		/// </summary>
		bool actPatInitFlag;			//フラグ

		/*
		 * actPatFlags[0]:フェーズ1完了
		 * actPatFlags[1]:フェーズ2完了
		 * actPatFlags[2]:フェーズ3完了
		 */
		bool[] actPatFlags;

		/// <summary>
		/// Counts update() calls between flame emissions in genFlame.
		/// </summary>
		int flameCounter;
		Sprite armorIndicator;

		/// <summary>
		/// Places the body at (240, 680), above its resting height of 352, and builds every
		/// attached part from fixed offsets relative to that point; the Z values put the arms one
		/// unit behind the body sprite and the turrets one in front.
		/// </summary>
		public Boss2() : base(400, 0) {
			x = 240;
			y = 680;

			bodyGraphic = new Sprite(x, y, 30f, Sprite.Boss2Body, 0);

			armOffsets = new PointF[N_ARMS];
			armOffsets[0] = new PointF(-102f, -5f);
			armOffsets[1] = new PointF(102f, -5f);

			turretOffsets = new PointF[N_TURRETS];
			turretOffsets[0] = new PointF(-56f, -5f);
			turretOffsets[1] = new PointF(56f, -5f);

			// The box is 128 by 180 and is centered on the body by updateCols.
			bodyCol = new colRectangle(new RectangleF(0, 0, 128, 180));
			updateCols();

			centerGunPositions = new PointF[N_CNTR_GUNS];
			centerGunOffsets = new PointF[N_CNTR_GUNS];
			// Builds three symmetric muzzle pairs 96 below the body center: i = 0, 2, 4 give X
			// offsets of ±25, ±39 and ±53 through the integer i / 2 * 14.
			for (int i = 0; i < N_CNTR_GUNS; i += 2) {
				centerGunOffsets[i] = new PointF(-25 - i / 2 * 14, -96);
				centerGunOffsets[i + 1] = new PointF(25 + i / 2 * 14, -96);

				// Initial muzzle positions; update() rebuilds all six from centerGunOffsets each
				// time it runs.
				centerGunPositions[i] = new PointF(x + centerGunOffsets[i].X,
												   y + centerGunOffsets[i].Y);
				centerGunPositions[i + 1] = new PointF(x + centerGunOffsets[i].X,
													   y + centerGunOffsets[i].Y);
			}
			gTimer = new GunTimer();

			arms = new Boss2Arm[N_ARMS];
			// Arm 0 sits at X offset -102 and is built with true, arm 1 at +102 with false.
			arms[0] = new Boss2Arm(x + armOffsets[0].X, 
								   y + armOffsets[0].Y, 
								   bodyGraphic.Z- 1f, 
								   true, this);
			arms[1] = new Boss2Arm(x + armOffsets[1].X,
								   y + armOffsets[1].Y,
								   bodyGraphic.Z - 1f,
								   false, this);
			aTimers = new GunTimer[N_ARMS] {new GunTimer(), new GunTimer()};
			armFireAngles = new float[N_ARMS];

			turrets = new EnemyTurret[N_TURRETS];
			tTimers = new GunTimer[N_TURRETS];
			for (int i = 0; i < N_TURRETS; i++) {
				// Each turret has two muzzles 30 units along its barrel, 7 to either side, and
				// starts pointing at 270 degrees, the direction the center guns fire.
				turrets[i] = new EnemyTurret(new Sprite(x + turretOffsets[i].X,
														y + turretOffsets[i].Y,
														bodyGraphic.Z + 1,
														Sprite.Boss2Turret, 0),
											 new PointF[2] {new PointF(30, -7), new PointF(30, 7)},
											 EnBulletType.normal, false);
				turrets[i].Angle = 270;
			}
			for (int i = 0; i < N_TURRETS; i++)
				tTimers[i] = new GunTimer();

			bulletVel = Enemy.nBulletVel;
			lBulletVel = Enemy.lBulletVel;

			armor = MAX_ARMOR;
			actPatFlags = new bool[N_FLAGS];
			actPatInitFlag = false;

			// form01 is the outer per-form routine and form01act1 its first pattern;
			// actPatInitFlag is false, so that pattern initializes on its first call.
			action = form01;
			actPattern = form01act1;

			// ef is the score awarded by onDestroyed.
			ef = 120000;
			onDraw = updateGraphics;
		}

		/// <summary>
		/// All pattern changes go through here, so once timeLimit has run out the boss switches to
		/// escape at its next change instead of starting another attack.
		/// </summary>
		void setActPattern(System.Action a) {
			if (timeLimit > 0)
				actPattern = a;
			else
				actPattern = escape;
		}

		/// <summary>
		/// Keeps the attached parts following while y moves by -2 per call; once y is at or below
		/// -200 the boss is removed through Die.
		/// </summary>
		void escape() {
			update();
			if (y > -200) {
				y -= 2;
				return;
			}
			Die();
		}

		/// <summary>
		/// Holds y at 352 and advances armAngle one degree per call: arm 0 fires at multiples of 45
		/// (0, 45, 90…), arm 1 fourteen degrees later (14, 59, 104…) at the current armAngle, and
		/// the center guns fire when the truncated angle is a multiple of 65.
		/// </summary>
		void act01() {
			y = 352;
			armAngle = (armAngle + 1) % 360;
			if ((int)armAngle % 45 == 0)
				arms[0].fireGuns(bulletVel, EnBulletType.normal);
			if ((int)armAngle % 45 == 45 - 31)
				arms[1].fireGuns(armAngle, bulletVel, EnBulletType.normal);
			if ((int)armAngle % 65 == 0)
				fireCenterGuns();
			update();
		}

		//第一形態
		void form01() {
			// Checked before every pattern step, so any running form-one pattern is cut off; the
			// exclusions keep the transition from restarting itself each frame and keep explode
			// from being replaced. Delegate equality compares target and method, so fresh
			// delegates from the same method compare equal.
			if (armor <= FORM01_ARMOR_LIMIT) {
				if (actPattern != form01to02 && actPattern != explode) {
					actPatInitFlag = false;
					setActPattern(form01to02);
				}
			}
			// The pattern runs before update() so the parts and collision follow the position it
			// set this frame.
			actPattern();
			update();
		}

		//第二形態
		void form02() {
			// Form two has no armor threshold; its patterns loop until onDestroyed or the time
			// limit replaces actPattern.
			actPattern();
			update();
		}

		void form01act1() {		//上部から降りて定位置へ、まず銃座の射撃
			// Starts moving at -1.5 per frame from y = 680 and only begins braking by 0.1 per
			// frame once y is at or below 352, so the body ends roughly 10 units below 352 (1.4 +
			// 1.3 + … + 0.1) before vy is zeroed.
			if (!actPatInitFlag) {	//初期化
				vx = 0;
				vy = -1.5f;
				ay = 0.1f;

				gTimer.setParams(10, 0, 0, 0, 16, 1);

				waitCounter1 = 0;
				waitFrameNum1 = 30;
				actPatInitFlag = true;
			}
			y += vy;
			if (y <= 352) {
				if (vy < 0)
					vy += ay;
				else
					vy = 0;
			}
			//射撃制御
			if (gTimer.update())
				fireCenterGuns();

			// Once the configured center-gun burst is over, waits 30 more frames before moving on.
			if (gTimer.isAllOver()) {
				if (waitCounter1 < waitFrameNum1) {
					waitCounter1++;
				}
				else {
					actPatInitFlag = false;
					setActPattern(form01act2);
				}
			}
		}

		/// <summary>
		/// Follows the player's X while the center-gun burst lasts, then returns to x = 240, and
		/// hands over to form01act3 only when x is exactly 240.
		/// </summary>
		void form01act2() {		//定位置から横移動射撃
			if (!actPatInitFlag) {
				vx = 0;
				gTimer.setParams(8, 60, 0, 0, 16, 3);
				turrets[0].SetAutoAiming(0);
				turrets[1].SetAutoAiming(0);
				tTimers[0].setParams(75, 0, 0, 0, 0, 0);
				tTimers[1].setParams(75, 0, 0, 0, 0, 0);
				waitCounter1 = 0;
				waitFrameNum1 = 60;

				actPatInitFlag = true;
			}
			if (!gTimer.isAllOver()) {
				// Accelerates toward the player at 0.06 only while inside the 180–300 band and
				// more than 15 units away; otherwise vx is zeroed at once if it is zero or points
				// away from the player, and motion toward the player is slowed by an opposite
				// 0.06.
				if (x > MyShip.point.X) {

					if (x > 180 && x - MyShip.point.X > 15)
						ax = -0.06f;
					else if (vx >= 0) {
						vx = 0;
						ax = 0;
					}
					else {
						ax = 0.06f;
					}
				}
				else if (x < MyShip.point.X) {
					if (x < 300 && x - MyShip.point.X < -15)
						ax = 0.06f;
					else if (vx <= 0) {
						vx = 0;
						ax = 0;
					}
					else {
						ax = -0.06f;
					}
				}
				else {
					ax = 0;
				}
			}
			else {
				// During the 60 waiting frames the body is held still; the return to center runs
				// only once waitCounter1 equals waitFrameNum1, where the counter stays until x is
				// 240.
				if (waitCounter1 < waitFrameNum1) {
					vx = 0;
					ax = 0;
				}
				else if (waitCounter1 == waitFrameNum1) {
					if (x > 240f)
						ax = -0.03f;
					else if (x < 240f)
						ax = 0.03f;
					// Within 12 units of 240 the acceleration becomes the constant deceleration
					// that stops at 240, from v² = 2·a·d: at x = 230 with vx = 1.2, ax = -1.44 /
					// 20 = -0.072.
					if (System.Math.Abs(vx) > 0 && System.Math.Abs(240f - x) < 12) {
						ax = -vx * vx / (2 * (240 - x));
					}
					// Truncation makes this true whenever x is less than one unit from 240 on
					// either side; snapping x to exactly 240 lets the x == 240 test below pass.
					if ((int)(240f - x) == 0) {
						vx = 0;
						ax = 0;
						x = 240f;
					}
				}
			}
			// Position uses the previous frame's velocity; the new velocity is then clamped to
			// ±1.2.
			x += vx;
			vx += ax;
			if (vx > 1.2f)
				vx = 1.2f;
			else if (vx < -1.2f)
				vx = -1.2f;

			//射撃
			if (gTimer.update())
				fireCenterGuns();

			for (int i = 0; i < N_TURRETS; i++)
			if (tTimers[i].update())
				turrets[i].Fire(bulletVel);

			if (gTimer.isAllOver()) {
				if (waitCounter1 < waitFrameNum1) {
					waitCounter1++;
				}
				else {
					if (x == 240) {
						for (int i = 0; i < N_TURRETS; i++)
							turrets[i].RotateTo(270);
						actPatInitFlag = false;
						setActPattern(form01act3);
					}
				}
			}
		}

		/// <summary>
		/// Sweeps both turrets: turn to 200, then rotate toward 340 while firing, then send them
		/// back to 270. actPatFlags[2] is never set here, so the last stage moves on to form01act4
		/// at once, without waiting for the return to 270.
		/// </summary>
		void form01act3() {			//砲の回転準備
			if (!actPatInitFlag) {	//初期化
				tTimers[0].setParams(8, 0, 0, 0, 0, 0);
				tTimers[1].setParams(8, 0, 0, 0, 0, 0);

				for (int i = 0; i < N_TURRETS; i++)
					turrets[i].RotateTo(200f);
				for (int i = 0; i < N_FLAGS; i++)
					actPatFlags[i] = false;
				actPatInitFlag = true;
				return;
			}

			if (!actPatFlags[0]) {
				if (turrets[0].RotationState == EnemyTurret.State.Stop &&
					turrets[1].RotationState == EnemyTurret.State.Stop) {
					actPatFlags[0] = true;
					for (int i = 0; i < N_TURRETS; i++)
						turrets[i].RotateTo(340);
				}
			}
			else {
				// Fires only while both turrets report Rotating; as soon as either stops, the
				// sweep counts as finished for both.
				if (!actPatFlags[1]) {
					if (turrets[0].RotationState == EnemyTurret.State.Rotating &&
						turrets[1].RotationState == EnemyTurret.State.Rotating) {
						for (int i = 0; i < N_TURRETS; i++)
							if (tTimers[i].update())
								turrets[i].Fire(bulletVel);
					}
					else {
						actPatFlags[1] = true;
						turrets[0].RotateTo(270);
						turrets[1].RotateTo(270);
					}
				}
				else {
					if (!actPatFlags[2]) {
						setActPattern(form01act4);
						actPatInitFlag = false;
					}
				}
			}
		}

		/// <summary>
		/// Opens the arms to 240 and 300 degrees, fires one burst from each arm, then waits 45
		/// frames. The interval 40 / GameVariables.Rank shortens as rank rises, e.g. a rank of 2
		/// gives 20.
		/// </summary>
		void form01act4() {			//腕前方を開く
			if (!actPatInitFlag) {
				for (int i = 0; i < N_ARMS; i++)
					aTimers[i].setParams((int)(40 / GameVariables.Rank), 0, 0, 0, 8, 1);
				for (int i = 0; i < N_FLAGS; i++)
					actPatFlags[i] = false;
				waitCounter1 = 0;
				waitFrameNum1 = 45;
				actPatInitFlag = true;
				return;
			}
			if (!actPatFlags[0]) {
				actPatFlags[0] = arms[0].rotateTo(240f, 1);
				// &= on bools doesn't short-circuit, so arm 1 is turned every frame even while arm
				// 0 is still moving; the flag is true only when both calls return true on the same
				// frame.
				actPatFlags[0] &= arms[1].rotateTo(300f, 1);
			}
			else {
				if (!actPatFlags[1]) {
					// Starts true and is ANDed with each timer's isAllOver, so the stage ends only
					// when both arm bursts are finished.
					actPatFlags[1] = true;
					for (int i = 0; i < N_ARMS; i++) {
						if (aTimers[i].update())
							arms[i].fireGuns(bulletVel, EnBulletType.normal);
						actPatFlags[1] &= aTimers[i].isAllOver();
					}
					return;
				}
				else {
					if (waitCounter1 < waitFrameNum1) {
						waitCounter1++;
					}
					else {
						actPatInitFlag = false;
						setActPattern(form01act5);
					}
				}
			}
		}

		/// <summary>
		/// Opens the arms further to 218 and 322, pauses 30 frames, then sweeps the body right to
		/// 310, left to 170 and back to 240 while the center and arm guns fire straight at 270;
		/// after 30 more frames it folds the arms back to 270 and starts form01act6.
		/// </summary>
		void form01act5() {			//腕後方を開く、射撃タイマー初期化
			if (!actPatInitFlag) {
				gTimer.setParams(8, 0, 0, -12, 0, 0);
				for (int i = 0; i < N_ARMS; i++)
					aTimers[i].setParams(8, 0, 0, 0, 0, 0);
				for (int i = 0; i < N_FLAGS; i++)
					actPatFlags[i] = false;
				actPatInitFlag = true;
				ax = 0.05f;
				waitCounter1 = 0;
				waitFrameNum1 = 30;
				return;
			}
			if (!actPatFlags[0]) {
				// A single & evaluates both rotateTo calls every frame so both arms keep turning.
				if (arms[0].rotateTo(218f, 1) &
					arms[1].rotateTo(322f, 1)) {
					if (waitCounter1 < waitFrameNum1) {
						waitCounter1++;
						return;
					}
					waitCounter1 = 0;
					waitFrameNum1 = 30;
					actPatFlags[0] = true;
					return;
				}
			}
			else {
				if (!actPatFlags[4]) {
					//横移動を始める
					if (gTimer.update())
						fireCenterGuns();

					for (int i = 0; i < N_ARMS; i++) {
						if (aTimers[i].update())
							arms[i].fireGuns(270, bulletVel, EnBulletType.normal);
					}
					if (!actPatFlags[1]) {
						// Accelerates by ax while vx is below 1.2 until x reaches 310, then
						// decelerates by ax until vx is no longer positive.
						if (x < 310) {
							if (vx < 1.2f) {
								vx += ax;
							}
						}
						else {
							vx -= ax;
							actPatFlags[1] = vx <= 0;
						}
					}
					else if (!actPatFlags[2]) {
						if (x > 170) {
							if (vx > -1.2f) {
								vx -= ax;
							}
						}
						else {
							vx += ax;
							actPatFlags[2] = vx >= 0;
						}
					}
					else if (!actPatFlags[3]) {
						if (x < 220) {
							if (vx < 1.2f) {
								vx += ax;
							}
						}
						else {
							// Braking toward 240 uses -vx² / (2·(240 - x)), the deceleration that
							// brings vx to zero at 240: with vx = 1.2 at x = 220 that is -1.44 /
							// 40 = -0.036.
							vx += -vx * vx / (2 * (240 - x));
							if ((int)(240f - x) == 0) {
								x = 240f;
								vx = 0;
								ax = 0;
								actPatFlags[3] = true;
							}
						}
					}
					else if (!actPatFlags[4]) {
						if (waitCounter1 < waitFrameNum1) {
							waitCounter1++;
						}
						else {
							actPatFlags[4] = true;
						}
					}
					// Applied after the stage logic, so a stage's velocity change takes effect on
					// the same frame.
					x += vx;
				}
				else {
					if (arms[0].rotateTo(270f, 1) &
						arms[1].rotateTo(270f, 1)) {
						actPatInitFlag = false;
						setActPattern(form01act6);
					}
				}
			}
		}

		/// <summary>
		/// Spins the turrets in opposite directions at 5 degrees per frame, firing every 5 frames;
		/// waitFrameNum1 = 360 / 5 * 3 = 216 frames, three full turns at that rate. After a
		/// 45-frame pause the turn rate is set to 1.5 for later patterns.
		/// </summary>
		void form01act6() {			//銃座回転射撃
			if (!actPatInitFlag) {	//初期化
				for (int i = 0; i < N_TURRETS; i++) {
					turrets[i].DefaultOmega = 5f;
					tTimers[i].setParams(5, 0, 0, 0, 0, 0);
				}
				for (int i = 0; i < N_FLAGS; i++)
					actPatFlags[i] = false;

				waitCounter1 = 0;
				waitFrameNum1 = (int)(360f / turrets[0].DefaultOmega * 3);
				actPatInitFlag = true;
				return;
			}

			if (!actPatFlags[0]) {
				if (waitCounter1 < waitFrameNum1) {
					waitCounter1++;

					//回転&射撃
					turrets[0].RotateTo(turrets[0].Angle - turrets[0].DefaultOmega);
					turrets[1].RotateTo(turrets[1].Angle + turrets[1].DefaultOmega);

					for (int i = 0; i < N_TURRETS; i++) {
						if (tTimers[i].update())
							turrets[i].Fire(bulletVel);
					}
				}
				else {
					actPatFlags[0] = true;
					waitCounter1 = 0;
					waitFrameNum1 = 45;
				}
			}
			else {
				if (waitCounter1 < waitFrameNum1) {
					waitCounter1++;
				}
				else {
					turrets[0].DefaultOmega = turrets[1].DefaultOmega = 1.5f;
					actPatInitFlag = false;
					setActPattern(form01act7);
				}
			}
		}

		/// <summary>
		/// Fans shots from both arms starting at 90, arm 0 stepping down and arm 1 up by 30 after
		/// each shot, then reverses with a 36-frame interval; after 30 frames it returns to
		/// form01act2, so form one cycles act2 to act7 until the armor threshold is crossed.
		/// </summary>
		void form01act7() {
			if (!actPatInitFlag) {

				waitCounter1 = 0;
				waitFrameNum1 = 30;

				for (int i = 0; i < N_ARMS; i++) {
					aTimers[i].setParams(42, 0, 0, 0, 0, 0);
					armFireAngles[i] = 90;
				}

				for (int i = 0; i < N_FLAGS; i++)
					actPatFlags[i] = false;
				actPatInitFlag = true;
				return;
			}

			if (!actPatFlags[0]) {
				for (int i = 0; i < N_ARMS; i++) {
					if (aTimers[i].update()) {
						arms[i].fireGuns(armFireAngles[i], bulletVel, EnBulletType.normal);
						armFireAngles[i] -= 30 * (i == 0 ? 1 : -1);

						// The assignment inside the test stores the result in the flag; it turns
						// true on the shot that brings arm 1 to 270, its sixth shot (fired at 90,
						// 120, …, 240).
						if (actPatFlags[0] = ((int)armFireAngles[1] == 270)) {
							aTimers[0].setParams(36, 0, 0, 0, 0, 0);
							aTimers[1].setParams(36, 0, 0, 0, 0, 0);
						}
					}
				}
				return;
			}
			if (!actPatFlags[1]) {
				for (int i = 0; i < N_ARMS; i++) {
					if (aTimers[i].update()) {
						arms[i].fireGuns(armFireAngles[i], bulletVel, EnBulletType.normal);
						armFireAngles[i] += 30 * (i == 0 ? 1 : -1);
						// Arm 1 now steps down from 270, and the stage ends once it reaches 60,
						// after seven shots (270 down to 90).
						actPatFlags[1] = ((int)armFireAngles[1] == 60);
					}
				}
				return;
			}

			if(waitCounter1 < waitFrameNum1) {
				waitCounter1++;
				return;
			}
			
			actPatInitFlag = false;
			setActPattern(form01act2);
		}

		/// <summary>
		/// Returns the body to x = 240 while retracting the arms and turning the turrets to 270;
		/// when all three are done and 60 more frames pass, action switches to form02, which drops
		/// the armor check in form01.
		/// </summary>
		void form01to02() {
			if (!actPatInitFlag) {	//初期化
				for (int i = 0; i < N_FLAGS; i++)
					actPatFlags[i] = false;
				for (int i = 0; i < N_TURRETS; i++)
					turrets[i].RotateTo(270);

				// At exactly 240 the velocity is zero and neither branch below sets ax, so the
				// 1-unit test marks centering done on the first step.
				if (x < 240)
					vx = 1.5f;
				else if (x > 240)
					vx = -1.5f;
				else
					vx = 0;
				ax = 0;

				actPatInitFlag = true;

				waitCounter1 = 0;
				waitFrameNum1 = 60;
				return;
			}
			if (!actPatFlags[3]) {
				//まず中心に移動
				if (!actPatFlags[0]) {
					if (x < 240) {
						// Farther than 20 units from center it accelerates at 0.05; inside that,
						// it uses the stopping deceleration -vx² / (2·(240 - x)).
						if (x < 220)
							ax = 0.05f;
						else
							ax = -vx * vx / (2 * (240 - x));
					}
					else if (x > 240) {
						if (x > 260)
							ax = -0.05f;
						else
							ax = -vx * vx / (2 * (240 - x));
					}
					x += vx;
					if (vx > 1.5f)
						vx = 1.5f;
					else if (vx < -1.5f)
						vx = -1.5f;
					vx += ax;
					if (System.Math.Abs(240f - x) < 1f) {
						x = 240;
						actPatFlags[0] = true;
					}
				}
				//腕を格納
				if (!actPatFlags[1])
					actPatFlags[1] = (arms[0].rotateTo(270, 1) &
									  arms[1].rotateTo(270, 1));
				//砲台が初期位置に回転
				if (!actPatFlags[2])
					actPatFlags[2] = (turrets[0].RotationState == EnemyTurret.State.Stop &&
									  turrets[1].RotationState == EnemyTurret.State.Stop);
				actPatFlags[3] = actPatFlags[0] && actPatFlags[1] && actPatFlags[2];
			}
			else {
				if (waitCounter1 < waitFrameNum1) {
					waitCounter1++;
				}
				else {
					actPatInitFlag = false;
					action = form02;
					setActPattern(form02act1);
				}
			}
		}

		/// <summary>
		/// Turns the turrets to 190, then sweeps them 190 → 350 → 190 twice while the turrets and
		/// center guns fire; after the fourth sweep they are sent to 270 and the pattern moves on
		/// after 30 frames.
		/// </summary>
		void form02act1() {		//銃座回転射撃、砲射撃は逆に撃つ
			if (!actPatInitFlag) {
				gTimer.setParams(24, 0, 0, 0, 0, 0);
				for (int i = 0; i < N_TURRETS; i++) {
					tTimers[i].setParams(12, 0, 0, 0, 0, 0);
					turrets[i].DefaultOmega = 2.5f;
					turrets[i].RotateTo(190);
				}

				waitCounter1 = 0;
				waitFrameNum1 = 30;

				for (int i = 0; i < N_FLAGS; i++)
					actPatFlags[i] = false;
				actPatInitFlag = true;
				return;
			}
			//まず砲を反対側に回転
			if (!actPatFlags[0]) {
				if (actPatFlags[0] = (turrets[0].RotationState == EnemyTurret.State.Stop &&
									  turrets[1].RotationState == EnemyTurret.State.Stop)) {
					turrets[0].RotateTo(350);
					turrets[1].RotateTo(350);
				}
			}
			else {
				if (!actPatFlags[1]) {
					for (int i = 0; i < N_TURRETS; i++) {
						if (tTimers[i].update())
							turrets[i].Fire(bulletVel);
					}
					if (gTimer.update())
						fireCenterGuns();

					if (actPatFlags[1] = (turrets[0].RotationState == EnemyTurret.State.Stop &&
										  turrets[1].RotationState == EnemyTurret.State.Stop)) {
						turrets[0].RotateTo(190);
						turrets[1].RotateTo(190);
						actPatFlags[2] = false;
					}
				}
				else {
					if (!actPatFlags[2]) {
						for (int i = 0; i < N_TURRETS; i++) {
							if (tTimers[i].update())
								turrets[i].Fire(bulletVel);
						}
						if (gTimer.update())
							fireCenterGuns();

						if (actPatFlags[2] = (turrets[0].RotationState == EnemyTurret.State.Stop &&
											  turrets[1].RotationState == EnemyTurret.State.Stop)) {
							// The first time here actPatFlags[3] is set and actPatFlags[1]
							// cleared, which reruns the 190 → 350 → 190 pair; the second time the
							// turrets go to 270 and actPatFlags[2] stays true, leading to the
							// wait.
							if (!actPatFlags[3]) {
								actPatFlags[3] = true;
								actPatFlags[1] = false;
								turrets[0].RotateTo(350);
								turrets[1].RotateTo(350);
							}
							else {
								turrets[0].RotateTo(270);
								turrets[1].RotateTo(270);
							}
						}
					}
					else {
						if (waitCounter1 < waitFrameNum1) {
							waitCounter1++;
						}
						else {
							turrets[0].DefaultOmega = turrets[1].DefaultOmega = 1.5f;
							//次の行動パターンを指定
							setActPattern(form02act2);
							actPatInitFlag = false;
						}
					}
				}
			}
		}

		/// <summary>
		/// Opens the arms to 225 and 315, then runs three turret cycles while the arm guns keep
		/// firing: count waitFrameNum1 frames, stop the turrets, fire their bursts, re-aim. The
		/// count 64 / GameVariables.Rank shrinks with rank, e.g. 32 at rank 2.
		/// </summary>
		void form02act2() {		//腕の機銃掃射、砲射撃開始
			if (!actPatInitFlag) {	//初期化
				for (int i = 0; i < N_TURRETS; i++) {
					tTimers[i].setParams(5, 0, 0, 0, 12, 1);
					turrets[i].SetAutoAiming(0);
				}

				for (int i = 0; i < N_ARMS; i++)
					aTimers[i].setParams((int)(60 / GameVariables.Rank), 0, 0, 0, 0, 0);
				waitCounter1 = 0;
				waitFrameNum1 = (int)(64 / GameVariables.Rank);

				for (int i = 0; i < N_FLAGS; i++)
					actPatFlags[i] = false;
				actPatInitFlag = true;
				return;
			}
			if (!actPatFlags[0]) {
				actPatFlags[0] = arms[0].rotateTo(225, 1f) &
								 arms[1].rotateTo(315, 1f);
				return;
			}

			if (!actPatFlags[3]) {

				for (int i = 0; i < N_ARMS; i++)
					if (aTimers[i].update())
						arms[i].fireGuns(bulletVel, EnBulletType.normal);

				// The pre-increment stops the turrets on the very frame the count reaches
				// waitFrameNum1, before the branch that fires them.
				if (waitCounter1 < waitFrameNum1) {
					if (++waitCounter1 == waitFrameNum1) {
						turrets[0].Stop();
						turrets[1].Stop();
					}
				}
				else {
					for (int i = 0; i < N_TURRETS; i++)
						if (tTimers[i].update())
							turrets[i].Fire(bulletVel);

					if (tTimers[0].isAllOver() && tTimers[1].isAllOver()) {
						for (int i = 0; i < N_TURRETS; i++) {
							turrets[i].SetAutoAiming(0);
							tTimers[i].setParams(5, 0, 0, 0, 12, 1);
						}
						// Resetting the counter here also makes the final wait below last another
						// waitFrameNum1 frames.
						waitCounter1 = 0;

						// Sets the first false flag; actPatFlags[0] is already true, so the cycles
						// set flags 1, 2 and then 3, and flag 3 ends the loop.
						for (int i = 0; i < N_FLAGS; i++) {
							if (!actPatFlags[i]) {
								actPatFlags[i] = true;
								break;
							}
						}
					}
				}
			}
			else {
				if (waitCounter1 < waitFrameNum1) {
					waitCounter1++;
				}
				else {
					actPatInitFlag = false;
					setActPattern(form02act3);
				}
			}

		}

		/// <summary>
		/// Opens the arms to 210 and 330, then fires the center guns, the arm guns at 270 and the
		/// turrets together until the center-gun timer finishes; the turrets then return to 270 and
		/// after 30 frames form02act4 starts.
		/// </summary>
		void form02act3() {		//砲目標転換、腕起こし撃ち、中心部銃撃ち
			if (!actPatInitFlag) {	//初期化
				for (int i = 0; i < N_TURRETS; i++) {
					tTimers[i].setParams(45, 0, 0, -10, 0, 0);
					turrets[i].SetAutoAiming(0);
				}
				gTimer.setParams(6, 136, 0, -32, 12, 2);
				for (int i = 0; i < N_ARMS; i++) {
					aTimers[i].setParams(6, 136, 0, 72, 12, 2);
				}
				waitCounter1 = 0;
				waitFrameNum1 = 30;

				for (int i = 0; i < N_FLAGS; i++)
					actPatFlags[i] = false;
				actPatInitFlag = true;
				return;
			}
			if (!actPatFlags[0]) {
				actPatFlags[0] = arms[0].rotateTo(210, 1f) &
								 arms[1].rotateTo(330, 1f);
				return;
			}
			if (!actPatFlags[1]) {
				if (gTimer.update())
					fireCenterGuns();

				//腕機銃撃ち
				for (int i = 0; i < N_ARMS; i++) {
					if (aTimers[i].update())
						arms[i].fireGuns(270, bulletVel, EnBulletType.normal);
				}

				//砲撃ち
				for (int i = 0; i < N_TURRETS; i++)
					if (tTimers[i].update())
						turrets[i].Fire(bulletVel);

				// Needs the center-gun timer finished and x within 1 of 240; x and vx are then
				// pinned exactly.
				if (gTimer.isAllOver() && System.Math.Abs(240f - x) < 1f) {
					ax = 0;
					vx = 0;
					x = 240;
					for (int i = 0; i < N_TURRETS; i++)
						turrets[i].RotateTo(270);
					actPatFlags[1] = true;
					return;
				}
			}
			else {
				if (waitCounter1 < waitFrameNum1)
					waitCounter1++;
				else {
					actPatInitFlag = false;
					setActPattern(form02act4);
				}
			}
		}

		/// <summary>
		/// Flags 0 and 1 start true, so the first pass skips the fans and runs the 15-frame step,
		/// each frame targeting one degree further (arm 0 up, arm 1 down). After each step both
		/// fans run from 270 and the pattern checks whether both arms stand at 270; if not, another
		/// step and fan pair follow. If each step turns an arm 15 degrees, arms at 210 and 330 pass
		/// 225, 240, 255, 270, four fan pairs.
		/// </summary>
		void form02act4() {
			if (!actPatInitFlag) {
				for (int i = 0; i < N_ARMS; i++) {
					aTimers[i].setParams(30, 0, 0, 0, 0, 0);
					armFireAngles[i] = 270;
				}
				for (int i = 0; i < N_FLAGS; i++)
					actPatFlags[i] = false;
				waitCounter1 = 0;
				waitFrameNum1 = 15;

				actPatFlags[0] = actPatFlags[1] = true;
				actPatInitFlag = true;
				return;
			}
			if (!actPatFlags[2]) {
				if (!actPatFlags[0]) {
					for (int i = 0; i < N_ARMS; i++) {
						if (aTimers[i].update()) {
							arms[i].fireGuns(armFireAngles[i], bulletVel, EnBulletType.normal);
							// 30 - 60 * i is +30 for arm 0 and -30 for arm 1, so the fans open in
							// opposite directions: six shots take arm 0 from 270 to 450 and arm 1
							// from 270 to 90.
							armFireAngles[i] += 30 - 60 * i;
						}
					}
					if (armFireAngles[0] == 270 + 180 &&
						armFireAngles[1] == 90) {
						actPatFlags[0] = true;
						return;
					}
				}
				else {
					if (!actPatFlags[1]) {
						for (int i = 0; i < N_ARMS; i++) {
							if (aTimers[i].update()) {
								arms[i].fireGuns(armFireAngles[i], bulletVel, EnBulletType.normal);
								armFireAngles[i] -= 30 - 60 * i;
							}
						}
						// The reverse fan takes seven shots and ends at 240 and 300.
						if (armFireAngles[0] == 270 - 30 &&
							armFireAngles[1] == 270 + 30) {
							actPatFlags[1] = true;
							// Exact float comparison of the arm angles; the step-and-fan cycle
							// repeats until both arms report exactly 270.
							if (arms[0].angle == 270 &&
								arms[1].angle == 270) {
								actPatFlags[2] = true;
								waitCounter1 = 0;
								waitFrameNum1 = 72;
							}
						}
						return;
					}
					else {
						if (waitCounter1 < waitFrameNum1) {
							waitCounter1++;
							arms[0].rotateTo(arms[0].angle + 1f, 1f);
							arms[1].rotateTo(arms[1].angle - 1f, 1f);
							return;
						}
						actPatFlags[0] = actPatFlags[1] = false;
						armFireAngles[0] = 270;
						armFireAngles[1] = 270;
						waitCounter1 = 0;
					}
				}
			}
			else {
				if (waitCounter1 < waitFrameNum1)
					waitCounter1++;
				else {
					actPatInitFlag = false;
					setActPattern(form02act1);
				}
			}
		}

		/// <summary>
		/// Timed by waitCounter1, which onDestroyed resets to 0: single blasts with splinters at
		/// 15, 45 and 75 calls, then at 105 the full burst around the body and along both arms,
		/// Die, and the large sound effect.
		/// </summary>
		void explode() {
			const float SPL_OFFSET_WIDTH = 80.0f;
			const float SPL_OFFSET_HEIGHT = 80.0f;
			const float SPL_SCALE_MIN = 0.5f;
			const float SPL_SCALE_MAX = 0.8f;

			if (waitCounter1 == 15) {
				new BombEffect2(0, x - 64, y - 10, 0, 0, 3f);
				// A ring of 12 smaller effects, one every 30 degrees and 20 units out, each with a
				// randomized speed and scale.
				for (int i = 0; i < 360; i += 30)
					new BombEffect2(0, x - 64 + Functions.Cos(i) * 20, y - 10 + Functions.Sin(i) * 20,
									i, Functions.rand(0, 25) / 10f, 
									1.2f + Functions.rand(5) / 10f);
				SoundManager.PlaySE(SoundManager.SEType.Middle01);
				throwSplinters(x - 64, y - 10, bodyGraphic.Z + 10, spType, 
							   SPL_OFFSET_WIDTH, SPL_OFFSET_HEIGHT, SPL_SCALE_MIN, SPL_SCALE_MAX,
							   10, 15);
			}
			if (waitCounter1 == 45) {
				new BombEffect2(0, x + 54, y + 48, 0, 0, 3f);
				for (int i = 0; i < 360; i += 30)
					new BombEffect2(0, x + 54 + Functions.Cos(i) * 20, y - 48 + Functions.Sin(i) * 20, 
									i, Functions.rand(0, 25) / 10f, 1.2f + Functions.rand(5) / 10f);
				SoundManager.PlaySE(SoundManager.SEType.Middle01);
				throwSplinters(x + 54, y + 48, bodyGraphic.Z + 10, spType, 
							   SPL_OFFSET_WIDTH, SPL_OFFSET_HEIGHT, SPL_SCALE_MIN, SPL_SCALE_MAX, 
							   10, 15);
			}
			if (waitCounter1 == 75) {
				new BombEffect2(0, x + 20, y - 56, 0, 0, 3f);
				for (int i = 0; i < 360; i += 30)
					new BombEffect2(0, x + 20 + Functions.Cos(i) * 20, y - 56 + Functions.Sin(i) * 20, 
									i, Functions.rand(0, 25) / 10f, 1.2f + Functions.rand(5) / 10f);
				SoundManager.PlaySE(SoundManager.SEType.Middle01);
				throwSplinters(x + 20, y - 56, bodyGraphic.Z + 10, spType, 
							   SPL_OFFSET_WIDTH, SPL_OFFSET_HEIGHT, SPL_SCALE_MIN, SPL_SCALE_MAX, 
							   10, 15);
			}
			if (waitCounter1 == 105) {
				new BombEffect2(0, x - 48, y + 64, 0, 0, 3.5f);
				for (int i = 0; i < 360; i += 30)
					new BombEffect2(0, x - 48 + Functions.Cos(i) * 20, y + 64 + Functions.Sin(i) * 20, 
									i, Functions.rand(0, 20) / 10f + 1, 1.5f + Functions.rand(5) / 10f);

				new BombEffect2(0, x + 48, y + 64, 0, 0, 3.5f);
				for (int i = 0; i < 360; i += 30)
					new BombEffect2(0, x + 48 + Functions.Cos(i) * 20, y + 64 + Functions.Sin(i) * 20, 
									i, Functions.rand(0, 20) / 10f + 1, 1.5f + Functions.rand(5) / 10f);

				new BombEffect2(0, x - 48, y - 64, 0, 0, 3.5f);
				for (int i = 0; i < 360; i += 30)
					new BombEffect2(0, x - 48 + Functions.Cos(i) * 20, y - 64 + Functions.Sin(i) * 20, 
									i, Functions.rand(0, 20) / 10f + 1, 1.5f + Functions.rand(5) / 10f);

				new BombEffect2(0, x + 48, y - 64, 0, 0, 3.5f);
				for (int i = 0; i < 360; i += 30)
					new BombEffect2(0, x + 48 + Functions.Cos(i) * 20, y - 64 + Functions.Sin(i) * 20, 
									i, Functions.rand(0, 20) / 10f + 1, 1.5f + Functions.rand(5) / 10f);

				new BombEffect2(0, x, y, 0, 0, 4f);
				// The central ring uses a 20-degree step, giving 18 effects.
				for (int i = 0; i < 360; i += 20)
					new BombEffect2(0, x + Functions.Cos(i) * 20, y + Functions.Sin(i) * 20, 
									i, Functions.rand(0, 20) / 10f + 1, 1.7f + Functions.rand(5) / 10f);

				new BombEffect2(0, x, y + 96, 0, 0, 3.5f);
				for (int i = 0; i < 360; i += 30)
					new BombEffect2(0, x + Functions.Cos(i) * 20, y + 96 + Functions.Sin(i) * 20, 
									i, Functions.rand(0, 20) / 10f + 1, 1.5f + Functions.rand(5) / 10f);

				throwSplinters(bodyGraphic.X, bodyGraphic.Y, bodyGraphic.Z - 10, spType, 
							   SPL_OFFSET_WIDTH * 3 / 2, SPL_OFFSET_HEIGHT, SPL_SCALE_MIN, 1,
							   25, 32);

				for (int i = 0; i < N_ARMS; i++) {
					float cos, sin;
					cos = Functions.Cos(arms[i].angle);
					sin = Functions.Sin(arms[i].angle);
					// (j - 1) * 32 places seven blasts along the arm direction, from 32 units
					// behind the arm's base (j = 0) to 160 units out (j = 6).
					for (int j = 0; j < 7; j++) {
						new BombEffect2(0, x + armOffsets[i].X + (j - 1) * 32 * cos,
											y + armOffsets[i].Y + (j - 1) * 32 * sin,
											Functions.rand(360), Functions.rand(20) / 10f,
											2.5f + Functions.rand(5) / 10f);
						throwSplinters(x + armOffsets[i].X + (j - 1) * 32 * cos,
									   y + armOffsets[i].Y + (j - 1) * 32 * sin,
									   bodyGraphic.Z - 10, spType,
									   30f, 30f, SPL_SCALE_MIN, SPL_SCALE_MAX,
									   10, 15);
					}
					new BombEffect2(0, x + armOffsets[i].X + 32 * cos,
									y + armOffsets[i].Y + 24 * sin,
									Functions.rand(360), Functions.rand(20) / 10f,
									2.5f + Functions.rand(10) / 10f);
					throwSplinters(x + armOffsets[i].X + 32 * cos,
									   y + armOffsets[i].Y + 24 * sin,
									   bodyGraphic.Z - 10, spType,
									   30f, 30f, SPL_SCALE_MIN, SPL_SCALE_MAX,
									   10, 15);
					Die();
				}

				SoundManager.PlaySE(SoundManager.SEType.Large01);
			}
			waitCounter1++;
		}

		void nop() {

		}

		//本体の座標から、その他のスプライト、およびコリジョンを更新
		void update() {
			// Runs once per pattern step, so timeLimit counts steps; the flash values roll over
			// here before damage can set flashFlag for the new cycle.
			timeLimit--;
			previousFlash = flashFlag;
			flashFlag = false;

			//腕
			for (int i = 0; i < N_ARMS; i++) {
				arms[i].x = x + armOffsets[i].X;
				arms[i].y = y + armOffsets[i].Y;
			}
			//砲座
			for (int i = 0; i < N_TURRETS; i++) {
				turrets[i].x = x + turretOffsets[i].X;
				turrets[i].y = y + turretOffsets[i].Y;
			}
			//中心砲座発射位置
			for (int i = 0; i < N_CNTR_GUNS; i++) {
				centerGunPositions[i].X = x + centerGunOffsets[i].X;
				centerGunPositions[i].Y = y + centerGunOffsets[i].Y;
			}

			updateCols();
			genFlame();
		}

		/// <summary>
		/// Emits flames on every third call (counter 0, 1, 2, then reset), adding emission points
		/// as armor falls below 1830, 1500, 1100, 700 and 300, three at the last threshold.
		/// </summary>
		void genFlame() {
			const float flameSpeed = 6.0f;

			if (flameCounter >= 2) {
				float inten = System.Math.Min(1.2f, (MAX_ARMOR - armor) / MAX_ARMOR * 3) / 2;

				if (armor < 1830) {
					new BombEffect2(0, 0, x - 100, y, bodyGraphic.Z + 3, bodyGraphic.Z + 2,
										 (Functions.rand(10) / 10f - 0.5f) * inten,
										 -flameSpeed * inten,
										 0, inten, 1, BombType.small1);
				}
				if (armor < 1500) {
					new BombEffect2(0, 0, x + 72, y - 28, bodyGraphic.Z + 3, bodyGraphic.Z + 2,
										 (Functions.rand(10) / 10f - 0.5f) * inten,
										 -flameSpeed * inten,
										 0, inten, 1, BombType.small1);
				}
				if (armor < 1100) {
					// Arm points rotate a local offset by the arm angle, (28, -36) for arm 0 and
					// (120, 14) for arm 1, with x = ox·cos − oy·sin and y = ox·sin + oy·cos.
					new BombEffect2(0, 0, x + armOffsets[0].X + 28 * Functions.Cos(arms[0].angle) + -36 * -Functions.Sin(arms[0].angle),
										y + armOffsets[0].Y + 28 * Functions.Sin(arms[0].angle) + -36 * Functions.Cos(arms[0].angle),
										bodyGraphic.Z + 3, bodyGraphic.Z + 2,
										(Functions.rand(10) / 10f - 0.5f) * inten,
										-flameSpeed * inten,
										0, inten, 1, BombType.small1);
				}
				if (armor < 700) {
					new BombEffect2(0, 0, x + armOffsets[1].X + 120 * Functions.Cos(arms[1].angle) + 14 * -Functions.Sin(arms[1].angle),
										y + armOffsets[1].Y + 120 * Functions.Sin(arms[1].angle) + 14 * Functions.Cos(arms[1].angle),
										bodyGraphic.Z + 3, bodyGraphic.Z + 2,
										(Functions.rand(10) / 10f - 0.5f) * inten,
										-flameSpeed * inten,
										0, inten, 1, BombType.small1);
				}
				if (armor < 300) {
					new BombEffect2(0, 0, x + 52, y + 76, bodyGraphic.Z + 3, bodyGraphic.Z + 2,
										 (Functions.rand(10) / 10f - 0.5f) * inten,
										 -flameSpeed * inten,
										 0, inten, 1, BombType.small1);
					new BombEffect2(0, 0, x + 21, y - 33, bodyGraphic.Z + 3, bodyGraphic.Z + 2,
										 (Functions.rand(10) / 10f - 0.5f) * inten,
										 -flameSpeed * inten,
										 0, inten, 1, BombType.small1);
					new BombEffect2(0, 0, x - 33, y + 34, bodyGraphic.Z + 3, bodyGraphic.Z + 2,
										 (Functions.rand(10) / 10f - 0.5f) * inten,
										 -flameSpeed * inten,
										 0, inten, 1, BombType.small1);
				}
				flameCounter = 0;
			}
			else
				flameCounter++;
		}

		//中心部銃座撃ち
		void fireCenterGuns() {
			// Below level 2 the longer Fire overload is used and the muzzles are spread vertically
			// by pair: i / 2 * 20 gives +0 for guns 0–1, +20 for 2–3 and +40 for 4–5.
			for (int i = 0; i < N_CNTR_GUNS; i++) {
				if ((int)GameVariables.Level >= 2)
					Fire(270, bulletVel, EnBulletType.normal, centerGunPositions[i]);
				else
					Fire(270, bulletVel,
						 EnemyBullet.bulletSpritePattern[EnBulletType.normal],
						 bodyGraphic.Z - 1,
						 EnemyBullet.bulletInterval[EnBulletType.normal],
						 EnemyBullet.bulletOmega[EnBulletType.normal],
						 EnemyBullet.bulletSize[EnBulletType.normal],
						 0, new PointF(centerGunPositions[i].X,
									   centerGunPositions[i].Y + i / 2 * 20));
			}
		}

		//画像から座標を更新
		void updateGraphics() {
			// Assigned to onDraw; copies the position to the sprite and passes the flash state to
			// the arms, with sprite pattern 1 as the lit frame.
			bodyGraphic.X = x;
			bodyGraphic.Y = y;

			for (int i = 0; i < N_ARMS; i++)
				arms[i].flashFlag = flashFlag;
			if (flashFlag)
				bodyGraphic.pattern = 1;
			else
				bodyGraphic.pattern = 0;
		}

		//コリジョンを本体の位置から更新
		void updateCols() {
			// Keeps the 128 by 180 box centered on the body.
			bodyCol.CenterX = x;
			bodyCol.CenterY = y;
		}

		void drawCols() {
			Sprite.DrawRect(bodyCol.Rect, Color.White);
		}

		void indicateArmor() {
			armorIndicator.X = sample.clipped.Left + 10;
			// Y is 30 plus half the scaled height, so the gauge grows upward from 30: at full
			// armor the height is 420 and Y is 240.
			armorIndicator.Y = 30 + 420 * armor / MAX_ARMOR / 2;
			armorIndicator.magniY = 420 * armor / MAX_ARMOR;
		}

		/// <summary>
		/// Switches straight to explode without setActPattern, so the time limit can't replace it,
		/// zeroes both arms' armor and adds ef to the score; explode counts from waitCounter1 = 0.
		/// </summary>
		public override void onDestroyed() {
			waitCounter1 = 0;
			actPattern = explode;
			arms[0].armor = arms[1].armor = 0;
			GameVariables.addScore(ef);
		}

		public ColType damage(Collision c) {
			// Hits after armor reaches 0 or after death return NotCollisioned, so onDestroyed and
			// the score award run once.
			if (armor > 0 && deadFlag == false) {
				// A flash is lit only if the previous cycle wasn't flashing, so steady hits blink
				// on alternate cycles.
				if (!previousFlash) {
					flashFlag = true;
				}
				armor -= c.power;
				if (armor <= 0) {
					onDestroyed();
					return ColType.Destroyed;
				}
				return ColType.Damaged;
			}
			return ColType.NotCollisioned;
		}

		public override ColType isCollisioned(Collision c) {
			// Only the body rectangle is tested here; arms and turrets take no hits through this
			// method.
			if (bodyCol.isCollisioned(c)) {
				return damage(c);
			}
			return ColType.NotCollisioned;
		}

		//破壊時処理。スプライトやコリジョンは削除する
		override protected void Die() {
			// Removes the body sprite and both turrets; the arms are not disposed here.
			deadFlag = true;
			bodyGraphic.Dispose();
			for (int i = 0; i < N_TURRETS; i++)
				turrets[i].Dispose();
		}
	}
}
