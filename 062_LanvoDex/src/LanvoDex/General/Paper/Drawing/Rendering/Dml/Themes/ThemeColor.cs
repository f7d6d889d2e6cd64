// The DrawingML theme colour slot (dk1, lt1, dk2, lt2, accent1-6, hlink, folHlink, tx1, tx2, bg1, bg2), held by no folder; the
// members and their order are those of 015 ThemeColorConverter (ParseThemeColor / FormatThemeColor), the order of the
// theme's colour scheme. Callers: theme colour groups and palettes, SchemeColor, ThemeColorReference, chart styles.
namespace LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes
{
    internal enum ThemeColor
    {
        Dark1,
        Light1,
        Dark2,
        Light2,
        Accent1,
        Accent2,
        Accent3,
        Accent4,
        Accent5,
        Accent6,
        Hyperlink,
        FollowedHyperlink,
        Text1,
        Text2,
        Background1,
        Background2
    }
}
