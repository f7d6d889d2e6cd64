/*
 * Holds one parsed PIMS and MET report as flat nullable strings, with no conversion, validation or
 * attribute mapping here. Date and every measured value stay text, so any numeric use must parse
 * them and handle null or malformed input. GP values come in groups of three properties, one per
 * stream 1 to 3. CP values come in pairs for streams 1 and 2, and three daily totals close the
 * class.
 */
namespace Brinotro.Service.CalriRiaor.Domain.PIMSAndMETReport
{
    public class PIMSAndMETReport
    {
        /// <summary>
        /// Records which source file these values came from. It is not itself a reading from the
        /// report.
        /// </summary>
        public string? FilePath {get;set;}  

        /// <summary>
        /// Stored as text in whatever form it was read, so no date format is enforced or checked
        /// here.
        /// </summary>
        public string? Date { get; set; }

        public string? ExportTrunklinePressure { get; set; }
        public string? DieselTankStockLevel { get; set; }
        /// <summary>
        /// Each GP quantity is spread over Stream1, Stream2 and Stream3 properties. A new stream or
        /// quantity means adding the matching property to every group by hand.
        /// </summary>
        public string? GP_Mass_t_Stream1 { get; set; }
        public string? GP_Mass_t_Stream2 { get; set; }
        public string? GP_Mass_t_Stream3 { get; set; }

        public string? GP_Vol_skm3_Stream1 { get; set; }
        public string? GP_Vol_skm3_Stream2 { get; set; }
        public string? GP_Vol_skm3_Stream3 { get; set; }

        public string? GP_Energy_GJ_Stream1 { get; set; }
        public string? GP_Energy_GJ_Stream2 { get; set; }
        public string? GP_Energy_GJ_Stream3 { get; set; }


        /// <summary>
        /// From here on the GP quantities are split into C1_C4 and C5plus variants. Each variant
        /// appears in several units, and each unit has its own property.
        /// </summary>
        public string? GP_Mass_C1_C4_t_Stream1 { get; set; }
        public string? GP_Mass_C1_C4_t_Stream2 { get; set; }
        public string? GP_Mass_C1_C4_t_Stream3 { get; set; }


        public string? GP_Mass_C5plus_kg_Stream1 { get; set; }
        public string? GP_Mass_C5plus_kg_Stream2 { get; set; }
        public string? GP_Mass_C5plus_kg_Stream3 { get; set; }


        public string? GP_Std_Vol_C1_C4_skm3_Stream1 { get; set; }
        public string? GP_Std_Vol_C1_C4_skm3_Stream2 { get; set; }
        public string? GP_Std_Vol_C1_C4_skm3_Stream3 { get; set; }


        public string? GP_Std_Vol_C5plus_skm3_Stream1 { get; set; }
        public string? GP_Std_Vol_C5plus_skm3_Stream2 { get; set;}
        public string? GP_Std_Vol_C5plus_skm3_Stream3 { get; set; }
        public string? GP_Liq_Std_Vol_C5plus_sm3_Stream1 { get; set; }
        public string? GP_Liq_Std_Vol_C5plus_sm3_Stream2 { get; set; }
        public string? GP_Liq_Std_Vol_C5plus_sm3_Stream3 { get; set; }
        public string? GP_Liq_Std_Vol_C5plus_bbl_Stream1 { get; set; }
        public string? GP_Liq_Std_Vol_C5plus_bbl_Stream2 { get; set; }
        public string? GP_Liq_Std_Vol_C5plus_bbl_Stream3 { get; set; }
        public string? GP_Energy_C1_C4_GJ_Stream1 { get; set; }
        public string? GP_Energy_C1_C4_GJ_Stream2 { get; set; }
        public string? GP_Energy_C1_C4_GJ_Stream3 { get; set; }
        public string? GP_Energy_C1_C4_Mbtu_Stream1 { get; set; }
        public string? GP_Energy_C1_C4_Mbtu_Stream2 { get; set; }
        public string? GP_Energy_C1_C4_Mbtu_Stream3 { get; set; }
        public string? GP_Energy_C5plus_GJ_Stream1 { get; set; }
        public string? GP_Energy_C5plus_GJ_Stream2 { get; set; }
        public string? GP_Energy_C5plus_GJ_Stream3 { get; set; }
        public string? GP_Energy_C5plus_Mbtu_Stream1 { get; set; }
        public string? GP_Energy_C5plus_Mbtu_Stream2 { get; set; }
        public string? GP_Energy_C5plus_Mbtu_Stream3 { get; set; }
        /// <summary>
        /// CP quantities cover only Stream1 and Stream2, unlike the three-stream GP groups above.
        /// </summary>
        public string? CP_Mass_t_Stream1 { get; set; }
        public string? CP_Mass_t_Stream2 { get; set; }
        public string? CP_Stad_Vol_sm3_Stream1 { get; set; }
        public string? CP_Stad_Vol_sm3_Stream2 { get; set; }
        public string? CP_Stad_Vol_bbl_Stream1 { get; set; }
        public string? CP_Stad_Vol_bbl_Stream2 { get; set; }
        public string? CP_Gross_Vol_m3_Stream1 { get; set; }
        public string? CP_Gross_Vol_m3_Stream2 { get; set; }
        /// <summary>
        /// These totals are separate inputs. Nothing here derives them from the per-stream
        /// properties, so the two can disagree.
        /// </summary>
        public string? DailyTotalStdVolC1C4 { get; set; }
        public string? DailyTotalEnergyC1C4 { get; set; }
        public string? DailyTotalLiqStdVolC5P { get; set; }
    }
}
