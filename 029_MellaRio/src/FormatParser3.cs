/*
 * Splits a number format string into a list of format tokens by trying a fixed set of token
 * parsers at each position. ParseSections walks the string, asks the parsers in list order, and
 * stores a clone of the first one that advances past the current position. Section tokens that
 * would otherwise be empty are padded with the uncloned parser at index 17. ClearParsers sets the
 * parser list to null, so ParseSections must not be called after it.
 */
using System;
using System.Collections.Generic;
using MellaRio.Core.FormatParser.FormatTokens;
using MellaRio.Core.Spreadsheet;

internal class FormatParser3 : XlsObject
{
    private List<FormatPart> parsers = new List<FormatPart>();

    public FormatParser3(ExcelObjectFactory application, object parent)
        : base(application, parent)
    {
        // Order matters: when several parsers could advance at the same position, the earliest one
        // wins, and LiteralFormatPart is last because it accepts any character.
        parsers.Add(new GeneralFormatter());
        parsers.Add(new DatePart());
        parsers.Add(new ReservedPlaceToken());
        parsers.Add(new LiteralCharacterToken());
        parsers.Add(new YearToken());
        parsers.Add(new MonthFormatToken());
        parsers.Add(new DayFormatToken());
        parsers.Add(new HourFormatter());
        parsers.Add(new Hour24FormatToken());
        parsers.Add(new MinuteToken());
        parsers.Add(new MinuteFormatter());
        parsers.Add(new DigitPlaceholderPart());
        parsers.Add(new ZeroPlaceholderPart());
        parsers.Add(new AmPmToken2());
        parsers.Add(new SectionFormatter());
        parsers.Add(new ColorScanner());
        parsers.Add(new ConditionParser());
        // This is index 17, which ParseSections inserts as filler, so adding or removing any
        // earlier entry changes which token is inserted.
        parsers.Add(new TextSection());
        parsers.Add(new ZeroDigit());
        parsers.Add(new PlaceholderToken());
        parsers.Add(new SectionPart());
        parsers.Add(new PercentFormatToken());
        parsers.Add(new DecimalPoint2());
        parsers.Add(new DayPart());
        parsers.Add(new AsteriskToken());
        parsers.Add(new ScientificFormatToken());
        parsers.Add(new FractionSlashToken());
        parsers.Add(new LocaleCultureParser());
        parsers.Add(new LiteralFormatPart());
    }

    public NumberFormatCollection ParseSections(string format)
    {
        int key = 6;
        if (format == null)
        {
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("Missing {0} define", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        }
        // Null and empty strings are rejected before any parsing.
        int length = format.Length;
        if (length == 0)
        {
            throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        }
        List<FormatPart> list = new List<FormatPart>();
        int position = 0;
        // The loop always ends because the last parser, LiteralFormatPart, advances by one
        // character at every position.
        while (position < length)
        {
            int count = parsers.Count;
            for (int index = 0; index < count; index++)
            {
                FormatPart part = parsers[index];
                int next = part.Parse(format, position);
                // A returned position that is not past the current one means this parser did not
                // match, so the next one is tried.
                if (next <= position)
                {
                    continue;
                }
                part = (FormatPart)part.Clone();
                if (part.TokenType == TokenType.Section)
                {
                    // A section token at the start, or right after another section token, would
                    // leave an empty section, so the filler goes in first; tokens Section, Section
                    // become filler, Section, filler, Section.
                    if (list.Count == 0)
                    {
                        list.Add(parsers[17]);
                    }
                    else if (list[list.Count - 1].TokenType == TokenType.Section)
                    {
                        list.Add(parsers[17]);
                    }
                }
                position = next;
                list.Add(part);
                break;
            }
        }
        // A trailing section separator also gets a filler after it, so the last section is not
        // empty.
        if (list.Count > 0 && list[list.Count - 1].TokenType == TokenType.Section)
        {
            list.Add(parsers[17]);
        }
        return new NumberFormatCollection((ExcelObjectFactory)ReservedHandle, this, list);
    }

    internal void ClearParsers()
    {
        if (parsers != null)
        {
            parsers.Clear();
        }
        parsers = null;
    }
}
