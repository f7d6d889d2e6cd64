/*
 * Clock a rule's time is read against; WallTime is zero, the default.
 */
namespace RenvoNex.Implementation.Common.Timezone
{
    internal enum TimeKind
    {
        WallTime,
        StandardTime,
        UniversalTime
    }
}
