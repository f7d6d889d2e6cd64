/*
 * Applies attribute text from a shape's markup to a ShapeBase by storing typed values under
 * numeric keys with SetAttr. Most helpers split a string on commas or semicolons and wrap each
 * piece in a PositionValue. A key is set only when its piece parses as the kind the helper needs
 * (number, fixed, length or integer), so a piece that cannot be used leaves any existing value on
 * the shape unchanged. List helpers map list positions onto consecutive keys and stop when the
 * pieces run out. ApplyWrapStyle and ApplyBorder instead read name/value pairs from a
 * ShapeAttributeReader until Read returns false.
 */
using System;
using WelriTec.Collections;
using WelriTec.Documents;

internal partial class ShapeAttributeApplier
{
    /// <summary>
    /// Each ';'-separated entry is a position and a color separated by one space. The result keeps
    /// the entry order.
    /// </summary>
    private static KeyValueItem[] ParseEntries(string value)
    {
        string[] entries = value.Split(new char[] { ';' });
        KeyValueItem[] items = new KeyValueItem[entries.Length];
        for (int i = 0; i < entries.Length; i++)
        {
            string[] parts = entries[i].Split(new char[] { ' ' });
            PositionValue position = new PositionValue(parts[0]);
            // A single entry whose position is not fixed makes the whole call return null, and
            // entries already parsed are discarded rather than returned as a partial array.
            if (!position.IsFixed())
            {
                return null;
            }
            KeyValueItem item = new KeyValueItem();
            item.Position = position.GetFixed();
            item.Color = ColorParser2.ParseColor(parts[1]);
            items[i] = item;
        }
        return items;
    }

    private static void ApplyWrapStyle(WelriTec.Fields.Shape.ShapeBase shape, ShapeAttributeReader reader)
    {
        // Reads every remaining pair from the reader. Pairs with a null name are skipped.
        while (reader.Read())
        {
            string value = reader.GetValue();
            string name = reader.GetName();
            if (name == null)
            {
                continue;
            }
            if (name == ColumnCollection.b("", 7))
            {
                TextWrappingStyle style = ValueConverter.ToWrappingStyle(value);
                // The style is stored unless the shape already has key 0x1001 and the new style is
                // Inline. In that case both the old value and key 0x3c2 are kept.
                if (!shape.ShapePr.HasAttr(0x1001) || style != TextWrappingStyle.Inline)
                {
                    shape.ShapePr.Remove(0x3c2);
                    shape.SetAttr(0x1001, style);
                }
            }
            else if (name == ColumnCollection.b("", 7))
            {
                shape.SetAttr(0x1002, ValueConverter.ToWrapType(value));
            }
        }
    }

    private static void ApplyBorder(WelriTec.Fields.Shape.ShapeBase shape, int key, ShapeAttributeReader reader)
    {
        // The cast requires a Border to be stored under key before the call. The loop then changes
        // that same object in place instead of storing a new one.
        WelriTec.Formatting.Border border = (WelriTec.Formatting.Border) shape.ShapePr.GetAttr(key);
        while (reader.Read())
        {
            string value = reader.GetValue();
            string name = reader.GetName();
            if (name == null)
            {
                continue;
            }
            if (name == ColumnCollection.b("", 3))
            {
                border.SetAttr(2, ValueConverter.ToColor(value));
            }
            else if (name == ColumnCollection.b("", 3))
            {
                // The parsed length is divided by 8, so a parsed value of 16 gives a LineWidth of
                // 2.
                border.LineWidth = NumberParser.ParseLength(value) / 8f;
            }
            else if (name == ColumnCollection.b("", 3))
            {
                // Only the exact string "t" turns Shadow on. Any other value for this name,
                // including "true", sets it to false.
                border.Shadow = value == "t";
            }
        }
    }

    private static void ApplyBoolFlag(WelriTec.Fields.Shape.ShapeBase shape, int key, string value)
    {
        // A null value leaves the key untouched. So does a value that matches neither group below.
        if (value == null)
        {
            return;
        }
        if (value == ColumnCollection.b("", 1) || value == ColumnCollection.b("", 1) || value == ColumnCollection.b("", 1))
        {
            shape.SetAttr(key, true);
        }
        else if (value == ColumnCollection.b("", 1) || value == ColumnCollection.b("", 1) || value == ColumnCollection.b("", 1))
        {
            shape.SetAttr(key, false);
        }
    }

    /// <summary>
    /// Uses exact string comparison. If trueValue and falseValue are equal, the true branch wins.
    /// If nothing matches, the key is not changed.
    /// </summary>
    private static void ApplyFlagByMatch(WelriTec.Fields.Shape.ShapeBase shape, int key, string trueValue, string falseValue, string value)
    {
        if (value == trueValue)
        {
            shape.SetAttr(key, true);
        }
        else if (value == falseValue)
        {
            shape.SetAttr(key, false);
        }
    }

    /// <summary>
    /// The returned descriptor has only its color set from the parsed value.
    /// </summary>
    private static BorderDescriptor CreateStyleRecord(string value)
    {
        BorderDescriptor descriptor = new BorderDescriptor();
        descriptor.SetColor(ColorParser2.ParseColor(value));
        return descriptor;
    }

    private static void SetPropertyFromString(WelriTec.Fields.Shape.ShapeBase shape, int key, string value)
    {
        SetOptionalValue(shape, key, new PositionValue(value));
    }

    private static void SetOptionalValue(WelriTec.Fields.Shape.ShapeBase shape, int key, PositionValue value)
    {
        // Stores the value only when the text parsed to a number. Otherwise the shape keeps
        // whatever the key already held.
        if (value.HasNumber())
        {
            shape.SetAttr(key, value.GetNumber());
        }
    }

    private static void SetIntProperty(WelriTec.Fields.Shape.ShapeBase shape, int key, string value)
    {
        SetIntValue(shape, key, new PositionValue(value));
    }

    private static void SetIntValue(WelriTec.Fields.Shape.ShapeBase shape, int key, PositionValue value)
    {
        // Only a fixed value is stored. Any other parse result is ignored.
        if (value.IsFixed())
        {
            shape.SetAttr(key, value.GetFixed());
        }
    }

    private static void SetStringProperty(WelriTec.Fields.Shape.ShapeBase shape, int key, string value)
    {
        PositionValue position = new PositionValue(value);
        // Stores the value only when the text reads as a length.
        if (position.IsLength())
        {
            shape.SetAttr(key, position.GetLength());
        }
    }

    private static void SetTextProperty(WelriTec.Fields.Shape.ShapeBase shape, int key, string value)
    {
        // Empty input is skipped. Non-empty text goes to NumberParser.ParseInteger.
        if (StringHelper.IsNotEmpty(value))
        {
            shape.SetAttr(key, NumberParser.ParseInteger(value));
        }
    }

    private static int[] ParseIntArray(string value)
    {
        string[] parts = value.Split(new char[] { ',' });
        int[] result = new int[parts.Length];
        for (int i = 0; i < parts.Length; i++)
        {
            // Math.Round uses round-half-to-even by default, so "2.5" gives 2 and "3.5" gives 4.
            result[i] = (int) Math.Round(NumberParser.ParseDouble(parts[i]));
        }
        return result;
    }

    /// <summary>
    /// Piece i goes to key 327 + i. An empty piece is skipped but still uses up its index, so
    /// "5,,7" sets 327 to 5 and 329 to 7 and leaves 328 unchanged.
    /// </summary>
    private static void SetIndexedProperties(WelriTec.Fields.Shape.ShapeBase shape, string value)
    {
        if (!StringHelper.IsNotEmpty(value))
        {
            return;
        }
        string[] parts = value.Split(new char[] { ',' });
        for (int i = 0; i < parts.Length; i++)
        {
            string part = parts[i];
            if (part != "")
            {
                shape.SetAttr(327 + i, NumberParser.ParseInteger(part));
            }
        }
    }

    private static void SetPathBounds(WelriTec.Fields.Shape.ShapeBase shape, string value)
    {
        if (!StringHelper.IsNotEmpty(value))
        {
            return;
        }
        PathDataParser parser = new PathDataParser(value);
        // Segments from the parser go to key 326 and curves go to key 325.
        shape.SetAttr(326, parser.Segments);
        shape.SetAttr(325, parser.Curves);
    }

    private static void BuildPath(WelriTec.Fields.Shape.ShapeBase shape, string value)
    {
        if (!StringHelper.IsNotEmpty(value))
        {
            return;
        }
        PositionValue[] values = ParseValueList(value);
        // Values are taken in pairs, and an odd trailing value is dropped. Five values give two
        // points.
        PointValue[] points = new PointValue[values.Length / 2];
        for (int i = 0; i < points.Length; i++)
        {
            points[i] = new PointValue(values[2 * i].GetCoordinate(), values[2 * i + 1].GetCoordinate());
        }
        shape.SetAttr(325, points);
        // The array holds one MoveTo, then alternating EscapeAutoLine at odd indexes and LineTo at
        // even indexes, then End. For two points the length is 5: MoveTo, EscapeAutoLine, LineTo,
        // EscapeAutoLine, End.
        PathSegment[] segments = new PathSegment[points.Length * 2 + 1];
        segments[0] = new PathSegment(WelriTec.Fields.Shape.PathType.MoveTo, 0);
        for (int i = 1; i < segments.Length - 1; i++)
        {
            if (StringHelper.IsOdd((long) i))
            {
                segments[i] = new PathSegment(WelriTec.Fields.Shape.PathType.EscapeAutoLine, 0);
            }
            else
            {
                segments[i] = new PathSegment(WelriTec.Fields.Shape.PathType.LineTo, 1);
            }
        }
        // With zero points the array has length 1, so End overwrites the MoveTo at index 0 and the
        // stored path is just End.
        segments[segments.Length - 1] = new PathSegment(WelriTec.Fields.Shape.PathType.End, 0);
        shape.SetAttr(326, segments);
    }

    private static void ApplyIndexedValues(WelriTec.Fields.Shape.ShapeBase shape, string value)
    {
        // The first four pieces go to keys 521–524 as fixed values, and the next two go to 525–526
        // through TextConverter. The method returns as soon as the pieces are used up, so "1,2"
        // sets only 521 and 522. Pieces after the sixth are ignored.
        string[] parts = value.Split(new char[] { ',' });
        int index = 0;
        int last = parts.Length - 1;
        for (int key = 521; key <= 524; key++)
        {
            SetIntProperty(shape, key, parts[index]);
            index++;
            if (index > last)
            {
                return;
            }
        }
        for (int key = 525; key <= 526; key++)
        {
            string part = parts[index];
            // Empty pieces are skipped here but still use up their key.
            if (part != "")
            {
                shape.SetAttr(key, TextConverter.ToValue(part));
            }
            index++;
            if (index > last)
            {
                return;
            }
        }
    }

    private static void ApplyIndexedGroups(WelriTec.Fields.Shape.ShapeBase shape, string value)
    {
        string[] parts = value.Split(new char[] { ',' });
        int index = 0;
        int last = parts.Length - 1;
        // Up to four pieces go to keys 129–132. Each is stored only if it parses to a number.
        for (int key = 129; key <= 132; key++)
        {
            SetPropertyFromString(shape, key, parts[index]);
            index++;
            if (index > last)
            {
                return;
            }
        }
    }

    private static void ApplyPositionValues(WelriTec.Fields.Shape.ShapeBase shape, string value)
    {
        // ParseValueList always returns at least one element, because String.Split on text with no
        // comma yields one piece. That makes values[0] safe to read. The first two values are
        // stored if fixed and the third if numeric. Later values are ignored.
        PositionValue[] values = ParseValueList(value);
        SetIntValue(shape, 710, values[0]);
        if (values.Length > 1)
        {
            SetIntValue(shape, 711, values[1]);
        }
        if (values.Length > 2)
        {
            SetOptionalValue(shape, 712, values[2]);
        }
    }

    private static void ApplyTripleValues(WelriTec.Fields.Shape.ShapeBase shape, int firstKey, int secondKey, int thirdKey, string value)
    {
        // Up to three pieces are applied. Empty ones are skipped by SetTextProperty, so ",4" sets
        // only secondKey.
        string[] parts = value.Split(new char[] { ',' });
        SetTextProperty(shape, firstKey, parts[0]);
        if (parts.Length > 1)
        {
            SetTextProperty(shape, secondKey, parts[1]);
        }
        if (parts.Length > 2)
        {
            SetTextProperty(shape, thirdKey, parts[2]);
        }
    }

    private static void ApplyTripleValuesByIndex(WelriTec.Fields.Shape.ShapeBase shape, int firstKey, int secondKey, int thirdKey, string value)
    {
        // Up to three values are stored, each only if it parses to a number.
        PositionValue[] values = ParseValueList(value);
        SetOptionalValue(shape, firstKey, values[0]);
        if (values.Length > 1)
        {
            SetOptionalValue(shape, secondKey, values[1]);
        }
        if (values.Length > 2)
        {
            SetOptionalValue(shape, thirdKey, values[2]);
        }
    }

    private static void ApplyPairValues(WelriTec.Fields.Shape.ShapeBase shape, int firstKey, int secondKey, string value)
    {
        // Stores up to two values, each only if it parses to a number.
        PositionValue[] values = ParseValueList(value);
        SetOptionalValue(shape, firstKey, values[0]);
        if (values.Length > 1)
        {
            SetOptionalValue(shape, secondKey, values[1]);
        }
    }

    private static void ApplyPairValuesAlt(WelriTec.Fields.Shape.ShapeBase shape, int firstKey, int secondKey, string value)
    {
        // Same as ApplyPairValues, except a value is stored only when it is fixed.
        PositionValue[] values = ParseValueList(value);
        SetIntValue(shape, firstKey, values[0]);
        if (values.Length > 1)
        {
            SetIntValue(shape, secondKey, values[1]);
        }
    }

    private static double ParseDoubleOrDefault(string value, double defaultValue)
    {
        PositionValue position = new PositionValue(value);
        // Text that does not parse as a number returns the caller's default.
        if (!position.HasNumber())
        {
            return defaultValue;
        }
        return position.GetDouble();
    }

    private static int ParseIntOrDefault(string value)
    {
        PositionValue position = new PositionValue(value);
        // A non-integer input returns 0, which cannot be told apart from a parsed 0.
        if (!position.IsInteger())
        {
            return 0;
        }
        return position.GetInteger();
    }

    private static PositionValue[] ParseValueList(string value)
    {
        // Pieces are not trimmed, so any surrounding spaces are passed to PositionValue.
        string[] parts = value.Split(new char[] { ',' });
        PositionValue[] values = new PositionValue[parts.Length];
        for (int i = 0; i < parts.Length; i++)
        {
            values[i] = new PositionValue(parts[i]);
        }
        return values;
    }

    private static EntryItem[] ParseItemList(string value)
    {
        // Entries for which EntryItem.Parse yields null are dropped, so the result can be shorter
        // than the number of ';'-separated pieces.
        string[] parts = value.Split(new char[] { ';' });
        EntryItem[] items = new EntryItem[parts.Length];
        for (int i = 0; i < parts.Length; i++)
        {
            items[i] = EntryItem.Parse(parts[i]);
        }
        return RemoveNulls(items);
    }

    /// <summary>
    /// Compacts non-null items to the front of the input array, overwriting it, and copies that
    /// prefix out. [a, null, b] leaves the input as [a, b, b] and returns [a, b] with order kept.
    /// </summary>
    private static EntryItem[] RemoveNulls(EntryItem[] items)
    {
        int count = 0;
        for (int i = 0; i < items.Length; i++)
        {
            if (items[i] != null)
            {
                items[count++] = items[i];
            }
        }
        EntryItem[] result = new EntryItem[count];
        for (int i = 0; i < result.Length; i++)
        {
            result[i] = items[i];
        }
        return result;
    }
}
