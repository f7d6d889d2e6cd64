/*
 * Builds an index part that maps archive entries to their content types. BuildOutline sorts every
 * existing entry in one pass: entries whose content type is in a shared lookup table are grouped
 * by extension, and the rest are listed by part name. It then adds a new entry to the archive and
 * writes into that entry's stream through an XmlContentWriter. The output is one default element
 * per collected extension, two fixed default elements, and one override element per remaining
 * part.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal class OutlineBuilder
{
    private OutlineBuilder()
    {
    }

    /// <summary>
    /// The new index entry is added only after enumeration ends, so it never lists itself; A_1 is
    /// passed unchanged to the writer's constructor.
    /// </summary>
    public static void BuildOutline(ArchiveFile A_0, bool A_1)
    {
        ArchiveEntry item;
        // Maps extension to content type; a later entry with the same extension overwrites the
        // earlier value.
        SortedListWithDefaults filters = new SortedListWithDefaults();
        // Maps part name to content type for entries not grouped by extension.
        SortedListWithDefaults bridgeDictionary = new SortedListWithDefaults();
        IEnumerator enumerator = A_0.GetEntries().GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                item = (ArchiveEntry) enumerator.Current;
                string key = item.GetContentType();
                if (key != null)
                {
                    int num;
                    // The table is static and filled only on first use, so later calls reuse the
                    // same key-to-index mapping.
                    if (SymbolTables.ContentTypeIndex == null)
                    {
                        Dictionary<string, int> dictionary = new Dictionary<string, int>(9) {
                            { LanvoDex.Actions.PdfNamedAction.b("", 0x13), 0 },
                            { LanvoDex.Actions.PdfNamedAction.b("", 0x13), 1 },
                            { LanvoDex.Actions.PdfNamedAction.b("", 0x13), 2 },
                            { LanvoDex.Actions.PdfNamedAction.b("", 0x13), 3 },
                            { LanvoDex.Actions.PdfNamedAction.b("", 0x13), 4 },
                            { LanvoDex.Actions.PdfNamedAction.b("", 0x13), 5 },
                            { LanvoDex.Actions.PdfNamedAction.b("", 0x13), 6 },
                            { LanvoDex.Actions.PdfNamedAction.b("", 0x13), 7 },
                            { LanvoDex.Actions.PdfNamedAction.b("", 0x13), 8 }
                        };
                        SymbolTables.ContentTypeIndex = dictionary;
                    }
                    // Content types missing from the table, and null content types, skip the
                    // switch and fall through to the per-part list below.
                    if (SymbolTables.ContentTypeIndex.TryGetValue(key, out num))
                    {
                        switch (num)
                        {
                            // Index 0 drops the entry: it goes into neither list, so it is absent
                            // from the written index.
                            case 0:
                                continue;
                            case 1:
                            case 2:
                            case 3:
                            case 4:
                            case 5:
                            case 6:
                            case 7:
                            case 8:
                                // For example, two entries with the same extension and content
                                // types at indexes 3 and 5 leave one mapping holding the second
                                // content type.
                                filters[item.GetExtension()] = item.GetContentType();
                                continue;
                        }
                    }
                }
                // Reached only when the switch did not continue.
                bridgeDictionary.Add(item.GetPartName(), item.GetContentType());
            }
        }
        finally
        {
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
        ArchiveEntry operator2 = new ArchiveEntry(LanvoDex.Actions.PdfNamedAction.b("", 0x13), "");
        A_0.GetEntries().Add(operator2);
        // All following writes go into the new entry's stream, so they must happen after the entry
        // exists.
        XmlContentWriter fonts = new XmlContentWriter(operator2.GetStream(), A_1);
        fonts.BeginDocument(LanvoDex.Actions.PdfNamedAction.b("", 0x13));
        fonts.WriteAttribute(LanvoDex.Actions.PdfNamedAction.b("", 0x13), LanvoDex.Actions.PdfNamedAction.b("", 0x13));
        IEnumerator enumerator2 = filters.GetEnumerator();
        try
        {
            while (enumerator2.MoveNext())
            {
                DictionaryEntry current = (DictionaryEntry) enumerator2.Current;
                // Extensions come out in the list's enumeration order, before any override
                // element.
                WriteDefaultElement((string) current.Key, (string) current.Value, fonts);
            }
        }
        finally
        {
            IDisposable disposable2 = enumerator2 as IDisposable;
            if (disposable2 != null)
            {
                disposable2.Dispose();
            }
        }
        // The two fixed defaults are always written after the collected ones, even when the
        // archive has no entries.
        WriteDefaultElement(LanvoDex.Actions.PdfNamedAction.b("", 0x13), LanvoDex.Actions.PdfNamedAction.b("", 0x13), fonts);
        WriteDefaultElement(LanvoDex.Actions.PdfNamedAction.b("", 0x13), LanvoDex.Actions.PdfNamedAction.b("", 0x13), fonts);
        IEnumerator enumerator3 = bridgeDictionary.GetEnumerator();
        try
        {
            while (enumerator3.MoveNext())
            {
                DictionaryEntry entry2 = (DictionaryEntry) enumerator3.Current;
                // Each override pairs a part name with the content type it had when the list was
                // built.
                WriteOverrideElement((string) entry2.Key, (string) entry2.Value, fonts);
            }
        }
        finally
        {
            IDisposable disposable3 = enumerator3 as IDisposable;
            if (disposable3 != null)
            {
                disposable3.Dispose();
            }
        }
        // Closes the document begun above; leaving it out would leave the index part unfinished.
        fonts.EndDocument();
    }

    /// <summary>
    /// Writes one empty element whose two attributes take A_0 (part name) and A_1 (content type),
    /// in that order.
    /// </summary>
    private static void WriteOverrideElement(string A_0, string A_1, XmlContentWriter A_2)
    {
        A_2.StartElement(LanvoDex.Actions.PdfNamedAction.b("", 13));
        A_2.WriteAttribute(LanvoDex.Actions.PdfNamedAction.b("", 13), A_0);
        A_2.WriteAttribute(LanvoDex.Actions.PdfNamedAction.b("", 13), A_1);
        A_2.EndElement();
    }

    /// <summary>
    /// Same shape as WriteOverrideElement, but it is given an extension instead of a part name.
    /// </summary>
    private static void WriteDefaultElement(string A_0, string A_1, XmlContentWriter A_2)
    {
        A_2.StartElement(LanvoDex.Actions.PdfNamedAction.b("", 13));
        A_2.WriteAttribute(LanvoDex.Actions.PdfNamedAction.b("", 13), A_0);
        A_2.WriteAttribute(LanvoDex.Actions.PdfNamedAction.b("", 13), A_1);
        A_2.EndElement();
    }
}
