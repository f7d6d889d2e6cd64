using RenvoNex.Implementation.Data;
using RenvoNex.Implementation.Common;

namespace RenvoNex.Implementation.Exchange
{
    /// <summary>
    /// Defines custom folder permissions.
    /// </summary>
    internal enum ExchangeFolderPermissionAction
    {
        /// <summary>
        /// No Actions.
        /// </summary>
        None = 0x0,
        /// <summary>
        /// Can read any items in the folder, delete his own items and update his own items.
        /// </summary>
        Owned,

        /// <summary>
        /// Can read any items in the folder, create and delete any items and update any items.
        /// </summary>
        All
    }
}
