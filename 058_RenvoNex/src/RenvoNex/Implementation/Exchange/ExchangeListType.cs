/*
 * Bit flags for listing: recursion and attachment-info fetching combine; None sets neither.
 */
using System;
using RenvoNex.Implementation.Data;
using RenvoNex.Implementation.Common;

namespace RenvoNex.Implementation.Exchange
{
    [Flags]
    internal enum ExchangeListType
    {
        None = 0x0,
        ListRecursive = 0x1,
        FetchAttachmentInformation = 0x2
    }
}
