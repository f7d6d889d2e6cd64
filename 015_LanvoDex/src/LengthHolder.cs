/*
 * Holds one mutable double length behind a getter and setter; callers sharing the same holder see
 * each other's updates.
 */
using LanvoDex.General.Paper.Drawing;
using LanvoDex.General.Paper.Drawing.Api;
using LanvoDex.General.Paper.Drawing.Appearance;
using LanvoDex.General.Paper.Drawing.Rendering;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Text;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Vml;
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
internal class LengthHolder
{
    /// <summary>
    /// 0.0 until SetLength is called.
    /// </summary>
    private double length;
    public double GetLength()
    {
        return this.length;
    }

    /// <summary>
    /// Stores the value as given with no check, so negative, NaN or infinite lengths are kept and
    /// returned unchanged.
    /// </summary>
    public void SetLength(double value)
    {
        this.length = value;
    }
}
