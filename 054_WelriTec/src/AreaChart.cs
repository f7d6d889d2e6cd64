/*
 * Reads and writes an area-chart element. LoadXml walks the child nodes of an XML element and
 * turns each recognised one into a typed field. ToXml writes those fields back as c:-prefixed
 * elements in a fixed order. ToBytes hands the same fields, each paired with a key from
 * ForwardingBaseSettings, to base-class writers and then returns class121_0.method_121(). Series
 * entries are held as BarSeries objects. The output order depends only on which fields are set,
 * not on the order in which the children arrived.
 */
using System.Collections.Generic;
using System.Xml;

internal class AreaChart : ElementBase
{
    internal ChartGrouping Grouping;

    internal BoolElement VaryColors;

    internal List<BarSeries> Series;

    internal DataLabelList DataLabels;

    internal ChartLines DropLines;

    internal List<AxisId> AxisIds;

    internal ExtensionList Extensions;

    /// <summary>
    /// Series and AxisIds start as empty lists, so LoadXml can append to them at once and ToXml can
    /// loop over them. The single-valued fields stay null until a matching child is read.
    /// </summary>
    internal AreaChart()
    {
        this.Series = new List<BarSeries>();
        this.AxisIds = new List<AxisId>();
    }

    /// <summary>
    /// Each field goes to the base class with its own key, and lists go through the generic
    /// vmethod_37 as a whole. The result is taken from class121_0.method_121() only after every
    /// field call, so those calls must come first.
    /// </summary>
    internal override byte[] ToBytes()
    {
        base.vmethod_36(ForwardingBaseSettings.byte_566, this.Grouping);
        base.vmethod_36(ForwardingBaseSettings.byte_567, this.VaryColors);
        base.vmethod_37<BarSeries>(ForwardingBaseSettings.byte_568, this.Series);
        base.vmethod_36(ForwardingBaseSettings.byte_569, this.DataLabels);
        base.vmethod_36(ForwardingBaseSettings.byte_570, this.DropLines);
        base.vmethod_37<AxisId>(ForwardingBaseSettings.byte_571, this.AxisIds);
        return this.class121_0.method_121();
    }

    internal override void LoadXml(XmlNode node)
    {
        // The base class handles the node itself before any child node is examined.
        base.LoadXml(node);
        foreach (XmlNode xmlNode in node.ChildNodes)
        {
            // LocalName has no namespace prefix, so a child written as c:grouping is matched here
            // as grouping.
            string localName = xmlNode.LocalName;
            // The hash only picks a branch. Every branch then compares localName exactly, so a
            // name that shares a hash but differs in text is ignored. A child with no branch at
            // all is skipped without error.
            uint hash = spr㖴.smethod_0(localName);
            if (hash <= 1065574956U)
            {
                if (hash != 777508719U)
                {
                    if (hash != 432835409U)
                    {
                        if (hash == 1065574956U)
                        {
                            if (localName == "grouping")
                            {
                                // If grouping appears twice, the later one replaces the earlier.
                                // This last-one-wins rule holds for every single-valued field in
                                // this loop.
                                this.Grouping = new ChartGrouping();
                                this.Grouping.LoadXml(xmlNode);
                            }
                        }
                    }
                    else if (localName == "varyColors")
                    {
                        this.VaryColors = new BoolElement();
                        this.VaryColors.LoadXml(xmlNode);
                    }
                }
                else if (localName == "extLst")
                {
                    this.Extensions = new ExtensionList();
                    this.Extensions.LoadXml(xmlNode);
                }
            }
            else if (hash <= 3033648167U)
            {
                if (hash != 1551582481U)
                {
                    if (hash == 3033648167U)
                    {
                        if (localName == "dropLines")
                        {
                            this.DropLines = new ChartLines();
                            this.DropLines.LoadXml(xmlNode);
                        }
                    }
                }
                else if (localName == "axId")
                {
                    // Axis ids accumulate: two axId children give a list of two, kept in document
                    // order.
                    AxisId axisId = new AxisId();
                    axisId.LoadXml(xmlNode);
                    this.AxisIds.Add(axisId);
                }
            }
            else if (hash != 3425112181U)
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
                // Each ser child becomes a new BarSeries, which is appended in document order.
                BarSeries series = new BarSeries();
                series.LoadXml(xmlNode);
                this.Series.Add(series);
            }
        }
    }

    internal override string ToXml(string tagName)
    {
        // Output is appended to the instance's stringBuilder_0, and that builder's ToString is
        // returned at the end.
        this.stringBuilder_0.Append("<");
        this.stringBuilder_0.Append(tagName);
        this.stringBuilder_0.Append(">");
        // For example, children read in the order axId, ser, grouping are written back as
        // grouping, ser, axId, because this sequence of checks fixes the order.
        if (this.Grouping != null)
        {
            this.stringBuilder_0.Append(this.Grouping.ToXml("c:grouping"));
        }
        if (this.VaryColors != null)
        {
            this.stringBuilder_0.Append(this.VaryColors.ToXml("c:varyColors"));
        }
        // A null entry in the list is skipped rather than written.
        for (int i = 0; i < this.Series.Count; i++)
        {
            BarSeries series = this.Series[i];
            if (series != null)
            {
                this.stringBuilder_0.Append(series.ToXml("c:ser"));
            }
        }
        if (this.DataLabels != null)
        {
            this.stringBuilder_0.Append(this.DataLabels.ToXml("c:dLbls"));
        }
        if (this.DropLines != null)
        {
            this.stringBuilder_0.Append(this.DropLines.ToXml("c:dropLines"));
        }
        for (int j = 0; j < this.AxisIds.Count; j++)
        {
            AxisId axisId = this.AxisIds[j];
            if (axisId != null)
            {
                this.stringBuilder_0.Append(axisId.ToXml("c:axId"));
            }
        }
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
