/*
 * Builds one extra resource part that lists content types for the parts of a shape collection.
 * PopulateAttributes walks each part once and sorts it into a per-extension defaults list or a
 * per-path overrides list, using a shared lookup table that is built on first use. It then appends
 * a new part to the collection and streams both lists into it through an AttributeWriter2. The
 * write order is the jig and jin calls, the defaults, two fixed default entries, the overrides,
 * and jih last. WriteDefault and WriteOverride write entries the same way: one jii call, two jin
 * calls for key and value, then jij.
 */
using System.Collections;
using System.Collections.Generic;

internal class AttributeCollector
{
    /// <summary>
    /// Private constructor: the class is only used through its static methods.
    /// </summary>
    private AttributeCollector() { }

    public static void PopulateAttributes(ShapeCollection collection, bool option)
    {
        CaseInsensitiveSortedList defaults = new CaseInsensitiveSortedList();
        CaseInsensitiveSortedList overrides = new CaseInsensitiveSortedList();

        foreach (ResourceFile part in collection.jlg())
        {
            string contentType;
            // A part with no content type cannot be looked up in the table, so it goes to the
            // overrides list under its own file path.
            if ((contentType = part.ContentType()) == null)
            {
                overrides.Add(part.FilePath(), part.ContentType());
                continue;
            }

            // The table is static, so it is built by the first part that has a content type and
            // then reused by every later part and call.
            if (LookupTables.ahwe == null)
                LookupTables.ahwe = new Dictionary<string, int>(9) {
                    { WelriTec.BookmarkStart.b("", 0), 0 },
                    { WelriTec.BookmarkStart.b("", 0), 1 },
                    { WelriTec.BookmarkStart.b("", 0), 2 },
                    { WelriTec.BookmarkStart.b("", 0), 3 },
                    { WelriTec.BookmarkStart.b("", 0), 4 },
                    { WelriTec.BookmarkStart.b("", 0), 5 },
                    { WelriTec.BookmarkStart.b("", 0), 6 },
                    { WelriTec.BookmarkStart.b("", 0), 7 },
                    { WelriTec.BookmarkStart.b("", 0), 8 },
                };

            int value;
            // Content types missing from the table are also handled per path rather than per
            // extension.
            if (!LookupTables.ahwe.TryGetValue(contentType, out value))
            {
                overrides.Add(part.FilePath(), part.ContentType());
                continue;
            }

            // Value 0 puts the part in neither list; any other value stores it under its
            // extension, and a later part with the same extension replaces the earlier value, so
            // two parts mapped to 3 with one extension leave a single entry.
            switch (value)
            {
                case 0:
                    break;
                default:
                    defaults[part.Extension()] = part.ContentType();
                    break;
            }
        }

        ResourceFile contentTypesPart = new ResourceFile(WelriTec.BookmarkStart.b("", 0), "");
        collection.jlg().Add(contentTypesPart);
        // The new part is added to the collection before anything is written into it, and option
        // is passed to the writer unchanged.
        AttributeWriter2 writer = new AttributeWriter2(contentTypesPart.ContentStream(), option);

        writer.jig(WelriTec.BookmarkStart.b("", 0));
        writer.jin(WelriTec.BookmarkStart.b("", 0), WelriTec.BookmarkStart.b("", 0));

        foreach (DictionaryEntry defaultEntry in defaults)
        {
            WriteDefault((string)defaultEntry.Key, (string)defaultEntry.Value, writer);
        }

        WriteDefault(WelriTec.BookmarkStart.b("", 0), WelriTec.BookmarkStart.b("", 0), writer);
        WriteDefault(WelriTec.BookmarkStart.b("", 0), WelriTec.BookmarkStart.b("", 0), writer);

        foreach (DictionaryEntry overrideEntry in overrides)
        {
            WriteOverride((string)overrideEntry.Key, (string)overrideEntry.Value, writer);
        }

        writer.jih();
    }

    private static void WriteDefault(string key, string value, AttributeWriter2 writer)
    {
        writer.jii(WelriTec.BookmarkStart.b("", 1));
        writer.jin(WelriTec.BookmarkStart.b("", 1), key);
        writer.jin(WelriTec.BookmarkStart.b("", 1), value);
        writer.jij();
    }

    private static void WriteOverride(string key, string value, AttributeWriter2 writer)
    {
        writer.jii(WelriTec.BookmarkStart.b("", 2));
        writer.jin(WelriTec.BookmarkStart.b("", 2), key);
        writer.jin(WelriTec.BookmarkStart.b("", 2), value);
        writer.jij();
    }
}
