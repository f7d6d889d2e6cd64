using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using LanvoDex.General.Paper.Drawing.Rendering.Dml;
using LanvoDex.General.Paper.Drawing.Rendering;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;
using LanvoDex.General.Paper.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;
using LanvoDex.Xmp;
using LanvoDex.Actions;

#region Other Types

/// Scales the saturation of the color.
internal class ScaleXOperation : ColorOperation
{
    public override ArgbColor Modify(ArgbColor color)
    {
        HslColor hsl = new HslColor(color);
        hsl.Saturation = hsl.Saturation * GetThickness().Value();
        return new ArgbColor(color.Alpha, hsl.ToRgb());
    }

    protected override ColorOperation CreateInstance()
    {
        return new ScaleXOperation();
    }
}
internal class OpacityOperation : ColorOperation
{
    public override ArgbColor Modify(ArgbColor color)
    {
        return new ArgbColor(color.Alpha, color.Red, color.Green, color.Blue + MathUtil.RoundToInt(255 * GetThickness().Value()));
    }

    protected override ColorOperation CreateInstance()
    {
        return new OpacityOperation();
    }
}
// 062's rendering of the DrawingML scheme/named colour on ProcessChain; the compiled copy is 015 ThemeColorFill.cs on ItemGroup (LanvoDex.Graphics.props).
#if LANVODEX_062_COLOR_COPY
internal class ThemeColorFill : ProcessChain
{
    ThemeColor themeColor;
    public ThemeColor ThemeColor
    {
        get
        {
            return themeColor;
        }
        set
        {
            themeColor = value;
        }
    }

    protected override ArgbColor Apply(ThemeResolver resolver)
    {
        IHierarchy theme = resolver.ResolveColor(ThemeColor);
        return theme.Process(resolver, null);
    }

    public override IHierarchy Parent()
    {
        ThemeColorFill colorRef = new ThemeColorFill();
        colorRef.ThemeColor = ThemeColor;
        CopyTo(colorRef);
        return colorRef;
    }
}
#endif
internal class OffsetOperation : ColorOperation
{
    public override ArgbColor Modify(ArgbColor color)
    {
        HslColor hsl = new HslColor(color);
        hsl.Lightness = hsl.Lightness + GetThickness().Value();
        return new ArgbColor(color.Alpha, hsl.ToRgb());
    }

    protected override ColorOperation CreateInstance()
    {
        return new OffsetOperation();
    }
}
internal class SpaceSpan : LayoutSpanContainer
{

    public override BasicLayoutSpanType SpanType
    {
        get
        {
            return BasicLayoutSpanType.Space;
        }
    }
}
internal class XmpPagedTextSchema : XmpSchema
{
    public override XmpSchemaType SchemaType
    {
        get { return XmpSchemaType.PagedTextSchema; }
    }

    protected override string Prefix
    {
        get { return "ProcessColors"; }
    }
    protected override string NamespaceUri
    {
        get { return "x"; }
    }

    public ScaleStructure Dimensions
    {
        get
        {
            XmpStructure struc = GetStructure("MaxPageSize", XmpStructureType.Dimensions);
            return struc as ScaleStructure;
        }
    }
    public int Rotation
    {
        get
        {
            XmpSimpleProperty val = GetSimpleProperty("Colorants");
            return val.GetIntValue();
        }
        set
        {
            XmpSimpleProperty val = GetSimpleProperty("Colorants");
            val.SetValue(value);
        }
    }
    public XmpArrayProperty Keywords
    {
        get
        {
            XmpArrayProperty arr = GetArray("Colorants", XmpArrayType.Bag);
            return arr;
        }
    }
    public XmpArrayProperty Creators
    {
        get
        {
            XmpArrayProperty arr = GetArray("Fonts", XmpArrayType.Seq);
            return arr;
        }
    }
    public XmpArrayProperty Languages
    {
        get
        {
            XmpArrayProperty arr = GetArray("Plates", XmpArrayType.Seq);
            return arr;
        }
    }
    protected internal XmpPagedTextSchema(XmpMetadata metadata) : base(metadata) { }
}
#endregion

#region Shapes

#if LANVODEX_062_ROW_COPY
// 062's copy of the element group's row class; the compiled copy is 015 RowCollection (same members in the same order; alias in RenamedTypes.Css.cs).
/// <summary>
/// An shape object used internally by primitive layout.
/// </summary>
[System.Reflection.DefaultMember("Item")]
internal partial class PointList : ContentNode2
{
    internal PointList() : base()
    {
        lineY = unsetY;
    }
    internal PointList(ArrayList list)
        : base()
    {
        lineY = unsetY;
        items.AddItems(list);
    }

    internal PointList(LayoutElement element)
        : base()
    {
        lineY = unsetY;
        PointList composite = element as PointList;
        if (composite != null)
        {
            for (int i = 0; i < composite.PointCount(); ++i)
                this.Add(composite.GetItemAt(i));
            return;
        }

        this.Add(element);
    }
    /// <summary>
    /// Gets the line at the specific index.
    /// </summary>
    /// <param name="index">The specific index.</param>
    /// <returns></returns>
    internal ItemLocation GetGroup(int index)
    {
        return new ItemLocation(0, index, items);
    }
    /// <summary>
    /// Appends the root shape.
    /// </summary>
    /// <param name="shape">The shape.</param>
    /// <returns></returns>
    internal override bool Add(LayoutElement shape)
    {
        PageElementSequence lineShape = shape as PageElementSequence;
        if (lineShape != null)
        {
            AlignLine(lineShape);
        }
        return base.Add(shape);
    }
    /// <summary>
    /// Adjusts the lines to make them align with line direction.
    /// </summary>
    /// <param name="line">The line.</param>
    private void AlignLine(PageElementSequence line)
    {
        if (lineY == unsetY)
        {
            PointF posi = line.IsEnabled();
            lineY = posi.Y;
        }
        else
        {
            PointF posi = line.IsEnabled();
            if (posi.Y == lineY)
                return;
            line.SetPosition(new PointF(posi.X, lineY));
        }
    }
    /// <summary>
    /// Moves the shapes in the collection by the specified amount.
    /// </summary>
    /// <param name="amount">The amount.</param>
    internal void Offset(PointF amount)
    {
        for (int i = 0; i < PointCount(); ++i)
        {
            PointF position = GetItemAt(i).IsEnabled();
            GetItemAt(i).SetPosition(new PointF(position.X + amount.X,
                position.Y + amount.Y));
        }
    }
    /// <summary>
    /// Gets the average of the child paddings and the gaps between the children.
    /// </summary>
    internal override float Width()
    {
        float retval = PointCount() > 0 ? GetItemAt(PointCount() - 1).Width() : 0;
        for (int i = 0; i < PointCount() - 1; ++i)
        {
            retval += (float)LayoutGeometry.GetHorizontalGap(GetItemAt(i), GetItemAt(i + 1));
            retval += GetItemAt(i).Width();
        }
        if (PointCount() > 0)
        {
            return retval / (2 * PointCount() - 1);
        }
        else
            return 0;
    }
    /// <summary>
    /// Gets the math child item at the specific index.
    /// </summary>
    /// <param name="index">The index.</param>
    /// <returns></returns>
    internal LayoutElement GetItemAt(int index)
    {
        if (GetSafeCount == 1)
        {
            if (index < 0 || index >= items[0].Count)
                throw new InvalidOperationException();
            return (LayoutElement)items[0][index];
        }

        if (GetSafeCount <= 1)
            throw new InvalidOperationException();

        for (int i = 0; i < items.GetLineCount(); i++)
        {
            if (index < 0)
                throw new InvalidOperationException();
            if (index < items[i].Count)
                return (LayoutElement)items[i][index];
            index -= items[i].Count;
        }
        throw new InvalidOperationException();
    }

    internal override float Weight()
    {
        float retval = 0;
        foreach (ItemLocation line in this)
        {
            retval += line.Item.Weight();
        }
        return retval;
    }

    /// <summary> 
    /// Gets the number of items (lines)
    /// </summary>
    internal int GetSafeCount
    {
        get
        {
            return Count();
        }
    }
    /// <summary>
    /// Gets or sets the position.
    /// </summary>
    /// <value></value>
    internal override PointF IsEnabled()
    {
        return GetItemAt(0).IsEnabled();
    }

    internal override void SetPosition(PointF value)
    {
        base.SetPosition(value);
    }
    /// <summary>
    /// Gets the count of the items.
    /// </summary>
    internal int PointCount()
    {
        if (items.GetLineCount() == 1)
        {
            return items[0].Count;
        }

        int sum = 0;
        for (int i = 0; i < items.GetLineCount(); i++)
        {
            sum += items[i].Count;
        }
        return sum;
    }

    private float lineY;

    private static Single unsetY;

    static PointList()
    {
        unsetY = -1;
    }
}
#endif
#endregion

#region ColorTransform
/// <summary>
/// Scales the color channels in linear space.
/// </summary>
internal class ClampOperation : ColorOperation
{
    /// <summary>
    /// Constructor
    /// </summary>
    public ClampOperation() : base()
    {

    }

    /// <summary>
    /// Constructor
    /// </summary>
    public ClampOperation(ScaledValue amount) : base()
    {
        SetThickness(amount);
    }

    /// <summary>
    /// Transformation of the color
    /// </summary>
    public override ArgbColor Modify(ArgbColor color)
    {
        int r = Scale(color.Red);
        int g = Scale(color.Green);
        int b = Scale(color.Blue);

        return new ArgbColor(color.Alpha, r, g, b);
    }

    /// <summary>
    /// Returns a new instance of this operation
    /// </summary>
    protected override ColorOperation CreateInstance()
    {
        return new ClampOperation();
    }

    /// <summary>
    /// Scales a color channel in linear space
    /// </summary>
    private int Scale(int channel)
    {
        double gray = SrgbConverter.ByteToLinear(channel);
        gray *= GetThickness().Value();
        return SrgbConverter.LinearToByte(MathUtil.Clamp(gray, 0, 1));
    }
}
#endregion

#region HSL

internal class ScaleOperation : ColorOperation
{
    public override ArgbColor Modify(ArgbColor color)
    {
        HslColor hsl = new HslColor(color);
        hsl.Lightness = GetThickness().Value();
        return new ArgbColor(color.Alpha, hsl.ToRgb());
    }

    protected override ColorOperation CreateInstance()
    {
        return new ScaleOperation();
    }
}
internal class HueScaleOperation : ColorOperation
{
    public override ArgbColor Modify(ArgbColor color)
    {
        HslColor hsl = new HslColor(color);
        hsl.Hue = hsl.Hue * GetThickness().Value();
        return new ArgbColor(color.Alpha, hsl.ToRgb());
    }

    protected override ColorOperation CreateInstance()
    {
        return new HueScaleOperation();
    }
}
#endregion

#region Named Color

/// <summary>
/// Color resolved from its name.
/// </summary>
// 062's rendering of the DrawingML scheme/named colour on ProcessChain; the compiled copy is 015 ThemeColorFill.cs on ItemGroup (LanvoDex.Graphics.props).
#if LANVODEX_062_COLOR_COPY
internal class NamedColorFill : ProcessChain
{
    private string name;

    public NamedColorFill() : base()
    {}
    /// <summary>
    /// Constructor
    /// </summary>
    public NamedColorFill(String name)
    {
        this.name = name;
    }

    /// <summary>
    /// Gets or sets the color name.
    /// </summary>
    public String Name
    {
        get
        {
            if (name == null)
            {
                name = System.String.Empty;
            }

            return name;
        }
        set
        {
            name = value;
        }
    }

    protected override ArgbColor Apply(ThemeResolver resolver)
    {
        return ColorNames.FromName(Name);
    }

    public override IHierarchy Parent()
    {
        NamedColorFill colorRef = new NamedColorFill();
        colorRef.Name = Name;
        CopyTo(colorRef);
        return colorRef;
    }
}
#endif
#endregion
