/*
 * Reads a document's properties section through an AttributeReader and copies the values into the
 * built-in and custom document property objects reached through the context.
 * SyncDocumentProperties finds a style entry, builds a reader over its content and registers it
 * with syr, then walks the child elements and sends matching ones to ReadProperties.
 * ReadProperties and every helper fetch that same reader back through syy, so the syr registration
 * must come first. ReadProperties maps each element name to an index through a shared dictionary
 * built once, then either sets a property directly or calls ReadTemplate, ReadStatistics or
 * ReadCustomProperty. ParseEditingMinutes turns a duration text into whole minutes for the total
 * editing time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Collections;

class DocumentPropertySynchronizer
{
    /// <summary>
    /// Set by the static constructor and used only by the Split call in ParseEditingMinutes.
    /// </summary>
    static readonly char[] DurationSeparators;

    /// <summary>
    /// Private so the class cannot be created; every member is static.
    /// </summary>
    private DocumentPropertySynchronizer()
    {

    }

    /// <summary>
    /// Entry point: returns without changing anything when the context has no matching style entry.
    /// </summary>
    internal static void SyncDocumentProperties(DocumentContext3 context)
    {
        StyleEntry entry = context.syx().acmg(ColumnCollection.b("", 13));
        if (entry == null)
        {
            return;
        }
        AttributeReader reader = new AttributeReader(entry.acmd());
        // The reader must be registered here because ReadProperties and its helpers take it back
        // through syy rather than as a parameter.
        context.syr(reader);
        while (reader.__n4e07408562bedb8b60ce05c1(ColumnCollection.b("", 13)))
        {
            string elementName = reader.ecd();
            if (elementName != null && elementName == ColumnCollection.b("", 13))
            {
                ReadProperties(context);
            }
            else
            {
                // Elements other than the expected one are passed to the same reader call that
                // ReadProperties uses for names it does not know.
                reader.__nd4735e3a265e16eee03f5971();
            }
        }
    }

    static void ReadProperties(DocumentContext3 context)
    {
        AttributeReader reader = context.syy();
        // Simple values go into this object, while ReadTemplate and ReadStatistics write to the
        // object returned by aqk.
        BuiltinDocumentProperties properties = context.syw().BuiltinDocumentProperties;
        // Tracks whether any keyword element has been read yet in this call, so that the first
        // keyword gets no extra formatting step.
        bool firstKeyword = true;
        while (context.syy().__n4e07408562bedb8b60ce05c1(ColumnCollection.b("", 3)))
        {
            string elementName = context.syy().ecd();
            // Stays -1 when the name is null or not in the table, which sends the element to the
            // default case.
            int index = -1;
            if (elementName != null)
            {
                // The table is static and shared, so it is built on the first call only and reused
                // after that; the capacity of 15 matches the 15 indexes 0 to 14.
                if (LookupTables.afub == null)
                {
                    Dictionary<string, int> dictionary = new Dictionary<string, int>(15);
                    dictionary.Add(ColumnCollection.b("", 3), 0);
                    dictionary.Add(ColumnCollection.b("", 3), 1);
                    dictionary.Add(ColumnCollection.b("", 3), 2);
                    dictionary.Add(ColumnCollection.b("", 3), 3);
                    dictionary.Add(ColumnCollection.b("", 3), 4);
                    dictionary.Add(ColumnCollection.b("", 3), 5);
                    dictionary.Add(ColumnCollection.b("", 3), 6);
                    dictionary.Add(ColumnCollection.b("", 3), 7);
                    dictionary.Add(ColumnCollection.b("", 3), 8);
                    dictionary.Add(ColumnCollection.b("", 3), 9);
                    dictionary.Add(ColumnCollection.b("", 3), 10);
                    dictionary.Add(ColumnCollection.b("", 3), 11);
                    dictionary.Add(ColumnCollection.b("", 3), 12);
                    dictionary.Add(ColumnCollection.b("", 3), 13);
                    dictionary.Add(ColumnCollection.b("", 3), 14);
                    LookupTables.afub = dictionary;
                }
                if (!LookupTables.afub.TryGetValue(elementName, out index))
                {
                    index = -1;
                }
            }
            switch (index)
            {
                case 0:
                    properties.ApplicationName = reader.eco();
                    break;
                case 1:
                    ReadTemplate(context);
                    break;
                case 2:
                    properties.Comments = reader.eco();
                    break;
                case 3:
                    properties.Subject = reader.eco();
                    break;
                case 4:
                    // For the second and later keywords, the existing text goes through one format
                    // first, and is then combined with the new value by the second format.
                    if (!firstKeyword)
                    {
                        properties.Keywords = string.Format(ColumnCollection.b("", 3), properties.Keywords);
                    }
                    properties.Keywords = string.Format(ColumnCollection.b("", 3), properties.Keywords, reader.eco());
                    firstKeyword = false;
                    break;
                case 5:
                    properties.Author = reader.eco();
                    break;
                case 6:
                    properties.LastAuthor = reader.eco();
                    break;
                case 7:
                    properties.Title = reader.eco();
                    break;
                case 8:
                    // The three date properties are all parsed by the same NumberParser.wab call.
                    properties.CreateDate = NumberParser.wab(reader.eco());
                    break;
                case 9:
                    properties.LastSaveDate = NumberParser.wab(reader.eco());
                    break;
                case 10:
                    properties.LastPrinted = NumberParser.wab(reader.eco());
                    break;
                case 11:
                    {
                        // The revision is read as an integer and stored as its decimal string.
                        int revision = reader.ecp();
                        properties.RevisionNumber = revision.ToString();
                        break;
                    }
                case 12:
                    // The parsed whole minutes are turned into a TimeSpan, so any seconds below a
                    // full minute are already lost.
                    properties.TotalEditingTime = TimeSpan.FromMinutes((double)ParseEditingMinutes(reader.eco()));
                    break;
                case 13:
                    ReadStatistics(context);
                    break;
                case 14:
                    ReadCustomProperty(context);
                    break;
                default:
                    context.syy().__nd4735e3a265e16eee03f5971();
                    break;
            }
        }
    }

    /// <summary>
    /// Returns whole minutes. The cast to int cuts off fractions, so three numeric parts 1, 30 and
    /// 45 give 1*60 + 30 + 45/60 = 90.75, which returns 90. A null duration throws at ToUpper.
    /// </summary>
    static int ParseEditingMinutes(string duration)
    {
        duration = duration.ToUpper();
        int start = duration.IndexOf(ColumnCollection.b("", 15));
        // With no leading marker the duration counts as zero.
        if (start == -1)
        {
            return 0;
        }
        // Skips two characters counted from where the marker starts.
        duration = duration.Substring(start + 2);
        int hoursIndex = duration.IndexOf(ColumnCollection.b("", 15));
        int minutesIndex = duration.IndexOf(ColumnCollection.b("", 15));
        int secondsIndex = duration.IndexOf(ColumnCollection.b("", 15));
        // Splitting on 'H', 'M' and 'S' leaves the numbers; only the parts that pass
        // StringHelper.gnq are counted, and that count selects the formula.
        string[] parts = duration.Split(DurationSeparators);
        ArrayList numbers = new ArrayList();
        foreach (string part in parts)
        {
            if (StringHelper.gnq(part))
            {
                numbers.Add(part);
            }
        }
        if (numbers.Count == 0)
        {
            return 0;
        }
        if (numbers.Count == 1)
        {
            // With a single number, the first marker found (checked in the order seconds, minutes,
            // hours) sets the unit; for example, 120 with secondsIndex found gives 120/60 = 2.
            if (secondsIndex != -1)
            {
                return (int)(NumberParser.wai(parts[0]) / 60d);
            }
            if (minutesIndex != -1)
            {
                return (int)NumberParser.wai(parts[0]);
            }
            if (hoursIndex != -1)
            {
                return (int)(NumberParser.wai(parts[0]) * 60d);
            }
            return 0;
        }
        if (numbers.Count == 2)
        {
            if (secondsIndex == -1)
            {
                if (minutesIndex != -1 && hoursIndex != -1)
                {
                    return (int)(NumberParser.wai(parts[0]) * 60d + NumberParser.wai(parts[1]));
                }
                return 0;
            }
            // With two numbers and a seconds marker, 5 and 30 with minutesIndex found give 5 +
            // 30/60 = 5.5, which returns 5.
            if (minutesIndex != -1)
            {
                return (int)(NumberParser.wai(parts[0]) + NumberParser.wai(parts[1]) / 60d);
            }
            if (hoursIndex != -1)
            {
                return (int)(NumberParser.wai(parts[0]) * 60d + NumberParser.wai(parts[1]) / 60d);
            }
            return 0;
        }
        if (numbers.Count == 3)
        {
            return (int)(NumberParser.wai(parts[0]) * 60d + NumberParser.wai(parts[1]) + NumberParser.wai(parts[2]) / 60d);
        }
        return 0;
    }

    /// <summary>
    /// Adds a custom property only when the name is not already present, so the first entry for a
    /// name wins and later duplicates are dropped.
    /// </summary>
    static void ReadCustomProperty(DocumentContext3 context)
    {
        AttributeReader reader = context.syy();
        reader.ecm();
        string name = "";
        string typeName = "";
        while (reader.ecn())
        {
            string attributeName = reader.ecd();
            if (attributeName == null)
            {
                continue;
            }
            if (attributeName == ColumnCollection.b("", 8))
            {
                name = reader.ecf();
                // Returns at once for an existing name, before the value is read.
                if (context.syw().CustomDocumentProperties[name] != null)
                {
                    return;
                }
            }
            else if (attributeName == ColumnCollection.b("", 8))
            {
                typeName = reader.ecf();
            }
        }
        // The element text is read after all attributes have been walked.
        string value = reader.eco();
        StringHelper.gnm(name, ColumnCollection.b("", 8));
        // The type name chooses which NumberParser call is applied to the text before it is passed
        // to StringHelper.gnl; the value stored below is still the text as read.
        if (typeName == ColumnCollection.b("", 8))
        {
            StringHelper.gnl(NumberParser.waa(value), ColumnCollection.b("", 8));
        }
        else if (typeName == ColumnCollection.b("", 8) || typeName == ColumnCollection.b("", 8))
        {
            StringHelper.gnl(NumberParser.wab(value), ColumnCollection.b("", 8));
        }
        else if (typeName == ColumnCollection.b("", 8))
        {
            StringHelper.gnl(NumberParser.wai(value), ColumnCollection.b("", 8));
        }
        else
        {
            StringHelper.gnl(value, ColumnCollection.b("", 8));
        }
        // Looks the name up again through cae and adds the text only when nothing is found there.
        DocumentProperty property = context.syw().CustomDocumentProperties.cae[name];
        if (property == null)
        {
            context.syw().CustomDocumentProperties.Add(name, value);
        }
    }

    /// <summary>
    /// Only the one matching attribute is stored as the template; all other attributes are ignored.
    /// </summary>
    static void ReadTemplate(DocumentContext3 context)
    {
        AttributeReader reader = context.syy();
        BuiltinDocumentProperties properties = context.syw().aqk;
        while (reader.ecn())
        {
            string attributeName = reader.ecd();
            if (attributeName != null && attributeName == ColumnCollection.b("", 18))
            {
                properties.Template = reader.ecf();
            }
        }
    }

    /// <summary>
    /// Each known attribute is read as an integer with ecg and stored in its count property;
    /// attributes that are null or not known are skipped.
    /// </summary>
    static void ReadStatistics(DocumentContext3 context)
    {
        AttributeReader reader = context.syy();
        BuiltinDocumentProperties properties = context.syw().aqk;
        while (reader.ecn())
        {
            string attributeName = reader.ecd();
            if (attributeName == null)
            {
                continue;
            }
            if (attributeName == ColumnCollection.b("", 18))
            {
                properties.PageCount = reader.ecg();
            }
            else if (attributeName == ColumnCollection.b("", 18))
            {
                properties.ParagraphCount = reader.ecg();
            }
            else if (attributeName == ColumnCollection.b("", 18))
            {
                properties.LinesCount = reader.ecg();
            }
            else if (attributeName == ColumnCollection.b("", 18))
            {
                properties.WordCount = reader.ecg();
            }
            else if (attributeName == ColumnCollection.b("", 18))
            {
                properties.CharCountWithSpace = reader.ecg();
            }
            else if (attributeName == ColumnCollection.b("", 18))
            {
                properties.CharCount = reader.ecg();
            }
        }
    }

    /// <summary>
    /// Fills the separator array once, before ParseEditingMinutes can use it.
    /// </summary>
    static DocumentPropertySynchronizer()
    {

        DurationSeparators = new char[]
        {
            'H',
            'M',
            'S'
        };
    }
}
