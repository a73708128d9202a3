/*
 * Emits bomb effects from a damaged craft: once armor falls below armorThreshold, every third
 * Update spawns one BombEffect2 at the offset rotated by the craft's angle. The effect's size
 * grows with missing armor as minSize + clamp((armorThreshold - armor) / 80, 0, maxSize -
 * minSize). For example, threshold 40 and armor 0 with the defaults give 0.1 + 0.4 = 0.5.
 */
using System.Drawing;
using SdlDotNet.Graphics;

namespace sample
{
    class FlameGenerator
    {
        PointF offset;
        readonly float minSize;
        readonly float maxSize;
        readonly float armorThreshold;
        int counter;
        float offsetZ;

        public FlameGenerator(PointF offset, float offsetZ, float armorThreshold, float minSize = 0.1f, float maxSize = 0.5f)
        {
            this.offset = offset;
            this.offsetZ = offsetZ;
            this.armorThreshold = armorThreshold;
            this.minSize = minSize;
            this.maxSize = maxSize;
        }

        public void Update(float baseX, float baseY, float baseZ, Angle angle, float altitude, float armor)
        {
            if (armor < armorThreshold)
            {
                // The counter only advances while armor is below the threshold, and keeps its
                // count otherwise.
                counter++;
                if (counter == 3)
                {
                    float bombsize = minSize + Functions.Restrict((armorThreshold - armor) / 80, 0f, maxSize - minSize);
                    PointF pos = Functions.Rotate(offset, angle);
                    new BombEffect2(0, 0, baseX + pos.X, baseY + pos.Y, baseZ + offsetZ + 1f, baseZ + offsetZ,
                        Functions.rand(-25, 25) / 100f * bombsize, -6f * bombsize, 0, bombsize, 1, altitude, BombType.small1);
                    counter = 0;
                }
            }
        }
    }
}
