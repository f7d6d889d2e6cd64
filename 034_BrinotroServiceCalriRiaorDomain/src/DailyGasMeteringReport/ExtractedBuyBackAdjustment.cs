/*
 * Holds one buy-back adjustment block as text: mass, standard volume and energy for the station,
 * the buy-back and the net figures, with no calculation linking them.
 */
namespace Brinotro.Service.CalriRiaor.Domain.DailyGasMeteringReport
{
    public class ExtractedBuyBackAdjustment
    {
        public string StationMass { get; set; }
        public string StationStdVol { get; set; }
        public string StationEnergy { get; set; }
        public string BuyBackMass { get; set; }
        public string BuyBackStdVol { get; set; }
        public string BuyBackEnergy { get; set; }
        public string NetMass { get; set; }
        public string NetStdVol { get; set; }
        public string NetEnergy { get; set; }
    }
}
