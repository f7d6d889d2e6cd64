/*
 * Holds a daily operation report's chemical injection figures as two parallel groups of string
 * properties, prefixed CIMEC and CICORR, each tagged with the Column attribute from the imported
 * Excels namespace. Each tag gives a label text, three integers, a StringComparingMode and a
 * trailing integer. The class has no logic, so these arguments are the only thing that tells two
 * properties apart. All values stay as text, and nothing here parses levels, volumes or deviations
 * as numbers.
 */
using Brinotro.Service.CalriRiaor.Domain.Excels;

namespace Brinotro.Service.CalriRiaor.Domain.SOSDailyOperationReport
{
    public class ChemicalInjection
    {
        /// <summary>
        /// This property and the next share label, integers and mode, and differ only in the
        /// trailing argument: 56 here and 59 below. The CICORR pair repeats those two values, and
        /// every other property in the class has -1 there.
        /// </summary>
        [Column("0000 hrs", 10, 11, 0, StringComparingMode.Contains, 56)]
        public string CIMEC_PreviousLevel { get; set; }

        [Column("0000 hrs", 10, 11, 0, StringComparingMode.Contains, 59)]
        public string CIMEC_TodayLevel { get; set; }

        /// <summary>
        /// Level Drop and CI volume usage reuse the 10 and 11 of the 0000 hrs pair, so within this
        /// block only the label text separates them.
        /// </summary>
        [Column("Level Drop", 10, 11, 0, StringComparingMode.Contains, -1)]
        public string CIMEC_LevelDrop { get; set; }

        [Column("CI volume usage", 10, 11, 0, StringComparingMode.Contains, -1)]
        public string CIMEC_CIVolumeUsage { get; set; }

        /// <summary>
        /// Tote tank and Drums switch to the Equals mode and raise the first integer to 12 while
        /// keeping 11. This property and its CICORR counterpart are the only ones in the class
        /// declared string?.
        /// </summary>
        [Column("Tote tank", 12, 11, 0, StringComparingMode.Equals, -1)]
        public string? CIMEC_ToteTanks { get; set; }

        [Column("Drums", 12, 11, 0, StringComparingMode.Equals, -1)]
        public string CIMEC_Drums { get; set; }

        // wells
        [Column("Wells", 9, 10, 0, StringComparingMode.Contains, -1)]
        public string CIMEC_WellsTarget { get; set; }

        /// <summary>
        /// Wells, Trunkline and TOTAL INJECTION each fix the label and the first integer 9, and
        /// give Target, Actual and Deviation the second integers 10, 11 and 12.
        /// </summary>
        [Column("Wells", 9, 11, 0, StringComparingMode.Contains, -1)]
        public string CIMEC_WellsActual { get; set; }

        [Column("Wells", 9, 12, 0, StringComparingMode.Contains, -1)]
        public string CIMEC_WellsDeviation { get; set; }

        // trunklines
        [Column("Trunkline", 9, 10, 0, StringComparingMode.Contains, -1)]
        public string CIMEC_TrunklineTarget { get; set; }

        [Column("Trunkline", 9, 11, 0, StringComparingMode.Contains, -1)]
        public string CIMEC_TrunklineActual { get; set; }

        [Column("Trunkline", 9, 12, 0, StringComparingMode.Contains, -1)]
        public string CIMEC_TrunklineDeviation { get; set; }

        /// <summary>
        /// The TOTAL INJECTION label recurs in the CICORR group; the two triples differ only in the
        /// first integer, 9 here and 14 there.
        /// </summary>
        [Column("TOTAL INJECTION", 9, 10, 0, StringComparingMode.Contains, -1)]
        public string CIMEC_TotalInjectionTarget { get; set; }

        [Column("TOTAL INJECTION", 9, 11, 0, StringComparingMode.Contains, -1)]
        public string CIMEC_TotalInjectionActual { get; set; }

        [Column("TOTAL INJECTION", 9, 12, 0, StringComparingMode.Contains, -1)]
        public string CIMEC_TotalInjectionDeviation { get; set; }



        // CI CORR
        [Column("0000 hrs", 15, 16, 0, StringComparingMode.Contains, 56)]
        public string CICORR_PreviousLevel { get; set; }

        /// <summary>
        /// The CICORR entries repeat the CIMEC layout with the first two integers raised by 5. For
        /// example, 10, 11 becomes 15, 16, and 12, 11 becomes 17, 16.
        /// </summary>
        [Column("0000 hrs", 15, 16, 0, StringComparingMode.Contains, 59)]
        public string CICORR_TodayLevel { get; set; }

        [Column("Level Drop", 15, 16, 0, StringComparingMode.Contains, -1)]
        public string CICORR_LevelDrop { get; set; }

        [Column("CI volume usage", 15, 16, 0, StringComparingMode.Contains, -1)]
        public string CICORR_CIVolumeUsage { get; set; }

        [Column("Tote tank", 17, 16, 0, StringComparingMode.Equals, -1)]
        public string? CICORR_ToteTanks { get; set; }

        [Column("Drums", 17, 16, 0, StringComparingMode.Equals, -1)]
        public string CICORR_Drums { get; set; }


        #region P1 - Inlet V2400/2500
        /// <summary>
        /// The five point triples and the closing total use first integer 14, with second integers
        /// 15, 16 and 17 for Target, Actual and Deviation.
        /// </summary>
        [Column("P1 - Inlet V2400/2500", 14, 15, 0, StringComparingMode.Contains, -1)]
        public string CICORR_P1InletV2400V2500Target { get; set; }

        [Column("P1 - Inlet V2400/2500", 14, 16, 0, StringComparingMode.Contains, -1)]
        public string CICORR_P1InletV2400V2500Actual { get; set; }

        [Column("P1 - Inlet V2400/2500", 14, 17, 0, StringComparingMode.Contains, -1)]
        public string CICORR_P1InletV2400V2500Deviation { get; set; }
        #endregion


        #region P2A - Inlet V2430
        [Column("P2A - Inlet V2430", 14, 15, 0, StringComparingMode.Contains, -1)]
        public string CICORR_P2AInletV2430Target { get; set; }

        [Column("P2A - Inlet V2430", 14, 16, 0, StringComparingMode.Contains, -1)]
        public string CICORR_P2AInletV2430Actual { get; set; }

        [Column("P2A - Inlet V2430", 14, 17, 0, StringComparingMode.Contains, -1)]
        public string CICORR_P2AInletV2430Deviation { get; set; }
        #endregion


        #region P3A - Inlet V2200 from E2450
        /// <summary>
        /// P3A and P3B carry different E numbers in their labels, but both property names end in
        /// V2200, so in code only the A or B letter separates them.
        /// </summary>
        [Column("P3A - Inlet V2200 from E2450", 14, 15, 0, StringComparingMode.Contains, -1)]
        public string CICORR_P3AInletV2200Target { get; set; }

        [Column("P3A - Inlet V2200 from E2450", 14, 16, 0, StringComparingMode.Contains, -1)]
        public string CICORR_P3AInletV2200Actual { get; set; }

        [Column("P3A - Inlet V2200 from E2450", 14, 17, 0, StringComparingMode.Contains, -1)]
        public string CICORR_P3AInletV2200Deviation { get; set; }
        #endregion


        #region P2B - Inlet V2530
        [Column("P2B - Inlet V2530", 14, 15, 0, StringComparingMode.Contains, -1)]
        public string CICORR_P2BInletV2530Target { get; set; }

        [Column("P2B - Inlet V2530", 14, 16, 0, StringComparingMode.Contains, -1)]
        public string CICORR_P2BInletV2530Actual { get; set; }

        [Column("P2B - Inlet V2530", 14, 17, 0, StringComparingMode.Contains, -1)]
        public string CICORR_P2BInletV2530Deviation { get; set; }
        #endregion


        #region P3B - Inlet V2200 from E2550
        [Column("P3B - Inlet V2200 from E2550", 14, 15, 0, StringComparingMode.Contains, -1)]
        public string CICORR_P3BInletV2200Target { get; set; }

        [Column("P3B - Inlet V2200 from E2550", 14, 16, 0, StringComparingMode.Contains, -1)]
        public string CICORR_P3BInletV2200Actual { get; set; }

        [Column("P3B - Inlet V2200 from E2550", 14, 17, 0, StringComparingMode.Contains, -1)]
        public string CICORR_P3BInletV2200Deviation { get; set; }
        #endregion


        #region TotalInjection
        [Column("TOTAL INJECTION", 14, 15, 0, StringComparingMode.Contains, -1)]
        public string CICORR_TotalInjectionTarget { get; set; }

        [Column("TOTAL INJECTION", 14, 16, 0, StringComparingMode.Contains, -1)]
        public string CICORR_TotalInjectionActual { get; set; }

        /// <summary>
        /// Deviation is stored as its own string, like Target and Actual; the class computes
        /// nothing from the other two.
        /// </summary>
        [Column("TOTAL INJECTION", 14, 17, 0, StringComparingMode.Contains, -1)]
        public string CICORR_TotalInjectionDeviation { get; set; }
        #endregion 
    }
}
