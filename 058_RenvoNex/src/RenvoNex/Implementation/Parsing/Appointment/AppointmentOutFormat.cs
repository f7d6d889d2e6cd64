/*
 * Appointment output formats; Ics is the only member and is zero.
 */
namespace RenvoNex.Implementation.Parsing.Appointment
{
    internal enum AppointmentOutFormat
    {
        Ics
    }

}
