using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Xml;
using LanvoDex.General.Paper.Base;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class XmlElementReader
{
    private readonly XmlTextReader reader;

    public XmlElementReader(Stream stream)
    {
        stream.Position = 0L;
        reader = XmlHelper.CreateXmlReader(stream);
        reader.XmlResolver = null;
        reader.MoveToContent();
    }

    public XmlElementReader(string source, Hashtable context)
    {
        reader = XmlHelper.CreateXmlReaderWithNamespaces(source, context);
        reader.MoveToContent();
    }

    public string Prefix
    {
        get { return reader.Prefix; }
    }

    public string LocalName
    {
        get { return reader.LocalName; }
    }

    private bool IsEmptyElement
    {
        get { return reader.IsEmptyElement; }
    }

    public string Value
    {
        get { return reader.Value; }
    }

    public int IntValue
    {
        get { return InvariantConvert.ParseRoundedInt(Value); }
    }

    public double DoubleValue
    {
        get { return InvariantConvert.ParseDoubleOrZero(Value); }
    }

    internal virtual bool BoolValue
    {
        get { return ParseBool(Value); }
    }

    public int UnsignedIntValue
    {
        get { return (int)(InvariantConvert.ParseLong(reader.Value) & 0xFFFFFFFFL); }
    }

    public string NamespaceUri
    {
        get { return reader.NamespaceURI; }
    }

    internal XmlReader Reader
    {
        get { return reader; }
    }

    public bool ReadNextNode(string parentName)
    {
        return ReadNextNode(parentName, XmlDocumentTextHandling.None);
    }

    public bool ReadNextNode(string parentName, XmlDocumentTextHandling handling)
    {
        reader.MoveToElement();
        if (IsEmptyElement && LocalName == parentName)
        {
            return false;
        }
        while (reader.Read())
        {
            switch (reader.NodeType)
            {
                case XmlNodeType.Element:
                    return true;

                case XmlNodeType.Text:
                case XmlNodeType.CDATA:
                    if ((handling & XmlDocumentTextHandling.Text) != 0)
                    {
                        return true;
                    }
                    break;

                case XmlNodeType.Whitespace:
                    if ((handling & XmlDocumentTextHandling.Whitespace) != 0)
                    {
                        return true;
                    }
                    break;

                case XmlNodeType.SignificantWhitespace:
                    if ((handling & XmlDocumentTextHandling.SignificantWhitespace) != 0)
                    {
                        return true;
                    }
                    break;

                case XmlNodeType.EndElement:
                    if (IsEndElement(parentName))
                    {
                        return false;
                    }
                    break;
            }
        }
        return false;
    }

    public virtual void SkipElement()
    {
        reader.MoveToElement();
        if (IsEmptyElement)
        {
            return;
        }
        string name = LocalName;
        while (!IsEndElement(name))
        {
            reader.Read();
            if (reader.NodeType == XmlNodeType.Element)
            {
                reader.Skip();
            }
        }
    }

    public bool IsEndElement(string name)
    {
        if (reader.NodeType == XmlNodeType.EndElement)
        {
            return LocalName == name;
        }
        return false;
    }

    public string GetAttribute(string name, string defaultValue)
    {
        string value = defaultValue;
        while (reader.MoveToNextAttribute())
        {
            if (LocalName == name)
            {
                value = reader.Value;
                break;
            }
        }
        reader.MoveToElement();
        return value;
    }

    public int GetAttribute(string name, int defaultValue)
    {
        string value = GetAttribute(name, null);
        if (value == null)
        {
            return defaultValue;
        }
        return InvariantConvert.ParseRoundedInt(value);
    }

    public double GetAttribute(string name, double defaultValue)
    {
        string value = GetAttribute(name, null);
        if (value == null)
        {
            return defaultValue;
        }
        return InvariantConvert.ParseDoubleOrZero(value);
    }

    public bool GetAttribute(string name, bool defaultValue)
    {
        string value = GetAttribute(name, null);
        if (value == null)
        {
            return defaultValue;
        }
        return ParseBool(value);
    }

    private bool ParseBool(string value)
    {
        if (value == "true")
        {
            return true;
        }
        if (value == "1")
        {
            return true;
        }
        return value == "on";
    }

    public Guid GetAttribute(string name, Guid defaultValue)
    {
        string value = GetAttribute(name, null);
        if (value == null)
        {
            return defaultValue;
        }
        return new Guid(value);
    }

    public bool MoveToElement()
    {
        return reader.MoveToElement();
    }

    public bool MoveToNextAttribute()
    {
        return MoveToNextAttribute(true);
    }

    public bool MoveToNextAttribute(bool skipNamespaceDeclarations)
    {
        while (reader.MoveToNextAttribute())
        {
            if (reader.Prefix != "xmlns" || !skipNamespaceDeclarations)
            {
                return true;
            }
        }
        return false;
    }

    public string ReadString()
    {
        return reader.ReadString();
    }

    public int ReadStringAsInt()
    {
        return InvariantConvert.ParseRoundedInt(ReadString());
    }

    public bool ReadStringAsBool()
    {
        return InvariantConvert.ParseBool(ReadString());
    }

    public string ReadOuterXml()
    {
        string xml = reader.ReadOuterXml();
        while (reader.NodeType == XmlNodeType.Whitespace
            || reader.NodeType == XmlNodeType.Text
            || reader.NodeType == XmlNodeType.Comment)
        {
            reader.Read();
        }
        return xml;
    }

    public string LookupNamespace(string prefix)
    {
        return reader.LookupNamespace(prefix);
    }
}

internal class XmlStreamReader : XmlElementReader
{
    internal XmlStreamReader(Stream stream)
        : base(stream)
    {
    }

    internal XmlStreamReader(string source, Hashtable context)
        : base(source, context)
    {
    }
}

#if LANVODEX_062_ERRORBAR_RENDERER // out (LanvoDex.Graphics.props): a chart error-bar renderer nothing compiled constructs or names
internal class ErrorBarRenderer
{
    private readonly sprᷯ chart;

    internal ErrorBarRenderer(sprᷯ chart)
    {
        this.chart = chart;
    }

    private Grouping ChartGrouping
    {
        get { return (Grouping)chart.ᜑ().ᜀ(DmlChartAttrs.Grouping); }
    }

    internal void Render(sprᭌ plane, sprᯇ canvas)
    {
        if (plane.ᜏ() != DmlChartPlaneType.Cartesian)
        {
            return;
        }
        RenderCartesian((sprᬁ)plane, canvas);
    }

    private void RenderCartesian(sprᬁ plane, sprᯇ canvas)
    {
        for (int seriesIndex = 0; seriesIndex < chart.ᜎ().Count; seriesIndex++)
        {
            sprᬅ series = (sprᬅ)chart.ᜎ()[seriesIndex];
            PointF offset = GetSeriesOffset(plane, seriesIndex);
            canvas.ᜀ(new sprឧ());
            if (!offset.IsEmpty)
            {
                canvas.ᜄ().ᜀ(new spr៦());
                canvas.ᜄ().ᜀ().ᜀ(offset.X, offset.Y);
            }
            for (int pointIndex = 0; pointIndex < series.ᜉ(); pointIndex++)
            {
                iz x = series.ᜎ().ᜀ(pointIndex);
                iz y = series.ᜌ().ᜀ(pointIndex);
                if (x == null && y == null)
                {
                    continue;
                }
                if (series.ᜍ() != null)
                {
                    DrawErrorBars(plane, series.ᜍ(), canvas, x, y, pointIndex);
                }
                if (series.nmu() != null)
                {
                    DrawErrorBars(plane, series.nmu(), canvas, x, y, pointIndex);
                }
            }
            canvas.ᜁ();
        }
    }

    private static void DrawErrorBars(sprᬁ plane, sprḊ errorBars, sprᯇ canvas, iz x, iz y, int index)
    {
        PointF start;
        if (!errorBars.ᜄ())
        {
            start = plane.ᜍ(x.ᜀ(), y.ᜀ());
        }
        else
        {
            start = GetPoint(plane, errorBars.ᜆ(), errorBars.ᜅ(), x, y);
        }
        if (errorBars.ᜏ())
        {
            DrawErrorBar(plane, errorBars, canvas, start, x, y, errorBars.ᜂ().ᜀ(index));
        }
        if (errorBars.ᜉ())
        {
            DrawErrorBar(plane, errorBars, canvas, start, x, y, errorBars.ᜍ().ᜀ(index));
        }
    }

    private static PointF GetPoint(sprᭌ plane, ErrorBarDirection direction, iz value, iz x, iz y)
    {
        float pointX = direction == ErrorBarDirection.X ? value.ᜀ() : x.ᜀ();
        float pointY = direction == ErrorBarDirection.Y ? value.ᜀ() : y.ᜀ();
        return plane.ᜍ(pointX, pointY);
    }

    private PointF GetSeriesOffset(sprᬁ plane, int seriesIndex)
    {
        if (chart.ᜀ() != DmlChartType.BarChart && chart.ᜀ() != DmlChartType.Bar3DChart)
        {
            return PointF.Empty;
        }
        if (ChartGrouping == Grouping.PercentStacked || ChartGrouping == Grouping.Stacked)
        {
            return PointF.Empty;
        }
        sprᾖ barChart = (sprᾖ)chart;
        int count = barChart.ᜎ().Count;
        float barWidth = plane.ᜀ(count, barChart.ᜆ());
        float totalWidth = barWidth * count;
        float offset = (barWidth - totalWidth) / 2f;
        offset += barChart.ᜁ().grx() ? totalWidth - barWidth * (seriesIndex + 1) : barWidth * seriesIndex;
        if (barChart.ᜈ() == BarDirection.Bar)
        {
            return new PointF(0f, -offset);
        }
        return new PointF(offset, 0f);
    }

    private static void DrawErrorBar(sprᬁ plane, sprḊ errorBars, sprᯇ canvas, PointF start, iz x, iz y, iz value)
    {
        PointF end = GetPoint(plane, errorBars.ᜆ(), value, x, y);
        sprḖ line;
        if (errorBars.ᜎ())
        {
            line = sprḖ.ᜁ(start, end);
        }
        else
        {
            bool isVertical = ql.ᜀ((double)(start.X - end.X));
            float capLength = canvas.ᜃ().fcg;
            PointF[] points = new PointF[4];
            points[0] = start;
            points[1] = end;
            points[2] = isVertical ? new PointF(end.X - capLength / 2f, end.Y) : new PointF(end.X, end.Y - capLength / 2f);
            points[3] = isVertical ? new PointF(end.X + capLength / 2f, end.Y) : new PointF(end.X, end.Y + capLength / 2f);
            line = sprḖ.ᜀ(points, false);
        }
        sprᾫ.ᜀ(line, errorBars.ᜃ(), (ca)canvas.ᜃ().ᜉ(), 0);
        canvas.ᜄ().ᜁ((sprᯩ)line);
    }
}
#endif
