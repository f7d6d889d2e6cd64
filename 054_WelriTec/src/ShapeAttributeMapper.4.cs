/*
 * Reads shape attributes, an inline style string and child elements from a DocumentReader and
 * writes them onto a ShapeBase as numbered properties through __n5feceb66ffc86f38d952786c.
 * Attribute loops read each attribute's value and name from the reader, look the name up in a
 * lazily built static LookupTables dictionary, and dispatch on the index found. ApplyShapeStyle
 * handles the style string, and ApplyShapeChildren turns matching child elements into an EdgeFlags
 * array. Those elements are parsed through ReadPositioning, which relies on ParseValuePair,
 * ParseLengthPair, ParseLength and ParseTypedValue. Names that are not in a table are skipped, so
 * unknown markup leaves the shape unchanged.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;

internal partial class ShapeAttributeMapper
{
    private static void ApplyShapeAttributes2(WelriTec.Fields.Shape.ShapeBase shape, DocumentReader reader)
    {
        int key = 13;
        // Properties 241 and 245 are set to true before any attribute is read, so they stay true
        // unless a matching attribute later overrides them through SetBooleanAttribute.
        shape.__n5feceb66ffc86f38d952786c(241, true);
        shape.__n5feceb66ffc86f38d952786c(245, true);
        while (reader.jgo())
        {
            string value = reader.jgf();
            string name = reader.jgd();
            if (name == null)
                continue;
            // The table is built once, on the first call, and stored in a static field; later
            // calls and later loop passes reuse it.
            if (LookupTables.ahzr == null)
            {
                Dictionary<string, int> table = new Dictionary<string, int>(7);
                table.Add(WelriTec.BookmarkStart.b("", key), 0);
                table.Add(WelriTec.BookmarkStart.b("", key), 1);
                table.Add(WelriTec.BookmarkStart.b("", key), 2);
                table.Add(WelriTec.BookmarkStart.b("", key), 3);
                table.Add(WelriTec.BookmarkStart.b("", key), 4);
                table.Add(WelriTec.BookmarkStart.b("", key), 5);
                table.Add(WelriTec.BookmarkStart.b("", key), 6);
                LookupTables.ahzr = table;
            }
            int index;
            // Attribute names that are not in the table are ignored rather than treated as errors.
            if (!LookupTables.ahzr.TryGetValue(name, out index))
                continue;
            switch (index)
            {
                case 0:
                    SetBooleanAttribute(shape, 241, value);
                    break;
                case 1:
                    // This attribute holds a whole style string, which is split and dispatched
                    // separately by ApplyShapeStyle.
                    ApplyShapeStyle(shape, value);
                    break;
                case 2:
                    SetBooleanAttribute(shape, 245, value);
                    break;
                case 3:
                    SetBooleanAttribute(shape, 246, value);
                    break;
                case 4:
                    SetBooleanAttribute(shape, 247, value);
                    break;
                case 5:
                    SetBooleanAttribute(shape, 249, value);
                    break;
                case 6:
                    shape.__n5feceb66ffc86f38d952786c(192, value);
                    break;
            }
        }
    }

    private static void ApplyShapeStyle(WelriTec.Fields.Shape.ShapeBase shape, string style)
    {
        int key = 19;
        // The style text becomes name/value items, and each item is dispatched through its own
        // 14-entry table held in LookupTables.ahzs.
        FilterItem[] items = ParseFilterList(style);
        for (int i = 0; i < items.Length; i++)
        {
            string value = items[i].znj();
            string name = items[i].zni();
            if (name == null)
                continue;
            if (LookupTables.ahzs == null)
            {
                Dictionary<string, int> table = new Dictionary<string, int>(14);
                table.Add(WelriTec.BookmarkStart.b("", key), 0);
                table.Add(WelriTec.BookmarkStart.b("", key), 1);
                table.Add(WelriTec.BookmarkStart.b("", key), 2);
                table.Add(WelriTec.BookmarkStart.b("", key), 3);
                table.Add(WelriTec.BookmarkStart.b("", key), 4);
                table.Add(WelriTec.BookmarkStart.b("", key), 5);
                table.Add(WelriTec.BookmarkStart.b("", key), 6);
                table.Add(WelriTec.BookmarkStart.b("", key), 7);
                table.Add(WelriTec.BookmarkStart.b("", key), 8);
                table.Add(WelriTec.BookmarkStart.b("", key), 9);
                table.Add(WelriTec.BookmarkStart.b("", key), 10);
                table.Add(WelriTec.BookmarkStart.b("", key), 11);
                table.Add(WelriTec.BookmarkStart.b("", key), 12);
                table.Add(WelriTec.BookmarkStart.b("", key), 13);
                LookupTables.ahzs = table;
            }
            int index;
            if (!LookupTables.ahzs.TryGetValue(name, out index))
                continue;
            switch (index)
            {
                case 0:
                    // Matching double and single quotes are stripped from both ends, so a value
                    // like 'abc' is stored as abc.
                    shape.__n5feceb66ffc86f38d952786c(197, value.Trim(new[] { '"', '\'' }));
                    break;
                case 1:
                    // A value that ParseDouble cannot read falls back to 36 before abmx converts
                    // it.
                    shape.__n5feceb66ffc86f38d952786c(195, UnitConverter2.abmx(ParseDouble(value, 36d)));
                    break;
                case 2:
                    ApplyToggleByValue(shape, 251, WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key), value);
                    break;
                case 3:
                    ApplyToggleByValue(shape, 250, WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key), value);
                    break;
                case 4:
                    ApplyToggleByValue(shape, 254, WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key), value);
                    break;
                case 5:
                    // Only the two recognised values set a property, and each sets a different one
                    // (252 or 255) to true; any other value sets nothing.
                    if (value == WelriTec.BookmarkStart.b("", key))
                        shape.__n5feceb66ffc86f38d952786c(252, true);
                    else if (value == WelriTec.BookmarkStart.b("", key))
                        shape.__n5feceb66ffc86f38d952786c(255, true);
                    break;
                case 6:
                    ApplyToggleByValue(shape, 253, WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key), value);
                    break;
                case 7:
                    shape.__n5feceb66ffc86f38d952786c(194, EnumFormatter.aeuz(value));
                    break;
                case 8:
                    ApplyToggleByValue(shape, 244, WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key), value);
                    break;
                case 9:
                    ApplyEntryValue(shape, 196, value);
                    break;
                case 10:
                    SetBooleanAttribute(shape, 243, value);
                    break;
                case 11:
                    SetBooleanAttribute(shape, 240, value);
                    break;
                case 12:
                    SetBooleanAttribute(shape, 248, value);
                    break;
                case 13:
                    SetBooleanAttribute(shape, 242, value);
                    break;
            }
        }
    }

    private static void ApplyShapeChildren(WelriTec.Fields.Shape.ShapeBase shape, DocumentReader reader)
    {
        int key = 11;
        ArrayList items = new ArrayList();
        // Each pass moves to the next child element of the named parent; the loop ends when none
        // remain.
        while (reader.jgl(WelriTec.BookmarkStart.b("", key)))
        {
            string name = reader.jgd();
            if (name == WelriTec.BookmarkStart.b("", key))
                items.Add(ReadPositioning(reader));
            else
                reader.jgl();
        }
        // The array is stored even when no matching child was found, in which case property 341
        // receives an empty array.
        EdgeFlags[] flags = (EdgeFlags[])items.ToArray(typeof(EdgeFlags));
        shape.__n5feceb66ffc86f38d952786c(341, flags);
    }

    private static EdgeFlags ReadPositioning(DocumentReader reader)
    {
        int key = 14;
        EdgeFlags flags = new EdgeFlags();
        // The left and inside edges default to int.MinValue and the right and outside edges to
        // int.MaxValue, so edges not named by an attribute keep the widest range.
        flags.LeftEdge = new EdgeStyle(int.MinValue);
        flags.RightEdge = new EdgeStyle(int.MaxValue);
        flags.InsideEdge = new EdgeStyle(int.MinValue);
        flags.OutsideEdge = new EdgeStyle(int.MaxValue);
        while (reader.jgo())
        {
            string value = reader.jgf();
            string name = reader.jgd();
            if (name == null)
                continue;
            if (LookupTables.ahzt == null)
            {
                Dictionary<string, int> table = new Dictionary<string, int>(7);
                table.Add(WelriTec.BookmarkStart.b("", key), 0);
                table.Add(WelriTec.BookmarkStart.b("", key), 1);
                table.Add(WelriTec.BookmarkStart.b("", key), 2);
                table.Add(WelriTec.BookmarkStart.b("", key), 3);
                table.Add(WelriTec.BookmarkStart.b("", key), 4);
                table.Add(WelriTec.BookmarkStart.b("", key), 5);
                table.Add(WelriTec.BookmarkStart.b("", key), 6);
                LookupTables.ahzt = table;
            }
            int index;
            if (!LookupTables.ahzt.TryGetValue(name, out index))
                continue;
            CoordinatePair range;
            switch (index)
            {
                case 0:
                    // Both halves of the comma-separated value are parsed by ParseTypedValue into
                    // the primary and secondary options.
                    ShapeValuePair pair = ParseValuePair(value);
                    flags.PrimaryOptions = pair.iyp();
                    flags.SecondaryOptions = pair.iyq();
                    break;
                case 1:
                    // This attribute only raises a flag; its value is not read.
                    flags.Selected = true;
                    break;
                case 2:
                    flags.Visible = true;
                    // The two kinds of attribute handled in cases 2 and 3 write the same top and
                    // bottom edges, so if both appear the later one wins.
                    range = ParseLengthPair(value);
                    flags.TopEdge = range.yqp();
                    flags.BottomEdge = range.yqq();
                    break;
                case 3:
                    flags.Highlighted = true;
                    range = ParseLengthPair(value);
                    flags.TopEdge = range.yqp();
                    flags.BottomEdge = range.yqq();
                    break;
                case 4:
                    flags.Hidden = true;
                    range = ParseLengthPair(value);
                    flags.LeftEdge = range.yqp();
                    flags.RightEdge = range.yqq();
                    break;
                case 5:
                    flags.Locked = true;
                    range = ParseLengthPair(value);
                    flags.LeftEdge = range.yqp();
                    flags.RightEdge = range.yqq();
                    break;
                case 6:
                    flags.Locked = true;
                    range = ParseLengthPair(value);
                    // Unlike cases 4 and 5, this sets Locked but writes the inside and outside
                    // edges instead of left and right.
                    flags.InsideEdge = range.yqp();
                    flags.OutsideEdge = range.yqq();
                    break;
            }
        }
        return flags;
    }

    private static ShapeValuePair ParseValuePair(string text)
    {
        // The text must hold at least two comma-separated parts; with no comma, reading parts[1]
        // throws IndexOutOfRangeException, and any extra parts are ignored.
        string[] parts = text.Split(',');
        return new ShapeValuePair(ParseTypedValue(parts[0]), ParseTypedValue(parts[1]));
    }

    private static CoordinatePair ParseLengthPair(string text)
    {
        string[] parts = text.Split(',');
        return new CoordinatePair(ParseLength(parts[0]), ParseLength(parts[1]));
    }

    private static EdgeStyle ParseLength(string text)
    {
        int key = 14;
        // Three exact keywords map to the reserved indices 0, 1 and 2, each marked with the true
        // flag.
        if (text == WelriTec.BookmarkStart.b("", key))
            return new EdgeStyle(0, true);
        if (text == WelriTec.BookmarkStart.b("", key))
            return new EdgeStyle(1, true);
        if (text == WelriTec.BookmarkStart.b("", key))
            return new EdgeStyle(2, true);
        if (text.StartsWith(WelriTec.BookmarkStart.b("", key)))
            return new EdgeStyle(ValueConverter2.ParseIntegerStrict(text.TrimStart('@')) + 3, true);
        if (text.StartsWith(WelriTec.BookmarkStart.b("", key)))
            return new EdgeStyle(ValueConverter2.ParseIntegerStrict(text.TrimStart('#')) + 256, true);
        // Plain numbers are taken as they are and marked with the false flag, which separates them
        // from the keyword and prefixed forms.
        return new EdgeStyle(ValueConverter2.ParseIntegerStrict(text), false);
    }

    /// <summary>
    /// This follows the same pattern as ParseLength, but the prefixed forms keep their raw integer
    /// and are told apart by HandleType instead of by an offset.
    /// </summary>
    private static CellOptions ParseTypedValue(string text)
    {
        int key = 9;
        if (text == WelriTec.BookmarkStart.b("", key))
            return new CellOptions(HandleType.TopLeft, 0);
        if (text == WelriTec.BookmarkStart.b("", key))
            return new CellOptions(HandleType.Center, 0);
        if (text == WelriTec.BookmarkStart.b("", key))
            return new CellOptions(HandleType.BottomRight, 0);
        if (text.StartsWith(WelriTec.BookmarkStart.b("", key)))
            return new CellOptions(HandleType.FormulaReference, ValueConverter2.ParseIntegerStrict(text.TrimStart('@')));
        if (text.StartsWith(WelriTec.BookmarkStart.b("", key)))
            return new CellOptions(HandleType.AdjustReference, ValueConverter2.ParseIntegerStrict(text.TrimStart('#')));
        return new CellOptions(HandleType.Constant, ValueConverter2.ParseIntegerStrict(text));
    }

    private static void ApplyShapeText(WelriTec.Fields.Shape.ShapeBase shape, DocumentReader reader)
    {
        int key = 8;
        while (reader.jgo())
        {
            string value = reader.jgf();
            string name = reader.jgd();
            if (name == null)
                continue;
            // The first matching name wins; each of the four names maps its value onto a different
            // boolean property.
            if (name == WelriTec.BookmarkStart.b("", key))
                SetBooleanAttribute(shape, 120, value);
            else if (name == WelriTec.BookmarkStart.b("", key))
                SetBooleanAttribute(shape, 124, value);
            else if (name == WelriTec.BookmarkStart.b("", key))
                SetBooleanAttribute(shape, 125, value);
            else if (name == WelriTec.BookmarkStart.b("", key))
                SetBooleanAttribute(shape, 828, value);
        }
    }

    private static void CopyShapeProperties(DocumentContext context, WelriTec.Fields.Shape.ShapeBase shape)
    {
        int key = 4;
        // Rectangle shapes are switched to TextBox before anything is read; other shape types keep
        // their type.
        if (shape.ShapeType == WelriTec.Documents.ShapeType.Rectangle)
            shape.SetShapeType(WelriTec.Documents.ShapeType.TextBox);
        // One reader serves both loops, so all attributes are consumed before the child elements
        // are walked.
        DocumentReader reader = context.__nb17ef6d19c7a5b1ee83b907c();
        while (reader.jgo())
        {
            string name = reader.jgd();
            if (name == null)
                continue;
            if (name == WelriTec.BookmarkStart.b("", key))
                ApplyStyleString(context, shape, reader.jgf());
            else if (name == WelriTec.BookmarkStart.b("", key))
                ApplyShapeValues(shape, reader.jgf());
        }
        // In the child pass, matching children hand the shape back to the context and all other
        // children are skipped.
        while (reader.jgl(WelriTec.BookmarkStart.b("", key)))
        {
            string name = reader.jgd();
            if (name == WelriTec.BookmarkStart.b("", key))
                context.__n785f3ec7eb32f30b90cd0fcf(shape);
            else
                reader.jgl();
        }
    }
}
