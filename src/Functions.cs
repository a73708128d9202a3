/*
 * Shared math and random helpers: table-based sine, cosine and arctangent in degrees, exact
 * rotations, angle wrapping and turning, clamping, and a Mersenne Twister random source that
 * SetSeed can replace. The static constructor fills the tables and creates an unseeded generator
 * before any member is used.
 */
using System;
using System.Drawing;
using jp.takel.PseudoRandom;
namespace sample
{
	static class Functions
	{
		private const int SIN_SIZE   = 360;
		private const int ATAN_SIZE  = 128;
		private const float PI_TO_DEGREE = (float)(180/Math.PI);
		
		/// <summary>
		/// Indexed by whole degrees 0–359 through AngleToTableIndex.
		/// </summary>
		private static float[] sinTable;
		/// <summary>
		/// atanTable1[i] is atan(i/127) and atanTable2[i] is atan(127/i), both in degrees. Any
		/// one-octant angle can then be found from the smaller-over-larger ratio scaled to 0..127.
		/// </summary>
		private static float[] atanTable1;
		private static float[] atanTable2;
		
		private static Random random;
		private static int randCounter;
		
		static Functions ()
		{
			int i;
			sinTable = new float[SIN_SIZE];
			for(i = 0;i < SIN_SIZE;i++){
				sinTable[i] = (float)Math.Sin(2*i*Math.PI/359);
			}
			
			atanTable1 = new float[ATAN_SIZE];
			atanTable2 = new float[ATAN_SIZE];
			atanTable1[0] = 0;
			// Set directly because 127/0 cannot be evaluated in the loop; it is also the value
			// Atan returns when x is 0.
			atanTable2[0] = 90;
			
			for(i = 1;i < ATAN_SIZE;i++)
			{
				atanTable1[i] = PI_TO_DEGREE*(float)Math.Atan((double)i/(ATAN_SIZE-1));
				atanTable2[i] = PI_TO_DEGREE*(float)Math.Atan((double)(ATAN_SIZE-1)/i);
			}
			random = new MersenneTwister();
		}
		
		/// <summary>
		/// The degree is truncated to an integer before lookup, so Sin(30.9) returns the entry for
		/// 30.
		/// </summary>
		public static float Sin(float degree)
		{
			return sinTable[AngleToTableIndex(degree)];
		}
		public static float Cos(float degree)
		{
			return sinTable[AngleToTableIndex(degree+90)];
		}
		/// <summary>
		/// Returns the angle of (x, y) in degrees within [0, 360). Each branch finds the octant and
		/// divides the smaller magnitude by the larger, so the ratio stays within 0..1, then scales
		/// it by 127 into a table. For example, (1, 1) gives index 127, which is 45°, and (−1, 0)
		/// gives 180. The cast truncates, so results step in table increments.
		/// </summary>
		public static float Atan(float y, float x)
		{
			float v;
			if(x > 0)
			{
				if( y >= 0 )
				{
					if(x >= y)
					{
						v = atanTable1[(int)((y/x)*127)];
					}
					else
					{
						v = atanTable2[(int)((x/y)*127)];
					}
				}
				else
				{
					if(x >= -y)
					{
						v = 360-atanTable1[(int)((-y/x)*127)];
					}
					else
					{
						v = 360-atanTable2[(int)((x/(-y))*127)];
					}
				}
				return v;
			}
			if(x < 0)
			{
				if( y >= 0 )
				{
					if(-x >= y)
					{
						v = 180-atanTable1[(int)((y/(-x))*127)];
					}
					else
					{
						v = 180-atanTable2[(int)((-x/y)*127)];
					}
				}
				else
				{
					if(x <= y)
					{
						v = 180+atanTable1[(int)((y/x)*127)];
					}
					else
					{
						v = 180+atanTable2[(int)((x/y)*127)];
					}
				}
				return v;
			}
			// x is 0 here: a y of zero or more gives 90, a negative y gives 270, so (0, 0) yields
			// 90.
			if( y >= 0)
			{
				return atanTable2[0];
			}
			else
			{
				return atanTable2[0]+180;
			}
		}
		
		public static float Dist( float x, float y)
		{
			return (float)Math.Sqrt(x*x + y*y);
		}
		
		/// <summary>
		/// Exact rotation through Math rather than the tables; both overloads take degrees and
		/// apply the standard 2D rotation.
		/// </summary>
		public static PointF Rotate(PointF point, Angle angle)
		{
			float x = (float)(point.X*Math.Cos(angle.Value*Math.PI/180) - point.Y*Math.Sin(angle.Value*Math.PI/180));
			float y = (float)(point.X*Math.Sin(angle.Value*Math.PI/180) + point.Y*Math.Cos(angle.Value*Math.PI/180));
			
			return new PointF(x,y);
		}
		
		public static PointF Rotate(float x,float y,float angle)
		{
			float cosv = (float)(Math.Cos(angle*Math.PI/180));
			float sinv = (float)(Math.Sin(angle*Math.PI/180));
			float x1 = x*cosv - y*sinv;
			float y1 = x*sinv + y*cosv;
			return new PointF(x1,y1);
		}
		
		/// <summary>たかだか±180°の範囲で 2 角の差を求める</summary>
		public static float AngleDiff( float a, float b )
		{
			// For example, a 350 and b 10 give (−340) % 360 = −340, and adding 360 gives 20.
			float diff = (b-a) % 360;
			
			if( diff <= -180 )
				diff += 360;
			else
			if( diff > 180 )
				diff -= 360;
			
			return diff;
		}
		
		/// <summary>
		/// Values of 360 or more take % 360; negatives add whole turns. For example, −30:
		/// floor(−30/360) = −1, so −30 + 360 = 330.
		/// </summary>
		public static float RegularizeAngle(float angle)
		{
			if(angle >= 360)
				angle %= 360;
			else
			if(angle < 0)
				angle -= SIN_SIZE*(int)Math.Floor(angle/360);
			return angle;
		}
		
		public static int AngleToTableIndex(float angle)
		{
			return (int)RegularizeAngle((int)angle);
		}
		
		/// <summary>
		/// Turns angle toward endAngle by at most omega along the shorter way and returns true once
		/// it reaches the target. diff is the current angle minus the target, wrapped; for example,
		/// angle 10, target 350 and omega 5 give diff 20, so angle becomes 5. Only the step uses
		/// the wrapped value; angle itself is not normalised.
		/// </summary>
		public static bool RotateTo(ref float angle,float endAngle,float omega)
		{
			float a,diff;
			bool  completed = false;
			
			a = angle%360;
			if(a < 0)
				a += 360;
			
			diff = AngleDiff(endAngle,a);
			if(diff > 0)
			{
				if(diff > omega)
				{
					angle = angle-omega;
					completed = false;
				}
				else
				{
					angle = angle-diff;
					completed = true;
				}
			}
			else
			if(diff < 0)
			{
				if(diff < -omega)
				{
					angle = angle+omega;
					completed = false;
				}
				else
				{
					angle = angle-diff;
					completed = true;
				}
			}
			else
			{
				completed = true;
			}
			return completed;
		}

		/// <summary>
		/// Replaces the generator, so the following rand sequence repeats for the same seed.
		/// </summary>
		public static void SetSeed(uint seed)
		{
			random = new MersenneTwister(seed);
		}
		/// <summary>
		/// Per the System.Random contract min is inclusive and max exclusive, so rand(150, 180)
		/// yields 150–179.
		/// </summary>
		public static int rand(int min,int max)
		{
			return random.Next(min,max);
		}
		public static int rand(int max)
		{
			return random.Next(max);
		}

		/// <summary>
		/// Conditional("DEBUG") removes calls to these helpers from builds without DEBUG defined.
		/// </summary>
		[System.Diagnostics.Conditional("DEBUG")]
		private static void PrintDebugInfo(int value)
		{
			System.Diagnostics.Debug.WriteLine("Functions.rand:"+randCounter+"#"+value);
			randCounter++;
		}
		[System.Diagnostics.Conditional("DEBUG")]
		private static void ResetDebugInfo(uint seed)
		{
			System.Diagnostics.Debug.WriteLine("Functions:Set random seed to"+seed);
			randCounter = 0;
		}
		
		/// <summary>
		/// Clamps value into [min, max]; the min test is made first.
		/// </summary>
		public static float Restrict(float value, float min, float max)
		{
			return value < min ? min : value > max ? max : value;
		}
		
		public static float Max(float v1, float v2)
		{
			return v1 >= v2 ? v1 : v2;
		}
		public static float Min(float v1, float v2)
		{
			return v1 < v2 ? v1 : v2;
		}
	}
}
