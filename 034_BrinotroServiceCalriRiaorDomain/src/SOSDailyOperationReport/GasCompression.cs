/*
 * Holds sixteen string readings for the units labelled TC-A and TC-B, eight per unit. Every entry
 * uses the Contains mode, a first integer of 0 and a trailing -1. Within a unit the second integer
 * steps from 2 to 9, so entries differ only by label and that integer.
 */
using Brinotro.Service.CalriRiaor.Domain.Excels;

namespace Brinotro.Service.CalriRiaor.Domain.SOSDailyOperationReport
{
    public class GasCompression
    {
        /// <summary>
        /// PH and FE suffixes alternate over consecutive second integers: DE takes 2 and 3, NDE
        /// takes 4 and 5, and the two vessel tags take 6 through 9.
        /// </summary>
        [Column("TC-A", 0, 2, 0, StringComparingMode.Contains, -1)]
        public string TCA_DE_PH { get; set; }


        [Column("TC-A", 0, 3, 0, StringComparingMode.Contains, -1)]
        public string TCA_DE_FE { get; set; }


        [Column("TC-A", 0, 4, 0, StringComparingMode.Contains, -1)]
        public string TCA_NDE_PH { get; set; }


        [Column("TC-A", 0, 5, 0, StringComparingMode.Contains, -1)]
        public string TCA_NDE_FE { get; set; }


        [Column("TC-A", 0, 6, 0, StringComparingMode.Contains, -1)]
        public string TCA_V2400_PH { get; set; }


        [Column("TC-A", 0, 7, 0, StringComparingMode.Contains, -1)]
        public string TCA_V2400_FE { get; set; }


        [Column("TC-A", 0, 8, 0, StringComparingMode.Contains, -1)]
        public string TCA_V2430_PH { get; set; }


        [Column("TC-A", 0, 9, 0, StringComparingMode.Contains, -1)]
        public string TCA_V2430_FE { get; set; }



        /// <summary>
        /// TC-B repeats the TC-A integers exactly. Its vessel properties name V2500 and V2530 where
        /// TC-A names V2400 and V2430, but no attribute argument mentions those tags.
        /// </summary>
        [Column("TC-B", 0, 2, 0, StringComparingMode.Contains, -1)]
        public string TCB_DE_PH { get; set; }


        [Column("TC-B", 0, 3, 0, StringComparingMode.Contains, -1)]
        public string TCB_DE_FE { get; set; }


        [Column("TC-B", 0, 4, 0, StringComparingMode.Contains, -1)]
        public string TCB_NDE_PH { get; set; }


        [Column("TC-B", 0, 5, 0, StringComparingMode.Contains, -1)]
        public string TCB_NDE_FE { get; set; }


        [Column("TC-B", 0, 6, 0, StringComparingMode.Contains, -1)]
        public string TCB_V2500_PH { get; set; }


        [Column("TC-B", 0, 7, 0, StringComparingMode.Contains, -1)]
        public string TCB_V2500_FE { get; set; }


        [Column("TC-B", 0, 8, 0, StringComparingMode.Contains, -1)]
        public string TCB_V2530_PH { get; set; }


        [Column("TC-B", 0, 9, 0, StringComparingMode.Contains, -1)]
        public string TCB_V2530_FE { get; set; }
    }
}
