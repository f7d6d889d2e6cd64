// Written from its callers: the kind of a drawing shape, with the object type numbers of MS-XLS 2.5.142 (FtCmo.ot).
namespace MellaRio
{
    public enum ExcelShapeType
    {
        // A shape whose kind is not set yet (XlsShape's start value); no object type code, so outside their range.
        Unknown = -1,
        Line = 0x0001,
        Oval = 0x0003,
        TextBox = 0x0006,
        Picture = 0x0008,
        Comment = 0x0019,
    }
}
