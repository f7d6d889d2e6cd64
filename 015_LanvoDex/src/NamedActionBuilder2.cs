/*
 * Parses an XML element into an AnnotationBuilder. Read chooses a path from the root element's
 * local name, and ReadBody walks the child elements. Entry lists go to a NamedActionBuilder, and
 * the two kinds of formula lists go to ReadFormula, which stores name/formula pairs in the
 * builder's geometry as primary or secondary. One root form takes a preset name from an attribute
 * and looks up its content in the Context string table. It parses that content through a temporary
 * reader, and only when the lookup gives non-empty content does it go on to parse the inline body.
 * The result field is shared by every helper and is replaced on each Read call.
 */
using System.Collections;
using System.Collections.Generic;
using LanvoDex.Actions;

internal class NamedActionBuilder2 : ActionBase, HandlerAction
{
    /// <summary>
    /// This is the builder being filled during the current Read. Every helper writes into it, so it
    /// holds one call's output only until the next Read replaces it.
    /// </summary>
    private AnnotationBuilder result;

    private IStringTable context;

    public NamedActionBuilder2(ActionContext actionContext)
        : base(actionContext)
    {
    }

    /// <summary>
    /// On first get this creates a ResourceStringTable. Assigning null makes the next get create a
    /// fresh one rather than return null.
    /// </summary>
    public IStringTable Context
    {
        get
        {
            if (context == null)
            {
                context = new ResourceStringTable();
            }
            return context;
        }
        set
        {
            context = value;
        }
    }

    public AnnotationBuilder Read(XmlContentReader reader)
    {
        BeginRead(reader);
        // A new builder for each call keeps a second Read from adding to an earlier result.
        result = new AnnotationBuilder();
        string name = reader.LocalName();
        if (name == null)
        {
            SkipUnknownElement();
        }
        else if (name == PdfNamedAction.DecryptString("", 1))
        {
            ReadBody(PdfNamedAction.DecryptString("", 1));
        }
        else if (name == PdfNamedAction.DecryptString("", 1))
        {
            // The preset name is stored as the caption whether or not the lookup later succeeds.
            string preset = reader.GetAttribute(PdfNamedAction.DecryptString("", 1), "");
            result.SetCaption(preset);
            // When the preset has no content, the inline body is never read and the builder holds
            // only the caption.
            if (TryReadPreset(preset))
            {
                ReadBody(PdfNamedAction.DecryptString("", 1));
            }
        }
        else
        {
            SkipUnknownElement();
        }
        return result;
    }

    private bool TryReadPreset(string name)
    {
        // The preset content is parsed through a reader swapped into Reader. The finally block
        // restores the caller's reader even if parsing throws, so the outer element continues from
        // where it stopped.
        XmlContentReader saved = Reader;
        try
        {
            string content = Context.Lookup(name);
            if (!DataUtilities.IsNonEmpty(content))
            {
                return false;
            }
            // For one preset name the content is rewrapped: five characters are cut from each end
            // and replaced by fixed text, and the end name for ReadBody changes to match. For
            // example, 30-character content keeps its middle 20 characters, from Substring(5, 20).
            // Content shorter than 10 characters makes Substring throw.
            if (name == PdfNamedAction.DecryptString("", 16))
            {
                content = PdfNamedAction.DecryptString("", 16) + content.Substring(5, content.Length - 10) + PdfNamedAction.DecryptString("", 16);
                name = PdfNamedAction.DecryptString("", 16);
            }
            Reader = new XmlContentReader(content, new Hashtable());
            ReadBody(name);
            return true;
        }
        finally
        {
            Reader = saved;
        }
    }

    private void ReadBody(string endName)
    {
        // Each pass handles one child while Reader.IsStartElement(endName) holds. Every branch
        // calls a read or skip method, so the loop moves on to the next child.
        while (Reader.IsStartElement(endName))
        {
            string name = Reader.LocalName();
            if (name == null)
            {
                SkipUnknownElement();
                continue;
            }
            // The name-to-index map is built once and kept in the shared
            // SymbolTables.ActionElementMap, so later calls and other instances reuse it.
            if (SymbolTables.ActionElementMap == null)
            {
                Dictionary<string, int> map = new Dictionary<string, int>(6);
                map.Add(PdfNamedAction.DecryptString("", 13), 0);
                map.Add(PdfNamedAction.DecryptString("", 13), 1);
                map.Add(PdfNamedAction.DecryptString("", 13), 2);
                map.Add(PdfNamedAction.DecryptString("", 13), 3);
                map.Add(PdfNamedAction.DecryptString("", 13), 4);
                map.Add(PdfNamedAction.DecryptString("", 13), 5);
                SymbolTables.ActionElementMap = map;
            }
            int index;
            // Names missing from the map are skipped, not treated as errors.
            if (!SymbolTables.ActionElementMap.TryGetValue(name, out index))
            {
                SkipUnknownElement();
                continue;
            }
            switch (index)
            {
                case 0:
                    ReadEntries();
                    break;
                case 1:
                    ReadSecondaryFormulas();
                    break;
                case 2:
                    ReadPrimaryFormulas();
                    break;
                // Indexes 3 to 5 are recognised, but their content is skipped.
                case 3:
                case 4:
                case 5:
                    SkipElement();
                    break;
                default:
                    SkipUnknownElement();
                    break;
            }
        }
    }

    private void ReadPrimaryFormulas()
    {
        while (Reader.IsStartElement(PdfNamedAction.DecryptString("", 1)))
        {
            string name = Reader.LocalName();
            if (name != null && name == PdfNamedAction.DecryptString("", 1))
            {
                ReadFormula(false);
            }
            else
            {
                SkipUnknownElement();
            }
        }
    }

    private void ReadSecondaryFormulas()
    {
        while (Reader.IsStartElement(PdfNamedAction.DecryptString("", 13)))
        {
            string name = Reader.LocalName();
            if (name != null && name == PdfNamedAction.DecryptString("", 13))
            {
                ReadFormula(true);
            }
            else
            {
                SkipUnknownElement();
            }
        }
    }

    private void ReadFormula(bool secondary)
    {
        // Both attributes default to an empty string when absent. A pair missing either value is
        // dropped without adding anything.
        string name = Reader.GetAttribute(PdfNamedAction.DecryptString("", 14), "");
        string formula = Reader.GetAttribute(PdfNamedAction.DecryptString("", 14), "");
        if (formula == "")
        {
            return;
        }
        if (name == "")
        {
            return;
        }
        // The flag comes from the caller: ReadSecondaryFormulas passes true and
        // ReadPrimaryFormulas passes false.
        if (secondary)
        {
            result.GetGeometry().AddSecondaryFormula(name, formula);
        }
        else
        {
            result.GetGeometry().AddPrimaryFormula(name, formula);
        }
    }

    private void ReadEntries()
    {
        // One NamedActionBuilder is reused for every entry in this list. Each Read returns a
        // RenderNode that is appended to the result in document order.
        NamedActionBuilder builder = new NamedActionBuilder(GetActionContext());
        while (Reader.IsStartElement(PdfNamedAction.DecryptString("", 9)))
        {
            string name = Reader.LocalName();
            if (name != null && name == PdfNamedAction.DecryptString("", 9))
            {
                RenderNode entry = builder.Read(Reader);
                result.AddEntry(entry);
            }
            else
            {
                SkipUnknownElement();
            }
        }
    }
}
