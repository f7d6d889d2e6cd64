using System;
using RenvoNex.Implementation.Data;
using RenvoNex.Implementation.Common;


namespace RenvoNex.Implementation.Exchange
{
    /// <summary>
    /// Represents the level of read access that is granted to a user for a Calendar folder.
    /// </summary>
    internal enum ExchangeCalendarPermissionReadAccess
    {
        /// <summary>
        /// No access was granted to the user for the Calendar.
        /// </summary>
        None = 0x0,
        /// <summary>
        /// FullDetails access.
        /// </summary>
        FullDetails = 0x1,
        /// <summary>
        /// TimeOnly access.
        /// </summary>
        TimeOnly = 0x2,
        /// <summary>
        /// TimeAndSubjectAndLocation access.
        /// </summary>
        TimeAndSubjectAndLocation = 0x4
    }
}
