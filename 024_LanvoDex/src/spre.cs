/*
 * Holds several small, unrelated helper types. An XMP structure reads and writes float and string
 * values through named simple properties. A gradient fill turns its ordered gradient stops into a
 * brush color-stop array, adding edge stops at 0 and 1 when needed and optionally mirroring the
 * colors. Two color operators change hue and alpha. A token collection walks a sibling-linked
 * chain of tokens. The rest are an AND condition, an accept-all filter and two width rules that
 * compare a number with a canvas width.
 */
using LanvoDex.Annotations;
using LanvoDex.Xmp;
using System.Xml;
/// <summary>
/// Each accessor fetches a simple property by a name returned from Pdf3DAnnotation.b and converts
/// its value as a float or a string.
/// </summary>
internal class XmpValueStructure : XmpStructure
{
    public float OffsetX
    {
        get
        {
            return this.GetSimpleProperty(Pdf3DAnnotation.b("", 12)).GetFloatValue();
        }
        set
        {
            this.GetSimpleProperty(Pdf3DAnnotation.b("", 18)).SetValue(value);
        }
    }
    public float OffsetY
    {
        get
        {
            return this.GetSimpleProperty(Pdf3DAnnotation.b("", 5)).GetFloatValue();
        }
        set
        {
            this.GetSimpleProperty(Pdf3DAnnotation.b("", 0)).SetValue(value);
        }
    }
    public string Label
    {
        get
        {
            return this.GetSimpleProperty(Pdf3DAnnotation.b("", 6)).GetStringValue();
        }
        set
        {
            if (value == null)
            {
                throw new System.ArgumentNullException(Pdf3DAnnotation.b("", 18));
            }
            this.GetSimpleProperty(Pdf3DAnnotation.b("", 18)).SetValue(value);
        }
    }
    protected override string LocalName
    {
        get
        {
            return Pdf3DAnnotation.b("", 18);
        }
    }
    protected override string NamespaceUri
    {
        get
        {
            return Pdf3DAnnotation.b("", 12);
        }
    }
    /// <summary>
    /// Forwards all arguments, including isArray, to the base structure unchanged.
    /// </summary>
    internal XmpValueStructure(XmpMetadata metadata, System.Xml.XmlNode node, string prefix, string localName, string namespaceUri, bool isArray)
        : base(metadata, node, prefix, localName, namespaceUri, isArray)
    {
    }
    /// <summary>
    /// The empty body means this structure creates no entities of its own at initialization.
    /// </summary>
    protected override void InitializeEntities()
    {
    }
}
internal partial class GradientFill : ResolverBase, IResolver
{
    public LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlTileFlipMode TileFlipMode
    {
        get
        {
            return this.tileFlipMode;
        }
        set
        {
            this.tileFlipMode = value;
        }
    }
    public bool RotateWithShape
    {
        get
        {
            return this.rotateWithShape;
        }
        set
        {
            this.rotateWithShape = value;
        }
    }
    /// <summary>
    /// Created lazily on first read, so assigning null only makes the next read return a fresh
    /// empty list; every element is cast to GradientStop elsewhere, so any other object type throws
    /// InvalidCastException there.
    /// </summary>
    public System.Collections.ArrayList Children
    {
        get
        {
            if (this.children == null)
            {
                this.children = new System.Collections.ArrayList();
            }
            return this.children;
        }
        set
        {
            this.children = value;
        }
    }
    /// <summary>
    /// When no alignment has been assigned, a DefaultGradientAlignment is created on first read and
    /// kept.
    /// </summary>
    public GradientAlignment Alignment
    {
        get
        {
            if (this.alignment == null)
            {
                this.alignment = new DefaultGradientAlignment();
            }
            return this.alignment;
        }
        set
        {
            this.alignment = value;
        }
    }
    public FillTransform Transform
    {
        get
        {
            if (this.transform == null)
            {
                this.transform = new FillTransform();
            }
            return this.transform;
        }
        set
        {
            this.transform = value;
        }
    }
    /// <summary>
    /// True when the first stop does not sit at position 0, so an extra stop at 0 carrying the
    /// first stop's color must be prepended; false for an empty list.
    /// </summary>
    private bool NeedsStartStop()
    {
        return this.FirstStop() != null && this.FirstStop().GetPosition().GetValue() != 0.0;
    }
    private bool NeedsEndStop()
    {
        return this.LastStop() != null && this.LastStop().GetPosition().GetValue() != 1.0;
    }
    /// <summary>
    /// Takes index 0 as the first stop; the list is not sorted here, so insertion order decides.
    /// </summary>
    private GradientStop FirstStop()
    {
        if (this.Children.Count == 0)
        {
            return null;
        }
        return (GradientStop)this.Children[0];
    }
    private GradientStop LastStop()
    {
        if (this.Children.Count == 0)
        {
            return null;
        }
        return (GradientStop)this.Children[this.Children.Count - 1];
    }
    /// <summary>
    /// Gets the target rectangle, lets the alignment build the brush, then installs the stops;
    /// BuildColorStops returns null for an empty list, and the wrap mode set here is TileFlipXY.
    /// </summary>
    public override ResolveResult CreateBrush(RequestContext context)
    {
        System.Drawing.RectangleF rect = this.GetFillRectangle(context);
        GradientBrush brush = this.Alignment.CreateBrush(rect, context, this.RotateWithShape);
        brush.SetColorStops(this.BuildColorStops(context));
        ((BrushBase)brush).SetWrapMode(System.Drawing.Drawing2D.WrapMode.TileFlipXY);
        return brush;
    }
    /// <summary>
    /// Forwards the change to the fill of every stop, in list order.
    /// </summary>
    public override void Apply(ChangeArgs args)
    {
        foreach (GradientStop stop in this.Children)
        {
            stop.GetFill().Apply(args);
        }
    }
    /// <summary>
    /// Stops, alignment and transform are cloned rather than shared; reading Alignment and
    /// Transform here creates defaults on the source if they were unset, so the copy never has a
    /// null alignment or transform.
    /// </summary>
    public override ResolverBase Clone()
    {
        GradientFill copy = new GradientFill();
        copy.RotateWithShape = this.RotateWithShape;
        copy.TileFlipMode = this.TileFlipMode;
        foreach (GradientStop stop in this.Children)
        {
            copy.Children.Add(stop.Clone());
        }
        copy.Alignment = this.Alignment.Clone();
        copy.Transform = this.Transform.Clone();
        return copy;
    }
    /// <summary>
    /// A gradient has no single color, so Bounds.Empty is returned.
    /// </summary>
    public override Bounds GetColor(RequestContext context)
    {
        return Bounds.Empty;
    }
    /// <summary>
    /// Reads the field, not the property, so that no default transform is created just to decide;
    /// the bounds are transformed only when a transform was assigned.
    /// </summary>
    private System.Drawing.RectangleF GetFillRectangle(RequestContext context)
    {
        System.Drawing.RectangleF result;
        if (this.transform != null)
        {
            result = this.Transform.TransformRectangle(context.GetBounds());
        }
        else
        {
            result = context.GetBounds();
        }
        return result;
    }
    /// <summary>
    /// The order matters: allocation sizes the array for the edge stops, the edge stops fill the
    /// ends, FillStops writes the real stops between them, and the reversal runs last over the
    /// finished array. Example: stops at 0.2 and 0.8 give length 4, with slot 0 holding the first
    /// color at 0, slots 1 and 2 holding the stops, and slot 3 holding the last color at 1.
    /// </summary>
    private ColorStop[] BuildColorStops(RequestContext context)
    {
        if (this.Children.Count == 0)
        {
            return null;
        }
        ColorStop[] array = this.AllocateColorStops();
        this.AddEdgeStops(array, context);
        this.FillStops(array, context);
        this.ReverseColorStops(array);
        return array;
    }
    /// <summary>
    /// Swaps only colors between mirrored slots and keeps every position in place. Comparing with
    /// Length / 2f means length 5 runs for num 0, 1 and 2, so the middle slot is swapped with
    /// itself, while length 4 runs for num 0 and 1.
    /// </summary>
    private void ReverseColorStops(ColorStop[] stops)
    {
        if (!this.Alignment.IsReversed())
        {
            return;
        }
        int num = 0;
        while (num < stops.Length / 2f)
        {
            Bounds color = stops[num].GetColor();
            int mirror = stops.Length - 1 - num;
            stops[num] = new ColorStop(stops[mirror].GetColor(), stops[num].GetPosition());
            stops[mirror] = new ColorStop(color, stops[mirror].GetPosition());
            num++;
        }
    }
    /// <summary>
    /// The size is the stop count plus one for each edge stop that is needed: two stops at 0.2 and
    /// 0.8 give 4, and stops at 0 and 1 give 2.
    /// </summary>
    private ColorStop[] AllocateColorStops()
    {
        int num;
        if (this.NeedsStartStop())
        {
            num = this.Children.Count;
            num++;
        }
        else
        {
            num = this.Children.Count;
        }
        if (this.NeedsEndStop())
        {
            num++;
            return new ColorStop[num];
        }
        return new ColorStop[num];
    }
    /// <summary>
    /// Starts writing at slot 1 when a start stop occupies slot 0, so the real stops never
    /// overwrite it.
    /// </summary>
    private void FillStops(ColorStop[] stops, RequestContext context)
    {
        int num;
        if (this.NeedsStartStop())
        {
            num = 1;
        }
        else
        {
            num = 0;
        }
        int index = 0;
        while (index < this.Children.Count)
        {
            GradientStop stop = (GradientStop)this.Children[index];
            stops[num + index] = stop.ToColorStop(context.GetColorScheme(), context.GetColorMap());
            index++;
        }
    }
    /// <summary>
    /// Uses the ToColorStop overload with an explicit position, so the edge copies take the first
    /// or last stop's color at exactly 0 or 1.
    /// </summary>
    private void AddEdgeStops(ColorStop[] stops, RequestContext context)
    {
        if (this.NeedsStartStop())
        {
            stops[0] = this.FirstStop().ToColorStop(0f, context.GetColorScheme(), context.GetColorMap());
        }
        if (this.NeedsEndStop())
        {
            stops[stops.Length - 1] = this.LastStop().ToColorStop(1f, context.GetColorScheme(), context.GetColorMap());
        }
    }
}
/// <summary>
/// Adds half a turn to the hue and subtracts 1 while the result exceeds 1: a hue of 0.7 becomes 1.2
/// and then 0.2.
/// </summary>
internal class RoundingColorTransform : ProducerBase
{
    public override Bounds Round(Bounds color)
    {
        HsvConverter hsv = new HsvConverter(color);
        double num;
        for (num = hsv.GetHue() + 0.5; num > 1.0; num -= 1.0)
        {
        }
        hsv.SetHue(num);
        return hsv.ToColor();
    }
    /// <summary>
    /// Has no state to copy, so a new instance is an exact copy.
    /// </summary>
    public override Product CreateCopy()
    {
        return new RoundingColorTransform();
    }
}
internal class AlphaTransform : Operator
{
    /// <summary>
    /// The argument is scaled to the 0–255 range before rounding: an argument of 0.5 gives 127.5,
    /// which MathUtil.RoundToInt then rounds, and the rest of the value is taken from color.
    /// </summary>
    public override Bounds ApplyAlpha(Bounds color)
    {
        return new Bounds(MathUtil.RoundToInt(255.0 * this.GetArgument().GetValue()), color);
    }
    protected override Operator Clone()
    {
        return new AlphaTransform();
    }
}
internal partial class TokenCollection : TokenCollectionBase
{
    /// <summary>
    /// Walks the sibling chain from the owner's first child, so each lookup costs time linear in
    /// the index. An index past the end leaves token null, and a negative index never reaches 0 and
    /// ends negative; both cases return null.
    /// </summary>
    public override Token this[int index]
    {
        get
        {
            Token token = this.owner.GetFirstChild();
            while (token != null && index != 0)
            {
                token = token.GetNext();
                index--;
            }
            if (index < 0)
            {
                return null;
            }
            return token;
        }
    }
    /// <summary>
    /// Recounts the whole chain on every call, so the result always matches the current children.
    /// </summary>
    public override int Count
    {
        get
        {
            int num = 0;
            for (Token token = this.owner.GetFirstChild(); token != null; token = token.GetNext())
            {
                num++;
            }
            return num;
        }
    }
    public TokenCollection(Token owner)
    {
        this.owner = owner;
    }
    /// <summary>
    /// The enumerator receives the owner itself rather than this collection.
    /// </summary>
    public override System.Collections.Generic.IEnumerator<Token> GetEnumerator()
    {
        return new TokenEnumerator(this.owner);
    }
}
internal class AndCondition : BinaryCondition
{
    /// <summary>
    /// Concatenates both sides' text with no separator.
    /// </summary>
    internal override string Label
    {
        get
        {
            return this.GetLeft().ToString() + this.GetRight().ToString();
        }
    }
    /// <summary>
    /// The non-short-circuit &amp; means the right side is evaluated even when the left side is
    /// false.
    /// </summary>
    internal override bool Matches(ConditionTarget target)
    {
        return this.GetLeft().Evaluate(target) & this.GetRight().Evaluate(target);
    }
    public AndCondition(Condition left, Condition right)
        : base(left, right)
    {
    }
}
/// <summary>
/// Returns true for every item, including null.
/// </summary>
internal class AcceptAllFilter : FilterBase, IFilter<FilterItem>
{
    public override bool Accepts(FilterItem item)
    {
        return true;
    }
}
internal class WidthRule : RuleBase, IRule
{
    public WidthRule(RuleOperand left, RuleOperand right)
        : base(left, right)
    {
    }
    /// <summary>
    /// Matches only when the operand equals the canvas width exactly.
    /// </summary>
    public override bool Matches(Canvas canvas)
    {
        return this.GetOperand().GetNumber() == canvas.GetSize().Width;
    }
}
internal class MaxWidthRule : WidthRule
{
    public MaxWidthRule(RuleOperand left, RuleOperand right)
        : base(left, right)
    {
    }
    /// <summary>
    /// Matches when the canvas is at least as wide as the operand: an operand of 800 matches widths
    /// of 800 and above.
    /// </summary>
    public override bool Matches(Canvas canvas)
    {
        return this.GetOperand().GetNumber() <= canvas.GetSize().Width;
    }
}
