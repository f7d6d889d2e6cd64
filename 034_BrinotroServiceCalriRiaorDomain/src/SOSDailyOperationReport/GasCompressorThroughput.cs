/*
 * Maps one daily-report block of gas compressor readings onto string properties, with one set for
 * train TC-A and a mirrored set for TC-B, and every value is kept as raw text that starts out
 * null. Each property carries a Column attribute made of a header text, three integers and a
 * comparing mode. Each B entry repeats its A twin's header text, comparing mode and first two
 * integers, and only the last integer is one higher. A reading added to one train therefore needs
 * its twin, with that offset, in the other.
 */
using Brinotro.Service.CalriRiaor.Domain.Excels;

namespace Brinotro.Service.CalriRiaor.Domain.SOSDailyOperationReport;

public class GasCompressorThroughput
{
    /// <summary>
    /// The two status entries share the integers 0, 1, 0, so only their header texts, TC-A and
    /// TC-B, set them apart.
    /// </summary>
    [Column("TC-A", 0, 1, 0, StringComparingMode.Contains)]
    public string? TCA_Status { get; set; } = null!;
    [Column("TC-B", 0, 1, 0, StringComparingMode.Contains)]
    public string? TCB_Status { get; set; } = null!;

    #region TC-A
    /// <summary>
    /// Speed is the one header in this class matched with Equals rather than Contains, in both
    /// trains.
    /// </summary>
    [Column("Speed", 1, 1, 2, StringComparingMode.Equals)]
    public string? A_Speed { get; set; } = null!;
    /// <summary>
    /// Suction LP and Disch HP contain the bare texts LP and HP used further down, so the integers,
    /// not the header text, set these apart from the LP and HP entries at 5 to 10.
    /// </summary>
    [Column("Suction LP", 2, 2, 1, StringComparingMode.Contains)]
    public string? A_PressureSuction { get; set; } = null!;
    [Column("Disch HP", 3, 3, 1, StringComparingMode.Contains)]
    public string? A_PressureDisch { get; set; } = null!;
    [Column("T/put", 4, 4, 2, StringComparingMode.Contains)]
    public string? A_Throughput { get; set; } = null!;
    /// <summary>
    /// LP and HP each appear three times per train, at 5 and 6, 7 and 8, then 9 and 10, and the
    /// attribute arguments of each trio differ only in those integers.
    /// </summary>
    [Column("LP", 5, 5, 1, StringComparingMode.Contains)]
    public string? A_AfterCoolerDisch_LP { get; set; } = null!;
    [Column("HP", 6, 6, 1, StringComparingMode.Contains)]
    public string? A_AfterCoolerDisch_HP { get; set; } = null!;

    [Column("LP", 7, 7, 1, StringComparingMode.Contains)]
    public string? A_RecycleValve_LP { get; set; } = null!;
    [Column("HP", 8, 8, 1, StringComparingMode.Contains)]
    public string? A_RecycleValve_HP { get; set; } = null!;

    [Column("LP", 9, 9, 1, StringComparingMode.Contains)]
    public string? A_SurgeDeviation_LP { get; set; } = null!;
    [Column("HP", 10, 10, 1, StringComparingMode.Contains)]
    public string? A_SurgeDeviation_HP { get; set; } = null!;
    /// <summary>
    /// The two axial displacement entries share header text, first integer 11 and last integer 2,
    /// so only the second integer, 11 versus 12, separates them.
    /// </summary>
    [Column("Axial Displacement", 11, 11, 2, StringComparingMode.Contains)]
    public string? A_AxialDisplacement1 { get; set; } = null!;
    [Column("Axial Displacement", 11, 12, 2, StringComparingMode.Contains)]
    public string? A_AxialDisplacement2 { get; set; } = null!;
    /// <summary>
    /// DE X and DE Y are substrings of NDE X and NDE Y below, so under Contains the header text
    /// alone does not tell the DE and NDE readings apart, and the integers 13 to 16 do. The same
    /// overlap holds for DE (kpa) and NDE (kpa) at 17 and 18.
    /// </summary>
    [Column("DE X", 13, 13, 1, StringComparingMode.Contains)]
    public string? A_VibrationDE_X { get; set; } = null!;
    [Column("DE Y", 14, 14, 1, StringComparingMode.Contains)]
    public string? A_VibrationDE_Y { get; set; } = null!;
    [Column("NDE X", 15, 15, 1, StringComparingMode.Contains)]
    public string? A_VibrationNDE_X { get; set; } = null!;
    [Column("NDE Y", 16, 16, 1, StringComparingMode.Contains)]
    public string? A_VibrationNDE_Y { get; set; } = null!;
    [Column("DE (kpa)", 17, 17, 1, StringComparingMode.Contains)]
    public string? A_PrimaryVent_DE { get; set; } = null!;
    [Column("NDE (kpa)", 18, 18, 1, StringComparingMode.Contains)]
    public string? A_PrimaryVent_NDE { get; set; } = null!;
    /// <summary>
    /// The numbering restarts here, because 801 to 808 reuse the integers 1 to 8 from the first
    /// run. Some entries then share all three integers with an earlier one. For example, 802 and
    /// Suction LP both use 2, 2, 1, which leaves only the header text between them.
    /// </summary>
    [Column("801", 1, 1, 1, StringComparingMode.Contains)]
    public string? A_OutboardThrustBrngTemp_801 { get; set; } = null!;
    [Column("802", 2, 2, 1, StringComparingMode.Contains)]
    public string? A_OutboardThrustBrngTemp_802 { get; set; } = null!;
    [Column("803", 3, 3, 1, StringComparingMode.Contains)]
    public string? A_InboardThrustBrngTemp_803 { get; set; } = null!;
    [Column("804", 4, 4, 1, StringComparingMode.Contains)]
    public string? A_InboardThrustBrngTemp_804 { get; set; } = null!;
    [Column("805", 5, 5, 1, StringComparingMode.Contains)]
    public string? A_NDEJournalTempBearing_805 { get; set; } = null!;
    [Column("806", 6, 6, 1, StringComparingMode.Contains)]
    public string? A_NDEJournalTempBearing_806 { get; set; } = null!;
    [Column("807", 7, 7, 1, StringComparingMode.Contains)]
    public string? A_DEJournalTempBearing_807 { get; set; } = null!;
    [Column("808", 8, 8, 1, StringComparingMode.Contains)]
    public string? A_DEJournalTempBearing_808 { get; set; } = null!;

    /// <summary>
    /// The second run carries on from 9 with Hours, Attempts and Start, then goes from GG N1 at 12
    /// to R/ Hour at 20, overlapping the first run's integers up to 18.
    /// </summary>
    [Column("Hours", 9, 9, 1, StringComparingMode.Contains)]
    public string? A_RunningHours { get; set; } = null!;
    [Column("Attempts", 10, 10, 1, StringComparingMode.Contains)]
    public string? A_StartAttempts { get; set; } = null!;
    [Column("Start", 11, 11, 1, StringComparingMode.Contains)]
    public string? A_SuccessfulStart { get; set; } = null!;

    /// <summary>
    /// The group from GG N1 to GG Inlet Filter DP uses a last integer of 2, while the readings
    /// around it use 1.
    /// </summary>
    [Column("GG N1", 12, 12, 2, StringComparingMode.Contains)]
    public string? A_GGN1 { get; set; } = null!;
    [Column("GG N2", 13, 13, 2, StringComparingMode.Contains)]
    public string? A_GGN2 { get; set; } = null!;
    [Column("PT N3", 14, 14, 2, StringComparingMode.Contains)]
    public string? A_PTN3 { get; set; } = null!;
    [Column("Bearing", 15, 15, 2, StringComparingMode.Contains)]
    public string? A_GGCentreBearing { get; set; } = null!;
    [Column("T6", 16, 16, 2, StringComparingMode.Contains)]
    public string? A_T6 { get; set; } = null!;
    [Column("Baseline", 17, 17, 2, StringComparingMode.Contains)]
    public string? A_BaselineCDP { get; set; } = null!;
    [Column("GG Inlet Filter DP", 18, 18, 2, StringComparingMode.Contains)]
    public string? A_GGInletFilterDP { get; set; } = null!;

    [Column("Turbine Wash", 19, 19, 1, StringComparingMode.Contains)]
    public string? A_LastTurbineWash { get; set; } = null!;
    [Column("R/ Hour", 20, 20, 1, StringComparingMode.Contains)]
    public string? A_LastRunningHour { get; set; } = null!;
    #endregion

    #region TC-B
    /// <summary>
    /// Example of the offset: A_Speed's 1, 1, 2 becomes 1, 1, 3 here, and A_PressureSuction's 2, 2,
    /// 1 becomes 2, 2, 2.
    /// </summary>
    [Column("Speed", 1, 1, 3, StringComparingMode.Equals)]
    public string? B_Speed { get; set; } = null!;
    [Column("Suction LP", 2, 2, 2, StringComparingMode.Contains)]
    public string? B_PressureSuction { get; set; } = null!;
    [Column("Disch HP", 3, 3, 2, StringComparingMode.Contains)]
    public string? B_PressureDisch { get; set; } = null!;
    [Column("T/put", 4, 4, 3, StringComparingMode.Contains)]
    public string? B_Throughput { get; set; } = null!;
    [Column("LP", 5, 5, 2, StringComparingMode.Contains)]
    public string? B_AfterCoolerDisch_LP { get; set; } = null!;
    [Column("HP", 6, 6, 2, StringComparingMode.Contains)]
    public string? B_AfterCoolerDisch_HP { get; set; } = null!;

    [Column("LP", 7, 7, 2, StringComparingMode.Contains)]
    public string? B_RecycleValve_LP { get; set; } = null!;
    [Column("HP", 8, 8, 2, StringComparingMode.Contains)]
    public string? B_RecycleValve_HP { get; set; } = null!;

    [Column("LP", 9, 9, 2, StringComparingMode.Contains)]
    public string? B_SurgeDeviation_LP { get; set; } = null!;
    [Column("HP", 10, 10, 2, StringComparingMode.Contains)]
    public string? B_SurgeDeviation_HP { get; set; } = null!;
    [Column("Axial Displacement", 11, 11, 3, StringComparingMode.Contains)]
    public string? B_AxialDisplacement1 { get; set; } = null!;
    [Column("Axial Displacement", 11, 12, 3, StringComparingMode.Contains)]
    public string? B_AxialDisplacement2 { get; set; } = null!;
    [Column("DE X", 13, 13, 2, StringComparingMode.Contains)]
    public string? B_VibrationDE_X { get; set; } = null!;
    [Column("DE Y", 14, 14, 2, StringComparingMode.Contains)]
    public string? B_VibrationDE_Y { get; set; } = null!;
    [Column("NDE X", 15, 15, 2, StringComparingMode.Contains)]
    public string? B_VibrationNDE_X { get; set; } = null!;
    [Column("NDE Y", 16, 16, 2, StringComparingMode.Contains)]
    public string? B_VibrationNDE_Y { get; set; } = null!;
    [Column("DE (kpa)", 17, 17, 2, StringComparingMode.Contains)]
    public string? B_PrimaryVent_DE { get; set; } = null!;
    [Column("NDE (kpa)", 18, 18, 2, StringComparingMode.Contains)]
    public string? B_PrimaryVent_NDE { get; set; } = null!;
    /// <summary>
    /// With last integer 2, B_OutboardThrustBrngTemp_802 shares 2, 2, 2 with B_PressureSuction, the
    /// same overlap seen in TC-A.
    /// </summary>
    [Column("801", 1, 1, 2, StringComparingMode.Contains)]
    public string? B_OutboardThrustBrngTemp_801 { get; set; } = null!;
    [Column("802", 2, 2, 2, StringComparingMode.Contains)]
    public string? B_OutboardThrustBrngTemp_802 { get; set; } = null!;
    [Column("803", 3, 3, 2, StringComparingMode.Contains)]
    public string? B_InboardThrustBrngTemp_803 { get; set; } = null!;
    [Column("804", 4, 4, 2, StringComparingMode.Contains)]
    public string? B_InboardThrustBrngTemp_804 { get; set; } = null!;
    [Column("805", 5, 5, 2, StringComparingMode.Contains)]
    public string? B_NDEJournalTempBearing_805 { get; set; } = null!;
    [Column("806", 6, 6, 2, StringComparingMode.Contains)]
    public string? B_NDEJournalTempBearing_806 { get; set; } = null!;
    [Column("807", 7, 7, 2, StringComparingMode.Contains)]
    public string? B_DEJournalTempBearing_807 { get; set; } = null!;
    [Column("808", 8, 8, 2, StringComparingMode.Contains)]
    public string? B_DEJournalTempBearing_808 { get; set; } = null!;

    [Column("Hours", 9, 9, 2, StringComparingMode.Contains)]
    public string? B_RunningHours { get; set; } = null!;
    [Column("Attempts", 10, 10, 2, StringComparingMode.Contains)]
    public string? B_StartAttempts { get; set; } = null!;
    [Column("Start", 11, 11, 2, StringComparingMode.Contains)]
    public string? B_SuccessfulStart { get; set; } = null!;

    [Column("GG N1", 12, 12, 3, StringComparingMode.Contains)]
    public string? B_GGN1 { get; set; } = null!;
    [Column("GG N2", 13, 13, 3, StringComparingMode.Contains)]
    public string? B_GGN2 { get; set; } = null!;
    [Column("PT N3", 14, 14, 3, StringComparingMode.Contains)]
    public string? B_PTN3 { get; set; } = null!;
    [Column("Bearing", 15, 15, 3, StringComparingMode.Contains)]
    public string? B_GGCentreBearing { get; set; } = null!;
    [Column("T6", 16, 16, 3, StringComparingMode.Contains)]
    public string? B_T6 { get; set; } = null!;
    [Column("Baseline", 17, 17, 3, StringComparingMode.Contains)]
    public string? B_BaselineCDP { get; set; } = null!;
    [Column("GG Inlet Filter DP", 18, 18, 3, StringComparingMode.Contains)]
    public string? B_GGInletFilterDP { get; set; } = null!;

    [Column("Turbine Wash", 19, 19, 2, StringComparingMode.Contains)]
    public string? B_LastTurbineWash { get; set; } = null!;
    [Column("R/ Hour", 20, 20, 2, StringComparingMode.Contains)]
    public string? B_LastRunningHour { get; set; } = null!;
    #endregion
}
