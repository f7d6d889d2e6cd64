/*
 * Converts text to and from the RecordKind and ItemKind enumerations, and holds small helpers for
 * drawing positions, cell styles and formula text. Every parse method rejects null or unknown text
 * with a CriteriaException carrying StatusCode.InvalidArgument. ParseRecordKind and
 * ParseTokenKeyword build a static string-to-index dictionary in LookupTables on their first call,
 * then switch that index to an enum member; ParseTokenKind2 compares strings one after another
 * instead. The format methods switch on the enum and return a text from RecordTableEnumerator.my,
 * throwing the same exception for members they do not cover.
 */
using System.Collections.Generic;

internal partial class EnumTextConverter2
{
    /// <summary>
    /// Maps a record-kind text to its RecordKind member by way of the shared LookupTable151 index
    /// table.
    /// </summary>
    internal static RecordKind ParseRecordKind(string value)
    {
        // Null is rejected before the lookup because Dictionary.TryGetValue throws
        // ArgumentNullException for a null key, which would escape as the wrong exception type.
        if (value == null)
            throw new CriteriaException(StatusCode.InvalidArgument, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.my(21288));

        // The table is created only when the static field is still null, so it is built on the
        // first call and reused by every later call; the capacity of 18 matches the number of
        // entries.
        if (LookupTables.LookupTable151 == null)
        {
            LookupTables.LookupTable151 = new Dictionary<string, int>(18)
            {
                { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.my(20860), 0 },
                { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.my(20877), 1 },
                { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.my(20874), 2 },
                { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.my(20857), 3 },
                { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.my(20879), 4 },
                { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.my(20877), 5 },
                { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.my(20840), 6 },
                { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.my(20869), 7 },
                { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.my(20841), 8 },
                { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.my(20879), 9 },
                { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.my(20879), 10 },
                { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.my(20879), 11 },
                { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.my(20879), 12 },
                { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.my(20859), 13 },
                { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.my(20879), 14 },
                { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.my(20877), 15 },
                { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.my(20863), 16 },
                { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.my(20879), 17 }
            };
        }

        int index;
        // Text that is not a key gets the same exception and message as null input, so callers
        // cannot tell the two apart.
        if (!LookupTables.LookupTable151.TryGetValue(value, out index))
            throw new CriteriaException(StatusCode.InvalidArgument, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.my(21288));

        // The index is the entry's position in the table, not the enum ordinal: entry 5 yields
        // Kind17 and entry 16 yields Kind5, so reordering the table entries or these cases changes
        // which member a text produces.
        switch (index)
        {
            case 0:
                return RecordKind.Kind0;
            case 1:
                return RecordKind.Kind1;
            case 2:
                return RecordKind.Kind2;
            case 3:
                return RecordKind.Kind3;
            case 4:
                return RecordKind.Kind4;
            case 5:
                return RecordKind.Kind17;
            case 6:
                return RecordKind.Kind10;
            case 7:
                return RecordKind.Kind12;
            case 8:
                return RecordKind.Kind14;
            case 9:
                return RecordKind.Kind8;
            case 10:
                return RecordKind.Kind7;
            case 11:
                return RecordKind.Kind11;
            case 12:
                return RecordKind.Kind13;
            case 13:
                return RecordKind.Kind15;
            case 14:
                return RecordKind.Kind9;
            case 15:
                return RecordKind.Kind16;
            case 16:
                return RecordKind.Kind5;
            case 17:
                return RecordKind.Kind6;
        }

        // Reached only if the table holds an index outside 0 to 17, which none of its entries do.
        throw new CriteriaException(StatusCode.InvalidArgument, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.my(21288));
    }

    /// <summary>
    /// Covers all eighteen members Kind0 to Kind17; several members share one text id (Kind4,
    /// Kind6, Kind7, Kind8, Kind9, Kind11 and Kind13 all use 20879), so the returned text alone
    /// does not identify the member.
    /// </summary>
    internal static string FormatRecordKind(RecordKind value)
    {
        switch (value)
        {
            case RecordKind.Kind0:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.my(20860);
            case RecordKind.Kind1:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.my(20877);
            case RecordKind.Kind2:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.my(20874);
            case RecordKind.Kind3:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.my(20857);
            case RecordKind.Kind4:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.my(20879);
            case RecordKind.Kind5:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.my(20863);
            case RecordKind.Kind6:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.my(20879);
            case RecordKind.Kind7:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.my(20879);
            case RecordKind.Kind8:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.my(20879);
            case RecordKind.Kind9:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.my(20879);
            case RecordKind.Kind10:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.my(20840);
            case RecordKind.Kind11:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.my(20879);
            case RecordKind.Kind12:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.my(20869);
            case RecordKind.Kind13:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.my(20879);
            case RecordKind.Kind14:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.my(20841);
            case RecordKind.Kind15:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.my(20859);
            case RecordKind.Kind16:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.my(20877);
            case RecordKind.Kind17:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.my(20877);
        }

        // Hit for any value outside the named members, for example an integer cast to RecordKind.
        throw new CriteriaException(StatusCode.InvalidArgument, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.my(21288));
    }

    /// <summary>
    /// Builds a text of eight position values of the drawing, each passed through ToInvariantString
    /// and joined by its own separator text, in the order top, column offset, left, row offset,
    /// left edge, right edge, extent, bottom edge.
    /// </summary>
    internal static string SerializeRecord(DrawingObject drawing)
    {
        // The current scale mode is saved so it can be restored after the values are read in
        // absolute mode.
        ScaleMode state = drawing.State();
        // Reading in Absolute mode makes the output independent of whatever scaling the caller had
        // set.
        drawing.State(ScaleMode.Absolute);
        // Seven separators sit between the eight values, each taken from a different text id, so
        // changing the order of these calls changes the layout of the text.
        string result = ToInvariantString(drawing.Top()) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.my(20931) + ToInvariantString(drawing.GetColumnOffset()) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.my(21258) + ToInvariantString(drawing.Left()) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.my(21247) + ToInvariantString(drawing.GetRowOffset()) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.my(21262) + ToInvariantString(drawing.GetLeftEdge()) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.my(21246) + ToInvariantString(drawing.GetRightEdge()) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.my(21244) + ToInvariantString(drawing.Extent()) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.my(21257) + ToInvariantString(drawing.GetBottomEdge());
        // Restores the caller's scale mode before returning, so the drawing is left as it was
        // found.
        drawing.State(state);
        return result;
    }

    /// <summary>
    /// Treats two formats as equal when their pattern kind matches by == and both back and font
    /// colors match by Equals; other properties of CellFormat7 are not compared.
    /// </summary>
    internal static bool AreStylesEqual(CellFormat7 first, CellFormat7 second)
    {
        return first.PatternKind() == second.PatternKind() && first.BackColor().Equals(second.BackColor()) && first.FontColor().Equals(second.FontColor());
    }

    /// <summary>
    /// Removes one leading '=' and the surrounding whitespace, for example "  = A1 " becomes "= A1"
    /// after the first trim and then "A1"; null stays null.
    /// </summary>
    internal static string StripFormulaPrefix(string value)
    {
        if (value == null)
            return null;

        value = value.Trim();
        // A lone "=" or a text without a leading '=' is returned trimmed but otherwise unchanged,
        // so "=" stays "=" rather than becoming empty.
        if (value.Length <= 1 || value[0] != '=')
            return value;

        // The second trim drops spaces that followed the '=' sign; only the first '=' is removed,
        // so "==A1" becomes "=A1".
        return value.Substring(1).Trim();
    }

    /// <summary>
    /// Only Kind0, Kind1, Kind3, Kind6 and Kind9 have a text here; every other ItemKind member
    /// throws.
    /// </summary>
    internal static string FormatTokenKind(ItemKind value)
    {
        switch (value)
        {
            case ItemKind.Kind0:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.my(21160);
            case ItemKind.Kind1:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.my(21190);
            case ItemKind.Kind3:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.my(21129);
            case ItemKind.Kind6:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.my(21573);
            case ItemKind.Kind9:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.my(21586);
        }

        throw new CriteriaException(StatusCode.InvalidArgument, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.my(21567));
    }

    /// <summary>
    /// Compares the input with each text in turn using ==, an exact ordinal match, and returns on
    /// the first hit; it yields the same five members that FormatTokenKind covers, but from
    /// different text ids.
    /// </summary>
    internal static ItemKind ParseTokenKind2(string value)
    {
        if (value == null)
            throw new CriteriaException(StatusCode.InvalidArgument, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.my(21567));

        if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.my(21310))
            return ItemKind.Kind0;

        if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.my(21319))
            return ItemKind.Kind1;

        if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.my(21328))
            return ItemKind.Kind3;

        if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.my(21311))
            return ItemKind.Kind6;

        if (value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.my(21289))
            return ItemKind.Kind9;

        // Any text matching none of the five, including an empty string or one differing only in
        // case, ends here.
        throw new CriteriaException(StatusCode.InvalidArgument, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.my(21567));
    }

    /// <summary>
    /// Covers a different set from FormatTokenKind: Kind1, Kind3, Kind6, Kind7 and Kind8, so Kind0
    /// and Kind9 throw here even though FormatTokenKind accepts them.
    /// </summary>
    internal static string FormatTokenSymbol(ItemKind value)
    {
        switch (value)
        {
            case ItemKind.Kind1:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.my(21621);
            case ItemKind.Kind3:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.my(21605);
            case ItemKind.Kind6:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.my(21625);
            case ItemKind.Kind7:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.my(21638);
            case ItemKind.Kind8:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.my(21560);
        }

        throw new CriteriaException(StatusCode.InvalidArgument, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.my(21567));
    }

    /// <summary>
    /// Maps a keyword text to an ItemKind member through the LookupTable152 index table, built
    /// lazily like LookupTable151.
    /// </summary>
    internal static ItemKind ParseTokenKeyword(string value)
    {
        // Null is checked first for the same reason as in ParseRecordKind: the dictionary lookup
        // would otherwise throw its own ArgumentNullException.
        if (value == null)
            throw new CriteriaException(StatusCode.InvalidArgument, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.my(21567));

        // Built once on first use and then shared by all calls; capacity 7 equals the number of
        // keywords.
        if (LookupTables.LookupTable152 == null)
        {
            LookupTables.LookupTable152 = new Dictionary<string, int>(7)
            {
                { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.my(21705), 0 },
                { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.my(21710), 1 },
                { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.my(21699), 2 },
                { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.my(21727), 3 },
                { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.my(21737), 4 },
                { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.my(21725), 5 },
                { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.my(21777), 6 }
            };
        }

        int index;
        if (!LookupTables.LookupTable152.TryGetValue(value, out index))
            throw new CriteriaException(StatusCode.InvalidArgument, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.my(21567));

        // Several keywords can share one member: entries 4, 5 and 6 all give Kind7, while entry 0
        // gives Kind8, so the index is not the enum ordinal.
        switch (index)
        {
            case 0:
                return ItemKind.Kind8;
            case 1:
                return ItemKind.Kind1;
            case 2:
                return ItemKind.Kind3;
            case 3:
                return ItemKind.Kind6;
            case 4:
            case 5:
            case 6:
                return ItemKind.Kind7;
        }

        // Reached only if an index outside 0 to 6 ever came out of the table, which none of its
        // entries produce.
        throw new CriteriaException(StatusCode.InvalidArgument, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.my(21567));
    }
}
