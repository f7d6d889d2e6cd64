/*
 * Reads one section's layout settings from the builder's attribute reader and stores them on the
 * section's properties through numbered SetAttr calls or through the section's own page setup
 * objects. WriteSection is the entry point: it first scans the current element's attributes, then
 * walks its child elements, maps each child name to a number through a lazily built table, and
 * sends each known number to a matching private reader such as ReadPageSize, ReadPageMargins,
 * ReadColumns or ReadDocumentGrid. Each of those readers loops over the reader's attributes
 * itself, so it consumes the element it is called on. ReadHeaderFooter instead builds a
 * HeaderFooter, fills it through ObjectInserter with the builder in a temporary mode, and stores
 * it on the section.
 */
using System;
using System.Collections.Generic;
using WelriTec.Documents;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Fields;
using WelriTec.Formatting;

internal class ParagraphRunHelper
{
    /// <summary>
    /// Ratio of twentieths of a point to one point; ReadColumns applies the same factor of 20 as a
    /// literal.
    /// </summary>
    public const float TwipsPerPoint = 20f;

    /// <summary>
    /// The private constructor stops instances from being made; every member is static and called
    /// through the class.
    /// </summary>
    private ParagraphRunHelper()
    {
    }

    internal static void WriteSection(DocumentBuilder builder, Section section)
    {
        // The locals are declared up front and reused by both loops; elementId receives the table
        // lookup result for each child element.
        SectionProperties props = null;
        AttributeReader reader = null;
        int rsid = 0;
        string text = null, elementName = null;
        int elementId = 0;

        // When nwe is set, attributes are written to the object that abvj returns from the
        // section's format revision, cast to SectionProperties; otherwise they go straight to the
        // section's own SectPr.
        if (builder.nwe)
        {
            props = (section.SectPr.FormatRevision.abvj() as SectionProperties);
        }
        else
        {
            props = section.SectPr;
        }
        // This reader is shared with the helper methods below, so each helper moves the same
        // reader forward and WriteSection carries on from where it stopped.
        reader = builder.__nb17ef6d19c7a5b1ee83b907c();

        // The attribute pass runs only when nwg() returns true; only attributes named "soc1" are
        // used, and every other name is skipped.
        if (builder.nwg())
        {
            while (reader.jhb())
            {
                if ((text = reader.jgq()) == null || text != "soc1")
                {
                    continue;
                }
                // ParseHexWord signals an unreadable value with int.MinValue, which is filtered
                // out so attribute 2250 keeps its earlier value.
                rsid = ByteReader2.ParseHexWord(reader.jgs());
                if (rsid != int.MinValue)
                {
                    props.SetAttr(2250, rsid);
                }
            }
        }

        // Child elements are read until jgy("ibi1") returns false; a child whose name is null or
        // absent from the table is skipped without consuming anything extra.
        while (reader.jgy("ibi1"))
        {
            if ((elementName = reader.jgq()) == null)
            {
                continue;
            }
            // The name table is built on the first call and kept in a static field, so later
            // sections reuse the same dictionary.
            if (LookupTables.aiaz == null)
            {
                LookupTables.aiaz = new Dictionary<string, int> {
                {"Roman", 0}, {"Swiss", 1}, {"Modern", 2}, {"Script", 3}, {"Decorative", 4},
                {"False",5},{"Morder",6},{"Decorator",7},{"system",8},{"Times New Roman",9},
                {"Times",10},{"Sylfaen",11},{"Tahoma",12},{"Verdana",13},{"Arial",14},
                {"Bodoni",15},{"Calibri",16},{"Comic Sans MS",17},{"Garamond", 18},
                {"Book Antiqua",19},{"Courier New",20},{"Rockwell",21},{"MS Sans Serif",22},
                {"Georgia", 23}};
            }
            // TryGetValue sets elementId to 0 on a miss, but the continue skips the switch in that
            // case; table entries 0, 1 and 22 have no case below and also fall through with no
            // effect.
            if (!LookupTables.aiaz.TryGetValue(elementName, out elementId))
            {
                continue;
            }

            switch (elementId)
            {
                // Two different table entries lead to the same header/footer reader.
                case 2:
                case 3:
                    ReadHeaderFooter(section, builder);
                    break;
                case 4:
                    // Cases 4 and 5 pass the next name read from the reader and a FormatBase taken
                    // from props (agwx or agww) to the shared format attribute reader.
                    DocumentSettingsReader.ReadFormatAttribute(builder, reader.jgq(), (FormatBase)props.agwx());
                    break;
                case 5:
                    DocumentSettingsReader.ReadFormatAttribute(builder, reader.jgq(), (FormatBase)props.agww());
                    break;
                case 6:
                    props.SetAttr(2030, AttributeConverter2.hvi(reader.jjd()));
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
                    ReadPageBorders(reader, props, section.PageSetup.Borders);
                    break;
                case 11:
                    ReadLineNumbering(reader, props);
                    break;
                case 12:
                    ReadPageNumbering(builder, props);
                    break;
                case 13:
                    ReadColumns(reader, props, section);
                    break;
                case 14:
                    // The stored value is the negation of what jjg returns.
                    props.SetAttr(2390, !reader.jjg());
                    break;
                case 15:
                    props.SetAttr(2340, AttributeConverter2.ParsePageAlignment(reader.jjd()));
                    break;
                case 16:
                    props.SetAttr(2100, reader.jjg());
                    break;
                case 17:
                    props.SetAttr(2040, reader.jjg());
                    break;
                case 18:
                    props.SetAttr(2440, BorderTypeConverter.zoc(reader.jjd()));
                    break;
                case 19:
                    props.SetAttr(2450, reader.jjg());
                    break;
                case 20:
                    props.SetAttr(2410, reader.jjg());
                    break;
                case 21:
                    ReadDocumentGrid(reader, props);
                    break;
                case 23:
                    // Case 23 hands the whole properties object and builder to CellLayoutApplier
                    // instead of reading a value here.
                    CellLayoutApplier.ltb(props, builder);
                    break;
            }
        }
    }

    /// <summary>
    /// Builds a HeaderFooter for the section from the current element and registers it under its
    /// parsed type.
    /// </summary>
    private static void ReadHeaderFooter(Section section, DocumentBuilder builder)
    {
        AttributeReader reader = null;
        bool isFooter;
        HeaderFooterType type;
        HeaderFooter headerFooter;

        reader = builder.__nb17ef6d19c7a5b1ee83b907c();
        // isFooter is true only when the current name is exactly "footnotes"; it is passed to the
        // type parser together with the "type" attribute, which defaults to an empty string when
        // missing.
        isFooter = reader.jgq() == "footnotes";
        type = AttributeConverter2.hvi(reader.jgr("type", ""), isFooter);
        headerFooter = new HeaderFooter(section, type);

        // The builder flag is switched on only while ObjectInserter fills the new header/footer
        // and is switched back off right after, so content read afterwards is not handled in that
        // mode.
        builder.nwg(true);
        ObjectInserter.pmw(builder, headerFooter);
        builder.nwg(false);

        // Assigning by type replaces any header/footer already stored for that type in this
        // section.
        section.HeadersFooters[type] = headerFooter;
        if (section.HeadersFooters[headerFooter.Type] == null)
        {
            section.apo(headerFooter, section.Body);
        }
    }
    private static void ReadPageSize(AttributeReader reader, SectionProperties props)
    {
        float width, height;
        string text;

        // Orientation is reset to Portrait before the attributes are read, so an element that
        // gives no orientation attribute still ends up with a defined value.
        props.aguz(PageOrientation.Portrait);
        while (reader.jhb())
        {
            if ((text = reader.jgq()) == null)
            {
                continue;
            }

            switch (text)
            {
                case "topmargin":
                    // jka returns float.MaxValue when no number can be read; such values are
                    // skipped, leaving attributes 2260 and 2270 unchanged.
                    if ((width = reader.jka()) != float.MaxValue)
                    {
                        props.SetAttr(2260, width);
                    }
                    break;
                case "leftmargin":
                    if ((height = reader.jka()) != float.MaxValue)
                    {
                        props.SetAttr(2270, height);
                    }
                    break;
                case "anchory":
                    props.SetAttr(2210, AttributeConverter2.ParsePageOrientation(reader.jgs()));
                    break;
                case "hasanchor":
                    props.SetAttr(2090, reader.jgt());
                    break;
            }
        }
    }
    private static void ReadPageMargins(AttributeReader reader, SectionProperties props)
    {
        float top, right, bottom, left, headerDistance, footerDistance, gutter;
        string text;
        int id;

        // The current margins object from aguy is passed through aguz before any attribute is
        // read, and each margin case then edits that object in place.
        props.aguz(props.aguy());
        while (reader.jhb())
        {
            if ((text = reader.jgq()) == null)
            {
                continue;
            }

            // As in WriteSection, the name table is created once and cached; names outside it are
            // ignored.
            if (LookupTables.aiba == null)
            {
                LookupTables.aiba = new Dictionary<string, int> {
                {"top", 0}, {"left", 1}, {"bottom", 2}, {"right", 3},
                {"gutter", 4},{"header", 5}, {"footer", 6}};
            }

            if (!LookupTables.aiba.TryGetValue(text, out id))
            {
                continue;
            }

            // Each table number selects either a field on the margins object or a numbered
            // attribute, and every numeric case skips the float.MaxValue result that means no
            // value was read.
            switch (id)
            {
                case 0:
                    if ((top = reader.jka()) != float.MaxValue)
                    {
                        props.aguy().Top = top;
                    }
                    break;
                case 1:
                    if ((right = reader.jka()) != float.MaxValue)
                    {
                        props.aguy().Right = right;
                    }
                    break;
                case 2:
                    if ((bottom = reader.jka()) != float.MaxValue)
                    {
                        props.aguy().Bottom = bottom;
                    }
                    break;
                case 3:
                    if ((left = reader.jka()) != float.MaxValue)
                    {
                        props.aguy().Left = left;
                    }
                    break;
                case 4:
                    if ((headerDistance = reader.jka()) != float.MaxValue)
                    {
                        props.SetAttr(2320, headerDistance);
                    }
                    break;
                case 5:
                    if ((footerDistance = reader.jka()) != float.MaxValue)
                    {
                        props.SetAttr(2330, footerDistance);
                    }
                    break;
                case 6:
                    if ((gutter = reader.jka()) != float.MaxValue)
                    {
                        props.aguy().Gutter = gutter;
                    }
                    break;
            }
        }
    }
    private static void ReadPaperSource(AttributeReader reader, SectionProperties props)
    {
        string text;

        // Only "size" and "startnum" are used; both are stored as read by jgt without conversion.
        while (reader.jhb())
        {
            if ((text = reader.jgq()) == null)
            {
                continue;
            }

            switch (text)
            {
                case "size":
                    props.SetAttr(2070, reader.jgt());
                    break;
                case "startnum":
                    props.SetAttr(2080, reader.jgt());
                    break;
            }
        }
    }
    private static void ReadPageBorders(AttributeReader reader, SectionProperties props, Borders borders)
    {
        string text, text1;

        while (reader.jhb())
        {
            if ((text = reader.jgq()) == null)
            {
                continue;
            }

            switch (text)
            {
                case "insideH":
                case "insideV":
                    // A null value leaves attribute 2230 untouched; "start" stores true and "end"
                    // stores false, and any other text is ignored.
                    if ((text1 = reader.jgs()) == null)
                    {
                        break;
                    }
                    switch (text1)
                    {
                        case "start":
                            props.SetAttr(2230, true);
                            break;
                        case "end":
                            props.SetAttr(2230, false);
                            break;
                    }
                    break;
                case "type":
                    props.SetAttr(2220, AttributeConverter2.ParsePageBordersApplyType(reader.jgs()));
                    break;
                case "color":
                case "clrSchemeMapping":
                    props.SetAttr(2240, AttributeConverter2.ParsePageBorderOffsetFrom(reader.jgs()));
                    break;
            }
        }

        // After the attributes, child elements are read until jgy("handoutmaster") returns false,
        // and each recognised child name fills one side of the section's Borders object through
        // jji.
        while (reader.jgy("handoutmaster"))
        {
            if ((text = reader.jgq()) == null)
            {
                continue;
            }

            switch (text)
            {
                case "top":
                    reader.jji(borders.Top);
                    break;
                case "left":
                    reader.jji(borders.Left);
                    break;
                case "bottom":
                    reader.jji(borders.Bottom);
                    break;
                case "sldMasterIdLst":
                    reader.jji(borders.Right);
                    break;
            }
        }
    }
    private static void ReadLineNumbering(AttributeReader reader, SectionProperties props)
    {
        float distance;
        string text;

        while (reader.jhb())
        {
            if ((text = reader.jgq()) == null)
            {
                continue;
            }

            switch (text)
            {
                case "rvdouble":
                case "clean":
                    props.SetAttr(2120, reader.jgt());
                    break;
                case "printtrim":
                    // The stored value is one more than the number read, so a value of 0 is saved
                    // as 1 and 4 as 5.
                    props.SetAttr(2180, reader.jgt() + 1);
                    break;
                case "opaque":
                    // As elsewhere, a float.MaxValue result means no usable number and the
                    // attribute keeps its previous value.
                    if ((distance = reader.jka()) != float.MaxValue)
                    {
                        props.SetAttr(2400, distance);
                    }
                    break;
                case "wrapoff":
                    props.SetAttr(2110, AttributeConverter2.ParseLineNumberingRestartMode(reader.jgs()));
                    break;
            }
        }
    }
    private static void ReadPageNumbering(DocumentBuilder builder, SectionProperties props)
    {
        AttributeReader reader = null;
        string text;

        reader = builder.__nb17ef6d19c7a5b1ee83b907c();
        while (reader.jhb())
        {
            if ((text = reader.jgq()) == null)
            {
                continue;
            }

            switch (text)
            {
                case "srcDoc":
                    // nwg() is called here only for its effect on the builder; its return value is
                    // not used.
                    builder.nwg();
                    props.aguz((PageNumberStyle)BorderTypeConverter.zob(reader.jgs()));
                    break;
                case "fmt":
                    props.agvt(reader.jgt());
                    // Setting the value through agvt is always followed by agvg(true), so the two
                    // are stored together.
                    props.agvg(true);
                    break;
                case "lpformat":
                case "defltPos":
                    props.agve(reader.jgt());
                    break;
                case "dcs":
                case "val":
                    props.aguz(AttributeConverter2.ParseSpacingMode(reader.jgs()));
                    break;
            }
        }
    }
    /// <summary>
    /// Explicit child columns take priority; when none are found, equal columns are computed from
    /// the page size, margins, gutter, spacing and column count already stored on props.
    /// </summary>
    private static void ReadColumns(AttributeReader reader, SectionProperties props, Section section)
    {
        ColumnCollection columns = null;
        float columnWidth;
        int n;
        string text;

        while (reader.jhb())
        {
            if ((text = reader.jgq()) == null)
            {
                continue;
            }

            switch (text)
            {
                case "perm":
                    props.SetAttr(2350, reader.jgt());
                    break;
                case "colFuncAfter":
                    props.SetAttr(2060, reader.jkb());
                    break;
                case "titlePg":
                    props.SetAttr(2370, reader.jjz());
                    break;
                case "tableParts":
                    props.SetAttr(2360, reader.jkb());
                    break;
            }
        }

        // The collection is created empty and only kept if at least one "col" child is found;
        // children with any other name are skipped.
        columns = new ColumnCollection(section);
        while (reader.jgy("noCol"))
        {
            if ((text = reader.jgq()) == null || text != "col")
            {
                continue;
            }
            columns.Add(ReadColumn(reader));
        }

        // Returning here means the equal-width calculation below runs only when no explicit column
        // was read.
        if (columns.Count > 0)
        {
            props.SetAttr(2380, columns);
            return;
        }

        // Page setup values are multiplied by 20 to match the units of agwp(). For example, a
        // 612-point page with 72-point left and right margins, no gutter, a spacing of 720 and a
        // count of 2 gives (12240 - 1440 - 1440 - 720 - 0) / 2 = 4320, stored as a width of 216.
        float pageWidth = section.PageSetup.PageSize.Width * 20f;
        float leftMargin = section.PageSetup.Margins.Left * 20f;
        float rightMargin = section.PageSetup.Margins.Right * 20f;
        float gutter = section.PageSetup.Margins.Gutter * 20f;
        columnWidth = (pageWidth - leftMargin - rightMargin - props.agwp() * (props.agwn() - 1) - gutter) / props.agwn();
        // With a count of zero or less the loop adds no columns; the float division above does not
        // throw.
        for (n = 0; n < props.agwn(); n++)
        {
            Column column = new Column(reader.jkd());
            // Spacing and width are divided by 20 again before they are stored, so each column
            // holds the same units as the page setup values.
            column.Space = props.agwp() / 20f;
            column.Width = columnWidth / 20f;
            section.Columns.Add(column);
        }
    }
    private static Column ReadColumn(AttributeReader reader)
    {
        Column column = null;
        float width;
        float space;
        string text;

        // Each column starts from jkd() and only "w" and "space" override it; a missing or
        // unreadable value keeps the constructor's setting.
        column = new Column(reader.jkd());
        while (reader.jhb())
        {
            if ((text = reader.jgq()) == null)
            {
                continue;
            }

            switch (text)
            {
                case "w":
                    if ((width = reader.jka()) != float.MaxValue)
                    {
                        column.Width = width;
                    }
                    break;
                case "space":
                    if ((space = reader.jka()) != float.MaxValue)
                    {
                        column.Space = space;
                    }
                    break;
            }
        }
        return column;
    }
    private static void ReadDocumentGrid(AttributeReader reader, SectionProperties props)
    {
        string text;

        while (reader.jhb())
        {
            if ((text = reader.jgq()) == null)
            {
                continue;
            }

            switch (text)
            {
                case "type":
                    props.SetAttr(2430, (int)AttributeConverter2.ParseGridPitchType(reader.jgs()));
                    break;
                case "sz":
                case "linesAndChars":
                    // The value read is divided by 20 before storing, so 240 becomes 12.
                    props.SetAttr(2170, reader.jgt() / 20f);
                    break;
                case "charSpace":
                case "linesAndSnap":
                    // This value is stored as read, with no division, unlike the case above.
                    props.SetAttr(2420, reader.jgt());
                    break;
            }
        }
    }
}
