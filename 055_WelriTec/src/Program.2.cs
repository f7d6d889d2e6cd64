/*
 * Copies attributes and style entries from markup onto a DrawingShape as numbered properties.
 * WriteProperties walks a reader's attributes and looks each local name up in a table that is
 * built on first use. It then switches on the index to store either the raw value or a percent
 * flag. WriteElement splits a style string into key/value entries and passes each one to
 * WriteNamedElement, which uses a second lazily built table to route offsets, sizes, wrapping,
 * ids, alignment and lengths into the shape. ParsePairs, WriteIntValue and WriteBinaryData turn
 * coordinate text, integers and Base64 attributes into values. Both tables live as static state on
 * LookupTables and are shared by every call.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using WelriTec;
using WelriTec.Documents;

internal partial class ShapeSerializer {
    private static void WriteProperties(DrawingShape shape, ElementReader reader) {
        // Property 1980 is set to true before any attribute is read, so it acts as a default that
        // case 6 can overwrite with the reader's percent result.
        shape.SetProperty(1980, true);

        while (reader.MoveToNextAttribute()) {
            string name = reader.GetLocalName();
            int index;

            // An attribute without a local name has its reader state reset and is skipped.
            if (name == null) {
                reader.ResetState();
                continue;
            }

            // The table is filled only while the static field is null, so later calls reuse the
            // same instance.
            if (LookupTables.ShapeAttributeKeys == null) {
                LookupTables.ShapeAttributeKeys = new Dictionary<string, int>(13)
                {
                    { WelriTec.BookmarkStart.b("", 1), 0 },
                    { WelriTec.BookmarkStart.b("", 1), 1 },
                    { WelriTec.BookmarkStart.b("", 1), 2 },
                    { WelriTec.BookmarkStart.b("", 1), 3 },
                    { WelriTec.BookmarkStart.b("", 1), 4 },
                    { WelriTec.BookmarkStart.b("", 1), 5 },
                    { WelriTec.BookmarkStart.b("", 1), 6 },
                    { WelriTec.BookmarkStart.b("", 1), 7 },
                    { WelriTec.BookmarkStart.b("", 1), 8 },
                    { WelriTec.BookmarkStart.b("", 1), 9 },
                    { WelriTec.BookmarkStart.b("", 1), 10 },
                    { WelriTec.BookmarkStart.b("", 1), 11 },
                    { WelriTec.BookmarkStart.b("", 1), 12 },
                };
            }

            // Names missing from the table reset the reader state and are skipped, the same as a
            // null name.
            if (!LookupTables.ShapeAttributeKeys.TryGetValue(name, out index)) {
                reader.ResetState();
                continue;
            }

            // Indices 1, 4, 6 and 8 store the boolean from IsPercentValue. The other handled
            // indices store the attribute's string value.
            switch (index)
            {
                case 0:
                    shape.SetProperty(1927, reader.GetValue());
                    break;
                case 1:
                    shape.SetProperty(1981, reader.IsPercentValue());
                    break;
                // This name is matched but writes nothing, and unlike an unknown name it does not
                // reset the reader state.
                case 2:
                    break;
                case 3:
                    shape.SetProperty(1921, reader.GetValue());
                    break;
                case 4:
                    shape.SetProperty(1983, reader.IsPercentValue());
                    break;
                case 5:
                    shape.SetProperty(1922, reader.GetValue());
                    break;
                case 6:
                    shape.SetProperty(1980, reader.IsPercentValue());
                    break;
                case 7:
                    shape.SetProperty(1926, reader.GetValue());
                    break;
                case 8:
                    shape.SetProperty(1982, reader.IsPercentValue());
                    break;
                case 9:
                    shape.SetProperty(1928, reader.GetValue());
                    break;
                case 10:
                    shape.SetProperty(1923, reader.GetValue());
                    break;
                case 11:
                    shape.SetProperty(1924, reader.GetValue());
                    break;
                case 12:
                    shape.SetProperty(1925, reader.GetValue());
                    break;
                default:
                    reader.ResetState();
                    break;
            }
        }
    }

    /// <summary>
    /// Returns the coordinates found by the regex as pairs, or null when fewer than two values
    /// match.
    /// </summary>
    private static CoordinatePair[] ParsePairs(string text) {
        // A new Regex is constructed on every call.
        Regex regex = new Regex(WelriTec.BookmarkStart.b("", 16));
        MatchCollection matches = regex.Matches(text);
        string[] values = new string[matches.Count];

        for (int i = 0; i < matches.Count; i++)
        {
            values[i] = matches[i].Value;
        }

        // Integer division drops an unpaired trailing value. For example, 5 matches give 2 pairs
        // and the fifth value is ignored.
        CoordinatePair[] pairs = new CoordinatePair[values.Length / 2];

        for (int i = 0; i < values.Length / 2; i++)
        {
            // Values at even positions become the first coordinate and the value after each
            // becomes the second, so "a b c d" gives (a,b) and (c,d).
            pairs[i] = new CoordinatePair(CharConverter.Parse(values[2 * i]), CharConverter.Parse(values[2 * i + 1]));
        }

        // An empty result is returned as null rather than an empty array, so callers must check
        // for null.
        if (pairs.Length != 0)
            return pairs;

        return null;
    }

    private static void WriteIntValue(DrawingShape shape, int key, string text)
    {
        int value = IntParser.Parse(text);

        // int.MinValue is treated as a parse failure and leaves the property unset.
        if (value != int.MinValue)
            shape.SetProperty(key, value);
    }

    private static void WriteElement(DrawingShape shape, string style, DocumentContext context, ElementReader reader)
    {
        ElementInfo[] entries = SplitEntries(style);
        // The shape is inline unless one specific name/value entry appears. After the loop, an
        // unchanged flag sets property 4097 to TextWrappingStyle.Inline.
        bool inline = true;

        for (int i = 0; i < entries.Length; i++)
        {
            string name = entries[i].GetKey();
            string value = entries[i].GetValue();

            if (name == WelriTec.BookmarkStart.b("", 9) && value == WelriTec.BookmarkStart.b("", 9))
                inline = false;

            // Every entry is forwarded, including the one that clears the inline flag.
            WriteNamedElement(shape, name, value, context, reader);
        }

        if (inline)
            shape.SetProperty(4097, TextWrappingStyle.Inline);
    }

    private static void WriteNamedElement(DrawingShape shape, string name, string value, DocumentContext context, ElementReader reader) {
        // A null name is ignored before the table is touched.
        if (name == null) return;

        int index;

        // Built once, the same way as the attribute table in WriteProperties.
        if (LookupTables.ShapeStyleKeys == null)
        {
            LookupTables.ShapeStyleKeys = new Dictionary<string, int>(29)
            {
                { WelriTec.BookmarkStart.b("", 6), 0 },
                { WelriTec.BookmarkStart.b("", 6), 1 },
                { WelriTec.BookmarkStart.b("", 6), 2 },
                { WelriTec.BookmarkStart.b("", 6), 3 },
                { WelriTec.BookmarkStart.b("", 6), 4 },
                { WelriTec.BookmarkStart.b("", 6), 5 },
                { WelriTec.BookmarkStart.b("", 6), 6 },
                { WelriTec.BookmarkStart.b("", 6), 7 },
                { WelriTec.BookmarkStart.b("", 6), 8 },
                { WelriTec.BookmarkStart.b("", 6), 9 },
                { WelriTec.BookmarkStart.b("", 6), 10 },
                { WelriTec.BookmarkStart.b("", 6), 11 },
                { WelriTec.BookmarkStart.b("", 6), 12 },
                { WelriTec.BookmarkStart.b("", 6), 13 },
                { WelriTec.BookmarkStart.b("", 6), 14 },
                { WelriTec.BookmarkStart.b("", 6), 15 },
                { WelriTec.BookmarkStart.b("", 6), 16 },
                { WelriTec.BookmarkStart.b("", 6), 17 },
                { WelriTec.BookmarkStart.b("", 6), 18 },
                { WelriTec.BookmarkStart.b("", 6), 19 },
                { WelriTec.BookmarkStart.b("", 6), 20 },
                { WelriTec.BookmarkStart.b("", 6), 21 },
                { WelriTec.BookmarkStart.b("", 6), 22 },
                { WelriTec.BookmarkStart.b("", 6), 23 },
                { WelriTec.BookmarkStart.b("", 6), 24 },
                { WelriTec.BookmarkStart.b("", 6), 25 },
                { WelriTec.BookmarkStart.b("", 6), 26 },
                { WelriTec.BookmarkStart.b("", 6), 27 },
                { WelriTec.BookmarkStart.b("", 6), 28 },
            };
        }

        // Unknown style names are silently ignored. Unlike WriteProperties, there is no reader
        // reset here.
        if (!LookupTables.ShapeStyleKeys.TryGetValue(name, out index))
            return;

        // Indices 1 and 2 both set Top, and 3 and 4 both set Left, so two names reach each setter.
        // Indices 0 and 21 have no case and do nothing.
        switch (index)
        {
            case 1:
            case 2:
                shape.Top(ParseDoubleOrDefault(value, 0d));
                break;
            case 3:
            case 4:
                shape.Left(ParseDoubleOrDefault(value, 0d));
                break;
            case 5:
                // Width and height get 50.25 as their fallback, while the offsets above get 0.
                shape.ApplyWidth(ParseDoubleOrDefault(value, 50.25));
                break;
            case 6:
                shape.ApplyHeight(ParseDoubleOrDefault(value, 50.25));
                break;
            case 7:
                shape.SetProperty(4, ParseIntOrZero(value));
                break;
            case 8:
                shape.SetProperty(4096, ValueConverter.ParseWrapType(value));
                break;
            case 9:
                WriteChoiceAttribute(shape, 958, WelriTec.BookmarkStart.b("", 6), WelriTec.BookmarkStart.b("", 6), value);
                break;
            case 10:
                // A negative id also sets property 954 to true. The id is still applied, and the
                // shape is registered with the context afterwards in either case.
                long id = NumberParser.ParseLong(value);
                if (id < 0L)
                    shape.SetProperty(954, true);
                shape.UniqueId(id);
                context.RegisterShape(shape);
                break;
            case 11:
                WriteBoolAttribute(shape, 953, value);
                break;
            case 12:
                WriteReferenceAttribute(shape, 900, value);
                break;
            case 13:
                WriteReferenceAttribute(shape, 901, value);
                break;
            case 14:
                WriteReferenceAttribute(shape, 902, value);
                break;
            case 15:
                WriteReferenceAttribute(shape, 903, value);
                break;
            case 16:
                shape.SetProperty(911, PositionConverter.ParseHorizontalAlignment(value));
                break;
            case 17:
                shape.SetProperty(912, PositionConverter.ParseHorizontalRelation(value));
                break;
            case 18:
                shape.SetProperty(913, PositionConverter.ParseVerticalAlignment(value));
                break;
            case 19:
                // Paragraph is passed as the fallback relation for the vertical relation parse.
                shape.SetProperty(914, PositionConverter.ParseVerticalRelation(value, WelriTec.Fields.Shape.RelativeVerticalPosition.Paragraph));
                break;
            case 20:
                shape.SetProperty(133, ValueConverter.ParseTextFlow(value));
                break;
            case 22:
                shape.SetProperty(135, ValueConverter.ParseTextAnchor(value));
                break;
            case 23:
                // Cases 23 to 26 store parsed lengths under keys 1986, 1987, 1984 and 1985, in
                // that order.
                shape.SetProperty(1986, NumberParser.ParseLength(value));
                break;
            case 24:
                shape.SetProperty(1987, NumberParser.ParseLength(value));
                break;
            case 25:
                shape.SetProperty(1984, NumberParser.ParseLength(value));
                break;
            case 26:
                shape.SetProperty(1985, NumberParser.ParseLength(value));
                break;
            case 27:
                shape.SetProperty(1988, PositionConverter.ParseLayoutMode(value));
                break;
            case 28:
                shape.SetProperty(1989, PositionConverter.ParseLayoutKind(value));
                break;
        }
    }

    /// <summary>
    /// Reads from the context's current reader rather than taking a reader as a parameter.
    /// </summary>
    private static void WriteBinaryData(DrawingShape shape, DocumentContext context) {
        ElementReader reader = context.GetReader();

        while (reader.MoveToNextAttribute())
        {
            string value = reader.GetValue();
            string name = reader.GetLocalName();

            // Null names are skipped without resetting the reader, unlike WriteProperties.
            if (name == null)
                continue;

            // The value is decoded with Convert.FromBase64String, which throws FormatException on
            // text that is not valid Base64.
            if (name == WelriTec.BookmarkStart.b("", 1))
                shape.SetProperty(1792, Convert.FromBase64String(value));
            else if (name == WelriTec.BookmarkStart.b("", 1))
                shape.SetProperty(1855, value == WelriTec.BookmarkStart.b("", 1));
        }
    }
}
