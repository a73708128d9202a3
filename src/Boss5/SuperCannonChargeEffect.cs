/*
 * Pools charge-energy particles in two queues. Start sets a frame countdown and tops up the
 * standby pool. Each Update moves one particle from standby to active every third frame while the
 * countdown is at least 30, and updates all active particles at the given location and angle. It
 * then returns at most one finished particle to standby. Destruct releases every particle in both
 * queues.
 */
namespace sample.Boss5
{
	using System.Drawing;
	using System.Collections.Generic;

	using TaoOpenGL = Tao.OpenGl.Gl;
	class SuperCannonChargeEffect
	{
		const int interval = 3;
		const int limit = 30;
		int counter;

		Queue<ChargeEffectEnergy> active;
		Queue<ChargeEffectEnergy> standby;

		public SuperCannonChargeEffect()
		{
			active = new Queue<ChargeEffectEnergy>();
			standby = new Queue<ChargeEffectEnergy>();
			for( int i = 0; i < 10; ++i ) {
				standby.Enqueue( new ChargeEffectEnergy() );
			}
		}

		public void Start( int duration )
		{
			counter = duration;
			// Number of spawn frames in the countdown. Example: duration 60 spawns at counters 60,
			// 57, ..., 30, so (60-30)/3+1 = 11, and the pool grows from 10 to 11.
			int standbyShouldAdd = (duration - limit) / interval + 1;
			if( standby.Count < standbyShouldAdd ) {
				for( int i = 0, toAdd = standbyShouldAdd - standby.Count; i < toAdd; ++i ) {
					standby.Enqueue( new ChargeEffectEnergy() );
				}
			}
		}

		public void Update( PointF location, Angle angle )
		{
			// After the countdown passes below zero, Update does nothing until Start is called
			// again.
			if( counter < 0 ) {
				return;
			}

			if( counter >= limit ) {
				if( counter % interval == 0 ) {
					ChargeEffectEnergy enq = standby.Dequeue();
					enq.Init();
					active.Enqueue( enq );
				}
			}

			foreach( ChargeEffectEnergy e in active ) {
				e.Update( location, angle );
			}

			// Only the oldest active particle is checked, so recycling happens in spawn order, one
			// per frame.
			if( active.Count > 0 ) {
				if( active.Peek().Done == true ) {
					standby.Enqueue( active.Dequeue() );
				}
			}

			counter--;
		}

		public void Destruct()
		{
			foreach( ChargeEffectEnergy e in active ) {
				e.Destruct();
			}
			active.Clear();
			foreach( ChargeEffectEnergy e in standby ) {
				e.Destruct();
			}
			standby.Clear();
		}
	}
}
