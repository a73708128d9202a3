/*
 * Pairs a comparable key with a payload so a list of pairs sorts by the key alone, never by the
 * payload.
 */
using System;

namespace sample
{
    internal partial struct SortContainer<TValue1, TValue2> : IComparable 
        where TValue1 : IComparable<TValue1>
    {
        public TValue1 v1;
        public TValue2 v2;
        public SortContainer(TValue1 v1, TValue2 v2)
        {
            this.v1 = v1;
            this.v2 = v2;
        }

        public int CompareTo(object obj)
        {
            // Unboxing throws if obj is null or a different SortContainer type.
            return v1.CompareTo(((SortContainer<TValue1, TValue2>)obj).v1);
        }
    }
}
