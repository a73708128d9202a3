/*
 * Item kinds with explicit values 1 and 2; no member has the value zero.
 */
namespace sample
{
    enum ItemType
    {
        Gun = 1, Laser = 2,
    }
}
