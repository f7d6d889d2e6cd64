/*
 * Reads an action element from an XML reader into an ActionResult2, sending each recognised child
 * element to one of three helper readers: a resolver for effects, a page writer for drawing
 * content, or an encoder for the brush. Read is the entry point: it sets the input, checks the
 * root element name, then runs ParseAction, which may step into ParseGroup and ParseEffects for
 * nested groups. The three helpers are created lazily from the shared context on first use, unless
 * a caller has installed its own through the setters.
 */
using System;
using LanvoDex.Actions;

internal class ActionMapper : ActionBase2, IActionProvider
{
    private IResolver resolver;
    private PageWriter2 pageWriter;
    private PageEncoder encoder;

    public ActionMapper(ActionContext context) : base(context)
    {
    }

    /// <summary>
    /// Lazily builds the default encoder from the context on first call and returns that same
    /// instance afterwards, unless SetEncoder replaces it.
    /// </summary>
    public PageEncoder Encoder()
    {
        if (this.encoder == null)
        {
            this.encoder = new PdfActionTokenReader(this.Context());
        }
        return this.encoder;
    }

    /// <summary>
    /// Setting null makes the next Encoder call build a fresh default.
    /// </summary>
    public void SetEncoder(PageEncoder value)
    {
        this.encoder = value;
    }

    /// <summary>
    /// Same lazy pattern as Encoder: one EffectFactory is created on first use and reused for every
    /// effects element.
    /// </summary>
    public IResolver Reader()
    {
        if (this.resolver == null)
        {
            this.resolver = new EffectFactory(this.Context());
        }
        return this.resolver;
    }

    public void SetReader(IResolver value)
    {
        this.resolver = value;
    }

    public PageWriter2 Writer()
    {
        if (this.pageWriter == null)
        {
            this.pageWriter = new PageWriter2(this.Context());
        }
        return this.pageWriter;
    }

    public void SetWriter(PageWriter2 value)
    {
        this.pageWriter = value;
    }

    /// <summary>
    /// Returns null when the current element name does not match the expected root, and also when
    /// any exception is thrown while parsing, so callers cannot tell a mismatch from a failed
    /// parse.
    /// </summary>
    public ActionResult2 Read(XmlReaderBase source)
    {
        ActionResult2 result;
        int num = 16;
        try
        {
            // The input must be set before the name check and the parse, because both read through
            // the shared InputReader.
            this.SetInput(source);
            if (source.CurrentLocalName() != PdfNamedAction.b("", num))
            {
                result = null;
            }
            else
            {
                this.ParseAction();
                // The result comes from the CurrentAction that ParseAction creates, so each call
                // returns a new object.
                result = this.CurrentAction;
            }
        }
        catch (Exception)
        {
            result = null;
        }
        return result;
    }

    private void ParseAction()
    {
        int num = 7;
        // A new result is created for each parse, so state from an earlier Read does not carry
        // over.
        this.CurrentAction = new ActionResult2();
        string text = this.InputReader.CurrentLocalName();
        // The loop is bounded by the name of the element being parsed, so it stops at the end of
        // that element rather than consuming siblings.
        while (this.InputReader.ReadToElement(text))
        {
            string name = this.InputReader.CurrentLocalName();
            if (name == null)
            {
                this.Advance();
                continue;
            }
            // The name-to-kind table is built only once and kept in a shared static field, so
            // later parses reuse it.
            if (LookupTables.StringIndexTableAugm == null)
            {
                var dictionary_NamedActionTypes = new System.Collections.Generic.Dictionary<string, int>(6);
                dictionary_NamedActionTypes.Add(PdfNamedAction.b("", num), 0);
                dictionary_NamedActionTypes.Add(PdfNamedAction.b("", num), 1);
                dictionary_NamedActionTypes.Add(PdfNamedAction.b("", num), 2);
                dictionary_NamedActionTypes.Add(PdfNamedAction.b("", num), 3);
                dictionary_NamedActionTypes.Add(PdfNamedAction.b("", num), 4);
                dictionary_NamedActionTypes.Add(PdfNamedAction.b("", num), 5);
                LookupTables.StringIndexTableAugm = dictionary_NamedActionTypes;
            }
            int kind;
            // Unknown child names are stepped over instead of failing the whole action.
            if (!LookupTables.StringIndexTableAugm.TryGetValue(name, out kind))
            {
                this.Advance();
                continue;
            }
            switch (kind)
            {
                case 0:
                    this.CurrentAction.SetEffects((EffectList)this.Reader().Read(this.InputReader));
                    break;
                case 1:
                    this.Writer().ReadInto(this.InputReader, (IDrawingContext)this.CurrentAction);
                    break;
                case 2:
                    this.CurrentAction.SetBrush(this.Encoder().Read(this.InputReader));
                    break;
                case 3:
                // Kinds 3 and 4 are recognised but their whole subtree is skipped, so nothing
                // inside them is read.
                case 4:
                    this.SkipElement();
                    break;
                case 5:
                    this.ParseGroup((ChartElementBase2)this.CurrentAction);
                    break;
                default:
                    this.Advance();
                    break;
            }
        }
    }

    /// <summary>
    /// Walks a group's children, skipping one named child entirely and handing another to
    /// ParseEffects; any other name is only advanced past.
    /// </summary>
    private void ParseGroup(ChartElementBase2 group)
    {
        int num = 7;
        while (this.InputReader.ReadToElement(PdfNamedAction.b("", num)))
        {
            string text = this.InputReader.CurrentLocalName();
            if (text == null)
            {
                this.Advance();
            }
            else if (text == PdfNamedAction.b("", num))
            {
                this.SkipElement();
            }
            else if (text == PdfNamedAction.b("", num))
            {
                this.ParseEffects(group);
            }
            else
            {
                this.Advance();
            }
        }
    }

    /// <summary>
    /// Effects found inside a group are stored through a cast to ActionResult2, so the group passed
    /// in must actually be an ActionResult2. Each matching element replaces the effects set before
    /// it.
    /// </summary>
    private void ParseEffects(ChartElementBase2 group)
    {
        int num = 12;
        while (this.InputReader.ReadToElement(PdfNamedAction.b("", num)))
        {
            string text = this.InputReader.CurrentLocalName();
            if (text == null || !(text == PdfNamedAction.b("", num)))
            {
                this.Advance();
                continue;
            }
            ((ActionResult2)group).SetEffects((EffectList)this.Reader().Read(this.InputReader));
        }
    }
}
