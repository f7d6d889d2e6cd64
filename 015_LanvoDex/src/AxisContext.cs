/*
 * Holds the per-axis state a chart renderer carries between steps: an AxisModel, an integer axis
 * index and a title GdiObjectPair that is created on demand.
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
internal class AxisContext
{
    /// <summary>
    /// Stays null until the first GetAxisTitle call. No setter exists, so the instance made there
    /// is the only one this context ever holds.
    /// </summary>
    private GdiObjectPair axisTitle;
    /// <summary>
    /// Null until SetAxisModel is called; GetAxisModel hands back whatever was stored, null
    /// included.
    /// </summary>
    private AxisModel axisModel;
    /// <summary>
    /// Zero until SetAxisIndex is called; any int is stored as given, with no range check.
    /// </summary>
    private int axisIndex;
    internal AxisModel GetAxisModel()
    {
        return this.axisModel;
    }

    internal void SetAxisModel(AxisModel value)
    {
        this.axisModel = value;
    }

    /// <summary>
    /// Never returns null. The first call creates the pair and every later call returns that same
    /// object, so changes made by one caller are seen by the next.
    /// </summary>
    internal GdiObjectPair GetAxisTitle()
    {
        if (this.axisTitle == null)
        {
            this.axisTitle = new GdiObjectPair();
        }
        return this.axisTitle;
    }
    internal int GetAxisIndex()
    {
        return this.axisIndex;
    }

    internal void SetAxisIndex(int value)
    {
        this.axisIndex = value;
    }
}
