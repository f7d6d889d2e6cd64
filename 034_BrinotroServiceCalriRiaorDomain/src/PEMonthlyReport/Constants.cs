/*
 * Gathers the fixed text values used across the PE monthly report code into one shared set of
 * public string constants. There are three groups: report section names, "Cal" names for each
 * well, and WellProduction keys for each well. Because these are const fields, C# copies their
 * values into each caller at compile time. Code in another assembly that uses them keeps the old
 * text until it is rebuilt after a change.
 */
namespace Brinotro.Service.CalriRiaor.Domain.PEMonthlyReport;

public class Constants
{
    /// <summary>
    /// These five values include spaces and, in the last one, a section number. Each value is kept
    /// character for character as written.
    /// </summary>
    public const string Cover = "Cover";
    public const string Reservoir = "Reservoir";
    public const string AllocG = "Alloc G";
    public const string AllocC = "Alloc C";
    public const string ReservoirReservoirProduction = "4.2 Monthly Reservoir Production";

    /// <summary>
    /// This group has 31 entries. Beside the 26 base wells it also holds HL1ST1, HL11ST1, HL13ST2,
    /// LA2RD and LA4ST1. Those five have no matching property in AllocatedWellGasProduction and no
    /// WellProduction constant.
    /// </summary>
    public const string CAL_HL1 = "Cal HL1";
    public const string CAL_HL1ST1 = "Cal HL1ST1";
    public const string CAL_HL2 = "Cal HL2";
    public const string CAL_HL3 = "Cal HL3";
    public const string CAL_HL4 = "Cal HL4";
    public const string CAL_HL5 = "Cal HL5";
    public const string CAL_HL6 = "Cal HL6";
    public const string CAL_HL7 = "Cal HL7";
    public const string CAL_HL8 = "Cal HL8";
    public const string CAL_HL9 = "Cal HL9";
    public const string CAL_HL10 = "Cal HL10";
    public const string CAL_HL11 = "Cal HL11";
    public const string CAL_HL11ST1 = "Cal HL11ST1";
    public const string CAL_HL12 = "Cal HL12";
    public const string CAL_HL13 = "Cal HL13";
    public const string CAL_HL13ST2 = "Cal HL13ST2";
    public const string CAL_HM1 = "Cal HM1";
    public const string CAL_HM2 = "Cal HM2";
    public const string CAL_HM3 = "Cal HM3";
    public const string CAL_HM4 = "Cal HM4";
    public const string CAL_HM5 = "Cal HM5";
    public const string CAL_HM6 = "Cal HM6";
    public const string CAL_LA1 = "Cal LA1";
    public const string CAL_LA2 = "Cal LA2";
    public const string CAL_LA2RD = "Cal LA2RD";
    public const string CAL_LA3 = "Cal LA3";
    public const string CAL_LA4 = "Cal LA4";
    public const string CAL_LA4ST1 = "Cal LA4ST1";
    public const string CAL_BU1ST1 = "Cal BU1ST1";
    public const string CAL_BU2 = "Cal BU2";
    public const string CAL_BU3 = "Cal BU3";

    /// <summary>
    /// Each WellProduction value is the same as its field name. The 26 entries match the well
    /// properties of AllocatedWellGasProduction one for one: 13 HL, 6 HM, 4 LA and 3 BU.
    /// </summary>
    public const string WellProductionHL1 = "WellProductionHL1";
    public const string WellProductionHL2 = "WellProductionHL2";
    public const string WellProductionHL3 = "WellProductionHL3";
    public const string WellProductionHL4 = "WellProductionHL4";
    public const string WellProductionHL5 = "WellProductionHL5";
    public const string WellProductionHL6 = "WellProductionHL6";
    public const string WellProductionHL7 = "WellProductionHL7";
    public const string WellProductionHL8 = "WellProductionHL8";
    public const string WellProductionHL9 = "WellProductionHL9";
    public const string WellProductionHL10 = "WellProductionHL10";
    public const string WellProductionHL11 = "WellProductionHL11";
    public const string WellProductionHL12 = "WellProductionHL12";
    public const string WellProductionHL13 = "WellProductionHL13";

    /// <summary>
    /// The HM wells run from 1 to 6, matching HM1 to HM6 in AllocatedWellGasProduction.
    /// </summary>
    public const string WellProductionHM1 = "WellProductionHM1";
    public const string WellProductionHM2 = "WellProductionHM2";
    public const string WellProductionHM3 = "WellProductionHM3";
    public const string WellProductionHM4 = "WellProductionHM4";
    public const string WellProductionHM5 = "WellProductionHM5";
    public const string WellProductionHM6 = "WellProductionHM6";

    /// <summary>
    /// The LA keys cover only LA1 to LA4, without the LA2RD and LA4ST1 variants of the Cal group.
    /// </summary>
    public const string WellProductionLA1 = "WellProductionLA1";
    public const string WellProductionLA2 = "WellProductionLA2";
    public const string WellProductionLA3 = "WellProductionLA3";
    public const string WellProductionLA4 = "WellProductionLA4";

    /// <summary>
    /// BU1ST1 is the only BU key with a suffix, the same as in the Cal group and the gas production
    /// row.
    /// </summary>
    public const string WellProductionBU1ST1 = "WellProductionBU1ST1";
    public const string WellProductionBU2 = "WellProductionBU2";
    public const string WellProductionBU3 = "WellProductionBU3";
}
