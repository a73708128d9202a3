/*
 * Drives a boss enemy as a per-call state machine: the action delegate holds the current phase,
 * and each phase advances the shared mover, calls Update, and steps the nested fire controller.
 * Update syncs position, hitboxes, the countdown and damage smoke. Phases run entry (Action1,
 * where hits cause no damage), then cycle Action2, Action3, Action4 and back to Action2 by way of
 * counter. setAction diverts to escape once timeLimit has run out. isCollisioned subtracts armor,
 * and at zero onDestroyed switches to Destroying, which ends in Die; UpdateGraphics, installed as
 * onDraw, copies position and hit-flash state onto the sprites.
 */
using System;
using System.Drawing;
using System.Linq;
using SdlDotNet.Graphics;

namespace sample {
    class Boss1 : Enemy {

        /// <summary>
        /// Decremented once per Update call but checked only in setAction, so an expired limit
        /// takes effect at the next phase change, not immediately.
        /// </summary>
        private int timeLimit = 90 * 60;
        /// <summary>
        /// Holds all guns and turrets; Update pushes the boss position to it each call, and the
        /// current phase chooses which RunMode is called.
        /// </summary>
        private Boss1FireController fcs;

        private Sprite body;
        private Sprite[] wings;
        private PointF[] wingOffsets;
        /// <summary>
        /// Five hitboxes index-matched to rectOffsets: 0 is the body (180 by 190), 1 and 2 sit at X
        /// -116 and +116 (52 by 30), 3 and 4 at X -168 and +168 (42 by 10).
        /// </summary>
        private colRectangle[] rects;
        private PointF[] rectOffsets;

        /// <summary>
        /// flashFlag is set by a damaging hit this cycle; previousFlash keeps last cycle's value so
        /// the flash cannot stay lit two cycles in a row under steady fire.
        /// </summary>
        private bool flashFlag, previousFlash;
        /// <summary>
        /// Phase timer shared by every action; transitions preset it negative (-60, -45) to
        /// lengthen the next Action2, and Destroying reuses it from 0.
        /// </summary>
        private int counter;
        /// <summary>
        /// Cycles 0, 1, 2 in Update, so damage smoke is emitted on every third call.
        /// </summary>
        private int flameCounter;

        private float vx;
        /// <summary>
        /// Latched once armor falls below 300 and never cleared.
        /// </summary>
        private bool isMad;
        private readonly float initialArmor = 1200.0f;
        private Sprite armorIndicator;

        /// <summary>
        /// The only source of position: Update copies mover.Location into x and y, so the boss
        /// moves only in phases that call mover.Update.
        /// </summary>
        private MoveUtility.AccelMoveHelper mover;

        /// <summary>
        /// Places body, wings and hitboxes at (240, 608) and queues one cruise toward (240, 350);
        /// Action1 waits for this cruise to finish.
        /// </summary>
        public Boss1() : base(400, 0) {
            x = 240;
            y = 608;
            body = new Sprite(x, y, 30, Sprite.Boss1Body);
            wingOffsets = new PointF[] { new PointF(-151, -57), new PointF(151, -57) };
            wings = new Sprite[] {
				new Sprite(x + wingOffsets[0].X, y + wingOffsets[0].Y, 30, Sprite.Boss1Parts, 5),
				new Sprite(x + wingOffsets[1].X, y + wingOffsets[1].Y, 30, Sprite.Boss1Parts, 6)
			};
            fcs = new Boss1FireController(x, y, body.Z + 3f, body.Z + 4f);
            rectOffsets = new PointF[] {
                new PointF(0, 5),
                new PointF(-116, -53),
                new PointF(116, -53),
                new PointF(-168, -77),
                new PointF(168, -77)
            };
            rects = new colRectangle[] {
                new colRectangle(new RectangleF(x, y, 180, 190)),
                new colRectangle(new RectangleF(x, y, 52, 30)),
                new colRectangle(new RectangleF(x, y, 52, 30)),
                new colRectangle(new RectangleF(x, y, 42, 10)),
                new colRectangle(new RectangleF(x, y, 42, 10))
            };
            // Centre the hitboxes now so they are correct before the first Update.
            for (int i = 0; i < rects.Length; i++) {
                rects[i].CenterX = x + rectOffsets[i].X;
                rects[i].CenterY = y + rectOffsets[i].Y;
            }
            // The smoke thresholds, mad mode and indicator scaling all compare armor against
            // initialArmor.
            armor = initialArmor;
            // ef is the score added in onDestroyed.
            ef = 100000;
            action = Action1;
            mover = new MoveUtility.AccelMoveHelper(new PointF(x, y));
            mover.Destinations = new MoveUtility.RandomCruiseMove(
                new PointF[] {
                    new PointF(240, 350)
                }, new Size(32, 0), new MoveUtility.AccelMoverParameter(1.5f, 0.02f, 0.02f), 1);

            // モード１へ
            onDraw = UpdateGraphics;
            vx = -1;
        }

        /// <summary>
        /// Entry phase, during which isCollisioned returns NotDamaged. When the cruise ends it
        /// loads an endless two-point cruise and sets counter to -60, so the first Action2 lasts
        /// 540 calls. It assigns action directly, so the time limit is not checked here.
        /// </summary>
        void Action1() {

			mover.Update();

            Update();
            if (mover.AllMoveDone) {
                mover.Destinations = new MoveUtility.RandomCruiseMove(new PointF[]{
					new PointF(200, 380),
					new PointF(280, 380),
				}, new Size(32, 16), new MoveUtility.AccelMoverParameter(1.0f, 0.02f, 0.02f), int.MaxValue);
                counter = -60;

                // モード２へ移行
                action = Action2;
            }
        }

        /// <summary>
        /// Runs RunMode1 every call; at counter 480 it installs a random move around (240, 360) and
        /// resets the controller counters so Action3's attack setup runs again, then requests
        /// Action3.
        /// </summary>
        void Action2() {

			mover.Update();

            Update();
            ++counter;
            fcs.RunMode1();
            if (counter == 480) {
                counter = 0;
                mover.Destinations = new MoveUtility.RandomMove(new MoveUtility.AccelMoverParameter(1, 0.02f, 0.02f), new PointF(240, 360), new Size(60, 20));
                fcs.InitCounters();

                // モード３へ移行
                setAction(Action3);
            }
        }

        /// <summary>
        /// Idles for 45 calls (counter 0 to 44), runs RunMode3 for 255 calls (45 to 299), and at
        /// 300 resets and requests Action4.
        /// </summary>
        void Action3() {

			mover.Update();

            Update();
            if (counter < 45) {
                ++counter;
            } else if (counter < 300) {
                fcs.RunMode3();
                ++counter;
            } else {
                counter = 0;
                fcs.InitCounters();

                // モード４へ移行
                setAction(Action4);
            }
        }

        /// <summary>
        /// Same timing as Action3 but with RunMode2; counter -45 makes the following Action2 last
        /// 525 calls before it reaches 480.
        /// </summary>
        void Action4() {

			mover.Update();

            Update();
            if (counter < 45) {
                ++counter;
            } else if (counter < 300) {
                fcs.RunMode2();
                ++counter;
            } else {
                counter = -45;
                fcs.InitCounters();

                // モード２へ復帰
                setAction(Action2);
            }
        }

        /// <summary>
        /// Removes the boss through Die once the exit cruise finishes; onDestroyed is not called,
        /// so no score is added.
        /// </summary>
        void escape() {

			mover.Update();

            Update();
            if (mover.AllMoveDone) {
                Die();
            }
        }

        /// <summary>
        /// Gate for phase changes after Action1: once timeLimit is 0 or less, the requested phase
        /// is dropped and a fast single cruise toward (x, -140) with escape as the action is
        /// started instead.
        /// </summary>
        void setAction(Action a) {
            if (timeLimit > 0) {
            	action = a;
            } else {
                mover.Destinations = new MoveUtility.RandomCruiseMove(new PointF[]{new PointF(x, -140)}, new Size(16, 0), new MoveUtility.AccelMoverParameter(3.0f, 0.05f, 0.05f), 1);
                action = escape;
            }
        }

		/// <summary>
		/// Death sequence keyed on counter, which onDestroyed resets to 0: blasts at 0, 45, 90 and
		/// 135 at fixed spots around the body, then the large burst at 180, which calls Die.
		/// mover.Update is not called, so Update re-reads a fixed location and the wreck stays put
		/// while its damage smoke continues.
		/// </summary>
		void Destroying() {
			// 爆発
			float splinterScaleMin = 0.5f, splinterScaleMax = 1.0f;
			if (counter == 0) {
				new BombEffect2(0, x - 32, y + 16, 0, 0, 1.6f, 1.1f, BombType.small1);
				new BombEffect2(0, x - 32, y + 16, 0, 0, 1.2f, 1.1f, BombType.small1);
				// Twelve small blasts at random angles on a 12 px circle around the blast point.
				for (int i = 0; i < 12; i++) {
					int a = Functions.rand(360);
					new BombEffect2(0, x - 32+12*Functions.Cos(a), y + 16+12*Functions.Sin(a), a, Functions.rand(25) / 10.0f + 0.5f, Functions.rand(6) / 10.0f + 1.0f, 1, BombType.small1);
				}
				SoundManager.PlaySE(SoundManager.SEType.Middle01);
				throwSplinters(x - 32, y + 16, body.Z + 10, spType, 40, 40, splinterScaleMin, splinterScaleMax, 10, 15);
			} else if (counter == 45) {
				new BombEffect2(0, x + 80, y - 32, 0, 0, 1.6f, 1.1f, BombType.small1);
				new BombEffect2(0, x + 80, y - 32, 0, 0, 1.2f, 1.1f, BombType.small1);
				for (int i = 0; i < 12; i++) {
					int a = Functions.rand(360);
					new BombEffect2(0, x + 80 + 12 * Functions.Cos(a), y - 32 + 12 * Functions.Sin(a), a, Functions.rand(25) / 10.0f +0.5f, Functions.rand(6) / 10.0f + 1.0f, 1, BombType.small1);
				}
				SoundManager.PlaySE(SoundManager.SEType.Middle01);
				throwSplinters(x + 80, y - 32, body.Z + 10, spType, 40, 40, splinterScaleMin, splinterScaleMax, 10, 15);
			} else if (counter == 90) {
				new BombEffect2(0, x + 16, y + 32, 0, 0, 1.6f, 1.1f, BombType.small1);
				new BombEffect2(0, x + 16, y + 32, 0, 0, 1.2f, 1.1f, BombType.small1);
				for (int i = 0; i < 12; i++) {
					int a = Functions.rand(360);
					new BombEffect2(0, x + 16 + 12 * Functions.Cos(a), y + 32 + 12 * Functions.Sin(a), a, Functions.rand(25) / 10.0f + 0.5f, Functions.rand(6) / 10.0f + 1.0f, 1, BombType.small1);
				}
				SoundManager.PlaySE(SoundManager.SEType.Middle01);
				throwSplinters(x + 16, y + 32, body.Z + 10, spType, 40, 40, splinterScaleMin, splinterScaleMax, 10, 15);
			} else if (counter == 135) {
				new BombEffect2(0, x - 108, y - 60, 0, 0, 1.5f, 1.1f, BombType.small1);
				new BombEffect2(0, x - 108, y - 60, 0, 0, 1.2f, 1.1f, BombType.small1);
				for (int i = 0; i < 12; i++) {
					int a = Functions.rand(360);
					new BombEffect2(0, x - 108 + 12 * Functions.Cos(a), y - 60 + 12 * Functions.Sin(a), a, Functions.rand(25) / 10.0f + 0.5f, Functions.rand(6) / 10.0f + 1.0f, 1, BombType.small1);
				}
				SoundManager.PlaySE(SoundManager.SEType.Middle01);
				throwSplinters(x - 108, y - 60, body.Z + 10, spType, 40, 40, splinterScaleMin, splinterScaleMax, 10, 15);
			} else if (counter == 180) {
				new BombEffect2(0, 0, x, y, 50, 40, 0, 0, 0.1f, 1.8f, 1.1f, BombType.small1);
				new BombEffect2(0, x, y + 40, 0, 0, 1.5f, 1.1f, BombType.small1);
				new BombEffect2(0, 0, x, y, 50, 40, 0, 0, 1.5f, 2.4f, 1.2f, BombType.small1);

				// Eight spokes at i * 360 / 8 (0, 45, ..., 315 degrees), each at a random distance
				// of at least 30 px, with effects whose speed is proportional to that distance.
				for (int i = 0; i < 8; i++) {
					int a = i * 360 / 8;
					float dist = Functions.rand(400) / 10.0f + 30.0f;
					new BombEffect2(0, x + dist * Functions.Cos(a), y + dist * Functions.Sin(a), a, dist * 0.05f, 1.4f, 1.1f, BombType.small1);
					new BombEffect2(0, x + dist * Functions.Cos(a), y + dist * Functions.Sin(a), a, dist * 0.05f, 1.1f, 1.1f, BombType.small1);
					new BombEffect2(0, x + dist * Functions.Cos(a), y + dist * Functions.Sin(a), a, dist * 0.04f, 1.4f, 1.1f, BombType.small1);
					new BombEffect2(0, x + dist * Functions.Cos(a), y + dist * Functions.Sin(a), a, dist * 0.04f, 1.1f, 1.1f, BombType.small1);
					new BombEffect2(0, x + dist * Functions.Cos(a), y + dist * Functions.Sin(a), a, dist * 0.03f, 1.4f, 1.1f, BombType.small1);
					new BombEffect2(0, x + dist * Functions.Cos(a), y + dist * Functions.Sin(a), a, dist * 0.03f, 1.1f, 1.1f, BombType.small1);
				}

				// 小爆発を輪を描くように出して、断末魔感を演出
				float k = 0;
				// Each of the 11 rings stacks 12 effects with delay j * 3 and growing speed and
				// scale; k grows by 20 plus a random amount, so the rings land at uneven angles.
				for (int i = 0; i < 11; i++) {
					for (int j = 0; j < 12; j++) {
						new BombEffect2(j * 3, x + 32 * Functions.Cos((int)k), y + 32 * Functions.Sin((int)k), (int)k, 3 + j * 0.3f, 0.5f + j / 16.0f);
					}
					k += 20 + Functions.rand(40);

				}
				SoundManager.PlaySE(SoundManager.SEType.Large01);
				throwSplinters(x, y, body.Z - 10, spType, 80, 50, splinterScaleMin, 1, 45, 60);

                Die();
			}

			Update();
			++counter;
		}

        /// <summary>
        /// Splinter kinds passed to every throwSplinters call in Destroying.
        /// </summary>
        Splinter.Type[] spType = {
			Splinter.Type.LargeRed, Splinter.Type.LargeGray,
			Splinter.Type.MiddleRed, Splinter.Type.MiddleGray, Splinter.Type.MiddleDarkGray,
			Splinter.Type.Pipe
		};

        /// <summary>
        /// Bookkeeping shared by every phase. Position is read from mover first, so the fire
        /// controller and hitboxes use this call's location.
        /// </summary>
        void Update() {
            x = mover.Location.X;
            y = mover.Location.Y;
            fcs.UpdatePosition(x, y);
            UpdateCollision();

			--timeLimit;

            // Mad mode shortens gun intervals, speeds up the turrets and widens the fan and burst
            // patterns in the controller.
            if ((!isMad) && (armor < 300)) {
                isMad = true;
                fcs.OnMadMode();
            }

            // Smoke sources are cumulative with damage: one below 850, a second below 600, a third
            // below 450, and four more below 300, so seven puffs go out per emission. r grows with
            // damage and is capped at 0.6; for example, armor 800 gives (1200 - 800) / 1200 * 3 =
            // 1.0, so r = 0.5 and the upward speed is -3.
            if (flameCounter == 2) {
                if (armor < 850) {
                    float r = Math.Min(1.2f, (initialArmor - armor) / initialArmor * 3) / 2.0f;
                    new BombEffect2(0, 0,
						x - 64, y - 36, body.Z + 2, body.Z + 1,
						(Functions.rand(10) / 10.0f - 0.5f) * r, -6 * r, 0, r, 1, BombType.small1);
                }
                if (armor < 600) {
                    float r = Math.Min(1.2f, (initialArmor - armor) / initialArmor * 2.5f) / 2.0f;
                    new BombEffect2(0, 0,
						x + rectOffsets[2].X, y + rectOffsets[2].Y + 48, body.Z + 2, body.Z + 1,
						(Functions.rand(10) / 10.0f - 0.5f) * r, -6 * r, 0, r, 1, BombType.small1);
                }
                if (armor < 450) {
                    float r = Math.Min(1.2f, (initialArmor - armor) / initialArmor * 1.8f) / 2.0f;
                    new BombEffect2(0, 0,
						x - 12, y - 80, body.Z + 2, body.Z + 1,
						(Functions.rand(10) / 10.0f - 0.5f) * r, -6 * r, 0, r, 1, BombType.small1);
                }
                if (armor < 300) {
                    float r = Math.Min(1.2f, (initialArmor - armor) / initialArmor * 1.6f) / 2.0f;
                    new BombEffect2(0, 0,
						x + 4, y + 60, body.Z + 10, body.Z + 9,
						(Functions.rand(10) / 10.0f - 0.5f) * r, -6 * r, 0, r, 1, BombType.small1);

                    new BombEffect2(0, 0, x + 64, y - 40, body.Z + 2, body.Z + 1,
						(Functions.rand(10) / 10.0f - 0.5f) * r, -6 * r, 0, r, 1, BombType.small1);
                    new BombEffect2(0, 0, x - 108, y - 42, body.Z + 2, body.Z + 1,
						(Functions.rand(10) / 10.0f - 0.5f) * r, -6 * r, 0, r, 1, BombType.small1);
                    new BombEffect2(0, 0, x + 108, y - 36, body.Z + 2, body.Z + 1,
						(Functions.rand(10) / 10.0f - 0.5f) * r, -6 * r, 0, r, 1, BombType.small1);
                }
                flameCounter = 0;
            } else {
                flameCounter++;
            }
        }

        /// <summary>
        /// Body pattern 1 and wing patterns 7 and 8 are the hit-flash frames; 0, 5 and 6 are the
        /// normal frames.
        /// </summary>
        void UpdateGraphics() {
            body.X = (int)x;
            body.Y = (int)y;
            for (int i = 0; i < wings.Length; i++) {
                wings[i].X = (int)(x + wingOffsets[i].X);
                wings[i].Y = (int)(y + wingOffsets[i].Y);
            }
            body.pattern = flashFlag ? 1 : 0;
            wings[0].pattern = flashFlag ? 7 : 5;
            wings[1].pattern = flashFlag ? 8 : 6;
        }

        /// <summary>
        /// Called at the start of each Update: it moves the flash state into previousFlash and
        /// clears it, so only hits after this point light the flash.
        /// </summary>
        void UpdateCollision() {
            previousFlash = flashFlag;
            flashFlag = false;
            for (int i = 0; i < rects.Length; i++) {
                rects[i].CenterX = x + rectOffsets[i].X;
                rects[i].CenterY = y + rectOffsets[i].Y;
            }
        }

        /// <summary>
        /// Bar height is proportional to remaining armor: full armor gives magniY 420 centred at Y
        /// 240, and half armor gives 210 centred at 135.
        /// </summary>
        void indicateArmor() {
            armorIndicator.X = sample.clipped.Left + 10;
            armorIndicator.Y =30 + 420 * armor / initialArmor / 2;
            armorIndicator.magniY = 420 * armor / initialArmor;
        }

        void DrawRects() {
            foreach (colRectangle r in rects) {
                Sprite.DrawRect(r.Rect, Color.White);
            }
        }

        /// <summary>
        /// Switches to Destroying and stops the weapons so nothing fires during the death sequence;
        /// counter restarts the explosion timeline at 0.
        /// </summary>
        public override void onDestroyed() {
            action = Destroying;
            fcs.Stop();
            counter = 0;
            GameVariables.addScore(ef);
        }

        /// <summary>
        /// Tests hitboxes in order and returns at the first hit, so a shot overlapping several
        /// boxes deals damage once. It ignores all hits during Destroying or after death, and
        /// during Action1 it reports a hit without reducing armor.
        /// </summary>
        public override ColType isCollisioned(Collision c) {
            if (action != Destroying && !deadFlag) {
                foreach (colRectangle r in rects) {
                    if (r.isCollisioned(c)) {
                        if (action != Action1) {
                            if (!previousFlash) flashFlag = true;
                            armor -= c.power;
                            if (armor <= 0) {
                                onDestroyed();
                                return ColType.Collisioned;
                            } else {
                                return ColType.Damaged;
                            }
                        } else {
                            return ColType.NotDamaged;
                        }
                    }
                }
            }
            return ColType.NotCollisioned;
        }

        /// <summary>
        /// Frees the body, wings and every weapon sprite, then sets deadFlag, which also makes
        /// isCollisioned ignore further hits.
        /// </summary>
        protected override void Die() {
            body.Dispose();
            foreach (Sprite s in wings) {
                s.Dispose();
            }
            fcs.Destroy();
            deadFlag = true;
        }

        /// <summary>
        /// Owns four covered guns and two turrets placed by offsets from the boss centre. Each
        /// RunMode call advances one attack pattern's counters; InitCounters must run between
        /// modes, because counter2 == 0 is what triggers each pattern's one-time setup.
        /// </summary>
        class Boss1FireController {
            EnemyTurret[] turrets;
            PointF[] turretOffsets;
            CoveredGun[] covers;
            PointF[] coverOffsets;

            /// <summary>
            /// counter2 is 0 until a covered attack has run its setup; CoveredAttack3 also uses it
            /// as its timeline.
            /// </summary>
            int counter1, counter2;
            float gunBulletVel = Enemy.nBulletVel;
            float cannonBulletVel = Enemy.lBulletVel;
            float direction;
            int[] tCounters, gCounters;
            /// <summary>
            /// Per-gun fire intervals, index-matched to covers and gCounters.
            /// </summary>
            int[] gFireIntervals;

            bool isMadMode = false;

            public Boss1FireController(float x, float y, float coverZ, float turretZ) {
                coverOffsets = new PointF[] {
                    new PointF(-86, -5),
                    new PointF(-86, -18),
                    new PointF(86, -5),
                    new PointF(86, -18)
                };
                // Guns 0 and 1 sit on the left (X -86), and guns 2 and 3 on the right (X +86).
                covers = new CoveredGun[4];
                gCounters = new int[4];
                for (int i = 0; i < covers.Length; i++) {
                    covers[i] = new CoveredGun(
                        new Sprite(x + coverOffsets[i].X, y + coverOffsets[i].Y, coverZ, Sprite.Boss1Parts, 1),
                        4, 5, EnBulletType.normal, 5, 0);
                }
                turrets = new EnemyTurret[2];
                tCounters = new int[4];
                turretOffsets = new PointF[] {
                    new PointF(-39, -17),
                    new PointF( 40, -17)
                };
                for (int i = 0; i < turrets.Length; i++) {
                    // Each turret has two barrels at (60, 8) and (60, -8), rotates only within
                    // -180 to 0, and starts at -90.
                    turrets[i] = new EnemyTurret(
                        new Sprite(x + turretOffsets[i].X, y + turretOffsets[i].Y, turretZ, Sprite.Boss1Parts),
                        new PointF[] { new PointF(60, 8), new PointF(60, -8) },EnBulletType.large, false,
                        new Range<float>(-180, 0));
                    turrets[i].Angle = -90;
                    turrets[i].DefaultOmega = 0.8f;
                }
                InitCounters();
                // Intervals 60 and 65 alternate, so the two guns on each side drift out of step.
                gFireIntervals = new int[] { 60, 65, 60, 65 };
            }

            /// <summary>
            /// Whenever turret 0 is not in the Stop rotation state, both turrets get
            /// SetAutoAiming(0) each call; the turret cadence depends on mad mode.
            /// </summary>
            public void RunMode1() {
                if (turrets[0].RotationState != EnemyTurret.State.Stop) {
                    for (int i = 0; i < turrets.Length; i++) {
                        turrets[i].SetAutoAiming(0);
                    }
                }
                if (!isMadMode) {
                    TurretAttack1();
                } else {
                    TurretAttack2();
                }
                CoveredAttack1();
            }

            public void RunMode2() {
                if (turrets[0].RotationState != EnemyTurret.State.Stop) {
                    for (int i = 0; i < turrets.Length; i++) {
                        turrets[i].SetAutoAiming(0);
                    }
                }
                if (!isMadMode) {
                    TurretAttack1();
                } else {
                    TurretAttack2();
                }
                CoveredAttack2();
            }

            /// <summary>
            /// Sends both turrets back to -90 whenever turret 0 reports Stop, and fires only the
            /// aimed covered bursts.
            /// </summary>
            public void RunMode3() {
                if (turrets[0].RotationState == EnemyTurret.State.Stop) {
                    for (int i = 0; i < turrets.Length; i++) {
                        turrets[i].RotateTo(-90);
                    }
                }
                CoveredAttack3();
            }

            /// <summary>
            /// Shortens the CoveredAttack1 intervals to 50 and 55; isMadMode also selects
            /// TurretAttack2, adds guns 1 and 3 to the CoveredAttack2 fan, and adds one shot to
            /// each CoveredAttack3 burst.
            /// </summary>
            public void OnMadMode() {
                isMadMode = true;
                gFireIntervals[0] = 50;
                gFireIntervals[1] = 55;
                gFireIntervals[2] = 50;
                gFireIntervals[3] = 55;
            }

            /// <summary>
            /// After InitCounters sets the count to 30, the first shot comes on the 51st call and
            /// then one every 81 calls, since the count runs from 0 to 80.
            /// </summary>
            private void TurretAttack1() {
                if (tCounters[0] >= 80) {
                    turrets[0].Fire(cannonBulletVel);
                    tCounters[0] = 0;
                } else {
                    tCounters[0]++;
                }
                if (tCounters[1] >= 80) {
                    turrets[1].Fire(cannonBulletVel);
                    tCounters[1] = 0;
                } else {
                    tCounters[1]++;
                }
            }

            /// <summary>
            /// The first call after InitCounters closes every cover and sets fireInterval to 0;
            /// after that each gun fires when its count reaches its interval, for example every 61
            /// calls for an interval of 60.
            /// </summary>
            private void CoveredAttack1() {
                if (counter2 == 0) {
                    foreach (CoveredGun g in covers) {
                        g.ForceClose();
                        g.fireInterval = 0;
                    }
                    counter2++;
                }
                for (int i = 0; i < covers.Length; i++) {
                    if (gCounters[i] >= gFireIntervals[i]) {
                        covers[i].Fire(gunBulletVel);
                        gCounters[i] = 0;
                    } else {
                        gCounters[i]++;
                    }
                }
            }

            /// <summary>
            /// Fires once per InitCounters: a fan of 13 shots (direction 0 to 180 in steps of 15),
            /// with gun 0 covering 180 to 360 and gun 2 covering 0 to -180. Later calls do nothing,
            /// even though Action4 keeps calling it for 255 calls.
            /// </summary>
            private void CoveredAttack2() {
                if (counter2 == 0) {
                    direction = 0;
                    foreach (CoveredGun g in covers) {
                        g.ForceClose();
                        g.fireInterval = 10;
                    }
                    direction = 0;
                    while (direction <= 180) {
                        covers[0].Fire(gunBulletVel, 180 + direction);
                        covers[2].Fire(gunBulletVel, -direction);
                        if (isMadMode) {
                            covers[1].Fire(gunBulletVel, -direction);
                            covers[3].Fire(gunBulletVel, 180 + direction);
                        }
                        direction += 15;
                    }
                    counter2++;
                }
            }

            /// <summary>
            /// Setup jumps counter2 to 10, so the bursts from guns 0, 2, 1 and 3 fall on calls 51,
            /// 101, 151 and 201. Action3 makes 255 calls, so all four fire, with spreads of 5, 10,
            /// 15 and 30.
            /// </summary>
            private void CoveredAttack3() {
                int times = isMadMode ? 5 : 4;
                if (counter2 == 0) {
                    foreach (CoveredGun g in covers) {
                        g.ForceClose();
                        g.fireInterval = isMadMode ? 6 : 8;
                    }
                    counter2 = 10;
                }
                switch (counter2) {
                    case 60:
                        Fire(0, times, 5);
                        break;
                    case 110:
                        Fire(2, times, 10);
                        break;
                    case 160:
                        Fire(1, times, 15);
                        break;
                    case 210:
                        Fire(3, times, 30);
                        break;
                    default:
                        break;
                }
                counter2++;
            }

            private void Fire3Way(int times, int index) {
                for (int i = 0; i < times; i++) {
                    covers[index].FireNway(Functions.Atan(
                        MyShip.point.Y - covers[index].y,
                        MyShip.point.X - covers[index].x),
                        gunBulletVel, 3, 20 + i * 5);
                }
            }

            /// <summary>
            /// Aims at the player from gun index, then offsets each of the times shots by
            /// rand((int)errorRange) - errorRange / 2; with errorRange 10 that is rand(10) - 5.
            /// </summary>
            private void Fire(int index, int times, float errorRange) {
                CoveredGun g = covers[index];
                Angle ba = new Angle(Functions.Atan(MyShip.point.Y - g.y, MyShip.point.X - g.x));
                for (int i = 0; i < times; i++) {
                    Angle a = new Angle(ba.Value + Functions.rand((int)errorRange) - errorRange / 2);
                    g.Fire(gunBulletVel, a.Value);
                }
            }

            /// <summary>
            /// Faster cadence for mad mode: the first shot comes on the 36th call after
            /// InitCounters, then one every 66 calls.
            /// </summary>
            private void TurretAttack2() {
                if (tCounters[0] >= 65) {
                    turrets[0].Fire(cannonBulletVel);
                    tCounters[0] = 0;
                } else {
                    tCounters[0]++;
                }
                if (tCounters[1] >= 65) {
                    turrets[1].Fire(cannonBulletVel);
                    tCounters[1] = 0;
                } else {
                    tCounters[1]++;
                }
            }

            /// <summary>
            /// tCounters restart at 30 rather than 0 so the first turret shot comes sooner;
            /// counter2 = 0 rearms the setup step of each covered attack.
            /// </summary>
            public void InitCounters() {
                for (int i = 0; i < gCounters.Length; i++) {
                    gCounters[i] = 0;
                }
                for (int i = 0; i < tCounters.Length; i++) {
                    tCounters[i] = 30;
                }
                counter1 = counter2 = 0;
            }

            public void UpdatePosition(float x, float y) {
                UpdateCovers(x, y);
                UpdateTurrets(x, y);
            }

            void UpdateTurrets(float x, float y) {
                for (int i = 0; i < turrets.Length; i++) {
                    turrets[i].x = x + turretOffsets[i].X;
                    turrets[i].y = y + turretOffsets[i].Y;
                }
            }

            void UpdateCovers(float x, float y) {
                for (int i = 0; i < covers.Length; i++) {
                    covers[i].x = x + coverOffsets[i].X;
                    covers[i].y = y + coverOffsets[i].Y;
                }
            }

            public void Stop() {
                for (int i = 0; i < covers.Length; i++) {
                    covers[i].ForceClose();
                }
                for (int i = 0; i < turrets.Length; i++) {
                    turrets[i].Stop();
                }
            }

            /// <summary>
            /// Frees all gun and turret sprites; used only from Boss1.Die.
            /// </summary>
            public void Destroy() {
                foreach (CoveredGun g in covers) {
                    g.Dispose();
                }
                foreach (EnemyTurret t in turrets) {
                    t.Dispose();
                }
            }
        }

    }
}
