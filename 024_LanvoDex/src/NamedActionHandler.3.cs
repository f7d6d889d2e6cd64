/*
 * Parses an element tree from an ElementReader into a fresh ActionCollection, walking child
 * elements and dispatching each known element name to a list reader that adds action entries or
 * key/value pairs. The entry method reads the top element and either handles a reference element,
 * whose stored content comes from an IActionStore and is parsed with a temporary reader, or parses
 * the children of one other accepted element. The helpers all read from the inherited ogf reader,
 * so TryParseStoredAction swaps that field and restores it before returning. The static
 * name-to-kind index is built once and then shared.
 */
using System.Collections.Generic;
using System.Collections;

internal class NamedActionHandler : ActionParserBase, IActionHandler
{
    private ActionCollection actions;

    private IActionStore actionStore;

    public NamedActionHandler(ParseContext context) : base(context)
    {
    }

    /// <summary>
    /// Creates a DefaultActionStore on first use when none was set; passing null to SetActionStore
    /// makes the next call create a new default store.
    /// </summary>
    public IActionStore GetActionStore()
    {
        if (actionStore != null)
        {
            return actionStore;
        }

        actionStore = new DefaultActionStore();
        return actionStore;
    }

    public void SetActionStore(IActionStore store)
    {
        actionStore = store;
    }

    /// <summary>
    /// Each call replaces the actions field with a new collection, so a collection returned earlier
    /// is not changed by later calls; every path returns the collection, even when nothing was
    /// read.
    /// </summary>
    public ActionCollection __n5feceb66ffc86f38d952786c(ElementReader reader)
    {
        ogi(reader);
        actions = new ActionCollection();
        string name = reader.oan();
        if (name == null)
        {
            ogk();

            return actions;
        }

        if (name == LanvoDex.Actions.PdfNamedAction.b("9A40D44CA63F36B39BFB62B108280084156D59EB26CE9829", 7))
        {
            // A missing reference attribute yields an empty string, which is still added to the
            // collection and looked up in the store.
            string reference = reader.oao(LanvoDex.Actions.PdfNamedAction.b("9A40D44CA63F36B39BFB62B108280084156D59EB26CE9829", 7), "");
            actions.tzk(reference);
            // Children of the reference element are parsed only when the stored content was found,
            // passed the BitFlags.aawg check and was parsed.
            if (TryParseStoredAction(reference))
            {
                ParseChildren(LanvoDex.Actions.PdfNamedAction.b("9A40D44CA63F36B39BFB62B108280084156D59EB26CE9829", 7));
            }

            return actions;
        }

        if (name != LanvoDex.Actions.PdfNamedAction.b("86E02F03176916B4452D7CF478CA6B5CE556D92FF5D1D54C", 7))
        {
            ogk();

            return actions;
        }

        ParseChildren(LanvoDex.Actions.PdfNamedAction.b("86E02F03176916B4452D7CF478CA6B5CE556D92FF5D1D54C", 7));

        return actions;
    }

    private bool TryParseStoredAction(string name)
    {
        // The helpers read through ogf, so it is pointed at the stored content and put back in the
        // finally block, letting the outer parse continue from where it was even if parsing the
        // stored content throws.
        ElementReader savedReader = ogf;
        try
        {
            string content = GetActionStore().__n5feceb66ffc86f38d952786c(name);
            if (!BitFlags.aawg(content))
            {
                return false;
            }

            if (name == LanvoDex.Actions.PdfNamedAction.b("", 5))
            {
                // Substring(5, Length - 10) drops five characters from each end before the content
                // is rewrapped, so content shorter than ten characters throws
                // ArgumentOutOfRangeException.
                content = LanvoDex.Actions.PdfNamedAction.b("", 5) + content.Substring(5, content.Length - 10) + LanvoDex.Actions.PdfNamedAction.b("", 5);
                name = LanvoDex.Actions.PdfNamedAction.b("", 5);
            }

            ogf = new ElementReader(content, new Hashtable());
            ParseChildren(name);

            return true;
        }
        finally
        {
            ogf = savedReader;
        }
    }

    private void ParseChildren(string endName)
    {
        while (ogf.oas(endName))
        {
            string name = ogf.oan();
            if (name == null)
            {
                ogk();
                continue;
            }

            // The index is built only on the first call and kept in the static ActionIndex.atne
            // field, so later calls reuse it.
            if (ActionIndex.atne == null)
            {
                Dictionary<string, int> index = new Dictionary<string, int>(6);
                index.Add(LanvoDex.Actions.PdfNamedAction.b("", 17), 0);
                index.Add(LanvoDex.Actions.PdfNamedAction.b("", 17), 1);
                index.Add(LanvoDex.Actions.PdfNamedAction.b("", 17), 2);
                index.Add(LanvoDex.Actions.PdfNamedAction.b("", 17), 3);
                index.Add(LanvoDex.Actions.PdfNamedAction.b("", 17), 4);
                index.Add(LanvoDex.Actions.PdfNamedAction.b("", 17), 5);
                ActionIndex.atne = index;
            }

            int kind;
            // Names not found in the index go to ogk and the loop moves to the next child.
            if (!ActionIndex.atne.TryGetValue(name, out kind))
            {
                ogk();
                continue;
            }

            switch (kind)
            {
                case 0:
                    ReadActionList();
                    break;
                case 1:
                    ReadFlaggedPairList();
                    break;
                case 2:
                    ReadPairList();
                    break;
                // Kinds 3, 4 and 5 are handled the same way, through ogj.
                case 3:
                case 4:
                case 5:
                    ogj();
                    break;
                default:
                    ogk();
                    break;
            }
        }
    }

    private void ReadPairList()
    {
        while (ogf.oas(LanvoDex.Actions.PdfNamedAction.b("9EBF95C53A8154921720050FB6E64F1F", 0)))
        {
            string name = ogf.oan();
            if (name == null)
            {
                ogk();
                continue;
            }

            if (name != LanvoDex.Actions.PdfNamedAction.b("9EBF95C53A8154921720050FB6E64F1F", 0))
            {
                ogk();
                continue;
            }

            // Each matching element is read as an unflagged pair; elements with any other name go
            // to ogk.
            ReadPair(false);
        }
    }

    private void ReadPair(bool flagged)
    {
        string key = ogf.oao(LanvoDex.Actions.PdfNamedAction.b("9EBF95C53A8154921720050FB6E64F1F", 15), "");
        string value = ogf.oao(LanvoDex.Actions.PdfNamedAction.b("9EBF95C53A8154921720050FB6E64F1F", 15), "");
        // A pair is stored only when both key and value are non-empty; a missing attribute reads
        // as an empty string, so that pair is dropped.
        switch (value)
        {
            case "":
                return;
        }

        if (key == "")
        {
            return;
        }

        // Flagged pairs are added with appt, unflagged ones with appr, both on the object returned
        // by tzi.
        if (flagged)
        {
            actions.tzi().appt(key, value);

            return;
        }

        actions.tzi().appr(key, value);

        return;
    }

    private void ReadFlaggedPairList()
    {
        while (ogf.oas(LanvoDex.Actions.PdfNamedAction.b("9EBF95C53A8154921720050FB6E64F1F", 16)))
        {
            string name = ogf.oan();
            if (name == null)
            {
                ogk();
                continue;
            }

            if (name != LanvoDex.Actions.PdfNamedAction.b("9EBF95C53A8154921720050FB6E64F1F", 16))
            {
                ogk();
                continue;
            }

            ReadPair(true);
        }
    }

    private void ReadActionList()
    {
        // One ActionParser2, built from ogh(), is shared by every entry read from this list.
        ActionParser2 parser = new ActionParser2(ogh());
        while (ogf.oas(LanvoDex.Actions.PdfNamedAction.b("9EBF95C53A8154921720050FB6E64F1F", 4)))
        {
            string name = ogf.oan();
            if (name == null)
            {
                ogk();
                continue;
            }

            if (name == LanvoDex.Actions.PdfNamedAction.b("9EBF95C53A8154921720050FB6E64F1F", 4))
            {
                ActionEntry3 entry = parser.__n5feceb66ffc86f38d952786c(ogf);
                actions.tzk(entry);
                continue;
            }

            ogk();
        }
    }
}
