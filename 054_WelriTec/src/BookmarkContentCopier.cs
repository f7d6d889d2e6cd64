/*
 * Walks a document's bookmark structure through nested loops and gathers paragraphs into the last
 * section. ProcessBookmarks builds a BookmarkNavigator from a found start node, hands it to mh and
 * dispatches on the name read at each step. The helpers below get a navigator from mh.imm() and
 * repeat that pattern one level deeper: read a name, descend on a match, otherwise call ᜂ. Items
 * from paraMap are grouped per MakeBookEnd call into mh.imn(), and bookStota appends the unowned
 * paragraphs from mh.imr().
 */
using WelriTec;
using WelriTec.Documents;

internal class BookmarkContentCopier
{
    /// <summary>
    /// The private constructor keeps this static-only class from being instantiated.
    /// </summary>
    private BookmarkContentCopier() { }

    internal static void ProcessBookmarks(sprᢩ mh)
    {
        string bname;

        mh.ᜃ(true);
        sprἐ start = mh.ᜐ().ᜂ(BookmarkStart.b("", 13));
        // With no start node, nothing is handed to mh and the helpers are never reached.
        if (start == null)
        {
            return;
        }

        BookmarkNavigator navigator = new BookmarkNavigator(start.ᜂ());
        // The navigator is handed to mh before dispatching, because the helpers take a navigator
        // from mh.imm() rather than as an argument.
        mh.ᜀ(navigator);

        while (navigator.ᜃ(BookmarkStart.b("", 13)))
        {
            bname = navigator.ᜭ();
            if (bname == null)
            {
                navigator.ᜂ();
            }
            else if (bname == BookmarkStart.b("", 13))
            {
                BookmarkInserter.ᜁ(mh);
            }
            else if (bname == BookmarkStart.b("", 13))
            {
                BookmarkRemover.ᜀ(mh);
                DocumentCleaner.ᜀ(mh);
            }
            else if (bname == BookmarkStart.b("", 13))
            {
                bookStota(mh);
            }
            else
            {
                navigator.ᜂ();
            }
        }
    }

    /// <summary>
    /// Reads bookmark starts, then writes the collected paragraphs into the last section
    /// </summary>
    /// <param name="mh"></param>
    private static void bookStota(sprᢩ mh)
    {
        Section sec;
        string bname;

        mh.ᜀ(false, true);

        while (mh.imm().ᜃ(BookmarkStart.b("", 12)))
        {
            bname = mh.imm().ᜭ();
            if (bname != null && bname == BookmarkStart.b("", 12))
            {
                rtf_NonBStart(mh);
            }
            else
            {
                mh.imm().ᜂ();
            }
        }

        // A zero or negative count returns here, so no section is looked up or created when
        // nothing was collected.
        if (mh.imr().Count <= 0)
        {
            return;
        }

        sec = mh.iml().LastSection;
        // When the document has no section, a cloned one is added to it so that the paragraphs
        // have a body to go into.
        if (sec == null)
        {
            sec = mh.ᜆ().ᜀ(BookmarkStart.b("", 12)).ᜁ().Clone();
            mh.iml().Sections.Add(sec);
        }

        foreach (Paragraph paraT in mh.imr())
        {
            // Paragraphs that already have an Owner are skipped, so only unattached ones are
            // passed to the section body.
            if (paraT.Owner != null)
            {
                continue;
            }
            sec.Body.ᜀ(paraT);
        }
    }

    private static void rtf_NonBStart(sprᢩ mh)
    {
        BookmarkNavigator navigator = mh.imm();
        DocumentObject owner = null;
        BookmarkFilter filter;
        string bname;

        while (navigator.ᜃ(BookmarkStart.b("", 11)))
        {
            filter = BookmarkHelper2.ᜀ(mh);
            // When this check returns true, the loop re-tests its condition without reading a name
            // or calling ᜂ. The owner passed here stays null on every pass.
            if (BookmarkHelper2.ᜀ(mh, owner, filter))
            {
                continue;
            }

            bname = navigator.ᜭ();
            if (bname != null && bname == BookmarkStart.b("", 11))
            {
                OnlyBookStart(mh);
            }
            else
            {
                navigator.ᜂ();
            }
        }
    }

    private static void OnlyBookStart(sprᢩ mh)
    {
        BookmarkNavigator navigator = mh.imm();
        string bname;

        while (navigator.ᜃ(BookmarkStart.b("", 4)))
        {
            bname = navigator.ᜭ();
            if (bname != null && bname == BookmarkStart.b("", 4))
            {
                MakeBookEnd(mh);
            }
            else
            {
                navigator.ᜂ();
            }
        }
    }

    private static void MakeBookEnd(sprᢩ mh)
    {
        ItemCollection items = new ItemCollection();
        BookmarkNavigator navigator = mh.imm();
        string bname;

        while (navigator.ᜃ(BookmarkStart.b("", 8)))
        {
            bname = navigator.ᜭ();
            if (bname != null && bname == BookmarkStart.b("", 8))
            {
                items.ᜀ().Add(paraMap(mh));
            }
            else
            {
                navigator.ᜂ();
            }
        }

        // The collection is added once after the loop, even when no items were gathered.
        mh.imn().Add(items);
    }

    private static BookmarkItem paraMap(sprᢩ mh)
    {
        BookmarkNavigator navigator = mh.imm();
        BookmarkItem item = new BookmarkItem();
        string bname;

        while (navigator.ᜧ())
        {
            bname = navigator.ᜭ();
            // A null name goes straight back to the ᜧ test, and unlike the outer loops no ᜂ call
            // is made.
            if (bname == null)
            {
                continue;
            }

            if (bname == BookmarkStart.b("", 11))
            {
                // Which of the item's two setters receives navigator.ᜪ() depends on the matched
                // name. The item is returned even if neither branch ran.
                item.ᜁ(navigator.ᜪ());
            }
            else if (bname == BookmarkStart.b("", 11))
            {
                item.ᜀ(navigator.ᜪ());
            }
        }

        return item;
    }
}
