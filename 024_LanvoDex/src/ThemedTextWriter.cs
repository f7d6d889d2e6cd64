/*
 * Builds a ContentNode3 from a pair of package documents that are reached one through the other,
 * and attaches a default text fill beneath each parsed item. ReadContent takes a reference name
 * from sibling values at the reader's position. ReadSchme loads that document and follows one of
 * its attributes to a second document, which ReadSchmePart walks with a pushed reader.
 * FormulatSchme sends each recognised child to the lazily created TextFrame parser, then
 * ReadBackgroundStyles makes a fill from CreateDefaultFill the parent of every pipeline item's
 * text source. The parser and the body fill are each built once and reused.
 */
using System.Xml;

using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;

internal class ThemedTextWriter : ActionBase2
{
    /// <summary>
    /// Brightness threshold, used only in CreateDefaultFill once the text colour has been found to
    /// equal the background colour.
    /// </summary>
    private const float MAX_COL_WIDTH = 0.238f;

    /// <summary>
    /// Null until DMLSchmemParser first needs it, then reused for every later read.
    /// </summary>
    private TextFrame _DMLSchmemParser = null;
    private ChartDataSource _body = null;

    public ThemedTextWriter(ActionContext context) : base(context)
    { }

    private TextFrame DMLSchmemParser()
    {
        if (this._DMLSchmemParser == null)
            this._DMLSchmemParser = new TextFrame(Context());

        return this._DMLSchmemParser;
    }

    /// <summary>
    /// Root fill that every fill made by CreateDefaultFill inherits from. Its font comes from the
    /// minor Latin theme font, with a fixed fallback name when that resolves to no text, and its
    /// colour comes from Text1.
    /// </summary>
    private ChartDataSource Body()
    {
        if (this._body == null)
        {
            this._body = new ChartDataSource();
            this._body.SetCharFormat(new DefaultCharFormat());
            this._body.Font().SetName(Context().Brush().Resolve(ThemeFont.MinorAscii));
            if (!Guard.HasText(this._body.Font().Name()))
                this._body.Font().SetName(PdfNamedAction.b("", 14));
            this._body.SetFill(new AnnotationActionWrapper(Context().Brush().Resolve(ThemeColor.Text1)));
        }

        return this._body;
    }

    /// <summary>
    /// Returns null unless the reader sits on the expected element. Otherwise it walks all the
    /// siblings, keeps one value as the reference name, and passes it to ReadSchme, which returns
    /// null when the name has no text.
    /// </summary>
    internal ContentNode3 ReadContent(XmlReaderBase reader)
    {
        string SchmeValue;
        string name;

        if (reader.CurrentLocalName() != PdfNamedAction.b("", 17))
            return null;

        SchmeValue = null;
        // Reading each sibling's value moves the reader past all of them, even though only one
        // value is kept.
        while (reader.MoveToNextSibling())
        {
            name = reader.CurrentLocalName();
            if (name == null)
                continue;

            if (name == PdfNamedAction.b("", 17))
                reader.CurrentValue();
            else if (name == PdfNamedAction.b("", 17))
                SchmeValue = reader.CurrentValue();
            else if (name == PdfNamedAction.b("", 17))
                reader.CurrentValue();
            else if (name == PdfNamedAction.b("", 17))
                reader.CurrentValue();
        }
        return ReadSchme(SchmeValue);
    }

    /// <summary>
    /// Two-step lookup: the named document supplies an attribute, and that attribute's value names
    /// the document that is actually parsed. A missing name, document or attribute ends the chain
    /// with null.
    /// </summary>
    private ContentNode3 ReadSchme(string ArgName)
    {
        XmlDocument _SchmeDocument;
        XmlAttribute att;
        string SchmeValue;

        if (!Guard.HasText(ArgName))
            return null;

        _SchmeDocument = LoadSchmeResource(ArgName);
        if (_SchmeDocument == null)
            return null;

        SchmeValue = null;
        att = (XmlAttribute)PartNameFactory.SelectNode(_SchmeDocument.DocumentElement, PdfNamedAction.b("", 9), null);
        if (att != null)
            SchmeValue = att.Value;

        return ReadSchmePart(SchmeValue);
    }

    private ContentNode3 ReadSchmePart(string arg)
    {
        ContentNode3 _SrpThemeSchme = null;
        XmlReaderBase reader;
        string name;
        XmlDocument doc;

        doc = LoadSchmeResource(arg);
        if (doc == null)
            return null;

        // After PushReader, ReaderSource and CurrentContext refer to this new reader, so
        // FormulatSchme and the Formulat methods below all read from the second document.
        reader = new XmlReaderBase(PartNameFactory.CreateStream(doc), null);
        PushReader(reader);
        if (ReaderSource.CurrentLocalName() != PdfNamedAction.b("", 13))
            return null;

        // The node is created only once the root element matches, so any mismatch above returns
        // null rather than an empty node.
        _SrpThemeSchme = new ContentNode3();
        while (ReaderSource.ReadToElement(PdfNamedAction.b("", 13)))
        {
            name = ReaderSource.CurrentLocalName();
            if (name != null && name == PdfNamedAction.b("", 13))
                FormulatSchme(_SrpThemeSchme);
            else
                SkipElement();
        }
        return _SrpThemeSchme;
    }

    private void FormulatSchme(ContentNode3 node)
    {
        System.Collections.Generic.Dictionary<string, int> dictionary;
        int value;
        string text;

        while (ReaderSource.ReadToElement(PdfNamedAction.b("", 10)))
        {
            text = ReaderSource.CurrentLocalName();
            if (text == null)
            {
                SkipUnknownElement();
                continue;
            }

            // Built once and stored in a shared static table. dk1 and lt1 go to FormulatBody, dk2
            // to FormulatMajor, lt2 to FormulatMinor, tx2 and bg2 are skipped, and any name not in
            // the table goes to SkipUnknownElement.
            if (LookupTables.s_indexMap == null)
            {
                dictionary = new System.Collections.Generic.Dictionary<string, int>(6);
                dictionary.Add("dk1", 0);
                dictionary.Add("lt1", 1);
                dictionary.Add("dk2", 2);
                dictionary.Add("lt2", 3);
                dictionary.Add("tx2", 4);
                dictionary.Add("bg2", 5);
                LookupTables.s_indexMap = dictionary;
            }

            if (!LookupTables.s_indexMap.TryGetValue(text, out value))
            {
                SkipUnknownElement();
                continue;
            }

            switch (value)
            {
                case 0:
                case 1:
                    // Each matching child calls SetContent on the same node, so a later child
                    // replaces what an earlier one set.
                    FormulatBody(node);
                    break;

                case 2:
                    FormulatMajor(node);
                    break;

                case 3:
                    FormulatMinor(node);
                    break;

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

    private XmlDocument LoadSchmeResource(string path)
    {
        XmlDocument schmeResult;
        if (!Guard.HasText(path))
            return null;

        // The path is registered only when loading succeeds, so paths that fail to load are never
        // recorded.
        schmeResult = Context().Package().LoadDocument(path);
        if (schmeResult != null)
            Context().Package().Register(path);

        return schmeResult;
    }

    private void FormulatMinor(ContentNode3 node)
    {
        ActionResult2 result = DMLSchmemParser().ListReader().Read(CurrentContext());
        node.SetContent(result);
    }

    private void FormulatMajor(ContentNode3 StyleDef)
    {
        ShapeElement shape = DMLSchmemParser().ReadShape(CurrentContext());
        StyleDef.SetContent(shape);
        // A fresh ReferenceContext is passed here instead of one taken from the shape.
        ReadBackgroundStyles(shape.Pipeline(), shape, shape.Block(), new ReferenceContext());
    }

    private void FormulatBody(ContentNode3 node)
    {
        ContentElement element = DMLSchmemParser().BodyReader().Read(CurrentContext());
        node.SetContent(element);
        ReadBackgroundStyles(element.GetTarget(), element, element.Block(), element.TextFormat);
    }

    private void ReadBackgroundStyles(RenderPipeline pipeline, ElementParent parent, ChartBlock fill, ReferenceContext context)
    {
        ChartDataSource source;

        // Without a pipeline, no item gets a parent fill.
        if (pipeline == null)
            return;

        // A single fill source is made per call and shared by every item in the pipeline.
        source = CreateDefaultFill(parent, fill, context);
        foreach (ChartDataItem _InitStyle in pipeline.Options.Items())
        {
            _InitStyle.Frame().TextSource().SetParent(source);
        }
    }

    private ChartDataSource CreateDefaultFill(ElementParent parent, ChartBlock fill, ReferenceContext context)
    {
        ChartDataSource ff;
        ColorValue background;
        ColorValue textColor;
        SchemeColorRef colorRef;

        // Without a style there is nothing to override, so items inherit the shared Body fill
        // directly.
        if (context == null || context.Style() == null)
            return Body();

        ff = new ChartDataSource();
        ff.SetParent(Body());
        if (context.Style().FontColor() != null)
            ff.SetFill(new AnnotationActionWrapper(context.Style().FontColor()));

        // The background colour comes from transforming the block's fill, or is ColorValue.Empty
        // when there is no block.
        background = CreateDefaultEffectList(parent, fill, context);
        textColor = ((AnnotationActionWrapper)ff.Fill()).Color().Resolve(Context().Brush(), null);
        // The scheme colour is substituted only when the text colour would be identical to the
        // background. For example, a background brightness of 0.5 exceeds 0.238 and takes the
        // first branch, while 0.1 takes the second.
        if (!ColorValue.AreEqual(background, textColor))
            return ff;

        if (background.GetBrightness() > MAX_COL_WIDTH)
            colorRef = new SchemeColorRef(PdfNamedAction.b("", 15));
        else
            colorRef = new SchemeColorRef(PdfNamedAction.b("", 15));

        ff.SetFill(new AnnotationActionWrapper(colorRef));
        return ff;
    }

    private ColorValue CreateDefaultEffectList(ElementParent parent, ChartBlock fill, ReferenceContext context)
    {
        if (fill == null)
            return ColorValue.Empty;

        // A null context is replaced with a new one, so ColorContext is always given a context.
        if (context == null)
            context = new ReferenceContext();

        ColorContext f = new ColorContext(parent, Context(), context);
        return fill.Transform(f);
    }
}
