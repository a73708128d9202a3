/*
 * Base for mid-size enemies built from a MoveHelper, a GameObjectAppearance and a CollisionGroup.
 * Once delay has run out, act copies the mover's location into x and y and refreshes the graphics.
 * It then runs the Enemy tick, re-places the collision group, and kills the enemy after it has
 * entered and then left the frame. isCollisioned turns a hit into damage, and Die tears down the
 * appearance before calling the OnDie hook.
 */
using System.Drawing;

namespace sample
{
    abstract class MidEnemyB : Enemy
    {
        protected const float BASE_Z = 25;
        protected const int defaultPriority = 300;

        protected float z = BASE_Z;
        protected float altitude = 100f;

        protected float defaultSplinterScaleMin = 0.5f;
        protected float defaultSplinterScaleMax = 0.8f;

        protected CollisionGroup colGroup;
        protected MoveUtility.MoveHelper mover;
        protected GameObjectAppearance appearance;
        protected Angle angle;

        bool EnteredFrame = false;

        public MidEnemyB(int priority, int delay, SizeF frameOutSize) : base(priority, delay, frameOutSize)
        {
            colGroup = new CollisionGroup();
            // Starts as an empty delegate rather than null, so subclasses can add handlers with
            // +=.
            afterDraw = () => { };
        }

        public override void act()
        {
            if (delay <= 0)
            {
                if (mover != null)
                {
                    mover.Update();
                    x = mover.Location.X;
                    y = mover.Location.Y;
                }
                if (appearance != null)
                {
                    UpdateGraphics();
                }
            }

            base.act();

            // Runs after the position update, so the boxes match this tick's x and y.
            if (colGroup != null)
            {
                colGroup.Update(x, y, angle);
            }

            if (FrameOutDieCheck())
            {
                Die();
            }
        }

        protected virtual bool FrameOutDieCheck()
        {
            if (!EnteredFrame)
            {
                // Latches on the first in-frame check, so an enemy spawned off screen is not
                // killed before it appears.
                EnteredFrame = isFrameIn();
            }

            return EnteredFrame && isFrameOut();
        }

        protected virtual bool IsInvincible()
        {
            // True only before the enemy has first entered the frame and while it lies outside the
            // 480 by 480 area, so it cannot be damaged before it shows up.
            return (!EnteredFrame)
                && !(x >= 0 && x < 480 && y >= 0 && y < 480);
        }

        protected virtual void OnHit(Collision c)
        {
            if (appearance != null)
            {
                appearance.Hit();
            }
        }

        protected virtual void UpdateGraphics()
        {
            appearance.Update(
                new PointF(x, y), angle, z, altitude
            );
        }

        protected virtual bool IsHit(Collision c)
        {
            return (colGroup != null) && colGroup.IsCollisioned(c);
        }

        public override ColType isCollisioned(Collision c)
        {
            if (IsHit(c) && !deadFlag && armor > 0)
            {
                if (IsInvincible())
                {
                    return ColType.NotDamaged;
                }

                OnHit(c);
                // For example, armor 7 and power 3 give Damaged at 4, Damaged at 1, then -2, which
                // calls onDestroyed and returns Collisioned. Later hits return NotCollisioned
                // because armor is no longer positive.
                armor -= c.power;
                if (armor <= 0)
                {
                    onDestroyed();
                    return ColType.Collisioned;
                }
                else
                {
                    return ColType.Damaged;
                }
            }
            else
            {
                return ColType.NotCollisioned;
            }
        }


        protected override void Die()
        {
            deadFlag = true;
            if (appearance != null)
            {
                appearance.Destroy();
            }
            OnDie();
        }

        protected virtual void OnDie()
        {
        }
    }
}
