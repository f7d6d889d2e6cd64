/*
 * Abstract text token that measures and renders a run of text for an owning labeled item.
 * Construction stores the owner, text and type, reads the font from the owner's style, then calls
 * the derived Layout. CreateToken later turns the stored position, ascent and font metrics into a
 * TextElement5.
 */
using System;
using System.Drawing;
using System.Drawing.Text;

abstract class TextTokenBase : IScalable
{
    private readonly LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextTokenType tokenType;

    protected ScaledFont font;

    private ILabeledItem owner;

    protected string text;

    protected double ascent;

    /// <summary>
    /// Horizontal position, set through Offset(double) and read back by Limit().
    /// </summary>
    private double position;

    public ILabeledItem Owner
    {
        get
        {
            return this.owner;
        }
        set
        {
            this.owner = value;
        }
    }

    public ScaledFont Font
    {
        get
        {
            return this.font;
        }
    }

    /// <summary>
    /// Dereferences owner, so owner must be non-null whenever the font is initialized or a token is
    /// created.
    /// </summary>
    protected IPageResources GetOwnerStyle()
    {
        return this.owner.Data();
    }

    protected TextTokenBase(ILabeledItem owner, string text, LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextTokenType type)
    {
        this.owner = owner;
        this.text = text;
        this.tokenType = type;
        // Layout runs from this constructor, so it sees owner, text and font but not fields that a
        // derived constructor body assigns.
        this.Initialize();
    }

    protected abstract string GetText();

    protected abstract void Layout();

    private void Initialize()
    {
        // The font is set before Layout runs, so Layout can read it.
        this.InitializeFont();
        this.Layout();
    }

    private void InitializeFont()
    {
        this.font = this.GetOwnerStyle().Alignment();
    }

    public TextElement5 CreateToken()
    {
        // The size takes the ascent field as its width and font.Ascent as its height; the location
        // uses the stored position as x, with y at 0.
        SizeF size = new SizeF((float)this.Offset(), (float)this.Width());
        double baseline = this.GetOwnerStyle().Index().MeasureHeight(this);
        PointF location = new PointF((float)this.Limit(), 0f);
        ArgbColor color = this.GetOwnerStyle().TextColor();
        ArgbColor background = this.GetOwnerStyle().BackgroundColor();
        TextElement5 result = new TextElement5(this.font, color, background, location, this.GetText(), size, (float)baseline);
        if (this.font.Style.HasFlag(FontStyle.Underline))
        {
            result.decorationType = 1;
        }
        return result;
    }

    public LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextTokenType TokenType
    {
        get
        {
            return this.tokenType;
        }
    }

    public double Offset()
    {
        return this.ascent;
    }

    public double Limit()
    {
        return this.position;
    }

    public void Offset(double value)
    {
        this.position = value;
    }

    public double CapHeight()
    {
        return this.font.LineGap;
    }

    public double Width()
    {
        return this.font.Ascent;
    }

    public double Height()
    {
        return this.font.Descent;
    }

    public double Footprint()
    {
        // Sum of font ascent and descent; for example, 10 and 3 give 13.
        return this.Width() + this.Height();
    }

    LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextTokenType IScalable.TokenType()
    {
        return this.tokenType;
    }

    PathElement2 IScalable.GetElement()
    {
        return this.CreateToken();
    }

    double Dimension2.Width { get { return this.Width(); } }

    double Dimension2.Depth { get { return this.CapHeight(); } }

    double Dimension2.Height { get { return this.Height(); } }

    double Dimension2.Footprint { get { return this.Footprint(); } }

    public override string ToString()
    {
        return this.GetText();
    }
}
