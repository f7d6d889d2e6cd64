/*
 * Reads a section's properties from a DocumentReader into a SectionProperties object, and for some
 * elements into the Section itself. ApplySectionProperties is the entry point. It may first store
 * one attribute under key 2250. It then walks the child elements, maps each name to an index
 * through a lazily built static dictionary, and either stores a value directly or passes control
 * to a private helper. Most helpers loop while reader.jhw() holds, take each name from
 * reader.jhl(), skip nulls, match fixed names and store results under numeric attribute keys. The
 * header/footer, page-border and column readers also write to the Section's HeadersFooters,
 * PageSetup.Borders and Columns.
 */
using System.Collections.Generic;
using System.Drawing;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;

internal class SectionFormatter
{
    /// <summary>
    /// Changing this constant does not change ReadColumns or ReadDocGrid, which use the literal 20f
    /// for the same factor. For example, 72 points is 1440 twips.
    /// </summary>
    public const float TwipsPerPoint = 20f;

    /// <summary>
    /// Private, so the class is used only through its static methods.
    /// </summary>
    private SectionFormatter()
    {
    }

    /// <summary>
    /// Every parsed value lands on the chosen props object, except where a helper writes to the
    /// section directly. Names that are null or not in the lookup table are skipped, so unknown
    /// elements are passed over rather than rejected.
    /// </summary>
    internal static void ApplySectionProperties(DocumentContext4 context, Section section)
    {
        int stringKey = 15;
        _ = section.SectPr.IsDefault;
        // When context.nwz is set, values go to the object returned by FormatRevision.abwg()
        // instead of to SectPr. The as-cast gives null when that object is not a
        // SectionProperties.
        SectionProperties props;
        if (context.nwz)
        {
            props = section.SectPr.FormatRevision.abwg() as SectionProperties;
        }
        else
        {
            props = section.SectPr;
        }
        DocumentReader reader = context.__nb17ef6d19c7a5b1ee83b907c();
        // The attribute pass runs only when context.nxb() returns true. A matching name's text
        // goes through MeasureConverter.dim, and int.MinValue from it means no value, so nothing
        // is stored under 2250.
        if (context.nxb())
        {
            while (reader.jhw())
            {
                string attributeName = reader.jhl();
                if (attributeName == null || !(attributeName == BookmarkStart.b("", stringKey)))
                {
                    continue;
                }
                int measure = MeasureConverter.dim(reader.jhn());
                if (measure == int.MinValue)
                {
                    continue;
                }
                props.SetAttr(2250, measure);
            }
        }
        // The element pass runs on every call, whether or not the attribute pass ran.
        while (reader.jht(BookmarkStart.b("", stringKey)))
        {
            string elementName = reader.jhl();
            if (elementName == null)
            {
                continue;
            }
            // The table is built on the first call and kept in LookupTables.aibv, so every later
            // call reuses it. Its capacity of 24 matches the 24 entries added.
            if (LookupTables.aibv == null)
            {
                Dictionary<string, int> elementIndexes = new Dictionary<string, int>(24);
                elementIndexes.Add(BookmarkStart.b("", stringKey), 0);
                elementIndexes.Add(BookmarkStart.b("", stringKey), 1);
                elementIndexes.Add(BookmarkStart.b("", stringKey), 2);
                elementIndexes.Add(BookmarkStart.b("", stringKey), 3);
                elementIndexes.Add(BookmarkStart.b("", stringKey), 4);
                elementIndexes.Add(BookmarkStart.b("", stringKey), 5);
                elementIndexes.Add(BookmarkStart.b("", stringKey), 6);
                elementIndexes.Add(BookmarkStart.b("", stringKey), 7);
                elementIndexes.Add(BookmarkStart.b("", stringKey), 8);
                elementIndexes.Add(BookmarkStart.b("", stringKey), 9);
                elementIndexes.Add(BookmarkStart.b("", stringKey), 10);
                elementIndexes.Add(BookmarkStart.b("", stringKey), 11);
                elementIndexes.Add(BookmarkStart.b("", stringKey), 12);
                elementIndexes.Add(BookmarkStart.b("", stringKey), 13);
                elementIndexes.Add(BookmarkStart.b("", stringKey), 14);
                elementIndexes.Add(BookmarkStart.b("", stringKey), 15);
                elementIndexes.Add(BookmarkStart.b("", stringKey), 16);
                elementIndexes.Add(BookmarkStart.b("", stringKey), 17);
                elementIndexes.Add(BookmarkStart.b("", stringKey), 18);
                elementIndexes.Add(BookmarkStart.b("", stringKey), 19);
                elementIndexes.Add(BookmarkStart.b("", stringKey), 20);
                elementIndexes.Add(BookmarkStart.b("", stringKey), 21);
                elementIndexes.Add(BookmarkStart.b("", stringKey), 22);
                elementIndexes.Add(BookmarkStart.b("", stringKey), 23);
                LookupTables.aibv = elementIndexes;
            }
            int index;
            // Indexes 0, 1 and 22 are in the table but have no case below, so those elements are
            // matched and then ignored.
            if (!LookupTables.aibv.TryGetValue(elementName, out index))
            {
                continue;
            }
            switch (index)
            {
                // Both indexes route to ReadHeaderFooter, which works out the header/footer kind
                // itself from the reader.
                case 2:
                case 3:
                    ReadHeaderFooter(section, context);
                    break;
                case 4:
                    // Cases 4 and 5 differ only in the target object, agxt() or agxu(). Each
                    // passes the next name from jhl() with it.
                    DocumentLoader.ReadSectionAttribute(context, reader.jhl(), props.agxt());
                    break;
                case 5:
                    DocumentLoader.ReadSectionAttribute(context, reader.jhl(), props.agxu());
                    break;
                case 6:
                    props.SetAttr(2030, DocEnumConverter.ParseSectionBreakType(reader.ReadValue()));
                    break;
                case 7:
                    ReadPageSize(reader, props);
                    break;
                case 8:
                    ReadPageMargins(reader, props);
                    break;
                case 9:
                    ReadPaperSource(reader, props);
                    break;
                case 10:
                    // The borders are the section's PageSetup.Borders object, so border sides are
                    // written there and not into props.
                    ReadPageBorders(reader, props, section.PageSetup.Borders);
                    break;
                case 11:
                    ReadLineNumbering(reader, props);
                    break;
                case 12:
                    ReadPageNumbering(context, props);
                    break;
                case 13:
                    ReadColumns(reader, props, section);
                    break;
                case 14:
                    // Key 2390 receives the negation of the boolean that was read, so true in the
                    // source is stored as false.
                    props.SetAttr(2390, !reader.ReadBool());
                    break;
                case 15:
                    props.SetAttr(2340, DocEnumConverter.ParsePageAlignment(reader.ReadValue()));
                    break;
                case 16:
                    props.SetAttr(2100, reader.ReadBool());
                    break;
                case 17:
                    props.SetAttr(2040, reader.ReadBool());
                    break;
                case 18:
                    props.SetAttr(2440, BorderTypeNames.zox(reader.ReadValue()));
                    break;
                case 19:
                    props.SetAttr(2450, reader.ReadBool());
                    break;
                case 20:
                    props.SetAttr(2410, reader.ReadBool());
                    break;
                case 21:
                    ReadDocGrid(reader, props);
                    break;
                case 23:
                    // Unlike the other cases, this one hands the whole props object and the
                    // context to AttributeWriter.ltw.
                    AttributeWriter.ltw(props, context);
                    break;
            }
        }
    }

    /// <summary>
    /// Creates a HeaderFooter for the section, fills it from the reader's current content and
    /// registers it in section.HeadersFooters under its parsed type.
    /// </summary>
    private static void ReadHeaderFooter(Section section, DocumentContext4 context)
    {
        int stringKey = 8;
        DocumentReader reader = context.__nb17ef6d19c7a5b1ee83b907c();
        // isAlternate comes from comparing the next name with one fixed name. It is passed along
        // with the parsed text so that ParseHeaderFooterType can choose the type.
        bool isAlternate = reader.jhl() == BookmarkStart.b("", stringKey);
        HeaderFooterType type = DocEnumConverter.ParseHeaderFooterType(reader.jhm(BookmarkStart.b("", stringKey), ""), isAlternate);
        HeaderFooter headerFooter = new HeaderFooter(section, type);
        // nxb(true) and nxb(false) bracket the parsing of the container's contents. If
        // ProcessWithinContainer throws, the false call is never reached.
        context.nxb(true);
        DocumentObjectInserter.ProcessWithinContainer(context, headerFooter);
        context.nxb(false);
        // apu is called only when the lookup by headerFooter.Type, which can differ from the key
        // just assigned, finds nothing.
        section.HeadersFooters[type] = headerFooter;
        if (section.HeadersFooters[headerFooter.Type] == null)
        {
            section.apu(headerFooter, section.Body);
        }
    }

    /// <summary>
    /// The orientation is set to Portrait before any attributes are read, so Portrait stays when no
    /// orientation attribute appears. Width (2260) and height (2270) are stored only when
    /// ReadSpacingPoints returns something other than float.MaxValue, which acts as its no-value
    /// result.
    /// </summary>
    private static void ReadPageSize(DocumentReader reader, SectionProperties props)
    {
        int stringKey = 19;
        props.agvw(PageOrientation.Portrait);
        while (reader.jhw())
        {
            string attributeName = reader.jhl();
            if (attributeName == null)
            {
                continue;
            }
            if (attributeName == BookmarkStart.b("", stringKey))
            {
                float width = reader.ReadSpacingPoints();
                if (width != float.MaxValue)
                {
                    props.SetAttr(2260, width);
                }
            }
            else if (attributeName == BookmarkStart.b("", stringKey))
            {
                float height = reader.ReadSpacingPoints();
                if (height != float.MaxValue)
                {
                    props.SetAttr(2270, height);
                }
            }
            else if (attributeName == BookmarkStart.b("", stringKey))
            {
                props.SetAttr(2210, DocEnumConverter.ParsePageOrientation(reader.jhn()));
            }
            else if (attributeName == BookmarkStart.b("", stringKey))
            {
                props.SetAttr(2090, reader.jho());
            }
        }
    }

    private static void ReadPageMargins(DocumentReader reader, SectionProperties props)
    {
        int stringKey = 12;
        // Passes props its own agvv() result before the four sides and the gutter are written onto
        // that same object below.
        props.agvw(props.agvv());
        while (reader.jhw())
        {
            string attributeName = reader.jhl();
            if (attributeName == null)
            {
                continue;
            }
            // A second lazily built table, shared through LookupTables.aibw, maps seven names to
            // indexes 0 to 6.
            if (LookupTables.aibw == null)
            {
                Dictionary<string, int> attributeIndexes = new Dictionary<string, int>(7);
                attributeIndexes.Add(BookmarkStart.b("", stringKey), 0);
                attributeIndexes.Add(BookmarkStart.b("", stringKey), 1);
                attributeIndexes.Add(BookmarkStart.b("", stringKey), 2);
                attributeIndexes.Add(BookmarkStart.b("", stringKey), 3);
                attributeIndexes.Add(BookmarkStart.b("", stringKey), 4);
                attributeIndexes.Add(BookmarkStart.b("", stringKey), 5);
                attributeIndexes.Add(BookmarkStart.b("", stringKey), 6);
                LookupTables.aibw = attributeIndexes;
            }
            int index;
            if (!LookupTables.aibw.TryGetValue(attributeName, out index))
            {
                continue;
            }
            float value;
            // Indexes 0 to 3 set Top, Right, Bottom and Left, and 6 sets Gutter, all on the agvv()
            // object. Indexes 4 and 5 go through SetAttr under 2320 and 2330. A float.MaxValue
            // read leaves the earlier value in place.
            switch (index)
            {
                case 0:
                    value = reader.ReadSpacingPoints();
                    if (value != float.MaxValue)
                    {
                        props.agvv().Top = value;
                    }
                    break;
                case 1:
                    value = reader.ReadSpacingPoints();
                    if (value != float.MaxValue)
                    {
                        props.agvv().Right = value;
                    }
                    break;
                case 2:
                    value = reader.ReadSpacingPoints();
                    if (value != float.MaxValue)
                    {
                        props.agvv().Bottom = value;
                    }
                    break;
                case 3:
                    value = reader.ReadSpacingPoints();
                    if (value != float.MaxValue)
                    {
                        props.agvv().Left = value;
                    }
                    break;
                case 4:
                    value = reader.ReadSpacingPoints();
                    if (value != float.MaxValue)
                    {
                        props.SetAttr(2320, value);
                    }
                    break;
                case 5:
                    value = reader.ReadSpacingPoints();
                    if (value != float.MaxValue)
                    {
                        props.SetAttr(2330, value);
                    }
                    break;
                case 6:
                    value = reader.ReadSpacingPoints();
                    if (value != float.MaxValue)
                    {
                        props.agvv().Gutter = value;
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Two fixed names store raw jho() values under 2070 and 2080. Other names are ignored.
    /// </summary>
    private static void ReadPaperSource(DocumentReader reader, SectionProperties props)
    {
        int stringKey = 19;
        while (reader.jhw())
        {
            string attributeName = reader.jhl();
            if (attributeName == null)
            {
                continue;
            }
            if (attributeName == BookmarkStart.b("", stringKey))
            {
                props.SetAttr(2070, reader.jho());
            }
            else if (attributeName == BookmarkStart.b("", stringKey))
            {
                props.SetAttr(2080, reader.jho());
            }
        }
    }

    /// <summary>
    /// Attributes are read first and stored in props. Child elements are then read into the
    /// section's Borders object, one side per element.
    /// </summary>
    private static void ReadPageBorders(DocumentReader reader, SectionProperties props, Borders borders)
    {
        int stringKey = 4;
        while (reader.jhw())
        {
            string attributeName = reader.jhl();
            if (attributeName == null)
            {
                continue;
            }
            // Either of two names sets 2230. One fixed value stores true and another stores false,
            // while null or any other value leaves 2230 unset.
            if (attributeName == BookmarkStart.b("", stringKey) || attributeName == BookmarkStart.b("", stringKey))
            {
                string value = reader.jhn();
                if (value == null)
                {
                    continue;
                }
                if (value == BookmarkStart.b("", stringKey))
                {
                    props.SetAttr(2230, true);
                }
                else if (value == BookmarkStart.b("", stringKey))
                {
                    props.SetAttr(2230, false);
                }
            }
            else if (attributeName == BookmarkStart.b("", stringKey))
            {
                // Key 2220 receives whatever ParsePageBordersApplyType returns for the text.
                props.SetAttr(2220, DocEnumConverter.ParsePageBordersApplyType(reader.jhn()));
            }
            else if (attributeName == BookmarkStart.b("", stringKey) || attributeName == BookmarkStart.b("", stringKey))
            {
                props.SetAttr(2240, DocEnumConverter.ParsePageBorderOffsetFrom(reader.jhn()));
            }
        }
        // Each of four names fills one side (Top, Left, Bottom, Right) through ReadShadowBorder.
        // Unmatched child names are skipped.
        while (reader.jht(BookmarkStart.b("", stringKey)))
        {
            string elementName = reader.jhl();
            if (elementName == null)
            {
                continue;
            }
            if (elementName == BookmarkStart.b("", stringKey))
            {
                reader.ReadShadowBorder(borders.Top);
            }
            else if (elementName == BookmarkStart.b("", stringKey))
            {
                reader.ReadShadowBorder(borders.Left);
            }
            else if (elementName == BookmarkStart.b("", stringKey))
            {
                reader.ReadShadowBorder(borders.Bottom);
            }
            else if (elementName == BookmarkStart.b("", stringKey))
            {
                reader.ReadShadowBorder(borders.Right);
            }
        }
    }

    /// <summary>
    /// Reads line-numbering attributes into props. Two names both feed 2120.
    /// </summary>
    private static void ReadLineNumbering(DocumentReader reader, SectionProperties props)
    {
        int stringKey = 10;
        while (reader.jhw())
        {
            string attributeName = reader.jhl();
            if (attributeName == null)
            {
                continue;
            }
            if (attributeName == BookmarkStart.b("", stringKey) || attributeName == BookmarkStart.b("", stringKey))
            {
                props.SetAttr(2120, reader.jho());
            }
            else if (attributeName == BookmarkStart.b("", stringKey))
            {
                // The stored value is one higher than the value read, so 4 in the source is stored
                // as 5.
                props.SetAttr(2180, reader.jho() + 1);
            }
            else if (attributeName == BookmarkStart.b("", stringKey))
            {
                // The distance is stored under 2400 only when ReadSpacingPoints does not return
                // float.MaxValue.
                float distance = reader.ReadSpacingPoints();
                if (distance != float.MaxValue)
                {
                    props.SetAttr(2400, distance);
                }
            }
            else if (attributeName == BookmarkStart.b("", stringKey))
            {
                props.SetAttr(2110, DocEnumConverter.ParseLineNumberingRestartMode(reader.jhn()));
            }
        }
    }

    /// <summary>
    /// Takes the context instead of a reader because it also calls context.nxb(), whose result is
    /// discarded here.
    /// </summary>
    private static void ReadPageNumbering(DocumentContext4 context, SectionProperties props)
    {
        int stringKey = 5;
        DocumentReader reader = context.__nb17ef6d19c7a5b1ee83b907c();
        while (reader.jhw())
        {
            string attributeName = reader.jhl();
            if (attributeName == null)
            {
                continue;
            }
            if (attributeName == BookmarkStart.b("", stringKey))
            {
                context.nxb();
                props.agvw((PageNumberStyle)BorderTypeNames.zow(reader.jhn()));
            }
            else if (attributeName == BookmarkStart.b("", stringKey))
            {
                // The agwq value and agwd(true) always go together, so the flag is set whenever
                // this attribute is present.
                props.agwq(reader.jho());
                props.agwd(true);
            }
            else if (attributeName == BookmarkStart.b("", stringKey) || attributeName == BookmarkStart.b("", stringKey))
            {
                props.agwb(reader.jho());
            }
            else if (attributeName == BookmarkStart.b("", stringKey) || attributeName == BookmarkStart.b("", stringKey))
            {
                props.agvw(DocEnumConverter.ParseTabAlignment(reader.jhn()));
            }
        }
    }

    /// <summary>
    /// Reads column settings into props and either stores explicit child columns or builds
    /// equal-width columns from the page geometry.
    /// </summary>
    private static void ReadColumns(DocumentReader reader, SectionProperties props, Section section)
    {
        int stringKey = 15;
        while (reader.jhw())
        {
            string attributeName = reader.jhl();
            if (attributeName == null)
            {
                continue;
            }
            if (attributeName == BookmarkStart.b("", stringKey))
            {
                props.SetAttr(2350, reader.jho());
            }
            else if (attributeName == BookmarkStart.b("", stringKey))
            {
                // Keys 2060 and 2360 both come from ReadShadowFlag, and 2370 comes from
                // ReadRightMarginRaw.
                props.SetAttr(2060, reader.ReadShadowFlag());
            }
            else if (attributeName == BookmarkStart.b("", stringKey))
            {
                props.SetAttr(2370, reader.ReadRightMarginRaw());
            }
            else if (attributeName == BookmarkStart.b("", stringKey))
            {
                props.SetAttr(2360, reader.ReadShadowFlag());
            }
        }
        // Explicit child columns win: when at least one is read, the collection is stored under
        // 2380 and the computed layout below is skipped.
        ColumnCollection columns = new ColumnCollection(section);
        while (reader.jht(BookmarkStart.b("", stringKey)))
        {
            string elementName = reader.jhl();
            if (elementName == null)
            {
                continue;
            }
            if (elementName == BookmarkStart.b("", stringKey))
            {
                columns.Add(ReadColumn(reader));
            }
        }
        if (columns.Count > 0)
        {
            props.SetAttr(2380, columns);
            return;
        }
        // This fallback reads geometry from section.PageSetup, not from props, and scales points
        // by 20 so that agxm() can be mixed in without conversion.
        SizeF pageSize = section.PageSetup.PageSize;
        float pageWidth = pageSize.Width * 20f;
        float leftMargin = section.PageSetup.Margins.Left * 20f;
        float rightMargin = section.PageSetup.Margins.Right * 20f;
        float gutter = section.PageSetup.Margins.Gutter * 20f;
        // Space is taken from the page width once between each pair of columns, then the rest is
        // split evenly. For example, with width 612, margins of 72 each, no gutter, agxm() of 720
        // and two columns: (12240 - 1440 - 1440 - 720 - 0) / 2 = 4320.
        float columnWidth = (pageWidth - leftMargin - rightMargin - props.agxm() * (props.agxk() - 1) - gutter) / props.agxk();
        for (int i = 0; i < props.agxk(); i++)
        {
            // Continuing that example, each column gets Space 36 and Width 216. The columns go
            // into section.Columns directly, and when agxk() is zero or less the loop adds none.
            Column column = new Column(reader.Document);
            column.Space = props.agxm() / 20f;
            column.Width = columnWidth / 20f;
            section.Columns.Add(column);
        }
    }

    /// <summary>
    /// Width and Space of the new Column are overwritten only when ReadSpacingPoints does not
    /// return float.MaxValue. Otherwise the Column's constructor values remain.
    /// </summary>
    private static Column ReadColumn(DocumentReader reader)
    {
        int stringKey = 14;
        Column column = new Column(reader.Document);
        while (reader.jhw())
        {
            string attributeName = reader.jhl();
            if (attributeName == null)
            {
                continue;
            }
            if (attributeName == BookmarkStart.b("", stringKey))
            {
                float width = reader.ReadSpacingPoints();
                if (width != float.MaxValue)
                {
                    column.Width = width;
                }
            }
            else if (attributeName == BookmarkStart.b("", stringKey))
            {
                float space = reader.ReadSpacingPoints();
                if (space != float.MaxValue)
                {
                    column.Space = space;
                }
            }
        }
        return column;
    }

    /// <summary>
    /// Reads document-grid attributes into props. Pairs of alternative names feed 2170 and 2420.
    /// </summary>
    private static void ReadDocGrid(DocumentReader reader, SectionProperties props)
    {
        int stringKey = 11;
        while (reader.jhw())
        {
            string attributeName = reader.jhl();
            if (attributeName == null)
            {
                continue;
            }
            if (attributeName == BookmarkStart.b("", stringKey))
            {
                GridPitchType pitchType = DocEnumConverter.ParseGridPitchType(reader.jhn());
                // The parsed GridPitchType is stored as its int value, not as the enum.
                props.SetAttr(2430, (int)pitchType);
            }
            else if (attributeName == BookmarkStart.b("", stringKey) || attributeName == BookmarkStart.b("", stringKey))
            {
                // The value read is divided by 20 before it is stored, so 360 becomes 18.
                props.SetAttr(2170, reader.jho() / 20f);
            }
            else if (attributeName == BookmarkStart.b("", stringKey) || attributeName == BookmarkStart.b("", stringKey))
            {
                // Unlike 2170, key 2420 stores the value read without scaling.
                props.SetAttr(2420, reader.jho());
            }
        }
    }
}
