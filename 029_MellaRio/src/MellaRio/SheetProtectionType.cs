// Code list held by no folder: what a sheet's protection covers, as flags. Objects and Scenarios carry the
// first two bits of the sheet protection flags of the file format (objects 0x1, scenarios 0x2); Content,
// the protection of the cells themselves, has no bit there and takes its own.
using System;

namespace MellaRio
{
    [Flags]
    public enum SheetProtectionType
    {
        None = 0,
        Objects = 0x1,
        Scenarios = 0x2,
        Content = 0x10000
    }
}
