/*
 * Copies shape settings from attribute-style markup onto a ShapeBase, turning each attribute name
 * into a numbered shape attribute through SetShapeAttr. WritePositionAttributes and
 * WriteShapeOptions walk the current element's attributes, WriteShapeAttributes handles a nested
 * name/value list carried inside one attribute, and WriteShapeItems reads child elements into
 * FlaggedRecord entries. Each name is looked up in a dictionary kept in LookupTables, built on
 * first use and then shared by later calls. Names that are null or not in the table are skipped,
 * so unknown attributes leave the shape unchanged.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal partial class ShapeImporter2
{
    #region HelpFuncitons
    /// <summary>
    /// Reads every remaining attribute of the reader's current element; each known name selects one
    /// switch case, which parses the value and stores it under a fixed attribute number.
    /// </summary>
    private static void WritePositionAttributes(WelriTec.Fields.Shape.ShapeBase shape, AttributeReader reader)
    {
        while (reader.MoveToNextAttribute())
        {
            string value = reader.GetValue();
            string name = reader.GetLocalName();
            if (name == null)
                continue;

            // The table is built once, on the first attribute seen by any call, and is reused
            // afterwards; the index it returns selects the switch case below.
            if (LookupTables.PositionAttributeKeys == null)
            {
                LookupTables.PositionAttributeKeys =
                    new Dictionary<string, int>(12)
                        {
                            {"relationLT_r", 0},
                            {"siblingName", 1},
                            {"siblingTextId", 2},
                            {"lTSize_r", 3},
                            {"lid", 4},
                            {"dxTextLeft", 5},
                            {"dxTextRight", 6},
                            {"dyTextTop", 7},
                            {"dyTextBottom", 8},
                            {"WrapText", 9},
                            {"_x006b_fAnchorText", 10},
                            {"txflTextFlow", 11}
                        };
            }

            int index;
            // Unknown names are skipped without an error, so the rest of the element's attributes
            // are still applied.
            if (!LookupTables.PositionAttributeKeys.TryGetValue(name, out index))
                continue;

            switch (index)
            {
                case 0:
                    SetBooleanAttribute(shape, 507, value);
                    break;
                case 1:
                    SetBooleanAttribute(shape, 383, value);
                    break;
                case 2:
                    SetBooleanAttribute(shape, 380, value);
                    break;
                case 3:
                    SetBooleanAttribute(shape, 378, value);
                    break;
                case 4:
                    SetBooleanAttribute(shape, 379, value);
                    break;
                case 5:
                    SetBooleanAttribute(shape, 382, value);
                    break;
                case 6:
                    SetBooleanAttribute(shape, 381, value);
                    break;
                case 7:
                    {
                        // Missing entries become 0, so a list of fewer than two values still sets
                        // both attributes; for example "5" stores 5 and 0.
                        int[] values = ParseIntList(value);
                        int first = values.Length > 0 ? values[0] : 0;
                        int second = values.Length > 1 ? values[1] : 0;
                        shape.SetShapeAttr(339, first);
                        shape.SetShapeAttr(340, second);
                        break;
                    }
                case 8:
                    shape.SetShapeAttr(344, ShapeEnumConverter.ParseConnectionSiteType(value));
                    break;
                case 9:
                    WritePointPairs(shape, value);
                    break;
                case 10:
                    WriteIntList(shape, value);
                    break;
                case 11:
                    WriteSegmentList(shape, value);
                    break;
            }
        }
    }

    /// <summary>
    /// Pairs up consecutive tokens in order; with an odd token count the last token is dropped, so
    /// five tokens give two pairs.
    /// </summary>
    private static void WritePointPairs(WelriTec.Fields.Shape.ShapeBase shape, string text)
    {
        string[] parts = text.Split(ElementNameSeparators);
        AttributePair[] pairs = new AttributePair[parts.Length / 2];
        for (int i = 0; i < parts.Length / 2; i++)
        {
            pairs[i] = new AttributePair(PathParser.ParseToken(parts[2 * i]), PathParser.ParseToken(parts[2 * i + 1]));
        }
        shape.SetShapeAttr(337, pairs);
    }

    /// <summary>
    /// Each comma-separated piece becomes one array entry, empty pieces included, so the stored
    /// array's length always equals the piece count.
    /// </summary>
    private static void WriteIntList(WelriTec.Fields.Shape.ShapeBase shape, string text)
    {
        string[] parts = text.Split(',');
        int[] values = new int[parts.Length];
        for (int i = 0; i < parts.Length; i++)
        {
            values[i] = ParseIntOrDefault(parts[i]);
        }
        shape.SetShapeAttr(338, values);
    }

    /// <summary>
    /// Each ';'-separated segment gives one TextBoxRect; a segment without exactly four
    /// comma-separated parts keeps a default rectangle instead of failing, so "1,2,3,4;5,6" gives
    /// one filled and one default rectangle.
    /// </summary>
    private static void WriteSegmentList(WelriTec.Fields.Shape.ShapeBase shape, string text)
    {
        string[] segments = text.Split(';');
        TextBoxRect[] rects = new TextBoxRect[segments.Length];
        for (int i = 0; i < rects.Length; i++)
        {
            string[] parts = segments[i].Split(',');
            TextBoxRect rect = new TextBoxRect();
            if (parts.Length == 4)
            {
                rect.Left = PathParser.ParseToken(parts[0]);
                rect.Top = PathParser.ParseToken(parts[1]);
                rect.Right = PathParser.ParseToken(parts[2]);
                rect.Bottom = PathParser.ParseToken(parts[3]);
            }
            rects[i] = rect;
        }
        shape.SetShapeAttr(343, rects);
    }

    private static void WriteShapeOptions(WelriTec.Fields.Shape.ShapeBase shape, AttributeReader reader)
    {
        // These two attributes are set to true before any attribute is read, so they stay true
        // unless the element carries their own keys.
        shape.SetShapeAttr(241, true);
        shape.SetShapeAttr(245, true);

        while (reader.MoveToNextAttribute())
        {
            string value = reader.GetValue();
            string name = reader.GetLocalName();
            if (name == null)
                continue;

            if (LookupTables.ShapeOptionKeys == null)
            {
                LookupTables.ShapeOptionKeys =
                    new Dictionary<string, int>(7)
                        {
                            {"relationLT_r", 0},
                            {"siblingName", 1},
                            {"siblingTextId", 2},
                            {"lTSize_r", 3},
                            {"lid", 4},
                            {"dxTextLeft", 5},
                            {"dxTextRight", 6}
                        };
            }

            int index;
            if (!LookupTables.ShapeOptionKeys.TryGetValue(name, out index))
                continue;

            switch (index)
            {
                case 0:
                    SetBooleanAttribute(shape, 241, value);
                    break;
                case 1:
                    // This attribute holds a whole list of name/value options, which is parsed
                    // separately and applied one entry at a time.
                    WriteShapeAttributes(shape, value);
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
                    // The raw attribute text is stored as it is, with no parsing.
                    shape.SetShapeAttr(192, value);
                    break;
            }
        }
    }

    /// <summary>
    /// Applies each entry from the parsed option list through its own lookup table, with the same
    /// skip-on-unknown-name rule as the attribute readers.
    /// </summary>
    private static void WriteShapeAttributes(WelriTec.Fields.Shape.ShapeBase shape, string text)
    {
        NameValue[] options = ParseItemList(text);
        for (int i = 0; i < options.Length; i++)
        {
            string value = options[i].GetValue();
            string name = options[i].GetName();
            if (name == null)
                continue;

            if (LookupTables.ShapeAttributeKeys == null)
            {
                LookupTables.ShapeAttributeKeys = new Dictionary<string, int>(14) { { "eWrapShape", 0 }, { "eLineLeft", 1 }, { "eLineTop", 2 }, { "eLineWidth", 3 }, { "eLineRight", 4 }, { "eLineHeight", 5 }, { "eLineBottom", 6 }, { "ePictureWidth", 7 }, { "ePictureHeight", 8 }, { "eTextLeft", 9 }, { "eTextRight", 10 }, { "eTextWidthGrowth", 11 }, { "eTextWidthWrapped", 12 }, { "eTextHeight", 13 } };
            }

            int index;
            if (!LookupTables.ShapeAttributeKeys.TryGetValue(name, out index))
                continue;

            switch (index)
            {
                case 0:
                    // Surrounding double and single quotes are removed before the text is stored.
                    shape.SetShapeAttr(197, value.Trim('\"', '\''));
                    break;
                case 1:
                    // When the value cannot be parsed, 36 is used, and the number is turned into
                    // fixed-point form before it is stored.
                    shape.SetShapeAttr(195, UnitConverter.DoubleToFixed(ParseDoubleOrDefault(value, 36d)));
                    break;
                case 2:
                    SetFlagFromChoices(shape, 251, WelriTec.BookmarkStart.b("", 7), WelriTec.BookmarkStart.b("", 7), value);
                    break;
                case 3:
                    SetFlagFromChoices(shape, 250, WelriTec.BookmarkStart.b("", 7), WelriTec.BookmarkStart.b("", 7), value);
                    break;
                case 4:
                    SetFlagFromChoices(shape, 254, WelriTec.BookmarkStart.b("", 7), WelriTec.BookmarkStart.b("", 7), value);
                    break;
                case 5:
                    // At most one attribute is set here; the first matching comparison wins, and a
                    // value that matches neither sets nothing.
                    if (value != null)
                    {
                        if (value == WelriTec.BookmarkStart.b("", 7))
                            shape.SetShapeAttr(252, true);
                        else if (value == WelriTec.BookmarkStart.b("", 7))
                            shape.SetShapeAttr(255, true);
                    }
                    break;
                case 6:
                    SetFlagFromChoices(shape, 253, WelriTec.BookmarkStart.b("", 7), WelriTec.BookmarkStart.b("", 7), value);
                    break;
                case 7:
                    shape.SetShapeAttr(194, ShapeEnumConverter.ParseTextPathAlignment(value));
                    break;
                case 8:
                    SetFlagFromChoices(shape, 244, WelriTec.BookmarkStart.b("", 7), WelriTec.BookmarkStart.b("", 7), value);
                    break;
                case 9:
                    SetTextValue(shape, 196, value);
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

    /// <summary>
    /// Collects one FlaggedRecord for each matching child element, in document order, and skips
    /// other children entirely so reading stays on the child level.
    /// </summary>
    private static void WriteShapeItems(WelriTec.Fields.Shape.ShapeBase shape, AttributeReader reader)
    {
        ArrayList items = new ArrayList();
        while (reader.ReadToChild(WelriTec.BookmarkStart.b("", 14)))
        {
            string name = reader.GetLocalName();
            if (name != null && name == WelriTec.BookmarkStart.b("", 14))
                items.Add(ReadWrapRange(reader));
            else
                reader.Skip();
        }
        // The ArrayList is turned into a typed array; with no matching children an empty array is
        // still stored.
        FlaggedRecord[] records = (FlaggedRecord[])items.ToArray(typeof(FlaggedRecord));
        shape.SetShapeAttr(341, records);
    }

    /// <summary>
    /// Builds one record from the current element's attributes, keyed through the lazily built
    /// WrapRangeKeys table.
    /// </summary>
    private static FlaggedRecord ReadWrapRange(AttributeReader reader)
    {
        FlaggedRecord record = new FlaggedRecord();
        // The start and end defaults cover the full int range, so an axis with no attribute stays
        // unbounded.
        record.XStart = new CoordinateValue(int.MinValue);
        record.XEnd = new CoordinateValue(int.MaxValue);
        record.YStart = new CoordinateValue(int.MinValue);
        record.YEnd = new CoordinateValue(int.MaxValue);

        while (reader.MoveToNextAttribute())
        {
            string value = reader.GetValue();
            string name = reader.GetLocalName();
            if (name == null)
                continue;

            if (LookupTables.WrapRangeKeys == null)
            {
                Dictionary<string, int> keys = new Dictionary<string, int>(7);
                keys.Add(WelriTec.BookmarkStart.b("", 9), 0);
                keys.Add(WelriTec.BookmarkStart.b("", 9), 1);
                keys.Add(WelriTec.BookmarkStart.b("", 9), 2);
                keys.Add(WelriTec.BookmarkStart.b("", 9), 3);
                keys.Add(WelriTec.BookmarkStart.b("", 9), 4);
                keys.Add(WelriTec.BookmarkStart.b("", 9), 5);
                keys.Add(WelriTec.BookmarkStart.b("", 9), 6);
                LookupTables.WrapRangeKeys = keys;
            }

            int index;
            if (!LookupTables.WrapRangeKeys.TryGetValue(name, out index))
                continue;

            switch (index)
            {
                case 0:
                    {
                        OffsetPair2 offset = ParseOffsetPair(value);
                        record.OffsetStart = offset.GetFirst();
                        record.OffsetEnd = offset.GetSecond();
                        break;
                    }
                case 1:
                    // Only the attribute's presence matters here; its value is not read.
                    record.IsFlagged = true;
                    break;
                case 2:
                    {
                        // This case and the next write the same RangeStart and RangeEnd fields, so
                        // if both attributes appear, the one read last decides the range.
                        record.IsRangeSecond = true;
                        AttributePair pair = ParseCoordinatePair(value);
                        record.RangeStart = pair.GetFirst();
                        record.RangeEnd = pair.GetSecond();
                        break;
                    }
                case 3:
                    {
                        record.IsRangeFirst = true;
                        AttributePair pair = ParseCoordinatePair(value);
                        record.RangeStart = pair.GetFirst();
                        record.RangeEnd = pair.GetSecond();
                        break;
                    }
                case 4:
                    {
                        // This case and the next both overwrite XStart and XEnd, replacing the
                        // unbounded defaults.
                        record.IsXFirst = true;
                        AttributePair pair = ParseCoordinatePair(value);
                        record.XStart = pair.GetFirst();
                        record.XEnd = pair.GetSecond();
                        break;
                    }
                case 5:
                    {
                        record.IsXSecond = true;
                        AttributePair pair = ParseCoordinatePair(value);
                        record.XStart = pair.GetFirst();
                        record.XEnd = pair.GetSecond();
                        break;
                    }
                case 6:
                    {
                        record.IsXSecond = true;
                        AttributePair pair = ParseCoordinatePair(value);
                        // This case replaces the Y defaults with the parsed pair.
                        record.YStart = pair.GetFirst();
                        record.YEnd = pair.GetSecond();
                        break;
                    }
            }
        }
        return record;
    }

    /// <summary>
    /// Only the first two comma-separated parts are used and extra parts are ignored; text without
    /// a comma makes parts[1] throw IndexOutOfRangeException.
    /// </summary>
    private static OffsetPair2 ParseOffsetPair(string text)
    {
        string[] parts = text.Split(',');
        return new OffsetPair2(ParseWrapValue(parts[0]), ParseWrapValue(parts[1]));
    }

    /// <summary>
    /// Has the same two-part rule as ParseOffsetPair, but each part is read with ParseLayoutValue
    /// and the result is an AttributePair.
    /// </summary>
    private static AttributePair ParseCoordinatePair(string text)
    {
        string[] parts = text.Split(',');
        return new AttributePair(ParseLayoutValue(parts[0]), ParseLayoutValue(parts[1]));
    }
    #endregion
}
