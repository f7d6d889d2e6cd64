/*
 * Measures and places an axis title inside a given area. The constructor first fixes the bounds,
 * adjusting the area by the title's manual layout through AxisMath.afaa. It then creates the agth
 * element and calls BuildTitle, which builds a TransformedShape for the title text, records its
 * width and height, and lets PlaceTitle set agth's matrix to the title's position. Render passes
 * agth to the context's drawing target, and SetOffset shifts it afterwards. When BuildTitle
 * returns early, width and height stay 0 and agth stays empty.
 */
using LanvoDex.General.Paper.Drawing;
using LanvoDex.General.Paper.Drawing.Api;
using LanvoDex.General.Paper.Drawing.Appearance;
using LanvoDex.General.Paper.Drawing.Charting;
using LanvoDex.General.Paper.Drawing.Rendering;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Text;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Vml;
using LanvoDex.Forms.Collections;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;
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
using System.Drawing;
using getcontext = LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using ns38 = System.Windows.Controls;
internal partial class ChartTitleLayout
{
    private readonly RenderContext2 context;
    private readonly AxisBase axis;
    /// <summary>
    /// Shape height plus twice the context's nhr padding; 0 if no title was built.
    /// </summary>
    private float height;
    private RectangleF bounds;
    /// <summary>
    /// Shape width without any padding, unlike height; 0 if no title was built.
    /// </summary>
    private float width;
    /// <summary>
    /// Order matters. Bounds must be set before BuildTitle, because both the horizontal width limit
    /// and PlaceTitle read it, and agth must exist before BuildTitle fills it.
    /// </summary>
    internal ChartTitleLayout(AxisBase axis, RenderContext2 context, RectangleF area)
    {
        this.context = context;
        this.axis = axis;
        this.bounds = AxisMath.afaa(area, this.GetManualLayout(), this.context);
        this.agth = new DrawingElement();
        this.BuildTitle();
    }
    internal float GetWidth()
    {
        return this.width;
    }

    internal float GetHeight()
    {
        return this.height;
    }

    /// <summary>
    /// False when the axis has no title; otherwise the title's own njv() flag decides.
    /// </summary>
    internal bool HasOverlay()
    {
        if (this.GetTitle() != null)
        {
            return this.GetTitle().njv();
        }
        return false;
    }

    internal TitlePosition GetPosition()
    {
        return this.axis.__nef2d127de37b942baad06145();
    }
    /// <summary>
    /// Null means placement by position. A non-null layout makes PlaceTitle put the title at the
    /// bounds origin instead.
    /// </summary>
    private ChartLayout GetManualLayout()
    {
        if (this.GetTitle() == null)
        {
            return null;
        }
        return this.GetTitle().njt();
    }
    private ChartTitle GetTitle()
    {
        return this.axis.__n4b227777d4dd1fc61c6f884f();
    }
    /// <summary>
    /// Top and Bottom count as horizontal; Left, Right and any other position do not.
    /// </summary>
    private bool IsHorizontal()
    {
        if (this.GetPosition() != TitlePosition.Top)
        {
            return this.GetPosition() == TitlePosition.Bottom;
        }
        return true;
    }
    internal void Render()
    {
        this.context.adnk().hvf(this.agth);
    }
    /// <summary>
    /// Adds to whatever matrix agth already has. A fresh TransformMatrix is assigned first when
    /// TransformMatrix.agyp(agth.Source(), null) is true, so the offset has a matrix to go into.
    /// </summary>
    internal void SetOffset(float dx, float dy)
    {
        if (TransformMatrix.agyp(this.agth.Source(), null))
        {
            this.agth.Next(new TransformMatrix());
        }
        this.agth.Source().agyn(dx, dy);
    }
    /// <summary>
    /// Each guard leaves width and height at 0: no title, the axis flag __ne7f6c011776e8db7cd330b54
    /// set, or njw() null. The njw check comes after the __n2c624232cdd221771294dfbb call, so it
    /// sees whatever that call leaves.
    /// </summary>
    private void BuildTitle()
    {
        if (this.GetTitle() == null)
        {
            return;
        }
        if (this.axis.__ne7f6c011776e8db7cd330b54())
        {
            return;
        }
        this.axis.__n2c624232cdd221771294dfbb();
        if (this.GetTitle().njw() == null)
        {
            return;
        }
        float num;
        if (this.IsHorizontal())
        {
            num = this.bounds.Width;
        }
        else
        {
            // Vertical titles get a width limit of one fifth of the context width plus twice nhr.
            // With a width of 500 and nhr of 4 that is 500 / 5 + 8 = 108.
            SizeF sizeF = this.context.adno();
            num = sizeF.Width / 5f + 2f * this.context.adnl().nhr;
        }
        TransformedShape shape = TransformedShape.Build(this.GetTitle().njw(), this.GetTitle().njx(), this.GetTitle().nju(), this.CreateDocument(), num, this.context, (ChartSeriesBase)this.context.adnl().nit(), true);
        this.width = shape.Bounds().Size.Width;
        // Height gets nhr of padding above and below; width is left as measured.
        this.height = shape.Bounds().Size.Height + 2f * this.context.adnl().nhr;
        this.agth.hvf(shape.Drawing());
        this.PlaceTitle();
    }
    /// <summary>
    /// Always sets the adke value. The font size comes from nho().adkt() when the axis flag
    /// __n7902699be42c8a8e46fbbb45 is false, and is FontSize2(1800) when that flag is true and
    /// nhn() holds. In any other case it is left unset.
    /// </summary>
    private ChartDocument CreateDocument()
    {
        ChartDocument document = new ChartDocument();
        document.adke(this.context.adnl().nip().nhp());
        if (!this.axis.__n7902699be42c8a8e46fbbb45())
        {
            document.adkr(this.context.adnl().nip().nho().adkt());
        }
        else if (this.context.adnl().nip().nhn())
        {
            document.adkr(new FontSize2(1800));
        }
        return document;
    }
    /// <summary>
    /// Starts from a new TransformMatrix, so any earlier SetOffset is discarded. Offsets only
    /// persist when applied after construction.
    /// </summary>
    private void PlaceTitle()
    {
        this.agth.Next(new TransformMatrix());
        if (this.GetManualLayout() != null)
        {
            this.agth.Source().agyn(this.bounds.X, this.bounds.Y);
            return;
        }
        switch (this.GetPosition())
        {
            // Top centers horizontally. With bounds X of 10, width 200 and title width 80, the x
            // passed is 10 + (200 - 80) / 2 = 70, at the bounds' top edge.
            case TitlePosition.Top:
                this.agth.Source().agyn(this.bounds.X + (this.bounds.Width - this.GetWidth()) / 2f, this.bounds.Y);
                break;
            case TitlePosition.Left:
                this.agth.Source().agyn(this.bounds.X, this.bounds.Y + (this.bounds.Height - this.GetHeight()) / 2f);
                break;
            case TitlePosition.Bottom:
                // Bottom centers horizontally the same way and puts the title's lower edge on the
                // bounds' bottom, at y = Y + Height - title height.
                this.agth.Source().agyn(this.bounds.X + (this.bounds.Width - this.GetWidth()) / 2f, this.bounds.Y + this.bounds.Height - this.GetHeight());
                break;
            case TitlePosition.Right:
                this.agth.Source().agyn(this.bounds.X + this.bounds.Width - this.GetWidth(), this.bounds.Y + (this.bounds.Height - this.GetHeight()) / 2f);
                break;
        }
    }
}
