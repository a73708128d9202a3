/*
 * Spawns a burst of small bomb effects and plays a sound effect, all at once in the constructor;
 * the object itself keeps no state. Two stacked core blasts sit at the centre. Around them, num
 * fragments start on a ring of radius 12 × scale at random angles and fly outward at random speeds
 * scaled by scale. The shorter constructors chain down with defaults: z 50, altitude 100, then
 * scale 1, 8 fragments and sound Middle01.
 */
namespace sample
{
	class MiddleExplosion
	{
		public MiddleExplosion(int delay, float scale, int num, float x, float y, float z, SoundManager.SEType se, float altitude)
		{
			new BombEffect2(0, 0, x, y, z, z-10, 0, 0, 0, 1.4f*scale, 1.1f, altitude, BombType.small1);
			new BombEffect2(0, 0, x, y, z, z-10, 0, 0, 0, 1.0f*scale, 1.1f, altitude, BombType.small1);
			// Each fragment's velocity points along its own ring angle, so the pieces spread
			// radially from the centre.
			for(int i=0; i<num; i++){
				int dir = Functions.rand(360);
				float vel = (Functions.rand(25)/10f+0.5f)*scale;
				var eff = new BombEffect2(0, 0, x+12*scale*Functions.Cos(dir), y+12*scale*Functions.Sin(dir), z, z-10, Functions.Cos(dir)*vel, Functions.Sin(dir)*vel, 0, (Functions.rand(6)/10.0f+1.0f)*scale, 1f, altitude, BombType.small1);
			}
			
			SoundManager.PlaySE(se);
		}
		
		/// <summary>
		/// Fixes delay at 0 and z at 50, and the core effects draw at z-10.
		/// </summary>
		public MiddleExplosion(float scale, int num, float x, float y, SoundManager.SEType se, float altitude):this(0, scale, num, x, y, 50, se, altitude){}
		
		public MiddleExplosion(float scale, int num, float x, float y, SoundManager.SEType se):this(scale, num, x, y, se, 100f){}
		
		public MiddleExplosion(float x, float y):this(1.0f, 8, x, y, SoundManager.SEType.Middle01){}
	}
}
