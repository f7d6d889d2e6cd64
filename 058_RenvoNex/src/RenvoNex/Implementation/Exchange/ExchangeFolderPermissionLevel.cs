using RenvoNex.Implementation.Data;


namespace RenvoNex.Implementation.Exchange
{
	/// <summary>
    /// Represents the level of access that is granted to a user for a folder.
	/// </summary>
    internal enum ExchangeFolderPermissionLevel
    {
        /// <summary>
        /// No access was granted to the user for the folder.
        /// </summary>
        None = 0x0,
        /// <summary>
        /// The user has owner access to the folder.
        /// </summary>
        Owner = 0x3d7,
        /// <summary>
        /// The user has publishing editor access to the folder.
        /// </summary>
        PublishingEditor = 0xd7,
        /// <summary>
        /// The user has editor access to the folder.
        /// </summary>
        Editor = 0x57,
        /// <summary>
        /// The user has publishing author access to the folder.
        /// </summary>
        PublishingAuthor = 0xaf,
        /// <summary>
        /// The user has author access to the folder.
        /// </summary>
        Author = 0x2f,
        /// <summary>
        /// The user has noneditingAuthor access to the folder.
        /// </summary>
        NoneditingAuthor = 0xf,
        /// <summary>
        /// The user has robvovia access to the folder.
        /// </summary>
        Robvovia = 0x3,
        /// <summary>
        /// The user has contributor access to the folder.
        /// </summary>
        Contributor = 0x5,
        /// <summary>
        /// The folder permission level is unrecognized by the library. This value is used for unrecognized exceptions to avoid modification of other properties.
        /// </summary>
        Custom = 0x40000000
    }
}
