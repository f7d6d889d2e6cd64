/*
 * Sorts the entries of an action collection into two groups using a name-to-index table that is
 * built lazily, then writes both groups under a new container entry. Entries whose name maps to
 * index 0 are dropped, names mapping to 1 through 8 go into the first group, and every other
 * entry, unnamed ones included, goes into the second. The container is added to the collection
 * before an ActionWriter2 is opened on it. The first group is written, then two fixed entries,
 * then the second group, and the writer is finished last.
 */
using System.Collections;
using System.Collections.Generic;
using LanvoDex.Actions;

internal class ActionTreeWriter2
{
    /// <summary>
    /// The private constructor prevents instances; every member is static.
    /// </summary>
    private ActionTreeWriter2()
    {
    }

    public static void WriteActions(ActionCollection actions, bool flag)
    {
        const int key = 17;
        sprិ knownEntries = new sprិ();
        sprិ otherEntries = new sprិ();

        foreach (ActionEntry entry in (IEnumerable)actions.ᜁ())
        {
            string name = entry.ᜄ();
            // An entry with a null name skips the lookup and falls through to the second group.
            if (name != null)
            {
                // The table is built on first use and kept in a static field, so later entries and
                // later calls reuse it.
                if (KeywordTable.wca == null)
                {
                    Dictionary<string, int> table = new Dictionary<string, int>(9);
                    table.Add(PdfNamedAction.b("", key), 0);
                    table.Add(PdfNamedAction.b("", key), 1);
                    table.Add(PdfNamedAction.b("", key), 2);
                    table.Add(PdfNamedAction.b("", key), 3);
                    table.Add(PdfNamedAction.b("", key), 4);
                    table.Add(PdfNamedAction.b("", key), 5);
                    table.Add(PdfNamedAction.b("", key), 6);
                    table.Add(PdfNamedAction.b("", key), 7);
                    table.Add(PdfNamedAction.b("", key), 8);
                    KeywordTable.wca = table;
                }

                int index;
                if (KeywordTable.wca.TryGetValue(name, out index))
                {
                    // Index 0 drops the entry, and indexes 1 through 8 store its name under the
                    // entry's ᜃ() key.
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
                            knownEntries[entry.ᜃ()] = entry.ᜄ();
                            continue;
                    }
                }
            }

            // This line is reached by unnamed entries and by names not in the table, and it keys
            // by ᜁ() rather than ᜃ().
            otherEntries.Add(entry.ᜁ(), entry.ᜄ());
        }

        ActionEntry container = new ActionEntry(PdfNamedAction.b("", key), "");
        // The container joins the collection before the writer is opened on its ᜅ() result.
        actions.ᜁ().ᜀ(container);
        ActionWriter2 writer = new ActionWriter2(container.ᜅ(), flag);
        writer.ᜇ(PdfNamedAction.b("", key));
        writer.ᜀ(PdfNamedAction.b("", key), PdfNamedAction.b("", key));

        foreach (DictionaryEntry item in knownEntries)
        {
            WriteKnownEntry((string)item.Key, (string)item.Value, writer);
        }

        WriteKnownEntry(PdfNamedAction.b("", key), PdfNamedAction.b("", key), writer);
        WriteKnownEntry(PdfNamedAction.b("", key), PdfNamedAction.b("", key), writer);

        foreach (DictionaryEntry item in otherEntries)
        {
            WriteEntry((string)item.Key, (string)item.Value, writer);
        }

        // This call runs once, after all three groups have been written.
        writer.ᜂ();
    }

    /// <summary>
    /// Each entry is written between a ᜉ call and a ᜄ call, with the name and the value each passed
    /// as the second argument of a ᜀ call.
    /// </summary>
    private static void WriteKnownEntry(string name, string value, ActionWriter2 writer)
    {
        const int key = 14;
        writer.ᜉ(PdfNamedAction.b("", key));
        writer.ᜀ(PdfNamedAction.b("", key), name);
        writer.ᜀ(PdfNamedAction.b("", key), value);
        writer.ᜄ();
    }

    private static void WriteEntry(string name, string value, ActionWriter2 writer)
    {
        const int key = 14;
        writer.ᜉ(PdfNamedAction.b("", key));
        writer.ᜀ(PdfNamedAction.b("", key), name);
        writer.ᜀ(PdfNamedAction.b("", key), value);
        writer.ᜄ();
    }
}
