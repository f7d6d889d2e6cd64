/*
 * Reads a section's properties element from WordprocessingML into a Section, in the 2003 layout of
 * the format. ReadSection2003 is the entry point: it reads the element's attributes, then walks
 * its child elements and passes each known one to a private helper for headers and footers, page
 * size, margins, paper source, borders, line numbering, page numbering, columns or document grid.
 * Most values go through SetAttr on an AttributeWriter with integer keys, but some helpers write
 * straight into the Section or its page setup. Two name-to-index tables are built on first use and
 * kept in static LookupTables fields, so later calls reuse them.
 */
using System.Collections.Generic;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Collections;

/// <summary>
/// Holds only static helpers; the private constructor below keeps it from being instantiated.
/// </summary>
class Section_Convert2007
{
    /// <summary>
    /// A point is 20 twips, the factor the column and grid code uses when it converts between twips
    /// and points.
    /// </summary>
    public const float TwipsPerPoint = 20f;

    private Section_Convert2007()
    {
    }

    /// <summary>
    /// Reads the current section properties element, with the reader placed on it, and applies
    /// every recognised attribute and child element to doc. The matching helper consumes each child
    /// before the loop moves on to the next one.
    /// </summary>
    internal static void ReadSection2003(WordprocessingMLReaderContext reader, Section doc)
    {
        // When a revision is being read, values go into the format held by the section's format
        // revision instead of the live SectPr, so the same parsing code fills either target.
        AttributeWriter sectPr = reader.IsReadingRevision
            ? doc.SectPr.FormatRevision.GetFormat() as AttributeWriter
            : doc.SectPr;
        FieldContext context = reader.GetContext();
        if (reader.ReadAttributes())
        {
            while (context.MoveToNextAttribute())
            {
                string attributeName = context.LocalName();
                if (attributeName == null || attributeName != BookmarkStart.b("", 5))
                {
                    continue;
                }
                // ParseInt gives int.MinValue for text it cannot parse, so such an attribute is
                // skipped and leaves any earlier value in place.
                int value = NumberingHelper.ParseInt(context.Value());
                if (value != int.MinValue)
                {
                    sectPr.SetAttr(2250, value);
                }
            }
        }
        while (context.ReadToNextChild(BookmarkStart.b("", 5)))
        {
            string elementName = context.LocalName();
            if (elementName == null)
            {
                continue;
            }
            // The table is built once and then shared by every later call through the static
            // field; each element name maps to the case index used in the switch below.
            if (LookupTables.SectionPropertyKeys == null)
            {
                Dictionary<string, int> keys = new Dictionary<string, int>(24);
                keys.Add(BookmarkStart.b("", 5), 0);
                keys.Add(BookmarkStart.b("", 5), 1);
                keys.Add(BookmarkStart.b("", 5), 2);
                keys.Add(BookmarkStart.b("", 5), 3);
                keys.Add(BookmarkStart.b("", 5), 4);
                keys.Add(BookmarkStart.b("", 5), 5);
                keys.Add(BookmarkStart.b("", 5), 6);
                keys.Add(BookmarkStart.b("", 5), 7);
                keys.Add(BookmarkStart.b("", 5), 8);
                keys.Add(BookmarkStart.b("", 5), 9);
                keys.Add(BookmarkStart.b("", 5), 10);
                keys.Add(BookmarkStart.b("", 5), 11);
                keys.Add(BookmarkStart.b("", 5), 12);
                keys.Add(BookmarkStart.b("", 5), 13);
                keys.Add(BookmarkStart.b("", 5), 14);
                keys.Add(BookmarkStart.b("", 5), 15);
                keys.Add(BookmarkStart.b("", 5), 16);
                keys.Add(BookmarkStart.b("", 5), 17);
                keys.Add(BookmarkStart.b("", 5), 18);
                keys.Add(BookmarkStart.b("", 5), 19);
                keys.Add(BookmarkStart.b("", 5), 20);
                keys.Add(BookmarkStart.b("", 5), 21);
                keys.Add(BookmarkStart.b("", 5), 22);
                keys.Add(BookmarkStart.b("", 5), 23);
                LookupTables.SectionPropertyKeys = keys;
            }
            int index;
            // Child elements whose names are not in the table are skipped without any change to
            // the section.
            if (!LookupTables.SectionPropertyKeys.TryGetValue(elementName, out index))
            {
                continue;
            }
            // Indices 0, 1 and 22 are in the table but have no case, so those elements are matched
            // and then ignored.
            switch (index)
            {
                // Both header and footer elements go to one reader, which tells them apart by the
                // element's local name.
                case 2:
                case 3:
                    ReadSectionHeaderFooter(doc, reader);
                    break;

                case 4:
                    // The current element name is passed on so the format applier knows which note
                    // element it is reading.
                    FormatApplier.ApplyFormat(reader, context.LocalName(), sectPr.FootnoteFormat());
                    break;

                case 5:
                    FormatApplier.ApplyFormat(reader, context.LocalName(), sectPr.EndnoteFormat());
                    break;

                case 6:
                    sectPr.SetAttr(2030, EnumConverter.ToVerticalAlignment(context.ReadVal()));
                    break;

                case 7:
                    ReadSectionPageSize(context, sectPr);
                    break;

                case 8:
                    ReadSectionPageMargins(context, sectPr);
                    break;

                case 9:
                    ReadSectionPaperSource(context, sectPr);
                    break;

                case 10:
                    ReadSectionPageBorders(context, sectPr, doc.PageSetup.Borders);
                    break;

                case 11:
                    ReadSectionLineNumberingRestartMode(context, sectPr);
                    break;

                case 12:
                    ReadSectionPageNumberType(reader, sectPr);
                    break;

                case 13:
                    ReadSectionColumns(context, sectPr, doc);
                    break;

                case 14:
                    // The stored flag is the negation of the on/off value read, so an element that
                    // reads as on stores false.
                    sectPr.SetAttr(2390, !context.ReadOnOff());
                    break;

                case 15:
                    sectPr.SetAttr(2340, EnumConverter.ToSectionBreakType(context.ReadVal()));
                    break;

                case 16:
                    sectPr.SetAttr(2100, context.ReadOnOff());
                    break;

                case 17:
                    sectPr.SetAttr(2040, context.ReadOnOff());
                    break;

                case 18:
                    sectPr.SetAttr(2440, NumberStyleConverter.ToTextDirection(context.ReadVal()));
                    break;

                case 19:
                    sectPr.SetAttr(2450, context.ReadOnOff());
                    break;

                case 20:
                    sectPr.SetAttr(2410, context.ReadOnOff());
                    break;

                case 21:
                    ReadSectionDocGrid(context, sectPr);
                    break;

                case 23:
                    // Revision information for the section goes to its own reader, which works
                    // with the same target sectPr.
                    SectionChangeReader.Read(sectPr, reader);
                    break;
            }
        }
    }

    /// <summary>
    /// Builds a HeaderFooter of the type given by the element's attribute and fills it from the
    /// element's content. The header flag is decided by comparing the local name, and an empty
    /// attribute value is passed to the converter when the attribute is absent.
    /// </summary>
    private static void ReadSectionHeaderFooter(Section section, WordprocessingMLReaderContext reader)
    {
        FieldContext context = reader.GetContext();
        bool isHeader = context.LocalName() == BookmarkStart.b("䤀䱦", 14);
        HeaderFooterType hfType = EnumConverter.ToHeaderFooterType(context.GetAttribute(BookmarkStart.b("", 14), ""), isHeader);
        HeaderFooter headerFooter = new HeaderFooter(section, hfType);
        // Nested elements are skipped only while the header or footer content is read, and the
        // flag is reset right after so that parsing of the rest of the section is not affected.
        reader.SetSkipNestedElements(true);
        ObjectFormatter.Read(reader, headerFooter);
        reader.SetSkipNestedElements(false);
        // The new object goes into the section's collection under its type, so a second element of
        // the same type takes the first one's place.
        section.HeadersFooters[hfType] = headerFooter;
        if (section.HeadersFooters[headerFooter.Type] == null)
        {
            section.InsertChildBefore(headerFooter, section.Body);
        }
    }

    /// <summary>
    /// Reads page width, height, orientation and one integer attribute from the page size element.
    /// </summary>
    private static void ReadSectionPageSize(FieldContext context, AttributeWriter sectPr)
    {
        // Orientation is reset to portrait first, so a section whose element has no orientation
        // attribute ends up portrait rather than keeping an earlier value.
        sectPr.SetOrientation(PageOrientation.Portrait);
        while (context.MoveToNextAttribute())
        {
            string name = context.LocalName();
            if (name == null)
            {
                continue;
            }
            if (name == BookmarkStart.b("", 9))
            {
                float width = context.ValueAsPoints();
                // ValueAsPoints gives float.MaxValue when the value cannot be converted, and then
                // the stored size is left as it was.
                if (width != float.MaxValue)
                {
                    sectPr.SetAttr(2260, width);
                }
            }
            else if (name == BookmarkStart.b("", 9))
            {
                float height = context.ValueAsPoints();
                if (height != float.MaxValue)
                {
                    sectPr.SetAttr(2270, height);
                }
            }
            else if (name == BookmarkStart.b("", 9))
            {
                sectPr.SetAttr(2210, EnumConverter.ToPageOrientation(context.Value()));
            }
            else if (name == BookmarkStart.b("", 9))
            {
                sectPr.SetAttr(2090, context.ValueAsInt());
            }
        }
    }

    /// <summary>
    /// Reads page margins, header and footer distances and gutter, all as points, from the margins
    /// element's attributes.
    /// </summary>
    private static void ReadSectionPageMargins(FieldContext context, AttributeWriter sectPr)
    {
        sectPr.SetMargins(sectPr.GetMargins());
        while (context.MoveToNextAttribute())
        {
            string name = context.LocalName();
            if (name == null)
            {
                continue;
            }
            // Like the section table, this seven-entry table is built on the first call and reused
            // afterwards.
            if (LookupTables.PageMarginKeys == null)
            {
                Dictionary<string, int> keys = new Dictionary<string, int>(7);
                keys.Add(BookmarkStart.b("", 11), 0);
                keys.Add(BookmarkStart.b("", 11), 1);
                keys.Add(BookmarkStart.b("", 11), 2);
                keys.Add(BookmarkStart.b("", 11), 3);
                keys.Add(BookmarkStart.b("", 11), 4);
                keys.Add(BookmarkStart.b("", 11), 5);
                keys.Add(BookmarkStart.b("", 11), 6);
                LookupTables.PageMarginKeys = keys;
            }
            int index;
            if (!LookupTables.PageMarginKeys.TryGetValue(name, out index))
            {
                continue;
            }
            // The conversion is done once for every known attribute, and a value that fails
            // conversion (float.MaxValue) skips the attribute before the switch.
            float value = context.ValueAsPoints();
            if (value == float.MaxValue)
            {
                continue;
            }
            switch (index)
            {
                // Indices 0 to 3 and 6 set fields on the margins object, while 4 and 5 are stored
                // as separate attributes.
                case 0:
                    sectPr.GetMargins().Top = value;
                    break;
                case 1:
                    sectPr.GetMargins().Right = value;
                    break;
                case 2:
                    sectPr.GetMargins().Bottom = value;
                    break;
                case 3:
                    sectPr.GetMargins().Left = value;
                    break;
                case 4:
                    sectPr.SetAttr(2320, value);
                    break;
                case 5:
                    sectPr.SetAttr(2330, value);
                    break;
                case 6:
                    sectPr.GetMargins().Gutter = value;
                    break;
            }
        }
    }

    /// <summary>
    /// Reads two integer paper tray attributes; any other attribute is ignored.
    /// </summary>
    private static void ReadSectionPaperSource(FieldContext context, AttributeWriter sectPr)
    {
        while (context.MoveToNextAttribute())
        {
            string name = context.LocalName();
            if (name == null)
            {
                continue;
            }
            if (name == BookmarkStart.b("", 13))
            {
                sectPr.SetAttr(2070, context.ValueAsInt());
            }
            else if (name == BookmarkStart.b("", 13))
            {
                sectPr.SetAttr(2080, context.ValueAsInt());
            }
        }
    }

    /// <summary>
    /// Reads page border settings, first from the element's attributes into sectPr and then from
    /// its child elements into the given Borders object. The caller takes that object from the
    /// section's page setup, so the four borders are written there and not through sectPr.
    /// </summary>
    private static void ReadSectionPageBorders(FieldContext context, AttributeWriter sectPr, Borders borders)
    {
        while (context.MoveToNextAttribute())
        {
            string name = context.LocalName();
            if (name == null)
            {
                continue;
            }
            // Two attribute names share this branch; only two exact values change the flag, and
            // any other value leaves it as it was.
            if (name == BookmarkStart.b("", 12) || name == BookmarkStart.b("", 12))
            {
                string value = context.Value();
                if (value == null)
                {
                    continue;
                }
                if (value == BookmarkStart.b("", 12))
                {
                    sectPr.SetAttr(2230, true);
                }
                else if (value == BookmarkStart.b("", 12))
                {
                    sectPr.SetAttr(2230, false);
                }
            }
            else if (name == BookmarkStart.b("", 12))
            {
                sectPr.SetAttr(2220, EnumConverter.ToBorderZOrder(context.Value()));
            }
            else if (name == BookmarkStart.b("", 12) || name == BookmarkStart.b("", 12))
            {
                sectPr.SetAttr(2240, EnumConverter.ToBorderDisplay(context.Value()));
            }
        }
        // Each matching child element fills one side's border; children with other names are
        // passed over.
        while (context.ReadToNextChild(BookmarkStart.b("", 12)))
        {
            string name = context.LocalName();
            if (name == null)
            {
                continue;
            }
            if (name == BookmarkStart.b("", 12))
            {
                context.ReadBorder(borders.Top);
            }
            else if (name == BookmarkStart.b("", 12))
            {
                context.ReadBorder(borders.Left);
            }
            else if (name == BookmarkStart.b("", 12))
            {
                context.ReadBorder(borders.Bottom);
            }
            else if (name == BookmarkStart.b("", 12))
            {
                context.ReadBorder(borders.Right);
            }
        }
    }

    /// <summary>
    /// Reads column settings. When explicit column children exist they are stored as one
    /// collection; otherwise the configured number of equal-width columns is computed from the page
    /// setup.
    /// </summary>
    private static void ReadSectionColumns(FieldContext context, AttributeWriter sectPr, Section section)
    {
        while (context.MoveToNextAttribute())
        {
            string name = context.LocalName();
            if (name == null)
            {
                continue;
            }
            if (name == BookmarkStart.b("", 1))
            {
                sectPr.SetAttr(2350, context.ValueAsInt());
            }
            else if (name == BookmarkStart.b("", 1))
            {
                sectPr.SetAttr(2060, context.ValueAsBool());
            }
            else if (name == BookmarkStart.b("", 1))
            {
                sectPr.SetAttr(2370, context.ValueAsTwips());
            }
            else if (name == BookmarkStart.b("", 1))
            {
                sectPr.SetAttr(2360, context.ValueAsBool());
            }
        }
        // The collection is bound to the section but is only stored when at least one column child
        // was read.
        ColumnCollection columnCollection = new ColumnCollection(section);
        while (context.ReadToNextChild(BookmarkStart.b("", 1)))
        {
            string name = context.LocalName();
            if (name != null && name == BookmarkStart.b("", 1))
            {
                columnCollection.Add(ReadSectionColumnCollection(context));
            }
        }
        // Explicit columns take priority, and the return skips the equal-width calculation below.
        if (columnCollection.Count > 0)
        {
            sectPr.SetAttr(2380, columnCollection);
            return;
        }
        // Page width and margins are in points and are scaled by 20 into twips, the unit that
        // ColumnSpacing uses here; for example a 612 pt page, 72 pt left and right margins, no
        // gutter, 720 twips spacing and 2 columns give (12240 - 1440 - 1440 - 720 - 0) / 2 = 4320
        // twips, so each column is 216 pt wide with 36 pt of space.
        SizeF pageSize = section.PageSetup.PageSize;
        float val1 = pageSize.Width * 20f;
        float val2 = section.PageSetup.Margins.Left * 20f;
        float val3 = section.PageSetup.Margins.Right * 20f;
        float val4 = section.PageSetup.Margins.Gutter * 20f;
        // The spacing is subtracted once for each gap between columns, that is count minus one
        // times, before the rest is shared equally.
        float num = (val1 - val2 - val3 - sectPr.ColumnSpacing() * (sectPr.ColumnCount() - 1) - val4) / sectPr.ColumnCount();
        // With a column count of zero the loop does not run, so no columns are added and the
        // quotient above is never used.
        for (int i = 0; i < sectPr.ColumnCount(); i++)
        {
            // Generated columns go straight into section.Columns, and each gets the same width and
            // space, converted back from twips to points.
            Column column = new Column(context.GetDocument());
            column.Space = sectPr.ColumnSpacing() / 20f;
            column.Width = num / 20f;
            section.Columns.Add(column);
        }
    }

    /// <summary>
    /// Builds one Column from a column child's attributes; a width or space that fails conversion
    /// (float.MaxValue) keeps the new column's default.
    /// </summary>
    private static Column ReadSectionColumnCollection(FieldContext context)
    {
        Column column = new Column(context.GetDocument());
        while (context.MoveToNextAttribute())
        {
            string name = context.LocalName();
            if (name == null)
            {
                continue;
            }
            if (name == BookmarkStart.b("", 13))
            {
                float dWidth = context.ValueAsPoints();
                if (dWidth != float.MaxValue)
                {
                    column.Width = dWidth;
                }
            }
            else if (name == BookmarkStart.b("", 13))
            {
                float dSpace = context.ValueAsPoints();
                if (dSpace != float.MaxValue)
                {
                    column.Space = dSpace;
                }
            }
        }
        return column;
    }

    /// <summary>
    /// Reads line numbering attributes: two integers, a distance in points and a restart mode.
    /// </summary>
    private static void ReadSectionLineNumberingRestartMode(FieldContext context, AttributeWriter sectPr)
    {
        while (context.MoveToNextAttribute())
        {
            string name = context.LocalName();
            if (name == null)
            {
                continue;
            }
            if (name == BookmarkStart.b("", 0) || name == BookmarkStart.b("", 0))
            {
                sectPr.SetAttr(2120, context.ValueAsInt());
            }
            else if (name == BookmarkStart.b("", 0))
            {
                // The stored value is one more than the integer read, so an attribute value of 0
                // is stored as 1.
                sectPr.SetAttr(2180, context.ValueAsInt() + 1);
            }
            else if (name == BookmarkStart.b("", 0))
            {
                float distance = context.ValueAsPoints();
                if (distance != float.MaxValue)
                {
                    sectPr.SetAttr(2400, distance);
                }
            }
            else if (name == BookmarkStart.b("", 0))
            {
                sectPr.SetAttr(2110, EnumConverter.ToLineNumberRestart(context.Value()));
            }
        }
    }

    /// <summary>
    /// Reads page numbering attributes: number style, starting number, chapter heading level and
    /// chapter separator.
    /// </summary>
    private static void ReadSectionPageNumberType(WordprocessingMLReaderContext reader, AttributeWriter sectPr)
    {
        FieldContext context = reader.GetContext();
        while (context.MoveToNextAttribute())
        {
            string name = context.LocalName();
            if (name == null)
            {
                continue;
            }
            if (name == BookmarkStart.b("", 13))
            {
                // The reader's attributes are read once more before the style value is taken from
                // the context.
                reader.ReadAttributes();
                sectPr.SetPageNumberStyle((PageNumberStyle)NumberStyleConverter.ToPageNumberStyle(context.Value()));
            }
            else if (name == BookmarkStart.b("", 13))
            {
                // A starting number also turns on restart of page numbering, so any section that
                // names a start restarts its numbering.
                sectPr.SetStartingPageNumber(context.ValueAsInt());
                sectPr.SetRestartPageNumbering(true);
            }
            else if (name == BookmarkStart.b("", 13) || name == BookmarkStart.b("", 13))
            {
                sectPr.SetChapterHeadingLevel(context.ValueAsInt());
            }
            else if (name == BookmarkStart.b("", 13) || name == BookmarkStart.b("", 13))
            {
                sectPr.SetChapterSeparator(EnumConverter.ToChapterSeparator(context.Value()));
            }
        }
    }

    /// <summary>
    /// Reads the document grid's type, pitch and a character-count value.
    /// </summary>
    private static void ReadSectionDocGrid(FieldContext context, AttributeWriter sectPr)
    {
        while (context.MoveToNextAttribute())
        {
            string name = context.LocalName();
            if (name == null)
            {
                continue;
            }
            if (name == BookmarkStart.b("", 18))
            {
                GridPitchType gridType = EnumConverter.ToGridPitchType(context.Value());
                // The grid type is stored as its integer value, not as the enum.
                sectPr.SetAttr(2430, (int)gridType);
            }
            else if (name == BookmarkStart.b("", 18) || name == BookmarkStart.b("", 18))
            {
                // The integer read is divided by 20 to turn twips into points, so a value of 360
                // is stored as 18.
                sectPr.SetAttr(2170, context.ValueAsInt() / 20f);
            }
            else if (name == BookmarkStart.b("", 18) || name == BookmarkStart.b("", 18))
            {
                sectPr.SetAttr(2420, context.ValueAsInt());
            }
        }
    }
}
