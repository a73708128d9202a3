/*
 * A gun turret rides on a moving base, turns by itself and fires through one or more gun points,
 * with an optional sprite and hit box. Callers schedule work by frame: the firing and rotation
 * methods add actions to commandQueue under an absolute frame key (current plus delay), and Update
 * runs the action for the current frame and then advances current. Update also places the gun from
 * the base position and angle and passes the result to the collisions, the gun points and the
 * sprite. Step, set as the action, turns the angle toward a fixed angle or a tracked object. After
 * death, Die empties the gun points and the next Update clears the queue.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;

namespace sample
{
	internal class EnemyBreakableGun : Enemy
	{
		/// <summary>
		/// NoCommands is never stored in currentMode; CurrentMode reports it when the gun is
		/// stopped and its queue is empty.
		/// </summary>
		public enum Mode
		{
			Stop,
			Rotating,
			AutoAiming,
			NoCommands
		}

		private readonly CollisionGroup collisions;

		private readonly List<GunPoint> gunPoints;

		private readonly GameObjectAppearance graphic;

		private readonly SpriteAnimation prepareAnimation;

		private readonly PointF offset;

		/// <summary>
		/// Base angle from the previous Update, used to turn the gun along with the base.
		/// </summary>
		private Angle prevBaseAngle;

		private Angle angle;

		private float z;

		private float rotSpeed;

		private Angle targetAngle;

		private GameObject targetObj;

		private Angle errorRange;

		private Mode currentMode;

		private readonly SplinterParameter spParam;

		/// <summary>
		/// Keyed by absolute frame number; AddCommandToQueue chains several actions for the same
		/// frame into one multicast delegate.
		/// </summary>
		private SortedList<int, Action> commandQueue;

		/// <summary>
		/// Frame counter, advanced once per Update of a live gun; every queue key is counted from
		/// it.
		/// </summary>
		private int current;

		/// <summary>
		/// Called for a new target when the tracked object is null or dead.
		/// </summary>
		private Func<GameObject> aimingTargetIdentifier;

		public Mode CurrentMode
		{
			get
			{
				if (commandQueue.Count == 0 && currentMode == Mode.Stop)
				{
					return Mode.NoCommands;
				}
				return currentMode;
			}
		}

		public bool Invincible { get; set; }

		public bool HasRotatableVisual { get; set; }

		public bool FreeTurnable { get; set; }

		/// <summary>
		/// A gun with no graphic or hit box: one barrel firing bulletType along the gun's angle.
		/// </summary>
		public EnemyBreakableGun(int priority, int delay, PointF offset, EnBulletType bulletType)
			: this(priority, delay, new GunPoint[] { new GunPoint(0f, 0f, new Angle(0f), bulletType) }, offset, null, 0)
		{
		}

		public EnemyBreakableGun(int priority, int delay, IEnumerable<GunPoint> gunPoints, PointF offset, Sprite graphic, int hitPatternDiff, SpriteAnimation prepareAnimation = null, CollisionGroup collisions = null, float armor = 0f, SplinterParameter spParam = default(SplinterParameter), int score = 0)
			: base(priority, delay)
		{
			this.gunPoints = gunPoints.ToList();
			this.offset = offset;
			if (graphic != null)
			{
				this.graphic = new GameObjectAppearance(graphic, new PointF(0f, 0f), new Angle(0f), 0f, hitPatternDiff);
			}
			this.prepareAnimation = prepareAnimation;
			this.collisions = collisions;
			this.spParam = spParam;
			base.armor = armor;
			ef = score;
			// Guns start invincible, so isCollisioned reports NotDamaged until a caller clears
			// Invincible.
			Invincible = true;
			action = Step;
			if (collisions != null)
			{
				afterDraw = delegate
				{
				};
			}
			if (collisions == null)
			{
				lockable = false;
			}
			commandQueue = new SortedList<int, Action>();
			HasRotatableVisual = true;
		}

		private void SetAnimation(ref int delay)
		{
			SetBeforeAnimation(ref delay);
			SetAfterAnimation(delay);
		}

		private void SetBeforeAnimation(ref int delay)
		{
			if (prepareAnimation == null)
			{
				return;
			}
			// The delay is raised to at least the animation length so the animation can finish
			// before the shot; because delay is passed by ref, the caller's shots use the raised
			// value. Example: NumFrames 10 and delay 4 give delay 10, so the animation starts at
			// current + 0.
			if (prepareAnimation.NumFrames >= delay)
			{
				delay = prepareAnimation.NumFrames;
			}
			// Firing commands pass the delay straight on, while queue commands add current to
			// theirs.
			int animationStart = delay - prepareAnimation.NumFrames;
			AddCommandToQueue(current + animationStart, delegate
			{
				prepareAnimation.AnimateOnce();
			});
		}

		/// <summary>
		/// Plays the animation backwards at current + delay, the same delay the shots are given.
		/// </summary>
		private void SetAfterAnimation(int delay)
		{
			if (prepareAnimation != null)
			{
				AddCommandToQueue(current + delay, delegate
				{
					prepareAnimation.AnimateReverseOnce();
				});
			}
		}

		public void Fire(int delay)
		{
			SetAnimation(ref delay);
			gunPoints.ForEach(delegate(GunPoint gp)
			{
				gp.Fire(delay);
			});
		}

		public void Fire(int delay, int gunNumber)
		{
			// Of the firing methods, only this one checks deadFlag first.
			if (!deadFlag)
			{
				SetAnimation(ref delay);
				gunPoints[gunNumber].Fire(delay);
			}
		}

		public void FireNWay(int delay, int n, Angle intervalAngle)
		{
			SetAnimation(ref delay);
			gunPoints.ForEach(delegate(GunPoint gp)
			{
				gp.FireNWay(delay, n, intervalAngle);
			});
		}

		public void FireNWayDifferentially(int delay, int n, Angle intervalAngle, int maxDifference)
		{
			SetAnimation(ref delay);
			gunPoints.ForEach(delegate(GunPoint gp)
			{
				gp.FireNWayDifferentially(delay, n, intervalAngle, maxDifference);
			});
		}

		public void FireNWay(int delay, int gunNumber, int n, Angle intervalAngle)
		{
			SetAnimation(ref delay);
			gunPoints[gunNumber].FireNWay(delay, n, intervalAngle);
		}

		public void FireFanNWay(int delay, PointF target, int n, Angle intervalAngle, int intervalFrames, float rotateSpeed, bool clockwise)
		{
			// The gun first turns to one edge of the fan, then sweeps to the other edge at
			// intervalAngle per intervalFrames while firing n shots intervalFrames apart. Example:
			// n 5, intervalAngle 10 and clockwise give edges at aim + 20 and aim - 20.
			Angle angle = new Angle(Functions.Atan(target.Y - y, target.X - x));
			Angle targetAngle1 = angle + new Angle((n - 1) / 2f * intervalAngle.Value * (clockwise ? 1 : (-1)));
			Angle targetAngle2 = angle + new Angle((n - 1) / 2f * intervalAngle.Value * (clockwise ? (-1) : 1));
			SetAnimation(ref delay);
			// Adds the frames needed to reach the first edge; a 45-degree turn at 3 per frame adds
			// 15. If the turn takes less than one whole frame, the cast gives 0 and the angle is
			// set at once instead of at delay.
			int delayToFire = delay + (int)Math.Abs(Functions.AngleDiff(targetAngle1.Value, this.angle.Value) / rotateSpeed);
			if (delayToFire > delay)
			{
				RotateTo(delay, targetAngle1, rotateSpeed);
			}
			else
			{
				this.angle = targetAngle1;
			}
			RotateTo(delayToFire, targetAngle2, intervalAngle.Value / intervalFrames);
			for (int i = 0; i < n; i++)
			{
				// for loop variables are shared across iterations, so each closure needs its own
				// copy of i.
				int ii = i;
				gunPoints.ForEach(delegate(GunPoint gp)
				{
					gp.Fire(delayToFire + intervalFrames * ii);
				});
			}
		}

		public void FireRepeatedly(int delay, int times, int interval)
		{
			// Only the opening animation is scheduled here; the reverse one is placed at the last
			// shot. Example: delay 5, times 3 and interval 4 put it at current + 13.
			SetBeforeAnimation(ref delay);
			for (int i = 0; i < times; i++)
			{
				gunPoints.ForEach(delegate(GunPoint gp)
				{
					gp.Fire(delay + i * interval);
				});
			}
			SetAfterAnimation((times - 1) * interval + delay);
		}

		public void FireRepeatedly(int delay, int times, int intervalFrame, int n, Angle intervalAngle)
		{
			SetBeforeAnimation(ref delay);
			for (int i = 0; i < times; i++)
			{
				gunPoints.ForEach(delegate(GunPoint gp)
				{
					gp.FireNWay(delay + i * intervalFrame, n, intervalAngle);
				});
			}
			SetAfterAnimation((times - 1) * intervalFrame + delay);
		}

		public void Rotate(int delay, float angleDiff)
		{
			// A relative turn made in a single step; it also sets Stop, which ends any rotation or
			// auto-aim.
			AddCommandToQueue(current + delay, delegate
			{
				currentMode = Mode.Stop;
				angle += new Angle(angleDiff);
			});
		}

		public void RotateTo(int delay, Angle targetAngle, float rotateSpeed)
		{
			AddCommandToQueue(current + delay, delegate
			{
				currentMode = Mode.Rotating;
				this.targetAngle = targetAngle;
				rotSpeed = rotateSpeed;
			});
		}

		private void AddCommandToQueue(int delay, Action command)
		{
			// Commands for the same frame run in the order they were added.
			if (commandQueue.ContainsKey(delay))
			{
				commandQueue[delay] = (Action)Delegate.Combine(commandQueue[delay], command);
			}
			else
			{
				commandQueue.Add(delay, command);
			}
		}

		public void RotateStop(int delay)
		{
			AddCommandToQueue(current + delay, delegate
			{
				currentMode = Mode.Stop;
			});
		}

		public void RotateToTarget(int delay, GameObject targetObject, float rotateSpeed, Angle errorRange)
		{
			// Nothing is queued for a null target. Once the object is gone or dead, Step calls
			// aimingTargetIdentifier, which sets Stop and returns null, so aiming ends instead of
			// moving to another target.
			if (targetObject != null)
			{
				AddCommandToQueue(current + delay, delegate
				{
					SetAutoAimingMode(targetObject, rotateSpeed, errorRange);
					aimingTargetIdentifier = delegate
					{
						currentMode = Mode.Stop;
						return null;
					};
				});
			}
		}

		public void RotateToTarget(int delay, Func<GameObject> targetIdentifier, float rotateSpeed, Angle errorRange)
		{
			AddCommandToQueue(current + delay, delegate
			{
				aimingTargetIdentifier = targetIdentifier;
				// If the identifier returns null here, the mode, speed and error range stay as
				// they were.
				SetAutoAimingMode(aimingTargetIdentifier(), rotateSpeed, errorRange);
			});
		}

		private void SetAutoAimingMode(GameObject targetObject, float rotateSpeed, Angle errorRange)
		{
			targetObj = targetObject;
			if (targetObj != null)
			{
				currentMode = Mode.AutoAiming;
				rotSpeed = rotateSpeed;
				this.errorRange = errorRange;
			}
		}

		public void Step()
		{
			switch (currentMode)
			{
			case Mode.Rotating:
				angle = angle.RotateTo(targetAngle, rotSpeed);
				// Rotating ends only when the angle value exactly equals the target.
				if (angle.Value == targetAngle.Value)
				{
					currentMode = Mode.Stop;
				}
				break;
			case Mode.AutoAiming:
				if (targetObj == null || targetObj.deadFlag)
				{
					targetObj = aimingTargetIdentifier();
				}
				else
				{
					// The aim angle is the direction to the target, shifted by minus half of
					// errorRange plus Functions.rand of errorRange; with errorRange 10 that is -5
					// + Functions.rand(10).
					angle = angle.RotateTo(new Angle(Functions.Atan(targetObj.y - y, targetObj.x - x) - errorRange.Value / 2f + Functions.rand((int)errorRange.Value)), rotSpeed);
				}
				break;
			}
		}

		public void Update(float baseX, float baseY, float baseZ, Angle baseAngle)
		{
			// A dead gun drops its queued commands and is neither moved nor drawn.
			if (deadFlag)
			{
				commandQueue.Clear();
				return;
			}
			PointF rotatedOffset = Functions.Rotate(offset, baseAngle);
			x = baseX + rotatedOffset.X;
			y = baseY + rotatedOffset.Y;
			z = baseZ;
			// Unless FreeTurnable is set, the gun turns by however far the base turned since the
			// last Update, so it keeps its angle relative to the base.
			if (!FreeTurnable)
			{
				angle += baseAngle - prevBaseAngle;
			}
			if (collisions != null)
			{
				collisions.Update(x, y, angle);
			}
			gunPoints.ForEach(delegate(GunPoint gp)
			{
				gp.Update(x, y, angle);
			});
			prevBaseAngle = baseAngle;
			// Only the entry keyed exactly by current runs, so an action runs only if it is
			// scheduled at current or later.
			if (commandQueue.ContainsKey(current))
			{
				commandQueue[current]();
				commandQueue.Remove(current);
			}
			current++;
			if (graphic != null)
			{
				// Without a rotatable visual, the sprite follows the base angle rather than the
				// gun angle.
				if (HasRotatableVisual)
				{
					graphic.Update(new PointF(x, y), angle, baseZ);
				}
				else
				{
					graphic.Update(new PointF(x, y), baseAngle, baseZ);
				}
			}
		}

		public void CancelAllCommands()
		{
			// Also cancels the commands already handed to each gun point.
			commandQueue.Clear();
			gunPoints.ForEach(delegate(GunPoint g)
			{
				g.CancelAllCommands();
			});
		}

		public void Hit()
		{
			if (graphic != null)
			{
				graphic.Hit();
			}
		}

		[Conditional("DEBUG")]
		private void DrawCollisionArea()
		{
			CollisionGroup collisionGroup = collisions;
		}

		public override void onDestroyed()
		{
			middleExplosion();
			throwSplinters(x, y, z, spParam.SplinterTypes, spParam.SplinterGenerateArea.Width, spParam.SplinterGenerateArea.Height, spParam.ScaleMin, spParam.ScaleMax, spParam.NumberOfSplintersMin, spParam.NumberOfSplintersMax);
			GameVariables.addScore(ef);
			Die();
		}

		public override ColType isCollisioned(Collision c)
		{
			// Collides only while alive, with a hit box, with positive power and a hit inside the
			// collision group; any other case is NotCollisioned.
			if (collisions != null && !deadFlag && c.power > 0f && collisions.IsCollisioned(c))
			{
				if (Invincible)
				{
					return ColType.NotDamaged;
				}
				armor -= c.power;
				if (graphic != null)
				{
					graphic.Hit();
				}
				// Armor at or below zero destroys the gun. Example: armor 1 and two hits of 0.5
				// give Damaged, then Collisioned.
				if (armor <= 0f)
				{
					onDestroyed();
					return ColType.Collisioned;
				}
				return ColType.Damaged;
			}
			return ColType.NotCollisioned;
		}

		public void Destroy()
		{
			Die();
		}

		protected override void Die()
		{
			deadFlag = true;
			if (graphic != null)
			{
				graphic.Destroy();
			}
			// Emptying gunPoints means later Fire and Update calls reach no gun points.
			gunPoints.Clear();
		}
	}
}
