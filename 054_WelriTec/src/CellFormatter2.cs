/*
 * Reads a table cell's formatting from the builder's attribute reader into a CellFormat.
 * ApplyCellFormat first writes default values, then loops over entries, maps each name to a case
 * index through a table cached in LookupTables, and applies that case. ReadBorders and
 * ReadPaddings repeat the same loop for nested border and padding entries, each with its own
 * cached table. A null name, or one the table lacks, is passed to jgy() and the loop moves on.
 */
using System.Collections.Generic;
using WelriTec.Documents;
using WelriTec.Formatting;

using WelriTec;

internal class CellFormatter2
{
    private CellFormatter2()
    {
    }

    /// <summary>
    /// Fills A_1 from the reader that A_0 supplies; A_0 itself is used again only by case 17.
    /// </summary>
    internal static void ApplyCellFormat(DocumentBuilder A_0, CellFormat A_1)
    {
        AttributeReader reader = A_0.__nb17ef6d19c7a5b1ee83b907c();
        // Defaults are written before any reading, so each entry read below overrides them, and a
        // cell with no entries keeps exactly these six values.
        A_1.SetAttr(3180, true);
        A_1.SetAttr(3190, false);
        A_1.SetAttr(3040, CellMerge.None);
        A_1.SetAttr(3030, CellMerge.None);
        A_1.SetAttr(3060, VerticalAlignment.Top);
        A_1.SetAttr(3050, TextDirection.TopToBottom);
        // jha() is called before jgq() reads the element name, and the loop runs as long as
        // jgy(elementName) returns true.
        reader.jha();
        string elementName = reader.jgq();
        while (reader.jgy(elementName))
        {
            string name = reader.jgq();
            int index;
            // A null name is skipped before the lookup because Dictionary.TryGetValue throws on a
            // null key.
            if (name == null)
            {
                reader.jgy();
                continue;
            }

            // The table is built on first use and kept in the static field, so later passes and
            // later calls reuse it. Its 18 names map to indexes 0 to 17, and they must all differ
            // because Dictionary.Add throws on a duplicate key.
            if (LookupTables.ahph == null)
            {
                Dictionary<string, int> dictionary = new Dictionary<string, int>(18);
                dictionary.Add(BookmarkStart.b("", 7), 0);
                dictionary.Add(BookmarkStart.b("", 7), 1);
                dictionary.Add(BookmarkStart.b("", 7), 2);
                dictionary.Add(BookmarkStart.b("", 7), 3);
                dictionary.Add(BookmarkStart.b("", 7), 4);
                dictionary.Add(BookmarkStart.b("", 7), 5);
                dictionary.Add(BookmarkStart.b("", 7), 6);
                dictionary.Add(BookmarkStart.b("", 7), 7);
                dictionary.Add(BookmarkStart.b("", 7), 8);
                dictionary.Add(BookmarkStart.b("", 7), 9);
                dictionary.Add(BookmarkStart.b("", 7), 10);
                dictionary.Add(BookmarkStart.b("", 7), 11);
                dictionary.Add(BookmarkStart.b("", 7), 12);
                dictionary.Add(BookmarkStart.b("", 7), 13);
                dictionary.Add(BookmarkStart.b("", 7), 14);
                dictionary.Add(BookmarkStart.b("", 7), 15);
                dictionary.Add(BookmarkStart.b("", 7), 16);
                dictionary.Add(BookmarkStart.b("", 7), 17);
                LookupTables.ahph = dictionary;
            }

            if (!LookupTables.ahph.TryGetValue(name, out index))
            {
                reader.jgy();
                continue;
            }

            switch (index)
            {
                case 0:
                    reader.jjb();
                    break;
                case 1:
                    reader.__n5feceb66ffc86f38d952786c(A_1);
                    break;
                case 2:
                    // jje() gives an int, and the cast keeps only its low 16 bits: 3 stays 3, but
                    // 40000 becomes -25536.
                    A_1.GridSpan = (short)reader.jje();
                    break;
                case 3:
                case 4:
                {
                    // Cases 3 and 4 both set attribute 3040, so whichever is read last wins. A
                    // null value is replaced by a fixed string before ParseCellMerge, so the
                    // attribute is set whenever one of these names appears.
                    string verticalMerge = reader.jjd();
                    if (verticalMerge == null)
                    {
                        verticalMerge = BookmarkStart.b("", 7);
                    }
                    A_1.SetAttr(3040, TableFormatMappings.ParseCellMerge(verticalMerge));
                    break;
                }
                case 5:
                case 6:
                {
                    // This follows the same pattern for attribute 3030.
                    string horizontalMerge = reader.jjd();
                    if (horizontalMerge == null)
                    {
                        horizontalMerge = BookmarkStart.b("", 7);
                    }
                    A_1.SetAttr(3030, TableFormatMappings.ParseCellMerge(horizontalMerge));
                    break;
                }
                case 7:
                    ReadBorders(reader, A_1);
                    break;
                case 8:
                    A_1.SetAttr(3170, reader.jjj());
                    break;
                case 9:
                    // The flag is stored inverted: if jjg() returns true, attribute 3180 becomes
                    // false, and without this entry it keeps its default of true.
                    A_1.SetAttr(3180, !reader.jjg());
                    break;
                case 10:
                    A_1.SetAttr(3220, reader.jjg());
                    break;
                case 11:
                    // The flag is cleared before any padding entry is read, so even an empty
                    // padding block marks the cell as not sharing the table's paddings.
                    A_1.SamePaddingsAsTable = false;
                    ReadPaddings(reader, A_1);
                    break;
                case 12:
                case 13:
                    // Cases 12 and 13 both feed attribute 3050, and the string from jjd() goes to
                    // DirectionConverter.jpy with no null fallback.
                    A_1.SetAttr(3050, DirectionConverter.jpy(reader.jjd()));
                    break;
                case 14:
                    A_1.SetAttr(3190, reader.jjg());
                    break;
                case 15:
                    A_1.SetAttr(3060, TableFormatMappings.ParseVerticalAlignment(reader.jjd()));
                    break;
                case 16:
                    // Case 16 makes no call on the reader and sets nothing on A_1.
                    break;
                case 17:
                    CellLayoutApplier.ltb(A_1, A_0);
                    break;
                default:
                    reader.jgy();
                    break;
            }
        }
    }

    /// <summary>
    /// Nested border entries are read while jgy returns true for a fixed name, using the ten-entry
    /// table in LookupTables.ahpi. Indexes 1 and 2 both reach Left, and 4 and 5 both reach Right,
    /// so both names of a side are applied to the same border object in reading order.
    /// </summary>
    private static void ReadBorders(AttributeReader A_0, CellFormat A_1)
    {
        int index;
        while (A_0.jgy(BookmarkStart.b("", 11)))
        {
            string name = A_0.jgq();
            if (name == null)
            {
                A_0.jgy();
                continue;
            }

            if (LookupTables.ahpi == null)
            {
                Dictionary<string, int> dictionary = new Dictionary<string, int>(10);
                dictionary.Add(BookmarkStart.b("", 11), 0);
                dictionary.Add(BookmarkStart.b("", 11), 1);
                dictionary.Add(BookmarkStart.b("", 11), 2);
                dictionary.Add(BookmarkStart.b("", 11), 3);
                dictionary.Add(BookmarkStart.b("", 11), 4);
                dictionary.Add(BookmarkStart.b("", 11), 5);
                dictionary.Add(BookmarkStart.b("", 11), 6);
                dictionary.Add(BookmarkStart.b("", 11), 7);
                dictionary.Add(BookmarkStart.b("", 11), 8);
                dictionary.Add(BookmarkStart.b("", 11), 9);
                LookupTables.ahpi = dictionary;
            }

            if (!LookupTables.ahpi.TryGetValue(name, out index))
            {
                A_0.jgy();
                continue;
            }

            switch (index)
            {
                case 0:
                    A_0.__n5feceb66ffc86f38d952786c(A_1.Borders.Top);
                    break;
                case 1:
                case 2:
                    A_0.__n5feceb66ffc86f38d952786c(A_1.Borders.Left);
                    break;
                case 3:
                    A_0.__n5feceb66ffc86f38d952786c(A_1.Borders.Bottom);
                    break;
                case 4:
                case 5:
                    A_0.__n5feceb66ffc86f38d952786c(A_1.Borders.Right);
                    break;
                case 6:
                    A_0.__n5feceb66ffc86f38d952786c(A_1.Borders.DiagonalDown);
                    break;
                case 7:
                    A_0.__n5feceb66ffc86f38d952786c(A_1.Borders.DiagonalUp);
                    break;
                case 8:
                    A_0.__n5feceb66ffc86f38d952786c(A_1.Borders.Horizontal);
                    break;
                case 9:
                    A_0.__n5feceb66ffc86f38d952786c(A_1.Borders.Vertical);
                    break;
                default:
                    A_0.jgy();
                    break;
            }
        }
    }

    /// <summary>
    /// Padding entries are read with the same loop and the six-entry table in LookupTables.ahpj.
    /// Indexes 1 and 2 both write Left, and 4 and 5 both write Right, so when both names of a side
    /// appear, the value read last is kept; a side with no entry keeps its previous value.
    /// </summary>
    private static void ReadPaddings(AttributeReader A_0, CellFormat A_1)
    {
        int index;
        while (A_0.jgy(BookmarkStart.b("", 9)))
        {
            string name = A_0.jgq();
            if (name == null)
            {
                A_0.jgy();
                continue;
            }

            if (LookupTables.ahpj == null)
            {
                Dictionary<string, int> dictionary = new Dictionary<string, int>(6);
                dictionary.Add(BookmarkStart.b("", 9), 0);
                dictionary.Add(BookmarkStart.b("", 9), 1);
                dictionary.Add(BookmarkStart.b("", 9), 2);
                dictionary.Add(BookmarkStart.b("", 9), 3);
                dictionary.Add(BookmarkStart.b("", 9), 4);
                dictionary.Add(BookmarkStart.b("", 9), 5);
                LookupTables.ahpj = dictionary;
            }

            if (!LookupTables.ahpj.TryGetValue(name, out index))
            {
                A_0.jgy();
                continue;
            }

            switch (index)
            {
                case 0:
                    A_1.Paddings.Top = A_0.jjm();
                    break;
                case 1:
                case 2:
                    A_1.Paddings.Left = A_0.jjm();
                    break;
                case 3:
                    A_1.Paddings.Bottom = A_0.jjm();
                    break;
                case 4:
                case 5:
                    A_1.Paddings.Right = A_0.jjm();
                    break;
                default:
                    A_0.jgy();
                    break;
            }
        }
    }
}
