/*
 * Counts Step calls after Init resets the count, and returns true on the call where the count
 * equals the constructor's wait; with wait 3, the third Step returns true.
 */
namespace sample.Actions
{
    class WaitAction : IActionObject
    {
        private readonly int wait;
        private int waitCount;


        public WaitAction(int wait)
        {
            this.wait = wait;
        }


        #region IActionObject メンバ

        public virtual void Init()
        {
            waitCount = 0;
        }

        public virtual bool Step()
        {
            waitCount ++;

            return waitCount == wait;
        }

        public virtual void Terminate()
        {
        }

        #endregion
    }
}
