/// <summary>
/// Reads a table row's properties from the importer's ShapeAttributeReader into a RowFormat.
/// ReadRowProperties loops while __n4e07408562bedb8b60ce05c1 accepts the starting value, maps each
/// name from ecd to an index through a twelve-entry dictionary built once, and the index picks
/// which reader method fills which RowFormat member. Null or unknown names go to
/// __nd4735e3a265e16eee03f5971 instead. SetPreferredWidth converts a WidthType into an FtsWidth
/// before storing it, and ReadRowHeight reads height attributes and supplies a default height rule.
/// </summary>
internal class RowPropertyReader
{
    private RowPropertyReader()
    {
    }

    internal static void ReadRowProperties(WelriTec.Formatting.RowFormat rowFormat, DocumentImporterBase context)
    {
        ShapeAttributeReader posTranslator = context.Owner();
        string parentName = posTranslator.ecd();
        while (posTranslator.__n4e07408562bedb8b60ce05c1(parentName))
        {
            string hpc = posTranslator.ecd();
            if (hpc == null)
            {
                // A null name is handed to __nd4735e3a265e16eee03f5971 just like an unknown one
                // below, and the loop continues.
                posTranslator.__nd4735e3a265e16eee03f5971();
                continue;
            }
            // The dictionary is stored in the static LookupTables.afvp on first use, so later
            // calls only look names up; its keys must be distinct because the initializer calls
            // Add, which throws ArgumentException on a duplicate.
            if (LookupTables.afvp == null)
            {
                LookupTables.afvp = new System.Collections.Generic.Dictionary<string, int>(12)
                {
                    { WelriTec.Collections.ColumnCollection.b("", 8), 0 },
                    { WelriTec.Collections.ColumnCollection.b("", 8), 1 },
                    { WelriTec.Collections.ColumnCollection.b("", 8), 2 },
                    { WelriTec.Collections.ColumnCollection.b("", 8), 3 },
                    { WelriTec.Collections.ColumnCollection.b("", 8), 4 },
                    { WelriTec.Collections.ColumnCollection.b("", 8), 5 },
                    { WelriTec.Collections.ColumnCollection.b("", 8), 6 },
                    { WelriTec.Collections.ColumnCollection.b("", 8), 7 },
                    { WelriTec.Collections.ColumnCollection.b("", 8), 8 },
                    { WelriTec.Collections.ColumnCollection.b("", 8), 9 },
                    { WelriTec.Collections.ColumnCollection.b("", 8), 10 },
                    { WelriTec.Collections.ColumnCollection.b("", 8), 11 }
                };
            }
            int index;
            if (!LookupTables.afvp.TryGetValue(hpc, out index))
            {
                posTranslator.__nd4735e3a265e16eee03f5971();
                continue;
            }
            switch (index)
            {
                case 0:
                    posTranslator.sqo();
                    break;
                case 1:
                    posTranslator.__nd4735e3a265e16eee03f5971();
                    break;
                case 2:
                    SetPreferredWidth(rowFormat.GridBeforeWidth, posTranslator.srb());
                    break;
                case 3:
                    SetPreferredWidth(rowFormat.GridAfterWidth, posTranslator.srb());
                    break;
                case 4:
                    rowFormat.GridBefore = posTranslator.sqs();
                    break;
                case 5:
                    rowFormat.GridAfter = posTranslator.sqs();
                    break;
                case 6:
                    // The flag is inverted: a true result from squ turns breaking across pages
                    // off.
                    rowFormat.IsBreakAcrossPages = !posTranslator.squ();
                    break;
                case 7:
                    ReadRowHeight(rowFormat, posTranslator);
                    break;
                case 8:
                    rowFormat.IsHeader = posTranslator.squ();
                    break;
                case 9:
                    rowFormat.CellSpacingEx = posTranslator.sqz();
                    break;
                case 10:
                    rowFormat.HorizontalAlignment = AlignmentConverter.ParseRowAlignment(posTranslator.sqr());
                    break;
                case 11:
                    ParagraphInserter.mcx(context, rowFormat);
                    break;
                default:
                    posTranslator.__nd4735e3a265e16eee03f5971();
                    break;
            }
        }
    }

    private static void SetPreferredWidth(PreferredWidth2 target, WelriTec.PreferredWidth width)
    {
        WelriTec.FtsWidth widthType = WelriTec.FtsWidth.Auto;
        // Only Percentage and Twip are mapped; any other type stays Auto.
        switch (width.Type)
        {
            case WelriTec.WidthType.Percentage:
                widthType = WelriTec.FtsWidth.Percentage;
                break;
            case WelriTec.WidthType.Twip:
                widthType = WelriTec.FtsWidth.Point;
                break;
        }
        target.aewq(widthType);
        // The value is passed through unchanged as a float, so a Twip width of 1440 is stored as
        // 1440 with type Point.
        target.aewq((float)width.Value);
    }

    private static void ReadRowHeight(WelriTec.Formatting.RowFormat rowFormat, ShapeAttributeReader reader)
    {
        bool hasHeightRule = false;
        bool hasHeight = false;
        // Each pass calls ecd once; a null result is skipped and names matching neither comparison
        // are ignored.
        while (reader.ecn())
        {
            string rowHeightRuleStr = reader.ecd();
            if (rowHeightRuleStr == null)
            {
                continue;
            }
            if (rowHeightRuleStr == WelriTec.Collections.ColumnCollection.b("", 11))
            {
                rowFormat.OwnerRow.HeightType = AlignmentConverter.ParseRowHeightType(reader.ecf());
                hasHeightRule = true;
            }
            else if (rowHeightRuleStr == WelriTec.Collections.ColumnCollection.b("", 11))
            {
                rowFormat.OwnerRow.Height = reader.srn();
                hasHeight = true;
            }
        }
        // Only when a height arrived without a rule is rowFormat.HeightType set to AtLeast; with a
        // rule, or with no height, it is left as it was.
        if (hasHeight && !hasHeightRule)
        {
            rowFormat.HeightType = WelriTec.Documents.TableRowHeightType.AtLeast;
        }
    }
}
