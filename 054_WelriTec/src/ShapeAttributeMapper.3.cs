/*
 * Reads shape option and property entries from a DocumentReader and stores each one on a ShapeBase
 * as a value under a numeric attribute id. WriteShapeOptions and WriteShapeProperties loop over
 * reader entries. Each maps the entry's key string to a case index through a dictionary in
 * LookupTables, which is built on first use and then reused, and sends the entry's value string to
 * the converter for the target id. WriteOptionArray gathers repeated entries into a DrawingState
 * array through ParseOption, which resolves non-numeric tokens with MapOptionName. The point-pair,
 * integer-list and inset-list writers turn delimited text into arrays stored under ids 337, 338
 * and 343.
 */
using System;
using System. Collections;
using System.Collections.Generic;

using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.Shape;

internal partial class ShapeAttributeMapper
{
    /// <summary>
    /// Each pass of the loop takes two strings from the reader. The string from jgd() selects the
    /// case and the string from jgf() is the raw value. Most cases hand that value to a helper
    /// together with one or more fixed attribute ids.
    /// </summary>
    private static void WriteShapeOptions(ShapeBase shape, DocumentReader reader)
    {
        string lVstr, lValue;
        int indx;

        // The loop ends only when reader.jgo() returns false, so every remaining entry is consumed
        // whether or not it is recognised.
        while (reader.jgo())
        {
            lVstr = reader.jgf();
            // An entry with no key string cannot be matched, so it is skipped without touching the
            // shape.
            if ((lValue = reader.jgd()) == null)
            {
                continue;
            }
            // The table is created only while the shared field is still null. Later calls,
            // including calls from other shapes, reuse the same 33 entries.
            if (LookupTables.ahzo == null)
            {
                LookupTables.ahzo = new Dictionary<string, int>(33)
                {
                    {WelriTec.BookmarkStart.b("", 4), 0},
                    {WelriTec.BookmarkStart.b("", 4), 1},
                    {WelriTec.BookmarkStart.b("", 4), 2},
                    {WelriTec.BookmarkStart.b("", 4), 3},
                    {WelriTec.BookmarkStart.b("", 4), 4},
                    {WelriTec.BookmarkStart.b("", 4), 5},
                    {WelriTec.BookmarkStart.b("", 4), 6},
                    {WelriTec.BookmarkStart.b("", 4), 7},
                    {WelriTec.BookmarkStart.b("", 4), 8},
                    {WelriTec.BookmarkStart.b("", 4), 9},
                    {WelriTec.BookmarkStart.b("", 4), 10},
                    {WelriTec.BookmarkStart.b("", 4), 11},
                    {WelriTec.BookmarkStart.b("", 4), 12},
                    {WelriTec.BookmarkStart.b("", 4), 13},
                    {WelriTec.BookmarkStart.b("", 4), 14},
                    {WelriTec.BookmarkStart.b("", 4), 15},
                    {WelriTec.BookmarkStart.b("", 4), 16},
                    {WelriTec.BookmarkStart.b("", 4), 17},
                    {WelriTec.BookmarkStart.b("", 4), 18},
                    {WelriTec.BookmarkStart.b("", 4), 19},
                    {WelriTec.BookmarkStart.b("", 4), 20},
                    {WelriTec.BookmarkStart.b("", 4), 21},
                    {WelriTec.BookmarkStart.b("", 4), 22},
                    {WelriTec.BookmarkStart.b("", 4), 23},
                    {WelriTec.BookmarkStart.b("", 4), 24},
                    {WelriTec.BookmarkStart.b("", 4), 25},
                    {WelriTec.BookmarkStart.b("", 4), 26},
                    {WelriTec.BookmarkStart.b("", 4), 27},
                    {WelriTec.BookmarkStart.b("", 4), 28},
                    {WelriTec.BookmarkStart.b("", 4), 29},
                    {WelriTec.BookmarkStart.b("", 4), 30},
                    {WelriTec.BookmarkStart.b("", 4), 31},
                    {WelriTec.BookmarkStart.b("", 4), 32},
                };
            }
            // A key that is not in the table is ignored rather than treated as an error, so
            // unknown options pass through silently.
            if (!LookupTables.ahzo.TryGetValue(lValue, out indx))
            {
                continue;
            }
            // Index 0 and index 27 have no case here, so keys that map to them are read and then
            // dropped.
            switch (indx)
            {
                case 1:
                    ApplyEntryValue(shape, 640, lVstr);
                    break;
                case 2:
                    ApplyEntryValue(shape, 641, lVstr);
                    break;
                case 3:
                    // This case ignores lVstr and stores whatever reader.jgg() returns, so it
                    // reads from the reader beyond the value string already taken.
                    shape.__n5feceb66ffc86f38d952786c(642, reader.jgg());
                    break;
                case 4:
                    ApplyEntry(shape, 643, lVstr);
                    break;
                case 5:
                    ApplyEntry(shape, 644, lVstr);
                    break;
                case 6:
                    ApplyEntry(shape, 645, lVstr);
                    break;
                case 7:
                    // The string is converted by EnumFormatter.aevm before it is stored, so id 646
                    // receives that method's result rather than the text.
                    shape.__n5feceb66ffc86f38d952786c(646, EnumFormatter.aevm(lVstr));
                    break;
                case 8:
                    // Id 647 receives the parsed colour from ColorParser.ParseColor, not the raw
                    // string.
                    shape.__n5feceb66ffc86f38d952786c(647, ColorParser.ParseColor(lVstr));
                    break;
                case 9:
                    SetBooleanAttribute(shape, 700, lVstr);
                    break;
                case 10:
                    SetBooleanAttribute(shape, 701, lVstr);
                    break;
                case 11:
                    SetBooleanAttribute(shape, 703, lVstr);
                    break;
                case 12:
                    ApplyPairValues(shape, 705, 704, lVstr);
                    break;
                case 13:
                    ApplyTriplePropertiesWithIds(shape, 706, 707, 708, lVstr);
                    break;
                case 14:
                    ApplyEntryValue(shape, 709, lVstr);
                    break;
                case 15:
                    ApplyTripleProperties(shape, lVstr);
                    break;
                case 16:
                    shape.__n5feceb66ffc86f38d952786c(713, EnumFormatter.aevn(lVstr));
                    break;
                case 17:
                    ApplyEntryValue(shape, 714, lVstr);
                    break;
                case 18:
                    ApplyTripleValues(shape, 715, 716, 717, lVstr);
                    break;
                case 19:
                    ApplyPairValues(shape, 718, 719, lVstr);
                    break;
                case 20:
                    ApplyEntryValue(shape, 720, lVstr);
                    break;
                case 21:
                    ApplyEntryText(shape, 721, lVstr);
                    break;
                case 22:
                    ApplyEntryValue(shape, 722, lVstr);
                    break;
                case 23:
                    ApplyTriplePropertiesWithIds(shape, 723, 724, 725, lVstr);
                    break;
                case 24:
                    ApplyEntryValue(shape, 726, lVstr);
                    break;
                case 25:
                    ApplyTriplePropertiesWithIds(shape, 727, 728, 729, lVstr);
                    break;
                case 26:
                    ApplyEntryValue(shape, 730, lVstr);
                    break;
                case 28:
                    SetBooleanAttribute(shape, 763, lVstr);
                    break;
                case 29:
                    SetBooleanAttribute(shape, 764, lVstr);
                    break;
                case 30:
                    // Id 765 is set to false only when the value equals this one literal. Any
                    // other value leaves the attribute as it was; it is never set to true here.
                    if (lVstr == WelriTec.BookmarkStart.b("", 4))
                    {
                        shape.__n5feceb66ffc86f38d952786c(765, false);
                    }
                    break;
                case 31:
                    SetBooleanAttribute(shape, 766, lVstr);
                    break;
                case 32:
                    SetBooleanAttribute(shape, 767, lVstr);
                    break;
            }
        }
    }

    /// <summary>
    /// Collects every matching child entry into one DrawingState array and stores it under id 342.
    /// If no entry qualifies, an empty array is still stored.
    /// </summary>
    private static void WriteOptionArray(ShapeBase shape, DocumentReader reader)
    {
        string lValue, lVstr;
        ArrayList lArr;
        DrawingState[] lVal;

        lArr = new ArrayList();
        while (reader.jgl(WelriTec.BookmarkStart.b("", 5)))
        {
            lVstr = reader.jgd();
            // Entries whose key is missing or differs from the expected name are passed over with
            // reader.jgl() so that the loop can move on.
            if (lVstr == null || lVstr != WelriTec.BookmarkStart.b("", 5))
            {
                reader.jgl();
                continue;
            }
            lValue = reader.jge(WelriTec.BookmarkStart.b("", 5), "");
            // Only values accepted by StringHelper.nns reach ParseOption. Other values add nothing
            // to the list.
            if (StringHelper.nns(lValue))
            {
                lArr.Add(ParseOption(lValue));
            }
        }
        // The ArrayList holds boxed DrawingState values. ToArray with the element type copies them
        // into a typed array in the order they were read.
        lVal = (DrawingState[])lArr.ToArray(typeof(DrawingState));
        shape.__n5feceb66ffc86f38d952786c(342, lVal);
    }

    /// <summary>
    /// Splits the text on single spaces. Token 0 is the Owner, and tokens 1 to 3 give PositionX,
    /// PositionY and Order. Tokens after the fourth are ignored, and fields with no token keep
    /// their defaults.
    /// </summary>
    private static DrawingState ParseOption(string text)
    {
        string lValueX, lValueY, lValueOrder;
        string[] lArVal;
        DrawingState lPt;
        char[] separator;

        separator = new char[] { ' ' };
        lArVal = text.Split(separator);
        lPt = new DrawingState();
        // Split always returns at least one element, so index 0 exists even for empty text.
        lPt.Owner = EnumFormatter.aeuv(lArVal[0]);

        // A decimal token is stored as a rounded integer. Any other token is resolved by
        // MapOptionName and marks a flag bit: 32 for X, 64 for Y and 128 for Order. Those bits
        // tell later code that the field holds a mapped id, not a literal number.
        if (lArVal.Length > 1)
        {
            lValueX = lArVal[1];
            if (ValueConverter2.IsDecimalText(lValueX))
            {
                lPt.PositionX = ValueConverter2.ParseRoundedInt(lValueX);
            }
            else
            {
                lPt.Flags |= 32;
                lPt.PositionX = MapOptionName(lValueX);
            }
        }
        if (lArVal.Length > 2)
        {
            lValueY = lArVal[2];
            if (ValueConverter2.IsDecimalText(lValueY))
            {
                lPt.PositionY = ValueConverter2.ParseRoundedInt(lValueY);
            }
            else
            {
                lPt.Flags |= 64;
                lPt.PositionY = MapOptionName(lValueY);
            }
        }
        if (lArVal.Length > 3)
        {
            lValueOrder = lArVal[3];
            if (ValueConverter2.IsDecimalText(lValueOrder))
            {
                lPt.Order = ValueConverter2.ParseRoundedInt(lValueOrder);
            }
            else
            {
                lPt.Flags |= 128;
                lPt.Order = MapOptionName(lValueOrder);
            }
        }
        return lPt;
    }

    /// <summary>
    /// Turns a symbolic token into an integer id. A name found in the table returns a fixed id.
    /// Otherwise one of two prefixed forms is parsed and offset by a constant, and anything else
    /// throws.
    /// </summary>
    private static int MapOptionName(string text)
    {
        int indx;
        char[] separator = new char[] { '@' }, separator1 = new char[] { '#' };

        if (text != null)
        {
            if (LookupTables.ahzp == null)
            {
                LookupTables.ahzp = new Dictionary<string, int>(14)
                {
                    {WelriTec.BookmarkStart.b("", 4), 0},
                    {WelriTec.BookmarkStart.b("", 4), 1},
                    {WelriTec.BookmarkStart.b("", 4), 2},
                    {WelriTec.BookmarkStart.b("", 4), 3},
                    {WelriTec.BookmarkStart.b("", 4), 4},
                    {WelriTec.BookmarkStart.b("", 4), 5},
                    {WelriTec.BookmarkStart.b("", 4), 6},
                    {WelriTec.BookmarkStart.b("", 4), 7},
                    {WelriTec.BookmarkStart.b("", 4), 8},
                    {WelriTec.BookmarkStart.b("", 4), 9},
                    {WelriTec.BookmarkStart.b("", 4), 10},
                    {WelriTec.BookmarkStart.b("", 4), 11},
                    {WelriTec.BookmarkStart.b("", 4), 12},
                    {WelriTec.BookmarkStart.b("", 4), 13},
                };
            }
            // Table indexes 4 and 5 return 339 and 340, the same ids that WriteShapeProperties
            // case 7 writes.
            if (LookupTables.ahzp.TryGetValue(text, out indx))
            {
                switch (indx)
                {
                    case 0:
                        return 320;
                    case 1:
                        return 321;
                    case 2:
                        return 322;
                    case 3:
                        return 323;
                    case 4:
                        return 339;
                    case 5:
                        return 340;
                    case 6:
                        return 508;
                    case 7:
                        return 1271;
                    case 8:
                        return 1272;
                    case 9:
                        return 1273;
                    case 10:
                        return 1276;
                    case 11:
                        return 1277;
                    case 12:
                        return 1278;
                    case 13:
                        return 1279;
                }
            }
        }

        // After leading '@' characters are trimmed, the rest is parsed strictly and 1024 is added.
        // For example, a remainder of 5 gives 1029.
        if (text.StartsWith(WelriTec.BookmarkStart.b("", 4)))
        {
            return ValueConverter2.ParseIntegerStrict(text.TrimStart(separator)) + 1024;
        }
        // Here leading '#' characters are trimmed and 327 is added instead. For example, a
        // remainder of 2 gives 329.
        if (text.StartsWith(WelriTec.BookmarkStart.b("", 4)))
        {
            return ValueConverter2.ParseIntegerStrict(text.TrimStart(separator1)) + 327;
        }
        // A token that matches neither the table nor a prefix form stops the whole option parse
        // with an exception.
        throw new InvalidOperationException(WelriTec.BookmarkStart.b("", 4));
    }

    /// <summary>
    /// Follows the same read-and-dispatch loop as WriteShapeOptions, with a separate 12-entry
    /// table. Cases 0 to 6 are boolean flags, and cases 9 to 11 hand the value text to the list
    /// writers below.
    /// </summary>
    private static void WriteShapeProperties(ShapeBase shape, DocumentReader reader)
    {
        string lDef, lKey;
        int[] lArVal;
        int iVal0;
        int lValue, indx;

        while (reader.jgo())
        {
            lDef = reader.jgf();
            if ((lKey = reader.jgd()) == null)
            {
                continue;
            }
            if (LookupTables.ahzq == null)
            {
                LookupTables.ahzq = new Dictionary<string, int>(12)
                {
                    {WelriTec.BookmarkStart.b("", 13), 0},
                    {WelriTec.BookmarkStart.b("", 13), 1},
                    {WelriTec.BookmarkStart.b("", 13), 2},
                    {WelriTec.BookmarkStart.b("", 13), 3},
                    {WelriTec.BookmarkStart.b("", 13), 4},
                    {WelriTec.BookmarkStart.b("", 13), 5},
                    {WelriTec.BookmarkStart.b("", 13), 6},
                    {WelriTec.BookmarkStart.b("", 13), 7},
                    {WelriTec.BookmarkStart.b("", 13), 8},
                    {WelriTec.BookmarkStart.b("", 13), 9},
                    {WelriTec.BookmarkStart.b("", 13), 10},
                    {WelriTec.BookmarkStart.b("", 13), 11},
                };
            }
            if (!LookupTables.ahzq.TryGetValue(lKey, out indx))
            {
                continue;
            }
            switch (indx)
            {
                case 0:
                    SetBooleanAttribute(shape, 507, lDef);
                    break;
                case 1:
                    SetBooleanAttribute(shape, 383, lDef);
                    break;
                case 2:
                    SetBooleanAttribute(shape, 380, lDef);
                    break;
                case 3:
                    SetBooleanAttribute(shape, 378, lDef);
                    break;
                case 4:
                    SetBooleanAttribute(shape, 379, lDef);
                    break;
                case 5:
                    SetBooleanAttribute(shape, 382, lDef);
                    break;
                case 6:
                    SetBooleanAttribute(shape, 381, lDef);
                    break;
                case 7:
                    // Only the first two integers are used, and a missing one defaults to 0. For
                    // example, a list that parses to a single value of 7 stores 7 under id 339 and
                    // 0 under id 340.
                    lArVal = ParseIntList(lDef);
                    iVal0 = lArVal.Length > 0 ? lArVal[0] : 0;
                    lValue = lArVal.Length > 1 ? lArVal[1] : 0;
                    shape.__n5feceb66ffc86f38d952786c(339, iVal0);
                    shape.__n5feceb66ffc86f38d952786c(340, lValue);
                    break;
                case 8:
                    // The value is converted by EnumFormatter.aeva and the result is stored under
                    // id 344.
                    shape.__n5feceb66ffc86f38d952786c(344, EnumFormatter.aeva(lDef));
                    break;
                case 9:
                    WritePointPairs(shape, lDef);
                    break;
                case 10:
                    WriteIntList(shape, lDef);
                    break;
                case 11:
                    WriteInsetList(shape, lDef);
                    break;
            }
        }
    }

    /// <summary>
    /// Tokens are split by the class's Separators and read in consecutive pairs. With an odd token
    /// count the last token is dropped; for example, five tokens give two pairs.
    /// </summary>
    private static void WritePointPairs(ShapeBase shape, string text)
    {
        string[] lArVal;
        CoordinatePair[] lstArVal;
        int q0;

        lArVal = text.Split(Separators);
        // Integer division sizes the array to the number of complete pairs.
        lstArVal = new CoordinatePair[lArVal.Length / 2];
        for (q0 = 0; q0 < lArVal.Length / 2; q0++)
        {
            lstArVal[q0] = new CoordinatePair(BookmarkNameParser.ParseValue(lArVal[2 * q0]), BookmarkNameParser.ParseValue(lArVal[2 * q0 + 1]));
        }
        shape.__n5feceb66ffc86f38d952786c(337, lstArVal);
    }

    /// <summary>
    /// Splits on commas and converts each token with ParseInt, so the stored array has one element
    /// per comma-separated part, including empty parts.
    /// </summary>
    private static void WriteIntList(ShapeBase shape, string text)
    {
        string[] lArVal;
        int[] lstArVal;
        int q0;
        char[] separator;

        separator = new char[] { ',' };
        lArVal = text.Split(separator);
        lstArVal = new int[lArVal.Length];
        for (q0 = 0; q0 < lArVal.Length; q0++)
        {
            lstArVal[q0] = ParseInt(lArVal[q0]);
        }
        shape.__n5feceb66ffc86f38d952786c(338, lstArVal);
    }

    /// <summary>
    /// Each ';'-separated part becomes one TextBoxRect, so the array length equals the number of
    /// parts. For example, "1,2,3,4;5,6" gives two rectangles.
    /// </summary>
    private static void WriteInsetList(ShapeBase shape, string text)
    {
        string[] lArVal1;
        TextBoxRect lCoord;
        string[] lArVal;
        TextBoxRect[] lstArVal;
        int q0;
        char[] separator, separator1;

        separator = new char[] { ';' };
        lArVal = text.Split(separator);
        lstArVal = new TextBoxRect[lArVal.Length];
        for (q0 = 0; q0 < lstArVal.Length; q0++)
        {
            separator1 = new char[] { ',' };
            lArVal1 = lArVal[q0].Split(separator1);
            lCoord = new TextBoxRect();
            // Only a part with exactly four comma-separated values fills cub, cuc, cud and cue.
            // Any other part keeps a default TextBoxRect in its position, so the indexes still
            // line up with the input.
            if (lArVal1.Length == 4)
            {
                lCoord.cub = BookmarkNameParser.ParseValue(lArVal1[0]);
                lCoord.cuc = BookmarkNameParser.ParseValue(lArVal1[1]);
                lCoord.cud = BookmarkNameParser.ParseValue(lArVal1[2]);
                lCoord.cue = BookmarkNameParser.ParseValue(lArVal1[3]);
            }
            lstArVal[q0] = lCoord;
        }
        shape.__n5feceb66ffc86f38d952786c(343, lstArVal);
    }
}
