/*
 * Flag sets for restore and save operations; both use value 1 for Recursive, and restore adds 2
 * and 4 for its RemoveNonexistent options.
 */
using System;
using RenvoNex.Implementation.Parsing.Outlook.Pst.Ltp.Structures.Enums;
using RenvoNex.Implementation.Parsing.Outlook.Pst.Ndb.Structures;
namespace RenvoNex.Implementation.Parsing.Outlook.Pst
{
    #region enums

    [Flags]
    internal enum RestoreType
    {
        None = 0,
        Recursive = 1,
        RemoveNonexistentFolders = 2,
        RemoveNonexistentItems = 4,

        // The names the IMAP folder import/export and the PST restore code use (as TraceFlags).
        SyncFolders = RemoveNonexistentFolders,
        /// <summary>
        /// Each alias equals the member it names, so Recursive | SyncMessages is 5, the same as
        /// Recursive | RemoveNonexistentItems.
        /// </summary>
        SyncMessages = RemoveNonexistentItems,
        RemoveFolders = RemoveNonexistentFolders,
        RemoveItems = RemoveNonexistentItems
    }

    [Flags]
    internal enum SaveType
    {
        None = 0,
        Recursive = 1
    }

    #endregion
}
