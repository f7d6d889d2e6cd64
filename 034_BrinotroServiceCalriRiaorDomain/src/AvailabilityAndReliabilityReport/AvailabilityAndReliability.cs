/*
 * Holds one equipment row of an availability and reliability report, with every value, including
 * the times and the date, kept as nullable text.
 */
namespace Brinotro.Service.CalriRiaor.Domain.AvailabilityAndReliabilityReport
{
    public class AvailabilityAndReliability
    {
        public string? EquipmentType { get; set; }
        public string? EquipmentID { get; set; }
        public string? EquipmentDescription { get; set; }
        public string? Uptime { get; set; }
        public string? Downtime { get; set; }
        public string? Standby { get; set; }
        public string? Maintenance { get; set; }
        public string? Date { get; set; }
    }
}
