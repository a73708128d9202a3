// Stand-in for jp.takel.PseudoRandom.MersenneTwister (not served by any registry): the MT19937
// generator of Matsumoto and Nishimura, written from its published definition, as a System.Random.
using System;

namespace jp.takel.PseudoRandom
{
    public class MersenneTwister : Random
    {
        const int N = 624;
        const int M = 397;
        const uint MatrixA = 0x9908b0dfu;
        const uint UpperMask = 0x80000000u;
        const uint LowerMask = 0x7fffffffu;

        readonly uint[] mt = new uint[N];
        int mti;

        public MersenneTwister() : this((uint)Environment.TickCount)
        {
        }

        public MersenneTwister(uint seed)
        {
            mt[0] = seed;
            for (int i = 1; i < N; i++)
                mt[i] = 1812433253u * (mt[i - 1] ^ (mt[i - 1] >> 30)) + (uint)i;
            mti = N;
        }

        // genrand_int32: the next 32-bit output.
        public uint NextUInt()
        {
            if (mti >= N) Regenerate();
            uint y = mt[mti++];
            y ^= y >> 11;
            y ^= (y << 7) & 0x9d2c5680u;
            y ^= (y << 15) & 0xefc60000u;
            y ^= y >> 18;
            return y;
        }

        // 0..max-1 (0 when max is 0), from the high bits of one output.
        public uint NextUInt(uint max)
        {
            return (uint)(((ulong)NextUInt() * max) >> 32);
        }

        public override int Next()
        {
            uint v;
            do v = NextUInt() >> 1; while (v == int.MaxValue);
            return (int)v;
        }

        public override int Next(int maxValue)
        {
            if (maxValue < 0) throw new ArgumentOutOfRangeException("maxValue");
            return (int)NextUInt((uint)maxValue);
        }

        public override int Next(int minValue, int maxValue)
        {
            if (minValue > maxValue) throw new ArgumentOutOfRangeException("minValue");
            return (int)(minValue + (long)NextUInt((uint)((long)maxValue - minValue)));
        }

        // [0, 1) with 32-bit resolution (genrand_real2); NextDouble goes through here.
        protected override double Sample()
        {
            return NextUInt() * (1.0 / 4294967296.0);
        }

        void Regenerate()
        {
            for (int k = 0; k < N; k++)
            {
                uint y = (mt[k] & UpperMask) | (mt[(k + 1) % N] & LowerMask);
                mt[k] = mt[(k + M) % N] ^ (y >> 1) ^ ((y & 1u) != 0 ? MatrixA : 0u);
            }
            mti = 0;
        }
    }
}
