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
    }
}
