/*
 * Named visual themes with implicit values counted from Default at zero, so inserting a member
 * shifts the number of every later one and any stored number would then map to another theme.
 */
namespace Spire.Spreadsheet.Grid
{
    public enum VisualStyle
    {
        Default,
        Office2007Blue,
        Office2007Silver,
        Office2007Black,
        Office2003,
        Blend,
        Custom,
        GlassyGreen,
        SunBlack,
        ShinyRed,
        ShinyBlue,
        BureauBlue,
        BureauBlack,
        TwilightBlue,
        DefaultOffice2007Blue,
        DefaultOffice2007Silver,
        DefaultOffice2007Black,
        Office14Blue,
        Office14Silver,
        Office14Black,
        VS2010,
        Windows7,
        spireTheme,
        Metro
    }
}
