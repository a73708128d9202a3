/*
 * A turret enemy attached to a master. When autoPositioning is on, update places the turret at its
 * offset rotated by the master's angle and spins its sprite by the master's change in angle since
 * the last update. Its collision rectangles keep their starting offsets from the turret and turn
 * with the sprite's angle. isCollisioned subtracts the hitter's power from armor when the turret
 * is alive, collision is enabled and it is outside any safe zone. It returns Collisioned once
 * armor drops to zero or below, and Damaged otherwise.
 */
using System;
using System.Drawing;

namespace sample
{
    class EnemyTurret2 : Enemy
    {
        public class FloatBox
        {
            public float value;

            public FloatBox(float value)
            {
                this.value = value;
            }
        }
        PointF offset;
        IEnemyHavingTurrets master;
        float prevMastersAngle;
        Sprite graphic;
        int spritePattern;
        int flashPattern;
        bool flashFlag;
        bool previousFlash;

        public delegate bool OutOfSafeZone();
        public bool enableCollision;
        public OutOfSafeZone outOfSafezone;

        colRectangle[] collisions;
        PointF[] collisionOffset;

        Splinter.Type[] spTypes;

        bool autoPositioning;

        public EnemyTurret2(int priority, float x, float y,
            Sprite graphic, int normalPattern, int flashPattern,
            Splinter.Type[] splinterType,
            colRectangle[] collisions,
            IEnemyHavingTurrets master, PointF offset, bool autoPositioning) : base(priority)
        {
            this.x = x;
            this.y = y;
            this.graphic = graphic;
            this.spritePattern = normalPattern;
            this.flashPattern = flashPattern;

            this.spTypes = splinterType;

            this.collisions = collisions;
            // Offsets come from where the rectangles already are, so the rectangles must be passed
            // in at world positions; a centre at (110,95) with the turret at (100,100) gives an
            // offset of (10,-5).
            this.collisionOffset = new PointF[collisions.Length];
            for(int i=0; i<collisionOffset.Length; i++)
            {
                this.collisionOffset[i] = new PointF(
                    collisions[i].CenterX - x,
                    collisions[i].CenterY - y
                    );
            }

            this.master = master;

            // Starting from the master's current angle means the first update adds no spin to the
            // sprite.
            this.prevMastersAngle = master.getAngle();

            this.offset = offset;

            this.autoPositioning = autoPositioning;
        }

        public override void onDestroyed()
        {
        }

        protected void update()
        {
            // The flash state is recorded before anything moves, so isCollisioned can see whether
            // the previous update was flashing.
            previousFlash = flashFlag;
            if (autoPositioning) { updatePosition(); }
            updateCollisionPosition();
        }
        protected void updatePosition()
        {
            float c = Functions.Cos(master.getAngle());
            float s = Functions.Sin(master.getAngle());

            this.x = master.getX() + offset.X * c - offset.Y * s;
            this.y = master.getY() + offset.X * s + offset.Y * c;

            // Adds only the change since the last update, then records the current angle.
            graphic.Degree += master.getAngle() - prevMastersAngle;
            prevMastersAngle = master.getAngle();
        }
        protected void updateCollisionPosition()
        {
            // Rotation uses the sprite's angle rather than the master's, so the collision area
            // follows any turning of the turret's own sprite as well.
            float c = Functions.Cos(graphic.Degree);
            float s = Functions.Sin(graphic.Degree);
            for(int i=0; i<collisions.Length; i++)
            {
                collisions[i].CenterX = x + c * collisionOffset[i].X - s * collisionOffset[i].Y;
                collisions[i].CenterY = y + s * collisionOffset[i].X + c * collisionOffset[i].Y;
            }
        }
        protected void updateGraphics()
        {
            graphic.X = x;
            graphic.Y = y;
            graphic.pattern = flashFlag ? flashPattern : spritePattern;
        }

        public override ColType isCollisioned(Collision c)
        {
            if (!deadFlag)
            {
                if (enableCollision)
                {
                    foreach (colRectangle col in collisions)
                    {
                        if (col.isCollisioned(c))
                        {
                            // A null safe-zone check means the turret can always be damaged; while
                            // the check returns false, hits count as NotDamaged and armor is left
                            // unchanged.
                            if (outOfSafezone == null || outOfSafezone())
                            {
                                // ここに到達した場合は、ダメージを受けたことになる
                                if (!previousFlash)
                                {
                                    flashFlag = true;
                                }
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
                                return ColType.NotDamaged;
                            }
                        }
                    }
                }
            }
            // Reached when the turret is dead, collision is disabled, or no rectangle overlaps the
            // hitter.
            return ColType.NotCollisioned;
        }

        protected override void Die()
        {
            deadFlag = true;
        }
    }
}
