/*
 * Produces an endless stream of waypoints, each a jittered step along a fixed heading from the one
 * before, paired with the same acceleration parameters. previousLocation is kept across
 * enumerations, so a second enumeration continues from the last point rather than startLocation,
 * and callers must take only a finite number.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Collections;

namespace sample.MoveUtility
{
	/// <summary>
	/// 指定方向に移動する(ややランダム)
	/// <para>移動先座標とそこまでの加速度パラメータを返します</para>
	/// </summary>
	class DirectionalMove : IEnumerable<System.Tuple<PointF, AccelMoverParameter>>
	{
		/// <summary>
		/// Functions.rand works on ints, so error ranges are scaled by 256 before the call and
		/// divided back after, giving steps of 1/256.
		/// </summary>
		private const int scaler = 256;

		private Angle direction;
		private float directionError;
		private float minDistance;
		private float maxDistance;
		private PointF previousLocation;
		private AccelMoverParameter moveParameter;

		/// <param name="startLocation">開始座標</param>
		/// <param name="direction">方向ベクトル</param>
		/// <param name="distance">移動距離(方向ベクトルに乗算)</param>
		/// <param name="moveParameter">移動時の加速度パラメータ</param>
		/// <param name="directionError">方向ベクトルラジアンの誤差幅</param>
		/// <param name="distanceError">移動距離の誤差幅</param>
		public DirectionalMove(PointF startLocation, Angle direction, float distance, 
			AccelMoverParameter moveParameter, float directionError = 0, float distanceError = 0)
		{
			this.direction = direction;
			this.directionError = directionError;
			this.minDistance = distance - (distanceError / 2);
			this.maxDistance = distance + (distanceError / 2);
			this.moveParameter = moveParameter;

			this.previousLocation = startLocation;
		}

		public IEnumerator<System.Tuple<PointF, AccelMoverParameter>> GetEnumerator()
		{
			while (true)
			{
				// Dividing by scaler * 2 halves the spread: directionError 0.5 gives rand(-128,
				// 128) / 512, a heading within 0.25 either side.
				var heading = new Angle(direction.Value + (float)Functions.rand((int)(-directionError * scaler), (int)(directionError * scaler)) / (scaler * 2));
				// distance 100 with distanceError 20 gives rand(23040, 28160) / 256, a length
				// between 90 and 110.
				var distance = (float)Functions.rand((int)(minDistance * scaler), (int)(maxDistance * scaler)) / scaler;
				var nextLocation = new PointF(previousLocation.X + (Functions.Cos(heading.Value) * distance), previousLocation.Y + (Functions.Sin(heading.Value) * distance));
				previousLocation = nextLocation;
				yield return System.Tuple.Create( nextLocation, moveParameter );
			}
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}
	}
}
