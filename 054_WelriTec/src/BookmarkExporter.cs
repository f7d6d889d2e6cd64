/*
 * Sorts the items of a DocumentModel into two tables, then writes both through an ArchiveWriter
 * built on a new pair that is added to the document. WriteDocument looks up each item's ᜄ() value
 * in a lazily built nine-entry table: index 0 drops the item, indexes 1 to 8 store it in defaults,
 * and any other value sends it to overrides. The writer receives every default first, then two
 * fixed default elements, then every override, and ᜎ() is called last.
 */
using System.Collections;
using System.Collections.Generic;

internal class BookmarkExporter
{
    /// <summary>
    /// Private so the class cannot be instantiated; every member is static.
    /// </summary>
    private BookmarkExporter()
    {
    }

    public static void WriteDocument(DocumentModel document, bool flag)
    {
        NameTable2 defaults = new NameTable2();
        NameTable2 overrides = new NameTable2();
        // Each item's ᜄ() value is both the key looked up below and the value stored in whichever
        // table the item lands in.
        foreach (NameValuePair item in document.ᜂ())
        {
            string kind = item.ᜄ();
            int index;
            if (kind != null)
            {
                // The table is built only when it is found null, and later calls reuse it.
                if (ElementIndexTable.mbu == null)
                {
                    ElementIndexTable.mbu = new Dictionary<string, int>(9)
                    {
                        {
                            WelriTec.BookmarkStart.b("", 1),
                            0
                        },
                        {
                            WelriTec.BookmarkStart.b("", 1),
                            1
                        },
                        {
                            WelriTec.BookmarkStart.b("", 1),
                            2
                        },
                        {
                            WelriTec.BookmarkStart.b("", 1),
                            3
                        },
                        {
                            WelriTec.BookmarkStart.b("", 1),
                            4
                        },
                        {
                            WelriTec.BookmarkStart.b("", 1),
                            5
                        },
                        {
                            WelriTec.BookmarkStart.b("", 1),
                            6
                        },
                        {
                            WelriTec.BookmarkStart.b("", 1),
                            7
                        },
                        {
                            WelriTec.BookmarkStart.b("", 1),
                            8
                        }
                    };
                }

                if (ElementIndexTable.mbu.TryGetValue(kind, out index))
                {
                    // Only index 0 skips the item entirely, and indexes 1 through 8 share one
                    // path, so an item whose value is in the table never reaches overrides.
                    switch (index)
                    {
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
                            // Defaults are keyed by ᜃ(), while overrides below are keyed by ᜁ().
                            defaults[item.ᜃ()] = item.ᜄ();
                            continue;
                    }
                }
            }

            // Reached when ᜄ() is null or is not in the table.
            overrides.Add(item.ᜁ(), item.ᜄ());
        }

        NameValuePair part = new NameValuePair(WelriTec.BookmarkStart.b("", 1), "");
        // Added only after the loop has finished, so this pair is not among the items sorted
        // above.
        document.ᜂ().ᜀ(part);
        ArchiveWriter writer = new ArchiveWriter(part.ᜅ(), flag);
        writer.ᜈ(WelriTec.BookmarkStart.b("", 1));
        writer.ᜇ(WelriTec.BookmarkStart.b("", 1), WelriTec.BookmarkStart.b("", 1));

        foreach (DictionaryEntry entry in defaults)
        {
            WriteDefaultElement((string) entry.Key, (string) entry.Value, writer);
        }

        // These two fixed elements come after every collected default and before any override.
        WriteDefaultElement(WelriTec.BookmarkStart.b("", 1), WelriTec.BookmarkStart.b("", 1), writer);
        WriteDefaultElement(WelriTec.BookmarkStart.b("", 1), WelriTec.BookmarkStart.b("", 1), writer);

        foreach (DictionaryEntry entry in overrides)
        {
            WriteOverrideElement((string) entry.Key, (string) entry.Value, writer);
        }

        // Called once, after every element has been written.
        writer.ᜎ();
    }

    private static void WriteDefaultElement(string key, string value, ArchiveWriter writer)
    {
        int num = 10;
        // WriteOverrideElement makes the same four writer calls with key and value in the same
        // positions; only the selector passed to b differs.
        writer.ᜊ(WelriTec.BookmarkStart.b("", num));
        writer.ᜇ(WelriTec.BookmarkStart.b("", num), key);
        writer.ᜇ(WelriTec.BookmarkStart.b("", num), value);
        writer.ᜐ();
    }

    private static void WriteOverrideElement(string key, string value, ArchiveWriter writer)
    {
        int num = 8;
        writer.ᜊ(WelriTec.BookmarkStart.b("", num));
        writer.ᜇ(WelriTec.BookmarkStart.b("", num), key);
        writer.ᜇ(WelriTec.BookmarkStart.b("", num), value);
        writer.ᜐ();
    }
}
