using System.IO;
using System.Text;
using RenvoNex.Outlook;
using Xunit;

namespace RenvoNex.Tests
{
    public class OutlookAppointmentTests
    {
        [Fact]
        public void SavedCalendarKeepsNonAsciiLocation()
        {
            var appointment = new OutlookAppointment();
            appointment.Location = "Café Zürich";
            var stream = new MemoryStream();
            appointment.SaveAsiCalender(stream);
            Assert.Contains("LOCATION:Café Zürich", Encoding.UTF8.GetString(stream.ToArray()));
        }

        [Fact]
        public void JournalTakesStartThenLaterEnd()
        {
            var journal = new OutlookJournal();
            journal.StartTime = new System.DateTime(2024, 3, 5, 9, 0, 0);
            journal.EndTime = new System.DateTime(2024, 3, 5, 10, 30, 0);
            Assert.Equal(System.TimeSpan.FromMinutes(90), journal.Duration);
        }
    }
}
