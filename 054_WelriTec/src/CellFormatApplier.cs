/*
 * Fills a CellFormat from a stream of named elements read through a DocumentReader.
 * ApplyCellFormat first writes fixed defaults into the format. It then loops over the children of
 * the current element, turns each name into a case index through a static dictionary and applies
 * the matching setting. Border and padding children go to ReadBorders and ReadPaddings, which use
 * the same loop and dictionary pattern over their own names. The three dictionaries live in static
 * fields of LookupTables and are built only while the field is still null, then reused by every
 * later call.
 */
using System.Collections.Generic;
using WelriTec.Documents;
using WelriTec.Formatting;

internal class CellFormatApplier
{
    /// <summary>
    /// Every member is static, and the private constructor keeps the class from being instantiated.
    /// </summary>
    private CellFormatApplier()
    {
    }

    /// <summary>
    /// Reads one block of cell settings into cellFormat, getting the reader from context and later
    /// handing context to AttributeWriter.ltw for case 17. Any key among the six defaults that the
    /// input never sets keeps its default. Values already on the format under those keys are
    /// overwritten before reading starts.
    /// </summary>
    internal static void ApplyCellFormat(DocumentContext4 context, CellFormat cellFormat)
    {
        DocumentReader reader = context.__nb17ef6d19c7a5b1ee83b907c();
        // Defaults go in before reading, so absent elements leave these values. Key 3180 is the
        // one case 9 overwrites, 3190 case 14, 3040 and 3030 the merge cases, 3060 case 15 and
        // 3050 cases 12 and 13.
        cellFormat.SetAttr(3180, true);
        cellFormat.SetAttr(3190, false);
        cellFormat.SetAttr(3040, CellMerge.None);
        cellFormat.SetAttr(3030, CellMerge.None);
        cellFormat.SetAttr(3060, VerticalAlignment.Top);
        cellFormat.SetAttr(3050, TextDirection.TopToBottom);
        reader.jhv();
        // parentName is read once before the loop and passed to every loop test, while each
        // iteration reads its own name with a fresh jhl call.
        string parentName = reader.jhl();
        while (reader.jht(parentName))
        {
            string name = reader.jhl();
            // A null name gets the same handling as an unknown one below: reader.jht() is called
            // and the iteration skipped.
            if (name == null)
            {
                reader.jht();
                continue;
            }
            // Each of the 18 entries maps an element name to one case index of the switch, so a
            // new element needs both a table entry and a case.
            if (LookupTables.ahqd == null)
            {
                Dictionary<string, int> table = new Dictionary<string, int>(18);
                table.Add(WelriTec.BookmarkStart.b("", 0), 0);
                table.Add(WelriTec.BookmarkStart.b("", 0), 1);
                table.Add(WelriTec.BookmarkStart.b("", 0), 2);
                table.Add(WelriTec.BookmarkStart.b("", 0), 3);
                table.Add(WelriTec.BookmarkStart.b("", 0), 4);
                table.Add(WelriTec.BookmarkStart.b("", 0), 5);
                table.Add(WelriTec.BookmarkStart.b("", 0), 6);
                table.Add(WelriTec.BookmarkStart.b("", 0), 7);
                table.Add(WelriTec.BookmarkStart.b("", 0), 8);
                table.Add(WelriTec.BookmarkStart.b("", 0), 9);
                table.Add(WelriTec.BookmarkStart.b("", 0), 10);
                table.Add(WelriTec.BookmarkStart.b("", 0), 11);
                table.Add(WelriTec.BookmarkStart.b("", 0), 12);
                table.Add(WelriTec.BookmarkStart.b("", 0), 13);
                table.Add(WelriTec.BookmarkStart.b("", 0), 14);
                table.Add(WelriTec.BookmarkStart.b("", 0), 15);
                table.Add(WelriTec.BookmarkStart.b("", 0), 16);
                table.Add(WelriTec.BookmarkStart.b("", 0), 17);
                LookupTables.ahqd = table;
            }
            int index;
            if (!LookupTables.ahqd.TryGetValue(name, out index))
            {
                reader.jht();
                continue;
            }
            switch (index)
            {
                // Finish is called and the switch exits, but the loop test still runs afterwards.
                case 0:
                    reader.Finish();
                    break;
                case 1:
                    reader.__n5feceb66ffc86f38d952786c(cellFormat);
                    break;
                case 2:
                    // ReadInt's result is narrowed to short, and in the default unchecked context
                    // a value such as 40000 wraps to -25536.
                    cellFormat.GridSpan = (short)reader.ReadInt();
                    break;
                // Two names share each merge branch (3 and 4 here, 5 and 6 below). A null from
                // ReadValue is replaced by the BookmarkStart.b result, so ParseCellMerge never
                // receives that null.
                case 3:
                case 4:
                {
                    string horizontalMerge = reader.ReadValue();
                    if (horizontalMerge == null)
                    {
                        horizontalMerge = WelriTec.BookmarkStart.b("", 0);
                    }
                    cellFormat.SetAttr(3040, EnumTextConverter.ParseCellMerge(horizontalMerge));
                    break;
                }
                case 5:
                case 6:
                {
                    string verticalMerge = reader.ReadValue();
                    if (verticalMerge == null)
                    {
                        verticalMerge = WelriTec.BookmarkStart.b("", 0);
                    }
                    cellFormat.SetAttr(3030, EnumTextConverter.ParseCellMerge(verticalMerge));
                    break;
                }
                case 7:
                    ReadBorders(reader, cellFormat);
                    break;
                case 8:
                    cellFormat.SetAttr(3170, reader.ReadShadingProperties());
                    break;
                case 9:
                    // The stored value is the inverse of the one read, so a true in the input
                    // stores false. With no such element, key 3180 keeps its default of true.
                    cellFormat.SetAttr(3180, !reader.ReadBool());
                    break;
                case 10:
                    cellFormat.SetAttr(3220, reader.ReadBool());
                    break;
                case 11:
                    // SamePaddingsAsTable becomes false whenever this element appears, even if
                    // none of its children match a padding name.
                    cellFormat.SamePaddingsAsTable = false;
                    ReadPaddings(reader, cellFormat);
                    break;
                case 12:
                case 13:
                    // Both names pass the raw value through AttributeParser.jqt and store whatever
                    // it returns under key 3050.
                    cellFormat.SetAttr(3050, AttributeParser.jqt(reader.ReadValue()));
                    break;
                case 14:
                    cellFormat.SetAttr(3190, reader.ReadBool());
                    break;
                case 15:
                    cellFormat.SetAttr(3060, EnumTextConverter.ParseVerticalAlignment(reader.ReadValue()));
                    break;
                // Case 16 reads nothing and, unlike unknown names, does not call jht().
                case 16:
                    break;
                case 17:
                    AttributeWriter.ltw(cellFormat, context);
                    break;
                default:
                    reader.jht();
                    break;
            }
        }
    }

    /// <summary>
    /// Hands each recognised border child to the border object for its side, using the same reader
    /// call that case 1 applies to the whole format. Ten names map onto eight border objects,
    /// because cases 1 and 2 both target Left and cases 4 and 5 both target Right.
    /// </summary>
    private static void ReadBorders(DocumentReader reader, CellFormat cellFormat)
    {
        while (reader.jht(WelriTec.BookmarkStart.b("", 4)))
        {
            string name = reader.jhl();
            if (name == null)
            {
                reader.jht();
                continue;
            }
            // Built once into LookupTables.ahqe under the same null check as the cell table.
            if (LookupTables.ahqe == null)
            {
                Dictionary<string, int> table = new Dictionary<string, int>(10);
                table.Add(WelriTec.BookmarkStart.b("", 4), 0);
                table.Add(WelriTec.BookmarkStart.b("", 4), 1);
                table.Add(WelriTec.BookmarkStart.b("", 4), 2);
                table.Add(WelriTec.BookmarkStart.b("", 4), 3);
                table.Add(WelriTec.BookmarkStart.b("", 4), 4);
                table.Add(WelriTec.BookmarkStart.b("", 4), 5);
                table.Add(WelriTec.BookmarkStart.b("", 4), 6);
                table.Add(WelriTec.BookmarkStart.b("", 4), 7);
                table.Add(WelriTec.BookmarkStart.b("", 4), 8);
                table.Add(WelriTec.BookmarkStart.b("", 4), 9);
                LookupTables.ahqe = table;
            }
            int index;
            if (!LookupTables.ahqe.TryGetValue(name, out index))
            {
                reader.jht();
                continue;
            }
            switch (index)
            {
                case 0:
                    reader.__n5feceb66ffc86f38d952786c(cellFormat.Borders.Top);
                    break;
                case 1:
                case 2:
                    reader.__n5feceb66ffc86f38d952786c(cellFormat.Borders.Left);
                    break;
                case 3:
                    reader.__n5feceb66ffc86f38d952786c(cellFormat.Borders.Bottom);
                    break;
                case 4:
                case 5:
                    reader.__n5feceb66ffc86f38d952786c(cellFormat.Borders.Right);
                    break;
                case 6:
                    reader.__n5feceb66ffc86f38d952786c(cellFormat.Borders.DiagonalDown);
                    break;
                case 7:
                    reader.__n5feceb66ffc86f38d952786c(cellFormat.Borders.DiagonalUp);
                    break;
                case 8:
                    reader.__n5feceb66ffc86f38d952786c(cellFormat.Borders.Horizontal);
                    break;
                case 9:
                    reader.__n5feceb66ffc86f38d952786c(cellFormat.Borders.Vertical);
                    break;
                default:
                    reader.jht();
                    break;
            }
        }
    }

    /// <summary>
    /// Sets padding sides from ReadLineWidth results. Six names map onto four sides, with 1 and 2
    /// both setting Left and 4 and 5 both setting Right, so when both names of a pair appear the
    /// later one wins.
    /// </summary>
    private static void ReadPaddings(DocumentReader reader, CellFormat cellFormat)
    {
        while (reader.jht(WelriTec.BookmarkStart.b("", 13)))
        {
            string name = reader.jhl();
            if (name == null)
            {
                reader.jht();
                continue;
            }
            // Built once into LookupTables.ahqf, as the other two tables are.
            if (LookupTables.ahqf == null)
            {
                Dictionary<string, int> table = new Dictionary<string, int>(6);
                table.Add(WelriTec.BookmarkStart.b("", 13), 0);
                table.Add(WelriTec.BookmarkStart.b("", 13), 1);
                table.Add(WelriTec.BookmarkStart.b("", 13), 2);
                table.Add(WelriTec.BookmarkStart.b("", 13), 3);
                table.Add(WelriTec.BookmarkStart.b("", 13), 4);
                table.Add(WelriTec.BookmarkStart.b("", 13), 5);
                LookupTables.ahqf = table;
            }
            int index;
            if (!LookupTables.ahqf.TryGetValue(name, out index))
            {
                reader.jht();
                continue;
            }
            switch (index)
            {
                case 0:
                    cellFormat.Paddings.Top = reader.ReadLineWidth();
                    break;
                case 1:
                case 2:
                    cellFormat.Paddings.Left = reader.ReadLineWidth();
                    break;
                case 3:
                    cellFormat.Paddings.Bottom = reader.ReadLineWidth();
                    break;
                case 4:
                case 5:
                    cellFormat.Paddings.Right = reader.ReadLineWidth();
                    break;
                default:
                    reader.jht();
                    break;
            }
        }
    }
}
