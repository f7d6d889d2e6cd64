/*
 * Groups string constants: two named ClosedXML and DB, and the rest well-style codes running from
 * HL1 to HL12, HM1 to HM5, LA1 to LA4, plus three BU entries.
 */
namespace Brinotro.Service.CalriRiaor.Domain.WellTestReport;

public class Constants
{
    public const string ClosedXML = "ClosedXML";
    public const string DB = "DB";
    public const string HL1 = "HL1";
    public const string HL2 = "HL2";
    public const string HL3 = "HL3";
    public const string HL4 = "HL4";
    public const string HL5 = "HL5";
    public const string HL6 = "HL6";
    public const string HL7 = "HL7";
    public const string HL8 = "HL8";
    public const string HL9 = "HL9";
    public const string HL10 = "HL10";
    public const string HL11 = "HL11";
    public const string HL12 = "HL12";
    public const string HM1 = "HM1";
    public const string HM2 = "HM2";
    public const string HM3 = "HM3";
    public const string HM4 = "HM4";
    public const string HM5 = "HM5";
    public const string LA1 = "LA1";
    /// <summary>
    /// LA2 and LA4 do not hold their own names, since their values are LA2RD and LA4ST1, so any
    /// comparison must use the value and not the field name.
    /// </summary>
    public const string LA2 = "LA2RD";
    public const string LA3 = "LA3";
    public const string LA4 = "LA4ST1";
    public const string BU1ST1 = "BU1ST1";
    public const string BU2 = "BU2";
    public const string BU3 = "BU3";
}
