/*
 * Stepwise action contract: Init starts, Step advances and returns a bool, Terminate ends.
 */
namespace sample
{
    interface IActionObject
    {
        void Init();
        bool Step();
        void Terminate();
    }
}
