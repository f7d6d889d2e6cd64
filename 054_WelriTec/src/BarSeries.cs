/*
 * Holds one chart series. AreaChart and Bar3DChart both keep a list of these. LoadXml reads the
 * series' child elements into typed fields, appending repeatable children such as data points,
 * trendlines and error bars to lists. ToXml writes everything back as c:-prefixed elements in a
 * fixed order. ToBytes passes the fields with ForwardingBaseSettings keys to base-class writers
 * and returns class121_0.method_121(). The shape-formatting field is handled apart from the rest
 * on every path: it is read with ReadXml, written with method_11, and turned to XML by vmethod_5,
 * which takes no tag name.
 */
using System;
using System.Collections.Generic;
using System.Xml;

internal class BarSeries : ElementBase
{
    internal AxisId Index;

    internal AxisId Order;

    internal SeriesText Text;

    internal ShapeProperties2 Formatting;

    internal PictureOptions PictureSettings;

    internal List<DataPoint> DataPoints;

    internal DataLabelList Labels;

    internal List<Trendline> Trendlines;

    internal List<ErrorBars> ErrorBarList;

    internal CategoryData Categories;

    internal NumericData Values;

    internal ExtensionList Extensions;

    /// <summary>
    /// The three repeatable collections start empty so that loading can append to them directly.
    /// All other fields remain null until their child element is found.
    /// </summary>
    internal BarSeries()
    {
        this.DataPoints = new List<DataPoint>();
        this.Trendlines = new List<Trendline>();
        this.ErrorBarList = new List<ErrorBars>();
    }

    /// <summary>
    /// The fields go in the same order ToXml uses, from Index through Values. Formatting is the one
    /// field passed through method_11 instead of vmethod_36. The final bytes come from
    /// class121_0.method_121() after all the calls.
    /// </summary>
    internal override byte[] ToBytes()
    {
        base.vmethod_36(ForwardingBaseSettings.byte_554, this.Index);
        base.vmethod_36(ForwardingBaseSettings.byte_555, this.Order);
        base.vmethod_36(ForwardingBaseSettings.byte_556, this.Text);
        base.method_11(ForwardingBaseSettings.byte_557, this.Formatting);
        base.vmethod_36(ForwardingBaseSettings.byte_558, this.PictureSettings);
        base.vmethod_37<DataPoint>(ForwardingBaseSettings.byte_559, this.DataPoints);
        base.vmethod_36(ForwardingBaseSettings.byte_560, this.Labels);
        base.vmethod_37<Trendline>(ForwardingBaseSettings.byte_561, this.Trendlines);
        base.vmethod_37<ErrorBars>(ForwardingBaseSettings.byte_562, this.ErrorBarList);
        base.vmethod_36(ForwardingBaseSettings.byte_563, this.Categories);
        base.vmethod_36(ForwardingBaseSettings.byte_564, this.Values);
        return this.class121_0.method_121();
    }

    internal override void LoadXml(XmlNode node)
    {
        // The base class works on the node first, and then each child is dispatched.
        base.LoadXml(node);
        foreach (XmlNode xmlNode in node.ChildNodes)
        {
            string localName = xmlNode.LocalName;
            // The hash narrows the choice, and the exact localName comparison in each branch
            // decides it. A child whose name matches no branch, or matches a hash but not the
            // text, is dropped silently.
            uint hash = spr㖴.smethod_0(localName);
            if (hash <= 2244988232U)
            {
                if (hash <= 777508719U)
                {
                    if (hash != 108289031U)
                    {
                        if (hash != 187049056U)
                        {
                            if (hash == 777508719U)
                            {
                                if (localName == "extLst")
                                {
                                    this.Extensions = new ExtensionList();
                                    this.Extensions.LoadXml(xmlNode);
                                }
                            }
                        }
                        else if (localName == "spPr")
                        {
                            // Shape properties are read with ReadXml rather than LoadXml, matching
                            // the separate write path used for this field in ToBytes and ToXml.
                            this.Formatting = new ShapeProperties2();
                            this.Formatting.ReadXml(xmlNode);
                        }
                    }
                    else if (localName == "cat")
                    {
                        this.Categories = new CategoryData();
                        this.Categories.LoadXml(xmlNode);
                    }
                }
                else if (hash != 1363500993U)
                {
                    if (hash != 1932267671U)
                    {
                        if (hash == 2244988232U)
                        {
                            if (localName == "idx")
                            {
                                // Both idx and order are parsed into AxisId objects and are told
                                // apart only by the element name. A repeated idx overwrites the
                                // earlier one.
                                this.Index = new AxisId();
                                this.Index.LoadXml(xmlNode);
                            }
                        }
                    }
                    else if (localName == "order")
                    {
                        this.Order = new AxisId();
                        this.Order.LoadXml(xmlNode);
                    }
                }
                else if (localName == "tx")
                {
                    // The series text is a single field, so only the last tx child is kept.
                    this.Text = new SeriesText();
                    this.Text.LoadXml(xmlNode);
                }
            }
            else if (hash <= 3597540906U)
            {
                if (hash != 2485516156U)
                {
                    if (hash != 3420898462U)
                    {
                        if (hash == 3597540906U)
                        {
                            if (localName == "trendline")
                            {
                                // Trendlines accumulate in document order. Two trendline children
                                // give two entries.
                                Trendline trendline = new Trendline();
                                trendline.LoadXml(xmlNode);
                                this.Trendlines.Add(trendline);
                            }
                        }
                    }
                    else if (localName == "errBars")
                    {
                        // Error bars are likewise appended, one ErrorBars per errBars child.
                        ErrorBars errorBars = new ErrorBars();
                        errorBars.LoadXml(xmlNode);
                        this.ErrorBarList.Add(errorBars);
                    }
                }
                else if (localName == "val")
                {
                    // Only the last val child survives, as with cat for Categories.
                    this.Values = new NumericData();
                    this.Values.LoadXml(xmlNode);
                }
            }
            else if (hash != 3636786672U)
            {
                if (hash != 3695466865U)
                {
                    if (hash == 3849979031U)
                    {
                        if (localName == "dPt")
                        {
                            // Each dPt child adds one DataPoint, preserving its position among the
                            // other dPt children.
                            DataPoint dataPoint = new DataPoint();
                            dataPoint.LoadXml(xmlNode);
                            this.DataPoints.Add(dataPoint);
                        }
                    }
                }
                else if (localName == "pictureOptions")
                {
                    this.PictureSettings = new PictureOptions();
                    this.PictureSettings.LoadXml(xmlNode);
                }
            }
            else if (localName == "dLbls")
            {
                this.Labels = new DataLabelList();
                this.Labels.LoadXml(xmlNode);
            }
        }
    }

    internal override string ToXml(string tagName)
    {
        // Writing appends to the instance's stringBuilder_0, and the builder's full ToString is
        // the result.
        this.stringBuilder_0.Append("<");
        this.stringBuilder_0.Append(tagName);
        this.stringBuilder_0.Append(">");
        // For example, a series with idx, tx, val and two dPt children is written as c:idx, c:tx,
        // c:dPt, c:dPt, c:val, whatever order they were read in.
        if (this.Index != null)
        {
            this.stringBuilder_0.Append(this.Index.ToXml("c:idx"));
        }
        if (this.Order != null)
        {
            this.stringBuilder_0.Append(this.Order.ToXml("c:order"));
        }
        if (this.Text != null)
        {
            this.stringBuilder_0.Append(this.Text.ToXml("c:tx"));
        }
        if (this.Formatting != null)
        {
            // vmethod_5 is given no tag, so the element name for the shape properties is chosen by
            // ShapeProperties2, not here.
            this.stringBuilder_0.Append(this.Formatting.vmethod_5());
        }
        if (this.PictureSettings != null)
        {
            this.stringBuilder_0.Append(this.PictureSettings.ToXml("c:pictureOptions"));
        }
        // Null entries in any of the three lists are skipped during writing.
        for (int i = 0; i < this.DataPoints.Count; i++)
        {
            DataPoint dataPoint = this.DataPoints[i];
            if (dataPoint != null)
            {
                this.stringBuilder_0.Append(dataPoint.ToXml("c:dPt"));
            }
        }
        if (this.Labels != null)
        {
            this.stringBuilder_0.Append(this.Labels.ToXml("c:dLbls"));
        }
        for (int j = 0; j < this.Trendlines.Count; j++)
        {
            Trendline trendline = this.Trendlines[j];
            if (trendline != null)
            {
                this.stringBuilder_0.Append(trendline.ToXml("c:trendline"));
            }
        }
        for (int k = 0; k < this.ErrorBarList.Count; k++)
        {
            ErrorBars errorBars = this.ErrorBarList[k];
            if (errorBars != null)
            {
                this.stringBuilder_0.Append(errorBars.ToXml("c:errBars"));
            }
        }
        // Categories are written before values, and both come after every data point, label,
        // trendline and error-bar element.
        if (this.Categories != null)
        {
            this.stringBuilder_0.Append(this.Categories.ToXml("c:cat"));
        }
        if (this.Values != null)
        {
            this.stringBuilder_0.Append(this.Values.ToXml("c:val"));
        }
        // Extensions close the series, written just before the end tag.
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
