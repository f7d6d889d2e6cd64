using System;
using RenvoNex.Implementation.Data;
using RenvoNex.Implementation.Common;


namespace RenvoNex.Implementation.Exchange
{
    /// <summary>
    /// Defines an Exchange Message flag.
    /// </summary>
    [Flags]
    internal enum ExchangeMessageFlag
    {
        /// <summary>
        /// There is no zero member, so an empty flag set is unnamed.
        /// </summary>
        IsRead = 0x1,
        HasAttachment = 0x2,
        IsSubmitted = 0x4,
    }
}
