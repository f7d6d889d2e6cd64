/*
 * An all-day flag set with None as zero, and appointment methods Create, Update and Cancel
 * numbered 0 to 2.
 */
using System;

namespace RenvoNex.Implementation.Parsing.Common
{
    [Flags]
    internal enum AllDayEventFlag
    {
        None = 0,
        AllDayEvent = 1
    }

    internal enum AppointmentMethodType
    {
        Create, Update, Cancel
    }

}
