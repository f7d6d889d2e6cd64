/*
 * Gives each chart style object options picked from one shared lookup table, keyed by an integer
 * the render context supplies. The static table is filled once, before the class is first used,
 * with two entries at keys 1 and 41, each built from a theme color and a brightness value. The
 * constructor then looks up its entry by context.adnq() and hands it to SetOptions.
 */
using LanvoDex.General.Paper.Drawing;
using LanvoDex.General.Paper.Drawing.Api;
using LanvoDex.General.Paper.Drawing.Rendering;
using LanvoDex.General.Paper.Drawing.Rendering.Dml;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Himetric;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Text;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Vml;
using LanvoDex.General.Paper.Drawing.Texts.Numbering;
using LanvoDex.Forms.Collections;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes;
using LanvoDex.General;
using LanvoDex.General.Paper;
using LanvoDex.General.Paper.Annotations;
using LanvoDex.General.Paper.Fonts;
using LanvoDex.General.Paper.Security;
using LanvoDex.General.Paper.Security.Cryptography;
using LanvoDex.General.Paper.Graphics;
using LanvoDex.General.Paper.Graphics.Figures;
using LanvoDex.General.Paper.Io;
using LanvoDex.General.Paper.Net;
using LanvoDex.General.Paper.Pages;
using LanvoDex.General.Paper.Texts;
using LanvoDex.General.Paper.Xmp;
using LanvoDex.General.Paper.Xmp.Schemas.XmpRightsManagement;
using ns33 = System.Windows.Media;
using ns34 = System.Windows.Shapes;
using ns35 = System.Windows;
using ns36 = System.Windows.Controls;
using ns37 = System.Windows.Media.Imaging;
using System.Windows.Media.TextFormatting;
using System.Windows.Media;
using pdftext = LanvoDex.General.Paper.Texts;
using getcontext = LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using ns38 = System.Windows.Controls;
internal class ChartStyle : ChartSeriesBase
{
    /// <summary>
    /// Shared by every instance; entries are written only in the static constructor.
    /// </summary>
    private static readonly StyleTable styles;
    static ChartStyle()
    {
        ChartStyle.styles = new StyleTable();
        // Key 1 pairs ThemeColor.Text1 with CreateBrightness(50.0), and key 41 pairs
        // ThemeColor.Dark1 with CreateBrightness(90.0). The two null arguments leave the other
        // StyleEntry parts unset.
        ChartStyle.styles[1] = new StyleEntry(new WeightedColorSet(0, ThemeColor.Text1, ThemeTints.CreateBrightness(50.0)), null, null);
        ChartStyle.styles[41] = new StyleEntry(new WeightedColorSet(0, ThemeColor.Dark1, ThemeTints.CreateBrightness(90.0)), null, null);
    }
    /// <summary>
    /// The base constructor runs first with the same context, then the entry for context.adnq() is
    /// passed to SetOptions. Only keys 1 and 41 are filled here, so what any other key produces
    /// rests on StyleTable's indexer.
    /// </summary>
    public ChartStyle(ChartRenderContext context)
        : base(context)
    {
        this.SetOptions(ChartStyle.styles[context.adnq()]);
    }
}
