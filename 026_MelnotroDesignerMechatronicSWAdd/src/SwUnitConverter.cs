/*
 * Static settable delegates for converting between board coordinates and metres; each stays null
 * until assigned, so invoking it earlier throws.
 */
namespace Melnotro.Designer.Mechatronic.SWAddIn
{
    internal class SwUnitConverter
    {
        public static CoordsToMeters PcbToSw { get; set; }

        public static CoordsToMetersD PcbToSwD { get; set; }

        public static CoordsToMetersCopper PcbToSwCopper { get; set; }

        public static MetersToCoords SwToPcb { get; set; }

        public static MetersToCoordsLong SwToPcbLong { get; set; }

        public static CoordsToMetersNoRound PcbToSwNoRound { get; set; }
    }
}
