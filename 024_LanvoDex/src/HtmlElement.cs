/*
 * Turns one text run into a tree of output elements. AppendAttributes resolves the run's character
 * style and the paragraph's style through the context's style table and writes formatting entries.
 * RenderBody adds a text element to the given container, fills it with those attributes, any
 * break, font, content and spacing parts, and then lays out each child LayoutBox, wrapping boxes
 * that have non-empty bounds in a positioned element. The fields are set through the properties
 * before RenderBody runs, and GetNamedValues exposes the same fields as a flat list of named
 * items.
 */
using System.Collections;
using System.Drawing;

/// <summary>
/// Holds the formatting, content and child boxes of one run. Most members are plain field
/// accessors, and the rendering methods read the fields directly rather than through the
/// properties.
/// </summary>
internal class HtmlElement : PropertyBase
{
    private HtmlStyle style;
    private BreakOptions breakOptions;
    private FontSettings fontSettings;
    private string id;
    private string content;
    private string title;
    /// <summary>
    /// hasPrefix and hasSuffix each add one fixed label text to the text element in RenderBody.
    /// isAbsolute through isTitled and isRendered are only read by GetNamedValues.
    /// </summary>
    private bool hasPrefix;
    private bool hasSuffix;
    private bool isAbsolute;
    private bool isLinked;
    private bool isSized;
    private bool isHeading;
    private bool isTitled;
    /// <summary>
    /// If either separator field or background is non-null, RenderBody returns at once and writes
    /// nothing for this element.
    /// </summary>
    private FootnoteSeparators headerSeparators;
    private FootnoteSeparators footerSeparators;
    private CaptionedTarget listRenderer;
    private bool isRendered;
    private bool visible;
    private bool noWrap;
    private BackgroundInfo background;
    /// <summary>
    /// Both GetNamedValues and RenderBody cast every entry to LayoutBox, so adding an object of any
    /// other type makes them throw InvalidCastException. Setting Children to null makes their
    /// foreach loops throw.
    /// </summary>
    private ArrayList children = new ArrayList();
    internal HtmlElement()
    {
    }
    public bool Visible
    {
        get
        {
            return visible;
        }
        set
        {
            visible = value;
        }
    }
    public HtmlStyle Style
    {
        get
        {
            return style;
        }
        set
        {
            style = value;
        }
    }
    public BreakOptions BreakOptions
    {
        get
        {
            return breakOptions;
        }
        set
        {
            breakOptions = value;
        }
    }
    public FontSettings FontSettings
    {
        get
        {
            return fontSettings;
        }
        set
        {
            fontSettings = value;
        }
    }
    public string Id
    {
        get
        {
            return id;
        }
        set
        {
            id = value;
        }
    }
    public string Content
    {
        get
        {
            return content;
        }
        set
        {
            content = value;
        }
    }
    public string Title
    {
        get
        {
            return title;
        }
        set
        {
            title = value;
        }
    }
    public CaptionedTarget ListRenderer
    {
        get
        {
            return listRenderer;
        }
        set
        {
            listRenderer = value;
        }
    }
    public bool NoWrap
    {
        get
        {
            return noWrap;
        }
        set
        {
            noWrap = value;
        }
    }
    public BackgroundInfo Background
    {
        get
        {
            return background;
        }
        set
        {
            background = value;
        }
    }
    public ArrayList Children
    {
        get
        {
            return children;
        }
        set
        {
            children = value;
        }
    }
    /// <summary>
    /// Returns an empty array on every call and ignores the children list; the children are reached
    /// through Children and GetNamedValues instead.
    /// </summary>
    public ChildNode[] GetChildNodes()
    {
        return new ChildNode[0];
    }
    /// <summary>
    /// Adds one item per field in declaration order, then one item per child. All of them use the
    /// same name constant. Content is not included, so an element with two children gives 19 + 2 =
    /// 21 items.
    /// </summary>
    public NamedActionItem[] GetNamedValues()
    {
        ArrayList settings = new ArrayList();
        settings.Add(new NamedActionItem(HJMCUTHGSL.SGUTKVJYAO, style));
        settings.Add(new NamedActionItem(HJMCUTHGSL.SGUTKVJYAO, breakOptions));
        settings.Add(new NamedActionItem(HJMCUTHGSL.SGUTKVJYAO, fontSettings));
        settings.Add(new NamedActionItem(HJMCUTHGSL.SGUTKVJYAO, id));
        settings.Add(new NamedActionItem(HJMCUTHGSL.SGUTKVJYAO, title));
        settings.Add(new NamedActionItem(HJMCUTHGSL.SGUTKVJYAO, hasPrefix));
        settings.Add(new NamedActionItem(HJMCUTHGSL.SGUTKVJYAO, hasSuffix));
        settings.Add(new NamedActionItem(HJMCUTHGSL.SGUTKVJYAO, isAbsolute));
        settings.Add(new NamedActionItem(HJMCUTHGSL.SGUTKVJYAO, isLinked));
        settings.Add(new NamedActionItem(HJMCUTHGSL.SGUTKVJYAO, isSized));
        settings.Add(new NamedActionItem(HJMCUTHGSL.SGUTKVJYAO, isHeading));
        settings.Add(new NamedActionItem(HJMCUTHGSL.SGUTKVJYAO, isTitled));
        settings.Add(new NamedActionItem(HJMCUTHGSL.SGUTKVJYAO, headerSeparators));
        settings.Add(new NamedActionItem(HJMCUTHGSL.SGUTKVJYAO, footerSeparators));
        settings.Add(new NamedActionItem(HJMCUTHGSL.SGUTKVJYAO, listRenderer));
        settings.Add(new NamedActionItem(HJMCUTHGSL.SGUTKVJYAO, isRendered));
        settings.Add(new NamedActionItem(HJMCUTHGSL.SGUTKVJYAO, visible));
        settings.Add(new NamedActionItem(HJMCUTHGSL.SGUTKVJYAO, noWrap));
        settings.Add(new NamedActionItem(HJMCUTHGSL.SGUTKVJYAO, background));

        foreach (LayoutBox field in children)
        {
            settings.Add(new NamedActionItem(HJMCUTHGSL.SGUTKVJYAO, field));
        }
        // ToArray with a type argument produces a typed NamedActionItem[], which makes the cast
        // valid.
        return (NamedActionItem[])settings.ToArray(typeof(NamedActionItem));
    }
    /// <summary>
    /// Writes the run's formatting onto container. A style is taken from the run only when its
    /// table entry is a character style, and from the paragraph only when the entry is a paragraph
    /// style. Lookups that miss or have the wrong kind leave the local variable null, and the
    /// matching checks below are then skipped.
    /// </summary>
    internal void AppendAttributes(ElementContainer2 container, RenderContext context, ParagraphBlock paragraph)
    {
        HtmlStyle charStyle = null;
        if ((style != null) && (style.Style() != null))
        {
            // The as-cast yields null when the table entry is not a CharacterStyle, so a wrong
            // entry type is skipped instead of throwing.
            CharacterStyle runStyle = context.ubn[style.Style().ygj] as CharacterStyle;
            if (runStyle != null && runStyle.aofv() == CharacterStyle.WstyleKindValue.Character)
            {
                charStyle = runStyle.aoft();
            }
        }
        HtmlStyle paragraphStyle = null;
        if ((paragraph.Properties() != null) && (paragraph.Properties().yhx() != null))
        {
            CharacterStyle baseStyle = context.ubn[paragraph.Properties().yhx().ygj] as CharacterStyle;
            if (baseStyle != null && baseStyle.aofv() == CharacterStyle.WstyleKindValue.Paragraph)
            {
                paragraphStyle = baseStyle.aoft();
            }
        }
        // Called once, before any entry is written for this run.
        context.ubj();
        // Each on/off property follows the same rule. It is written when the run style sets it,
        // except when the paragraph style also sets it and the run value is false. For example, a
        // run with Bold false under a paragraph style with Bold gives no entry. The same run under
        // a paragraph style without Bold writes "false", and a run with Bold true always writes
        // "true".
        if (charStyle != null && charStyle.Bold() != null &&
            !(paragraphStyle != null && paragraphStyle.Bold() != null && !charStyle.Bold().aogp))
        {
            container.AddDrawing(new PdfEntry(HJMCUTHGSL.ZHNDTFSWFQ,
                charStyle.Bold().aogp ? "true" : "false"));
        }
        if (charStyle != null && charStyle.Italic() != null &&
            !(paragraphStyle != null && paragraphStyle.Italic() != null && !charStyle.Italic().aogp))
        {
            container.AddDrawing(new PdfEntry(HJMCUTHGSL.ZHNDTFSWFQ,
                charStyle.Italic().aogp ? "true" : "false"));
        }
        if (charStyle != null && charStyle.Strike() != null &&
            !(paragraphStyle != null && paragraphStyle.Strike() != null && !charStyle.Strike().aogp))
        {
            container.AddDrawing(new PdfEntry(HJMCUTHGSL.ZHNDTFSWFQ,
                charStyle.Strike().aogp ? "true" : "false"));
        }
        if (charStyle != null && charStyle.Outline() != null &&
            !(paragraphStyle != null && paragraphStyle.Outline() != null && !charStyle.Outline().aogp))
        {
            container.AddDrawing(new PdfEntry(HJMCUTHGSL.ZHNDTFSWFQ,
                charStyle.Outline().aogp ? "true" : "false"));
        }
        if (charStyle != null && charStyle.Shadow() != null &&
            !(paragraphStyle != null && paragraphStyle.Shadow() != null && !charStyle.Shadow().aogp))
        {
            container.AddDrawing(new PdfEntry(HJMCUTHGSL.ZHNDTFSWFQ,
                charStyle.Shadow().aogp ? "true" : "false"));
        }
        if (charStyle != null && charStyle.Emboss() != null &&
            !(paragraphStyle != null && paragraphStyle.Emboss() != null && !charStyle.Emboss().aogp))
        {
            container.AddDrawing(new PdfEntry(HJMCUTHGSL.ZHNDTFSWFQ,
                charStyle.Emboss().aogp ? "true" : "false"));
        }
        // The list table value writes its own entries into the container using the context.
        if (charStyle != null && charStyle.ListTableValue() != null)
        {
            charStyle.ListTableValue().ammw(container, context);
        }
        if (charStyle != null && charStyle.Color() != null)
        {
            container.AddDrawing(new PdfEntry(HJMCUTHGSL.ZHNDTFSWFQ, "Color(" +
                charStyle.Color().__n5feceb66ffc86f38d952786c()));
        }
        if (charStyle != null && charStyle.HighlightValue() != null)
        {
            container.AddDrawing(new PdfEntry(HJMCUTHGSL.ZHNDTFSWFQ,
                NumberFormatter.FormatIntegerWithSuffix(charStyle.HighlightValue().aogb)));
        }
        // The stored size is halved before writing, so a stored 24 is written as 12.
        if (charStyle != null && charStyle.FontSize() != null)
        {
            container.AddDrawing(new PdfEntry(HJMCUTHGSL.ZHNDTFSWFQ,
                (charStyle.FontSize().imu() / 2).ToString()));
        }
        // Kerning is halved as a float, so a stored 3 is written as 1.5 with the formatter's
        // suffix.
        if (charStyle != null && charStyle.Kerning() != null)
        {
            container.AddDrawing(new PdfEntry(HJMCUTHGSL.ZHNDTFSWFQ,
                NumberFormatter.FormatDecimalWithSuffix(charStyle.Kerning().aaau / 2f)));
        }
        // NullValue writes nothing. None writes "none", and every other underline value is written
        // as "single".
        if (charStyle != null && charStyle.Underline() != null &&
            charStyle.Underline().Style != Underline2.WunderlineValues.NullValue)
        {
            container.AddDrawing(new PdfEntry(HJMCUTHGSL.ZHNDTFSWFQ,
                charStyle.Underline().Style == Underline2.WunderlineValues.None ? "none" :
                "single"));
        }
        // Border, shading and language each add their own entries to the container instead of
        // going through a single PdfEntry here.
        if (charStyle != null && charStyle.Border() != null)
            charStyle.Border().apxe(container);
        if (charStyle != null && charStyle.Shading() != null)
            charStyle.Shading().aenv(container);
        if (charStyle != null && charStyle.Language() != null)
            charStyle.Language().__n5feceb66ffc86f38d952786c(container);
        if (charStyle != null && charStyle.Hidden() != null)
        {
            container.AddDrawing(new PdfEntry(HJMCUTHGSL.ZHNDTFSWFQ,
                charStyle.Hidden().aogz));
        }
        // The highlight's style id is mapped through context.ubh before it is written.
        if (charStyle != null && charStyle.Highlight() != null)
        {
            container.AddDrawing(new PdfEntry(HJMCUTHGSL.ZHNDTFSWFQ, context.ubh.wdd(
                charStyle.Highlight().ygj)));
        }
        // The element's own style writes last, after every entry taken from the run style. This
        // runs even when no character style was resolved.
        if (style != null)
        {
            style.WriteActions(container, context);
        }
    }
    /// <summary>
    /// Leading spaces are trimmed, then the prefixes are tested in order and only the first match
    /// acts. The fourth prefix drops the text entirely. Text that matches no prefix is appended to
    /// the label of the container's parser.
    /// </summary>
    internal void ApplyCssText(ElementContainer2 container, string text)
    {
        text = text.TrimStart(' ');
        if (text.StartsWith(HJMCUTHGSL.XEBGOXDXAZ))
        {
            container.AddParser(ElementContainer2.Parser(new ElementContainer2(HJMCUTHGSL.SOHWVHXVIC)));
        }
        else if (text.StartsWith(HJMCUTHGSL.FVRPHYOBAZ))
        {
            // Each call takes a fresh id from TagTreeBuilder, so two matching texts get two
            // different ids.
            ElementContainer2 rangeElement = new ElementContainer2(HJMCUTHGSL.SOHWVHXVIC);
            rangeElement.AddDrawing(new PdfEntry(HJMCUTHGSL.SOHWVHXVIC,
                TagTreeBuilder.AllocateId().ToString()));
            container.AddParser(ElementContainer2.Parser(rangeElement));
        }
        else if (text.StartsWith(HJMCUTHGSL.AEMEVOQXGR))
        {
            ElementContainer2 linkElement = new ElementContainer2(HJMCUTHGSL.DSHNJBNBPW);
            container.AddParser(ElementContainer2.Parser(linkElement));
            PdfEntry linkEntry;
            linkEntry = new PdfEntry(HJMCUTHGSL.DSHNJBNBPW);
            linkElement.AddDrawing(linkEntry);
            string str;
            // The first three characters are skipped and the rest is cut at the first "/". For
            // example, a three-character prefix followed by "target/more" sets "target", and a
            // remainder with no "/" is used whole.
            str = text.Substring(3);
            int idxOf;
            idxOf = str.IndexOf("/");
            if (idxOf == -1)
            {
                linkEntry.agof(str);
            }
            else
            {
                linkEntry.agof(str.Substring(0,idxOf));
            }
        }
        else if (text.StartsWith(HJMCUTHGSL.ATAEXSPFBY))
        {
            return;
        }
        else
        {
            StyleParser parser = ElementContainer2.Parser(container);
            parser.Label += text;
        }
    }
    /// <summary>
    /// Adds a spacing child to container. The width is divided by 20 before formatting, so 705
    /// becomes 35.25. The kind then selects one of two label texts for the child's parser.
    /// </summary>
    internal void AppendSpacing(ElementContainer2 container, string kind, int width)
    {
        ElementContainer2 spacingElement = new ElementContainer2(LPEGUIIUCP.NYLXEYLNJD);
        container.AddParser(ElementContainer2.Parser(spacingElement));
        spacingElement.AddDrawing(new PdfEntry(LPEGUIIUCP.NYLXEYLNJD, LPEGUIIUCP.NYLXEYLNJD));
        spacingElement.AddDrawing(new PdfEntry(LPEGUIIUCP.NYLXEYLNJD, NumberFormatter.FormatDecimalWithSuffix(
            width / 20.0f)));
        switch (kind)
        {
            case LPEGUIIUCP.DWYBDOZVGT:
                {
                    StyleParser parser = ElementContainer2.Parser(spacingElement);
                    parser.Label += LPEGUIIUCP.DWYBDOZVGT;
                    return;
                }
            case LPEGUIIUCP.EISVPKVWHE:
                {
                    StyleParser parser = ElementContainer2.Parser(spacingElement);
                    parser.Label += LPEGUIIUCP.KMMLZENEPN;
                    return;
                }
            // "\\t" is the two characters backslash and t, not a tab, so only that literal text
            // reaches this case. A null or unmatched kind falls to the default.
            case "\\t":
            {
                StyleParser parser = ElementContainer2.Parser(spacingElement);
                parser.Label += LPEGUIIUCP.DWYBDOZVGT;
                return;
            }
            default:
            {
                StyleParser parser = ElementContainer2.Parser(spacingElement);
                parser.Label += LPEGUIIUCP.KMMLZENEPN;
                return;
            }
        }
    }
    /// <summary>
    /// Builds this run's output inside container. The text element is added first and gets the
    /// attributes, break, font, content, prefix, suffix, list and spacing parts. Child boxes are
    /// then placed directly in container, not in the text element.
    /// </summary>
    internal void RenderBody(ElementContainer2 container, RenderContext context, ParagraphBlock paragraph)
    {
        if (headerSeparators != null || footerSeparators != null || background != null)
        {
            return;
        }
        ElementContainer2 textElement = new ElementContainer2(SDUMVYTLQJ.XGWUYJXRK);
        container.AddParser(ElementContainer2.Parser(textElement));
        AppendAttributes(textElement, context, paragraph);
        if (breakOptions != null)
        {
            BreakOptions.WbrType breakType = breakOptions.assh();
            switch (breakType)
            {
                // Page and column breaks add an entry to the outer container rather than to the
                // text element. Every other break kind adds two empty child elements to the text
                // element.
                case BreakOptions.WbrType.Page:
                    container.AddDrawing(new PdfEntry(SDUMVYTLQJ.XGWUYJXRK, SDUMVYTLQJ.XGWUYJXRK));
                    break;
                case BreakOptions.WbrType.Column:
                    container.AddDrawing(new PdfEntry(SDUMVYTLQJ.XGWUYJXRK, SDUMVYTLQJ.XGWUYJXRK));
                    break;
                default:
                    textElement.AddParser(ElementContainer2.Parser(new ElementContainer2(SDUMVYTLQJ.XGWUYJXRK)));
                    textElement.AddParser(ElementContainer2.Parser(new ElementContainer2(SDUMVYTLQJ.XGWUYJXRK)));
                    break;
            }
        }
        if (fontSettings != null)
        {
            ElementContainer2 fontElement = new ElementContainer2(SDUMVYTLQJ.XGWUYJXRK);
            textElement.AddParser(ElementContainer2.Parser(fontElement));
            fontElement.AddDrawing(new PdfEntry(SDUMVYTLQJ.XGWUYJXRK,
                SDUMVYTLQJ.XGWUYJXRK));
            // The label text from the font settings goes onto the text element's parser, not onto
            // the font child added just above.
            StyleParser parser = ElementContainer2.Parser(textElement);
            parser.Label += fontSettings.apve();
        }
        // Null or empty content adds nothing. Otherwise the content child is added before
        // ApplyCssText runs on the text element.
        if ((content != null) && (content.Length > 0))
        {
            ElementContainer2 contentElement = new ElementContainer2(SDUMVYTLQJ.XGWUYJXRK);
            textElement.AddParser(ElementContainer2.Parser(contentElement));
            contentElement.AddDrawing(new PdfEntry(SDUMVYTLQJ.XGWUYJXRK,
                SDUMVYTLQJ.XGWUYJXRK));
            ApplyCssText(textElement, content);
        }
        if (hasPrefix)
        {
            StyleParser parser = ElementContainer2.Parser(textElement);
            parser.Label += SDUMVYTLQJ.XGWUYJXRK;
        }
        if (hasSuffix)
        {
            StyleParser parser = ElementContainer2.Parser(textElement);
            parser.Label += SDUMVYTLQJ.XGWUYJXRK;
        }
        if (listRenderer != null)
        {
            listRenderer.Render(textElement, context);
        }
        if (noWrap)
        {
            // The fixed width 705 becomes 35.25 inside AppendSpacing.
            AppendSpacing(textElement, SDUMVYTLQJ.XGWUYJXRK, 705);
        }
        // Stays 0 unless the container already holds a node whose agof() matches the constant.
        float offsetY = 0.0f;
        // The scan runs after the text element was added, so it sees the container's nodes as they
        // stand at this point.
        ChildNode[] nodes = container.__n5feceb66ffc86f38d952786c();
        for (int i = 0; i < nodes.Length; i++)
        {
            if (nodes[i].agof() == HJMCUTHGSL.NNLKNWWKOH)
            {
                // Only the first matching node counts. The constant is removed from its value, the
                // rest is parsed with the NumberFormatter.amml format provider and then halved, so
                // a parsed 6 gives an offset of 3. A value that is not a number makes float.Parse
                // throw FormatException.
                offsetY = float.Parse(nodes[i].agog().Replace(HJMCUTHGSL.NNLKNWWKOH, ""),
                    NumberFormatter.amml) / 2;
                break;
            }
        }
        foreach (LayoutBox box in children)
        {
            ElementContainer2 target = container;
            RectangleF bounds = box.nyj();
            // A box with empty bounds is rendered straight into container. Any other box gets a
            // wrapper positioned from its bounds, plus an inner element it renders into.
            if (!bounds.IsEmpty)
            {
                ElementContainer2 boxElement = new ElementContainer2(SDUMVYTLQJ.XGWUYJXRK);
                // Coordinates are divided by 20, and only the top also gets offsetY. For example,
                // X 1440, Y 200 and an offset of 3 give 72 and 13.
                PdfEntry left = new PdfEntry(SDUMVYTLQJ.XGWUYJXRK, NumberFormatter.FormatDecimalWithSuffix(
                    box.nyj().X / 20.0f));
                boxElement.AddDrawing(left);
                PdfEntry top = new PdfEntry(SDUMVYTLQJ.XGWUYJXRK, NumberFormatter.FormatDecimalWithSuffix(
                    box.nyj().Y / 20.0f + offsetY));
                boxElement.AddDrawing(top);
                boxElement.AddDrawing(new PdfEntry(SDUMVYTLQJ.XGWUYJXRK,
                    SDUMVYTLQJ.XGWUYJXRK));
                container.AddParser(ElementContainer2.Parser(boxElement));
                ElementContainer2 innerElement = new ElementContainer2(SDUMVYTLQJ.XGWUYJXRK);
                boxElement.AddParser(ElementContainer2.Parser(innerElement));
                target = innerElement;
            }
            // The box renders into either the inner wrapper element or the container itself, as
            // chosen above.
            box.nyi(target, context);
        }
    }
}
