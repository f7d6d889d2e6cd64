/*
 * Groups one paragraph format, one extra format and one row format into a single value filled by
 * its constructor.
 */
using WelriTec;
using WelriTec.Formatting;

internal struct FormatSet
{
    internal ParagraphFormat ParagraphSettings;
    internal ExtraFormat Extra;
    internal RowFormat RowSettings;

    internal FormatSet(ParagraphFormat par, ExtraFormat cell, RowFormat row)
    {
        ParagraphSettings = par;
        Extra = cell;
        RowSettings = row;

    }
}
