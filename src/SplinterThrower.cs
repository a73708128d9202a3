/*
 * Spawns a random number of splinters, between nMin and nMax, at one point, each with its own
 * random scale between scaleMin and scaleMax.
 */
using System;

namespace sample
{
    class SplinterThrower
    {
        public SplinterThrower(float x, float y, float z, Splinter.Type[] spType,
            float offsetWidth, float offsetHeight, float scaleMin, float scaleMax,
            int nMin, int nMax, float altitude = 100)
        {
            int n = Functions.rand(nMin, nMax + 1);
            // The scale is a random fraction of int.MaxValue, at most 1, used to interpolate
            // linearly from scaleMin toward scaleMax.
            for (int i = 0; i < n; i++ )
                new Splinter(x, y, z, spType, offsetWidth, offsetHeight,
                    scaleMin + (Functions.rand(0, int.MaxValue) / (float)int.MaxValue) * (scaleMax - scaleMin), altitude);
        }
    }
}
