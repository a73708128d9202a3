/*
 * Boss action that drifts randomly around (240, 220) while four front guns aim at the player and
 * fire bursts in turn. Init builds one CommandExecutor per gun each time it runs. Step advances
 * the mover and calls AttackWithSuperCannon every frame, updates every gun program, and finishes
 * when every gun program is Done.
 */
using System.Drawing;
using Tao.OpenGl;
using SdlDotNet.Graphics;
using SdlDotNet.Audio;
using SdlDotNet.Core;
using SdlDotNet.Input;
using sample;
using sample.MoveUtility;
using sample.Boss4;
using sample.Boss5.WeaponSystems;
using sample.Boss5.ActionPatterns;

namespace sample.Boss5 {
    namespace ActionPatterns {
        internal class FrontShootStraight : ActionBase, IActionObject {

            CommandExecutor[] gunPrograms;
            CommandExecutor cannonProgram;
            FrontWeaponSystem front;

            public FrontShootStraight() {
                front = FrontShootStraight.weaponSystem.Front;

                // front砲の計画
                cannonProgram = new CommandExecutor(0);
                cannonProgram
                    .Wait(180)
                    .Command(front.FireSuperCannon);

                // front 連続砲の　プログラム
                // gunプログラムの計画
                gunPrograms = new CommandExecutor[4];

            }

            public void Init() {
                cannonProgram.Reset();

                mover.Destinations = new RandomMove(new AccelMoverParameter(0.5f, 0.005f, 0.005f), new PointF(240, 220), new Size(64,32));

                foreach(var gun in front.Guns) {
                    gun.RotateToTarget(0, () => MyShip.PlayerShip, 180f, new Angle(10f));
                }

                // Each burst is 5 shots 3 frames apart, so interval = 3 * 5 + 15 = 30. Gun i
                // receives i * 30 (0, 30, 60, 90) as its second executor argument and waits 30 * 4
                // = 120 after firing.
                int fireInterval = 3;
                int fireTimes = 5;
                int interval = fireInterval * fireTimes + 15;
                for(int i = 0; i < gunPrograms.Length; i++) {
                    // Requires front.Guns to hold at least four guns. f is a fresh local per
                    // iteration, so each lambda fires its own gun.
                    EnemyBreakableGun f = front.Guns[i];
                    CommandExecutor ex = new CommandExecutor(5, i*interval);
                    ex
                        .Command(() => f.FireRepeatedly(0, fireTimes, fireInterval))
                        .Wait(interval * gunPrograms.Length);
                    gunPrograms[i] = ex;

                }
            }

            public bool Step() {
                mover.Update();

                front.AttackWithSuperCannon();
                bool allDone = true;
                foreach(var p in gunPrograms) {
                    p.Update();
                    allDone &= p.Done;
                }



                return allDone;
            }

            public void Terminate() {

            }
        }
    }
}
