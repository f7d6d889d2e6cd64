/*
 * Splits a number-format string into a flat list of tokens. The constructor fills a list of
 * prototype parts in a fixed order. ParseFormat walks the string and, at each position, asks each
 * prototype in turn to match; the first one that moves past the position is cloned and appended.
 * Around Section tokens it adds the TextPart prototype so that no section is left empty. The list
 * is then wrapped in a FormatSectionCollection. ClearParts empties the prototype list and sets it
 * to null, after which ParseFormat has no list to scan.
 */
using System;
using System.Collections.Generic;
using MellaRio.Core.FormatParser;
using MellaRio.Core.Spreadsheet;

internal class NumberFormatParser : XlsObject
{
    private List<FormatPartBase> parts = new List<FormatPartBase>();

    public NumberFormatParser(SpreadsheetFactory factory, object parent)
        : base((AppHost)(object)factory, parent)
    {
        // Order matters in two ways: earlier prototypes win when several match at the same
        // position, and ParseFormat uses index 17 (the TextPart added below) directly. Adding or
        // removing an entry before it shifts that index.
        parts.Add(new GeneralFormatter());
        parts.Add(new NumberFormatPart02());
        parts.Add(new ReservedPlaceFormat());
        parts.Add(new NumberFormatPart04());
        parts.Add(new YearFormatPart());
        parts.Add(new MonthFormatToken());
        parts.Add(new DayFormatToken());
        parts.Add(new LeadingScanner());
        parts.Add(new NumberFormatPart09());
        parts.Add(new MinuteFormatPart());
        parts.Add(new NumberFormatPart11());
        parts.Add(new NumberFormatPart12());
        parts.Add(new NumberFormatPart13());
        parts.Add(new AmPmFormatToken());
        parts.Add(new NumberFormatPart15());
        parts.Add(new NumberFormatPart16());
        parts.Add(new NumericCondition());
        parts.Add(new TextPart());
        parts.Add(new NumberFormatPart19());
        parts.Add(new NumberFormatPart20());
        parts.Add(new NumberFormatPart21());
        parts.Add(new NumberFormatPart22());
        parts.Add(new DecimalPointPart());
        parts.Add(new NumberFormatPart24());
        parts.Add(new NumberFormatPart25());
        parts.Add(new ScientificFormat());
        parts.Add(new NumberFormatPart27());
        parts.Add(new CultureFormatToken());
        parts.Add(new NumberFormatPart29());
    }

    public FormatSectionCollection ParseFormat(string format)
    {
        // Null and empty formats are rejected before any scanning starts.
        if (format == null)
        {
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
        }

        int length = format.Length;
        if (length == 0)
        {
            throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
        }

        List<FormatPartBase> list = new List<FormatPartBase>();
        int position = 0;
        while (position < length)
        {
            int count = parts.Count;
            for (int i = 0; i < count; i++)
            {
                FormatPartBase part = parts[i];
                // The returned value is read as the index just past the matched text; a value not
                // greater than position means this prototype did not match here.
                int next = part.__n5feceb66ffc86f38d952786c(format, position);
                if (next <= position)
                {
                    continue;
                }

                // The match is cloned so that each token in the result is its own object rather
                // than the shared prototype.
                part = (FormatPartBase)part.Clone();
                // A Section token that opens the list or follows another Section gets the TextPart
                // prototype (not a clone) placed before it. Example: tokens Section, Section
                // become TextPart, Section, TextPart, Section, and the check after the loop
                // appends a final TextPart.
                if (part.__n5feceb66ffc86f38d952786c() == FormatTokens.TokenType.Section
                    && (list.Count == 0 || list[list.Count - 1].__n5feceb66ffc86f38d952786c() == FormatTokens.TokenType.Section))
                {
                    list.Add(parts[17]);
                }

                position = next;
                list.Add(part);
                break;
            }
        }

        // A trailing Section also gets an empty text part after it, so the last section is never
        // blank.
        if (list.Count > 0 && list[list.Count - 1].__n5feceb66ffc86f38d952786c() == FormatTokens.TokenType.Section)
        {
            list.Add(parts[17]);
        }

        return new FormatSectionCollection((SpreadsheetFactory)(object)ReservedHandle, this, list);
    }

    internal void ClearParts()
    {
        if (parts != null)
        {
            parts.Clear();
        }

        parts = null;
    }
}
