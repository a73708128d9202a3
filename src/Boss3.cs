/*
 * Runs a three-phase boss enemy made of many sprites and collision boxes, all placed relative to
 * one x,y position. Each frame Step moves that position through an ActMove helper and pins the
 * turrets to it. It then places the front guns, advances the Boss3FCS fire-control timers, runs
 * the current attack action from an ActionManager, emits damage flames and re-centres the
 * collision boxes; UpdateGraphics, installed as onDraw, syncs every sprite. All nested actions
 * reach the boss through one static master reference set in the constructor. Damage drives the
 * fight forward through the action groups.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using SdlDotNet;

namespace sample
{
	class Boss3 : Enemy
	{
		/// <summary>
		/// First is the full body, where all collision boxes and turrets are active; ActChangeState
		/// sets Changing on entry and Second partway through, after which the front parts,
		/// primaries and front guns are gone.
		/// </summary>
		enum State
		{
			First, Changing, Second
		}
		const int frontPartAboveOffsetY = -72;
		/// <summary>
		/// Both front-part offsets are measured from y, so the lower part sits 25 pixels beyond the
		/// upper one.
		/// </summary>
		const int frontPartBelowOffsetY = -72 - 25;
		/// <summary>
		/// Multiplies normArmPos, which runs from 0 to 1, so the side pods and their collision
		/// boxes move out by up to 124 extra pixels.
		/// </summary>
		const int armPosFactor = 124;
		const int sidepodBaseOffsetX = 120;
		const int gunPosFactor = 40;
		/// <summary>
		/// Stays 0 through the first phase; ActChangeState raises it by 0.01 per frame until it is
		/// clamped at 1, about 100 frames of arm extension.
		/// </summary>
		private float normArmPos;
		/// <summary>
		/// Distance from the front-gun rotation centre to each gun, 72 + 96 = 168, used both to
		/// place gun sprites and to spawn front-gun bullets.
		/// </summary>
		const float frontgunRadius = 72 + 96;
		/// <summary>
		/// Starts at 1, so the arm guns sit 40 pixels from y; ActChangeState lowers it by 0.03 per
		/// frame to 0 once the arms are fully out.
		/// </summary>
		private float normGunPos = 1.0f;
		/// <summary>
		/// FireEmbeddedGuns reads character i of a command as the order for embedded gun i, firing
		/// only where it finds '+'; TestAct with actNum 10 picks one of these strings at random.
		/// </summary>
		private static string[] embeddedGunCommands = new string[]{
			"+--++-+-+--+-++--+-+-+-+",
			"++--++-+-+-++--+-++-+--+",
			"-+-+-+-++-+-++-+-+-+--++",
			"-++-+-++-+-++--+-+-+-++-",
			"+-++-+-+--++-+--+-+-+-+-",
			"+--++-+-++--+-++-+-+-+-+",
			"-+--++-+-+--++--+-+-++-+",
			"++-++-++-++-++-++-++-+--",
		};
		/// <summary>
		/// Splinter kinds passed to throwSplinters for the state-change and destruction explosions.
		/// </summary>
		Splinter.Type[] spType = new Splinter.Type[]{
			Splinter.Type.LargeBlue, Splinter.Type.LargeGray, Splinter.Type.MiddleBlue, Splinter.Type.MiddleDarkGray, Splinter.Type.MiddleGray, Splinter.Type.Pipe
		};
		/// <summary>
		/// Damage returns NotDamaged while this is set; ActMoveIn clears it when it terminates, and
		/// ActChangeState sets it again for the whole transition.
		/// </summary>
		bool invincible = true;
		float initialArmor = 1280.0f;
		/// <summary>
		/// Crossing below this in the First state triggers the phase change, so 1280 - 280 = 1000
		/// points of damage end the first phase.
		/// </summary>
		float changeStateThreshold = 280.0f;
		const int movableRegionCenterX = 480 / 2;
		const int movableRegionCenterY = 380;
		const int movableRegionWidth = 240;
		const int movableRegionHeight = 70;
		/// <summary>
		/// With centre 240 and width 240 the region runs from 120 to 360; integer halving of the
		/// height 70 gives 35, so Below is 345 and Above is 415, with Above the larger y.
		/// </summary>
		const int movableRegionLeft = movableRegionCenterX - movableRegionWidth / 2;
		const int movableRegionRight = movableRegionCenterX + movableRegionWidth / 2;
		const int movableRegionAbove = movableRegionCenterY + movableRegionHeight / 2;
		const int movableRegionBelow = movableRegionCenterY - movableRegionHeight / 2;
		Sprite bodyGraphic;
		Sprite frontPartAbove, frontPartBelow;
		/// <summary>
		/// Index 0 is the left pod and index 1 the right pod, matching the sign used in
		/// UpdateGraphics.
		/// </summary>
		Sprite[] sidepodGraphics;
		/// <summary>
		/// Twelve arm segments with even indices on the left and odd on the right; each arm gun
		/// shares its segment's X.
		/// </summary>
		Sprite[] armGraphics, armGunGraphics;
		Sprite[] armShadow;
		Sprite[] frontgunGraphics;
		/// <summary>
		/// Parallel to collisionOffsets: UpdateCols treats boxes 4 to 6 as following the left pod,
		/// 7 to 9 the right pod and 10 and 11 the arm guns; boxes from numBodyCollisions upward are
		/// tested only in the First state.
		/// </summary>
		colRectangle[] collisions;
		Size[] collisionOffsets;
		/// <summary>
		/// Pattern numbers inside the Boss3A sheet; adding partABlinkOffset selects the flashing
		/// variant of the body and pod patterns.
		/// </summary>
		const int bodyPatIndx = 0;
		const int leftPodPatIndx = 1;
		const int rightPodPatIndx = 2;
		const int leftArmPatIndx = 3;
		const int rightArmPatIndx = 4;
		const int leftBigGunPatIndx = 5;
		const int rightBigGunPatIndx = 6;
		const int frontGunPatIndx = 7;
		const int turretPatIndx = 8;
		const int bigTurretPatIndx = 9;
		const int partABlinkOffset = 10;
		/// <summary>
		/// Pattern numbers inside the Boss3B sheet for the front parts, whose flashing variants are
		/// partBBlinkOffset further on.
		/// </summary>
		const int frontpartAbovePatIndx = 0;
		const int frontpartBelowPatIndx = 1;
		const int partBBlinkOffset = 2;
		readonly int numBodyCollisions;
		State state;
		ActionManager actManager;
		/// <summary>
		/// Damage only sets flashFlag when the previous frame did not flash, so a stream of hits
		/// blinks on alternate frames instead of staying lit.
		/// </summary>
		bool previousFlash;
		bool flashFlag;
		bool testflag;
		/// <summary>
		/// Index i of each turret array pairs with the same index in its offset array; secondary
		/// offsets are relative to the side pods, primary offsets to x,y.
		/// </summary>
		EnemyTurret[] primaries;
		PointF[] primaryTurretOffsets;
		EnemyTurret[] secondaries;
		PointF[] secondaryTurretOffsets;
		/// <summary>
		/// Holds the angle Boss3FCS computes; UpdateFrontGunPositions reads it to place the gun
		/// sprites.
		/// </summary>
		float frontgunAngle;
		int numFrontguns;
		float frontgunInterval;
		PointF frontgunRotateCenterOffset;
		ActMove mover;
		Boss3FCS fcs;
		/// <summary>
		/// Four parallel arrays indexed by flame number: whether the flame is lit, its offset from
		/// x,y, its frame timer and the armor level below which it lights.
		/// </summary>
		bool[] damageFlameOn;
		PointF[] damageFlamePositions;
		int[] blowTimers;
		float[] damageFlameArmorThreshold;
		Sprite armorIndicator;
		/// <summary>
		/// The order of construction matters: fcs copies the turrets and front-gun settings, and
		/// the action constructors read master, so those must all exist before fcs and actManager
		/// are built.
		/// </summary>
		public Boss3()
			: base(300, 0)
		{
			x = 180;
			// The start lies well beyond the movable region; ActMoveIn brings the boss to (240,
			// 400) before it can be damaged.
			y = 736;
			bodyGraphic = new Sprite(x, y, 30, Sprite.Boss3A, bodyPatIndx);

			sidepodGraphics = new Sprite[]{
				new Sprite(x - sidepodBaseOffsetX, y, 30, Sprite.Boss3A, leftPodPatIndx),
				new Sprite(x + sidepodBaseOffsetX, y, 30, Sprite.Boss3A, rightPodPatIndx),
			};
			frontPartAbove = new Sprite(x, y + frontPartAboveOffsetY, 31, Sprite.Boss3B, frontpartAbovePatIndx);
			frontPartBelow = new Sprite(x, y + frontPartBelowOffsetY, 30, Sprite.Boss3B, frontpartBelowPatIndx);

			armGraphics = new Sprite[12];
			armGunGraphics = new Sprite[12];
			for (int i = 0; i < 12; i++)
			{
				// Integer division gives segment 0 a factor of -(2 + 6) = -8 and Z 22, and segment
				// 11 a factor of -(2 + 0) = -2 and Z 28, so segments further out are drawn above
				// the inner ones.
				int zPositionFactor = -(2 + (12 - i) / 2);
				armGraphics[i] = new Sprite(x, y, 30 + zPositionFactor, Sprite.Boss3A, i % 2 == 0 ? leftArmPatIndx : rightArmPatIndx);
				// Arm guns sit 7 Z units below their arm segment.
				armGunGraphics[i] = new Sprite(armGraphics[i].X, armGraphics[i].Y, armGraphics[i].Z - 7, Sprite.Boss3A, i % 2 == 0 ? leftBigGunPatIndx : rightBigGunPatIndx);
				// The innermost pair of arm guns is hidden for the whole fight.
				if (i < 2)
				{
					armGunGraphics[i].Visible = false;
				}
			}
			// Two translucent black bars used as arm shadows; UpdateGraphics positions them.
			armShadow = new Sprite[]{new Sprite(x, y, 29, Sprite.WhitePlain, 0){Red = 0, Green = 0, Blue = 0, magniX = 6, magniY = 58, Alpha = 0.4f},
				new Sprite(x, y, 29, Sprite.WhitePlain, 0){Red = 0, Green = 0, Blue = 0, magniX = 6, magniY = 58, Alpha = 0.4f}};

			collisionOffsets = new Size[]{
				new Size(0, -56), new Size( 0, 16), new Size(0	, -90), new Size( 0, 0), new Size(-139, 28),
				new Size(-100 , 44), new Size( -118,  -16), new Size( 139 , 28), new Size( 100,  44),
				new Size( 118 , -16), new Size( 0 , -2), new Size( 0 , -2), new Size( 0,  -52), new Size(0,  -84),
				new Size( 0,  -116), 
			};

			// Sizes here pair by index with collisionOffsets; the X and Y given are overwritten by
			// the centring loop below.
			collisions = new colRectangle[]{
				 new colRectangle(new RectangleF(x, y, 64, 32)), new colRectangle(new RectangleF(x, y, 160, 96)), 
				 new colRectangle(new RectangleF(x, y, 16, 24)), new colRectangle(new RectangleF(x, y, 0, 50)),
				 new colRectangle(new RectangleF(x, y, 38, 56)), new colRectangle(new RectangleF(x, y, 40, 88)),
				 new colRectangle( new RectangleF(x, y, 60, 32)), new colRectangle(new RectangleF(x, y, 38, 56)),
				 new colRectangle(new RectangleF(x, y, 40, 88)), new colRectangle(new RectangleF(x, y, 60, 32)),
				 new colRectangle(new RectangleF(x, y, 124, 60)), new colRectangle( new RectangleF(x, y, 124, 60)),
				 new colRectangle(new RectangleF(x, y, 256, 32)), new colRectangle(new RectangleF(x, y, 192, 32)),
				 new colRectangle(new RectangleF(x, y, 128, 32)),
			};
			// Only the first 12 boxes count outside the First state, dropping boxes 12 to 14 that
			// lie over the front part.
			numBodyCollisions = 12;
			for (int i = 0; i < collisions.Length; i++)
			{
				collisions[i].CenterX = x + collisionOffsets[i].Width;
				collisions[i].CenterY = y + collisionOffsets[i].Height;
			}

			primaries = new EnemyTurret[2];
			primaryTurretOffsets = new PointF[]{
				new PointF(-64, -52), new PointF(64, -52)
			};
			for (int i = 0; i < 2; i++)
			{
				// Primary turrets fire large bullets from two barrels and are constructed with an
				// angle range of 210 to 330.
				primaries[i] = new EnemyTurret(new Sprite(x + primaryTurretOffsets[i].X, y + primaryTurretOffsets[i].Y, frontPartAbove.Z + 1, Sprite.Boss3A, bigTurretPatIndx, false),
					new PointF[]{
						 new PointF(35, -8), new PointF(35, 8), 
					},
					EnBulletType.large, false, new Range<float>(210, 330));
				primaries[i].Angle = 270;
			}
			secondaries = new EnemyTurret[2];
			secondaryTurretOffsets = new PointF[]{
				new PointF(14, 6), new PointF(-14, 6)
			};
			for (int i = 0; i < 2; i++)
			{
				// Secondary turrets are placed from the side pods so they follow the pods as the
				// arms extend.
				secondaries[i] = new EnemyTurret(new Sprite(sidepodGraphics[i].X + secondaryTurretOffsets[i].X, sidepodGraphics[i].Y + secondaryTurretOffsets[i].Y, sidepodGraphics[i].Z + 1, Sprite.Boss3A, turretPatIndx, false),
					new PointF[]{
						new PointF(30, 5), new PointF(30, -5)
					},
					EnBulletType.normal, false);
				secondaries[i].Angle = 270;
			}
			// All three listed levels set the same values; a level not listed leaves numFrontguns
			// at 0 and so creates no front guns.
			switch (GameVariables.Level)
			{
				case GameLevel.Easy:
					frontgunAngle = 270;
					numFrontguns = 5;
					frontgunInterval = 15; 
					break;
				case GameLevel.Normal:
					frontgunAngle = 270;
					numFrontguns = 5;
					frontgunInterval = 15; 
					break;
				case GameLevel.Hard:
					frontgunAngle = 270;
					numFrontguns = 5;
					frontgunInterval = 15; 
					break;
			}
			frontgunGraphics = new Sprite[numFrontguns];
			frontgunRotateCenterOffset = new PointF(0, 24);
			for(int i = 0; i < numFrontguns; i++)
			{
				frontgunGraphics[i] = new Sprite(x, y, frontPartAbove.Z - 0.5f, Sprite.Boss3A, frontGunPatIndx);
			}
			// The state field still holds its default First here, so the gun sprites are placed at
			// once.
			UpdateFrontGunPositions();

			// Boss3FCS copies the primaries, secondaries, numFrontguns and frontgunInterval, so it
			// must be built after all of them.
			fcs = new Boss3FCS(this);

			damageFlamePositions = new PointF[]{
				new PointF(-90, 28),
				new PointF(112, 28),
				new PointF(-130, 16),
				new PointF(-162, 20),
				new PointF(184, 16),
				new PointF(216, 48),
				new PointF(-240, 56),
				new PointF(64, 60),
				new PointF(-48, -8),
				new PointF(30, 18),
				new PointF(16, -24),
				new PointF(-40, -64),
				new PointF(74, -27),
				new PointF(-38, -92),
				new PointF(92, -57),
				new PointF(89, -84),
				new PointF(-90, -52),
				new PointF(50, -105),
				new PointF(6, -112),
			};
			// Flame i lights while armor is below entry i; the last eight entries, 880 down to
			// 380, light during the first phase, for example armor 850 lights flame 11 (880) but
			// not flame 12 (780), and the first eleven light later in the second phase.
			damageFlameArmorThreshold = new float[]{
				240, 220, 200, 180, 160, 140, 120,
				80, 80, 80, 80,
				changeStateThreshold + 600, changeStateThreshold + 500, changeStateThreshold + 400, changeStateThreshold + 300,
				changeStateThreshold + 200, changeStateThreshold + 100, changeStateThreshold + 100, changeStateThreshold + 100,
			};
			damageFlameOn = new bool[damageFlamePositions.Length];
			for (int i = 0; i < damageFlameOn.Length; i++)
			{
				damageFlameOn[i] = false;
			}
			blowTimers = new int[damageFlamePositions.Length];
			for (int i = 0; i < blowTimers.Length; i++)
			{
				blowTimers[i] = 0;
			}

			armor = initialArmor;
			ef = 140000;
			// UpdateGraphics is used as the draw callback, so sprites follow the state left by
			// Step.
			onDraw = new Action(UpdateGraphics);
			// Must come before the actions are built, since the Act1B and Act1D constructors read
			// master.numFrontguns.
			ActBase.setMaster(this);
			// The mover must exist before actManager, whose constructor immediately calls
			// ActMoveIn.Init, which uses master.mover.
			mover = new ActMove();
			// Groups by index: 0 move in, 1 the five first-phase attacks in a repeating cycle, 2
			// the phase change entered by Damage through GoGroup(2), 3 the second-phase attack, 4
			// destruction.
			actManager = new ActionManager(
				new IActionObject[]{new ActMoveIn()},
				new IActionObject[]{new Act1A(), new Act1B(), new Act1C(), new Act1D(), new Act1E()},
				new IActionObject[]{new ActChangeState()},
				new IActionObject[]{new Act2A()},
				new IActionObject[]{new ActDestroy()}
			);

			action = new Action(Step);
		}

		/// <summary>
		/// RotateFrontGuns clamps every target into 240 to 300 degrees before turning.
		/// </summary>
		const float frontgunDefaultRotationSpeed = 0.5f;
		const float frontgunMinAngle = 240;
		const float frontgunMaxAngle = 300;
		void UpdateFrontGunPositions()
		{
			// In Second the front gun sprites have already been disposed by ActChangeState, so
			// nothing is placed.
			if (state != State.First && state != State.Changing)
			{
				return;
			}
			// Spreads the guns symmetrically about frontgunAngle: with 5 guns and interval 15
			// angleDelta starts at -30, giving angles of -30, -15, 0, +15 and +30 around the
			// centre.
			float angleDelta = -(numFrontguns - 1) / 2f * frontgunInterval;
			for (int i = 0; i < numFrontguns; i++)
			{
				frontgunGraphics[i].X = x + frontgunRotateCenterOffset.X + Functions.Cos(frontgunAngle + angleDelta) * frontgunRadius;
				frontgunGraphics[i].Y = y + frontgunRotateCenterOffset.Y + Functions.Sin(frontgunAngle + angleDelta) * frontgunRadius;
				frontgunGraphics[i].Degree = frontgunAngle + angleDelta;
				angleDelta += frontgunInterval;
			}
		}

		void Step()
		{
			// Saved before clearing, so hits landing before the next Step can tell whether this
			// frame flashed.
			previousFlash = flashFlag;
			flashFlag = false;
			// Moving first lets the turrets, guns and collision boxes below follow the new
			// position in the same frame.
			mover.Step();
			for (int i = 0; i < 2; i++)
			{
				// Primaries are disposed when the state becomes Second, so they are no longer
				// repositioned.
				if (state != State.Second)
				{
					primaries[i].x = x + primaryTurretOffsets[i].X;
					primaries[i].y = y + primaryTurretOffsets[i].Y;
				}
				secondaries[i].x = sidepodGraphics[i].X + secondaryTurretOffsets[i].X;
				secondaries[i].y = sidepodGraphics[i].Y + secondaryTurretOffsets[i].Y;
			}
			// fcs.Step writes frontgunAngle only after this call, so the gun sprites use the angle
			// from the previous frame.
			UpdateFrontGunPositions();

			// Fire control runs before the action, so commands an action queues this frame are
			// first checked on the next frame.
			fcs.Step();

			actManager.Step();
			blowFlame();
			// Boxes are re-centred last so collision tests between frames use the final position.
			UpdateCols();
		}
		void indicateArmor()
		{
			armorIndicator.X = sample.clipped.Left + 10;
			// The bar height is 420 scaled by the remaining armor fraction, and Y is placed half a
			// height below 30; armor 640 of 1280 gives magniY 210 and Y 135.
			armorIndicator.Y = 30 + (420.0f * armor / initialArmor) / 2;
			armorIndicator.magniY = 420.0f * armor / initialArmor;
		}
		void moveRandom()
		{
			// A new random target in the movable region is only chosen after the previous move has
			// finished, so a move is never redirected.
			if (mover.Done)
			{
				mover.MoveTo(Functions.rand(movableRegionLeft, movableRegionRight), Functions.rand(movableRegionBelow, movableRegionAbove));
			}
		}
		public void UpdateGraphics()
		{
			bodyGraphic.X = x;
			bodyGraphic.Y = y;

			// Pods move out by normArmPos times 124: 120 pixels from x at the start and 244 when
			// the arms are fully extended.
			sidepodGraphics[0].X = x - (sidepodBaseOffsetX + normArmPos * armPosFactor);
			sidepodGraphics[0].Y = y;
			sidepodGraphics[1].X = x + sidepodBaseOffsetX + normArmPos * armPosFactor;
			sidepodGraphics[1].Y = y;
			armShadow[0].X = x + 80 + 3;
			armShadow[1].X = sidepodGraphics[0].X + 40 + 3;
			armShadow[0].Y = armShadow[1].Y = y + 26;

			frontPartAbove.X = x;
			frontPartAbove.Y = y + frontPartAboveOffsetY;
			frontPartBelow.X = x;
			frontPartBelow.Y = y + frontPartBelowOffsetY;
			for (int i = 0; i < 12; i++)
			{
				armGraphics[i].Y = y;
				// Segment offset from x is (9.5 + (i/2)(9 + 3n) + 30n) times -2 on the left or 2
				// on the right, with n = normArmPos; segment 11 sits at 109 pixels when n is 0 and
				// 199 when n is 1.
				armGraphics[i].X = armGunGraphics[i].X = x + (9.5f + (i / 2) * (9 + 3 * normArmPos) + 30 * normArmPos) * ((i % 2 == 0) ? -2 : 2);
				armGunGraphics[i].Y = y + normGunPos * gunPosFactor;
			}
			// flashFlag is set by Damage, so a hit during this frame selects the flashing patterns
			// for the body, pods and front parts.
			int bodyBlinkOffset = flashFlag ? partABlinkOffset : 0;
			int frontpartBlinkOffset = flashFlag ? partBBlinkOffset : 0;
			bodyGraphic.pattern = bodyPatIndx + bodyBlinkOffset;
			sidepodGraphics[0].pattern = leftPodPatIndx + bodyBlinkOffset;
			sidepodGraphics[1].pattern = rightPodPatIndx + bodyBlinkOffset;
			frontPartAbove.pattern = frontpartAbovePatIndx + frontpartBlinkOffset;
			frontPartBelow.pattern = frontpartBelowPatIndx + frontpartBlinkOffset;
			// Arm and arm gun patterns are reset each frame and never get a blink offset.
			for (int i = 0; i < 12; i++)
			{
				armGraphics[i].pattern = i % 2 == 0 ? leftArmPatIndx : rightArmPatIndx;
				armGunGraphics[i].pattern = i % 2 == 0 ? leftBigGunPatIndx : rightBigGunPatIndx;
			}
		}

		void blowFlame()
		{
			for (int i = 0; i < damageFlameOn.Length; i++)
			{
				if (damageFlameOn[i])
				{
					// The post-increment makes the timer pass 0, 1 and 2, so each lit flame emits
					// once every third frame.
					if (blowTimers[i]++ == 2)
					{
						blowTimers[i] = 0;
						float yOffsetFactor;
						Sprite targetBase;
						// Picks the sprite a flame belongs to, so flames on hidden parts stop and
						// each puff takes that part's altitude.
						switch (i)
						{
							case 0:
								targetBase = armGraphics[2];
								break;
							case 1:
								targetBase = armGraphics[3];
								break;
							case 2:
								targetBase = armGraphics[4];
								break;
							case 3:
								targetBase = armGraphics[6];
								break;
							case 4:
								targetBase = armGraphics[9];
								break;
							case 5:
								targetBase = sidepodGraphics[0];
								break;
							case 6:
								targetBase = sidepodGraphics[1];
								break;
							case 11:
							case 12:
							case 13:
							case 14:
							case 15:
							case 16:
							case 17:
							case 18:
								targetBase = frontPartAbove;
								break;
							default:
								targetBase = bodyGraphic;
								break;
						}
						if (targetBase.Visible)
						{
							// Flames grow as armor falls further below their threshold; flame 11
							// at threshold 880 with armor 860 gives 0.1 + 20/80 = 0.35.
							yOffsetFactor = 0.1f + Functions.Restrict((damageFlameArmorThreshold[i] - armor) / 80, 0, 0.4f);
							// Flames 7 to 10 share the threshold 80 and always use the fixed
							// factor 0.5.
							if (i >= 7 && i <= 10)
							{
								yOffsetFactor = 0.5f;
							}
							new BombEffect2(0, x + damageFlamePositions[i].X, y + damageFlamePositions[i].Y + 6 * yOffsetFactor, (Functions.rand(51) - 25) / 100f * yOffsetFactor, -6 * yOffsetFactor, yOffsetFactor, 1.0f, BombType.small1) { Altitude = targetBase.Altitude };
						}
					}
				}
			}
		}

		/// <summary>
		/// Resets every box to its fixed offset, then shifts the parts that move with the arms.
		/// </summary>
		void UpdateCols()
		{
			for (int i = 0; i < collisions.Length; i++)
			{
				collisions[i].CenterX = x + collisionOffsets[i].Width;
				collisions[i].CenterY = y + collisionOffsets[i].Height;
			}
			// Boxes 4 to 6 move left and 7 to 9 move right by the same amount as the side pods.
			for (int i = 0; i < 3; i++)
			{
				collisions[4 + i].CenterX -= normArmPos * armPosFactor;
				collisions[7 + i].CenterX += normArmPos * armPosFactor;
			}
			// Box 10 is the left arm gun box.
			collisions[10].CenterX = x + collisionOffsets[10].Width - (normArmPos * 142);
			// Arm gun boxes move out 142 pixels per unit of normArmPos and 32 pixels per unit of
			// normGunPos; with the arms fully out and guns raised, box 10 sits at (x - 142, y -
			// 2).
			collisions[10].CenterY = y + collisionOffsets[10].Height + normGunPos * 32;
			collisions[11].CenterX = x + collisionOffsets[11].Width + (normArmPos * 142);
			collisions[11].CenterY = y + collisionOffsets[11].Height + normGunPos * 32;
		}

		/// <summary>
		/// Outlines every collision box in white.
		/// </summary>
		void drawRects()
		{
			foreach (colRectangle c in collisions)
			{
				Sprite.DrawRect(c.Rect, Color.White);
			}
		}
		/// <summary>
		/// Called by Damage when armor reaches zero; from the second-phase group this enters the
		/// destruction group.
		/// </summary>
		public override void onDestroyed()
		{
			actManager.GoNextGroup();
		}
		public override ColType isCollisioned(Collision c)
		{
			// Only boxes below numBodyCollisions count once the state leaves First; the first
			// overlapping box applies damage and the search stops, so overlapping boxes damage the
			// boss only once per hit.
			for (int i = 0, length =  state == State.First ? collisions.Length:numBodyCollisions; i < length; i++)
			{
				if (collisions[i].isCollisioned(c))
				{
					return Damage(c);
				}
			}
			return ColType.NotCollisioned;
		}
		public ColType Damage(Collision c)
		{
			// Once armor is at or below zero or the boss is dead, hits are reported as not
			// collided.
			if (armor > 0.0f && !deadFlag)
			{
				if (invincible)
				{
					return ColType.NotDamaged;
				}
				if (!previousFlash)
				{
					flashFlag = true;
				}
				// Example: armor 300 hit with power 30 falls to 270, below 280, so GoGroup(2)
				// starts ActChangeState, which makes the boss invincible for later hits.
				armor -= c.power;
				// Flame flags are recomputed from the new armor on every hit rather than only
				// switched on.
				for (int i = 0; i < damageFlameOn.Length; i++)
				{
					damageFlameOn[i] = armor < damageFlameArmorThreshold[i];
				}
				if (state == State.First && armor < changeStateThreshold)
				{
					actManager.GoGroup(2);
				}
				if (armor <= 0.0f)
				{
					onDestroyed();
					return ColType.Destroyed;
				}
				return ColType.Damaged;
			}
			return ColType.NotCollisioned;
		}
		protected override void Die()
		{
			deadFlag = true;
			bodyGraphic.Dispose();
			frontPartAbove.Dispose();
			frontPartBelow.Dispose();
			sidepodGraphics[0].Dispose();
			sidepodGraphics[1].Dispose();
			foreach (Sprite s in armGraphics)
			{
				s.Dispose();
			}
			foreach (Sprite s in armGunGraphics)
			{
				s.Dispose();
			}
			foreach (Sprite s in armShadow)
			{
				s.Dispose();
			}
			// Outside Second the primaries and front gun sprites still exist; in Second
			// ActChangeState has already disposed them.
			if (state != State.Second)
			{
				foreach (EnemyTurret pg in primaries)
				{
					pg.Dispose();
				}
				foreach (Sprite s in frontgunGraphics)
				{
					s.Dispose();
				}
			}
			if (armorIndicator != null)
			{
				armorIndicator.Dispose();
			}
		}
		/// <summary>
		/// Every action receives Init when entered, Step once per frame until it returns true, and
		/// Terminate when left; all share the one static master.
		/// </summary>
		abstract class ActBase : IActionObject
		{
			protected static Boss3 master;
			public abstract void Init();
			public abstract bool Step();
			public abstract void Terminate();
			public static void setMaster(Boss3 master)
			{
				ActBase.master = master;
			}
		}
		class WaitAct : ActBase
		{
			int counter;
			readonly int wait;
			public WaitAct(int wait)
				: base()
			{
				this.wait = wait;
			}
			public override void Init()
			{
				counter = 0;
			}
			public override bool Step()
			{
				// The post-increment compare finishes on the call after counter passes wait; wait
				// 10 returns true on the 12th call.
				if (counter++ > wait)
				{
					return true;
				}
				return false;
			}
			public override void Terminate()
			{
			}
		}
		class ActMoveIn : ActBase
		{
			public override void Init()
			{
				// Aims for the region centre, 20 pixels toward Above, so (240, 400).
				master.mover.MoveTo(movableRegionCenterX, movableRegionCenterY + 20);
			}
			public override bool Step()
			{
				// Step never returns true; the action leaves its group by calling GoNextGroup,
				// whose Terminate call clears invincible.
				if (master.mover.Done)
				{
					master.actManager.GoNextGroup();
				}
				return false;
			}
			public override void Terminate()
			{
				master.invincible = false;
			}
		}
		/// <summary>
		/// Primary turrets step through a fixed list of directions, firing once each time they
		/// stop, while the secondary turrets keep firing at the player.
		/// </summary>
		class Act1A : ActBase
		{
			int[] fireCounter = new int[2];
			readonly int sTurretIntvl = 30;
			/// <summary>
			/// Column 0 matches the 270 set in Init, so the preincrement in Step starts from column
			/// 1; the fourth move returns to column 4 and is never fired from.
			/// </summary>
			readonly int[,] pTurretDirections = new int[2, 5] {
				{270, 230, 270, 305, 270},
				{270, 235, 270, 310, 270}
			};
			// attack from turrets
			int waitTimer; // frames until go next action
			readonly int waitLimit;
			bool waiting;
			public Act1A()
			{
				waitLimit = 45;
			}
			public override void Init()
			{
				master.fcs.RotateTo(0, 270);
				master.fcs.RotateTo(1, 270);
				fireCounter[0] = 0;
				fireCounter[1] = 0;
				// A repeat of 0 never reaches zero when Boss3FCS decrements it, so the secondaries
				// keep firing every 30 frames until Terminate stops them.
				master.fcs.AimAndFire(2, 0, sTurretIntvl, 0);
				master.fcs.AimAndFire(3, 0, sTurretIntvl, 0);
				waitTimer = 0;
				waiting = false;
			}
			public override bool Step()
			{
				int i;
				if (master.mover.Done)
				{
					master.mover.MoveTo(Functions.rand(movableRegionLeft, movableRegionRight), Functions.rand(movableRegionBelow, movableRegionAbove));
				}
				if (!waiting)
				{
					for (i = 0; i < 2; i++)
					{
						// A turret fires only when it has stopped rotating, then turns to its next
						// direction; four shots each finish the pattern.
						if (master.fcs.turretModes[i] == Boss3FCS.PTMode.Stop && fireCounter[i] < 4)
						{
							master.fcs.FireTurretGun(i);
							master.fcs.RotateTo(i, pTurretDirections[i, ++fireCounter[i]]);
						}
					}
					if (master.fcs.turretModes[0] == Boss3FCS.PTMode.Stop &&
						master.fcs.turretModes[1] == Boss3FCS.PTMode.Stop &&
						fireCounter[0] == 4 && fireCounter[1] == 4)
					{
						waiting = true;
					}
					return false;
				}
				// After both primaries finish, the action ends on the 46th waiting frame.
				return waitTimer++ == waitLimit;
			}
			public override void Terminate()
			{
				master.fcs.StopTurret(2);
				master.fcs.StopTurret(3);
			}
		}
		/// <summary>
		/// Front guns aim at the player with a coarse angle step and fire volleys with random
		/// per-gun delays while the boss moves from side to side.
		/// </summary>
		class Act1B : ActBase
		{
			int fireIntvl;
			int fireCounter;
			int numRepeat;
			readonly int[] delays;
			// attack from frontguns
			int resolution;
			/// <summary>
			/// Not reset in Init, so the side alternation continues across repeats of this action.
			/// </summary>
			int moveDirectionSwitch = 1;
			public Act1B()
			{
				delays = new int[master.numFrontguns];
				resolution = 11;
			}
			public override void Init()
			{
				fireIntvl = 30;
				fireCounter = 0;
				numRepeat = 16;
			}
			public override bool Step()
			{
				int i;
				int fireDirection;
				if (master.mover.Done)
				{
					// The X target is the region centre offset by up to 120 on alternating sides,
					// flipping after each chosen move.
					master.mover.MoveTo(movableRegionCenterX + moveDirectionSwitch * Functions.rand(120), Functions.rand(movableRegionBelow, movableRegionAbove));
					moveDirectionSwitch = -moveDirectionSwitch;
				}
				if (master.fcs.frontgunState == Boss3FCS.FrontGunState.Stop)
				{
					float targetingDirection = Functions.Atan(MyShip.point.Y - master.y, MyShip.point.X - master.x);
					fireDirection = (int)targetingDirection;
					// Rounds the angle down to a multiple of 11: 263 has remainder 10, giving 253,
					// which RotateFrontGuns then clamps into 240 to 300.
					fireDirection -= fireDirection % resolution;
					master.fcs.RotateFrontGuns(fireDirection);
				}
				// fireCounter passes 0 to 30 before the test succeeds, so volleys come every 32
				// frames.
				if (fireCounter++ > fireIntvl)
				{
					// Each volley lowers numRepeat twice, here and below, so a start of 16 gives
					// eight volleys before the action returns true.
					if (--numRepeat >= 0)
					{
						fireCounter = 0;
						numRepeat--;
						for (i = 0; i < delays.Length; i++)
						{
							// Per-gun delays are queued in Boss3FCS, which fires each gun that
							// many frames later.
							delays[i] = Functions.rand(7);
						}
						master.fcs.FireFrontGuns(delays);
					}
					else
					{
						return true;
					}
				}
				return false;
			}
			public override void Terminate()
			{
			}
		}
		/// <summary>
		/// Secondary turrets fire single aimed shots with a random angle offset until 16 shots have
		/// been queued, then wait 40 frames with both turrets idle.
		/// </summary>
		class Act1C : ActBase
		{
			// snipe
			int offsetRange;
			int[] fireIntvls;
			int fireCounter;
			int fireLimit;
			int waitTimer;
			int waitTimeLimit;
			public Act1C()
			{
				fireIntvls = new int[2];
				offsetRange = 30;
				fireIntvls[0] = 19;
				fireIntvls[1] = 21;
				fireLimit = 16;
				waitTimeLimit = 40;
			}
			public override void Init()
			{
				master.fcs.StopTurret(2);
				master.fcs.StopTurret(3);
				fireCounter = 0;
				waitTimer = 0;
			}
			public override bool Step()
			{
				int i;
				master.moveRandom();
				if (fireCounter < fireLimit)
				{
					for (i = 0; i < 2; i++)
					{
						if (master.fcs.turretModes[i + 2] == Boss3FCS.PTMode.Stop)
						{
							// Subtracting (30 - 1) / 2 = 14.5 centres the random offset on the
							// aim; a repeat of 1 makes Boss3FCS fire once after the interval and
							// stop the turret.
							master.fcs.AimAndFire(i + 2, Functions.rand(offsetRange) - (offsetRange - 1) / 2f, fireIntvls[i], 1);
							fireCounter++;
						}
					}
					return false;
				}
				// The wait timer only runs while both secondaries are stopped, so pending shots
				// complete first.
				if (master.fcs.turretModes[2] == Boss3FCS.PTMode.Stop &&
					master.fcs.turretModes[3] == Boss3FCS.PTMode.Stop)
				{
					waitTimer++;
				}
				if (waitTimer >= waitTimeLimit)
				{
					return true;
				}
				return false;
			}
			public override void Terminate()
			{
				master.fcs.StopTurret(2);
				master.fcs.StopTurret(3);
			}
		}
		/// <summary>
		/// Front guns swing to one limit, then sweep slowly to the other while firing delayed
		/// volleys, moving only within the half of the region from its centre Y up to Above.
		/// </summary>
		class Act1D : ActBase
		{
			// spray
			int[] delays;
			enum State
			{
				Ready, Firing, Done
			}
			State state;
			int fireTimer;
			int fireTimeIntvl;
			readonly int waitTimeLimit;
			int waitTimer;
			readonly float rotSpeed;
			/// <summary>
			/// Kept across repeats: Init turns toward 270 plus its current value and Step flips it,
			/// so the sweep direction alternates each time the action runs.
			/// </summary>
			int directionSwitch = -90;
			public Act1D()
			{
				delays = new int[master.numFrontguns];
				fireTimeIntvl = 22;
				waitTimeLimit = 30;
				rotSpeed = 0.4f;
			}
			public override void Init()
			{
				// With -90 the target 180 is clamped to 240, and with +90 the target 360 is
				// clamped to 300.
				master.fcs.RotateFrontGuns(270 + directionSwitch);
				state = State.Ready;
				fireTimer = 0;
				waitTimer = 0;
				master.mover.MoveTo(Functions.rand(movableRegionLeft, movableRegionRight), Functions.rand(movableRegionCenterY, movableRegionAbove));
			}
			public override bool Step()
			{
				int i;
				if (master.mover.Done)
				{
					master.mover.MoveTo(Functions.rand(movableRegionLeft, movableRegionRight), Functions.rand(movableRegionCenterY, movableRegionAbove));
				}
				if (state == State.Ready && master.fcs.frontgunState == Boss3FCS.FrontGunState.Stop)
				{
					// At 0.4 degrees per frame the 60 degree sweep takes 150 frames.
					master.fcs.RotateFrontGuns(270 + (directionSwitch = -directionSwitch) , rotSpeed);
					state = State.Firing;
				}
				else if (state == State.Firing)
				{
					// The post-increment compare fires a volley every 23 frames during the sweep.
					if (fireTimer++ == fireTimeIntvl)
					{
						for (i = 0; i < delays.Length; i++)
						{
							delays[i] = Functions.rand(5);
						}
						master.fcs.FireFrontGuns(delays);
						fireTimer = 0;
					}
					// The sweep ends when fire control reports the guns stopped, which also ends
					// firing.
					if (master.fcs.frontgunState == Boss3FCS.FrontGunState.Stop)
					{
						state = State.Done;
					}
				}
				else if (state == State.Done)
				{
					// Ends on the 31st frame after the sweep.
					if (waitTimer++ == waitTimeLimit)
					{
						return true;
					}
				}
				return false;
			}
			public override void Terminate()
			{
			}
		}
		/// <summary>
		/// Primaries fire at the player throughout while the front guns track the player, freeze,
		/// fire three quick volleys and repeat five times.
		/// </summary>
		class Act1E : ActBase
		{
			int[] pTurretFireIntvls;
			int fireCounter;
			int fireLimit;
			int fireTimer;
			int fireIntvl;
			int fireSetCounter;
			int fireSetLimit;
			float targetDirection;
			enum State
			{
				Targeting, Firing, Done
			}
			int targetingTimer;
			readonly int targetingTimeLimit;
			float targetAngleOffset;
			readonly int offsetRange;
			State state;
			int waitTimer;
			readonly int waitTimeLimit;
			// attack from front + primary turret
			public Act1E()
			{
				pTurretFireIntvls = new int[2];
				pTurretFireIntvls[0] = 67;
				pTurretFireIntvls[1] = 79;
				fireLimit = 3;
				fireIntvl = 8;
				fireSetLimit = 5;
				waitTimeLimit = 60;
				targetingTimeLimit = 60;
				offsetRange = 30;
			}
			public override void Init()
			{
				for (int i = 0; i < 2; i++)
				{
					master.fcs.AimAndFire(i, 0, pTurretFireIntvls[i], 0);
				}
				fireCounter = 0;
				fireTimer = 0;
				fireSetCounter = 0;
				state = State.Targeting;
				waitTimer = 0;
				// Starting at -20 makes the first aiming phase last 80 frames; later phases
				// restart at 0 and last 60.
				targetingTimer = -20;
				changeOffset();
				master.mover.MoveTo(Functions.rand(movableRegionLeft, movableRegionRight), Functions.rand(movableRegionCenterY, movableRegionAbove));
			}
			void changeOffset()
			{
				// Subtracting 14.5 centres the offset; a new offset is picked before each set so
				// sets land at different angles.
				targetAngleOffset = Functions.rand(offsetRange) - ((offsetRange - 1) / 2f);
			}
			public override bool Step()
			{
				if (master.mover.Done)
				{
					master.mover.MoveTo(Functions.rand(movableRegionLeft, movableRegionRight), Functions.rand(movableRegionCenterY, movableRegionAbove));
				}
				if (state == State.Targeting)
				{
					if (targetingTimer++ < targetingTimeLimit)
					{
						targetDirection = Functions.Atan(MyShip.point.Y - master.y, MyShip.point.X - master.x);
						// A new target is given each frame, so the guns chase the player plus the
						// offset at the default turn speed.
						master.fcs.RotateFrontGuns(targetDirection + targetAngleOffset);
					}
					else
					{
						targetingTimer = 0;
						changeOffset();
						// Freezes the guns wherever the turn has reached rather than at the
						// target.
						master.fcs.StopRotateFrontGuns();
						state = State.Firing;
					}
				}
				else if (state == State.Firing)
				{
					// Shots every 9 frames; three shots make a set and five sets end the attack,
					// after which the primaries stop and the action ends on the 61st waiting
					// frame.
					if (fireTimer++ == fireIntvl)
					{
						master.fcs.FireFrontGuns();
						fireTimer = 0;
						if (++fireCounter == fireLimit)
						{
							fireCounter = 0;
							if (++fireSetCounter == fireSetLimit)
							{
								state = State.Done;
								master.fcs.StopTurret(0);
								master.fcs.StopTurret(1);
							}
							else
							{
								state = State.Targeting;
							}
						}
					}
				}
				else if (state == State.Done)
				{
					if (waitTimer++ == waitTimeLimit)
					{
						return true;
					}
				}
				return false;
			}
			public override void Terminate()
			{
				master.fcs.StopTurret(0);
				master.fcs.StopTurret(1);
			}
		}
		/// <summary>
		/// Second-phase attack: every 26 frames it builds a fire command for all 23 embedded guns
		/// and never ends on its own.
		/// </summary>
		class Act2A : ActBase
		{
			// attack from embeddedguns
			const int numEmbeddedGuns = 23;
			int fireTimer;
			int fireIntvl;
			int idleContinue;
			int fireContinue;
			readonly int idleContinueLimit;
			readonly int fireContinueLimit;
			readonly int fireProbability;
			StringBuilder command;
			public Act2A()
			{
				command = new StringBuilder();
				// The builder is filled to 23 characters once so later volleys can overwrite
				// positions by index.
				for (int i = 0; i < numEmbeddedGuns; i++) command.Append('-');
				fireIntvl = 25;
				idleContinueLimit = 2;
				fireContinueLimit = 2;
				fireProbability = 50;
			}
			public override void Init()
			{
				fireTimer = 0;
				idleContinue = 0;
				fireContinue = 0;
			}
			public override bool Step()
			{
				int i;
				if (fireTimer++ == fireIntvl)
				{
					fireTimer = 0;
					idleContinue = 0;
					fireContinue = 0;
					// Each gun fires with 50 percent chance, but two idles in a row force a fire
					// and two fires in a row force an idle; after "--" the next gun must fire.
					for (i = 0; i < numEmbeddedGuns; i++)
					{
						if (idleContinue == idleContinueLimit)
						{
							idleContinue = 0;
							command[i] = '+';
							fireContinue++;
						}
						else if (fireContinue == fireContinueLimit)
						{
							fireContinue = 0;
							command[i] = '-';
							idleContinue++;
						}
						else if (Functions.rand(100) < fireProbability)
						{
							idleContinue = 0;
							command[i] = '+';
							fireContinue++;
						}
						else
						{
							fireContinue = 0;
							command[i] = '-';
							idleContinue++;
						}
					}
					master.fcs.FireEmbeddedGuns(command.ToString());
				}
				return false;
			}
			public override void Terminate()
			{
			}
		}
		// Action : ChangeState
		class ActChangeState : ActBase
		{
			/// <summary>
			/// Frame counter for the transition: explosions at 0, 20, 40 and 60, the switch to
			/// Second at 80, and arm extension from 121.
			/// </summary>
			int counter;
			// for move onto floor
			float adder, dec;
			public override void Init()
			{
				counter = 0;
				adder = 1.0f / 100;
				dec = 0.03f;
				master.state = State.Changing;
				master.invincible = true;
			}
			/// <summary>
			/// Never returns true; the transition leaves by calling GoNextGroup once the arm guns
			/// are down, which runs Terminate to clear invincible.
			/// </summary>
			public override bool Step()
			{
				switch (counter)
				{
					case 0:
						master.middleExplosion(1.2f, 6, master.x - 70, master.y - 42 - 10, SoundManager.SEType.Small01);
						master.throwSplinters(master.x - 70, master.y - 42 - 10, master.bodyGraphic.Z + 2, master.spType, 16, 16, 0.8f, 1.2f, 10, 15);
						break;
					case 20:
						master.middleExplosion(1.5f, 7, master.x + 64, master.y - 25 - 10, SoundManager.SEType.Small01);
						master.throwSplinters(master.x + 64, master.y - 25 - 10, master.bodyGraphic.Z + 2, master.spType, 16, 16, 0.8f, 1.2f, 10, 15);
						break;
					case 40:
						master.middleExplosion(1.8f, 8, master.x - 45, master.y - 90 - 10, SoundManager.SEType.Small01);
						master.throwSplinters(master.x - 45, master.y - 70 - 10, master.bodyGraphic.Z + 2, master.spType, 16, 16, 0.8f, 1.2f, 10, 15);
						break;
					case 60:
						master.middleExplosion(1.5f, 7, master.x + 32, master.y - 70 - 10, SoundManager.SEType.Small01);
						master.throwSplinters(master.x + 32, master.y - 60 - 10, master.bodyGraphic.Z + 2, master.spType, 16, 16, 0.8f, 1.2f, 10, 15);
						break;
					case 80:
						// From here on the primaries and front gun sprites are disposed and the
						// state is Second, so Step and fire control skip them.
						master.mover.MoveTo(movableRegionCenterX, movableRegionCenterY + 20);
						master.middleExplosion(3.0f, 8, master.x - 64, master.y - 52, SoundManager.SEType.Middle01);
						master.middleExplosion(3.2f, 8, master.x + 72, master.y - 64, SoundManager.SEType.Middle01);
						master.throwSplinters(master.x, master.y - 64, master.bodyGraphic.Z + 2, master.spType, 220, 100, 0.8f, 1.5f, 30, 45);
						master.frontPartAbove.Visible = false;
						master.frontPartBelow.Visible = false;
						master.state = State.Second;
						foreach (EnemyTurret pg in master.primaries)
						{
							pg.Dispose();
						}
						foreach (Sprite s in master.frontgunGraphics)
						{
							s.Dispose();
						}
						break;
				}

				// Arms extend over about 100 frames; the guns then come down 0.03 per frame,
				// reaching 0 after about 34 frames.
				if (counter > 120)
				{
					master.normArmPos += adder;
					if (master.normArmPos > 1.0f)
					{
						master.normArmPos = 1.0f;
						master.normGunPos -= dec;
						if (master.normGunPos < 0.0f)
						{
							master.normGunPos = 0.0f;
							master.actManager.GoNextGroup();
						}
					}
				}
				counter++;
				return false;
			}
			public override void Terminate()
			{
				master.invincible = false;
			}
		}
		/// <summary>
		/// Moves master toward a target with acceleration and braking, at most 1 pixel per frame; a
		/// MoveTo while moving brakes to a stop first and then heads for the new target.
		/// </summary>
		class ActMove : ActBase
		{
			float speed;
			const float maxspeed = 8f / 8;
			const float acc = 0.02f;
			const float brake = 0.02f;
			float dx, dy;
			float angle;
			/// <summary>
			/// True when idle; MoveTo clears it and arrival sets it again.
			/// </summary>
			bool done = true;
			public bool Done
			{
				get { return done; }
			}
			// late-notice-moveTo
			bool cancel = false;
			/// <summary>
			/// Target held while braking; a second MoveTo during the brake overwrites it.
			/// </summary>
			float nextDx = 0, nextDy = 0;
			public ActMove()
				: base()
			{
				Init();
			}
			public override void Init()
			{
				speed = 0;
				done = true;
				cancel = false;
			}
			public override bool Step()
			{
				if (false == done)
				{
					if (!cancel)
					{
						// Direction and distance are recomputed every frame, so the path corrects
						// itself toward the target.
						angle = Functions.Atan(dy - master.y, dx - master.x);
						float dist = Functions.Dist(master.x - dx, master.y - dy);
						// Speeds up only if, after adding 0.02, the braking distance plus one
						// frame's travel still fits in the remaining distance; otherwise it slows
						// down once the current speed no longer fits, and holds speed in between.
						if (speed < maxspeed && GetBrakingDistance(speed + acc) + speed + acc <= dist)
						{
							speed += acc;
						}
						else if (GetBrakingDistance(speed) + speed >= dist)
						{
							speed -= acc;
						}
						master.x += Functions.Cos(angle) * speed;
						master.y += Functions.Sin(angle) * speed;
						// arrived
						if (dist < maxspeed)
						{
							// Within 1 pixel it snaps exactly onto the target and stops.
							master.x = dx;
							master.y = dy;
							speed = 0;
							done = true;
						}
					}
					else
					{
						// Braking keeps the old heading; when speed drops below zero, done is
						// still false, so the next frame heads for the queued target.
						speed -= brake;
						if (speed < 0)
						{
							speed = 0;
							cancel = false;
							dx = nextDx;
							dy = nextDy;
							angle = GetAngle();
						}
						else
						{
							master.x += Functions.Cos(angle) * speed;
							master.y += Functions.Sin(angle) * speed;
						}
					}
				}
				return false;
			}
			public override void Terminate()
			{
			}
			float GetBrakingDistance(float s)
			{
				// Braking distance from speed s at 0.02 per frame: for s = 1, time is 49 and
				// distance 49 × (0.02 + 0.98) / 2 = 24.5; zero or negative speeds give 0.
				float time = (s - brake) / brake;
				float distance = time * (brake + time * brake) / 2;
				return s > 0 ? distance : 0;
			}
			/// <summary>
			/// Only an idle mover takes a target directly; otherwise the target is queued and the
			/// current move is cancelled.
			/// </summary>
			public void MoveTo(float dx, float dy)
			{
				if (done)
				{
					this.dx = dx;
					this.dy = dy;
					angle = GetAngle();
					done = false;
				}
				else
				{
					nextDx = dx;
					nextDy = dy;
					cancel = true;
				}
			}
			float GetAngle()
			{
				return Functions.Atan(dy - master.y, dx - master.x);
			}
		}
		/// <summary>
		/// Runs actions from a jagged array of groups, one current action at a time.
		/// </summary>
		class ActionManager
		{
			IActionObject[][] actions;
			int currentActionGroup;
			int currentAction;
			public ActionManager(params IActionObject[][] actionGroups)
			{
				actions = actionGroups;
				currentActionGroup = 0;
				currentAction = 0;
				// Group 0's first action is started at once, so master and everything it uses must
				// be ready.
				actions[currentActionGroup][currentAction].Init();
			}
			public void Step()
			{
				// A finished action is terminated and the next in its group started, wrapping to
				// 0; a one-action group restarts the same action.
				if (actions[currentActionGroup][currentAction].Step())
				{
					actions[currentActionGroup][currentAction].Terminate();
					currentAction++;
					if (currentAction >= actions[currentActionGroup].Length)
					{
						currentAction = 0;
					}
					actions[currentActionGroup][currentAction].Init();
				}
			}
			/// <summary>
			/// Moves to the next group and wraps to group 0 after the last; the current action
			/// always receives Terminate first.
			/// </summary>
			public void GoNextGroup()
			{
				actions[currentActionGroup][currentAction].Terminate();
				currentActionGroup++;
				if (currentActionGroup >= actions.GetLength(0))
				{
					currentActionGroup = 0;
				}
				currentAction = 0;
				actions[currentActionGroup][currentAction].Init();
			}
			/// <summary>
			/// Jumps straight to a group by index, starting at its first action.
			/// </summary>
			public void GoGroup(int groupnum)
			{
				actions[currentActionGroup][currentAction].Terminate();
				currentAction = 0;
				currentActionGroup = groupnum;
				actions[currentActionGroup][currentAction].Init();
			}
		}
		/// <summary>
		/// Scripted action whose behaviour depends on actNum; count starts at 240 and each case
		/// counts it down or sets it as a step marker.
		/// </summary>
		class TestAct : ActBase
		{
			int count;
			int actNum;
			public TestAct(int actNumber)
			{
				actNum = actNumber;
			}
			public override void Init()
			{
				count = 240;
				switch (actNum)
				{
					case 1:
						master.fcs.RotateTo(0, 270);
						master.fcs.RotateTo(1, 270);
						master.fcs.RotateFrontGuns(240, 0.75f);
						break;
					default:
						master.fcs.RotateFrontGuns(300);
						break;
				}
			}
			public override bool Step()
			{
				// First-state scripts use the primaries, secondaries and front guns; only actNum
				// 10 acts in Second.
				if (master.state == State.First)
				{
					switch (actNum)
					{
						case 0:
							if (count == 220)
							{
								master.fcs.AimAndFire(0, 0, 45, 3);
								master.fcs.AimAndFire(1, 0, 50, 3);
							}
							if (count < 220 && count % 15 == 0)
							{
								int[] delays = new int[master.numFrontguns];
								for (int i = 0; i < delays.Length; i++)
								{
									delays[i] = Functions.rand(10);
								}
								master.fcs.FireFrontGuns(delays);
							}
							break;
						// count is a step marker: 240 fires and turns toward 240/243, 3 turns
						// toward 305/300 and fires, 2 moves to 0 once both stop, which ends the
						// action.
						case 1:
							if (count > 3 && master.fcs.turretModes[0] == Boss3FCS.PTMode.Stop &&
								master.fcs.turretModes[1] == Boss3FCS.PTMode.Stop)
							{
								master.fcs.FireTurretGun(0);
								master.fcs.FireTurretGun(1);
								master.fcs.FireToDirection(0, 240);
								master.fcs.FireToDirection(1, 243);
								count = 3;
							}
							else if (count == 3 && master.fcs.turretModes[0] == Boss3FCS.PTMode.Stop &&
								master.fcs.turretModes[1] == Boss3FCS.PTMode.Stop)
							{
								master.fcs.FireToDirection(0, 305);
								master.fcs.FireToDirection(1, 300);
								count = 2;
							}
							else if (count == 2 && master.fcs.turretModes[0] == Boss3FCS.PTMode.Stop &&
								master.fcs.turretModes[1] == Boss3FCS.PTMode.Stop)
							{
								count = 0;
							}
							break;
						// Sweeps the secondaries from 210/215 to 325/330, firing every 8 and 9
						// counts while each is still rotating.
						case 3:
							if (count == 220)
							{
								master.fcs.RotateTo(2, 210);
								master.fcs.RotateTo(3, 215);
								count = 219;
							}
							else if (count == 219)
							{
								if (master.fcs.turretModes[2] == Boss3FCS.PTMode.Stop &&
									master.fcs.turretModes[3] == Boss3FCS.PTMode.Stop)
								{
									master.fcs.RotateTo(2, 325);
									master.fcs.RotateTo(3, 330);
									count = 218;
								}
							}
							else
							{
								if (master.fcs.turretModes[2] == Boss3FCS.PTMode.Rotating && (count % 8) == 0)
								{
									master.fcs.FireTurretGun(2);
								}
								if (master.fcs.turretModes[3] == Boss3FCS.PTMode.Rotating && (count % 9) == 0)
								{
									master.fcs.FireTurretGun(3);
								}
								count--;
							}
							break;
						// Waits at 240 counts for the guns to stop, counts down to 230 and turns
						// them to 240, then fires every 20 counts; the guns stopping early jumps
						// count to 10.
						case 4:
							if (count > 230 && master.fcs.frontgunState == Boss3FCS.FrontGunState.Stop)
							{
								if (--count == 230)
								{
									master.fcs.RotateFrontGuns(240);
								}
							}
							else if (count <= 230)
							{
								if (count % 20 == 0)
								{
									int[] delays = new int[master.numFrontguns];
									for (int i = 0; i < delays.Length; i++)
									{
										delays[i] = Functions.rand(10);
									}
									master.fcs.FireFrontGuns(delays);
								}
								count--;
								if (count > 10 && master.fcs.frontgunState == Boss3FCS.FrontGunState.Stop)
								{
									count = 10;
								}
							}
							break;
					}
					if (master.mover.Done)
					{
						master.mover.MoveTo(160 + Functions.rand(160), 370 + Functions.rand(60));
					}
				}
				else if (master.state == State.Second)
				{
					if (actNum == 10)
					{
						if ((count--) % 20 == 0)
						{
							master.fcs.FireEmbeddedGuns(embeddedGunCommands[Functions.rand(embeddedGunCommands.Length)]);
						}
					}
				}
				bool result = false;
				// actNum 0 ends after 241 steps, 2 leaves its group instead of ending, 1, 3, 4 and
				// 10 end when count is 0, and any other number never ends.
				switch (actNum)
				{
					case 0:
						result = count-- <= 0;
						break;
					case 2:
						result = false;
						if (count-- <= 0)
						{
							master.actManager.GoNextGroup();
						}
						break;
					case 1:
					case 3:
					case 4:
					case 10:
						result = count == 0;
						break;
				}
				return result;
			}
			/// <summary>
			/// Returns whichever guns the script moved to 270.
			/// </summary>
			public override void Terminate()
			{
				switch (actNum)
				{
					case 0:
					case 1:
						master.fcs.RotateTo(0, 270);
						master.fcs.RotateTo(1, 270);
						break;
					case 3:
						master.fcs.RotateTo(2, 270);
						master.fcs.RotateTo(3, 270);
						break;
					case 4:
						master.fcs.RotateFrontGuns(270);
						break;
				}
			}
		}
		/// <summary>
		/// Destruction runs on frame numbers: small explosions at 15, 30 and 45, arm pairs blown at
		/// 60 to 92 every 8 frames, the pods at 135 and the final blast and Die at 150.
		/// </summary>
		class ActDestroy : ActBase
		{
			int timer;
			Splinter.Type[] armSpType = new Splinter.Type[]{Splinter.Type.MiddleGray, Splinter.Type.MiddleDarkGray, Splinter.Type.Pipe};
			/// <summary>
			/// Not read in Step; vz only keeps falling while fallFlag is set.
			/// </summary>
			const float vzLimit = -1;
			bool fallFlag;
			int armCounter;
			float vz;
			public override void Init()
			{
				timer = 0;
				fallFlag = false;
				armCounter = 0;
				vz = 0;
			}
			public override bool Step()
			{
				float splinterScaleMin = 0.5f;
				float splinterScaleMax = 0.8f;
				timer++;
				switch (timer)
				{
					case 15:
						master.middleExplosion(1.2f, 3, master.x - 70, master.y - 30, SoundManager.SEType.Small01);
						master.throwSplinters(master.x - 70, master.y - 30, master.bodyGraphic.Z + 2, master.spType, 16, 16, splinterScaleMin, splinterScaleMax, 7, 12);
						break;
					case 30:
						master.middleExplosion(1.2f, 3, master.x + 40, master.y - 45, SoundManager.SEType.Small01);
						master.throwSplinters(master.x + 40, master.y - 45, master.bodyGraphic.Z + 2, master.spType, 16, 16, splinterScaleMin, splinterScaleMax, 7, 12);
						break;
					case 45:
						master.middleExplosion(1.2f, 3, master.x - 10, master.y + 30, SoundManager.SEType.Small01);
						master.throwSplinters(master.x - 10, master.y + 30, master.bodyGraphic.Z + 2, master.spType, 16, 16, splinterScaleMin, splinterScaleMax, 7, 12);
						break;
					case 60:
					case 68:
					case 76:
					case 84:
					case 92:
						destroyArms();
						break;
					// Pods explode and are hidden, and fallFlag is cleared so the falling stops.
					case 135:
						for (int i = 0; i < 2; i++)
						{
							master.middleExplosion(1.5f, 7, master.sidepodGraphics[i].X, master.sidepodGraphics[i].Y, SoundManager.SEType.Middle01, master.sidepodGraphics[i].Altitude);
							master.throwSplinters(master.sidepodGraphics[i].X, master.sidepodGraphics[i].Y, master.sidepodGraphics[i].Z + 2, master.spType, 64, 64, splinterScaleMin, 1, 10, 16);
							master.sidepodGraphics[i].Visible = false;
							master.secondaries[i].Visible = false;
						}
						fallFlag = false;
						break;
					case 150:
						// Five bursts around the boss, three toward 240 to 300 degrees and two
						// toward 70 and 110, each with a few degrees of random spread.
						float[] directions = new float[5];
						directions[0] = 270 + (float)Functions.rand(11) / 2 - 5;
						directions[1] = 240 + (float)Functions.rand(11) / 2 - 5;
						directions[2] = 300 + (float)Functions.rand(11) / 2 - 5;
						directions[3] = 70 + (float)Functions.rand(17) / 2 - 8;
						directions[4] = 110 + (float)Functions.rand(17) / 2 - 8;
						for (int j = 0; j < directions.Length; j++)
						{
							float distance = 30 + Functions.rand(2000) / 100f;
							for (int k = 0; k < 16; k++)
							{
								// Sixteen effects per burst with the first argument growing by 2
								// and the size growing with k.
								new BombEffect2(k * 2, master.x + Functions.Cos(directions[j]) * distance, master.y + Functions.Sin(directions[j]) * distance, (int)directions[j] + Functions.rand(3) - 1, 4 + k * 0.75f, 1.2f + k * 0.05f, 1.1f, BombType.small1);
							}
						}
						// destruction explosion
						master.middleExplosion(1.5f, 9, master.x - 40, master.y + 10, SoundManager.SEType.Large01);
						master.middleExplosion(1.65f, 11, master.x + 40, master.y - 5, SoundManager.SEType.Large01);
						new BombEffect2(10, master.x - 30, master.y - 15, 240, 1.5f, 1.8f, 1.1f, BombType.small1);
						new BombEffect2(15, master.x + 30, master.y + 10, 40, 2.0f, 2.2f, 1.1f, BombType.small1);
						new BombEffect2(20, master.x - 10, master.y - 5, 300, 0.5f, 2.0f, 1.1f, BombType.small1);
						master.throwSplinters(master.x, master.y, master.bodyGraphic.Z + 2, master.spType, 80, 40, splinterScaleMin, 1.0f, 24, 36);
						// Die disposes the sprites and marks the boss dead; this Step still
						// returns false.
						master.Die();
						break;
				}
				// While falling, every arm segment not yet blown and both pods sink with a
				// downward speed that grows by 0.02 each frame.
				if (fallFlag)
				{
					for (int i = armCounter; i < master.armGraphics.Length; i++)
					{
						master.armGraphics[i].Altitude += vz;
						master.armGunGraphics[i].Altitude += vz;
					}
					master.sidepodGraphics[0].Altitude += vz;
					master.sidepodGraphics[1].Altitude += vz;
					master.secondaries[0].Altitude += vz;
					master.secondaries[1].Altitude += vz;
					vz -= (float)0.02;
				}
				return false;	
			}
			/// <summary>
			/// Blows up one arm pair per call; the first call shows effects at pair 0 but hides
			/// both pair 0 and pair 2, so the five calls cover all twelve segments, ending at pair
			/// 10.
			/// </summary>
			void destroyArms()
			{
				new BombEffect2(0, master.armGraphics[armCounter].X, master.armGraphics[armCounter].Y, 90 + Functions.rand(21) - 10, Functions.rand(20) / 10f, 1 + Functions.rand(20) / 10f);
				new BombEffect2(0, master.armGunGraphics[armCounter].X, master.armGunGraphics[armCounter].Y, 90 + Functions.rand(21) - 10, Functions.rand(20) / 10f, 1 + Functions.rand(20) / 10f);
				new BombEffect2(0, master.armGraphics[armCounter + 1].X, master.armGraphics[armCounter + 1].Y, 90 + Functions.rand(21) - 10, Functions.rand(20) / 10f, 1 + Functions.rand(20) / 10f);
				new BombEffect2(0, master.armGunGraphics[armCounter + 1].X, master.armGunGraphics[armCounter + 1].Y, 90 + Functions.rand(21) - 10, Functions.rand(20) / 10f, 1 + Functions.rand(20) / 10f);
				master.throwSplinters(master.armGraphics[armCounter].X, master.armGraphics[armCounter].Y, master.armGraphics[armCounter].Z + 1, armSpType, 10, 40, 1.0f, 1.2f, 4, 7, master.armGraphics[armCounter].Altitude);
				master.throwSplinters(master.armGraphics[armCounter + 1].X, master.armGraphics[armCounter + 1].Y, master.armGraphics[armCounter + 1].Z + 1, armSpType, 10, 40, 1.0f, 1.2f, 4, 7, master.armGraphics[armCounter + 1].Altitude);
				SoundManager.PlaySE(SoundManager.SEType.Small01);
				if (armCounter == 0)
				{
					fallFlag = true;
					master.armGraphics[0].Visible = false;
					master.armGraphics[1].Visible = false;
					armCounter = 2;
				}
				master.armGraphics[armCounter].Visible = false;
				master.armGraphics[armCounter + 1].Visible = false;
				master.armGunGraphics[armCounter].Visible = false;
				master.armGunGraphics[armCounter + 1].Visible = false;
				armCounter += 2;
			}
			public override void Terminate()
			{
			}
		}
		/// <summary>
		/// Fire control for turrets 0 and 1 (primaries) and 2 and 3 (secondaries), the front gun
		/// angle, and timed queues of front-gun and embedded-gun shots.
		/// </summary>
		class Boss3FCS
		{
			const int numTurrets = 4;
			EnemyTurret[] turrets;
			EnemyTurret[] secondaries;
			Boss3 master;
			float frontgunAngle;
			int counter;
			public enum PTMode
			{
				AimAndFire, FireToDirection, FireToPosition, Rotating, Stop
			}
			public enum STMode
			{
				AimAndFire, FireToDirection, FireToPosition, Rotating, Stop
			}
			/// <summary>
			/// Public so actions can wait for a turret to reach Stop before giving the next order.
			/// </summary>
			public PTMode[] turretModes;
			float[] turretFireDirections;
			PointF[] turretFirePositions;
			int[] turretCounters;
			int[] turretIntervals;
			int[] turretRepats;
			readonly float turretOmega;
			readonly float frontGunAngleSpace;
			readonly int numFrontGuns;
			// frontgun
			float frontgunTargetDirection;
			float frontgunRotationSpeed;
			public enum FrontGunState
			{
				Rotating, Stop
			}
			public FrontGunState frontgunState;
			LinkedList<FrontGunFireCommand> frontGunCommandList;
			class FrontGunFireCommand
			{
				public int time;
				public int gunID;
				public FrontGunFireCommand(int time, int gunID)
				{
					this.time = time;
					this.gunID = gunID;
				}
			}
			int frontgunCounter;
			// embeddedguns
			int embeddedGunCounter;
			LinkedList<EmbeddedGunFireCommand> embeddedGunCommandList;
			class EmbeddedGunFireCommand
			{
				public int gunID;
				public int fireTime;
				public float yOffset;
				public EmbeddedGunFireCommand(int id, int time, float offset)
				{
					gunID = id;
					fireTime = time;
					yOffset = offset;
				}
			}
			static int[] embeddedGunYOffsets = new int[] { -75, -49, -39, -39, -39, -39, -39, -39, -39, -57, -73, -120, -73, -57, -39, -39, -39, -39, -39, -39, -39, -49, -75 };
			public Boss3FCS(Boss3 master)
			{
				this.master = master;
				turrets = new EnemyTurret[numTurrets];
				turrets[0] = master.primaries[0];
				turrets[1] = master.primaries[1];
				turrets[2] = master.secondaries[0];
				turrets[3] = master.secondaries[1];
				secondaries = master.secondaries;
				frontgunAngle = 270;
				turretModes = new PTMode[numTurrets] { PTMode.Stop, PTMode.Stop, PTMode.Stop, PTMode.Stop };
				turretFireDirections = new float[numTurrets] { 270, 270, 270, 270 };
				turretFirePositions = new PointF[numTurrets] { new PointF(240, 0), new PointF(240, 0), new PointF(240, 0), new PointF(240, 0) };
				turretCounters = new int[numTurrets];
				turretIntervals = new int[numTurrets];
				turretRepats = new int[numTurrets];
				frontGunAngleSpace = master.frontgunInterval;
				numFrontGuns = master.numFrontguns;
				frontGunCommandList = new LinkedList<FrontGunFireCommand>();
				frontgunCounter = 0;
				frontgunState = FrontGunState.Stop;
				embeddedGunCommandList = new LinkedList<EmbeddedGunFireCommand>(); 
				embeddedGunCounter = 0;
				counter = 0;
			}
			public void Step()
			{
				float angleDiff, targetDirection;
				// process turret firings
				int firstTurretToProcess = master.state == State.First ? 0 : 2;
				// In any state but First the inner check skips every turret, so turret modes only
				// advance in the first phase.
				for (int i = firstTurretToProcess; i < turrets.Length; i++)
				{
					if (master.state == State.First)
					{
						switch (turretModes[i])
						{
							case PTMode.Rotating:
								if (turrets[i].RotationState != EnemyTurret.State.Stop)
								{
									break;
								}
								turretModes[i] = PTMode.Stop;
								break;
							case PTMode.AimAndFire:
								// The counter passes 0 to interval before firing, so shots come
								// every interval + 1 frames.
								if (turretCounters[i]++ < turretIntervals[i])
								{
									break;
								}
								turrets[i].Fire();
								turretCounters[i] = 0;
								// Repeat 1 fires once and stops; repeat 0 drops to -1 and never
								// reaches 0, so the turret fires until stopped.
								if (--turretRepats[i] == 0)
								{
									turretModes[i] = PTMode.Stop;
									break;
								}
								break;
							case PTMode.FireToDirection:
								if (turrets[i].RotationState != EnemyTurret.State.Stop)
								{
									break;
								}
								turrets[i].Fire();
								turretModes[i] = PTMode.Stop;
								break;
							case PTMode.FireToPosition:
								{
									targetDirection = Functions.Atan(turretFirePositions[i].Y - turrets[i].y, turretFirePositions[i].X - turrets[i].x);
									// Within 2 degrees the turret snaps to the target and fires;
									// otherwise it keeps turning toward the target.
									if (Math.Abs(turrets[i].Angle - targetDirection) < 2)
									{
										turrets[i].Angle = targetDirection;
										turrets[i].Fire();
										break;
									}
									turrets[i].RotateTo(targetDirection);
									break;
								}
						}
					}
				}
				// Processing Frontguns
				if (frontgunState == FrontGunState.Rotating)
				{
					angleDiff = Functions.AngleDiff(frontgunAngle, frontgunTargetDirection);
					// Within one step of the target the angle snaps and stops, otherwise it moves
					// by one step toward the sign of the difference: from 270 toward 300 at 0.5
					// per frame that takes 60 frames.
					if (angleDiff <= frontgunRotationSpeed)
					{
						if (angleDiff > -frontgunRotationSpeed)
						{
							frontgunAngle = frontgunTargetDirection;
							frontgunState = FrontGunState.Stop;
						}
						else
						{
							frontgunAngle -= frontgunRotationSpeed;
						}
					}
					else if (angleDiff > frontgunRotationSpeed)
					{
						frontgunAngle += frontgunRotationSpeed;
					}
				}
				// Frontgun Shooting
				LinkedListNode<FrontGunFireCommand> c, next;
				c = frontGunCommandList.First;
				while (c != null)
				{
					// A command fires when its time equals the counter; as actions run after this,
					// a delay of 0 fires on the next frame.
					if (c.Value.time == frontgunCounter)
					{
						FireFrontGun(c.Value.gunID);
						next = c.Next;
						frontGunCommandList.Remove(c);
						c = next;
					}
					else
					{
						c = c.Next;
					}
				}
				frontgunCounter++;
				// processing embeddedGuns
				ProcEmbeddedGunCommand();
				counter++;
				// Exposed to the boss so its gun sprites match the firing angle.
				master.frontgunAngle = frontgunAngle;
			}
			public void AimAndFire(int n, float offsetAngle, int interval, int repeat)
			{
				// The argument is passed as-is to EnemyTurret.
				turrets[n].SetAutoAiming(0);// automatically aims to Myship
				turretModes[n] = PTMode.AimAndFire;
				turrets[n].AutAimOffset = offsetAngle;
				turretCounters[n] = 0;
				turretIntervals[n] = interval;
				turretRepats[n] = repeat;
			}
			public void FireToDirection(int n, float direction)
			{
				turrets[n].RotateTo(direction);
				turretModes[n] = PTMode.FireToDirection;
				turretFireDirections[n] = direction;
			}
			public void FireToPosition(int n, float dx, float dy)
			{
				turrets[n].RotateTo(Functions.Atan(dy - turrets[n].y, dx - turrets[n].x));
				turretModes[n] = PTMode.FireToPosition;
				turretFirePositions[n] = new PointF(dx, dy);
			}
			public void RotateTo(int n, float direction)
			{
				turrets[n].RotateTo(direction);
				turretModes[n] = PTMode.Rotating;
				turretFireDirections[n] = direction;
			}
			public void StopTurret(int n)
			{
				turrets[n].Stop();
				turretModes[n] = PTMode.Stop;
			}
			public void FireTurretGun(int n)
			{
				turrets[n].Fire();
			}
			private void FireFrontGun(int id)
			{
				// Same spread as the sprites: with 5 guns 15 degrees apart gun id fires at angle -
				// 30 + 15 × id, from the point 168 pixels out along that direction.
				float direction = frontgunAngle - (frontGunAngleSpace * (numFrontGuns - 1) / 2) + id * frontGunAngleSpace;
				master.Fire(direction, Enemy.nBulletVel, EnBulletType.normal, master.x + master.frontgunRotateCenterOffset.X + Functions.Cos(direction) * frontgunRadius, master.y + master.frontgunRotateCenterOffset.Y + Functions.Sin(direction) * frontgunRadius);
			}
			public void FireFrontGuns()
			{
				float direction = frontgunAngle - (frontGunAngleSpace * (numFrontGuns - 1) / 2);
				for (int i = 0; i < numFrontGuns; i++)
				{
					master.Fire(direction, Enemy.nBulletVel, EnBulletType.normal, master.x + master.frontgunRotateCenterOffset.X + Functions.Cos(direction) * frontgunRadius, master.y + master.frontgunRotateCenterOffset.Y + Functions.Sin(direction) * frontgunRadius);
					direction += frontGunAngleSpace;
				}
			}
			// delayed
			public void FireFrontGuns(int[] delays)
			{
				// Needs delays to hold at least numFrontGuns entries.
				for (int i = 0; i < numFrontGuns; i++)
				{
					frontGunCommandList.AddLast(new FrontGunFireCommand(frontgunCounter + delays[i], i));
				}
			}
			public void RotateFrontGuns(float direction, float speed)
			{
				// Targets outside 240 to 300 are clamped, so no gun aims outside that range.
				direction = direction < frontgunMinAngle ? frontgunMinAngle : direction;
				direction = direction > frontgunMaxAngle ? frontgunMaxAngle : direction;
				frontgunTargetDirection = direction;
				frontgunRotationSpeed = speed;
				frontgunState = FrontGunState.Rotating;
			}
			public void RotateFrontGuns(float direction)
			{
				RotateFrontGuns(direction, frontgunDefaultRotationSpeed);
			}
			/// <summary>
			/// Stops the turn at the current angle; queued shots still fire.
			/// </summary>
			public void StopRotateFrontGuns()
			{
				frontgunState = FrontGunState.Stop;
			}
			public void FireEmbeddedGuns(string fireCommand)
			{
				int diff, delay;
				// Needs a command of at least 23 characters. Every offset is at or below gun 3's
				// -39, so diff is never negative; the delay is the whole frames a bullet at this
				// speed needs to cover diff, and yOffset the rest, so with speed 4 gun 11 gets
				// diff 81, delay 20, yOffset 1.
				for (int i = 0; i < embeddedGunYOffsets.Length; i++)
				{
					if (fireCommand[i] == '+')
					{
						diff = embeddedGunYOffsets[3] - embeddedGunYOffsets[i];
						delay = (int)(diff / (Enemy.lBulletVel * GameVariables.Rank));
						embeddedGunCommandList.AddLast(new EmbeddedGunFireCommand(i, embeddedGunCounter + delay, diff - delay * Enemy.lBulletVel * GameVariables.Rank));
					}
				}
			}
			void ProcEmbeddedGunCommand()
			{
				LinkedListNode<EmbeddedGunFireCommand> c = embeddedGunCommandList.First;
				while (c != null)
				{
					// The node is removed before firing and the walk continues from its successor.
					if (c.Value.fireTime == embeddedGunCounter)
					{
						LinkedListNode<EmbeddedGunFireCommand> next = c;
						c = c.Next;
						embeddedGunCommandList.Remove(next);
						// Guns are 24 pixels apart with gun 11 at x, so gun 0 sits 264 to the left
						// and gun 22 264 to the right; all fire large bullets at 270 degrees.
						master.Fire(270, Enemy.lBulletVel, EnBulletType.large, new PointF(master.x + (next.Value.gunID - 11) * 24, master.y + embeddedGunYOffsets[next.Value.gunID] + next.Value.yOffset));
						continue;
					}
					else
					{
						c = c.Next;
					}
				}
				embeddedGunCounter++;
			}
		}
	}
}
