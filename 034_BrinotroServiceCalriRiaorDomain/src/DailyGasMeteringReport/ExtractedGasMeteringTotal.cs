/*
 * Holds one set of metering totals as text, used by DailyGasMeteringReport for both its cumulative
 * and its daily totals. Every quantity is a group of five strings: a Unit, values for streams 1 to
 * 3, and a Station value. The later groups split mass, standard volume, liquid standard volume and
 * energy into C1C4 and C5Plus parts, with liquid volume and energy each given in two units. No
 * field is computed from another, so any sum or conversion is left to the code that fills or reads
 * it.
 */
namespace Brinotro.Service.CalriRiaor.Domain.DailyGasMeteringReport
{
    public class ExtractedGasMeteringTotal
    {
        /// <summary>
        /// The first three groups give whole mass, standard volume and energy before any C1C4 or
        /// C5Plus split.
        /// </summary>
        public string MassUnit { get; set; }
        public string MassStream1 { get; set; }
        public string MassStream2 { get; set; }
        public string MassStream3 { get; set; }
        public string MassStation { get; set; }
        
        public string StdVolUnit { get; set; }
        public string StdVolStream1 { get; set; }
        public string StdVolStream2 { get; set; }
        public string StdVolStream3 { get; set; }
        public string StdVolStation { get; set; }

        public string EnergyUnit { get; set; }
        public string EnergyStream1 { get; set; }
        public string EnergyStream2 { get; set; }
        public string EnergyStream3 { get; set; }
        public string EnergyStation { get; set; }
        
        /// <summary>
        /// C1C4 and C5Plus groups are stored side by side; nothing here checks that they add up to
        /// the whole-gas groups above.
        /// </summary>
        public string MassC1C4Unit { get; set; }
        public string MassC1C4Stream1 { get; set; }
        public string MassC1C4Stream2 { get; set; }
        public string MassC1C4Stream3 { get; set; }
        public string MassC1C4Station { get; set; }
        
        public string MassC5PlusUnit { get; set; }
        public string MassC5PlusStream1 { get; set; }
        public string MassC5PlusStream2 { get; set; }
        public string MassC5PlusStream3 { get; set; }
        public string MassC5PlusStation { get; set; }

        public string StdVolC1C4Unit { get; set; }
        public string StdVolC1C4Stream1 { get; set; }
        public string StdVolC1C4Stream2 { get; set; }
        public string StdVolC1C4Stream3 { get; set; }
        public string StdVolC1C4Station { get; set; }

        public string StdVolC5PlusUnit { get; set; }
        public string StdVolC5PlusStream1 { get; set; }
        public string StdVolC5PlusStream2 { get; set; }
        public string StdVolC5PlusStream3 { get; set; }
        public string StdVolC5PlusStation { get; set; }

        /// <summary>
        /// The Sm3 and Bbl groups hold the same quantity in two units, each with its own Unit
        /// field, and neither is derived from the other here.
        /// </summary>
        public string LiqStdVolC5PlusSm3Unit { get; set; }
        public string LiqStdVolC5PlusSm3Stream1 { get; set; }
        public string LiqStdVolC5PlusSm3Stream2 { get; set; }
        public string LiqStdVolC5PlusSm3Stream3 { get; set; }
        public string LiqStdVolC5PlusSm3Station { get; set; }

        public string LiqStdVolC5PlusBblUnit { get; set; }
        public string LiqStdVolC5PlusBblStream1 { get; set; }
        public string LiqStdVolC5PlusBblStream2 { get; set; }
        public string LiqStdVolC5PlusBblStream3 { get; set; }
        public string LiqStdVolC5PlusBblStation { get; set; }

        /// <summary>
        /// Energy splits come in Gj and Mbtu forms, giving four groups: C1C4 and C5Plus in each
        /// unit.
        /// </summary>
        public string EnergyC1C4GjUnit { get; set; }
        public string EnergyC1C4GjStream1 { get; set; }
        public string EnergyC1C4GjStream2 { get; set; }
        public string EnergyC1C4GjStream3 { get; set; }
        public string EnergyC1C4GjStation { get; set; }

        public string EnergyC1C4MbtuUnit { get; set; }
        public string EnergyC1C4MbtuStream1 { get; set; }
        public string EnergyC1C4MbtuStream2 { get; set; }
        public string EnergyC1C4MbtuStream3 { get; set; }
        public string EnergyC1C4MbtuStation { get; set; }

        public string EnergyC5PlusGjUnit { get; set; }
        public string EnergyC5PlusGjStream1 { get; set; }
        public string EnergyC5PlusGjStream2 { get; set; }
        public string EnergyC5PlusGjStream3 { get; set; }
        public string EnergyC5PlusGjStation { get; set; }

        public string EnergyC5PlusMbtuUnit { get; set; }
        public string EnergyC5PlusMbtuStream1 { get; set; }
        public string EnergyC5PlusMbtuStream2 { get; set; }
        public string EnergyC5PlusMbtuStream3 { get; set; }
        public string EnergyC5PlusMbtuStation { get; set; }
    }
}
