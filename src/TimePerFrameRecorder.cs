/*
 * Measures stopwatch time per frame and shows a rolling summary in floating text pinned to the
 * clipped area. Start and Pause can bracket several timed sections within a frame. Stop records
 * the milliseconds gathered since the previous Stop into a fixed-size window and redraws the
 * latest, min, max and average values.
 */
using System.Collections.Generic;
using System.Drawing;

namespace sample
{
	class TimePerFrameRecorder
	{
		private Queue<long> window;
		private readonly int windowWidth;
		private long max;
		private long min;
		private long lastTime;
		private long windowedTimeTotal;

		private System.Diagnostics.Stopwatch stopWath;
		private string name;
		private FloatingText output;
		private PointF offset;

		public TimePerFrameRecorder(string name, int windowWidth, float x, float y)
		{
			max = 0;
			min = long.MaxValue;
			lastTime = 0;
			stopWath = new System.Diagnostics.Stopwatch();

			this.name = name;
			output = new FloatingText(sample.clipped.Left + x, sample.clipped.Top + y, "", Align.left, Color.Gray);
			offset = new PointF(x, y);

			output.Alpha = 0.75f;

			this.windowWidth = windowWidth;
			window = new Queue<long>(windowWidth);
			// The window is prefilled with zeros so the Dequeue in Stop always has an item and the
			// average always divides by the full width; because of this, the first averages read
			// low.
			for (int i = 0; i < windowWidth; i++)
			{
				window.Enqueue(0);
			}
			windowedTimeTotal = 0;
		}

		public void Start()
		{
			stopWath.Start();
		}

		public void Pause()
		{
			stopWath.Stop();
		}

		public void Stop()
		{
			stopWath.Stop();

			long nowTime = stopWath.ElapsedMilliseconds;
			// ElapsedMilliseconds keeps accumulating because the stopwatch is never reset, so
			// subtracting the last reading gives this frame's time: for example, readings of 120
			// then 137 give 17.
			long ms = nowTime - lastTime;

			long discardedTime = window.Dequeue();
			// The running total is adjusted in constant time instead of summing the whole window.
			windowedTimeTotal = windowedTimeTotal - discardedTime + ms;
			window.Enqueue(ms);

			// Min and max are rescanned because the value just dropped may have been the extreme.
			max = 0;
			min = long.MaxValue;
			foreach (long time in window)
			{
				if (time > max)
				{
					max = time;
				}
				if (time < min)
				{
					min = time;
				}
			}

			output.Text = "TR:" + name + "[" + windowWidth + "],latest:" + ms + ",m:" + min + ",M" + max + ",av:" + ((double)windowedTimeTotal / windowWidth).ToString("G4");
			output.x = sample.clipped.Left + offset.X;
			output.y = sample.clipped.Top + offset.Y;

			lastTime = nowTime;
		}
	}
}
