/// <summary>
/// Reads row-level table formatting from the builder's AttributeReader and writes it onto a
/// RowFormat. Each method loops over child entries, turns an entry name into a switch index through
/// a dictionary that is built on first use and cached in a static LookupTables field, then reads
/// the value in the form that entry needs. ApplyRowPositioning and ApplyRowSettings are the entry
/// points, and both send anything they do not handle themselves to ApplyRowProperty.
/// ApplyRowProperty in turn hands borders, layout type and paddings to dedicated helpers that read
/// their own nested entries.
/// </summary>
internal class RowFormatApplier
{
    /// <summary>
    /// The private constructor keeps the class from being instantiated, since every member is
    /// static.
    /// </summary>
    private RowFormatApplier()
    {
    }

    /// <summary>
    /// Handles a row element whose own entries include style, floating position, overlap, direction
    /// and two numeric attributes, and passes every other entry to ApplyRowProperty so that it
    /// shares the generic row handling.
    /// </summary>
    internal static void ApplyRowPositioning(WelriTec.Formatting.RowFormat rowFormat, DocumentBuilder builder, bool preserveLayout)
    {
        // When layout is not preserved, the row starts as AutoFit and attribute 4140 is preset. An
        // entry handled later by ApplyRowProperty case 8 writes the same attribute and so can
        // override this preset.
        if (!preserveLayout)
        {
            rowFormat.LayoutType = WelriTec.LayoutType.AutoFit;
            rowFormat.SetAttr(4140, (object)(TextEffects)1536);
        }
        AttributeReader reader = builder.__nb17ef6d19c7a5b1ee83b907c();
        // The name read right after jha becomes the end marker, and the loop goes on for as long
        // as jgy reports that this marker has not been reached.
        reader.jha();
        string endName = reader.jgq();
        while (reader.jgy(endName))
        {
            string name = reader.jgq();
            // An entry without a name, or with a name that is not in the table below, is not
            // dropped but handled as a generic row property.
            if (name == null)
            {
                ApplyRowProperty(rowFormat, builder);
                continue;
            }
            // The seven keys are added once and the dictionary is reused afterwards.
            // Dictionary.Add throws on a duplicate key, so every key must differ.
            if (LookupTables.ahxw == null)
            {
                System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(7);
                dictionary.Add(WelriTec.BookmarkStart.b("", 3), 0);
                dictionary.Add(WelriTec.BookmarkStart.b("", 3), 1);
                dictionary.Add(WelriTec.BookmarkStart.b("", 3), 2);
                dictionary.Add(WelriTec.BookmarkStart.b("", 3), 3);
                dictionary.Add(WelriTec.BookmarkStart.b("", 3), 4);
                dictionary.Add(WelriTec.BookmarkStart.b("", 3), 5);
                dictionary.Add(WelriTec.BookmarkStart.b("", 3), 6);
                LookupTables.ahxw = dictionary;
            }
            int index;
            if (!LookupTables.ahxw.TryGetValue(name, out index))
            {
                ApplyRowProperty(rowFormat, builder);
                continue;
            }
            switch (index)
            {
            case 0:
            {
                // An empty or missing style name leaves the row untouched, as does a name that
                // does not resolve to a TableStyleDefinition.
                string styleName = reader.jjd();
                if (string.IsNullOrEmpty(styleName))
                {
                    break;
                }
                TableStyleDefinition style = builder.__n5feceb66ffc86f38d952786c().Styles.cjz(styleName) as TableStyleDefinition;
                if (style == null)
                {
                    break;
                }
                // The style is also applied to the owning table, but only when the owner is a
                // Table and the builder's nwb flag is off. The style name attribute 4006 is
                // written in either case.
                if (rowFormat.OwnerBase is WelriTec.Table && !builder.nwb)
                {
                    (rowFormat.OwnerBase as WelriTec.Table).bxx((ITableStyleHost)style);
                }
                rowFormat.SetAttr(4006, style.Name);
                break;
            }
            case 1:
                ApplyFloatingPosition(rowFormat, reader);
                break;
            case 2:
                // Overlap is switched off only when the value matches the key. Any other value
                // leaves TableOverlap as it was.
                if (reader.jjd() == WelriTec.BookmarkStart.b("\u0084", 3))
                {
                    rowFormat.Positioning.TableOverlap = false;
                }
                break;
            case 3:
                // This entry is passed to jgy with no argument, which is the same call the other
                // methods make for entries they do not recognise.
                reader.jgy();
                break;
            case 4:
                rowFormat.Bidi = reader.jjg();
                break;
            case 5:
                // Cases 5 and 6 store the jjf value boxed under attributes 4500 and 4510.
                rowFormat.SetAttr(4500, (object)reader.jjf());
                break;
            case 6:
                rowFormat.SetAttr(4510, (object)reader.jjf());
                break;
            default:
                ApplyRowProperty(rowFormat, builder);
                break;
            }
        }
    }

    /// <summary>
    /// Reads the floating-table entries into rowFormat.Positioning until jhb returns false. Entries
    /// with no name or an unknown name are passed over without any further read.
    /// </summary>
    private static void ApplyFloatingPosition(WelriTec.Formatting.RowFormat rowFormat, AttributeReader reader)
    {
        WelriTec.Formatting.RowFormat.TablePositioning tablePositioning = rowFormat.Positioning;
        rowFormat.eot(true);
        // num is only scratch space for each distance as it is read.
        float num = 0f;
        // Records whether an explicit vertical relation has been seen, so that the vertical
        // position cases know whether to supply a default.
        bool hasVerticalRelation = false;
        while (reader.jhb())
        {
            string name = reader.jgq();
            if (name == null)
            {
                continue;
            }
            if (LookupTables.ahxx == null)
            {
                System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(10);
                dictionary.Add(WelriTec.BookmarkStart.b("", 12), 0);
                dictionary.Add(WelriTec.BookmarkStart.b("", 12), 1);
                dictionary.Add(WelriTec.BookmarkStart.b("", 12), 2);
                dictionary.Add(WelriTec.BookmarkStart.b("", 12), 3);
                dictionary.Add(WelriTec.BookmarkStart.b("", 12), 4);
                dictionary.Add(WelriTec.BookmarkStart.b("", 12), 5);
                dictionary.Add(WelriTec.BookmarkStart.b("", 12), 6);
                dictionary.Add(WelriTec.BookmarkStart.b("", 12), 7);
                dictionary.Add(WelriTec.BookmarkStart.b("", 12), 8);
                dictionary.Add(WelriTec.BookmarkStart.b("", 12), 9);
                LookupTables.ahxx = dictionary;
            }
            int index;
            if (!LookupTables.ahxx.TryGetValue(name, out index))
            {
                continue;
            }
            switch (index)
            {
            case 0:
                num = reader.jka();
                // jka signals a missing value with float.MaxValue. For example, a reading of 12.5
                // sets DistanceFromLeft to 12.5, while float.MaxValue leaves the earlier value in
                // place. The same guard is used for every numeric distance and offset.
                if (num != float.MaxValue)
                {
                    tablePositioning.DistanceFromLeft = num;
                }
                break;
            case 1:
                num = reader.jka();
                if (num != float.MaxValue)
                {
                    tablePositioning.DistanceFromRight = num;
                }
                break;
            case 2:
                num = reader.jka();
                if (num != float.MaxValue)
                {
                    tablePositioning.DistanceFromTop = num;
                }
                break;
            case 3:
                num = reader.jka();
                if (num != float.MaxValue)
                {
                    tablePositioning.DistanceFromBottom = num;
                }
                break;
            case 4:
                hasVerticalRelation = true;
                tablePositioning.VertRelationTo = DirectionConverter.jqe(reader.jgs());
                break;
            case 5:
            {
                // The horizontal relation goes through two conversions, first from the text to a
                // RelativeHorizontalPosition and then to the value that HorizRelationTo expects.
                WelriTec.RelativeHorizontalPosition relativeHorizontalPosition = DirectionConverter.jqf(reader.jgs());
                tablePositioning.HorizRelationTo = DirectionConverter.jpy(relativeHorizontalPosition);
                break;
            }
            case 6:
                tablePositioning.HorizPositionAbs = DirectionConverter.jqg(reader.jgs());
                break;
            case 7:
                num = reader.jka();
                if (num != float.MaxValue)
                {
                    tablePositioning.HorizPositionEx = num;
                }
                break;
            case 8:
                // If no vertical relation came before this entry, the relation defaults to Margin.
                // A vertical relation entry that comes later still overwrites that default,
                // because case 4 sets it without any condition.
                if (!hasVerticalRelation)
                {
                    tablePositioning.VertRelationTo = WelriTec.VerticalRelation.Margin;
                }
                tablePositioning.VertPositionAbs = DirectionConverter.jqh(reader.jgs());
                break;
            case 9:
                if (!hasVerticalRelation)
                {
                    tablePositioning.VertRelationTo = WelriTec.VerticalRelation.Margin;
                }
                num = reader.jka();
                if (num != float.MaxValue)
                {
                    tablePositioning.VertPositionEx = num;
                }
                break;
            }
        }
    }

    /// <summary>
    /// Applies every entry up to the end marker as a generic row property, with no special cases of
    /// its own.
    /// </summary>
    internal static void ApplyRowSettings(WelriTec.Formatting.RowFormat rowFormat, DocumentBuilder builder)
    {
        AttributeReader reader = builder.__nb17ef6d19c7a5b1ee83b907c();
        while (reader.jgy(WelriTec.BookmarkStart.b("", 2)))
        {
            ApplyRowProperty(rowFormat, builder);
        }
    }

    /// <summary>
    /// Handles exactly one entry. A recognised name returns right after its value is applied, while
    /// a null name or an unknown name falls through to the jgy() call at the end.
    /// </summary>
    private static void ApplyRowProperty(WelriTec.Formatting.RowFormat rowFormat, DocumentBuilder builder)
    {
        AttributeReader reader = builder.__nb17ef6d19c7a5b1ee83b907c();
        string name = reader.jgq();
        if (name != null)
        {
            if (LookupTables.ahxy == null)
            {
                // Ten keys are added here, and as in the other tables they must all be distinct
                // for Add to succeed.
                System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(10);
                dictionary.Add(WelriTec.BookmarkStart.b("", 7), 0);
                dictionary.Add(WelriTec.BookmarkStart.b("", 7), 1);
                dictionary.Add(WelriTec.BookmarkStart.b("", 7), 2);
                dictionary.Add(WelriTec.BookmarkStart.b("", 7), 3);
                dictionary.Add(WelriTec.BookmarkStart.b("", 7), 4);
                dictionary.Add(WelriTec.BookmarkStart.b("", 7), 5);
                dictionary.Add(WelriTec.BookmarkStart.b("", 7), 6);
                dictionary.Add(WelriTec.BookmarkStart.b("", 7), 7);
                dictionary.Add(WelriTec.BookmarkStart.b("", 7), 8);
                dictionary.Add(WelriTec.BookmarkStart.b("", 7), 9);
                LookupTables.ahxy = dictionary;
            }
            int index;
            if (LookupTables.ahxy.TryGetValue(name, out index))
            {
                switch (index)
                {
                case 0:
                    // For this entry the reader fills rowFormat itself.
                    reader.__n5feceb66ffc86f38d952786c(rowFormat);
                    return;
                case 1:
                    rowFormat.HorizontalAlignment = TableFormatMappings.ParseRowAlignment(reader.jjd());
                    return;
                case 2:
                    // Cases 2 and 3 store jjm values under attributes 4290 and 4340, and case 5
                    // stores jjj under 4330.
                    rowFormat.SetAttr(4290, (object)reader.jjm());
                    return;
                case 3:
                    rowFormat.SetAttr(4340, (object)reader.jjm());
                    return;
                case 4:
                    ApplyBorders(rowFormat, reader);
                    return;
                case 5:
                    rowFormat.SetAttr(4330, reader.jjj());
                    return;
                case 6:
                    ApplyLayoutType(rowFormat, reader);
                    return;
                case 7:
                    ApplyPaddings(rowFormat, reader);
                    return;
                case 8:
                    // The text value goes through ByteReader2.dhw and then
                    // RowStyleHelper.FromNativeValue before being stored under 4140. This is the
                    // attribute ApplyRowPositioning presets when layout is not preserved.
                    rowFormat.SetAttr(4140, (object)RowStyleHelper.FromNativeValue(ByteReader2.dhw(reader.jjd())));
                    return;
                case 9:
                    // Cell layout is handed over to CellLayoutApplier together with the builder,
                    // not just the reader.
                    CellLayoutApplier.lta(builder, rowFormat);
                    return;
                }
            }
        }
        // Reached only for a null or unrecognised name, because every handled case returns before
        // this line.
        reader.jgy();
    }

    /// <summary>
    /// Reads border entries into the row's Borders until the end marker, choosing the side (top,
    /// left, bottom, right, inner horizontal or inner vertical) by the name's index.
    /// </summary>
    private static void ApplyBorders(WelriTec.Formatting.RowFormat rowFormat, AttributeReader reader)
    {
        WelriTec.Documents.Borders borders = rowFormat.Borders;
        while (reader.jgy(WelriTec.BookmarkStart.b("", 8)))
        {
            string name = reader.jgq();
            // Null and unknown names go to jgy(), so the loop keeps moving past entries it does
            // not handle.
            if (name == null)
            {
                reader.jgy();
                continue;
            }
            if (LookupTables.ahxz == null)
            {
                System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(6);
                dictionary.Add(WelriTec.BookmarkStart.b("", 8), 0);
                dictionary.Add(WelriTec.BookmarkStart.b("", 8), 1);
                dictionary.Add(WelriTec.BookmarkStart.b("", 8), 2);
                dictionary.Add(WelriTec.BookmarkStart.b("", 8), 3);
                dictionary.Add(WelriTec.BookmarkStart.b("", 8), 4);
                dictionary.Add(WelriTec.BookmarkStart.b("", 8), 5);
                LookupTables.ahxz = dictionary;
            }
            int index;
            if (!LookupTables.ahxz.TryGetValue(name, out index))
            {
                reader.jgy();
                continue;
            }
            switch (index)
            {
            case 0:
                // jji reads the border values straight into the existing Border object for each
                // side instead of building a new one.
                reader.jji(borders.Top);
                break;
            case 1:
                reader.jji(borders.Left);
                break;
            case 2:
                reader.jji(borders.Bottom);
                break;
            case 3:
                reader.jji(borders.Right);
                break;
            case 4:
                reader.jji(borders.Horizontal);
                break;
            case 5:
                reader.jji(borders.Vertical);
                break;
            default:
                reader.jgy();
                break;
            }
        }
    }

    /// <summary>
    /// Sets the layout type from the single entry whose name matches the key. The matching value
    /// chooses Fixed and any other value chooses AutoFit, and entries with other names are passed
    /// over.
    /// </summary>
    private static void ApplyLayoutType(WelriTec.Formatting.RowFormat rowFormat, AttributeReader reader)
    {
        while (reader.jhb())
        {
            string name = reader.jgq();
            if (name == null)
            {
                continue;
            }
            if (name == WelriTec.BookmarkStart.b("OM ", 8))
            {
                // Only the one value decides the result: a row whose layout entry holds anything
                // else becomes AutoFit.
                if (reader.jgs() != WelriTec.BookmarkStart.b("Times New Roman", 8))
                {
                    rowFormat.LayoutType = WelriTec.LayoutType.AutoFit;
                }
                else
                {
                    rowFormat.LayoutType = WelriTec.LayoutType.Fixed;
                }
            }
        }
    }

    /// <summary>
    /// Reads the four cell padding sides with jjm until the end marker, comparing the name against
    /// each side's key in turn.
    /// </summary>
    private static void ApplyPaddings(WelriTec.Formatting.RowFormat rowFormat, AttributeReader reader)
    {
        while (reader.jgy(WelriTec.BookmarkStart.b("", 11)))
        {
            string name = reader.jgq();
            // Unmatched and null names go to jgy(), so a padding side that is not present keeps
            // its earlier value.
            if (name == null)
            {
                reader.jgy();
            }
            else if (name == WelriTec.BookmarkStart.b("", 11))
            {
                rowFormat.Paddings.Top = reader.jjm();
            }
            else if (name == WelriTec.BookmarkStart.b("", 11))
            {
                rowFormat.Paddings.Left = reader.jjm();
            }
            else if (name == WelriTec.BookmarkStart.b("", 11))
            {
                rowFormat.Paddings.Bottom = reader.jjm();
            }
            else if (name == WelriTec.BookmarkStart.b("", 11))
            {
                rowFormat.Paddings.Right = reader.jjm();
            }
            else
            {
                reader.jgy();
            }
        }
    }
}
