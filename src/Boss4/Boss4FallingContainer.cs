/*
 * Drops one container appearance under acceleration, pushing its position, altitude and z to it
 * each step, and replaces it with an explosion and splinters once it gets low enough.
 */
using System;
using System.Drawing;

namespace sample.Boss4
{
	/// <summary>個々のコンテナをグループで落としたいときに使う．Boss4ActionBaseを継承はめんどいので除去してます</summary>
	class Boss4FallingContainer : GameObject
	{
		private const float vMax = 0.5f;
		private const float a = 0.025f;
		
		Boss4ContainerAppearance appearance;
		
		Angle angle;
		float v, altitude, z;
		
		public Boss4FallingContainer(Boss4ContainerAppearance appearance, PointF location, Angle angle, float z, float altitude) : base(0, 0)
		{
			this.appearance = appearance;
			this.x = location.X;
			this.y = location.Y;
			this.z = z;
			this.angle = angle;
			this.altitude = altitude;
			this.action = Fall;
		}

		private void Fall()
		{
			altitude -= v;
			z -= v * 0.25f;

			// v starts at 0 and is read before it grows, so the first call moves nothing; full
			// speed of about 0.5 per step comes after roughly 20 calls.
			if (v < vMax)
			{
				v += a;
			}

			appearance.Update(new PointF(x, y), angle, z, altitude);

			//タイミングによって，背景より下に入り込んで表示を隠すことがあるので暫定修正．
			if (altitude <= 60)
			{
				Destroy();
			}
		}

		private void Destroy()
		{
			Die();
			new MiddleExplosion(0, 1.2f, 4, x, y, z, SoundManager.SEType.Middle01, altitude);
			new SplinterThrower(x, y, 5, new[] { Splinter.Type.LargeGray, Splinter.Type.MiddleGray, Splinter.Type.MiddleDarkGray, Splinter.Type.Pipe }, 32, 32, 0.5f, 0.8f, 16, 20, altitude);
		}

		protected override void Die()
		{
			deadFlag = true;
			appearance.Destroy();
		}
	}
}
