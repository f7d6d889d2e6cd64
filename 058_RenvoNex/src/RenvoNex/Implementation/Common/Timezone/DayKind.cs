/*
 * Four ways a timezone rule's day is given; Value is zero.
 */
namespace RenvoNex.Implementation.Common.Timezone
{
    internal enum DayKind
    {
        Value = 0,
        Last = 1,
        Greater = 2,
        Less = 3
    }
}
