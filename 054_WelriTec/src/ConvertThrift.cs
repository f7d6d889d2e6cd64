class SectionSettings
{
    internal string headerText;
    internal string footerText;

    internal int startIndex;
    internal int endIndex;

    internal
    WelriTec.Collections.ColumnCollection columns;

    internal string caption;

    internal bool isVisible;

    internal bool isLocked;

    internal string description;

    internal FormatRevision2 options;

    public SectionSettings()
    {
    }
}

class LayoutBox : ContainerNode
{
    #region Our Implicit Cache
    private SectionProperties properties;

    private BorderSpacing spacing;

    private float length;

    private float offset;
    #endregion

    internal LayoutBox()
    {
        this.spacing = new BorderSpacing();
    }

    internal SectionProperties Parent
    {
        get { return properties; }
        set { properties = value; }
    }

    internal BorderSpacing Details
    {
        get { return spacing; }
        set { spacing = value; }
    }

    internal float Length
    {
        get { return length; }
        set { length = value; }
    }

    internal float Offset
    {
        get { return offset; }
        set { offset = value; }
    }
}

class Bounds : BoundsBase
{
    #region Our Cache Buff
    private double left;
    private double top;
    private double right;
    private double bottom;
    private ShapeProperties anchor;
    #endregion

    internal ShapeProperties Anchor
    {
        get { return anchor; }
        set { this.anchor = value; }
    }

    internal double Left
    {
        get { return this.left; }
        set { this.left = value; }
    }

    internal double Top
    {
        get { return this.top; }
        set { this.top = value; }
    }

    internal double Right
    {
        get { return this.right; }
        set { this.right = value; }
    }

    internal double Bottom
    {
        get { return this.bottom; }
        set { this.bottom = value; }
    }
}

class LayoutHelper
{
    private LayoutHelper()
    {
    }

#if WELRITEC_CONVERTTHRIFT_BINDLAYOUT_UNUSED // empty; called only by DocumentFormatter (out), whose SectionWriter2 is the layout node of decompiled_1.cs (out), not the section writer SectionWriter2.cs (out: repeat of SectionConverter)
    internal static void BindLayout(DocumentContext4 context, SectionWriter2 writer)
    {
    }
#endif
}
