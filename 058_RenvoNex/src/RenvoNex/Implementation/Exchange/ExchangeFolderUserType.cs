using RenvoNex.Implementation.Data;
using RenvoNex.Implementation.Common;

namespace RenvoNex.Implementation.Exchange
{
    /// <summary>
    /// Defines a user type for a ExchangeFolderPermissionEntry.
    /// </summary>
    internal enum ExchangeFolderUserType
    {
        /// <summary>
        /// The user is default.
        /// </summary>
        Default = 0x0,
        /// <summary>
        /// The user is anonymous.
        /// </summary>
        Anonymous = 0x1,
        /// <summary>
        /// The user is undistinguished.
        /// </summary>
        Undistinguished = 0x2
    }
}
