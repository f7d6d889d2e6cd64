/*
 * Converts comma- and semicolon-separated attribute text into typed values and stores them on a
 * ShapeBase through its __n5feceb66ffc86f38d952786c setter, keyed by integer property ids. Most
 * methods split the text with String.Split, convert each piece with ValueConverter2,
 * AttributeValue or PropertyFormatter, and write the pieces to consecutive or caller-supplied
 * keys, stopping when the pieces run out. Several write to the same ids: both ApplyPolygonPoints
 * and ApplyGeometryPair fill 325 and 326, so whichever runs last wins. Blank or missing input is
 * skipped quietly rather than stored.
 */
using System;

internal partial class ShapeAttributeMapper
{
    private static void ApplyTextProperty(WelriTec.Fields.Shape.ShapeBase shape, int key, string value)
    {
        // When StringHelper.nns(value) is false nothing is written, so an existing value for the
        // key stays as it was.
        if (!StringHelper.nns(value))
        {
            return;
        }

        // Key 915 alone takes a single-precision number (ParseSingleOrZero); every other key goes
        // through ParseIntegerStrict.
        if (key == 915)
        {
            shape.__n5feceb66ffc86f38d952786c(key, (object) ValueConverter2.ParseSingleOrZero(value));
        }
        else
        {
            shape.__n5feceb66ffc86f38d952786c(key, (object) ValueConverter2.ParseIntegerStrict(value));
        }
    }

    private static int[] ParseIntList(string text)
    {
        string[] parts = text.Split(new char[] { ',' });
        int[] result = new int[parts.Length];
        for (int i = 0; i < parts.Length; i++)
        {
            string part = parts[i];
            // Each piece is read as a double and rounded to the nearest integer, so "2.6" becomes
            // 3.
            result[i] = (int) System.Math.Round(ValueConverter2.ParseDoubleOrZero(part));
        }

        return result;
    }

    private static void ApplyIndexedStrings(WelriTec.Fields.Shape.ShapeBase shape, string text)
    {
        if (!StringHelper.nns(text))
        {
            return;
        }

        string[] parts = text.Split(new char[] { ',' });
        for (int i = 0; i < parts.Length; i++)
        {
            string part = parts[i];
            // Empty pieces are skipped but still use up their index, so "5,,7" sets key 327 to 5
            // and key 329 to 7 and leaves 328 untouched.
            if (part != "")
            {
                shape.__n5feceb66ffc86f38d952786c(327 + i, (object) ValueConverter2.ParseIntegerStrict(part));
            }
        }
    }

    private static void ApplyGeometryPair(WelriTec.Fields.Shape.ShapeBase shape, string text)
    {
        if (!StringHelper.nns(text))
        {
            return;
        }

        // Key 326 receives the parser's tokens and key 325 its pairs, the same two ids
        // ApplyPolygonPoints fills with segments and points.
        BookmarkNameParser parser = new BookmarkNameParser(text);
        shape.__n5feceb66ffc86f38d952786c(326, parser.Tokens());
        shape.__n5feceb66ffc86f38d952786c(325, parser.Pairs());
    }

    private static void ApplyPolygonPoints(WelriTec.Fields.Shape.ShapeBase shape, string text)
    {
        if (!StringHelper.nns(text))
        {
            return;
        }

        AttributeValue[] values = SplitShapeParts(text);
        // Values are taken two at a time as one coordinate pair, so an odd trailing value is
        // dropped: five values give two points.
        CoordinatePair[] points = new CoordinatePair[values.Length / 2];
        for (int i = 0; i < points.Length; i++)
        {
            points[i] = new CoordinatePair(values[2 * i].wrh(), values[2 * i + 1].wrh());
        }

        shape.__n5feceb66ffc86f38d952786c(325, points);
        // The segment list has 2n+1 entries for n points: a MoveTo first, an End last, and 2n-1
        // middle entries; with 3 points that is 7 segments, indices 1 to 5 in the middle.
        PathSegment[] segments = new PathSegment[(points.Length * 2) + 1];
        segments[0] = new PathSegment(SegmentType.MoveTo, 0);
        for (int i = 1; i < segments.Length - 1; i++)
        {
            // Each middle index becomes an Escape when StringHelper.nnn(i) is true and a LineTo
            // with a count of 1 otherwise.
            if (StringHelper.nnn((long) i))
            {
                segments[i] = new PathSegment(SegmentType.Escape, 0);
            }
            else
            {
                segments[i] = new PathSegment(SegmentType.LineTo, 1);
            }
        }

        segments[segments.Length - 1] = new PathSegment(SegmentType.End, 0);
        shape.__n5feceb66ffc86f38d952786c(326, segments);
    }

    private static void ApplyNumericPairs(WelriTec.Fields.Shape.ShapeBase shape, string text)
    {
        string[] parts = text.Split(new char[] { ',' });
        int index = 0;
        int last = parts.Length - 1;
        // Keys 521 to 524 come first through ApplyEntryValue, then 525 and 526 through
        // ParseFixedPoint; the method returns as soon as the pieces are used up, so "a,b,c" sets
        // only 521 to 523, and pieces past the sixth are ignored.
        for (int key = 521; key <= 524; key++)
        {
            ApplyEntryValue(shape, key, parts[index]);
            index++;
            if (index > last)
            {
                return;
            }
        }

        for (int key = 525; key <= 526; key++)
        {
            string part = parts[index];
            // An empty piece leaves its key unset but still advances to the next key.
            if (part != "")
            {
                shape.__n5feceb66ffc86f38d952786c(key, (object) PropertyFormatter.ParseFixedPoint(part));
            }

            index++;
            if (index > last)
            {
                return;
            }
        }
    }

    private static void ApplyShapeValues(WelriTec.Fields.Shape.ShapeBase shape, string text)
    {
        string[] parts = text.Split(new char[] { ',' });
        int index = 0;
        int last = parts.Length - 1;
        // Up to four pieces map to keys 129 to 132 in order; fewer pieces set fewer keys, and
        // extra pieces are ignored.
        for (int key = 129; key <= 132; key++)
        {
            ApplyEntry(shape, key, parts[index]);
            index++;
            if (index > last)
            {
                return;
            }
        }
    }

    private static void ApplyTripleProperties(WelriTec.Fields.Shape.ShapeBase shape, string text)
    {
        AttributeValue[] values = SplitShapeParts(text);
        // The first piece always goes to key 710; keys 711 and 712 are set only when the text has
        // a second or third piece.
        ApplyStringValue(shape, 710, values[0]);
        if (values.Length > 1)
        {
            ApplyStringValue(shape, 711, values[1]);
        }

        if (values.Length > 2)
        {
            ApplyOptionalValue(shape, 712, values[2]);
        }
    }

    private static void ApplyTriplePropertiesWithIds(WelriTec.Fields.Shape.ShapeBase shape, int firstKey, int secondKey, int thirdKey, string text)
    {
        string[] parts = text.Split(new char[] { ',' });
        // Each piece goes through ApplyTextProperty, so a blank piece leaves its key unchanged and
        // key 915 would be parsed as a single-precision number.
        ApplyTextProperty(shape, firstKey, parts[0]);
        if (parts.Length > 1)
        {
            ApplyTextProperty(shape, secondKey, parts[1]);
        }

        if (parts.Length > 2)
        {
            ApplyTextProperty(shape, thirdKey, parts[2]);
        }
    }

    private static void ApplyTripleValues(WelriTec.Fields.Shape.ShapeBase shape, int firstKey, int secondKey, int thirdKey, string text)
    {
        AttributeValue[] values = SplitShapeParts(text);
        // The first value is always applied; the second and third keys are set only if the text
        // holds that many pieces.
        ApplyOptionalValue(shape, firstKey, values[0]);
        if (values.Length > 1)
        {
            ApplyOptionalValue(shape, secondKey, values[1]);
        }

        if (values.Length > 2)
        {
            ApplyOptionalValue(shape, thirdKey, values[2]);
        }
    }

    private static void ApplyPairProperties(WelriTec.Fields.Shape.ShapeBase shape, int firstKey, int secondKey, string text)
    {
        AttributeValue[] values = SplitShapeParts(text);
        ApplyOptionalValue(shape, firstKey, values[0]);
        if (values.Length > 1)
        {
            ApplyOptionalValue(shape, secondKey, values[1]);
        }
    }

    private static void ApplyPairValues(WelriTec.Fields.Shape.ShapeBase shape, int firstKey, int secondKey, string text)
    {
        AttributeValue[] values = SplitShapeParts(text);
        ApplyStringValue(shape, firstKey, values[0]);
        if (values.Length > 1)
        {
            ApplyStringValue(shape, secondKey, values[1]);
        }
    }

    private static double ParseDouble(string text, double defaultValue)
    {
        AttributeValue value = new AttributeValue(text);
        // The fallback is returned whenever value.wra() is false; otherwise the result comes from
        // value.wrg().
        if (!value.wra())
        {
            return defaultValue;
        }

        return value.wrg();
    }

    private static int ParseInt(string text)
    {
        AttributeValue value = new AttributeValue(text);
        // Returns 0 when value.wqz() is false, so a zero result can also mean the text did not
        // pass that check.
        if (!value.wqz())
        {
            return 0;
        }

        return value.wri();
    }

    private static AttributeValue[] SplitShapeParts(string text)
    {
        // Splitting an empty string still gives one empty piece, so the array returned always has
        // at least one element and callers can read index 0.
        string[] parts = text.Split(new char[] { ',' });
        AttributeValue[] values = new AttributeValue[parts.Length];
        for (int i = 0; i < parts.Length; i++)
        {
            values[i] = new AttributeValue(parts[i]);
        }

        return values;
    }

    private static FilterItem[] ParseFilterList(string text)
    {
        string[] parts = text.Split(new char[] { ';' });
        FilterItem[] items = new FilterItem[parts.Length];
        for (int i = 0; i < parts.Length; i++)
        {
            // Entries that FilterItem.znj turns into null are dropped by RemoveNullFilters, so the
            // result can be shorter than the number of pieces.
            items[i] = FilterItem.znj(parts[i]);
        }

        return RemoveNullFilters(items);
    }

    private static FilterItem[] RemoveNullFilters(FilterItem[] items)
    {
        int count = 0;
        // Compacts non-null entries to the front of the passed-in array itself, then copies that
        // prefix out: [a, null, b] leaves the input as [a, b, b] and returns [a, b].
        for (int i = 0; i < items.Length; i++)
        {
            if (items[i] != null)
            {
                items[count++] = items[i];
            }
        }

        FilterItem[] result = new FilterItem[count];
        for (int i = 0; i < result.Length; i++)
        {
            result[i] = items[i];
        }

        return result;
    }

    private static void ApplyScaledCoordinate(WelriTec.Fields.Shape.ShapeBase shape, string text)
    {
        AttributeValue value = new AttributeValue(text);
        double fraction;
        // A value passing wrc() is divided by 100, so 50 becomes 0.5; one passing wrb() is
        // converted by UnitConverter2.abnh; any other value leaves the shape unchanged.
        if (value.wrc())
        {
            fraction = value.wrj() / 100d;
        }
        else if (value.wrb())
        {
            fraction = UnitConverter2.abnh(value.wrk());
        }
        else
        {
            return;
        }

        // Only negative fractions are clamped, to zero; nothing caps values above 1.
        if (fraction < 0d)
        {
            fraction = 0d;
        }

        // The fraction is scaled by the shape's CoordSizeWidth and rounded, so 0.5 with a width of
        // 1000 stores 500 under key 327.
        int coordinate = MathUtil.RoundToInt((fraction * shape.CoordSizeWidth));
        shape.__n5feceb66ffc86f38d952786c(327, (object) coordinate);
    }

    static ShapeAttributeMapper()
    {
        // The separator set holds the comma and the semicolon, the two delimiters the parsing
        // methods here split on.
        Separators = new char[2] {
            ',',
            ';'
        };
    }
}
