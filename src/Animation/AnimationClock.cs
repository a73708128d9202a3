/*
 * Declares a resettable clock that ticks, exposes its time and reports completion.
 */
using sample.MoveUtility;
using sample;

namespace sample.Animation
{
    // ゲームオブジェクトの位置単位を時間単位とする時計
    internal interface AnimationClock
    {
        int T {get;}
        bool Tick();
        bool Done {get;}
        void Reset();
    }
}
