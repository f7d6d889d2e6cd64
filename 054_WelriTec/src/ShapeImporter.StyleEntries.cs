/*
 * Turns string-valued shape style properties into typed values and passes them to
 * ShapeBase.__n5feceb66ffc86f38d952786c under integer keys. Comma- or semicolon-separated text is
 * split into tokens, and each token is wrapped in a MeasurementParser or passed to NumberParser.
 * Setters such as SetValueAttribute, SetOptionalAttribute and SetAlternateAttribute pass a value
 * on only when their unit check holds, so rejected tokens leave the shape as it was.
 * ApplyTextWrapping and ApplyBorder instead walk a DocumentReader, fetching a value and a name on
 * each pass and branching on the name. ParseValueList and ParseItemList are the shared splitting
 * helpers.
 */
using System;
using System.Collections.Generic;

using WelriTec;
using WelriTec.Formatting;
using WelriTec.Documents;
using WelriTec.Fields.Shape;
using WelriTec.Fields;

internal partial class ShapeImporter
{
    /// <summary>
    /// Each semicolon-separated entry is expected to be a width token, one space, then a color
    /// token. The result holds one BorderStyle4 per entry in input order. If any entry's width
    /// fails IsUnitTwo, the whole call returns null and entries already built are discarded.
    /// </summary>
    private static BorderStyle4[] ParseStyleEntries(string text)
    {
        string[] parts;
        int index;
        string firstPart = "";
        MeasurementParser context;
        string[] entries;
        BorderStyle4[] result;

        entries = text.Split(';');

        result = new BorderStyle4[entries.Length];

        for (index = 0; index < entries.Length; index++)
        {
            // Entries are split on single spaces with no trimming. In "a; b" the second entry
            // starts with a space, so parts[0] is empty and that empty token is what gets checked.
            parts = entries[index].Split(' ');

            firstPart = parts[0];
            context = new MeasurementParser(firstPart);
            if (context.IsUnitTwo)
            {
                BorderStyle4 entry = new BorderStyle4();
                entry.BorderWidth = context.ToFixedPointOrWhole();
                entry.BorderColor = (CssColorCodec.ParseColor(parts[1]));
                result[index] = (entry);
            } 
            else 
                return null;
        }

        return result;
    }

    /// <summary>
    /// Only the attribute under key 4097 is handled here, and 954 is removed first so both are not
    /// left set.
    /// </summary>
    private static void ApplyTextWrapping(ShapeBase shape, DocumentReader reader)
    {
        string value;
        string name;
        TextWrappingStyle wrappingStyle;

        while (reader.jhw())
        {
            // reader.jhn() runs before reader.jhl() on every pass, including passes whose name is
            // null and are skipped.
            value = reader.jhn();

            if ((name = reader.jhl()) == null)
                continue;

            if (name == BookmarkStart.b("ióÿ×ãìâØöíï×m", 7))
            {
                wrappingStyle = ShapeEnumConverter.ParseTextWrappingStyle(value);
                // An existing 4097 value is kept only when the new style is Inline. With no 4097
                // key, any parsed style, Inline included, is stored.
                if (!shape.ShapePr.HasKey(4097) || wrappingStyle != TextWrappingStyle.Inline)
                {
                    shape.ShapePr.Remove(954);
                    shape.__n5feceb66ffc86f38d952786c(4097, wrappingStyle);
                }
            }
            else if (name == BookmarkStart.b("ióÿ×ãìâØöíï×m", 7))
            {
                shape.__n5feceb66ffc86f38d952786c(4098, (ShapeEnumConverter.ParseTextWrappingType(value)));
            }
        }
    }

    /// <summary>
    /// The attribute under key must already hold a Border. The loop changes that object in place
    /// and stores nothing new on the shape.
    /// </summary>
    private static void ApplyBorder(ShapeBase shape, int key, DocumentReader reader)
    {
        string value;
        string name;
        Border border;

        border = (Border)(shape.ShapePr.GetAttr(key));

        while (reader.jhw())
        {
            value = reader.jhn();

            if ((name = reader.jhl()) == null)
                continue;

            if (name == BookmarkStart.b("ióÿ×ãìâØöíï×m", 19))
                border.SetAttr(2, (ShapeEnumConverter.ParseBorderStyle(value)));
            else if (name == BookmarkStart.b("ióÿ×ãìâØöíï×m", 19))
                border.LineWidth = (NumberParser.adfp(value) / 8f);
            else if (name == BookmarkStart.b("ióÿ×ãìâØöíï×m", 19))
                border.Shadow = (value == BookmarkStart.b("ióÿ×ãìâØöíï×m", 19));
        }
    }

    /// <summary>
    /// A null text returns at once. Text matching one of the first three literals gives true, one
    /// of the next three gives false, and any other text leaves the key untouched.
    /// </summary>
    private static void SetBooleanAttribute(ShapeBase shape, int key, string text)
    {
        string value;
        value = text;

        if (value == null)
            return;

        if ((value == BookmarkStart.b("ióÿ×ãìâØöíï×m", 11))
            || (value == BookmarkStart.b("ióÿ×ãìâØöíï×m", 11))
            || (value == BookmarkStart.b("ióÿ×ãìâØöíï×m", 11)))
            shape.__n5feceb66ffc86f38d952786c(key, (true));
        else if ((value == BookmarkStart.b("ióÿ×ãìâØöíï×m", 11))
            || (value == BookmarkStart.b("ióÿ×ãìâØöíï×m", 11))
            || (value == BookmarkStart.b("ióÿ×ãìâØöíï×m", 11)))
            shape.__n5feceb66ffc86f38d952786c(key, (false));
    }

    /// <summary>
    /// When neither string matches, nothing is stored. If trueValue equals falseValue, the true
    /// branch wins.
    /// </summary>
    private static void SetFlagByMatch(ShapeBase shape, int key, string trueValue, string falseValue, string value)
    {
        if (value == trueValue)
            shape.__n5feceb66ffc86f38d952786c(key, (true));
        else if (value == falseValue)
            shape.__n5feceb66ffc86f38d952786c(key, (false));
    }

    /// <summary>
    /// Only Color is set. Other BorderFormat2 members keep whatever the constructor gives them.
    /// </summary>
    private static BorderFormat2 CreateStyleValue(string text)
    {
        BorderFormat2 result;
        result = new BorderFormat2();
        result.Color = (CssColorCodec.ParseColor(text));
        return result;
    }


    private static void SetTextAttribute(ShapeBase shape, int key, string text)
    {
        SetValueAttribute(shape, key, new MeasurementParser(text));
    }

    /// <summary>
    /// The value is stored in EMUs only when the token's unit passes IsKnownUnit.
    /// </summary>
    private static void SetValueAttribute(ShapeBase shape, int key, MeasurementParser context)
    {
        if (context.IsKnownUnit)
            shape.__n5feceb66ffc86f38d952786c(key, context.ToEmus());
    }

    private static void SetParsedAttribute(ShapeBase shape, int key, string text)
    {
        SetOptionalAttribute(shape, key, new MeasurementParser(text));
    }

    /// <summary>
    /// Uses the IsUnitTwo check and ToFixedPointOrWhole, the same pair as ParseStyleEntries for
    /// border widths.
    /// </summary>
    private static void SetOptionalAttribute(ShapeBase shape, int key, MeasurementParser context)
    {
        if (context.IsUnitTwo)
            shape.__n5feceb66ffc86f38d952786c(key, context.ToFixedPointOrWhole());
    }

    /// <summary>
    /// A third gate, IsUnitThree, that stores ToWholeNumber.
    /// </summary>
    private static void SetAlternateAttribute(ShapeBase shape, int key, string text)
    {
        MeasurementParser context;

        context = new MeasurementParser(text);

        if (context.IsUnitThree)
            shape.__n5feceb66ffc86f38d952786c(key, (context.ToWholeNumber()));
    }

    /// <summary>
    /// Null or empty text is ignored. Key 915 alone is parsed with adfp, and every other key with
    /// adfw.
    /// </summary>
    private static void SetMeasuredAttribute(ShapeBase shape, int key, string text)
    {
        if (!Utilities.IsNonEmptyString(text))
            return;

        if (key == 915)
            shape.__n5feceb66ffc86f38d952786c(key, (NumberParser.adfp(text)));
        else
            shape.__n5feceb66ffc86f38d952786c(key, (NumberParser.adfw(text)));
    }

    private static int[] ParseRoundedInts(string text)
    {
        string[] parts;
        int[] result;
        int index;
        string part;

        parts = text.Split(',');

        result = new int[parts.Length];
        for (index = 0; index < parts.Length; index++)
        {
            part = parts[index];
            // Math.Round rounds midpoints to even by default, so 2.5 becomes 2 and 3.5 becomes 4.
            result[index] = (int)System.Math.Round(NumberParser.adfo(part));
        }
        return result;
    }

    /// <summary>
    /// The keys run from 0x147 by position. Empty items are skipped but still use up their key, so
    /// "a,,b" sets 0x147 and 0x149 and leaves 0x148 alone.
    /// </summary>
    private static void ApplyIndexedAttributes(ShapeBase shape, string text)
    {
        string[] parts;
        int index;
        string part;

        if (Utilities.IsNonEmptyString(text))
        {
            parts = text.Split(',');
            for (index = 0; index < parts.Length; index++)
            {
                part = parts[index];
                if (part != "")
                    shape.__n5feceb66ffc86f38d952786c(0x147 + index, (NumberParser.adfw(part)));
            }
        }
    }

    /// <summary>
    /// Writes to 0x146 and 0x145, the same keys ApplyCoordinateList uses for segments and points,
    /// so whichever runs last wins.
    /// </summary>
    private static void ApplyPositionAttributes(ShapeBase shape, string text)
    {
        if (Utilities.IsNonEmptyString(text))
        {
            SpecFormatter formatter = new SpecFormatter(text);
            shape.__n5feceb66ffc86f38d952786c(0x146, (formatter.Tokens));
            shape.__n5feceb66ffc86f38d952786c(0x145, (formatter.Spans));
        }
    }

    private static void ApplyCoordinateList(ShapeBase shape, string text)
    {
        MeasurementParser[] values;
        PathPoint2[] points;
        int index;
        PathSegment[] segments;
        int segmentIndex;

        if (!Utilities.IsNonEmptyString(text))
            return;

        values = ParseValueList(text);
        // Values pair up as x,y. An odd count drops the last value through integer division, so
        // five values give two points.
        points = new PathPoint2[values.Length / 2];
        for (index = 0; index < points.Length; index++)
        {
            points[index] = new PathPoint2(values[2 * index].ToMeasureValue(), values[2 * index + 1].ToMeasureValue());
        }

        shape.__n5feceb66ffc86f38d952786c(0x145, (points));
        // Two segments per point plus one gives a MoveTo at the start and an End at the end. For
        // two points the length is 5: MoveTo, AutoLine at 1, LineTo at 2, AutoLine at 3, then End
        // at 4.
        segments = new PathSegment[points.Length * 2 + 1];
        segments[0] = new PathSegment(PathSegmentType.MoveTo, 0x00);
        for (segmentIndex = 1; segmentIndex < segments.Length - 1; segmentIndex++)
        {
            if (Utilities.IsOddNumber(segmentIndex) == false)
            {
                segments[segmentIndex] = new PathSegment(PathSegmentType.LineTo, 0x01);
                continue;
            }

            segments[segmentIndex] = new PathSegment(PathSegmentType.AutoLine, 0x00);
        }

        segments[segments.Length - 1] = new PathSegment(PathSegmentType.End, 0x00);
        shape.__n5feceb66ffc86f38d952786c(0x146, (segments));
    }

    private static void ApplyRangeList(ShapeBase shape, string text)
    {
        string[] parts;
        int index;
        int key;
        string value;

        // Up to four tokens go to 0x209–0x20C through the IsUnitTwo check. The next two go to
        // 0x20D–0x20E as fixed point, and any tokens after the sixth are ignored.
        parts = text.Split(',');

        index = 0;
        for (key = 0x209; key <= 0x20C && index < parts.Length; key++)
        {
            SetParsedAttribute(shape, key, parts[index]);
            index++;
        }

        for (key = 0x20D; key <= 0x20E && index < parts.Length; key++)
        {
            value = parts[index];
            // An empty token is skipped but index still advances, so later tokens keep their key
            // positions.
            if (value != "")
                shape.__n5feceb66ffc86f38d952786c(key, (PropertyFormatter.ParseFixedPoint(value)));
            index++;
        }
    }

    private static void ApplyNumberedList(ShapeBase shape, string text)
    {
        string[] parts;
        int index;
        int key;

        // Up to four tokens map to 0x81–0x84 in order, and each is stored in EMUs only if its unit
        // is known.
        parts = text.Split(',');
        index = 0;
        for (key = 0x81; key <= 0x84 && index < parts.Length; key++)
        {
            SetTextAttribute(shape, key, parts[index]);
            index++;
        }
    }

    private static void ApplyThreeValues(ShapeBase shape, string text)
    {
        MeasurementParser[] values;

        // Split always yields at least one element, so values[0] exists even for empty text. Keys
        // 0x2c6 and 0x2c7 take the IsUnitTwo path, while 0x2c8 takes the IsKnownUnit/EMU path.
        values = ParseValueList(text);
        SetOptionalAttribute(shape, 0x2c6, values[0]);
        if (values.Length > 1)
        {
            SetOptionalAttribute(shape, 0x2c7, values[1]);
            if (values.Length > 2)
                SetValueAttribute(shape, 0x2c8, values[2]);
        }
    }

    private static void ApplyTripleMapping(ShapeBase shape, int firstKey, int secondKey, int thirdKey, string text)
    {
        string[] parts;

        // Each part goes through SetMeasuredAttribute, so empty parts are skipped, and a firstKey
        // of 915 is the only one parsed with adfp.
        parts = text.Split(',');
        SetMeasuredAttribute(shape, firstKey, parts[0]);
        if (parts.Length > 1)
        {
            SetMeasuredAttribute(shape, secondKey, parts[1]);
            if (parts.Length > 2)
                SetMeasuredAttribute(shape, thirdKey, parts[2]);
        }
    }

    /// <summary>
    /// Like ApplyPairMapping with a third key. All three use the IsKnownUnit/EMU gate.
    /// </summary>
    private static void ApplyTripleList(ShapeBase shape, int firstKey, int secondKey, int thirdKey, string text)
    {
        MeasurementParser[] values;
        values = ParseValueList(text);
        SetValueAttribute(shape, firstKey, values[0]);
        if (values.Length > 1)
        {
            SetValueAttribute(shape, secondKey, values[1]);
            if (values.Length > 2)
                SetValueAttribute(shape, thirdKey, values[2]);
        }
    }

    private static void ApplyPairMapping(ShapeBase shape, int firstKey, int secondKey, string text)
    {
        MeasurementParser[] values;

        values = ParseValueList(text);
        SetValueAttribute(shape, firstKey, values[0]);
        if (values.Length > 1)
            SetValueAttribute(shape, secondKey, values[1]);
    }

    /// <summary>
    /// Same shape as ApplyPairMapping, but it uses the IsUnitTwo/ToFixedPointOrWhole gate.
    /// </summary>
    private static void ApplyPairList(ShapeBase shape, int firstKey, int secondKey, string text)
    {
        MeasurementParser[] values;

        values = ParseValueList(text);
        SetOptionalAttribute(shape, firstKey, values[0]);
        if (values.Length > 1)
            SetOptionalAttribute(shape, secondKey, values[1]);
    }

    /// <summary>
    /// Returns defaultValue when the unit is not known, otherwise the value converted by ToPoints.
    /// </summary>
    private static double ParseDoubleOrDefault(string text, double defaultValue)
    {
        MeasurementParser context;

        context = new MeasurementParser(text);
        if (context.IsKnownUnit == false)
        {
            return defaultValue;
        }

        return context.ToPoints();
    }

    /// <summary>
    /// Gated on IsUnitOne, the only use of that check here. On failure it returns 0, so a literal
    /// zero and rejected input look the same.
    /// </summary>
    private static int ParseIntOrZero(string text)
    {
        MeasurementParser context;

        context = new MeasurementParser(text);
        if (context.IsUnitOne == false)
        {
            return 0;
        }

        return context.ToFixedPoint();
    }

    private static MeasurementParser[] ParseValueList(string text)
    {
        string[] parts;
        MeasurementParser[] result;
        int index;

        // There is one parser per comma token, with no trimming, so the token count and positions
        // match the input exactly.
        parts = text.Split(',');
        result = new MeasurementParser[parts.Length];
        for (index = 0; index < parts.Length; index++)
        {
            result[index] = new MeasurementParser(parts[index]);
        }
        return result;
    }

    private static NameValue[] ParseItemList(string text)
    {
        string[] parts;
        NameValue[] items;
        int index;

        parts = text.Split(';');
        items = new NameValue[parts.Length];

        for (index = 0; index < parts.Length; index++)
        {
            items[index] = NameValue.Parse(parts[index]);
        }

        // Entries for which NameValue.Parse returned null are dropped, and the rest keep their
        // order.
        return RemoveNullItems(items);
    }

    /// <summary>
    /// Compacts in place, so the input array is overwritten at the front and should not be reused.
    /// For [a, null, b], count becomes 2, items starts with [a, b], and a new two-element array is
    /// returned.
    /// </summary>
    private static NameValue[] RemoveNullItems(NameValue[] items)
    {
        int count;
        int index;
        NameValue[] result;
        int copyIndex;

        count = 0;
        for (index = 0; index < items.Length; index++)
        {
            if (items[index] != null)
            {
                items[count++] = items[index];
            }
        }

        result = new NameValue[count];

        for (copyIndex = 0; copyIndex < result.Length; copyIndex++)
        {
            result[copyIndex] = items[copyIndex];
        }

        return result;
    }
}
