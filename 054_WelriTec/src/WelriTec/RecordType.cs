/*
 * Only 8, 100 and 102 are defined, so the default 0 and any other value name no member.
 */
namespace WelriTec
{
    internal enum RecordType : int
    {
        Eight = 8,
        Hundred = 100,
        HundredTwo = 102
    }
}
