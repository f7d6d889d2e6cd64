/*
 * Turns attribute names and values from a shape's markup into numbered properties on a ShapeBase.
 * Two parsers at the top turn single tokens into CoordinateValue and AdjustHandle objects. The
 * other methods each walk one element's attributes with ShapeAttributeReader, match each name, and
 * store a converted value through shape.__n5feceb66ffc86f38d952786c under a numeric property id,
 * often by way of ApplyBoolFlag or SetPropertyFromString. Several of them read attributes first
 * and then child elements on the same reader. Name-to-case tables for the two larger switches are
 * static LookupTables fields, filled on first use and shared by all later calls.
 */
using System.Collections;
using System.Collections.Generic;
using WelriTec.Documents;
using WelriTec.Fields.Shape;

internal partial class ShapeAttributeApplier {
    /// <summary>
    /// Three fixed keywords take the values 0, 1 and 2. A prefixed form is shifted up by 3 or by
    /// 256 so that it lands above them. Any other text gives an unflagged value.
    /// </summary>
    private static CoordinateValue ParseOffsetValue(string value) {
        string text = value;
        if (text != null) {
            if (text == "") {
                return new CoordinateValue(0, true);
            }
            if (text == "") {
                return new CoordinateValue(1, true);
            }
            if (text == "") {
                return new CoordinateValue(2, true);
            }
        }
        // The '@' form starts at 3, just past the three keyword values. For example, if waq yields
        // 5 for the trimmed text, the result is 8 and is flagged true.
        if (value.StartsWith("")) {
            // TrimStart removes every leading '@', not only the first one.
            return new CoordinateValue(NumberParser.waq(value.TrimStart('@')) + 3, true);
        }
        if (value.StartsWith("")) {
            // The '#' form is shifted by 256. If waq yields 2, the result is 258 and is flagged
            // true.
            return new CoordinateValue(NumberParser.waq(value.TrimStart('#')) + 256, true);
        }
        // Plain text keeps waq's result unshifted, and the false flag sets it apart from the
        // keyword and prefixed forms.
        return new CoordinateValue(NumberParser.waq(value), false);
    }
    /// <summary>
    /// Reads the same token grammar as ParseOffsetValue, but it records the kind of token in a
    /// HandlePositionType instead of shifting the number. The three keyword positions carry 0 as
    /// their number.
    /// </summary>
    private static AdjustHandle ParseHandlePosition(string value) {
        string text = value;
        if (text != null) {
            if (text == "") {
                return new AdjustHandle(HandlePositionType.LeftTop, 0);
            }
            if (text == "") {
                return new AdjustHandle(HandlePositionType.RightBottom, 0);
            }
            if (text == "") {
                return new AdjustHandle(HandlePositionType.Center, 0);
            }
        }
        // For the '@' and '#' forms, the number is waq's result for the text with its leading
        // prefix characters trimmed, and it is stored without any offset.
        if (value.StartsWith("")) {
            return new AdjustHandle(HandlePositionType.Formula, NumberParser.waq(value.TrimStart('@')));
        }
        if (value.StartsWith("")) {
            return new AdjustHandle(HandlePositionType.Adjust, NumberParser.waq(value.TrimStart('#')));
        }
        // Any text that matches no keyword and no prefix becomes a Constant handle built from waq
        // on the whole string.
        return new AdjustHandle(HandlePositionType.Constant, NumberParser.waq(value));
    }
    /// <summary>
    /// In each pass the value is read with ecf before the name is read with ecd. One recognised
    /// name is skipped on purpose. Four names set the boolean properties 120, 124, 125 and 828, and
    /// unknown names are ignored.
    /// </summary>
    private static void WriteShapeStyle(ShapeBase shape, ShapeAttributeReader reader) {
        string value = default;
        while (reader.ecn()) {
            value = reader.ecf();
            string name = reader.ecd();
            if (name == null) continue;
            if (name == "") continue;
            if (name == "") {
                ApplyBoolFlag(shape, 120, value);
            }
            else if (name == "") {
                ApplyBoolFlag(shape, 124, value);
            }
            else if (name == "") {
                ApplyBoolFlag(shape, 125, value);
            }
            else if (name == "") {
                ApplyBoolFlag(shape, 828, value);
            }
        }
    }
    /// <summary>
    /// The shape type is changed before any attribute is applied, so all the later steps work on
    /// the TextBox type.
    /// </summary>
    private static void ApplyShapeProperties2(ConversionContext context, ShapeBase shape) {
        if (shape.ShapeType == ShapeType.Rectangle) {
            shape.SetShapeType(ShapeType.TextBox);
        }
        ShapeAttributeReader reader = context.__n8527a891e224136950ff32ca();
        // The first loop handles attributes. One name sends its value to ApplyShapeEntries and
        // another sends it to ApplyIndexedGroups.
        while (reader.ecn()) {
            string name = reader.ecd();
            if (name == null) continue;
            if (name == "") {
                ApplyShapeEntries(context, shape, reader.ecf());
            }
            else if (name == "") {
                ApplyIndexedGroups(shape, reader.ecf());
            }
        }
        // The second loop walks child elements. One element name is handed to the context together
        // with this shape, and every other element goes to the reader's
        // __nd4735e3a265e16eee03f5971 instead.
        while (reader.__n4e07408562bedb8b60ce05c1("")) {
            string elementName = reader.ecd();
            if (elementName != null && elementName == "") {
                context.__nf5ca38f748a1d6eaf726b8a4(shape);
            }
            else {
                reader.__nd4735e3a265e16eee03f5971();
            }
        }
    }
    /// <summary>
    /// Two layout values are gathered over the whole list before anything is applied, so the pair
    /// can be judged together. If a key appears more than once, its last value wins.
    /// </summary>
    private static void ApplyShapeEntries(ConversionContext context, ShapeBase shape, string text) {
        EntryItem[] items = ParseItemList(text);
        string layoutFlow = null;
        string layoutFlowAlt = null;
        foreach (EntryItem item in items) {
            string value = item.edf();
            string key = item.ede();
            if (key == null) continue;
            if (key == "") {
                layoutFlow = value;
            }
            else if (key == "") {
                layoutFlowAlt = value;
            }
            else if (key == "") {
                ApplyBoolFlag(shape, 190, value);
            }
            else if (key == "") {
                // Trim removes '#' from both ends of the value before it is stored under property
                // 142.
                shape.__n5feceb66ffc86f38d952786c(142, value.Trim('#'));
            }
        }
        // If the first layout key never appears, property 136 is left untouched, even when the
        // alternate key was present.
        if (layoutFlow == null) return;
        // One specific pair of values forces BottomToTop. Every other value of the first key goes
        // through ValueConverter.khi, and in that case the alternate value is not used.
        if (layoutFlow == "" && layoutFlowAlt == "") {
            shape.__n5feceb66ffc86f38d952786c(136, LayoutFlow.BottomToTop);
            return;
        }
        shape.__n5feceb66ffc86f38d952786c(136, ValueConverter.khi(layoutFlow));
    }
    /// <summary>
    /// Attribute names are mapped through a table to the cases 0 to 7. After the attribute loop,
    /// child elements are scanned, and one element name starts ApplyShapeEntryList on the same
    /// reader.
    /// </summary>
    private static void ApplyTextFlowStyle(ShapeBase shape, ShapeAttributeReader reader) {
        while (reader.ecn()) {
            string name = reader.ecd();
            if (name == null) continue;
            // The table is built only while the static field is null. Later calls reuse the
            // instance already stored there.
            if (LookupTables.afxy == null) {
                LookupTables.afxy = new Dictionary<string, int>(8)
                {
                    {
                        "",
                        0
                    },
                    {
                        "",
                        1
                    },
                    {
                        "",
                        2
                    },
                    {
                        "",
                        3
                    },
                    {
                        "",
                        4
                    },
                    {
                        "",
                        5
                    },
                    {
                        "",
                        6
                    },
                    {
                        "",
                        7
                    }
                };
            }
            int index;
            // A name that is not in the table is skipped. The name mapped to 0 is found in the
            // table but sets nothing.
            if (!LookupTables.afxy.TryGetValue(name, out index)) continue;
            switch (index) {
            case 0:
                break;
            case 1:
                // Cases 1 to 4 take their value from reader.ecg() rather than from ecf, unlike
                // cases 5 to 7.
                shape.__n5feceb66ffc86f38d952786c(1281, reader.ecg());
                break;
            case 2:
                shape.__n5feceb66ffc86f38d952786c(1285, reader.ecg());
                break;
            case 3:
                shape.__n5feceb66ffc86f38d952786c(1286, reader.ecg());
                break;
            case 4:
                shape.__n5feceb66ffc86f38d952786c(1287, reader.ecg());
                break;
            case 5:
                // Property 1288 receives the int array that ParseIntArray builds from the raw
                // attribute text.
                shape.__n5feceb66ffc86f38d952786c(1288, ParseIntArray(reader.ecf()));
                break;
            case 6:
                {
                    ApplyBoolFlag(shape, 1340, reader.ecf());
                }
                break;
            case 7:
                {
                    ApplyBoolFlag(shape, 1341, reader.ecf());
                }
                break;
            }
        }
        // This loop consumes child elements of the current element. Elements with other names are
        // passed over without any other action.
        while (reader.__n4e07408562bedb8b60ce05c1("")) {
            string elementName = reader.ecd();
            if (elementName != null && elementName == "") {
                ApplyShapeEntryList(shape, reader);
            }
        }
    }
    /// <summary>
    /// Collects one ShapeEntry for each matching child element, in document order, and always sets
    /// property 1284. If no children match, it stores an empty array.
    /// </summary>
    private static void ApplyShapeEntryList(ShapeBase shape, ShapeAttributeReader reader) {
        ArrayList entries = new ArrayList();
        while (reader.__n4e07408562bedb8b60ce05c1("")) {
            string name = reader.ecd();
            if (name != null && name == "") {
                entries.Add(ReadShapeEntry(reader));
            }
        }
        // ToArray with typeof(ShapeEntry) produces a typed array from the untyped list. This works
        // because ReadShapeEntry only ever adds ShapeEntry objects.
        ShapeEntry[] result = (ShapeEntry[])entries.ToArray(typeof(ShapeEntry));
        shape.__n5feceb66ffc86f38d952786c(1284, result);
    }
    /// <summary>
    /// Fills one entry from the attributes of the current child. Three names set acac, acad and
    /// acae through TextConverter.advi, and one name is skipped.
    /// </summary>
    private static ShapeEntry ReadShapeEntry(ShapeAttributeReader reader) {
        // Any field whose attribute is missing keeps the value it was given when the entry was
        // constructed. A repeated attribute overwrites the earlier value.
        ShapeEntry entry = new ShapeEntry();
        while (reader.ecn()) {
            string value = reader.ecf();
            string name = reader.ecd();
            if (name == null) continue;
            if (name == "") continue;
            if (name == "") {
                entry.acac = TextConverter.advi(value);
            }
            else if (name == "") {
                entry.acad = TextConverter.advi(value);
            }
            else if (name == "") {
                entry.acae = TextConverter.advi(value);
            }
        }
        return entry;
    }
    /// <summary>
    /// Maps 14 attribute names to cases. Cases 1 to 6 set properties 832 to 837 through converters
    /// or SetPropertyFromString, and cases 7 to 13 set the boolean properties 889 to 895.
    /// </summary>
    private static void ApplyShapeFormatting(ShapeBase shape, ShapeAttributeReader reader) {
        while (reader.ecn()) {
            string value = reader.ecf();
            string name = reader.ecd();
            if (name == null) continue;
            // This table is built lazily in the same way as afxy, but it is a separate static
            // field with its own 14 entries.
            if (LookupTables.afxz == null) {
                LookupTables.afxz = new Dictionary<string, int>(14)
                {
                    {
                        "",
                        0
                    },
                    {
                        "",
                        1
                    },
                    {
                        "",
                        2
                    },
                    {
                        "",
                        3
                    },
                    {
                        "",
                        4
                    },
                    {
                        "",
                        5
                    },
                    {
                        "",
                        6
                    },
                    {
                        "",
                        7
                    },
                    {
                        "",
                        8
                    },
                    {
                        "",
                        9
                    },
                    {
                        "",
                        10
                    },
                    {
                        "",
                        11
                    },
                    {
                        "",
                        12
                    },
                    {
                        "",
                        13
                    }
                };
            }
            int index;
            if (!LookupTables.afxz.TryGetValue(name, out index)) continue;
            switch (index) {
            case 0:
                break;
            case 1:
                // Cases 1, 3 and 4 each use a different ValueConverter method (khh, kgv or kgu)
                // for their property.
                shape.__n5feceb66ffc86f38d952786c(832, ValueConverter.khh(value));
                break;
            case 2:
                {
                    // Cases 2, 5 and 6 hand the raw string to SetPropertyFromString, which is left
                    // to convert it for the given id.
                    SetPropertyFromString(shape, 833, value);
                }
                break;
            case 3:
                shape.__n5feceb66ffc86f38d952786c(834, ValueConverter.kgv(value));
                break;
            case 4:
                shape.__n5feceb66ffc86f38d952786c(835, ValueConverter.kgu(value));
                break;
            case 5:
                {
                    SetPropertyFromString(shape, 836, value);
                }
                break;
            case 6:
                {
                    SetPropertyFromString(shape, 837, value);
                }
                break;
            case 7:
                {
                    // Cases 7 to 13 each pass the raw value to ApplyBoolFlag with consecutive ids
                    // starting at 889.
                    ApplyBoolFlag(shape, 889, value);
                }
                break;
            case 8:
                {
                    ApplyBoolFlag(shape, 890, value);
                }
                break;
            case 9:
                {
                    ApplyBoolFlag(shape, 891, value);
                }
                break;
            case 10:
                {
                    ApplyBoolFlag(shape, 892, value);
                }
                break;
            case 11:
                {
                    ApplyBoolFlag(shape, 893, value);
                }
                break;
            case 12:
                {
                    ApplyBoolFlag(shape, 894, value);
                }
                break;
            case 13:
                {
                    ApplyBoolFlag(shape, 895, value);
                }
                break;
            }
        }
    }
}
