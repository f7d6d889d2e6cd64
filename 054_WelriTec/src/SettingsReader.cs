/// <summary>
/// Applies values read from a settings part of the document to the document's Settings and
/// ViewSetup. Read locates the part, builds an xf reader over it and hands that reader to the
/// context. The helpers take their reader from context.ini() rather than from a parameter, so that
/// hand-off must happen before any of them runs. Control descends through nested loops, from
/// ReadItemSet to ReadItemEntries and then either straight to ReadItem or through ReadNamedMap and
/// ReadMapEntry to ReadItem. ReadItem maps each item name to one of seven setters.
/// </summary>
internal class SettingsReader
{
    private SettingsReader()
    {
    }

    internal static void Read(sprᣇ context)
    {
        // This value is set before the part lookup, so it holds even when the part is missing and
        // Read returns early; case 2 in ReadItem can later overwrite it with the value read.
        context.inh().Settings.ᜃ().jbi(true);
        sprἧ part = context.ᜐ().ᜂ(WelriTec.BookmarkStart.b("\uff10\u2501\u2500\u253d\u256d\u254f\u2500\u257b\u256d\u2521\u25f1\u27da\u157dᇿሷ\u1b49\u0fb5\u1a87", 6));
        // A document without this part keeps all of its current settings except the one set just
        // above.
        if (part == null) {
            return;
        }
        xf reader = new xf(part.ᜂ());
        // This must come before the loop, because the helper methods fetch their reader from the
        // context and not from this local.
        context.ᜀ(reader);
        while (reader.ᜃ(WelriTec.BookmarkStart.b("\uff10\u2501\u2500\u253d\u256d\u254f\u2500\u257b\u256d\u2521\u25bb\u27cc\u157dᇻሞ\u1b48\u0fa0᭭\u1d52", 6))) {
            string name = reader.ᜭ();
            // Only children with this one name are read further; any other name, or null, goes to
            // reader.ᜂ.
            if (name != null && name == WelriTec.BookmarkStart.b("\uff12\u2501\u2500\u253d\u256f\u2508", 6)) {
                ReadItemSet(context);
            } else {
                reader.ᜂ();
            }
        }
    }

    private static void ReadItemSet(sprᣇ context)
    {
        xf reader = context.ini();
        while (reader.ᜃ(WelriTec.BookmarkStart.b("\uff10\u2501\u2500\u253d\u256d\u254f\u2500\u257b\u256d\u2521\u25bb\u27ff\u157d", 2))) {
            string name = reader.ᜭ();
            if (name != null && name == WelriTec.BookmarkStart.b("\uff10\u2501\u2500\u253d\u256d\u254f\u2500\u2501\u256e\u256c\u25b4", 2)) {
                ReadItemEntries(context);
            } else {
                reader.ᜂ();
            }
        }
    }

    /// <summary>
    /// Routes children of two kinds: one goes directly to ReadItem, and the other goes through
    /// ReadNamedMap; anything else goes to the context reader's ᜂ.
    /// </summary>
    private static void ReadItemEntries(sprᣇ context)
    {
        xf reader = context.ini();
        while (reader.ᜃ(WelriTec.BookmarkStart.b("\uff10\u2501\u2500\u253d\u256d\u254f\u2500\u257b\u256d\u2521\u25ac\u27d9\u157dᇿሷ\u1b49\u0fb5", 11))) {
            string name = reader.ᜭ();
            if (name != null && name == WelriTec.BookmarkStart.b("\uff13\u2501\u2500\u253f\u2507\u254c\u2501\u256c\u256e\u257c\u25f4\u27f1\u157d\u12b6ᑝᩰ\u1b3a\u0fb7᭭", 11)) {
                ReadItem(context);
            } else if (name != null && name == WelriTec.BookmarkStart.b("\uff13\u2501\u2500\u253f\u2507\u254c\u2501\u256c\u256e\u257c\u25e5\u27f4\u157fᇽሳ\u1b3e\u0fa3᭼", 11)) {
                ReadNamedMap(context);
            } else {
                context.ini().ᜂ();
            }
        }
    }

    private static void ReadMapEntry(sprᣇ context)
    {
        xf reader = context.ini();
        while (reader.ᜃ(WelriTec.BookmarkStart.b("\uff10\u2501\u2500\u253d\u256d\u254f\u2500\u257b\u256d\u2521\u25ac\u27d9\u157dᇿሷ\u1b49\u0fb5", 4))) {
            string name = reader.ᜭ();
            if (name != null && name == WelriTec.BookmarkStart.b("\uff14\u2501\u2500\u2531\u2510\u2506\u257d\u2501\u255f\u2520\u257b\u256d\u2574\u2500", 4)) {
                ReadItem(context);
            } else {
                context.ini().ᜂ();
            }
        }
    }

    /// <summary>
    /// Reads children only if the value returned by reader.ᜀ for the given pair of strings equals
    /// the first of them; otherwise it returns at once without touching the reader's children.
    /// </summary>
    private static void ReadNamedMap(sprᣇ context)
    {
        xf reader = context.ini();
        if (reader.ᜀ(WelriTec.BookmarkStart.b("\uff14\u2501\u2500\u2531\u2510\u2506\u257d\u2501\u255f\u2520\u257b\u256d\u2574\u2500", 15), "\uff10\u2572\u2535\u2510\u250b\u255c\u250c\u257a") != WelriTec.BookmarkStart.b("\uff14\u2501\u2500\u2531\u2510\u2506\u257d\u2501\u255f\u2520\u257b\u256d\u2574\u2500", 15)) {
            return;
        }
        while (reader.ᜃ(WelriTec.BookmarkStart.b("\uff14\u2501\u2500\u2531\u2510\u2506\u257d\u2501\u255f\u2520\u257b\u256d\u2574\u2500", 15))) {
            string name = reader.ᜭ();
            if (name != null && name == WelriTec.BookmarkStart.b("\uff10\u2501\u2500\u253d\u256d\u254f\u2500\u2501\u256e\u256c\u25e6", 15)) {
                ReadMapEntry(context);
            } else {
                context.ini().ᜂ();
            }
        }
    }

    /// <summary>
    /// Takes the settings object once up front, then scans children until one holds a recognized
    /// item name.
    /// </summary>
    private static void ReadItem(sprᣇ context)
    {
        xa settings = context.inh().Settings.ᜃ();
        xf reader = context.ini();
        while (reader.ᜧ()) {
            string name = reader.ᜭ();
            // Unlike the other loops, a child whose name does not match is skipped with continue
            // and is not passed to reader.ᜂ.
            if (name == null || name != WelriTec.BookmarkStart.b("", 16)) {
                continue;
            }
            string itemName = reader.ᜪ();
            if (itemName == null) {
                continue;
            }
            // This seven-entry table of item names is built once into ElementIndexTable.lyx and
            // reused on later calls.
            if (ElementIndexTable.lyx == null) {
                System.Collections.Generic.Dictionary<string, int> table = new System.Collections.Generic.Dictionary<string, int>(7);
                table.Add(WelriTec.BookmarkStart.b("\uff05\u2500\u2500\u2510\u2511\u251d\u2533\u2523\u2500\u2514\u2501\u255b\u25f2", 16), 0);
                table.Add(WelriTec.BookmarkStart.b("\uff05\u2500\u2500\u2510\u2511\u251d\u2533\u2523\u2500\u2514\u2501\u255a\u27fc\u15b3ᇾᑝ\u1b3e\u0ff6᭹\u1d49\u14a9", 16), 1);
                table.Add(WelriTec.BookmarkStart.b("\uff05\u2500\u2500\u2510\u2511\u251d\u2533\u2523\u2500\u2514\u2501\u255b\u27df\u157dᇿሷ\u1b49\u0fb5", 16), 2);
                table.Add(WelriTec.BookmarkStart.b("\uff05\u2500\u2500\u2510\u2511\u251d\u2533\u2523\u2500\u2514\u2501\u255b\u25b6\u14a8ᇿᑸ", 16), 3);
                table.Add(WelriTec.BookmarkStart.b("\uff05\u2500\u2500\u2510\u2511\u251d\u2533\u2523\u2500\u2514\u2501\u255b\u25b1\u1482ᇫᓝᩚ", 16), 4);
                table.Add(WelriTec.BookmarkStart.b("\uff05\u2500\u2500\u2510\u2511\u251d\u2533\u2523\u2500\u2514\u2501\u255b\u25e9\u14a8ᇿᑸᩚ\u1b42\u1d5e᭄\u1403", 16), 5);
                table.Add(WelriTec.BookmarkStart.b("\uff05\u2500\u2500\u2510\u2511\u251d\u2533\u2523\u2500\u2514\u2501\u255b\u25ec\u1442\u15e2ᇻᑝ\u1b48\u0fa0᭭\u1d52", 16), 6);
                ElementIndexTable.lyx = table;
            }
            int index;
            if (!ElementIndexTable.lyx.TryGetValue(itemName, out index)) {
                continue;
            }
            // Every case returns right after applying its value, so one call applies at most one
            // recognized item and leaves any remaining children to the caller's loop.
            switch (index) {
                case 0:
                    context.ᜆ(reader.ᜫ());
                    return;
                case 1:
                    context.inh().Settings.ᜀ(reader.ᜫ());
                    return;
                case 2:
                    settings.jbi(reader.ᜫ());
                    return;
                case 3:
                    // This setter receives the inverse of the value read, so a stored true becomes
                    // false.
                    settings.jbm(!reader.ᜫ());
                    return;
                case 4:
                    // The integer is cast straight to ZoomType; C# accepts any int in such a cast,
                    // including values with no named member.
                    context.inh().ViewSetup.ZoomType = (WelriTec.ZoomType)reader.ᜦ();
                    return;
                case 5:
                    context.inh().ViewSetup.ZoomPercent = reader.ᜦ();
                    return;
                case 6:
                    settings.ᜄ(reader.ᜫ());
                    return;
            }
        }
    }
}
