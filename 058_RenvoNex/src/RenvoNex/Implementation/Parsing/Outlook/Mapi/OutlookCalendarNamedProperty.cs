/*
 * Calendar flag sets: appointment auxiliary flags, days of the week one bit each from Sunday at
 * 0x01 to Saturday at 0x40, so Monday to Friday is 0x3E, and time zone rule flags; none of the
 * three has a zero member.
 */
using System;

namespace RenvoNex.Implementation.Parsing.Outlook.Mapi
{
    #region enums
    [Flags]
    internal enum OutlookCalendarAuxiliaryFlags
    {
        ApptFlagCopied = 0x00000001,
        ApptFlagForceMtgResponse = 0x00000002,
        ApptFlagForwarded = 0x00000004
    }

    [Flags]
    internal enum OutlookCalendarDayOfWeek
    {
        Sunday = 0x00000001,
        Monday = 0x00000002,
        Tuesday = 0x00000004,
        Wednesday = 0x00000008,
        Thursday = 0x00000010,
        Friday = 0x00000020,
        Saturday = 0x00000040
    }

    [Flags]
    internal enum OutlookCalendarTimeZoneFlags
    {
        TZRULE_FLAG_RECUR_CURRENT_TZREG = 0x00000001,
        TZRULE_FLAG_EFFECTIVE_TZREG = 0x00000002
    }
    #endregion
}
