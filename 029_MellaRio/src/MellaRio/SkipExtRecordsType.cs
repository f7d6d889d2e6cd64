/*
 * Flags for record groups to skip; All is 0x17, the OR of 1, 2, 4 and 0x10, and bit 8 is unused.
 */
using System;
 
namespace MellaRio
{
    [Flags]
    public enum SkipExtRecordsType
    {
        None = 0,
        Macros = 1,
        Drawings = 2,
        SummaryInfo = 4,
        CopySubstreams = 0x10,
        All = 0x17
    }
}
