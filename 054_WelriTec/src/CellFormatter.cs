/// <summary>
/// Fills a CellFormat from the child elements read through the builder's context reader.
/// ApplyRowFormat first resets several attributes and the merge, alignment and text-direction
/// values to fixed defaults. It then walks the children, maps each name to an index through a table
/// kept in ElementIndexTable, and switches on that index. Border and padding children go to
/// ReadBorders and ReadPaddings, which repeat the same lookup-and-switch pattern with their own
/// tables and write into format.Borders and format.Paddings. Each table is built only when its
/// static field is still null, and every later call reuses it.
/// </summary>
internal class CellFormatter
{
    private CellFormatter()
    {
    }

    /// <summary>
    /// format is changed in place and nothing is returned; builder supplies the reader and is also
    /// passed on unchanged to CellPropertyApplier for one element.
    /// </summary>
    internal static void ApplyRowFormat(sprῥ builder, WelriTec.Formatting.CellFormat format)
    {
        spr᳦ reader = builder.Context();
        // These defaults are written before any child is read, so an element that is absent leaves
        // its attribute at the value set here rather than at whatever format held before; for
        // example, a cell with no merge elements ends with both merge attributes at
        // CellMerge.None.
        format.SetAttr(3180, true);
        format.SetAttr(3190, false);
        format.SetAttr(3040, WelriTec.Documents.CellMerge.None);
        format.SetAttr(3030, WelriTec.Documents.CellMerge.None);
        format.SetAttr(3060, WelriTec.Documents.VerticalAlignment.Top);
        format.SetAttr(3050, WelriTec.Documents.TextDirection.TopToBottom);
        reader.ᜨ();
        // elementName is captured once, before the loop, and passed to reader.ᜃ on every pass, so
        // the loop condition keeps testing the starting name and not the current child's name.
        string elementName = reader.ᜭ();
        while (reader.ᜃ(elementName)) {
            string name = reader.ᜭ();
            // Children whose name is null go to reader.ᜂ and leave format untouched.
            if (name == null) {
                reader.ᜂ();
                continue;
            }
            // The 18-entry table is created only while the static field is null and is then reused
            // by every later call; its capacity matches its entry count.
            if (ElementIndexTable.lzb == null) {
                System.Collections.Generic.Dictionary<string, int> table = new System.Collections.Generic.Dictionary<string, int>(18);
                table.Add(WelriTec.BookmarkStart.b("\u1668\u16f7\u16ea\u16fc\u16f1\u16f8\u16ec\u16f1\u16fb\u16f8\u16f7\u16f6\u16fc\u16f2\u16f1\u16f8", 12), 0);
                table.Add(WelriTec.BookmarkStart.b("\u1668\u16f7\u16ea", 12), 1);
                table.Add(WelriTec.BookmarkStart.b("\u1668\u16f0\u16f8\u16fc\u16fc\u16f1\u16f7\u16f6", 12), 2);
                table.Add(WelriTec.BookmarkStart.b("\u1672\u16ea\u16f1\u16eb\u16fd\u16ec\u16e5\u16fa", 12), 3);
                table.Add(WelriTec.BookmarkStart.b("\u1668\u16f5\u16f2\u16e7\u16f3\u16ec\u16e5\u16f3", 12), 4);
                table.Add(WelriTec.BookmarkStart.b("\u1668\u16f5\u16f2\u16e4\u16fc\u16f1\u16f8\u16f4\u16fa\u16ea", 12), 5);
                table.Add(WelriTec.BookmarkStart.b("\u1668\u16ec\u16f1\u16fb\u16f8\u16f7\u16f6\u16fc\u16f2\u16f1\u16f8", 12), 6);
                table.Add(WelriTec.BookmarkStart.b("\u1668\u16e2\u16f1\u16f8\u16f8\u16f9\u16e1\u16ea", 12), 7);
                table.Add(WelriTec.BookmarkStart.b("\u1668\u16eb\u16f1\u16f4\u16f3\u16f1\u16f8\u16f6", 12), 8);
                table.Add(WelriTec.BookmarkStart.b("\u1668\u16e2\u16f1\u16fc\u16f0\u16f7\u16f8\u16f9\u16e1\u16ea", 12), 9);
                table.Add(WelriTec.BookmarkStart.b("\u1668\u16e2\u16f1\u16f8\u16f8\u16f9\u16e1\u16ea\u16e9\u16ea\u16e5\u16f3", 12), 10);
                table.Add(WelriTec.BookmarkStart.b("\u1668\u16ed\u16f6\u16f4\u16eb\u16e5\u16f3\u16f6\u16e8\u16e4\u16ef", 12), 11);
                table.Add(WelriTec.BookmarkStart.b("\u1668\u16e4\u16f1\u16fc\u16f8\u16f7\u16f6\u16fb\u16f2\u16f1\u16f8\u16f9\u16f6", 12), 12);
                table.Add(WelriTec.BookmarkStart.b("\u1672\u16ee\u16f6\u16f1\u16fd\u16f7\u16f8\u16f9\u16f0\u16f8\u16f9\u16f6", 12), 13);
                table.Add(WelriTec.BookmarkStart.b("\u1668\u16e2\u16f1\u16f7\u16f8\u16e9\u16fb\u16ee\u16fb\u16ee\u16f9", 12), 14);
                table.Add(WelriTec.BookmarkStart.b("\u1668\u16f5\u16f7\u16f4\u16f6\u16ec\u16f9\u16f4", 12), 15);
                table.Add(WelriTec.BookmarkStart.b("\u1668\u16f4\u16ea\u16f9\u16f1\u16e0\u16eb\u16f8\u16e6\u16f4\u16f1\u16ee", 12), 16);
                table.Add(WelriTec.BookmarkStart.b("\u1668\u16f7\u16ea\u16e0\u16f1\u16f6\u16f6\u16f8\u16f5", 12), 17);
                ElementIndexTable.lzb = table;
            }
            int index;
            // Names that are not in the table are handled like null names: reader.ᜂ runs and the
            // loop moves on without touching format.
            if (!ElementIndexTable.lzb.TryGetValue(name, out index)) {
                reader.ᜂ();
                continue;
            }
            switch (index) {
                case 0:
                    reader.ᜇ();
                    break;
                case 1:
                    reader.ᜀ(format);
                    break;
                case 2:
                    // The value from reader.dzd() is narrowed to short, so a read of 3 stores a
                    // GridSpan of 3.
                    format.GridSpan = (short)reader.dzd();
                    break;
                case 3:
                // Indexes 3 and 4 are two names for the same horizontal merge attribute. When
                // reader.dzc() yields null, a fixed fallback string is converted instead, so
                // attribute 3040 is overwritten whenever either element appears.
                case 4: {
                    string horizontalMerge = reader.dzc();
                    if (horizontalMerge == null) {
                        horizontalMerge = WelriTec.BookmarkStart.b("\u16eb\u16fb\u16e4\u16eb\u16ef\u16eb\u16f2\u16f8", 12);
                    }
                    format.SetAttr(3040, EnumConverter.ᜁ(horizontalMerge));
                    break;
                }
                case 5:
                // This is the vertical counterpart of the case above, with its own fallback
                // string, and it writes attribute 3030.
                case 6: {
                    string verticalMerge = reader.dzc();
                    if (verticalMerge == null) {
                        verticalMerge = WelriTec.BookmarkStart.b("\u1672\u16ed\u16f4\u16f1\u16fc\u16e6\u16f8\u16ee\u16e1\u16f4\u16f1\u16ee", 12);
                    }
                    format.SetAttr(3030, EnumConverter.ᜁ(verticalMerge));
                    break;
                }
                case 7:
                    ReadBorders(reader, format);
                    break;
                case 8:
                    format.SetAttr(3170, reader.dze());
                    break;
                case 9:
                    // Attribute 3180 holds the negation of the read value: it was reset to true
                    // above, a read of true here turns it false, and a read of false keeps it
                    // true.
                    format.SetAttr(3180, !reader.ᜉ());
                    break;
                case 10:
                    format.SetAttr(3220, reader.ᜉ());
                    break;
                case 11:
                    // SamePaddingsAsTable is cleared before the children are read, so the presence
                    // of this element alone marks the cell as having its own paddings, even if
                    // none of its children match a padding name.
                    format.SamePaddingsAsTable = false;
                    ReadPaddings(reader, format);
                    break;
                case 12:
                case 13:
                    // Indexes 12 and 13 share one conversion through BorderTypeConverter.ᜀ, and
                    // the result overwrites the TopToBottom default set at the start.
                    format.SetAttr(3050, BorderTypeConverter.ᜀ(reader.dzc()));
                    break;
                case 14:
                    format.SetAttr(3190, reader.ᜉ());
                    break;
                case 15:
                    format.SetAttr(3060, EnumConverter.ᜀ(reader.dzc()));
                    break;
                case 16:
                    break;
                case 17:
                    // This case receives builder, not reader, and it is the only one that does.
                    CellPropertyApplier.ᜀ(format, builder);
                    break;
            }
        }
    }

    /// <summary>
    /// Uses the same pattern as ApplyRowFormat, but the loop condition passes a fixed string to
    /// reader.ᜃ rather than a name captured on entry.
    /// </summary>
    private static void ReadBorders(spr᳦ reader, WelriTec.Formatting.CellFormat format)
    {
        while (reader.ᜃ(WelriTec.BookmarkStart.b("\u16f1\u16f9\u16e0\u16f4\u16fc\u16f0\u16f5\u16e6", 5))) {
            string name = reader.ᜭ();
            if (name == null) {
                reader.ᜂ();
                continue;
            }
            // This ten-entry table is built once into ElementIndexTable.lzc and shared by all
            // later calls.
            if (ElementIndexTable.lzc == null) {
                System.Collections.Generic.Dictionary<string, int> table = new System.Collections.Generic.Dictionary<string, int>(10);
                table.Add(WelriTec.BookmarkStart.b("", 5), 0);
                table.Add(WelriTec.BookmarkStart.b("", 5), 1);
                table.Add(WelriTec.BookmarkStart.b("", 5), 2);
                table.Add(WelriTec.BookmarkStart.b("", 5), 3);
                table.Add(WelriTec.BookmarkStart.b("", 5), 4);
                table.Add(WelriTec.BookmarkStart.b("", 5), 5);
                table.Add(WelriTec.BookmarkStart.b("", 5), 6);
                table.Add(WelriTec.BookmarkStart.b("", 5), 7);
                table.Add(WelriTec.BookmarkStart.b("", 5), 8);
                table.Add(WelriTec.BookmarkStart.b("", 5), 9);
                ElementIndexTable.lzc = table;
            }
            int index;
            if (!ElementIndexTable.lzc.TryGetValue(name, out index)) {
                reader.ᜂ();
                continue;
            }
            switch (index) {
                case 0:
                    reader.ᜀ(format.Borders.Top);
                    break;
                // Indexes 1 and 2 both target Left, and 4 and 5 both target Right, so either of
                // two names reaches the same side object.
                case 1:
                case 2:
                    reader.ᜀ(format.Borders.Left);
                    break;
                case 3:
                    reader.ᜀ(format.Borders.Bottom);
                    break;
                case 4:
                case 5:
                    reader.ᜀ(format.Borders.Right);
                    break;
                case 6:
                    reader.ᜀ(format.Borders.DiagonalDown);
                    break;
                case 7:
                    reader.ᜀ(format.Borders.DiagonalUp);
                    break;
                case 8:
                    reader.ᜀ(format.Borders.Horizontal);
                    break;
                case 9:
                    reader.ᜀ(format.Borders.Vertical);
                    break;
                default:
                    reader.ᜂ();
                    break;
            }
        }
    }

    /// <summary>
    /// Reads padding children into format.Paddings with the same lookup-and-switch loop, mapping
    /// six names onto four sides.
    /// </summary>
    private static void ReadPaddings(spr᳦ reader, WelriTec.Formatting.CellFormat format)
    {
        while (reader.ᜃ(WelriTec.BookmarkStart.b("\u1668\u16f5\u16ec\u16eb\u16f8", 5))) {
            string name = reader.ᜭ();
            if (name == null) {
                reader.ᜂ();
                continue;
            }
            // This six-entry table is built once into ElementIndexTable.lzd and is shared like the
            // other two.
            if (ElementIndexTable.lzd == null) {
                System.Collections.Generic.Dictionary<string, int> table = new System.Collections.Generic.Dictionary<string, int>(6);
                table.Add(WelriTec.BookmarkStart.b("", 5), 0);
                table.Add(WelriTec.BookmarkStart.b("", 5), 1);
                table.Add(WelriTec.BookmarkStart.b("", 5), 2);
                table.Add(WelriTec.BookmarkStart.b("", 5), 3);
                table.Add(WelriTec.BookmarkStart.b("", 5), 4);
                table.Add(WelriTec.BookmarkStart.b("", 5), 5);
                ElementIndexTable.lzd = table;
            }
            int index;
            if (!ElementIndexTable.lzd.TryGetValue(name, out index)) {
                reader.ᜂ();
                continue;
            }
            switch (index) {
                case 0:
                    // Each side takes the value of reader.ᜅ() by plain assignment, so if two
                    // elements map to the same side, the one read later replaces the earlier
                    // value.
                    format.Paddings.Top = reader.ᜅ();
                    break;
                case 1:
                case 2:
                    format.Paddings.Left = reader.ᜅ();
                    break;
                case 3:
                    format.Paddings.Bottom = reader.ᜅ();
                    break;
                case 4:
                case 5:
                    format.Paddings.Right = reader.ᜅ();
                    break;
                default:
                    reader.ᜂ();
                    break;
            }
        }
    }
}
