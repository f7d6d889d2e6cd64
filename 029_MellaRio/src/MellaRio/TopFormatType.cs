// Written from its callers: the top of a 3-D bar or column (MS-XLS 2.4.15 Chart3DBarShape taper), read and written
// by Chart3DDataFormatRecord as the byte itself.
namespace MellaRio
{
    public enum TopFormatType
    {
        Straight = 0,
        Sharp = 1,
        Trunc = 2
    }
}
