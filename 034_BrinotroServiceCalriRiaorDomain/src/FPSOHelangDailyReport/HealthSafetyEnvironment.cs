/*
 * String fields for health, safety, crew and weather figures, each tagged with a header label and
 * three numbers. Fields that share the second and third numbers form groups: 1 to 4 holds the LTI
 * and ESD dates, 5 to 7 the incident counts, 9 to 12 the crew numbers and 13 to 15 the weather
 * readings. All values stay as raw strings, and nothing here parses or checks them.
 */
using Brinotro.Service.CalriRiaor.Domain.Excels;

namespace Brinotro.Service.CalriRiaor.Domain.FPSOHelangDailyReport;
//Last Lost Time Injury
public class HealthSafetyEnvironment
{
    [Column("Last LTI Date", 1, 4, 0, StringComparingMode.Contains)]
    public string LastLTIDate { get; set; }

    [Column("Last Annual ESD Test", 1, 4, 0, StringComparingMode.Contains)]
    public string LastAnnualESDTest { get; set; }


    [Column("Next Annual ESD Test", 1, 4, 0, StringComparingMode.Contains)]
    public string NextAnnualESDTest { get; set; }


    [Column("Injuries / MTC / FAC", 5, 7, 0, StringComparingMode.Contains)]
    public string Injuries_MTC_FAC { get; set; }


    [Column("Near Miss", 5, 7, 0, StringComparingMode.Contains)]
    public string NearMiss { get; set; }

    [Column("Property Damage", 5, 7, 0, StringComparingMode.Contains)]
    public string PropertyDamage { get; set; }

    /// <summary>
    /// This field has the same label and numbers as Total further down. Only the named comparison
    /// setting on Total tells the two attributes apart.
    /// </summary>
    [Column("Total", 9, 12, 0, StringComparingMode.Contains)]
    public string TotalFPSOHelangPOB { get; set; }

    [Column("Weather", 13, 15, 0, StringComparingMode.Contains)]
    public string Weather { get; set; }

    [Column("Wind Speed (knots)", 13, 15, 0, StringComparingMode.Contains)]
    public string WindSpeed { get; set; }


    [Column("Wind Direction", 13, 15, 0, StringComparingMode.Contains)]
    public string WindDirection { get; set; }

    [Column("Wave Height (m)", 13, 15, 0, StringComparingMode.Contains)]
    public string WaveHeight { get; set; }

    [Column("Visibility (NM)", 13, 15, 0, StringComparingMode.Contains)]
    public string Visibility { get; set; }

    [Column("Yinson", 9, 12, 0, StringComparingMode.Contains)]
    public string Yinson { get; set; }

    [Column("Catering Crew", 9, 12, 0, StringComparingMode.Contains)]
    public string CateringCrew { get; set; }

    [Column("Client/Contractor/Visitor", 9, 12, 0, StringComparingMode.Contains)]
    public string Client_Contractor_Visitor { get; set; }

    /// <summary>
    /// The named assignment runs after the attribute constructor, so the StringComparingMode
    /// property ends up as Equals whatever the positional Contains argument did.
    /// </summary>
    [Column("Total", 9, 12, 0, StringComparingMode.Contains, StringComparingMode = StringComparingMode.Equals)]
    public string Total { get; set; }

}
