/*
 * Builds a SectionProperties object from the attributes and child elements of a section and hands
 * it to a PageSetupSource. ProcessSections runs the steps in a fixed order: it reads the section
 * attributes, builds the four page borders from the source's border parts, and then reads
 * background images and column definitions. It passes the result on only when it holds at least
 * one attribute. LayoutColumns scales the widths that ReadColumn reads so they fit dhc() less the
 * Left and Right of dgd(), and it moves spacing values between neighbouring columns. A border
 * spacing above MaxBorderSpacing is either swapped with the margin or capped at that value.
 */
using System.Collections.Generic;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;

/// <summary>
/// Reads section properties, columns, backgrounds and page borders.
/// </summary>
internal class SectionWriter2
{
    /// <summary>
    /// Largest border spacing, in points, that is measured from the text.
    /// </summary>
    private static readonly double MaxBorderSpacing = 31.0;

    /// <summary>
    /// The constructor is private and every member is static, so the class is never instantiated
    /// from outside.
    /// </summary>
    private SectionWriter2()
    {
    }

    /// <summary>
    /// Reads the current section and hands it to the page setup source.
    /// </summary>
    internal static void ProcessSections(DocumentContext3 context, PageSetupSource source)
    {
        // One SectionProperties object is shared by all the steps below, and each step adds its
        // attributes to it.
        SectionProperties properties = new SectionProperties(context.syw());
        // Section attributes are read before the borders are built, so the offset choice in
        // ApplyPageBorders works on the properties filled in here.
        ReadSectionProperties(context, source, properties);
        ApplyPageBorders(properties, source);
        ReadBackground(context, properties);
        // An empty result is dropped, so the source receives nothing when no attribute was set.
        if (properties.Count > 0)
        {
            source.aclc(properties);
        }
    }

    /// <summary>
    /// Reads the column definitions and fits them to the text width.
    /// </summary>
    internal static void LayoutColumns(DocumentContext3 context, SectionProperties properties)
    {
        AttributeReader reader = context.syy();
        // Resets the column count, the column collection and the flag before reading, so columns
        // from an earlier call do not carry over.
        properties.dgp(0);
        properties.dge(new ColumnCollection(context.syw()));
        properties.dhc(false);
        while (reader.ecn())
        {
            string name = reader.ecd();
            if (name == ColumnCollection.b("", 18))
            {
                properties.dgm(reader.ecg());
            }
            else if (name == ColumnCollection.b("", 18))
            {
                properties.dgp(ValueConverter3.aebn(reader.ecf()));
                properties.dhc(true);
            }
        }
        // Holds one spacing value per column read, in the same order as the columns in dgo(), so
        // list[i] always belongs to column i.
        List<int> list = new List<int>();
        int totalWidth = 0;
        int totalSpace = 0;
        while (reader.__n4e07408562bedb8b60ce05c1(ColumnCollection.b("", 18)))
        {
            string name = reader.ecd();
            if (name == ColumnCollection.b("", 18))
            {
                // col
                Column column = ReadColumn(context, properties, list, ref totalSpace);
                properties.dgo().Add(column);
                totalWidth += (int)column.Width;
            }
            else if (name == ColumnCollection.b("", 18))
            {
                properties.dgm(true);
                SkipColumnSeparator(context);
            }
            else
            {
                reader.__nd4735e3a265e16eee03f5971();
            }
        }
        if (properties.dgo().Count > 0)
        {
            // Each ReadColumn call adds its spacing to the previous column, so the last column is
            // reduced by the running total taken from the last column that carried that attribute.
            properties.dgo()[properties.dgo().Count - 1].Space -= totalSpace;
        }
        // Example: columns summing to 600 against an available 300 give a scale of 2, and each
        // width is halved.
        double scale = totalWidth / (properties.dhc() - properties.dgd().Left - properties.dgd().Right);
        // A zero or negative scale, for example when no column had a width, falls back to 1 so the
        // widths stay as read.
        scale = scale > 0d ? scale : 1d;
        for (int i = 0; i < properties.dgo().Count; i++)
        {
            Column column = properties.dgo()[i];
            int width = (int)(column.Width / scale);
            int adjustment = 0;
            // The last column has no following entry in list, so only columns before it get the
            // adjustment.
            if (i < properties.dgo().Count - 1)
            {
                adjustment = (int)column.Space - list[i + 1];
            }
            // Example: a scaled width of 200, list[i] of 10, Space of 30 and list[i + 1] of 20
            // give 200 - 10 - 10 = 180.
            column.Width = width - list[i] - adjustment;
        }
        // When no column element was present, dhr() equal columns are created, each with Space and
        // Width set to dht() divided by 20.
        if (properties.dgo().Count == 0)
        {
            for (int i = 0; i < properties.dhr(); i++)
            {
                Column column = new Column(context.syw());
                column.Space = properties.dht() / 20f;
                column.Width = properties.dht() / 20f;
                properties.dgo().Add(column);
            }
        }
    }

    /// <summary>
    /// Reads a single column definition.
    /// </summary>
    private static Column ReadColumn(DocumentContext3 context, SectionProperties properties, List<int> result, ref int spaceNumX)
    {
        AttributeReader reader = context.syy();
        Column column = new Column(properties.Document);
        // Stays 0 when the attribute is absent, so result still gets one entry for this column.
        int num = 0;
        while (reader.ecn())
        {
            string name = reader.ecd();
            if (name == ColumnCollection.b("", 2))
            {
                column.Width = NumberParser.wah(reader.ecf().Replace(ColumnCollection.b("", 2), ""));
            }
            else if (name == ColumnCollection.b("", 2))
            {
                num = ValueConverter3.aebn(reader.ecf());
                if (properties.dgo().Count > 0)
                {
                    // This spacing belongs to the gap before this column, so it is added to the
                    // column already in the collection. The first column has none, so its value
                    // goes only into result.
                    properties.dgo()[properties.dgo().Count - 1].Space += num;
                }
            }
            else if (name == ColumnCollection.b("", 2))
            {
                // The same attribute value is stored through spaceNumX for the caller and also
                // added to this column's Space.
                spaceNumX = ValueConverter3.aebn(reader.ecf());
                column.Space += ValueConverter3.aebn(reader.ecf());
            }
        }
        result.Add(num);
        return column;
    }

    /// <summary>
    /// Passes over the attributes of a column separator.
    /// </summary>
    private static void SkipColumnSeparator(DocumentContext3 context)
    {
        // Every attribute is read and discarded so the reader moves past the separator element.
        // The caller has already recorded that a separator exists.
        AttributeReader reader = context.syy();
        while (reader.ecn())
        {
            reader.ecd();
        }
    }

    /// <summary>
    /// Reads the section background and column layout.
    /// </summary>
    private static void ReadBackground(DocumentContext3 context, SectionProperties properties)
    {
        AttributeReader reader = context.syy();
        // Walks the child elements. Anything other than the two recognised names goes to
        // __nd4735e3a265e16eee03f5971.
        while (reader.__n4e07408562bedb8b60ce05c1(ColumnCollection.b("", 17)))
        {
            string name = reader.ecd();
            if (name == ColumnCollection.b("", 17))
            {
                LayoutColumns(context, properties);
            }
            else if (name == ColumnCollection.b("", 17))
            {
                ShapeObject shape = new ShapeObject(context.syw(), ShapeType.Image);
                ShapeFieldWriter.ply(context, shape, ColumnCollection.b("", 17));
                // The shape is added to the document, and the background shape display turned on,
                // only when an image was actually read.
                if (shape.ImageData.HasImage)
                {
                    context.syw().avy(shape);
                    context.syw().ViewSetup.DisplayBackgroundShape = true;
                }
            }
            else
            {
                reader.__nd4735e3a265e16eee03f5971();
            }
        }
    }

    /// <summary>
    /// Reads the attributes of the section properties.
    /// </summary>
    private static void ReadSectionProperties(DocumentContext3 context, PageSetupSource source, SectionProperties properties)
    {
        AttributeReader reader = context.syy();
        while (reader.ecn())
        {
            // An attribute is not handled here when DocumentContext3.syr returns true for any of
            // the three source parts. The || stops at the first part that accepts it.
            if (DocumentContext3.syr(reader, source.acle()) || DocumentContext3.syr(reader, source.acld()) || DocumentContext3.syr(reader, source.aclf()))
            {
                continue;
            }
            string name = reader.ecd();
            if (name == ColumnCollection.b("", 8))
            {
                // One specific value is ignored, so the page number style is set only for other
                // values.
                if (reader.ecf() != ColumnCollection.b("", 8))
                {
                    properties.dge(DocEnumConverter.ParsePageNumberStyle(reader.ecf()));
                }
            }
            else if (name == ColumnCollection.b("", 8))
            {
                properties.dge(2260, (float)ValueConverter3.aebn(reader.ecf()));
            }
            else if (name == ColumnCollection.b("", 8))
            {
                properties.dge(2270, (float)ValueConverter3.aebn(reader.ecf()));
            }
            else if (name == ColumnCollection.b("", 8))
            {
                properties.dge(2210, DocEnumConverter.ParsePageOrientation(reader.ecf()));
            }
            else if (name == ColumnCollection.b("", 8))
            {
                SetTextDirection(properties, reader.ecf());
            }
            else if (name == ColumnCollection.b("", 8))
            {
                source.aclc(ValueConverter3.aebw(reader.ecf()));
            }
            else if (name == ColumnCollection.b("", 8))
            {
                context.syw().Background.Color = ValueConverter3.aebg(reader.ecf());
            }
            else if (name == ColumnCollection.b("", 8))
            {
                string pitch = reader.ecf();
                // Only two pitch values are recognised; any other value leaves attribute 2430
                // unset.
                if (pitch == ColumnCollection.b("", 8))
                {
                    properties.dge(2430, GridPitchType.LinesOnly);
                }
                else if (pitch == ColumnCollection.b("", 8))
                {
                    properties.dge(2430, GridPitchType.CharsAndLine);
                }
            }
            else if (name == ColumnCollection.b("", 8))
            {
                // int.Parse throws on text that is not a plain integer.
                properties.dge(2640, int.Parse(reader.ecf()));
            }
        }
        DocumentFormat format = context.szp();
        // When szp() returns null, these attributes are skipped.
        if (format != null && format.yez() == ColumnCollection.b("", 8))
        {
            // 1 is the default, and it is overwritten below when yfd() passes StringHelper.gnq.
            properties.SetAttr(2120, 1);
            if (StringHelper.gnq(format.yfd()))
            {
                properties.SetAttr(2120, NumberParser.wah(format.yfd()));
            }
            if (StringHelper.gnq(format.yfa()))
            {
                properties.SetAttr(2400, ValueConverter3.aebn(format.yfa()));
            }
            if (format.yfg() == ColumnCollection.b("", 8))
            {
                properties.SetAttr(2110, LineNumberingRestartMode.RestartPage);
            }
        }
    }

    /// <summary>
    /// Sets the text direction of the section.
    /// </summary>
    private static void SetTextDirection(SectionProperties properties, string value)
    {
        // The three checks are separate if statements, not else-if, so a value that matches more
        // than one branch gets each matching branch applied in turn. A value that matches none
        // leaves the properties unchanged.
        if (value == ColumnCollection.b("", 16) || value == ColumnCollection.b("", 16) || value == ColumnCollection.b("", 16))
        {
            properties.dge(2440, WelriTec.Fields.Shape.TextOrientation.HorizontalRotatedFarEast);
        }
        if (value == ColumnCollection.b("", 16) || value == ColumnCollection.b("", 16))
        {
            properties.dge(2440, WelriTec.Fields.Shape.TextOrientation.Downward);
            properties.dge(2450, true);
        }
        if (value == ColumnCollection.b("", 16) || value == ColumnCollection.b("", 16))
        {
            properties.dge(2450, false);
        }
    }

    /// <summary>
    /// Applies the four page borders of the section.
    /// </summary>
    private static void ApplyPageBorders(SectionProperties properties, PageSetupSource source)
    {
        BorderSizes sectionAttr = source.aclf();
        BorderSet sectionAttr2 = source.acle();
        BorderFormatSource sectionAttr3 = source.acld();
        // Runs once, before any border is applied, so a PageEdge choice made here is set before
        // all four borders.
        if (UsesPageEdgeOffset(sectionAttr, sectionAttr3))
        {
            properties.dge(PageBorderOffsetFrom.PageEdge);
        }
        // Each call pairs a border key with its margin key and with the border, spacing, margin
        // value and flag for the same side from the three source parts.
        ApplyPageBorder(properties, source, 2130, 2300, sectionAttr2.plt(), sectionAttr.goz(), sectionAttr3.hxj().pld(), sectionAttr3.hxj().plg());
        ApplyPageBorder(properties, source, 2150, 2310, sectionAttr2.plv(), sectionAttr.gpb(), sectionAttr3.hxj().plf(), sectionAttr3.hxj().ple());
        ApplyPageBorder(properties, source, 2140, 2280, sectionAttr2.plu(), sectionAttr.gpa(), sectionAttr3.hxi().rjm(), sectionAttr3.hxi().rjp());
        ApplyPageBorder(properties, source, 2160, 2290, sectionAttr2.plw(), sectionAttr.gpc(), sectionAttr3.hxi().rjo(), sectionAttr3.hxi().rjn());
    }

    /// <summary>
    /// Applies one page border and, where needed, the margin behind it.
    /// </summary>
    private static void ApplyPageBorder(SectionProperties properties, PageSetupSource source, int borderKey, int marginKey, BorderFactory borderSource, double spacing, double margin, bool borderAboveMargin)
    {
        // The spacing and margin are converted by aebk before being compared with
        // MaxBorderSpacing, so the limit applies to the converted values.
        double distance = ValueConverter3.aebk(spacing);
        spacing = distance;
        double marginValue = ValueConverter3.aebk(margin);
        BorderDescriptor border = new BorderDescriptor();
        if (borderSource != null)
        {
            border.adew(borderSource.aajy());
            border.adey(borderSource.aajz());
            // A second adey call replaces the value set on the line above with the one from aeap.
            border.adey(ValueConverter3.aeap(border, borderSource.aajx()));
        }
        // Example: a spacing of 40 and a margin of 20 with borderAboveMargin set swap the two
        // values, so the border sits 20 from the page edge and the margin becomes 40. With a
        // margin of 35, the distance is capped at 31 instead.
        if (spacing > MaxBorderSpacing || properties.dhi() == PageBorderOffsetFrom.PageEdge)
        {
            if (marginValue <= MaxBorderSpacing && borderAboveMargin)
            {
                distance = marginValue;
                marginValue = spacing;
                properties.dge(PageBorderOffsetFrom.PageEdge);
            }
            else
            {
                distance = MaxBorderSpacing;
            }
        }
        border.adfh((double)AngleMath.aajc(distance));
        border.adey(source.aclh());
        properties.SetAttr(borderKey, border);
        if (borderAboveMargin)
        {
            // The margin is placed past the border: the offset plus the border's line width, which
            // counts as 0 when there is no border source.
            int offset = ValueConverter3.aebt(marginValue + distance);
            int lineWidth = borderSource == null ? 0 : UnitConverter.efj(border.adfn());
            properties.dge(marginKey, (float)(offset + lineWidth));
        }
    }

    /// <summary>
    /// Tells whether any page border is measured from the page edge.
    /// </summary>
    private static bool UsesPageEdgeOffset(BorderSizes info, BorderFormatSource info2)
    {
        // The sides are checked in the same order as in ApplyPageBorders. The first side that
        // qualifies returns true, and the rest are not checked.
        if (IsBorderAboveMargin(info.goz(), info2.hxj().pld(), info2.hxj().plg()))
        {
            return true;
        }
        if (IsBorderAboveMargin(info.gpb(), info2.hxj().plf(), info2.hxj().ple()))
        {
            return true;
        }
        if (IsBorderAboveMargin(info.gpa(), info2.hxi().rjm(), info2.hxi().rjp()))
        {
            return true;
        }
        return IsBorderAboveMargin(info.gpc(), info2.hxi().rjo(), info2.hxi().rjn());
    }

    /// <summary>
    /// Returns the flag only when the spacing exceeds MaxBorderSpacing and the margin value does
    /// not. Example: 40 and 20 return BdrWhenAboveTopHM, while 40 and 35 return false. Unlike
    /// ApplyPageBorder, the values are compared here without conversion.
    /// </summary>
    private static bool IsBorderAboveMargin(double PtValueForTop, double PtValueForHMarginBorder, bool BdrWhenAboveTopHM)
    {
        if (PtValueForTop > MaxBorderSpacing && PtValueForHMarginBorder <= MaxBorderSpacing)
        {
            return BdrWhenAboveTopHM;
        }
        return false;
    }
}
