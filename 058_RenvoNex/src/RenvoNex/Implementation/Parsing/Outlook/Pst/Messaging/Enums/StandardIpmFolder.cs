using System.Collections.Generic;

namespace RenvoNex.Implementation.Parsing.Outlook.Pst.Messaging.Enums
{
    /// <summary>
    /// Standard Ipm Folder List defined by Microsoft
    /// </summary>
    internal enum StandardIpmFolder
    {
        /// <summary>
        /// Numbered 0 to 9 with no gaps, so a value can index a ten-element array.
        /// </summary>
        Inbox = 0,
        DeletedItems = 1,
        Outbox = 2,
        SentItems = 3,
        Appointments = 4,
        Contacts = 5,
        Drafts = 6,
        Journal = 7,
        Notes = 8,
        Tasks = 9
    }
}
