/*
 * In-place bubble sorts over any IList, ascending or descending according to reverseFlag. Both
 * swap only on strict inequality, so equal items keep their relative order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace sample
{
    static class ListFunc
    {
        public static void bubbleSort<TValue>(IList<TValue> list, bool reverseFlag) where TValue : IComparable<TValue>
        {
            // Counts the comparisons since the last swap in a pass. That untouched tail is then
            // dropped from later passes by shrinking iter.
            int sinceLastSwap = 0;
            for (int iter = list.Count, i = 0; i < iter; i++)
            {
                for (int j = 1; j < iter - i; j++)
                {
                    if (!reverseFlag && list[j].CompareTo(list[j - 1]) < 0
                     || (reverseFlag && list[j].CompareTo(list[j - 1]) > 0))
                    {
                        TValue tmp = list[j]; list[j] = list[j - 1]; list[j - 1] = tmp; sinceLastSwap = 0;
                    }
                    else sinceLastSwap++;
                }
                iter -= sinceLastSwap; sinceLastSwap = 0;
            }
        }

        /// <summary>
        /// Same sort with a caller-supplied comparison and no shrinking of the range, so it always
        /// makes list.Count passes.
        /// </summary>
        public static void bubbleSort<TValue>(IList<TValue> list, Comparison<TValue> comp, bool reverseFlag = false)
        {
            for (int i = 0; i < list.Count; i++)
            {
                for (int j = 1; j < list.Count - i; j++)
                {
                    if ((!reverseFlag && comp(list[j], list[j - 1]) < 0) || (reverseFlag && comp(list[j], list[j - 1]) > 0))
                    {
                        TValue tmp = list[j]; list[j] = list[j - 1]; list[j - 1] = tmp;
                    }
                }
            }
        }

        static void swap<T>(ref T e1, ref T e2)
        {
            T t = e1; e1 = e2; e2 = t;
        }
    }
}
