/*
 * Builds and runs the seven breakable guns of a mid-sized enemy, kept in a dictionary keyed by the
 * Guns enum. The owner calls Update every frame with the hull's base point, angle and depth. That
 * moves each gun, makes it hittable once its y is below 480, and turns the three main turrets
 * toward the player unless they are auto-aiming. The Fire methods let attack code trigger guns by
 * name, and the main and sub turret methods do nothing for a gun that is still invincible. Each
 * gun's death is reported through the constructor's callback with its enum value as an int, and
 * IsAllWeaponsDestroyed tells when every gun is gone.
 */
using Sdl = global::Tao.Sdl.Sdl;
using Gl = global::Tao.OpenGl.Gl;
using Glu = global::Tao.OpenGl.Glu;
using Tao.OpenGl;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

namespace sample
{
    class MidEnemy12WeaponSystem
    {
        /// <summary>
        /// The explicit values matter: a destroyed gun reports (int)key to the destroy callback, so
        /// 0 to 6 are what identify guns to the owner.
        /// </summary>
        public enum Guns
        {
            FrontStarboardside = 0, FrontPortside = 1, MainFront = 2, MainCenter = 3, MainRear = 4, SubStarboardside = 5, SubPortside = 6
        };
        /// <summary>
        /// Holds exactly one gun per enum value, filled in the constructor and never changed
        /// afterward.
        /// </summary>
        private Dictionary<Guns, EnemyBreakableGun> guns;
        private Action<int> destroyCallback;
        public MidEnemy12WeaponSystem(PointF basePoint, Angle baseAngle, float baseZ, Action<int> destroyCallback)
        {
            guns = new Dictionary<Guns, EnemyBreakableGun>();
            // Each gun gets its offset from the base point as a PointF, a Sprite and collision
            // boxes placed at base point plus that offset, and a CollisionGroup that pairs each
            // RectangleF with its own offset; the front guns add a second 32x32 box at x offset
            // -32, hence offsets (0,0) and (-32,0).
            guns.Add(Guns.FrontStarboardside, new EnemyBreakableGun(
                300, 0,
                new GunPoint[] { new GunPoint(7, 1, new Angle(0), EnBulletType.normal), new GunPoint(-10, -8, new Angle(0), EnBulletType.normal) },
                new PointF(72, -32), new Sprite(basePoint.X + 72, basePoint.Y + -32, baseZ + 1, Sprite.MidEnemy12, 22, false), 1,
                null,
                new CollisionGroup(
                    new colRectangle[] { new colRectangle(new RectangleF(basePoint.X + 72, basePoint.Y + -32, 32, 32)), new colRectangle(new RectangleF(basePoint.X + 72 - 32, basePoint.Y + -32, 32, 32)), },
                    new PointF(0, 0), new PointF(-32, 0)),
                18, new SplinterParameter(new[] { global::sample.Splinter.Type.MiddleDarkRed, global::sample.Splinter.Type.MiddleRed, global::sample.Splinter.Type.Pipe }), 500)
            );
            guns.Add(Guns.FrontPortside, new EnemyBreakableGun(
                300, 0,
                new GunPoint[] { new GunPoint(7, -1, new Angle(0), EnBulletType.normal), new GunPoint(-10, 8, new Angle(0), EnBulletType.normal) },
                new PointF(72, 32), new Sprite(basePoint.X + 72, basePoint.Y + -32, baseZ + 1, Sprite.MidEnemy12, 20, false), 1,
                null,
                new CollisionGroup(
                    new colRectangle[] { new colRectangle(new RectangleF(basePoint.X + 72, basePoint.Y + 31, 32, 32)), new colRectangle(new RectangleF(basePoint.X + 72 - 32, basePoint.Y + 31, 32, 32)), },
                    new PointF(0, 0), new PointF(-32, 0)),
                18, new SplinterParameter(new[] { global::sample.Splinter.Type.MiddleDarkRed, global::sample.Splinter.Type.MiddleRed, global::sample.Splinter.Type.Pipe }), 500));
            // The three main turrets share one layout, firing large bullets from two points at 8
            // and -9 across, and sit on the centerline at x offsets 2, -62 and -126.
            guns.Add(Guns.MainFront, new EnemyBreakableGun(
                300, 0,
                new GunPoint[] { new GunPoint(27, 8, new Angle(0), EnBulletType.large), new GunPoint(27, -9, new Angle(0), EnBulletType.large) },
                new PointF(2, 0), new Sprite(basePoint.X + 2, basePoint.Y + 0, baseZ + 1, Sprite.MidEnemy12, 16, true), 1,
                null,
                new CollisionGroup(
                    new colRectangle[] { new colRectangle(new RectangleF(basePoint.X + 2, basePoint.Y + 0, 56, 56)), },
                    new PointF(0, 0)),
                42, new SplinterParameter(new[] { global::sample.Splinter.Type.Pipe, global::sample.Splinter.Type.LargeGray, global::sample.Splinter.Type.MiddleGray, global::sample.Splinter.Type.MiddleDarkGray }), 1000));
            guns.Add(Guns.MainCenter, new EnemyBreakableGun(
                300, 0,
                new GunPoint[] { new GunPoint(27, 8, new Angle(0), EnBulletType.large), new GunPoint(27, -9, new Angle(0), EnBulletType.large) },
                new PointF(-62, 0), new Sprite(basePoint.X - 62, basePoint.Y, baseZ + 1, Sprite.MidEnemy12, 16, true), 1,
                null,
                new CollisionGroup(
                    new colRectangle[] { new colRectangle(new RectangleF(basePoint.X -62, basePoint.Y + 0, 56, 56)), },
                    new PointF(0, 0)),
                42, new SplinterParameter(new[] { global::sample.Splinter.Type.Pipe, global::sample.Splinter.Type.LargeGray, global::sample.Splinter.Type.MiddleGray, global::sample.Splinter.Type.MiddleDarkGray }), 1000));
            guns.Add(Guns.MainRear, new EnemyBreakableGun(
                300, 0,
                new GunPoint[] { new GunPoint(27, 8, new Angle(0), EnBulletType.large), new GunPoint(27, -9, new Angle(0), EnBulletType.large) },
                new PointF(-126, 0), new Sprite(basePoint.X - 126, basePoint.Y + 0, baseZ + 1, Sprite.MidEnemy12, 16, true), 1,
                null,
                new CollisionGroup(
                    new colRectangle[] { new colRectangle(new RectangleF(basePoint.X - 126, basePoint.Y + 0, 56, 56)), },
                    new PointF(0, 0)),
                35, new SplinterParameter(new[] { global::sample.Splinter.Type.Pipe, global::sample.Splinter.Type.LargeGray, global::sample.Splinter.Type.MiddleGray, global::sample.Splinter.Type.MiddleDarkGray }), 1000));
            // The sub guns sit 85 to either side at x offset -156, each with a single muzzle and
            // one 40x40 box.
            guns.Add(Guns.SubStarboardside, new EnemyBreakableGun(
                300, 0,
                new GunPoint[] { new GunPoint(23, 0, new Angle(0), EnBulletType.normal) },
                new PointF(-156, -85), new Sprite(basePoint.X - 156, basePoint.Y - 85, baseZ + 1, Sprite.MidEnemy12, 18, true), 1,
                null,
                new CollisionGroup(
                    new colRectangle[] { new colRectangle(new RectangleF(basePoint.X - 156, basePoint.Y - 85, 40, 40)) },
                    new PointF(0, 0)),
                22, new SplinterParameter(new[] { global::sample.Splinter.Type.Pipe, global::sample.Splinter.Type.MiddleGray, global::sample.Splinter.Type.MiddleDarkGray }), 750));
            guns.Add(Guns.SubPortside, new EnemyBreakableGun(
                300, 0,
                new GunPoint[] { new GunPoint(23, 0, new Angle(0), EnBulletType.normal) },
                new PointF(-156, 85), new Sprite(basePoint.X - 156, basePoint.Y + 85, baseZ + 1, Sprite.MidEnemy12, 18, true), 1,
                null,
                new CollisionGroup(
                    new colRectangle[] { new colRectangle(new RectangleF(basePoint.X - 156, basePoint.Y + 85, 40, 40)) },
                    new PointF(0, 0)),
                22, new SplinterParameter(new[] { global::sample.Splinter.Type.Pipe, global::sample.Splinter.Type.MiddleGray, global::sample.Splinter.Type.MiddleDarkGray }), 750));
            this.destroyCallback = destroyCallback;
            // Each handler captures its own foreach variable, which C# creates per iteration, so a
            // dying gun reports its own key rather than the last one.
            foreach (var i in guns)
            {
                i.Value.deadEvent += (GameObject s, EventArgs e) => destroyCallback((int)i.Key);
            }
            // Places every gun at the starting base point before the first frame.
            Update(basePoint, baseAngle, baseZ);
        }
        public void Update(PointF basePoint, Angle baseAngle, float baseZ)
        {
            foreach (var i in guns)
            {
                i.Value.Update(basePoint.X, basePoint.Y, baseZ, baseAngle);
                // A gun becomes vulnerable on the first frame its y is below 480, and nothing here
                // makes it invincible again.
                if (i.Value.y < 480)
                {
                    i.Value.Invincible = false;
                    switch (i.Key)
                    {
                        case Guns.MainFront:
                        case Guns.MainCenter:
                        case Guns.MainRear:
                            // While not in AutoAiming mode, a main turret is turned toward the
                            // player ship on every frame, with 0.75 as the turn argument.
                            if (i.Value.CurrentMode != EnemyBreakableGun.Mode.AutoAiming)
                                i.Value.RotateToTarget(0, MyShip.PlayerShip, 0.75f, new Angle(0));
                            break;
                    }
                }
            }
        }
        /// <summary>
        /// Fires both front guns with no invincibility check, unlike the turret methods below.
        /// </summary>
        public void FireFrontGuns(int delay)
        {
            guns[Guns.FrontPortside].Fire(delay);
            guns[Guns.FrontStarboardside].Fire(delay);
        }
        /// <summary>
        /// Any key other than the three main turrets is ignored, as is a turret still invincible,
        /// so calls made before it is below y 480 fire nothing.
        /// </summary>
        public void FireMainTurret(Guns turret, int delay)
        {
            switch (turret)
            {
                case Guns.MainFront:
                case Guns.MainCenter:
                case Guns.MainRear:
                    if(!guns[turret].Invincible)
                        guns[turret].Fire(delay); 
                    break;
            }
        }
        /// <summary>
        /// Only the two sub guns respond; the fan is aimed at MyShip.point, and the last argument
        /// is true for the starboard gun and false for the portside one.
        /// </summary>
        public void FireSubTurret(Guns subTurret, int delay,int n,Angle intervalAngle,int intervalFrames)
        {
            switch (subTurret)
            {
                case Guns.SubStarboardside:
                case Guns.SubPortside:
                    if (!guns[subTurret].Invincible)
                    {
                        guns[subTurret].FireFanNWay(delay, MyShip.point, n, intervalAngle, intervalFrames, 3,subTurret == Guns.SubStarboardside);
                    }
                    break;
            }
        }
        /// <summary>
        /// Destroys every gun in the dictionary, whether or not it has already died.
        /// </summary>
        public void Destroy()
        {
            foreach (var i in guns.Values)
                i.Destroy();
        }
        /// <summary>
        /// True only when all seven guns have set deadFlag; the dictionary is never empty, so this
        /// cannot be true before a gun dies.
        /// </summary>
        public bool IsAllWeaponsDestroyed()
        {
            return guns.Values.All(gun => gun.deadFlag);
        }
    }
}
