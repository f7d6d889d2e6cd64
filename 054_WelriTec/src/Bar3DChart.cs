/*
 * Reads and writes a 3-D bar chart element. It has the same fields as the area chart plus a
 * gapDepth child held as a GapDepthValue. LoadXml matches each child node by a hash of its local
 * name, confirms the match by string, and stores or appends a typed object. ToXml writes the
 * fields back with the c: prefix in a fixed order, placing gapDepth between dropLines and the axis
 * ids. ToBytes passes fields keyed by ForwardingBaseSettings entries to the base writers and
 * returns the bytes that class121_0 produces.
 */
using System.Collections.Generic;
using System.Xml;

internal class Bar3DChart : ElementBase
{
    internal ChartGrouping Grouping;

    internal BoolElement VaryColors;

    internal List<BarSeries> Series;

    internal DataLabelList DataLabels;

    internal ChartLines DropLines;

    internal GapDepthValue GapDepth;

    internal List<AxisId> AxisIds;

    internal ExtensionList Extensions;

    /// <summary>
    /// The two lists are created here so that LoadXml can add to them and ToXml can count them. The
    /// other fields remain null until their element is read.
    /// </summary>
    internal Bar3DChart()
    {
        this.Series = new List<BarSeries>();
        this.AxisIds = new List<AxisId>();
    }

    /// <summary>
    /// Single objects go through vmethod_36 and lists through vmethod_37&lt;T&gt;, each with a
    /// distinct key. The bytes returned by class121_0.method_121() are read only after all of these
    /// calls.
    /// </summary>
    internal override byte[] ToBytes()
    {
        base.vmethod_36(ForwardingBaseSettings.byte_546, this.Grouping);
        base.vmethod_36(ForwardingBaseSettings.byte_547, this.VaryColors);
        base.vmethod_37<BarSeries>(ForwardingBaseSettings.byte_548, this.Series);
        base.vmethod_36(ForwardingBaseSettings.byte_549, this.DataLabels);
        base.vmethod_36(ForwardingBaseSettings.byte_550, this.DropLines);
        base.vmethod_37<AxisId>(ForwardingBaseSettings.byte_552, this.AxisIds);
        return this.class121_0.method_121();
    }

    internal override void LoadXml(XmlNode node)
    {
        // The base class processes the node before the children are walked.
        base.LoadXml(node);
        foreach (XmlNode xmlNode in node.ChildNodes)
        {
            string localName = xmlNode.LocalName;
            // The hash steers the nested comparisons toward one candidate name, and the localName
            // string check then confirms it. A hash match whose text differs, or a name with no
            // branch, falls through and is ignored.
            uint hash = spr㖴.smethod_0(localName);
            if (hash <= 1551582481U)
            {
                if (hash <= 777508719U)
                {
                    if (hash != 432835409U)
                    {
                        if (hash == 777508719U)
                        {
                            if (localName == "extLst")
                            {
                                // An extLst child replaces any ExtensionList read earlier. Every
                                // single-valued field keeps only the last matching child.
                                this.Extensions = new ExtensionList();
                                this.Extensions.LoadXml(xmlNode);
                            }
                        }
                    }
                    else if (localName == "varyColors")
                    {
                        this.VaryColors = new BoolElement();
                        this.VaryColors.LoadXml(xmlNode);
                    }
                }
                else if (hash != 1065574956U)
                {
                    if (hash == 1551582481U)
                    {
                        if (localName == "axId")
                        {
                            // Each axId is appended, so several axis references keep their
                            // document order.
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
            else if (hash <= 3340986984U)
            {
                if (hash != 3033648167U)
                {
                    if (hash == 3340986984U)
                    {
                        if (localName == "gapDepth")
                        {
                            // The gapDepth element is loaded into its own GapDepthValue. ToXml
                            // writes it only when it is non-null.
                            this.GapDepth = new GapDepthValue();
                            this.GapDepth.LoadXml(xmlNode);
                        }
                    }
                }
                else if (localName == "dropLines")
                {
                    this.DropLines = new ChartLines();
                    this.DropLines.LoadXml(xmlNode);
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
                // A ser child produces a new BarSeries appended to Series. Repeated ser children
                // yield one entry each.
                BarSeries series = new BarSeries();
                series.LoadXml(xmlNode);
                this.Series.Add(series);
            }
        }
    }

    internal override string ToXml(string tagName)
    {
        // Text accumulates in the shared stringBuilder_0 field, whose ToString is the return
        // value.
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
        // Series are written in list order, and null slots are skipped.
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
        // For example, with DropLines null and GapDepth set, the output goes straight from c:dLbls
        // or the last c:ser to c:gapDepth.
        if (this.GapDepth != null)
        {
            this.stringBuilder_0.Append(this.GapDepth.ToXml("c:gapDepth"));
        }
        // Axis ids follow gapDepth, again skipping any null entry.
        for (int j = 0; j < this.AxisIds.Count; j++)
        {
            AxisId axisId = this.AxisIds[j];
            if (axisId != null)
            {
                this.stringBuilder_0.Append(axisId.ToXml("c:axId"));
            }
        }
        // The extension list, when present, is always the last child before the closing tag.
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
