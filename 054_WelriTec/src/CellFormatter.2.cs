/*
 * Reads a cell format from a tag-based reader obtained from A_0. ReadCellFormat first resets six
 * attributes to defaults, then walks names until ᜃ reports the end tag, maps each name to an index
 * through a lazily built static dictionary and sets the matching CellFormat attribute. Borders and
 * paddings go to ReadBorders and ReadPaddings, which loop the same way over their own tables. The
 * three dictionaries live in LookupTables and are shared by every later call once built.
 */
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal class CellFormatter
{
    /// <summary>
    /// The private constructor leaves only the static methods usable.
    /// </summary>
    private CellFormatter()
    {
    }

    internal static void ReadCellFormat(sprΰ A_0, CellFormat A_1)
    {
        spr᳢ reader = A_0.ᜏ();
        // Defaults are set before reading so attributes absent from the input get these values
        // rather than ones left from an earlier use of A_1; for example, with no name mapping to
        // index 9, attribute 3180 stays true.
        A_1.SetAttr(3180, true);
        A_1.SetAttr(3190, false);
        A_1.SetAttr(3040, CellMerge.None);
        A_1.SetAttr(3030, CellMerge.None);
        A_1.SetAttr(3060, VerticalAlignment.Top);
        A_1.SetAttr(3050, TextDirection.TopToBottom);
        reader.ᜨ();
        // The value ᜭ returns here is the argument that ᜃ uses below to decide when the loop
        // stops.
        string endTag = reader.ᜭ();
        while (reader.ᜃ(endTag))
        {
            string name = reader.ᜭ();
            // A null name and, further down, a name missing from the table both go to ᜂ(), and the
            // loop then moves on to the next name.
            if (name == null)
            {
                reader.ᜂ();
                continue;
            }
            // Built once on first use and then reused; Dictionary.Add throws on a duplicate key,
            // so the 18 keys must be distinct, each mapping to one case of the switch.
            if (LookupTables.lyi == null)
            {
                Dictionary<string, int> keys = new Dictionary<string, int>(18);
                keys.Add(BookmarkStart.b("", 10), 0);
                keys.Add(BookmarkStart.b("", 10), 1);
                keys.Add(BookmarkStart.b("", 10), 2);
                keys.Add(BookmarkStart.b("", 10), 3);
                keys.Add(BookmarkStart.b("", 10), 4);
                keys.Add(BookmarkStart.b("", 10), 5);
                keys.Add(BookmarkStart.b("", 10), 6);
                keys.Add(BookmarkStart.b("", 10), 7);
                keys.Add(BookmarkStart.b("", 10), 8);
                keys.Add(BookmarkStart.b("", 10), 9);
                keys.Add(BookmarkStart.b("", 10), 10);
                keys.Add(BookmarkStart.b("", 10), 11);
                keys.Add(BookmarkStart.b("", 10), 12);
                keys.Add(BookmarkStart.b("", 10), 13);
                keys.Add(BookmarkStart.b("", 10), 14);
                keys.Add(BookmarkStart.b("", 10), 15);
                keys.Add(BookmarkStart.b("", 10), 16);
                keys.Add(BookmarkStart.b("", 10), 17);
                LookupTables.lyi = keys;
            }
            int index;
            if (!LookupTables.lyi.TryGetValue(name, out index))
            {
                reader.ᜂ();
                continue;
            }
            switch (index)
            {
                case 0:
                    reader.ᜇ();
                    break;
                case 1:
                    reader.ᜀ(A_1);
                    break;
                case 2:
                    // The value from dyh() is narrowed to short, so anything outside the short
                    // range wraps.
                    A_1.GridSpan = (short)reader.dyh();
                    break;
                case 3:
                // Two names feed the vertical merge attribute 3040; a null value is replaced by a
                // default string before RowConverter.ᜁ converts it.
                case 4:
                {
                    string verticalMerge = reader.dyg();
                    if (verticalMerge == null)
                    {
                        verticalMerge = BookmarkStart.b("", 10);
                    }
                    A_1.SetAttr(3040, RowConverter.ᜁ(verticalMerge));
                    break;
                }
                case 5:
                // Same handling as the vertical pair, but for the horizontal merge attribute 3030.
                case 6:
                {
                    string horizontalMerge = reader.dyg();
                    if (horizontalMerge == null)
                    {
                        horizontalMerge = BookmarkStart.b("", 10);
                    }
                    A_1.SetAttr(3030, RowConverter.ᜁ(horizontalMerge));
                    break;
                }
                case 7:
                    ReadBorders(reader, A_1);
                    break;
                case 8:
                    A_1.SetAttr(3170, reader.dyi());
                    break;
                case 9:
                    // Stored inverted: if ᜉ() returns true, attribute 3180 becomes false,
                    // overriding the true default set at the start.
                    A_1.SetAttr(3180, !reader.ᜉ());
                    break;
                case 10:
                    A_1.SetAttr(3220, reader.ᜉ());
                    break;
                case 11:
                    // Cleared before reading, so any padding element marks the cell as having its
                    // own paddings even when it sets no side.
                    A_1.SamePaddingsAsTable = false;
                    ReadPaddings(reader, A_1);
                    break;
                case 12:
                case 13:
                    A_1.SetAttr(3050, PositionConverter.ᜀ(reader.dyg()));
                    break;
                case 14:
                    A_1.SetAttr(3190, reader.ᜉ());
                    break;
                case 15:
                    A_1.SetAttr(3060, RowConverter.ᜀ(reader.dyg()));
                    break;
                case 16:
                    // Index 16 changes nothing on the format and makes no reader call.
                    break;
                case 17:
                    // Receives the outer A_0 rather than the reader, together with the format.
                    ListWriter.ᜀ(A_1, A_0);
                    break;
                default:
                    reader.ᜂ();
                    break;
            }
        }
    }

    /// <summary>
    /// Loops until ᜃ reports its end tag, mapping names through a 10-key table built once like the
    /// one above; indices 1 and 2 both fill the left border and 4 and 5 the right, and each border
    /// object is filled in place by ᜀ rather than replaced.
    /// </summary>
    private static void ReadBorders(spr᳢ A_0, CellFormat A_1)
    {
        while (A_0.ᜃ(BookmarkStart.b("", 12)))
        {
            string name = A_0.ᜭ();
            if (name == null)
            {
                A_0.ᜂ();
                continue;
            }
            if (LookupTables.lyj == null)
            {
                Dictionary<string, int> keys = new Dictionary<string, int>(10);
                keys.Add(BookmarkStart.b("", 12), 0);
                keys.Add(BookmarkStart.b("", 12), 1);
                keys.Add(BookmarkStart.b("", 12), 2);
                keys.Add(BookmarkStart.b("", 12), 3);
                keys.Add(BookmarkStart.b("", 12), 4);
                keys.Add(BookmarkStart.b("", 12), 5);
                keys.Add(BookmarkStart.b("", 12), 6);
                keys.Add(BookmarkStart.b("", 12), 7);
                keys.Add(BookmarkStart.b("", 12), 8);
                keys.Add(BookmarkStart.b("", 12), 9);
                LookupTables.lyj = keys;
            }
            int index;
            if (!LookupTables.lyj.TryGetValue(name, out index))
            {
                A_0.ᜂ();
                continue;
            }
            switch (index)
            {
                case 0:
                    A_0.ᜀ(A_1.Borders.Top);
                    break;
                case 1:
                case 2:
                    A_0.ᜀ(A_1.Borders.Left);
                    break;
                case 3:
                    A_0.ᜀ(A_1.Borders.Bottom);
                    break;
                case 4:
                case 5:
                    A_0.ᜀ(A_1.Borders.Right);
                    break;
                case 6:
                    A_0.ᜀ(A_1.Borders.DiagonalDown);
                    break;
                case 7:
                    A_0.ᜀ(A_1.Borders.DiagonalUp);
                    break;
                case 8:
                    A_0.ᜀ(A_1.Borders.Horizontal);
                    break;
                case 9:
                    A_0.ᜀ(A_1.Borders.Vertical);
                    break;
                default:
                    A_0.ᜂ();
                    break;
            }
        }
    }

    /// <summary>
    /// Works like ReadBorders with a 6-key table; again two indices each feed Left and Right, and
    /// each side is set to the value ᜅ() returns.
    /// </summary>
    private static void ReadPaddings(spr᳢ A_0, CellFormat A_1)
    {
        while (A_0.ᜃ(BookmarkStart.b("", 1)))
        {
            string name = A_0.ᜭ();
            if (name == null)
            {
                A_0.ᜂ();
                continue;
            }
            if (LookupTables.lyk == null)
            {
                Dictionary<string, int> keys = new Dictionary<string, int>(6);
                keys.Add(BookmarkStart.b("", 1), 0);
                keys.Add(BookmarkStart.b("", 1), 1);
                keys.Add(BookmarkStart.b("", 1), 2);
                keys.Add(BookmarkStart.b("", 1), 3);
                keys.Add(BookmarkStart.b("", 1), 4);
                keys.Add(BookmarkStart.b("", 1), 5);
                LookupTables.lyk = keys;
            }
            int index;
            if (!LookupTables.lyk.TryGetValue(name, out index))
            {
                A_0.ᜂ();
                continue;
            }
            switch (index)
            {
                case 0:
                    A_1.Paddings.Top = A_0.ᜅ();
                    break;
                case 1:
                case 2:
                    A_1.Paddings.Left = A_0.ᜅ();
                    break;
                case 3:
                    A_1.Paddings.Bottom = A_0.ᜅ();
                    break;
                case 4:
                case 5:
                    A_1.Paddings.Right = A_0.ᜅ();
                    break;
                default:
                    A_0.ᜂ();
                    break;
            }
        }
    }
}
