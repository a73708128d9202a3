/*
 * A gun mounted on a parent object at a fixed offset and angle. It schedules shots on a frame
 * timeline. The Fire methods queue actions keyed by absolute frame (current plus delay). Update,
 * called once per frame, runs whatever is due after recomputing the gun's world pose from the
 * parent, then advances the frame counter. Shots therefore use the parent's pose at the frame they
 * fire, not the pose when they were queued.
 */
using System;
using System.Collections.Generic;

namespace sample
{
    class GunPoint
    {
        float x;
        float y;
        float offsetX;
        float offsetY;

        Angle angle;
        Angle offsetAngle;

        /// <summary>
        /// Keyed by absolute frame number; the SortedList keeps at most one delegate per frame.
        /// </summary>
        SortedList<int, Action> commandQueue;
        EnBulletType bulletType;
        int current;

        public GunPoint(float offsetX, float offsetY, Angle offsetAngle, EnBulletType bulletType)
        {
            this.offsetX = offsetX;
            this.offsetY = offsetY;
            this.offsetAngle = offsetAngle;

            commandQueue = new SortedList<int, Action>();
            this.bulletType = bulletType;
        }

        void AddCommandToQueue(int delay, Action command)
        {
            // Example: current 100 with delay 19 gives key 119. If a key is already taken, the new
            // action is chained onto the existing delegate, so both run on that frame.
            int key = delay + current;
	        if (!commandQueue.ContainsKey(key))
		        commandQueue.Add(key, command);
	        else
		        commandQueue[key] += command;
        }

        public void Fire(int delay)
        {
            AddCommandToQueue(
                delay,
                () => new EnemyBullet(bulletType, x, y, angle.Value, EnemyBullet.BASE_Z, 0)
            );
        }
        public void FireNWay(int delay, int n, Angle angleInterval)
        {
            AddCommandToQueue(
                delay,
                () => {
                    // Centres the spread on the gun angle. For n = 4, an interval of 5 and angle
                    // 90, the start is 90 − 1.5·5 = 82.5, giving shots at 82.5, 87.5, 92.5 and
                    // 97.5.
                    var startAngle = new Angle(angle.Value - (n - 1) / 2f * angleInterval.Value);

                    for (int i = 0; i < n; i++){
                        Angle angleItem = startAngle + new Angle(angleInterval.Value * i);
                        new EnemyBullet(bulletType, x, y, angleItem.Value, EnemyBullet.BASE_Z, 0);
                    }
                }
            );
        }
        public void FireNWayDifferentially(int delay, int n, Angle angleInterval, int maxDifference)
        {
            // Only the relative offsets are fixed now; the gun angle is added when each shot runs.
            var startAngleWithoutConnectionToPlayer = new Angle(
                -(n - 1) / 2f * angleInterval.Value
            );

            for (int i = 0; i < n; i++)
            {
                Angle angleDiff = startAngleWithoutConnectionToPlayer + new Angle(angleInterval.Value * i);

                // Drawn separately per bullet, so the spread's bullets leave on scattered frames.
                int difference = Functions.rand(0, maxDifference + 1);
                
                AddCommandToQueue(
                    delay + difference,
                    () => new EnemyBullet(bulletType, x, y, (angle + angleDiff).Value, EnemyBullet.BASE_Z, 0)
                );
            }
        }

        public void Update(float baseObjectX, float baseObjectY, Angle baseObjectAngle)
        {
	        // The pose is refreshed only on frames with a due command, which is the only time x, y
	        // and angle are read.
	        if (commandQueue.ContainsKey(current))
	        {
		        this.UpdatePosition(baseObjectX, baseObjectY, baseObjectAngle);

                commandQueue[current]();

		        commandQueue.Remove(current);
	        }

        	// The counter advances on every call, whether or not anything fired.
        	++current;
        }

        void UpdatePosition(float baseObjectX, float baseObjectY, Angle baseObjectAngle)
        {
            angle = baseObjectAngle + offsetAngle;
            // Rotates (offsetX, offsetY) by the parent angle. At a quarter turn, an offset of (10,
            // 0) lands at (baseX, baseY + 10).
            x = baseObjectX + offsetX * Functions.Cos(baseObjectAngle.Value) + offsetY * (-Functions.Sin(baseObjectAngle.Value));
            y = baseObjectY + offsetX * Functions.Sin(baseObjectAngle.Value) + offsetY * Functions.Cos(baseObjectAngle.Value);
        }

        /// <summary>
        /// Drops pending shots but leaves the frame counter running.
        /// </summary>
        public void CancelAllCommands()
        {
            commandQueue.Clear();
        }
    }
}
