using System;

namespace RenvoNex.Implementation.Parsing.Outlook.Mapi
{
    #region enums
    /// <summary>
    /// Seven single bits from 0x01 to 0x40. With no zero member, an empty value has no name.
    /// </summary>
    [Flags]
    internal enum OutlookTaskFlags
    {
        Complete = 0x00000001,					// Set when the task is completed
        Accepted = 0x00000002,					// Set when the task has been accepted
        Updates = 0x00000004,					// Set when update requests are sent
        Recurring = 0x00000008,					// Set when the task is recurring
        StatusOnComplete = 0x00000010,			// Modifier flag updates the Status property upon marking the task as complete
        DeadOccurrence = 0x00000020,			// This is a dead occurrence of a recurring task
        ResetReminder = 0x00000040				// this is a new occurrence of a recurring task
    }
    #endregion
}
