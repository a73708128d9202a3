/*
 * Builds breakable gun turrets from four fixed templates. The static constructor fills a
 * dictionary keyed by turret type with each kind's sprite pattern, splinter settings, gun points
 * and hit boxes. GenerateStandardTurret copies a template into new GunPoint and CollisionGroup
 * objects and places a sprite at the base location plus the offset rotated by the base angle. It
 * then updates the turret once with the base pose before returning it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace sample
{
    static class TurretGenerator
    {
        public enum TurretType
        {
            DoubleBarrel,
            DoubleBarrelLarge,
            SingleLarge,
            QuadrupleBarrel
        }

        /// <summary>
        /// Description of one turret kind, held by value in the dictionary. A lookup therefore
        /// yields a copy, but the GunPoints and Collisions arrays inside it are the same instances
        /// for every read.
        /// </summary>
        struct TurretTemplate
        {
            public Sprite.SpritePattern Pattern { get; set; }
            public int PatternNumber { get; set; }
            public int HitPatternDiff { get; set; }
            public SplinterParameter SplinterParameter { get; set; }
            public GunPointTemplate[] GunPoints { get; set; }
            public CollisionTemplate[] Collisions { get; set; }
        }

        /// <summary>
        /// Per-gun position, angle and bullet type relative to the turret; turned into a GunPoint
        /// for each new turret.
        /// </summary>
        struct GunPointTemplate
        {
            public PointF Offset { get; set; }
            public Angle OffsetAngle { get; set; }
            public EnBulletType BulletType { get; set; }
        }

        /// <summary>
        /// One hit box, passed to AddCollision as offset X, offset Y, width and height.
        /// </summary>
        struct CollisionTemplate
        {
            public PointF Offset { get; set; }
            public Size HitAreaSize { get; set; }
        }

        /// <summary>
        /// Filled once by the static constructor with one entry per TurretType and only read
        /// afterward.
        /// </summary>
        private static readonly Dictionary<TurretType, TurretTemplate> templates;

        private static TurretTemplate MakeDoubleBarrelTurretTemplate()
        {
            var template = new TurretTemplate();
            // All four templates use Sprite.Turrets with HitPatternDiff 1 and differ only in
            // pattern number: 2, 0, 8 and 6.
            template.Pattern = Sprite.Turrets;
            template.PatternNumber = 2;
            template.HitPatternDiff = 1;
            // The double-barrel, single-large and quadruple templates share these splinter
            // settings. Only the large double barrel differs: it adds LargeGray and uses 8 and 10
            // for the second and third values.
            template.SplinterParameter = new SplinterParameter(
                new[] { Splinter.Type.MiddleGray, Splinter.Type.Pipe },
                6,
                8,
                0.5f,
                0.8f,
                8,
                8);

            var gun1 = new GunPointTemplate();
            gun1.Offset = new PointF(31, 5);
            gun1.OffsetAngle = new Angle(0);
            gun1.BulletType = EnBulletType.normal;

            // GunPointTemplate is a struct, so this copies gun1 and only Y changes: the barrels
            // sit at (31, 5) and (31, -5), mirrored across the X axis.
            var gun2 = gun1;
            gun2.Offset = new PointF(31, -5);

            template.GunPoints = new[] { gun1, gun2 };

            var collision = new CollisionTemplate();
            collision.Offset = new PointF(0, 0);
            // Every hit box sits at offset (0, 0) and is 20 by 20, except the large double
            // barrel's 30 by 30.
            collision.HitAreaSize = new Size(20, 20);

            template.Collisions = new[] { collision };

            return template;
        }

        private static TurretTemplate MakeDoubleBarrelTurretLargeTemplate()
        {
            var template = new TurretTemplate();
            template.Pattern = Sprite.Turrets;
            template.PatternNumber = 0;
            template.HitPatternDiff = 1;
            template.SplinterParameter = new SplinterParameter(
                new[] { Splinter.Type.LargeGray, Splinter.Type.MiddleGray, Splinter.Type.Pipe },
                8,
                10,
                0.5f,
                0.8f,
                8,
                8);

            var gun1 = new GunPointTemplate();
            gun1.Offset = new PointF(44, 8);
            gun1.OffsetAngle = new Angle(0);
            gun1.BulletType = EnBulletType.large;

            // Mirrored pair at (44, 8) and (44, -8), further out than the small double barrel and
            // firing large bullets.
            var gun2 = gun1;
            gun2.Offset = new PointF(44, -8);

            template.GunPoints = new[] { gun1, gun2 };

            var collision = new CollisionTemplate();
            collision.Offset = new PointF(0, 0);
            collision.HitAreaSize = new Size(30, 30);

            template.Collisions = new[] { collision };

            return template;
        }

        private static TurretTemplate MakeSingleLargeTurretLargeTemplate()
        {
            var template = new TurretTemplate();
            template.Pattern = Sprite.Turrets;
            template.PatternNumber = 8;
            template.HitPatternDiff = 1;
            template.SplinterParameter = new SplinterParameter(
                new[] { Splinter.Type.MiddleGray, Splinter.Type.Pipe },
                6,
                8,
                0.5f,
                0.8f,
                8,
                8);

            var gun1 = new GunPointTemplate();
            // Single barrel on the X axis at (31, 0).
            gun1.Offset = new PointF(31, 0);
            gun1.OffsetAngle = new Angle(0);
            gun1.BulletType = EnBulletType.large;

            template.GunPoints = new[] { gun1 };

            var collision = new CollisionTemplate();
            collision.Offset = new PointF(0, 0);
            collision.HitAreaSize = new Size(20, 20);

            template.Collisions = new[] { collision };

            return template;
        }

        private static TurretTemplate MakeQuadrupleBarrelTurretTemplate()
        {
            var template = new TurretTemplate();
            template.Pattern = Sprite.Turrets;
            template.PatternNumber = 6;
            template.HitPatternDiff = 1;
            template.SplinterParameter = new SplinterParameter(
                new[] { Splinter.Type.MiddleGray, Splinter.Type.Pipe },
                6,
                8,
                0.5f,
                0.8f,
                8,
                8);

            // Four points mirrored across the X axis: the outer pair at X 31, the inner pair
            // further forward at X 39.
            var offsets = new[] { new PointF(31, 12), new PointF(39, 4), new PointF(39, -4), new PointF(31, -12) };

            var gunPoints = new GunPointTemplate[4];
            for (int i = 0; i < gunPoints.Length; ++i )
            {
                gunPoints[i] = new GunPointTemplate();
                gunPoints[i].Offset = offsets[i];
                gunPoints[i].OffsetAngle = new Angle(0);
                gunPoints[i].BulletType = EnBulletType.normal;
            }

            template.GunPoints = gunPoints;

            var collision = new CollisionTemplate();
            collision.Offset = new PointF(0, 0);
            collision.HitAreaSize = new Size(20, 20);

            template.Collisions = new[] { collision };

            return template;
        }

        /// <summary>
        /// Each of the four TurretType members gets one Add; Add throws on a duplicate key, so each
        /// type can appear only once.
        /// </summary>
        static TurretGenerator()
        {
            templates = new Dictionary<TurretType, TurretTemplate>();

            templates.Add(TurretType.DoubleBarrel, MakeDoubleBarrelTurretTemplate());
            templates.Add(TurretType.DoubleBarrelLarge, MakeDoubleBarrelTurretLargeTemplate());
            templates.Add(TurretType.SingleLarge, MakeSingleLargeTurretLargeTemplate());
            templates.Add(TurretType.QuadrupleBarrel, MakeQuadrupleBarrelTurretTemplate());
        }

        public static EnemyBreakableGun GenerateStandardTurret(
            TurretType type,
            float armor, int score,
            PointF offset, float offsetZ,
            PointF baseLocation, float baseZ,
            Angle baseAngle)
        {
            // A value outside the four added types makes the indexer throw KeyNotFoundException.
            var template = templates[type];

            var parray = new GunPoint[template.GunPoints.Length];
            for (int i = 0; i < parray.Length; ++i )
            {
                var p = template.GunPoints[i];
                parray[i] = new GunPoint(p.Offset.X, p.Offset.Y, p.OffsetAngle, p.BulletType);
            }

            var hits = new CollisionGroup();
            for (int i = 0; i < template.Collisions.Length; ++i )
            {
                var c = template.Collisions[i];
                hits.AddCollision(c.Offset.X, c.Offset.Y, c.HitAreaSize.Width, c.HitAreaSize.Height);
            }

            // The SizeF conversion lets the rotated offset be added to baseLocation with PointF's
            // + operator.
            PointF actualOffset = baseLocation + new SizeF(Functions.Rotate(offset, baseAngle));

            // The constructor receives the unrotated offset, while only the sprite's starting
            // position uses actualOffset with baseZ + offsetZ.
            var turret = new EnemyBreakableGun(
                300, 0,
                parray,
                offset,
                new Sprite(actualOffset.X, actualOffset.Y, baseZ + offsetZ, template.Pattern, template.PatternNumber, true),
                template.HitPatternDiff,
                null,
                hits,
                armor,
                template.SplinterParameter,
                score
                );
            turret.Update(baseLocation.X, baseLocation.Y, baseZ, baseAngle);
            return turret;
        }
    }
}
