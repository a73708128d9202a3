/*
 * Holds the settings for one kind of splinter burst: piece types, count range, scale range and
 * spawn area size. All are fixed by the constructor, which defaults to 6 to 8 pieces, scale 0.5 to
 * 0.8 and an 8 by 8 area.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace sample
{
    /// <summary>
    /// 破片の生成パラメータ
    /// </summary>
    struct SplinterParameter
    {
        public Size SplinterGenerateArea
        {
            get;
            private set;
        }
        public float ScaleMin
        {
            get;
            private set;
        }
        public float ScaleMax
        {
            get;
            private set;
        }
        public int NumberOfSplintersMin
        {
            get;
            private set;
        }
        public int NumberOfSplintersMax
        {
            get;
            private set;
        }
        public Splinter.Type[] SplinterTypes
        {
            get;
            private set;
        }

        public SplinterParameter(IEnumerable<Splinter.Type> splinterTypes, int numSplintersMin = 6, int numSplintersMax = 8,
            float scaleMin = 0.5f, float scaleMax = 0.8f, int splinterAreaWidth = 8, int splinterAreaHeight = 8)
            : this()
        {
            // ToArray makes a new array, so later changes to the passed sequence do not reach this
            // struct. A default-constructed instance has null here.
            SplinterTypes = splinterTypes.ToArray();
            NumberOfSplintersMin = numSplintersMin;
            NumberOfSplintersMax = numSplintersMax;
            ScaleMin = scaleMin;
            ScaleMax = scaleMax;
            SplinterGenerateArea = new Size(splinterAreaWidth, splinterAreaHeight);
        }
    }
}
