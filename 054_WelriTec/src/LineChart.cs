/*
 * Reads and writes a line-chart element. Its series are LineSeries objects, and beside the fields
 * it shares with the bar and area charts it holds drop lines, high-low lines, up-down bars, and
 * marker and smooth flags. LoadXml dispatches each child node by a hash of its local name,
 * verified by string comparison, into a field or list. ToXml emits the c:-prefixed children in a
 * fixed order. ToBytes passes each field with its ForwardingBaseSettings key to the base writers
 * and returns class121_0.method_121().
 */
using System.Collections.Generic;
using System.Xml;

internal class LineChart : ElementBase
{
    internal ChartGrouping Grouping;

    internal BoolElement VaryColors;

    internal List<LineSeries> Series;

    internal DataLabelList DataLabels;

    internal ChartLines DropLines;

    internal ChartLines HiLowLines;

    internal UpDownBars UpDownBars;

    internal BoolElement Marker;

    internal BoolElement Smooth;

    internal List<AxisId> AxisIds;

    internal ExtensionList Extensions;

    /// <summary>
    /// Series and AxisIds are non-null empty lists from construction onward, so the loaders can add
    /// to them directly. The other fields stay null until read.
    /// </summary>
    internal LineChart()
    {
        this.Series = new List<LineSeries>();
        this.AxisIds = new List<AxisId>();
    }

    /// <summary>
    /// Ten field calls run in ToXml order, from Grouping to AxisIds, each with its own key. The
    /// byte result is collected only after all of them.
    /// </summary>
    internal override byte[] ToBytes()
    {
        base.vmethod_36(ForwardingBaseSettings.byte_535, this.Grouping);
        base.vmethod_36(ForwardingBaseSettings.byte_536, this.VaryColors);
        base.vmethod_37<LineSeries>(ForwardingBaseSettings.byte_537, this.Series);
        base.vmethod_36(ForwardingBaseSettings.byte_538, this.DataLabels);
        base.vmethod_36(ForwardingBaseSettings.byte_539, this.DropLines);
        base.vmethod_36(ForwardingBaseSettings.byte_540, this.HiLowLines);
        base.vmethod_36(ForwardingBaseSettings.byte_541, this.UpDownBars);
        base.vmethod_36(ForwardingBaseSettings.byte_542, this.Marker);
        base.vmethod_36(ForwardingBaseSettings.byte_543, this.Smooth);
        base.vmethod_37<AxisId>(ForwardingBaseSettings.byte_544, this.AxisIds);
        return this.class121_0.method_121();
    }

    internal override void LoadXml(XmlNode node)
    {
        // Base-class handling of the node runs before the child loop.
        base.LoadXml(node);
        foreach (XmlNode xmlNode in node.ChildNodes)
        {
            string localName = xmlNode.LocalName;
            // Hash equality only selects a branch, and each branch still checks localName exactly.
            // An unknown child, or one that shares a hash with a known name, is skipped.
            uint hash = spr㖴.smethod_0(localName);
            if (hash <= 1551582481U)
            {
                if (hash <= 432835409U)
                {
                    if (hash != 24442543U)
                    {
                        if (hash == 432835409U)
                        {
                            if (localName == "varyColors")
                            {
                                this.VaryColors = new BoolElement();
                                this.VaryColors.LoadXml(xmlNode);
                            }
                        }
                    }
                    else if (localName == "smooth")
                    {
                        // Smooth and Marker are both BoolElement values and are told apart only by
                        // element name. A repeated one keeps only the last value read.
                        this.Smooth = new BoolElement();
                        this.Smooth.LoadXml(xmlNode);
                    }
                }
                else if (hash != 777508719U)
                {
                    if (hash != 1065574956U)
                    {
                        if (hash == 1551582481U)
                        {
                            if (localName == "axId")
                            {
                                // Axis ids are appended in the order they appear.
                                AxisId axisId = new AxisId();
                                axisId.LoadXml(xmlNode);
                                this.AxisIds.Add(axisId);
                            }
                        }
                    }
                    else if (localName == "grouping")
                    {
                        this.Grouping = new ChartGrouping();
                        this.Grouping.LoadXml(xmlNode);
                    }
                }
                else if (localName == "extLst")
                {
                    this.Extensions = new ExtensionList();
                    this.Extensions.LoadXml(xmlNode);
                }
            }
            else if (hash <= 3051908126U)
            {
                if (hash != 2538821771U)
                {
                    if (hash != 3033648167U)
                    {
                        if (hash == 3051908126U)
                        {
                            if (localName == "upDownBars")
                            {
                                // A single UpDownBars object is kept, and a later upDownBars child
                                // replaces an earlier one.
                                this.UpDownBars = new UpDownBars();
                                this.UpDownBars.LoadXml(xmlNode);
                            }
                        }
                    }
                    else if (localName == "dropLines")
                    {
                        // DropLines and HiLowLines share the ChartLines type and are distinguished
                        // only by the element name matched here.
                        this.DropLines = new ChartLines();
                        this.DropLines.LoadXml(xmlNode);
                    }
                }
                else if (localName == "hiLowLines")
                {
                    this.HiLowLines = new ChartLines();
                    this.HiLowLines.LoadXml(xmlNode);
                }
            }
            else if (hash != 3086496151U)
            {
                if (hash != 3425112181U)
                {
                    if (hash == 3636786672U)
                    {
                        if (localName == "dLbls")
                        {
                            this.DataLabels = new DataLabelList();
                            this.DataLabels.LoadXml(xmlNode);
                        }
                    }
                }
                else if (localName == "ser")
                {
                    // Each ser child becomes a new LineSeries appended to Series.
                    LineSeries series = new LineSeries();
                    series.LoadXml(xmlNode);
                    this.Series.Add(series);
                }
            }
            else if (localName == "marker")
            {
                this.Marker = new BoolElement();
                this.Marker.LoadXml(xmlNode);
            }
        }
    }

    internal override string ToXml(string tagName)
    {
        // Output accumulates in the instance's stringBuilder_0, whose ToString is returned after
        // the closing tag.
        this.stringBuilder_0.Append("<");
        this.stringBuilder_0.Append(tagName);
        this.stringBuilder_0.Append(">");
        if (this.Grouping != null)
        {
            this.stringBuilder_0.Append(this.Grouping.ToXml("c:grouping"));
        }
        if (this.VaryColors != null)
        {
            this.stringBuilder_0.Append(this.VaryColors.ToXml("c:varyColors"));
        }
        for (int i = 0; i < this.Series.Count; i++)
        {
            LineSeries series = this.Series[i];
            if (series != null)
            {
                this.stringBuilder_0.Append(series.ToXml("c:ser"));
            }
        }
        if (this.DataLabels != null)
        {
            this.stringBuilder_0.Append(this.DataLabels.ToXml("c:dLbls"));
        }
        // Drop lines come before high-low lines, which come before up-down bars, whatever their
        // order in the source XML.
        if (this.DropLines != null)
        {
            this.stringBuilder_0.Append(this.DropLines.ToXml("c:dropLines"));
        }
        if (this.HiLowLines != null)
        {
            this.stringBuilder_0.Append(this.HiLowLines.ToXml("c:hiLowLines"));
        }
        if (this.UpDownBars != null)
        {
            this.stringBuilder_0.Append(this.UpDownBars.ToXml("c:upDownBars"));
        }
        // For example, with only Smooth and Marker set among the flags, the output shows c:marker
        // before c:smooth, even if smooth appeared first in the input.
        if (this.Marker != null)
        {
            this.stringBuilder_0.Append(this.Marker.ToXml("c:marker"));
        }
        if (this.Smooth != null)
        {
            this.stringBuilder_0.Append(this.Smooth.ToXml("c:smooth"));
        }
        // Axis ids are written after all chart-level options, and null entries are skipped.
        for (int j = 0; j < this.AxisIds.Count; j++)
        {
            AxisId axisId = this.AxisIds[j];
            if (axisId != null)
            {
                this.stringBuilder_0.Append(axisId.ToXml("c:axId"));
            }
        }
        // The extension list, when present, is written last before the end tag.
        if (this.Extensions != null)
        {
            this.stringBuilder_0.Append(this.Extensions.ToXml("c:extLst"));
        }
        this.stringBuilder_0.Append("</");
        this.stringBuilder_0.Append(tagName);
        this.stringBuilder_0.Append(">");
        return this.stringBuilder_0.ToString();
    }
}
