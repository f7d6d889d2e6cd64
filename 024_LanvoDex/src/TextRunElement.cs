/*
 * Holds the content of one text run (its properties, break, symbol, text, field instruction,
 * flags, boxes, highlight, embedded object and child elements) and renders it into a tree of
 * ContentBuilder nodes. Render is the entry point: it skips runs that carry a start box, end box
 * or embedded object, creates a run node, and lets WriteStyleAttributes add the merged
 * character-style, paragraph-style and direct formatting. It then adds the break, symbol, field,
 * carriage return, hyphen, highlight and tab in a fixed order, and finally places the child
 * elements. GetEntries exposes the same state as a flat list of ActionEntry objects.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;

internal class TextRunElement : ContentElement2
{
    #region Fields
    /// <summary>
    /// Direct formatting of the run; besides holding the style reference, it writes its own
    /// attributes last in WriteStyleAttributes.
    /// </summary>
    private ActionTarget runProperties;
    private BreakStyle breakStyle;
    private LabelInfo symbol;
    private string text;
    private string instructionText;
    private string alternateText;
    private bool hasCarriageReturn;
    private bool hasNoBreakHyphen;
    private bool isSoftHyphen;
    private bool isLastRenderedPageBreak;
    private bool isPageNumber;
    private bool isAnnotationReference;
    private bool isSeparator;
    /// <summary>
    /// Render skips the whole run when this field, endBox or embeddedObject is non-null.
    /// </summary>
    private BorderBox2 startBox;
    private BorderBox2 endBox;
    private HighlightStyle highlight;
    private bool isContinuationSeparator;
    private bool isMarked;
    private bool hasTab;
    private StyleInfo embeddedObject;
    /// <summary>
    /// Expected to hold only ChildElement2 items, because GetEntries and Render cast every item to
    /// that type while iterating; any other item throws InvalidCastException.
    /// </summary>
    private ArrayList children = new ArrayList();
    #endregion

    #region constructor
    internal TextRunElement()
    {
    }
    #endregion

    #region Properties
    public bool IsMarked
    {
        get
        {
            return this.isMarked;
        }
        set
        {
            this.isMarked = value;
        }
    }

    public ActionTarget RunProperties
    {
        get
        {
            return this.runProperties;
        }
        set
        {
            this.runProperties = value;
        }
    }

    public BreakStyle Break
    {
        get
        {
            return this.breakStyle;
        }
        set
        {
            this.breakStyle = value;
        }
    }

    public LabelInfo Symbol
    {
        get
        {
            return this.symbol;
        }
        set
        {
            this.symbol = value;
        }
    }

    public string Text
    {
        get
        {
            return this.text;
        }
        set
        {
            this.text = value;
        }
    }

    public string InstructionText
    {
        get
        {
            return this.instructionText;
        }
        set
        {
            this.instructionText = value;
        }
    }

    public string AlternateText
    {
        get
        {
            return this.alternateText;
        }
        set
        {
            this.alternateText = value;
        }
    }

    public HighlightStyle Highlight
    {
        get
        {
            return this.highlight;
        }
        set
        {
            this.highlight = value;
        }
    }

    public bool HasTab
    {
        get
        {
            return this.hasTab;
        }
        set
        {
            this.hasTab = value;
        }
    }

    public StyleInfo EmbeddedObject
    {
        get
        {
            return this.embeddedObject;
        }
        set
        {
            this.embeddedObject = value;
        }
    }

    /// <summary>
    /// The setter replaces the list outright; assigning null makes GetEntries and Render throw when
    /// they iterate it.
    /// </summary>
    public ArrayList Children
    {
        get
        {
            return this.children;
        }
        set
        {
            this.children = value;
        }
    }
    #endregion

    #region Methods
    /// <summary>
    /// Always returns an empty array, whatever the run's state.
    /// </summary>
    public ActionEntry2[] GetAttributes()
    {
        return new ActionEntry2[0];
    }

    /// <summary>
    /// Builds one entry per field in a fixed order, followed by one entry per child in list order,
    /// so the result has nineteen entries plus the child count.
    /// </summary>
    public ActionEntry[] GetEntries()
    {
        ArrayList list = new ArrayList();
        list.Add(new ActionEntry(PdfNamedAction.b("", 18), this.runProperties));
        list.Add(new ActionEntry(PdfNamedAction.b("", 18), this.breakStyle));
        list.Add(new ActionEntry(PdfNamedAction.b("", 18), this.symbol));
        list.Add(new ActionEntry(PdfNamedAction.b("", 18), this.text));
        list.Add(new ActionEntry(PdfNamedAction.b("", 18), this.alternateText));
        list.Add(new ActionEntry(PdfNamedAction.b("", 18), this.hasCarriageReturn));
        list.Add(new ActionEntry(PdfNamedAction.b("", 18), this.hasNoBreakHyphen));
        list.Add(new ActionEntry(PdfNamedAction.b("", 18), this.isSoftHyphen));
        list.Add(new ActionEntry(PdfNamedAction.b("", 18), this.isLastRenderedPageBreak));
        list.Add(new ActionEntry(PdfNamedAction.b("", 18), this.isPageNumber));
        list.Add(new ActionEntry(PdfNamedAction.b("", 18), this.isAnnotationReference));
        list.Add(new ActionEntry(PdfNamedAction.b("", 18), this.isSeparator));
        list.Add(new ActionEntry(PdfNamedAction.b("", 18), this.startBox));
        list.Add(new ActionEntry(PdfNamedAction.b("", 18), this.endBox));
        list.Add(new ActionEntry(PdfNamedAction.b("", 18), this.highlight));
        list.Add(new ActionEntry(PdfNamedAction.b("", 18), this.isContinuationSeparator));
        list.Add(new ActionEntry(PdfNamedAction.b("", 18), this.isMarked));
        list.Add(new ActionEntry(PdfNamedAction.b("", 18), this.hasTab));
        list.Add(new ActionEntry(PdfNamedAction.b("", 18), this.embeddedObject));
        foreach (ChildElement2 child in this.children)
        {
            list.Add(new ActionEntry(PdfNamedAction.b("", 18), child));
        }

        // ToArray with an element type is needed because ArrayList stores object; it yields a
        // typed ActionEntry array.
        return (ActionEntry[])list.ToArray(typeof(ActionEntry));
    }

    /// <summary>
    /// Writes formatting attributes onto the run node in three layers: character-style values
    /// first, then the other style properties, and the run's direct properties last.
    /// </summary>
    internal void WriteStyleAttributes(ContentBuilder builder, Document2 document, PageContext context)
    {
        // Stays null unless the referenced style exists, is a ShapeSettings and is of the
        // Character kind; otherwise the style layer is skipped.
        ActionTarget styleProperties = null;
        if (this.runProperties != null && this.runProperties.StyleReference != null)
        {
            ShapeSettings style = document.Styles[this.runProperties.StyleReference.Id] as ShapeSettings;
            if (style != null && style.Kind == ShapeSettings.WstyleKindValue.Character)
            {
                styleProperties = style.Properties;
            }
        }

        // Same lookup for the enclosing paragraph's style, accepted only when its kind is
        // Paragraph. It is used solely to decide whether the character style's toggle values are
        // written.
        ActionTarget paragraphStyleProperties = null;
        if (context.ParagraphProperties != null && context.ParagraphProperties.StyleReference != null)
        {
            ShapeSettings paragraphStyle = document.Styles[context.ParagraphProperties.StyleReference.Id] as ShapeSettings;
            if (paragraphStyle != null && paragraphStyle.Kind == ShapeSettings.WstyleKindValue.Paragraph)
            {
                paragraphStyleProperties = paragraphStyle.Properties;
            }
        }

        document.Refresh();

        // A toggle is written only when the character style sets it, and then only if the
        // paragraph style has no value for it or the character value is true. Example: paragraph
        // Bold=true with character Bold=false writes nothing, while character Bold=true is always
        // written.
        if (styleProperties != null && styleProperties.Bold != null
            && (paragraphStyleProperties == null || paragraphStyleProperties.Bold == null || styleProperties.Bold.Value))
        {
            builder.AddAttribute(new KeyValueEntry(PdfNamedAction.b("", 15), styleProperties.Bold.Value ? PdfNamedAction.b("", 15) : PdfNamedAction.b("", 15)));
        }
        if (styleProperties != null && styleProperties.Italic != null
            && (paragraphStyleProperties == null || paragraphStyleProperties.Italic == null || styleProperties.Italic.Value))
        {
            builder.AddAttribute(new KeyValueEntry(PdfNamedAction.b("", 15), styleProperties.Italic.Value ? PdfNamedAction.b("", 15) : PdfNamedAction.b("", 15)));
        }
        if (styleProperties != null && styleProperties.Caps != null
            && (paragraphStyleProperties == null || paragraphStyleProperties.Caps == null || styleProperties.Caps.Value))
        {
            builder.AddAttribute(new KeyValueEntry(PdfNamedAction.b("", 15), styleProperties.Caps.Value ? PdfNamedAction.b("", 15) : PdfNamedAction.b("", 15)));
        }
        if (styleProperties != null && styleProperties.SmallCaps != null
            && (paragraphStyleProperties == null || paragraphStyleProperties.SmallCaps == null || styleProperties.SmallCaps.Value))
        {
            builder.AddAttribute(new KeyValueEntry(PdfNamedAction.b("", 15), styleProperties.SmallCaps.Value ? PdfNamedAction.b("", 15) : PdfNamedAction.b("", 15)));
        }
        if (styleProperties != null && styleProperties.Strike != null
            && (paragraphStyleProperties == null || paragraphStyleProperties.Strike == null || styleProperties.Strike.Value))
        {
            builder.AddAttribute(new KeyValueEntry(PdfNamedAction.b("", 15), styleProperties.Strike.Value ? PdfNamedAction.b("", 15) : PdfNamedAction.b("", 15)));
        }
        if (styleProperties != null && styleProperties.DoubleStrike != null
            && (paragraphStyleProperties == null || paragraphStyleProperties.DoubleStrike == null || styleProperties.DoubleStrike.Value))
        {
            builder.AddAttribute(new KeyValueEntry(PdfNamedAction.b("", 15), styleProperties.DoubleStrike.Value ? PdfNamedAction.b("", 15) : PdfNamedAction.b("", 15)));
        }

        // The remaining style properties do not consult the paragraph style; each one is written
        // whenever it is present.
        if (styleProperties != null)
        {
            if (styleProperties.Shading != null)
            {
                styleProperties.Shading.WriteTo(builder, document);
            }
            if (styleProperties.Color != null)
            {
                // The colour value is the hex string with a fixed prefix in front of it.
                builder.AddAttribute(new KeyValueEntry(PdfNamedAction.b("", 15), string.Concat(PdfNamedAction.b("", 15), styleProperties.Color.ToHexString())));
            }
            if (styleProperties.Spacing != null)
            {
                builder.AddAttribute(new KeyValueEntry(PdfNamedAction.b("", 15), NumberFormat2.Format(styleProperties.Spacing.Value)));
            }
            if (styleProperties.FontSize != null)
            {
                // Integer division truncates, so a FontSize of 23 becomes 11 and 24 becomes 12.
                int size = styleProperties.FontSize.Value / 2;
                builder.AddAttribute(new KeyValueEntry(PdfNamedAction.b("", 15), size.ToString()));
            }
            if (styleProperties.Position != null)
            {
                // Float division keeps fractions, so a Position of 5 is written as 2.5.
                builder.AddAttribute(new KeyValueEntry(PdfNamedAction.b("", 15), NumberFormat2.Format(styleProperties.Position.Value / 2f)));
            }
            // Underline is skipped entirely for NullValue; otherwise the value is chosen by
            // whether it equals None.
            if (styleProperties.Underline != null && styleProperties.Underline.Value != UnderlineStyle.WunderlineValues.NullValue)
            {
                builder.AddAttribute(new KeyValueEntry(PdfNamedAction.b("", 15), styleProperties.Underline.Value == UnderlineStyle.WunderlineValues.None ? PdfNamedAction.b("", 15) : PdfNamedAction.b("", 15)));
            }
            if (styleProperties.Border != null)
            {
                styleProperties.Border.WriteTo(builder);
            }
            if (styleProperties.Effect != null)
            {
                styleProperties.Effect.WriteTo(builder);
            }
            if (styleProperties.Emphasis != null)
            {
                styleProperties.Emphasis.WriteTo(builder);
            }
            if (styleProperties.Language != null)
            {
                builder.AddAttribute(new KeyValueEntry(PdfNamedAction.b("", 15), styleProperties.Language.Value));
            }
            if (styleProperties.FontReference != null)
            {
                // The font name comes from the document's font table through the referenced id.
                builder.AddAttribute(new KeyValueEntry(PdfNamedAction.b("", 15), document.Fonts.GetName(styleProperties.FontReference.Id)));
            }
        }

        // Direct run properties are written after the style-derived ones, so they follow them on
        // the node.
        if (this.runProperties != null)
        {
            this.runProperties.WriteTo(builder, document);
        }
    }

    /// <summary>
    /// Turns one field instruction into content. The prefix checks run in order, the first match
    /// handles the instruction and returns, and anything unmatched is appended as plain text. A
    /// null instruction throws at TrimStart, so Render only calls this with a non-empty string.
    /// </summary>
    internal void WriteFieldInstruction(ContentBuilder builder, string instruction)
    {
        // Only leading spaces are removed; tabs and trailing spaces are kept and take part in the
        // prefix tests.
        instruction = instruction.TrimStart(new char[] { ' ' });

        if (instruction.StartsWith(PdfNamedAction.b("", 2)))
        {
            builder.AppendChild(ContentBuilder.ToNode(new ContentBuilder(PdfNamedAction.b("", 2))));
            return;
        }

        if (instruction.StartsWith(PdfNamedAction.b("", 2)))
        {
            ContentBuilder pageElement = new ContentBuilder(PdfNamedAction.b("", 2));
            // The page number comes from DrawingSurface at render time, not from the run's own
            // data.
            int pageNumber = DrawingSurface.GetPageNumber();
            pageElement.AddAttribute(new KeyValueEntry(PdfNamedAction.b("", 2), pageNumber.ToString()));
            builder.AppendChild(ContentBuilder.ToNode(pageElement));
            return;
        }

        if (instruction.StartsWith(PdfNamedAction.b("", 2)))
        {
            // The link node is appended to the parent before its target attribute receives a
            // value.
            ContentBuilder linkElement = new ContentBuilder(PdfNamedAction.b("", 2));
            builder.AppendChild(ContentBuilder.ToNode(linkElement));
            KeyValueEntry target = new KeyValueEntry(PdfNamedAction.b("", 2));
            linkElement.AddAttribute(target);
            // Drops the first three characters, so an instruction shorter than three characters
            // throws here. The target becomes the text up to the first separator, or the whole
            // remainder when there is none.
            string rest = instruction.Substring(3);
            int index = rest.IndexOf(PdfNamedAction.b("", 2));
            if (index != -1)
            {
                target.Value = rest.Substring(0, index);
            }
            else
            {
                target.Value = rest;
            }
            return;
        }

        // Instructions with this prefix produce no output at all.
        if (instruction.StartsWith(PdfNamedAction.b("", 2)))
        {
            return;
        }

        // Fallback: the instruction text is added to the builder's current text state as it
        // stands.
        TextState state = ContentBuilder.GetTextState(builder);
        state.Text = state.Text + instruction;
    }

    /// <summary>
    /// Appends a tab node with two attributes to the builder and puts leader text in the tab's own
    /// text state. Width is divided by 20, so Render's fixed 705 is written as 35.25.
    /// </summary>
    internal void WriteTab(ContentBuilder builder, string leader, int width)
    {
        ContentBuilder tab = new ContentBuilder(PdfNamedAction.b("", 16));
        builder.AppendChild(ContentBuilder.ToNode(tab));
        tab.AddAttribute(new KeyValueEntry(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16)));
        tab.AddAttribute(new KeyValueEntry(PdfNamedAction.b("", 16), NumberFormat2.Format(width / 20f)));

        TextState state = ContentBuilder.GetTextState(tab);
        // Leader values are compared in order; any value that matches none of them uses the final
        // else branch.
        if (leader == PdfNamedAction.b("", 16))
        {
            state.Text = state.Text + PdfNamedAction.b("", 16);
        }
        else if (leader == PdfNamedAction.b("", 16))
        {
            state.Text = state.Text + PdfNamedAction.b("", 16);
        }
        else if (leader == PdfNamedAction.b("", 16))
        {
            state.Text = state.Text + PdfNamedAction.b("", 16);
        }
        else
        {
            state.Text = state.Text + PdfNamedAction.b("", 16);
        }
    }

    /// <summary>
    /// Renders the run under the given builder. The style attributes are written onto the new run
    /// node before any content nodes are appended to it.
    /// </summary>
    internal void Render(ContentBuilder builder, Document2 document, PageContext context)
    {
        // Runs carrying a start box, end box or embedded object produce no output here, not even
        // their children.
        if (this.startBox != null || this.endBox != null || this.embeddedObject != null)
        {
            return;
        }

        ContentBuilder run = new ContentBuilder(PdfNamedAction.b("", 11));
        builder.AppendChild(ContentBuilder.ToNode(run));
        this.WriteStyleAttributes(run, document, context);

        if (this.breakStyle != null)
        {
            // Page and column breaks set an attribute on the parent builder, not on the run; every
            // other break type appends two child nodes to the run.
            switch (this.breakStyle.BreakType)
            {
                case BreakStyle.WbrType.Page:
                    builder.AddAttribute(new KeyValueEntry(PdfNamedAction.b("", 11), PdfNamedAction.b("", 11)));
                    break;
                case BreakStyle.WbrType.Column:
                    builder.AddAttribute(new KeyValueEntry(PdfNamedAction.b("", 11), PdfNamedAction.b("", 11)));
                    break;
                default:
                    run.AppendChild(ContentBuilder.ToNode(new ContentBuilder(PdfNamedAction.b("", 11))));
                    run.AppendChild(ContentBuilder.ToNode(new ContentBuilder(PdfNamedAction.b("", 11))));
                    break;
            }
        }

        if (this.symbol != null)
        {
            ContentBuilder symbolElement = new ContentBuilder(PdfNamedAction.b("", 11));
            run.AppendChild(ContentBuilder.ToNode(symbolElement));
            symbolElement.AddAttribute(new KeyValueEntry(PdfNamedAction.b("", 11), PdfNamedAction.b("", 11)));
            // The symbol's text goes into the run's text state, not into the symbol node that was
            // just appended.
            TextState symbolState = ContentBuilder.GetTextState(run);
            symbolState.Text = string.Concat(symbolState.Text, this.symbol.Text);
        }

        if (this.instructionText != null && this.instructionText.Length > 0)
        {
            ContentBuilder fieldElement = new ContentBuilder(PdfNamedAction.b("", 11));
            run.AppendChild(ContentBuilder.ToNode(fieldElement));
            fieldElement.AddAttribute(new KeyValueEntry(PdfNamedAction.b("", 11), PdfNamedAction.b("", 11)));
            // The instruction is written against the run, so its fallback text joins the run's
            // text and its nodes become siblings of the field node.
            this.WriteFieldInstruction(run, this.instructionText);
        }

        // The carriage-return and no-break-hyphen flags each append their text to the run's text
        // state; when both are set, the carriage return comes first.
        if (this.hasCarriageReturn)
        {
            TextState state = ContentBuilder.GetTextState(run);
            state.Text = string.Concat(state.Text, PdfNamedAction.b("", 11));
        }

        if (this.hasNoBreakHyphen)
        {
            TextState state = ContentBuilder.GetTextState(run);
            state.Text = string.Concat(state.Text, PdfNamedAction.b("", 11));
        }

        if (this.highlight != null)
        {
            this.highlight.Apply(run, document);
        }

        if (this.hasTab)
        {
            // Tabs always use a fixed leader and a width of 705, which WriteTab writes as 35.25.
            this.WriteTab(run, PdfNamedAction.b("", 11), 705);
        }

        // The vertical offset is read from the parent builder's attributes. Only the first
        // matching key counts; its value has a marker removed, is parsed with
        // NumberFormat2.Culture and is halved, so "12" gives 6. A value that does not parse throws
        // FormatException, and no match leaves the offset at 0.
        float offsetY = 0f;
        ActionEntry2[] attributes = builder.GetAttributes();
        for (int i = 0; i < attributes.Length; i++)
        {
            ActionEntry2 attribute = attributes[i];
            if (attribute.Key == PdfNamedAction.b("", 11))
            {
                offsetY = float.Parse(attribute.Value.Replace(PdfNamedAction.b("", 11), ""), NumberFormat2.Culture) / 2f;
                break;
            }
        }

        // Children are rendered under the parent builder, not under the run node, in list order.
        foreach (ChildElement2 child in this.children)
        {
            ContentBuilder target = builder;
            RectangleF bounds = child.Bounds;
            // A child with empty bounds renders straight into the parent. Otherwise it is wrapped
            // in a positioned node whose left is X/20 and whose top is Y/20 plus the offset, so
            // bounds of (1440, 200) with an offset of 6 give a left of 72 and a top of 16.
            if (!bounds.IsEmpty)
            {
                ContentBuilder wrapper = new ContentBuilder(PdfNamedAction.b("", 11));
                KeyValueEntry left = new KeyValueEntry(PdfNamedAction.b("", 11), NumberFormat2.Format(child.Bounds.X / 20f));
                wrapper.AddAttribute(left);
                KeyValueEntry top = new KeyValueEntry(PdfNamedAction.b("", 11), NumberFormat2.Format(child.Bounds.Y / 20f + offsetY));
                wrapper.AddAttribute(top);
                wrapper.AddAttribute(new KeyValueEntry(PdfNamedAction.b("", 11), PdfNamedAction.b("", 11)));
                builder.AppendChild(ContentBuilder.ToNode(wrapper));
                ContentBuilder inner = new ContentBuilder(PdfNamedAction.b("", 11));
                wrapper.AppendChild(ContentBuilder.ToNode(inner));
                // The child renders into the inner node of the wrapper rather than into the
                // wrapper itself.
                target = inner;
            }
            child.Render(target, document);
        }
    }
    #endregion
}
