/*
 * Reads a list element and its nested lists, tracking the nesting level in A_0.ᜃ() and building or
 * reusing a ListFormat2 for it. ProcessBookmarkList scans the attributes through ReadListType,
 * raises the level and resolves the list style, registering it or adding an override entry. It
 * then walks the child elements, sending one kind to ReadListElements and another to ReadStartAt,
 * which also ends in ReadListElements. ReadListElements passes items to ace.ᜀ and recurses into
 * ProcessBookmarkList for nested lists, so level raises and drops must stay paired.
 */
using System;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal class sprᵵ
{
    private sprᵵ()
    {
    }

    internal static void ProcessBookmarkList(sprᢩ A_0, DocumentObject A_1, ListFormat2 A_2)
    {
        BookmarkNavigator navigator = A_0.imm();
        // ReadListType returns -1 when no matching attribute is seen. At the outermost level (-1)
        // a result of -1 leaves the flag unchanged, while nested lists always set it to true.
        int listType = ReadListType(A_0);
        if (A_0.ᜃ() != -1)
        {
            A_0.ᜈ(true);
        }
        else
        {
            if (listType == 1)
            {
                A_0.ᜈ(true);
            }
            if (listType == 0)
            {
                A_0.ᜈ(false);
            }
        }

        // For example, starting from -1 the outermost list reads level 0 and the next nested list
        // reads level 1, which is the index ReadStartAt uses.
        A_0.ᜁ(A_0.ᜃ() + 1);
        string styleName = A_0.ᜊ();
        Document doc = A_0.iml();
        // The caller's format is reused unless none was given or the element names a different
        // style.
        if (A_2 == null || (styleName != null && styleName != A_2.bpv()))
        {
            A_2 = A_0.ᜇ().ᜀ(styleName, null, A_0.ᜌ()) as ListFormat2;
            A_2.ᜂ().Name = styleName;
            // A style name seen for the first time is registered. A repeated name, unless its list
            // type is 1, gets a new override entry whose name carries a GUID suffix, so each entry
            // is distinct.
            if (doc.ListStyles.FindByName(styleName) == null)
            {
                doc.ListStyles.Add(A_2.ᜂ());
            }
            else if (listType != 1)
            {
                string overrideName = WelriTec.BookmarkStart.b("", 19) + Guid.NewGuid();
                if (doc.ListOverrides.ᜀ(overrideName) == null)
                {
                    // With 3 existing entries the new entry is numbered 4.
                    int count = doc.ListOverrides.Count;
                    ListOverrideEntry listOverride = new ListOverrideEntry(doc, count + 1);
                    listOverride.Name = overrideName;
                    doc.ListOverrides.ᜀ(listOverride);
                    A_2.ᜀ(overrideName);
                }
            }
        }

        while (navigator.ᜃ(WelriTec.BookmarkStart.b("", 19)))
        {
            string name = navigator.ᜭ();
            if (name == WelriTec.BookmarkStart.b("", 19))
            {
                ReadListElements(A_0, A_1, WelriTec.BookmarkStart.b("", 19), A_2);
            }
            else if (name == WelriTec.BookmarkStart.b("", 19))
            {
                ReadStartAt(A_0, A_1, A_2);
            }
            else
            {
                navigator.ᜂ();
            }
            A_0.ᜈ(true);
        }

        // When the level drops back to -1, the outermost list is finished and the flag is cleared.
        A_0.ᜁ(A_0.ᜃ() - 1);
        if (A_0.ᜃ() == -1)
        {
            A_0.ᜈ(false);
        }
    }

    private static int ReadListType(sprᢩ A_0)
    {
        A_0.ᜀ(null);
        BookmarkNavigator navigator = A_0.imm();
        int listType = -1;
        while (navigator.ᜧ())
        {
            // Attributes taken by A_0.ᜁ are skipped.
            if (A_0.ᜁ(navigator))
            {
                continue;
            }
            string name = navigator.ᜭ();
            if (name == null)
            {
                continue;
            }
            if (name == WelriTec.BookmarkStart.b("", 16))
            {
                // A later matching attribute overwrites an earlier result, so the last one wins.
                listType = navigator.ᜪ() == WelriTec.BookmarkStart.b("", 16) ? 1 : 0;
            }
            else if (name == WelriTec.BookmarkStart.b("", 16))
            {
                listType = 1;
            }
        }
        return listType;
    }

    private static void ReadStartAt(sprᢩ A_0, DocumentObject A_1, ListFormat2 A_2)
    {
        BookmarkNavigator navigator = A_0.imm();
        // The value stays 1 unless a matching attribute is read; the last such attribute wins.
        int startValue = 1;
        while (navigator.ᜧ())
        {
            string name = navigator.ᜭ();
            if (name != WelriTec.BookmarkStart.b("", 5))
            {
                continue;
            }
            if (A_2 != null)
            {
                A_2.ᜂ().Levels[A_0.ᜃ()].StartAt = navigator.ᜩ();
            }
            startValue = navigator.ᜩ();
        }

        // When the format carries an override name, the start value is set on that entry's level
        // for the current nesting, linked to the same level of the named list style.
        if (A_2.ᜁ() != null)
        {
            string id = A_2.ᜁ();
            ListOverrideEntry listOverride = A_0.iml().ListOverrides.ᜀ(id);
            WelriTec.Formatting.OverrideLevelFormat lvl = new WelriTec.Formatting.OverrideLevelFormat(A_0.iml());
            listOverride.ᜅ().ᜀ(A_0.ᜃ(), lvl);
            lvl.OverrideStartAtValue = true;
            lvl.OverrideListLevel = A_0.iml().ListStyles.FindByName(A_2.bpv()).Levels[A_0.ᜃ()];
            listOverride.ᜅ().ᜀ(A_0.ᜃ()).StartAt = startValue;
        }

        ReadListElements(A_0, A_1, WelriTec.BookmarkStart.b("", 5), A_2);
    }

    private static void ReadListElements(sprᢩ A_0, DocumentObject A_1, string A_2, ListFormat2 A_3)
    {
        BookmarkNavigator navigator = A_0.imm();
        // Only the first item is handled with this flag set to true.
        bool forChecking = true;
        while (navigator.ᜃ(A_2))
        {
            string name = navigator.ᜭ();
            if (name == WelriTec.BookmarkStart.b("", 4) || name == WelriTec.BookmarkStart.b("", 4))
            {
                ace.ᜀ(A_0, navigator.ᜭ(), ref A_1, A_3, forChecking);
                forChecking = false;
            }
            else if (name == WelriTec.BookmarkStart.b("", 4))
            {
                // A nested list recurses and raises the level again.
                ProcessBookmarkList(A_0, A_1, A_3);
            }
            else
            {
                navigator.ᜂ();
            }
        }
    }
}
