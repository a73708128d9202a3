/*
 * Builds a smooth path through given points, using one cubic Hermite segment between each pair of
 * neighbours, and finds positions by distance travelled along it. Init scales the speed and the
 * tangents by 40, fills zero interior tangents from the neighbour directions, and measures each
 * segment with five chords into a running total. GetPoint binary-searches that total for the
 * segment holding a distance and turns the remainder into the segment's parameter. Past the end,
 * the path continues in a straight line along the last tangent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SdlDotNet.Core;
using System.Drawing;
using System.Diagnostics;

/// <summary>
/// 制御点間通過を近似する滑らか曲線(Round-Corners Non-Uniform Spline)
/// 通過点P0, ..., Pn 制御ベクトルV0，..., Vn，移動速度s
/// ベクトルV0, ... , Vnが0なら適当に補完する
/// </summary>
namespace sample.MoveUtility {
    class RoundedNonuniformSpline {
        PointF[] points;
        Vector[] vectors;

        float[] distances; //各区間の全長
        /// <summary>
        /// Entry i is the length up to the end of segment i. Segment lengths 10, 20 and 30 give 10,
        /// 30 and 60, and Length is 60.
        /// </summary>
        float[] cumulativeDistances; //区間までの累計区間長

        float speed; //移動速度

        public float Length { get { return cumulativeDistances[cumulativeDistances.Length - 1]; } }


        public RoundedNonuniformSpline(IEnumerable<PointF> points, IEnumerable<Vector> vectors, float speed) {
            Init(points, vectors, speed);

        }

        public RoundedNonuniformSpline(IEnumerable<PointF> points, Vector firstVec, Vector lastVec, float speed) {
            // Only the end tangents are given; interior entries stay at the array default for
            // SetVectors to handle.
            Vector[] constVectors = new Vector[points.Count()];
            constVectors[0] = firstVec;
            constVectors[constVectors.Length - 1] = lastVec;
            Init(points, constVectors, speed);
        }

        private void Init(IEnumerable<PointF> points, IEnumerable<Vector> vectors, float speed) {
            // Must be set before SetVectors, which uses this scaled speed for filled-in tangents.
            this.speed = speed * 40; //初期の40bit/frameから調整
            this.points = points.ToArray();
            SetVectors(vectors);
            SetDistances();
        }

        /// <summary>
        /// ベクトルがゼロならもう位置を見て適当にベクトルを補完する
        /// </summary>
        /// <param name="initialVectors"></param>
        private void SetVectors(IEnumerable<Vector> initialVectors) {
            vectors = initialVectors.ToArray();
            for (int i = 0; i < vectors.Length; i++) {
                // Given tangents get the same ×40 scaling as the speed.
                vectors[i] *= 40;
            }
            Vector zeroVector = new Vector();
            // Only interior points are filled; the first and last tangents keep whatever was
            // passed in.
            for (int i = 1; i < vectors.Length - 1; i++) {
                if (vectors[i] == zeroVector) {
                    Vector v0 = new Vector(points[i], points[i - 1]).Normalized();
                    Vector v1 = new Vector(points[i], points[i + 1]).Normalized();
                    // The filled tangent is built from unit vectors between the point and its two
                    // neighbours, normalized, then scaled by the ×40 speed.
                    vectors[i] = speed * (v1 - v0).Normalized();
                }
            }
        }

        private void SetDistances() {
            distances = new float[points.Length - 1];
            cumulativeDistances = new float[distances.Length];
            float cumulative = 0;
            for (int i = 0; i < distances.Length; i++) {
                distances[i] = CalcDistance(i);
                cumulative += distances[i];
                cumulativeDistances[i] = cumulative;
            }
        }

        /// <summary>
        /// 与えられた区間の長さを求める(５分割して近似)
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        private float CalcDistance(int i) {
            float result = 0;
            for (int b = 0; b < 5; b++) {
                // Five chords per segment. A straight segment is measured exactly; a curved one
                // comes out slightly short.
                Vector p0 = new Vector(P(i, b / 5.0f));
                Vector p1 = new Vector(P(i, (b + 1) / 5.0f));
                result += (p1 - p0).Length;
            }
            return result;
        }

        private PointF P(int i, float t) {
            float t2 = t * t;
            float t3 = t2 * t;
            Vector p0 = new Vector(points[i]);
            Vector p1 = new Vector(points[i + 1]);
            // Hermite basis: t = 0 gives p0 and t = 1 gives p1, with vectors[i] and vectors[i + 1]
            // as the end tangents.
            Vector v = (2 * t3 - 3 * t2 + 1) * p0 + (-2 * t3 + 3 * t2) * p1 + (t3 - 2 * t2 + t) * vectors[i] + (t3 - t2) * vectors[i + 1];
            return new PointF(v.X, v.Y);
        }

        /// <summary>
        /// 与えられた位置wでのX,Y座標を返す
        /// </summary>
        /// <param name="w"></param>
        /// <returns></returns>
        public PointF GetPoint(float w) {
            int i = GetInterval(w); //i番目の区間にいる
            if (i < cumulativeDistances.Length) {
                //通常の座標値
                if (i == 0) {
                    // A negative w lands here with a negative t, extending the first cubic
                    // backwards.
                    return P(i, w / distances[i]);
                } else {
                    return P(i, (w - cumulativeDistances[i - 1]) / distances[i]);
                }
            } else {
                //nを超えたら計算しない
                Vector lastVec = vectors[vectors.Length - 1].Normalized() * (w - cumulativeDistances[cumulativeDistances.Length - 1]);
                PointF lastP = points[points.Length - 1];
                return new PointF(lastP.X + lastVec.X, lastP.Y + lastVec.Y);
            }
        }

        private int GetInterval(float w) {
            return GetIntervalBinarySearch(0, cumulativeDistances.Length - 1, w);
        }

        /// <summary>
        /// Returns the first segment whose running total exceeds w, or the segment count when none
        /// does. For totals 10, 30, 60 and w = 35: middle 1 has remainder 5, the search narrows to
        /// segment 2, and 60 &gt; 35 returns 2.
        /// </summary>
        private int GetIntervalBinarySearch(int first, int last, float w) {
            if (first == last) {
                if (cumulativeDistances[first] > w) {
                    return first;
                } else {
                    return first + 1;
                }
            } else {
                int middle = first + (last - first) / 2;
                float temp = w - cumulativeDistances[middle];
                if (temp < 0) {
                    return GetIntervalBinarySearch(first, middle, w);
                } else if (temp == 0) {
                    // An exact hit on a total returns that segment, so w = 10 gives segment 0 at t
                    // = 1.
                    return middle;
                } else {
                    return GetIntervalBinarySearch(middle + 1, last, w);
                }
            }
        }

        /// <summary>
        /// Calls are dropped from builds without DEBUG. Segments alternate lime and pink so their
        /// joins show.
        /// </summary>
        [Conditional("DEBUG")]
        public void DrawCurve() {
            for (int i = 0; i < distances.Length; i++) {
                for (int j = 0; j < 127; j++) {
                    Color c = i % 2 == 0 ? System.Drawing.Color.Lime : System.Drawing.Color.Pink;
                    Sprite.DrawLine(P(i, j / 128.0f), P(i, (j + 1) / 128.0f), c);
                }
            }
        }


    }
}
