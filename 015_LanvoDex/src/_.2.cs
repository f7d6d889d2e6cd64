using System;
using System.Collections;
using System.Drawing;
using System.Xml;
using LanvoDex.Actions;
using ThemeColor = LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor;

#if LANVODEX_015_UNNAMED_COPIES // LuminanceMultiplier: named by no compiled file; its base class as built lacks the members it overrides and uses
internal class LuminanceMultiplier : ColorFilter
{
    public override ArgbColor Apply(ArgbColor color)
    {
        ColorComponents components = new ColorComponents(color);
        components.Luminance(components.Luminance() * Parameter().Value());
        return new ArgbColor(color.Alpha, components.ToColor());
    }

    protected override ColorFilter Clone()
    {
        return new LuminanceMultiplier();
    }
}
#endif

#if LANVODEX_015_UNNAMED_COPIES // BrightnessShift: named by no compiled file; its base class as built lacks the members it overrides and uses
internal class BrightnessShift : ColorFilter
{
    public override ArgbColor Apply(ArgbColor color)
    {
        return new ArgbColor(color.Alpha, color.Red, color.Green, color.Blue + AngleMath.Round(255d * Parameter().Value()));
    }

    protected override ColorFilter Clone()
    {
        return new BrightnessShift();
    }
}
#endif

// A rendering of the DrawingML scheme/named colour on FillBase/FillDefinition (held nowhere); the compiled copy is 015 ThemeColorFill.cs on ItemGroup (LanvoDex.Graphics.props).
#if LANVODEX_015_FILL_COPY
internal partial class ThemeColorFill : FillBase
{
    public ThemeColor ThemeColor()
    {
        return themeColor;
    }

    public void ThemeColor(ThemeColor value)
    {
        themeColor = value;
    }

    protected override ArgbColor Apply(RenderContext context)
    {
        FillDefinition fill = context.GetThemeFill(ThemeColor());
        return fill.GetColor(context, null);
    }

    public override FillDefinition Clone()
    {
        ThemeColorFill copy = new ThemeColorFill();
        copy.ThemeColor(ThemeColor());
        CopyTo(copy);
        return copy;
    }
}
#endif

#if LANVODEX_015_UNNAMED_COPIES // HueOffset: named by no compiled file; its base class as built lacks the members it overrides and uses
internal class HueOffset : ColorFilter
{
    public override ArgbColor Apply(ArgbColor color)
    {
        ColorComponents components = new ColorComponents(color);
        components.Hue = components.Hue + Parameter().Value();
        return new ArgbColor(color.Alpha, components.ToColor());
    }

    protected override ColorFilter Clone()
    {
        return new HueOffset();
    }
}
#endif

#if LANVODEX_015_UNNAMED_COPIES // SpaceLayoutSpan: named by no compiled file; the space span over 062 LayoutSpan, a copy of the built SpaceSpan over LayoutSpanContainer
internal class SpaceLayoutSpan : LayoutSpan
{
    public override LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.BasicLayoutSpanType SpanType()
    {
        return LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.BasicLayoutSpanType.Space;
    }
}
#endif

internal class PagedTextXmpSchema : LanvoDex.Xmp.XmpSchema
{
    public override LanvoDex.Xmp.XmpSchemaType SchemaType
    {
        get { return LanvoDex.Xmp.XmpSchemaType.PagedTextSchema; }
    }

    protected override string Prefix
    {
        get { return PdfNamedAction.DecodeString("", 8); }
    }

    protected override string NamespaceUri
    {
        get { return PdfNamedAction.DecodeString("", 12); }
    }

    public ScalarStructure Dimensions()
    {
        LanvoDex.Xmp.XmpStructure structure = GetStructure(PdfNamedAction.DecodeString("", 9), LanvoDex.Xmp.XmpStructureType.Dimensions);
        return (object)structure as ScalarStructure;
    }

    public int Width()
    {
        LanvoDex.Xmp.XmpSimpleProperty value = GetValue(PdfNamedAction.DecodeString("", 4));
        return value.GetInt();
    }

    public void Width(int width)
    {
        LanvoDex.Xmp.XmpSimpleProperty value = GetValue(PdfNamedAction.DecodeString("", 10));
        value.SetValue(width);
    }

    public XmpArray Bag()
    {
        XmpArray array = GetArray(PdfNamedAction.DecodeString("", 3), LanvoDex.Xmp.XmpArrayType.Bag);
        return array;
    }

    public XmpArray Sequence()
    {
        XmpArray array = GetArray(PdfNamedAction.DecodeString("", 8), LanvoDex.Xmp.XmpArrayType.Seq);
        return array;
    }

    public XmpArray Items()
    {
        XmpArray array = GetArray(PdfNamedAction.DecodeString("", 13), LanvoDex.Xmp.XmpArrayType.Seq);
        return array;
    }

    protected internal PagedTextXmpSchema(LanvoDex.Xmp.XmpMetadata metadata) : base(metadata)
    {
    }
}

#if LANVODEX_015_UNNAMED_COPIES // LayoutLine: named by no compiled file; its base class as built lacks the members it overrides and uses
internal partial class LayoutLine : LayoutContainer
{
    internal LayoutLine()
    {
        lineY = unsetY;
    }

    internal LayoutLine(ArrayList items)
    {
        lineY = unsetY;
        spans.AddList(items);
    }

    internal LayoutLine(LayoutItem item)
    {
        lineY = unsetY;
        LayoutLine line = item as LayoutLine;
        if (line != null)
        {
            for (int i = 0; i < line.Count(); i++)
                Add(line.GetSpan(i));
            return;
        }
        Add(item);
    }

    internal ElementItem CreateRange(int count)
    {
        return new ElementItem(0, count, spans);
    }

    internal override bool Add(LayoutItem item)
    {
        LayoutPoint point = item as LayoutPoint;
        if (point != null)
            AlignToLine(point);
        return base.Add(item);
    }

    private void AlignToLine(LayoutPoint point)
    {
        if (lineY == unsetY)
        {
            lineY = point.Location().Y;
            return;
        }
        PointF location = point.Location();
        if (location.Y != lineY)
            point.Location(new PointF(location.X, lineY));
    }

    internal void Offset(PointF offset)
    {
        for (int i = 0; i < Count(); i++)
        {
            PointF location = GetSpan(i).Location();
            GetSpan(i).Location(new PointF(location.X + offset.X, location.Y + offset.Y));
        }
    }

    internal override float Spacing()
    {
        float total = Count() > 0 ? GetSpan(Count() - 1).Spacing() : 0f;
        for (int i = 0; i < Count() - 1; i++)
        {
            total += (float)SpanMetrics.Gap(GetSpan(i), GetSpan(i + 1));
            total += GetSpan(i).Spacing();
        }
        if (Count() > 0)
            return total / (2 * Count() - 1);
        return 0f;
    }

    internal LayoutItem GetSpan(int index)
    {
        if (LineCount() == 1)
        {
            if (index >= 0 && index < spans.GetList(0).Count)
                return (LayoutItem)spans.GetList(0)[index];
            throw new InvalidOperationException(PdfNamedAction.DecodeString("䧪䧽䧨䧿䧺䧻䧰䧼䧳䧤䧵䧶䧷䧸䧹䧢䧣䧤䧥䧦䧧䧨䧩䧪䧫䧯䧰䧱䧲䧳䧴䧵䧶䧷䧸䧹䧺䧻䧼䧽䧾䧿䧦䧧䧨䧩䧪䧫䧬䧭䧮䧯䧠䧡䧢䧣䧤䧥䧨䧩䧪䧫䧬䧭䧮䧯䧰䧱䧲䧳䧴䧵䧶䧷䧸䧹䧺䧻䧼䧽䧾䧿䧠䧡䧢䧣䧤䧥䧦䧧䧨䧩䧪䧫䧬", 11));
        }
        if (LineCount() <= 1)
            throw new InvalidOperationException(PdfNamedAction.DecodeString("䧪䧽䧨䧿䧺䧻䧰䧼䧳䧤䧵䧶䧷䧸䧹䧢䧣䧤䧥䧦䧧䧨䧩䧪䧫䧯䧰䧱䧲䧳䧴䧵䧶䧷䧸䧹䧺䧻䧼䧽䧾䧿䧦䧧䧨䧩䧪䧫䧬䧭䧮䧯䧠䧡䧢䧣䧤䧥䧨䧩䧪䧫䧬䧭䧮䧯䧰䧱䧲䧳䧴䧵䧶䧷䧸䧹䧺䧻䧼䧽䧾䧿䧠䧡䧢䧣䧤䧥䧦䧧䧨䧩䧪䧫䧬", 11));
        for (int i = 0; i < spans.ListCount(); i++)
        {
            if (index < 0)
                throw new InvalidOperationException(PdfNamedAction.DecodeString("䧪䧽䧨䧿䧺䧻䧰䧼䧳䧤䧵䧶䧷䧸䧹䧢䧣䧤䧥䧦䧧䧨䧩䧪䧫䧯䧰䧱䧲䧳䧴䧵䧶䧷䧸䧹䧺䧻䧼䧽䧾䧿䧦䧧䧨䧩䧪䧫䧬䧭䧮䧯䧠䧡䧢䧣䧤䧥䧨䧩䧪䧫䧬䧭䧮䧯䧰䧱䧲䧳䧴䧵䧶䧷䧸䧹䧺䧻䧼䧽䧾䧿䧠䧡䧢䧣䧤䧥䧦䧧䧨䧩䧪䧫䧬", 11));
            if (index < spans.GetList(i).Count)
                return (LayoutItem)spans.GetList(i)[index];
            index -= spans.GetList(i).Count;
        }
        throw new InvalidOperationException(PdfNamedAction.DecodeString("䧪䧽䧨䧿䧺䧻䧰䧼䧳䧤䧵䧶䧷䧸䧹䧢䧣䧤䧥䧦䧧䧨䧩䧪䧫䧯䧰䧱䧲䧳䧴䧵䧶䧷䧸䧹䧺䧻䧼䧽䧾䧿䧦䧧䧨䧩䧪䧫䧬䧭䧮䧯䧠䧡䧢䧣䧤䧥䧨䧩䧪䧫䧬䧭䧮䧯䧰䧱䧲䧳䧴䧵䧶䧷䧸䧹䧺䧻䧼䧽䧾䧿䧠䧡䧢䧣䧤䧥䧦䧧䧨䧩䧪䧫䧬", 11));
    }

    internal override float TotalHeight()
    {
        float total = 0f;
        IEnumerator enumerator = GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                ElementItem item = (ElementItem)enumerator.Current;
                total += item.Element().TotalHeight();
            }
        }
        finally
        {
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
                disposable.Dispose();
        }
        return total;
    }

    internal int LineCount()
    {
        return GroupCount();
    }

    internal override PointF Location()
    {
        return GetSpan(0).Location();
    }

    internal override void Location(PointF location)
    {
        base.Location(location);
    }

    internal int Count()
    {
        if (spans.ListCount() == 1)
            return spans.GetList(0).Count;
        int count = 0;
        for (int i = 0; i < spans.ListCount(); i++)
            count += spans.GetList(i).Count;
        return count;
    }

    static LayoutLine()
    {
        unsetY = -1f;
    }
}
#endif

#if LANVODEX_015_UNNAMED_COPIES // ChannelScaler: named by no compiled file; its base class as built lacks the members it overrides and uses
internal class ChannelScaler : ColorFilter
{
    public ChannelScaler()
    {
    }

    public ChannelScaler(FilterParameter parameter)
    {
        Parameter(parameter);
    }

    public override ArgbColor Apply(ArgbColor color)
    {
        int red = Scale(color.Red);
        int green = Scale(color.Green);
        int blue = Scale(color.Blue);
        return new ArgbColor(color.Alpha, red, green, blue);
    }

    private int Scale(int component)
    {
        double value = ColorConverter.Normalize(component);
        value *= Parameter().Value();
        return ColorConverter.Denormalize(AngleMath.Clamp(value, 0d, 1d));
    }

    protected override ColorFilter Clone()
    {
        return new ChannelScaler();
    }
}
#endif

#if LANVODEX_015_UNNAMED_COPIES // HueFilter: named by no compiled file; its base class as built lacks the members it overrides and uses
internal class HueFilter : ColorFilter
{
    public override ArgbColor Apply(ArgbColor color)
    {
        ColorComponents components = new ColorComponents(color);
        components.Hue = Parameter().Value();
        return new ArgbColor(color.Alpha, components.ToColor());
    }

    protected override ColorFilter Clone()
    {
        return new HueFilter();
    }
}
#endif

#if LANVODEX_015_UNNAMED_COPIES // SaturationMultiplier: named by no compiled file; its base class as built lacks the members it overrides and uses
internal class SaturationMultiplier : ColorFilter
{
    public override ArgbColor Apply(ArgbColor color)
    {
        ColorComponents components = new ColorComponents(color);
        components.Saturation = components.Saturation * Parameter().Value();
        return new ArgbColor(color.Alpha, components.ToColor());
    }

    protected override ColorFilter Clone()
    {
        return new SaturationMultiplier();
    }
}
#endif

// A rendering of the DrawingML scheme/named colour on FillBase/FillDefinition (held nowhere); the compiled copy is 015 ThemeColorFill.cs on ItemGroup (LanvoDex.Graphics.props).
#if LANVODEX_015_FILL_COPY
internal partial class NamedColorFill : FillBase
{
    public NamedColorFill()
    {
    }

    public NamedColorFill(string name)
    {
        colorName = name;
    }

    public string ColorName()
    {
        if (colorName == null)
            colorName = string.Empty;
        return colorName;
    }

    public void ColorName(string value)
    {
        colorName = value;
    }

    protected override ArgbColor Apply(RenderContext context)
    {
        return ColorParser.Parse(ColorName());
    }

    public override FillDefinition Clone()
    {
        NamedColorFill copy = new NamedColorFill();
        copy.ColorName(ColorName());
        CopyTo(copy);
        return copy;
    }
}
#endif

internal class DescriptionXmpStructure : LanvoDex.Xmp.XmpStructure
{
    protected override string Language()
    {
        return PdfNamedAction.DecodeString("", 10);
    }

    protected override string Identifier()
    {
        return PdfNamedAction.DecodeString("", 13);
    }

    public string Title()
    {
        LanvoDex.Xmp.XmpSimpleProperty value = GetValue(PdfNamedAction.DecodeString("", 14));
        return value.GetString();
    }

    public void Source(string text)
    {
        if (text == null)
            throw new ArgumentNullException(PdfNamedAction.DecodeString("", 7));
        LanvoDex.Xmp.XmpSimpleProperty value = GetValue(PdfNamedAction.DecodeString("", 7));
        value.SetValue(text);
    }

    public string Creator()
    {
        LanvoDex.Xmp.XmpSimpleProperty value = GetValue(PdfNamedAction.DecodeString("", 14));
        return value.GetString();
    }

    public void Description(string text)
    {
        if (text == null)
            throw new ArgumentNullException(PdfNamedAction.DecodeString("", 12));
        LanvoDex.Xmp.XmpSimpleProperty value = GetValue(PdfNamedAction.DecodeString("", 12));
        value.SetValue(text);
    }

    public string Subject()
    {
        LanvoDex.Xmp.XmpSimpleProperty value = GetValue(PdfNamedAction.DecodeString("", 8));
        return value.GetString();
    }

    public void Title(string text)
    {
        if (text == null)
            throw new ArgumentNullException(PdfNamedAction.DecodeString("", 6));
        LanvoDex.Xmp.XmpSimpleProperty value = GetValue(PdfNamedAction.DecodeString("", 6));
        value.SetValue(text);
    }

    public string Rights()
    {
        LanvoDex.Xmp.XmpSimpleProperty value = GetValue(PdfNamedAction.DecodeString("", 18));
        return value.GetString();
    }

    public void Creator(string text)
    {
        if (text == null)
            throw new ArgumentNullException(PdfNamedAction.DecodeString("", 16));
        LanvoDex.Xmp.XmpSimpleProperty value = GetValue(PdfNamedAction.DecodeString("", 16));
        value.SetValue(text);
    }

    public string Format()
    {
        LanvoDex.Xmp.XmpSimpleProperty value = GetValue(PdfNamedAction.DecodeString("", 10));
        return value.GetString();
    }

    public void Rights(string text)
    {
        if (text == null)
            throw new ArgumentNullException(PdfNamedAction.DecodeString("", 18));
        LanvoDex.Xmp.XmpSimpleProperty value = GetValue(PdfNamedAction.DecodeString("", 18));
        value.SetValue(text);
    }

    public bool Published()
    {
        LanvoDex.Xmp.XmpSimpleProperty value = GetValue(PdfNamedAction.DecodeString("", 9));
        return value.GetBool();
    }

    public void Published(bool published)
    {
        LanvoDex.Xmp.XmpSimpleProperty value = GetValue(PdfNamedAction.DecodeString("", 1));
        value.SetValue(published);
    }

    public string Description()
    {
        LanvoDex.Xmp.XmpSimpleProperty value = GetValue(PdfNamedAction.DecodeString("", 16));
        return value.GetString();
    }

    public void Language(string text)
    {
        if (text == null)
            throw new ArgumentNullException(PdfNamedAction.DecodeString("", 12));
        LanvoDex.Xmp.XmpSimpleProperty value = GetValue(PdfNamedAction.DecodeString("", 12));
        value.SetValue(text);
    }

    public XmpArray Keywords()
    {
        XmpArray array = GetArray(PdfNamedAction.DecodeString("", 12), LanvoDex.Xmp.XmpArrayType.Seq);
        return array;
    }

    internal DescriptionXmpStructure(LanvoDex.Xmp.XmpMetadata metadata, XmlNode node, string prefix, string name, string namespaceUri, bool flag) : base(metadata, node, prefix, name, namespaceUri, flag)
    {
    }

    protected override void InitializeEntities()
    {
    }
}
