/*
 * Holds one component's mass row as strings: three stream values plus daily and total mass.
 */
namespace Brinotro.Service.CalriRiaor.Domain.DailyGasMeteringReport
{
    public class MassComponentData
    {
        public string Stream1 { get; set; }
        public string Stream2 { get; set; }
        public string Stream3 { get; set; }
        public string DailyMass { get; set; }
        public string TotalMass { get; set; }
    }
}
