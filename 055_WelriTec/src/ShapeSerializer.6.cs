/*
 * Turns style text and attribute streams from a StyleReader into property writes on a
 * DrawingShape, where each property is addressed by an integer id. Most methods walk the
 * attributes, skip any with no name, match the name against a fixed set of strings and convert the
 * text value through ValueConverter, ColorParser, NumberParser or the small Write helpers near the
 * end. WriteShapeAttributes and WriteStyleProperties share name-to-index dictionaries held on
 * LookupTables, which are built on first use and reused by later calls. Most helpers write only
 * when the input matches or parses, so an unrecognized value leaves the shape's current property
 * as it was.
 */
using System;
using System.Collections.Generic;

internal partial class ShapeSerializer
{
    /// <summary>
    /// Flow and direction are only collected inside the loop, and property 136 is written once
    /// after it. Entry order therefore does not matter, and a later entry with the same name
    /// overwrites an earlier one.
    /// </summary>
    private static void ApplyShapeStyles(DocumentContext context, DrawingShape shape, string style)
    {
        const int key = 8;
        ElementInfo[] entries = SplitEntries(style);
        string flow = null;
        string direction = null;
        for (int i = 0; i < entries.Length; i++)
        {
            string value = entries[i].GetValue();
            string name = entries[i].GetName();
            if (name == null)
            {
                continue;
            }
            if (name == WelriTec.BookmarkStart.b("", key))
            {
                flow = value;
            }
            else if (name == WelriTec.BookmarkStart.b("", key))
            {
                direction = value;
            }
            else if (name == WelriTec.BookmarkStart.b("", key))
            {
                // WriteBoolAttribute writes nothing when the value matches neither of its two
                // literals.
                WriteBoolAttribute(shape, 190, value);
            }
            else if (name == WelriTec.BookmarkStart.b("", key))
            {
                // Trim strips every leading and trailing '#', so "#A0B0C0" is stored as "A0B0C0"
                // and "##AB#" as "AB". A '#' in the middle is kept.
                shape.SetProperty(142, value.Trim(new char[] { '#' }));
            }
        }
        // Without a flow entry, property 136 is not written, even if a direction entry was seen.
        if (flow == null)
        {
            return;
        }
        // Only this one flow and direction pair produces BottomToTop. In every other case the
        // direction is ignored and the flow text alone is parsed.
        if (flow == WelriTec.BookmarkStart.b("", key) && direction == WelriTec.BookmarkStart.b("", key))
        {
            shape.SetProperty(136, WelriTec.Fields.Shape.LayoutFlow.BottomToTop);
            return;
        }
        shape.SetProperty(136, ValueConverter.ParseLayoutFlow(flow));
    }

    /// <summary>
    /// Reads all attributes of the current element first and then its child elements. The order
    /// matters because the child loop starts only after the attribute loop has gone through every
    /// attribute.
    /// </summary>
    private static void WriteShapeAttributes(DrawingShape shape, StyleReader reader)
    {
        const int key = 16;
        while (reader.ReadNextAttribute())
        {
            string name = reader.GetLocalName();
            if (name == null)
            {
                continue;
            }
            // The table is built on the first named attribute and stored on LookupTables, so later
            // calls only do the lookup. The capacity of 8 matches the eight names added.
            if (LookupTables.ShapeAttributeKeys == null)
            {
                Dictionary<string, int> keys = new Dictionary<string, int>(8);
                keys.Add(WelriTec.BookmarkStart.b("", key), 0);
                keys.Add(WelriTec.BookmarkStart.b("", key), 1);
                keys.Add(WelriTec.BookmarkStart.b("", key), 2);
                keys.Add(WelriTec.BookmarkStart.b("", key), 3);
                keys.Add(WelriTec.BookmarkStart.b("", key), 4);
                keys.Add(WelriTec.BookmarkStart.b("", key), 5);
                keys.Add(WelriTec.BookmarkStart.b("", key), 6);
                keys.Add(WelriTec.BookmarkStart.b("", key), 7);
                LookupTables.ShapeAttributeKeys = keys;
            }
            int index;
            // Names not in the table are skipped without error.
            if (!LookupTables.ShapeAttributeKeys.TryGetValue(name, out index))
            {
                continue;
            }
            // Index 0 has no case, so that name is matched and then dropped without a write.
            switch (index)
            {
                case 1:
                    shape.SetProperty(1281, reader.GetParsedValue());
                    break;
                case 2:
                    shape.SetProperty(1285, reader.GetParsedValue());
                    break;
                case 3:
                    shape.SetProperty(1286, reader.GetParsedValue());
                    break;
                case 4:
                    shape.SetProperty(1287, reader.GetParsedValue());
                    break;
                case 5:
                    // This attribute holds a comma-separated list that ParseIntList turns into
                    // rounded integers.
                    shape.SetProperty(1288, ParseIntList(reader.GetValueText()));
                    break;
                case 6:
                    WriteBoolAttribute(shape, 1340, reader.GetValueText());
                    break;
                case 7:
                    WriteBoolAttribute(shape, 1341, reader.GetValueText());
                    break;
            }
        }
        // Only one child name leads to WriteItemList. Any other named child is passed over.
        while (reader.ReadChildElement(WelriTec.BookmarkStart.b("", key)))
        {
            string child = reader.GetLocalName();
            if (child == null)
            {
                continue;
            }
            if (child == WelriTec.BookmarkStart.b("", key))
            {
                WriteItemList(shape, reader);
            }
        }
    }

    /// <summary>
    /// Collects one StyleItem for each matching child element and stores them in order as a single
    /// array in property 1284. When no child matches, an empty array is still written.
    /// </summary>
    private static void WriteItemList(DrawingShape shape, StyleReader reader)
    {
        const int key = 9;
        List<StyleItem> items = new List<StyleItem>();
        while (reader.ReadChildElement(WelriTec.BookmarkStart.b("", key)))
        {
            string name = reader.GetLocalName();
            if (name == null)
            {
                continue;
            }
            if (name == WelriTec.BookmarkStart.b("", key))
            {
                items.Add(ReadStyleItem(reader));
            }
        }
        StyleItem[] result = items.ToArray();
        shape.SetProperty(1284, result);
    }

    /// <summary>
    /// Fills a StyleItem from the current element's attributes. A color whose attribute is absent
    /// keeps the StyleItem's default value.
    /// </summary>
    private static StyleItem ReadStyleItem(StyleReader reader)
    {
        const int key = 7;
        StyleItem item = new StyleItem();
        while (reader.ReadNextAttribute())
        {
            string value = reader.GetValueText();
            string name = reader.GetLocalName();
            if (name == null)
            {
                continue;
            }
            if (name == WelriTec.BookmarkStart.b("", key))
            {
                item.Primary = ColorParser.Parse(value);
            }
            else if (name == WelriTec.BookmarkStart.b("", key))
            {
                item.Secondary = ColorParser.Parse(value);
            }
            else if (name == WelriTec.BookmarkStart.b("", key))
            {
                item.Tertiary = ColorParser.Parse(value);
            }
        }
        return item;
    }

    /// <summary>
    /// Uses the same lazy name-to-index table pattern as WriteShapeAttributes, here with fourteen
    /// names. As there, index 0 has no case. Indexes 7 to 13 map to the consecutive boolean
    /// properties 889 to 895.
    /// </summary>
    private static void WriteStyleProperties(DrawingShape shape, StyleReader reader)
    {
        const int key = 14;
        while (reader.ReadNextAttribute())
        {
            string value = reader.GetValueText();
            string name = reader.GetLocalName();
            if (name == null)
            {
                continue;
            }
            if (LookupTables.StylePropertyKeys == null)
            {
                Dictionary<string, int> keys = new Dictionary<string, int>(14);
                keys.Add(WelriTec.BookmarkStart.b("", key), 0);
                keys.Add(WelriTec.BookmarkStart.b("", key), 1);
                keys.Add(WelriTec.BookmarkStart.b("", key), 2);
                keys.Add(WelriTec.BookmarkStart.b("", key), 3);
                keys.Add(WelriTec.BookmarkStart.b("", key), 4);
                keys.Add(WelriTec.BookmarkStart.b("", key), 5);
                keys.Add(WelriTec.BookmarkStart.b("", key), 6);
                keys.Add(WelriTec.BookmarkStart.b("", key), 7);
                keys.Add(WelriTec.BookmarkStart.b("", key), 8);
                keys.Add(WelriTec.BookmarkStart.b("", key), 9);
                keys.Add(WelriTec.BookmarkStart.b("", key), 10);
                keys.Add(WelriTec.BookmarkStart.b("", key), 11);
                keys.Add(WelriTec.BookmarkStart.b("", key), 12);
                keys.Add(WelriTec.BookmarkStart.b("", key), 13);
                LookupTables.StylePropertyKeys = keys;
            }
            int index;
            if (!LookupTables.StylePropertyKeys.TryGetValue(name, out index))
            {
                continue;
            }
            switch (index)
            {
                case 1:
                    shape.SetProperty(832, ValueConverter.ParseStyleKind(value));
                    break;
                case 2:
                    WriteReferenceAttribute(shape, 833, value);
                    break;
                case 3:
                    shape.SetProperty(834, ValueConverter.ParsePlacement(value));
                    break;
                case 4:
                    shape.SetProperty(835, ValueConverter.ParseMode(value));
                    break;
                case 5:
                    WriteReferenceAttribute(shape, 836, value);
                    break;
                case 6:
                    WriteReferenceAttribute(shape, 837, value);
                    break;
                case 7:
                    WriteBoolAttribute(shape, 889, value);
                    break;
                case 8:
                    WriteBoolAttribute(shape, 890, value);
                    break;
                case 9:
                    WriteBoolAttribute(shape, 891, value);
                    break;
                case 10:
                    WriteBoolAttribute(shape, 892, value);
                    break;
                case 11:
                    WriteBoolAttribute(shape, 893, value);
                    break;
                case 12:
                    WriteBoolAttribute(shape, 894, value);
                    break;
                case 13:
                    WriteBoolAttribute(shape, 895, value);
                    break;
            }
        }
    }

    /// <summary>
    /// Splits on ';' into entries and each entry on ' ' into a position token and a color token.
    /// For example, two ';'-separated parts give a two-element array.
    /// </summary>
    private static ParsedEntry[] ParseEntries(string text)
    {
        string[] parts = text.Split(new char[] { ';' });
        ParsedEntry[] entries = new ParsedEntry[parts.Length];
        for (int i = 0; i < parts.Length; i++)
        {
            string[] pair = parts[i].Split(new char[] { ' ' });
            ChildShape position = new ChildShape(pair[0]);
            // One unparseable position makes the whole call return null, so callers never get a
            // partly filled array.
            if (!position.HasValue())
            {
                return null;
            }
            ParsedEntry entry = new ParsedEntry();
            entry.Position = position.GetValue();
            // Only the second space-separated token is used, so an entry without a space would
            // throw here because pair[1] does not exist.
            entry.Color = ColorConverter2.ParseColor(pair[1]);
            entries[i] = entry;
        }
        return entries;
    }

    /// <summary>
    /// Property 4097 is first set to InFrontOfText, so that default stays in place when no matching
    /// attribute appears.
    /// </summary>
    private static void WriteTextWrapping(DrawingShape shape, StyleReader reader)
    {
        const int key = 3;
        shape.SetProperty(4097, WelriTec.Documents.TextWrappingStyle.InFrontOfText);
        while (reader.ReadNextAttribute())
        {
            string value = reader.GetValueText();
            string name = reader.GetLocalName();
            if (name == null)
            {
                continue;
            }
            if (name == WelriTec.BookmarkStart.b("", key))
            {
                shape.SetProperty(4097, ValueConverter.ParseTextWrappingStyle(value));
            }
            else if (name == WelriTec.BookmarkStart.b("", key))
            {
                shape.SetProperty(4098, ValueConverter.ParseTextWrappingType(value));
            }
        }
    }

    /// <summary>
    /// Changes the Measurement already stored under propertyId and does not call SetProperty
    /// afterwards. The stored value must be a Measurement for the cast to succeed.
    /// </summary>
    private static void WriteMeasurementAttribute(DrawingShape shape, int propertyId, StyleReader reader)
    {
        const int key = 19;
        Measurement measurement = (Measurement)shape.Properties().GetValue(propertyId);
        while (reader.ReadNextAttribute())
        {
            string value = reader.GetValueText();
            string name = reader.GetLocalName();
            if (name == null)
            {
                continue;
            }
            if (name == WelriTec.BookmarkStart.b("", key))
            {
                measurement.SetStyle(ValueConverter.ParseLineStyle(value));
            }
            else if (name == WelriTec.BookmarkStart.b("", key))
            {
                // The width attribute is divided by 8, so "12" becomes 1.5 and "8" becomes 1.0.
                measurement.SetWidth(NumberParser.ParseDouble(value) / 8d);
            }
            else if (name == WelriTec.BookmarkStart.b("", key))
            {
                // Unlike WriteBoolAttribute, any value other than the single matching literal sets
                // the shadow to false instead of leaving it unchanged.
                measurement.SetShadow(value == WelriTec.BookmarkStart.b("", key));
            }
        }
    }

    /// <summary>
    /// A null value, or one that matches neither literal, writes nothing, so the property keeps its
    /// earlier value.
    /// </summary>
    private static void WriteBoolAttribute(DrawingShape shape, int propertyId, string value)
    {
        const int key = 19;
        if (value == null)
        {
            return;
        }
        if (value == WelriTec.BookmarkStart.b("", key))
        {
            shape.SetProperty(propertyId, true);
            return;
        }
        if (value == WelriTec.BookmarkStart.b("", key))
        {
            shape.SetProperty(propertyId, false);
        }
    }

    /// <summary>
    /// Same two-way test as WriteBoolAttribute, but the caller supplies both literals. If trueValue
    /// and value are both null, the property is set to true.
    /// </summary>
    private static void WriteChoiceAttribute(DrawingShape shape, int propertyId, string trueValue, string falseValue, string value)
    {
        if (value == trueValue)
        {
            shape.SetProperty(propertyId, true);
            return;
        }
        if (value == falseValue)
        {
            shape.SetProperty(propertyId, false);
        }
    }

    /// <summary>
    /// Returns a new Measurement whose only explicitly set part is the color parsed from the given
    /// text.
    /// </summary>
    private static Measurement CreateMeasurement(string color)
    {
        Measurement measurement = new Measurement();
        measurement.SetColor(ColorConverter2.ParseColor(color));
        return measurement;
    }

    /// <summary>
    /// Wraps the raw text in a ChildShape and leaves the decision to WriteOptionalValue.
    /// </summary>
    private static void WriteReferenceAttribute(DrawingShape shape, int propertyId, string value)
    {
        WriteOptionalValue(shape, propertyId, new ChildShape(value));
    }

    /// <summary>
    /// Writes only when the parsed value reports a fixed value. Otherwise the property is left as
    /// it was.
    /// </summary>
    private static void WriteOptionalValue(DrawingShape shape, int propertyId, ChildShape value)
    {
        if (value.HasFixedValue())
        {
            shape.SetProperty(propertyId, value.GetFixedValue());
        }
    }

    /// <summary>
    /// Like WriteReferenceAttribute, but the write depends on HasValue rather than HasFixedValue.
    /// </summary>
    private static void WriteOptionalText(DrawingShape shape, int propertyId, string value)
    {
        WriteOptionalTextValue(shape, propertyId, new ChildShape(value));
    }

    private static void WriteOptionalTextValue(DrawingShape shape, int propertyId, ChildShape value)
    {
        if (value.HasValue())
        {
            shape.SetProperty(propertyId, value.GetValue());
        }
    }

    /// <summary>
    /// Stores the measure form of the parsed text, and only when HasMeasure reports one.
    /// </summary>
    private static void WriteTextAttribute(DrawingShape shape, int propertyId, string value)
    {
        ChildShape parsed = new ChildShape(value);
        if (parsed.HasMeasure())
        {
            shape.SetProperty(propertyId, parsed.GetMeasure());
        }
    }

    /// <summary>
    /// Text that StringHelper.HasText rejects is skipped, so ParseNumber only sees input that
    /// passed that check.
    /// </summary>
    private static void WriteNumericAttribute(DrawingShape shape, int propertyId, string value)
    {
        if (StringHelper.HasText(value))
        {
            shape.SetProperty(propertyId, NumberParser.ParseNumber(value));
        }
    }

    /// <summary>
    /// Splits on ',' and rounds each parsed number to an int, so "1.4,2.6" gives [1, 3]. Math.Round
    /// rounds halves to even by default, so "2.5" gives 2 and "3.5" gives 4.
    /// </summary>
    private static int[] ParseIntList(string text)
    {
        string[] parts = text.Split(new char[] { ',' });
        int[] values = new int[parts.Length];
        for (int i = 0; i < parts.Length; i++)
        {
            string part = parts[i];
            values[i] = (int)Math.Round(NumberParser.ParseDouble(part));
        }
        return values;
    }
}
