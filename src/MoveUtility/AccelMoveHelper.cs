/*
 * Drives a LinearSmoothMover through a sequence of destinations, each paired with its own
 * AccelMoverParameter. Setting Destinations primes an enumerator one item ahead. Each Update moves
 * one step and, once the current leg is done, starts the next leg from the present Location, or
 * sets AllMoveDone when none remain.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace sample.MoveUtility
{
	
	// IMover から呼び出すためのインターフェイス. B 勢には直接触らせないのでこれ以上の役割がない.
	internal class AccelMoveHelper : MoveHelper
	{
		LinearSmoothMover mover;
		
		public PointF Location{
			get { return mover.Location; }
		}
		
		public Angle Direction{
			get { return mover.Direction; }
		}
		
		IEnumerable<Tuple<PointF, AccelMoverParameter>> destinations;

		public IEnumerable<Tuple<PointF, AccelMoverParameter>> Destinations {
			get { return destinations; }
			set {
				destinations = value;
				if (destinations != null) {
					destIterator = destinations.GetEnumerator();
					// nextDestAvailable records whether Current holds an unused item; an empty
					// sequence gives false, so the next finished leg sets AllMoveDone.
					nextDestAvailable = destIterator.MoveNext();
					AllMoveDone = false;
				}else{
					nextDestAvailable = false;
				}
			}
		}

		IEnumerator<Tuple<PointF, AccelMoverParameter>> destIterator;
		bool nextDestAvailable;

		public bool AllMoveDone {
			get;
			private set;
		}

		public AccelMoveHelper(PointF startPoint)
		{
			mover = new LinearSmoothMover(default(AccelMoverParameter), startPoint);
			AllMoveDone = true;
		}
		public void Update()
		{
			mover.Move();
			if(mover.Done){
				if (nextDestAvailable) {
					mover.BeginMoveToWithNewParameter(destIterator.Current.Item2, Location, destIterator.Current.Item1);
					nextDestAvailable = destIterator.MoveNext();
				} else {
					AllMoveDone = true;
				}
			}
		}
		public void StopAll()
		{
			mover.Cancel();
			Destinations = null;
		}
	}
}
