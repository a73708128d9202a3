/*
 * Moves the boss without attacking and finishes when the number of Step calls since Init equals
 * the constructor's wait.
 */
namespace sample.BossE.ActionPatterns
{
    class MoveOnly:ActionBase,IActionObject
    {
        readonly int wait;
        int waitCount;

        public MoveOnly(int wait)
        {
            this.wait=wait;
        }
        public void Init()
        {
            waitCount=0;
        }
        public bool Step()
        {
            waitCount++;
            mover.Update();
            // With a wait of 0 or less, this never returns true.
            return waitCount == this.wait;
        }
        public void Terminate() { }
    }
}
