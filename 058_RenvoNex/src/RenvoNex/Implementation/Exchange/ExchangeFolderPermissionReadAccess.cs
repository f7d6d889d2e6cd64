using RenvoNex.Implementation.Data; 

namespace RenvoNex.Implementation.Exchange
{
    /// <summary>
    /// Represent the level of read access that is granted to a user for a folder.
    /// </summary>
    internal enum ExchangeFolderPermissionReadAccess
    {
        /// <summary>
        /// No read access was granted.
        /// </summary>
        None = 0,
        /// <summary>
        /// Full read access was granted.
        /// </summary>
        FullDetails = 1
    }
}
