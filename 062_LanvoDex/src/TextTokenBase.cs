/*
 * Base for laid-out text tokens: the constructor stores the context and text, then reads the font
 * run from the context layout's Palette and calls the subclass Prepare. Metrics come from that
 * run: Height is its line gap, and Ascent and Depth are its ascent and descent. CreateToken
 * packages the run, the layout's colors, the offset and the text into a TextElement5.
 */
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal abstract class TextTokenBase : sprẶ
{
    private readonly TextTokenType tokenType;
    protected ScaledFont run;
    private sprỶ context;
    protected string text;
    protected double width;
    private double offset;

    protected TextTokenBase(sprỶ context, string text, TextTokenType type)
    {
        this.context = context;
        this.text = text;
        tokenType = type;
        // Initialize calls virtual Prepare from the base constructor, so the subclass's own
        // constructor body has not yet run when Prepare executes, though run is already set.
        Initialize();
    }

    protected abstract string Text();

    protected abstract void Prepare();

    public sprỶ Context
    {
        get
        {
            return context;
        }
        set
        {
            context = value;
        }
    }

    public ScaledFont Run
    {
        get
        {
            return run;
        }
    }

    protected IStyleHost GetLayout()
    {
        return context.ᜀ();
    }

    public TextElement5 CreateToken()
    {
        // The token's size uses width and ascent only, leaving out the descent.
        SizeF size = new SizeF((float)Width, (float)Ascent);
        double baseline = GetLayout().GetItems.ᜁ(this);
        PointF location = new PointF((float)Offset, 0f);
        ArgbColor foreground = GetLayout().GetOwner;
        ArgbColor background = GetLayout().Background;
        return new TextElement5(run, foreground, background, location, Text(), size, (float)baseline);
    }

    public TextTokenType TokenType
    {
        get
        {
            return tokenType;
        }
    }

    public double Width
    {
        get
        {
            return width;
        }
    }

    public double Offset
    {
        get
        {
            return offset;
        }
    }

    double sprẶ.Height()
    {
        return Offset;
    }

    public void Resize(double value)
    {
        offset = value;
    }

    public double Height
    {
        get
        {
            return run.LineGap;
        }
    }

    double sprᤣ.ᜁ()
    {
        return Height;
    }

    public double Ascent
    {
        get
        {
            return run.Ascent;
        }
    }

    double sprᤣ.ᜀ()
    {
        return Ascent;
    }

    public double Depth
    {
        get
        {
            return run.Descent;
        }
    }

    double sprᤣ.ᜂ()
    {
        return Depth;
    }

    public double TotalHeight
    {
        get
        {
            return Ascent + Depth;
        }
    }

    double sprᤣ.ᜃ()
    {
        return TotalHeight;
    }

    public override string DisplayText()
    {
        return Text();
    }

    private void Initialize()
    {
        LoadRun();
        Prepare();
    }

    private void LoadRun()
    {
        run = GetLayout().Palette;
    }
}
