/*
 * Produces sequences of movement targets, each a random point paired with the same
 * AccelMoverParameter. RandomMove draws points inside a rectangle set by SetMoveArea.
 * RandomCruiseMove moves that rectangle onto each waypoint in turn and reuses the base enumerator,
 * which reads moveArea on every step, so each target lands near its waypoint. PlayerXTraceMove
 * keeps X in a band around the player's current X. Consumers pull targets one at a time through
 * the enumerator.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using System.Drawing;

namespace sample.MoveUtility {
    class RandomMove : IEnumerable<Tuple<PointF,AccelMoverParameter>> {
        /// <summary>
        /// Integer rectangle; targets fall between its Left and Right and between its Top and
        /// Bottom.
        /// </summary>
        protected Rectangle moveArea;// where can move
        protected AccelMoverParameter moveParameter;

        public RandomMove( AccelMoverParameter moveParameter , PointF center , Size areaSize ) {
            SetMoveArea( center , areaSize );

            this.moveParameter = moveParameter;
        }

        public void SetMoveArea( PointF center , Size areaSize ) {
            // Centers the rectangle on the point; for example, center (240,240) with size 100x60
            // gives Left 190, Top 210, Right 290, Bottom 270. Width/2 uses integer division, and
            // the corner is truncated to int.
            moveArea = new Rectangle(
                (int)( center.X - areaSize.Width / 2 ) ,
                (int)( center.Y - areaSize.Height / 2 ) ,
                areaSize.Width ,
                areaSize.Height
                );
        }

        public virtual IEnumerator<Tuple<PointF , AccelMoverParameter>> GetEnumerator() {
            // Never ends, so callers must stop pulling targets themselves.
            while ( true ) {
                yield return Tuple.Create<PointF , AccelMoverParameter>(
                    new PointF() {
                        X = Functions.rand( moveArea.Left , moveArea.Right ) ,
                        Y = Functions.rand( moveArea.Top , moveArea.Bottom )
                    } ,
                    moveParameter
                    );
            }
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }
    }

    class RandomCruiseMove : RandomMove {
        IEnumerator<Tuple<PointF , AccelMoverParameter>> randomPointEnumerator;
        IEnumerable<PointF> points;
        Size randomAreaSize;

        int repeat;
        int repeatCount;

        public RandomCruiseMove( IEnumerable<PointF> points , Size randomAreaSize , AccelMoverParameter moverParameter , int loop )
            : base( moverParameter , new PointF() { X = 240 , Y = 240 } , new Size() ) {

            this.points = points;
            this.randomAreaSize = randomAreaSize;
            // Calls RandomMove's own enumerator, which reads the moveArea field on each MoveNext,
            // so moving the area shifts where the next point falls.
            this.randomPointEnumerator = base.GetEnumerator();
            this.repeat = loop;
        }

        public override IEnumerator<Tuple<PointF , AccelMoverParameter>> GetEnumerator() {
            // repeatCount is a field that is never reset, so once all loops finish a fresh
            // enumeration yields nothing; with loop 2 and three waypoints, six targets come out.
            while ( repeatCount < repeat ) {
                foreach ( PointF goal in points ) {
                    SetMoveArea( goal , randomAreaSize );
                    randomPointEnumerator.MoveNext();
                    yield return randomPointEnumerator.Current;
                }
                repeatCount++;
            }
        }
    }

    class PlayerXTraceMove : RandomMove {

        /// <summary>
        /// Width of the random band around the player's X; at 0 the target X is just the clamped
        /// player X.
        /// </summary>
        public float ErrorWidth {
            get;
            set;
        }

        public PlayerXTraceMove( AccelMoverParameter moveParameter , PointF center , Size areaSize )
            : base( moveParameter , center , areaSize ) {
        }

        public override IEnumerator<Tuple<PointF , AccelMoverParameter>> GetEnumerator() {
            while ( true ) {
                // Clamping by half the width keeps the whole band inside the area; for example,
                // with area 0 to 480, width 40 and the player at 470, X clamps to 460, then is
                // drawn between 440 and 480.
                float destX = Functions.Restrict(
                    MyShip.point.X,
                    moveArea.Left + ErrorWidth / 2,
                    moveArea.Right - ErrorWidth / 2 );

                destX = Functions.rand( (int)( destX - ErrorWidth / 2 ) , (int)( destX + ErrorWidth / 2 ) );

                int destY = Functions.rand( moveArea.Top , moveArea.Bottom );

                yield return Tuple.Create<PointF , AccelMoverParameter>(
                    new PointF() {
                        X = destX ,
                        Y = destY ,
                    } ,
                    moveParameter );
            }
        }
    }
}
