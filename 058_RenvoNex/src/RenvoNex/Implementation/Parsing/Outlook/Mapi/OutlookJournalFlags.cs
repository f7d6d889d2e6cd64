/*
 * Journal flags, with None as zero and HasAttachment as the single bit 0x40000000.
 */
using System;

namespace RenvoNex.Implementation.Parsing.Outlook.Mapi
{
    #region enums
    [Flags]
    internal enum OutlookJournalFlags
    {
        None = 0,
        HasAttachment = 0x40000000
    }
    #endregion
}
