/// <summary>
/// Describes a hatch-patterned fill made from a hatch style plus a foreground and a background fill
/// hierarchy. Render resolves both fills to colours against the element's theme and fill, then
/// builds a PsHatchBrush from them. ColorAt reports only the background colour. Each fill property
/// creates an EmptyFill the first time it is read while unset, so its getter never returns null.
/// </summary>
internal class HatchBrush2 : FillDefinition, IPaintSink
{
    private IHierarchy foreFill;

    private IHierarchy backFill;

    private System.Drawing.Drawing2D.HatchStyle hatch;

    public System.Drawing.Drawing2D.HatchStyle Hatch
    {
        get
        {
            return hatch;
        }
        set
        {
            hatch = value;
        }
    }

    public IHierarchy ForeFill
    {
        get
        {
            if (foreFill == null)
            {
                foreFill = new EmptyFill();
            }
            return foreFill;
        }
        set
        {
            foreFill = value;
        }
    }

    public IHierarchy BackFill
    {
        get
        {
            if (backFill == null)
            {
                backFill = new EmptyFill();
            }
            return backFill;
        }
        set
        {
            backFill = value;
        }
    }

    public override PsBrush Render(ChartElement element)
    {
        ArgbColor backColor = BackColorAt(element);
        ArgbColor foreColor = ForeColorAt(element);
        // The PsHatchBrush constructor takes the background colour before the foreground colour.
        PsHatchBrush brush = new PsHatchBrush(Hatch, backColor, foreColor);
        return brush;
    }

    private ArgbColor BackColorAt(ChartElement element)
    {
        return BackFill.Process(element.Theme, element.Fill);
    }

    private ArgbColor ForeColorAt(ChartElement element)
    {
        return ForeFill.Process(element.Theme, element.Fill);
    }

    public override void Paint(IHierarchy target)
    {
        BackFill.Paint(target);
        ForeFill.Paint(target);
    }

    void IPaintSink.Paint(IHierarchy target)
    {
        Paint(target);
    }

    public override FillDefinition Clone()
    {
        // The copy shares the hatch style and gets the Parent of each fill. Reading ForeFill and
        // BackFill here creates an EmptyFill on this instance if either was unset.
        HatchBrush2 copy = new HatchBrush2();
        copy.Hatch = Hatch;
        copy.ForeFill = ForeFill.Parent;
        copy.BackFill = BackFill.Parent;
        return copy;
    }

    public override ArgbColor ColorAt(ChartElement element)
    {
        ArgbColor color = BackColorAt(element);
        return color;
    }
}
