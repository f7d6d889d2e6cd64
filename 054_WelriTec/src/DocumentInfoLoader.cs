/*
 * Reads built-in and custom document properties from an entry found through the context.
 * ReadDocument wraps the entry's data in a StreamDocumentReader, gives it to the context, and
 * passes each matching element to ReadSummaryProperties. That method maps child element names
 * through a cached table to switch cases that fill the BuiltinDocumentProperties. Three of those
 * cases hand off to ReadTemplate, ReadStatistics and ReadCustomProperty, which read through
 * context.wxa() rather than a parameter, so they only run inside that loop. Dates are parsed by
 * NumberParser.adfh and editing time by ParseEditingMinutes.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal class DocumentInfoLoader
{
    /// <summary>
    /// Split characters for ParseEditingMinutes, matched after the text has been upper-cased.
    /// </summary>
    private static readonly char[] TimeUnitSeparators = new char[] { 'H', 'M', 'S' };

    private DocumentInfoLoader()
    {
    }

    # region Methods : Internal

    internal static void ReadDocument(DocumentContext8 context)
    {
        FieldEntry entry;
        // Without the entry the method returns before any reader is given to the context.
        if ((entry = context.wwz().kte(WelriTec.BookmarkStart.b("", 18))) != null)
        {
            StreamDocumentReader reader = new StreamDocumentReader(entry.dig());
            context.wwv(reader);
            // Each pass either hands a matching element to ReadSummaryProperties or calls
            // reader.jht() with no argument, for elements with no name or another name.
            while (reader.jht(WelriTec.BookmarkStart.b("", 18)))
            {
                string name;
                if ((name = reader.jhl()) != null)
                {
                    if (name == WelriTec.BookmarkStart.b("", 18))
                    {
                        ReadSummaryProperties(context);
                    }
                    else
                        reader.jht();
                }
                else
                    reader.jht();
            }
        }
    }
    # endregion Methods

    # region Methods : Private

    private static void ReadSummaryProperties(DocumentContext8 context)
    {
        StreamDocumentReader reader = context.wxa();
        WelriTec.BuiltinDocumentProperties properties = context.wwy().BuiltinDocumentProperties;
        // Records whether a keyword has been read yet in this call, so repeated keyword elements
        // are combined instead of overwriting each other.
        bool firstKeyword = true;

        while (context.wxa().jht(WelriTec.BookmarkStart.b("", 9)))
        {
            string name;
            if ((name = context.wxa().jhl()) == null)
            {
                context.wxa().jht();
                continue;
            }

            // The name-to-case table is built on first use and kept in LookupTables.ahra for later
            // calls, and the number stored for each name selects the switch case below.
            if (LookupTables.ahra == null)
            {
                Dictionary<string, int> keys = new Dictionary<string, int>(15);
                keys.Add(WelriTec.BookmarkStart.b("", 9), 0);
                keys.Add(WelriTec.BookmarkStart.b("", 9), 1);
                keys.Add(WelriTec.BookmarkStart.b("", 9), 2);
                keys.Add(WelriTec.BookmarkStart.b("", 9), 3);
                keys.Add(WelriTec.BookmarkStart.b("", 9), 4);
                keys.Add(WelriTec.BookmarkStart.b("", 9), 5);
                keys.Add(WelriTec.BookmarkStart.b("", 9), 6);
                keys.Add(WelriTec.BookmarkStart.b("", 9), 7);
                keys.Add(WelriTec.BookmarkStart.b("", 9), 8);
                keys.Add(WelriTec.BookmarkStart.b("", 9), 9);
                keys.Add(WelriTec.BookmarkStart.b("", 9), 10);
                keys.Add(WelriTec.BookmarkStart.b("", 9), 11);
                keys.Add(WelriTec.BookmarkStart.b("", 9), 12);
                keys.Add(WelriTec.BookmarkStart.b("", 9), 13);
                keys.Add(WelriTec.BookmarkStart.b("", 9), 14);
                LookupTables.ahra = keys;
            }

            int index;
            // Names missing from the table are skipped with jht(), and the loop goes on.
            if (!LookupTables.ahra.TryGetValue(name, out index))
            {
                context.wxa().jht();
                continue;
            }

            switch (index)
            {
                case 0:
                    properties.ApplicationName = reader.jhx();
                    break;
                case 1:
                    ReadTemplate(context);
                    break;
                case 2:
                    properties.Comments = reader.jhx();
                    break;
                case 3:
                    properties.Subject = reader.jhx();
                    break;
                case 4:
                    // From the second keyword on, the current Keywords text first goes through an
                    // extra format. Every keyword then combines the current Keywords with the new
                    // value through a second format.
                    if (!firstKeyword)
                    {
                        properties.Keywords = string.Format(WelriTec.BookmarkStart.b("", 9), properties.Keywords);
                    }
                    properties.Keywords = string.Format(WelriTec.BookmarkStart.b("", 9), properties.Keywords, reader.jhx());
                    firstKeyword = false;
                    break;
                case 5:
                    properties.Author = reader.jhx();
                    break;
                case 6:
                    properties.LastAuthor = reader.jhx();
                    break;
                case 7:
                    properties.Title = reader.jhx();
                    break;
                case 8:
                    // The creation, last-save and last-printed dates all go through
                    // NumberParser.adfh on the text value.
                    properties.CreateDate = NumberParser.adfh(reader.jhx());
                    break;
                case 9:
                    properties.LastSaveDate = NumberParser.adfh(reader.jhx());
                    break;
                case 10:
                    properties.LastPrinted = NumberParser.adfh(reader.jhx());
                    break;
                case 11:
                    WelriTec.BuiltinDocumentProperties target = properties;
                    // The revision is read with jhy() as an int and stored as its decimal text.
                    int revision = reader.jhy();
                    target.RevisionNumber = revision.ToString();
                    break;
                case 12:
                    // ParseEditingMinutes returns an int count of minutes, so fractions of a
                    // minute are dropped before the TimeSpan is made.
                    properties.TotalEditingTime = TimeSpan.FromMinutes(ParseEditingMinutes(reader.jhx()));
                    break;
                case 13:
                    ReadStatistics(context);
                    break;
                case 14:
                    ReadCustomProperty(context);
                    break;
                default:
                    context.wxa().jht();
                    break;
            }
        }
    }

    private static int ParseEditingMinutes(string text)
    {
        int key = 3;
        // Upper-casing lets lower-case unit letters match TimeUnitSeparators and the marker
        // searches.
        text = text.ToUpper();
        int start = text.IndexOf(WelriTec.BookmarkStart.b("", key));
        // Text without the leading marker counts as zero minutes.
        if (start == -1)
        {
            return 0;
        }

        // Drops everything up to two characters past the start of the marker, leaving only the
        // unit groups.
        text = text.Substring(start + 2);
        // These are the positions of the three unit markers in the remainder. Only whether each
        // one is -1 is used, to decide how the pieces are weighted.
        int hours = text.IndexOf(WelriTec.BookmarkStart.b("", key));
        int minutes = text.IndexOf(WelriTec.BookmarkStart.b("", key));
        int seconds = text.IndexOf(WelriTec.BookmarkStart.b("", key));
        // Splitting on the separators leaves the numbers. Empty pieces, such as the one after a
        // final letter, are not counted in values.
        string[] parts = text.Split(TimeUnitSeparators);
        ArrayList values = new ArrayList();
        foreach (string s in parts)
        {
            if (Utilities.IsNonEmptyString(s))
            {
                values.Add(s);
            }
        }

        if (values.Count == 0)
        {
            return 0;
        }
        // With one number, the seconds check comes before minutes, then hours. For example, 90
        // seconds gives 90 / 60.0 = 1.5, cast to 1. If no marker was found, the code falls through
        // and returns 0.
        if (values.Count == 1)
        {
            if (seconds != -1)
                return (int)(NumberParser.adfo(parts[0]) / 60.0);
            if (minutes != -1)
                return (int)NumberParser.adfo(parts[0]);
            if (hours != -1)
                return (int)(NumberParser.adfo(parts[0]) * 60.0);
        }
        else if (values.Count == 2)
        {
            // Two numbers are read as minutes and seconds, hours and seconds, or hours and
            // minutes. For example, if the hours and minutes searches succeed and the seconds
            // search fails, pieces 1 and 30 give 1 * 60 + 30 = 90.
            if (seconds != -1 && minutes != -1)
                return (int)(NumberParser.adfo(parts[0]) + NumberParser.adfo(parts[1]) / 60.0);
            if (seconds != -1 && hours != -1)
                return (int)(NumberParser.adfo(parts[0]) * 60.0 + NumberParser.adfo(parts[1]) / 60.0);
            if (seconds == -1 && minutes != -1 && hours != -1)
                return (int)(NumberParser.adfo(parts[0]) * 60.0 + NumberParser.adfo(parts[1]));
            return 0;
        }

        // Three numbers are taken as hours, minutes and seconds with no marker check. For example,
        // 1, 30 and 45 give 60 + 30 + 0.75, cast to 90.
        if (values.Count == 3)
        {
            return (int)(NumberParser.adfo(parts[0]) * 60.0 + NumberParser.adfo(parts[1]) + NumberParser.adfo(parts[2]) / 60.0);
        }
        return 0;
    }

    private static void ReadCustomProperty(DocumentContext8 context)
    {
        int key = 8;
        StreamDocumentReader reader = context.wxa();
        // reader.jhv() is called before the child loop, and its result is not used.
        reader.jhv();
        string name = "";
        string type = "";
        while (reader.jhw())
        {
            string element;
            if ((element = reader.jhl()) == null)
            {
                continue;
            }
            if (element == WelriTec.BookmarkStart.b("", key))
            {
                name = reader.jhn();
                // When a custom property with this name already exists, the method returns at
                // once. The rest of the element stays unread and the existing property is
                // unchanged.
                if (context.wwy().CustomDocumentProperties[name] != null)
                {
                    return;
                }
            }
            else if (element == WelriTec.BookmarkStart.b("", key))
            {
                type = reader.jhn();
            }
        }

        // The property is looked up through avl, and only a null result leads to the Add at the
        // end.
        WelriTec.DocumentProperty property = null;
        if (context.wwy().CustomDocumentProperties.avl.ContainsKey(name))
        {
            property = context.wwy().CustomDocumentProperties.avl[name];
        }
        // The value text is read after the child loop, from the same reader.
        string value = reader.jhx();

        // Each type branch parses the value with a different NumberParser method (adfg, adfh or
        // adfo) only to validate it, and the parsed result is discarded. A type that matches no
        // branch has its raw text checked instead.
        if (type == WelriTec.BookmarkStart.b("", key))
        {
            Utilities.ValidateNotEmpty(name, WelriTec.BookmarkStart.b("", key));
            Utilities.ValidateNotNull(NumberParser.adfg(value), WelriTec.BookmarkStart.b("", key));
        }
        else if (type == WelriTec.BookmarkStart.b("", key) || type == WelriTec.BookmarkStart.b("", key))
        {
            Utilities.ValidateNotEmpty(name, WelriTec.BookmarkStart.b("", key));
            Utilities.ValidateNotNull(NumberParser.adfh(value), WelriTec.BookmarkStart.b("", key));
        }
        else if (type == WelriTec.BookmarkStart.b("", key))
        {
            Utilities.ValidateNotEmpty(name, WelriTec.BookmarkStart.b("", key));
            Utilities.ValidateNotNull(NumberParser.adfo(value), WelriTec.BookmarkStart.b("", key));
        }
        else
        {
            Utilities.ValidateNotEmpty(name, WelriTec.BookmarkStart.b("", key));
            Utilities.ValidateNotNull(value, WelriTec.BookmarkStart.b("", key));
        }

        // The property is added with the raw value text, whatever its type.
        if (property == null)
        {
            context.wwy().CustomDocumentProperties.Add(name, value);
        }
    }

    private static void ReadTemplate(DocumentContext8 context)
    {
        StreamDocumentReader reader = context.wxa();
        WelriTec.BuiltinDocumentProperties properties = context.wwy().bdy;
        int key = 15;
        // Only the matching child sets Template, so if it repeats, the last value wins. Other
        // children get no skip call here.
        while (reader.jhw())
        {
            string name;
            if ((name = reader.jhl()) == WelriTec.BookmarkStart.b("", key))
            {
                properties.Template = reader.jhn();
            }
        }
    }

    private static void ReadStatistics(DocumentContext8 context)
    {
        StreamDocumentReader reader = context.wxa();
        WelriTec.BuiltinDocumentProperties properties = context.wwy().bdy;
        int key = 12;
        // Reads up to six counts with jho(). Children with no name are passed over and unmatched
        // names are ignored, so any count that is missing keeps its earlier value.
        while (reader.jhw())
        {
            string name;
            if ((name = reader.jhl()) == null)
            {
                continue;
            }

            if (name == WelriTec.BookmarkStart.b("", key))
            {
                properties.PageCount = reader.jho();
            }
            else if (name == WelriTec.BookmarkStart.b("", key))
            {
                properties.ParagraphCount = reader.jho();
            }
            else if (name == WelriTec.BookmarkStart.b("", key))
            {
                properties.LinesCount = reader.jho();
            }
            else if (name == WelriTec.BookmarkStart.b("", key))
            {
                properties.WordCount = reader.jho();
            }
            else if (name == WelriTec.BookmarkStart.b("", key))
            {
                properties.CharCountWithSpace = reader.jho();
            }
            else if (name == WelriTec.BookmarkStart.b("", key))
            {
                properties.CharCount = reader.jho();
            }
        }
    }

    # endregion Methods
}
