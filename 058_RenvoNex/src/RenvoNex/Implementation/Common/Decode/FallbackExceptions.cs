/*
 * Not marked Flags, so None, Common and All are exclusive levels.
 */
namespace RenvoNex.Implementation.Common.Decode
{
    internal enum FallbackExceptions
    {
        None = 0,
        Common = 0x1,
        All = 0x2,
    }
}
