/*
 * Turns the reader's current XML element into a new ActionDictionary, choosing a path by the
 * element's local name. One path walks the child elements directly. The other reads an attribute
 * as the action's name. It then asks the Cache transform for stored text under that name, parses
 * that text with a temporary reader, and only then walks the live children. ParseElements sends V,
 * DV and Opt children to helpers that fill the shared action field, so every helper depends on
 * Parse having created that field first.
 */
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Reads a named action from an XML stream and builds its action dictionary.
/// </summary>
internal class NamedActionHandler : ActionHandlerBase, IEvaluator
{
    #region Private fields

    /// <summary>
    /// Replaced on every Parse call and filled by the private helpers; it is also the value Parse
    /// returns.
    /// </summary>
    private ActionDictionary action;
    private IStringTransform cache;

    #endregion

    #region Constructor

    /// <summary>
    /// Initializes a new instance of the NamedActionHandler class.
    /// </summary>
    public NamedActionHandler(ActionContext context)
        : base(context)
    {
    }

    #endregion

    #region Property

    /// <summary>
    /// Gets or sets the transform used to look up stored action text.
    /// </summary>
    public IStringTransform Cache
    {
        get
        {
            // Assigning null through the setter makes the next read create a fresh ActionCache.
            if (this.cache == null)
            {
                this.cache = new ActionCache();
            }
            return this.cache;
        }
        set
        {
            this.cache = value;
        }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Parses the current element of the reader into an action dictionary.
    /// </summary>
    public ActionDictionary Parse(XmlStreamReader reader)
    {
        string name;
        string target;

        // Must run first so that the Reader property used by every helper points at this reader.
        SetReader(reader);
        // Returned on every path, so an element with no name or an unknown name yields an empty
        // dictionary rather than null.
        this.action = new ActionDictionary();

        if ((name = reader.LocalName()) == null)
        {
            DisposeReader();
            return this.action;
        }

        if (name == LanvoDex.Actions.PdfNamedAction.b("", 10))
        {
            ParseElements(LanvoDex.Actions.PdfNamedAction.b("", 10));
            return this.action;
        }

        if (name == LanvoDex.Actions.PdfNamedAction.b("", 10))
        {
            target = reader.GetAttribute(LanvoDex.Actions.PdfNamedAction.b("", 10), "");
            this.action.SetName(target);
            // When no stored text is found, the live element's children are not walked, and the
            // action holds only its name.
            if (TryLoadCached(target))
            {
                ParseElements(LanvoDex.Actions.PdfNamedAction.b("", 10));
            }
            return this.action;
        }

        DisposeReader();
        return this.action;
    }

    private bool TryLoadCached(string name)
    {
        // Kept so the finally block can put back the caller's reader even when Transform or
        // parsing throws; Parse then carries on with the live reader.
        XmlStreamReader saved = Reader;
        try
        {
            string text = Cache.Transform(name);
            // No text means nothing to parse, so the caller skips the live children too.
            if (!GeneralUtils.HasText(text))
            {
                return false;
            }
            if (name == LanvoDex.Actions.PdfNamedAction.b("", 15))
            {
                // The stored text loses its first five and last five characters and is wrapped in
                // the marker on both sides. For example, a 20-character text keeps characters 5 to
                // 14. Text shorter than 10 characters makes Substring throw, and the finally block
                // still restores the reader.
                text = LanvoDex.Actions.PdfNamedAction.b("", 15) + text.Substring(5, text.Length - 10) + LanvoDex.Actions.PdfNamedAction.b("", 15);
                name = LanvoDex.Actions.PdfNamedAction.b("", 15);
            }
            Reader = new XmlStreamReader(text, new Hashtable());
            ParseElements(name);
            return true;
        }
        finally
        {
            Reader = saved;
        }
    }

    private void ParseElements(string endName)
    {
        string name;
        int kind;

        // Each pass handles one child element until ReadUntilElement reports false for endName.
        while (Reader.ReadUntilElement(endName))
        {
            if ((name = Reader.LocalName()) == null)
            {
                DisposeReader();
                continue;
            }

            // Built once in a static holder and reused by every later call and instance.
            if (KeywordTables.LookupTable027 == null)
            {
                Dictionary<string, int> dict =
                    new Dictionary<string, int>(6)
                    {
                        { "V", 0 },
                        { "DV", 1 },
                        { "Opt", 2 },
                        { "F", 3 },
                        { "Ff", 4 },
                        { "DA", 5 }
                    };

                // save the singleton dictionary.
                KeywordTables.LookupTable027 = dict;
            }

            // Lookup uses the default case-sensitive comparer, so a name such as "v" counts as
            // unknown and goes to DisposeReader.
            if (!KeywordTables.LookupTable027.TryGetValue(name, out kind))
            {
                DisposeReader();
                continue;
            }

            switch (kind)
            {
                case 0:
                    ParseFillEffects();
                    break;
                case 1:
                    ParseIncluded();
                    break;
                case 2:
                    ParseExcluded();
                    break;
                case 3:
                // F, Ff and DA go straight to CloseReader, and nothing from them is stored.
                case 4:
                case 5:
                    CloseReader();
                    break;
                // The table only yields 0 to 5, so this branch is reached only if the shared table
                // is replaced.
                default:
                    DisposeReader();
                    break;
            }
        }
    }

    private void ParseExcluded()
    {
        string name;
        // Children that don't match are passed to DisposeReader; each matching one becomes a
        // secondary entry.
        while (Reader.ReadUntilElement(LanvoDex.Actions.PdfNamedAction.b("", 14)))
        {
            if ((name = Reader.LocalName()) == null ||
                !(name == LanvoDex.Actions.PdfNamedAction.b("", 14)))
            {
                DisposeReader();
                continue;
            }
            ReadEntry(false);
        }
    }

    /// <summary>
    /// The flag only chooses AddPrimary or AddSecondary on the action's Entries.
    /// </summary>
    private void ReadEntry(bool primary)
    {
        string key = Reader.GetAttribute(LanvoDex.Actions.PdfNamedAction.b("", 11), "");
        string value = Reader.GetAttribute(LanvoDex.Actions.PdfNamedAction.b("", 11), "");

        // An empty key or value drops the entry silently.
        if (value == "") return;
        if (key == "") return;

        if (primary)
        {
            this.action.Entries().AddPrimary(key, value);
        }
        else
        {
            this.action.Entries().AddSecondary(key, value);
        }
    }

    /// <summary>
    /// Same loop as ParseExcluded, but matching children become primary entries.
    /// </summary>
    private void ParseIncluded()
    {
        string name;
        while (Reader.ReadUntilElement(LanvoDex.Actions.PdfNamedAction.b("", 14)))
        {
            if ((name = Reader.LocalName()) == null ||
                !(name == LanvoDex.Actions.PdfNamedAction.b("", 14)))
            {
                DisposeReader();
                continue;
            }
            ReadEntry(true);
        }
    }

    private void ParseFillEffects()
    {
        string name;
        // A single parser serves every matching child of this element; effects are appended in
        // document order.
        NamedActionParser parser = new NamedActionParser(Context());
        FillEffect effect;

        while (Reader.ReadUntilElement(LanvoDex.Actions.PdfNamedAction.b("", 19)))
        {
            if ((name = Reader.LocalName()) == null ||
                !(name == LanvoDex.Actions.PdfNamedAction.b("", 19)))
            {
                DisposeReader();
                continue;
            }
            effect = parser.Parse(Reader);
            this.action.AddFillEffect(effect);
        }
    }

    #endregion
}
