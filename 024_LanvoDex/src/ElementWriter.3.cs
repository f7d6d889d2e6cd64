using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

internal class ElementWriter : PropertyBase2
{
    private RunFormatter style = null;
    private BreakInfo pageBreak = null;
    private TextContent text = null;
    private string caption;
    private string valueText = null;
    private string name = null;
    private bool isDataSync;
    private bool isDfn;
    private bool isEmph;
    private bool isKeyboard;
    private bool isRuby;
    private bool isSample;
    private bool isVariable;
    private FootnoteSeparatorSettings separator = null;
    private FootnoteSeparatorSettings continuationSeparator = null;
    private ImageData2 picture = null;
    private bool resetLine = false;
    private bool isOpen;
    private bool isDefault;
    private Annotation note = null;
    /// <summary>
    /// Holds Block items: GetEntries and WriteBody both cast each entry to Block in their foreach
    /// loops, so adding any other type makes them throw InvalidCastException, and setting Children
    /// to null makes both loops throw.
    /// </summary>
    private ArrayList children = new ArrayList();

    public bool IsOpen
    {
        get { return this.isOpen; }
        set { this.isOpen = value; }
    }

    internal ElementWriter()
    {
    }

    public RunFormatter Style
    {
        get { return this.style; }
        set { this.style = value; }
    }

    public BreakInfo PageBreak
    {
        get { return this.pageBreak; }
        set { this.pageBreak = value; }
    }

    public TextContent Text
    {
        get { return this.text; }
        set { this.text = value; }
    }

    public string Caption
    {
        get { return this.caption; }
        set { this.caption = value; }
    }

    public string Value
    {
        get { return this.valueText; }
        set { this.valueText = value; }
    }

    public string Name
    {
        get { return this.name; }
        set { this.name = value; }
    }

    public ImageData2 Picture
    {
        get { return this.picture; }
        set { this.picture = value; }
    }

    public bool IsDefault
    {
        get { return this.isDefault; }
        set { this.isDefault = value; }
    }

    public Annotation Note
    {
        get { return this.note; }
        set { this.note = value; }
    }

    public ArrayList Children
    {
        get { return this.children; }
        set { this.children = value; }
    }

    /// <summary>
    /// Returns a new empty array on every call, so this type reports no attributes of its own;
    /// everything it exposes goes through GetEntries.
    /// </summary>
    public ActionInfo[] GetAttributes()
    {
        return new ActionInfo[0];
    }

    /// <summary>
    /// Builds a fixed list of 19 named entries in a set order, one per field, followed by one
    /// "TextStyle" entry per child block in list order; with three children the array holds 22
    /// entries.
    /// </summary>
    public ActionEntry[] GetEntries()
    {
        List<ActionEntry> list = new List<ActionEntry>();
        list.Add(new ActionEntry("Destination", this.style));
        list.Add(new ActionEntry("DisplayTitle", this.pageBreak));
        list.Add(new ActionEntry("EmailContent", this.text));
        list.Add(new ActionEntry("EndQuote", this.caption));
        list.Add(new ActionEntry("IsCitation", this.name));
        list.Add(new ActionEntry("IsDataSync", this.isDataSync));
        list.Add(new ActionEntry("IsDfn", this.isDfn));
        list.Add(new ActionEntry("IsEmph", this.isEmph));
        list.Add(new ActionEntry("IsKeyboard", this.isKeyboard));
        list.Add(new ActionEntry("IsRuby", this.isRuby));
        list.Add(new ActionEntry("IsSample", this.isSample));
        list.Add(new ActionEntry("IsVariable", this.isVariable));
        list.Add(new ActionEntry("LinkColor", this.separator));
        list.Add(new ActionEntry("PreserveText", this.continuationSeparator));
        list.Add(new ActionEntry("RelativeSpan", this.picture));
        list.Add(new ActionEntry("ResetLine", this.resetLine));
        list.Add(new ActionEntry("WideBreak", this.isOpen));
        list.Add(new ActionEntry("WideBreakOld", this.isDefault));
        list.Add(new ActionEntry("WidthFixed", this.note));
        foreach (Block block in children)
        {
            list.Add(new ActionEntry("TextStyle", block));
        }
        return list.ToArray();
    }

    /// <summary>
    /// Resolves the character style named by Style and the paragraph's own style through the
    /// context's style table, then writes toggle, size, colour and other run attributes onto the
    /// element, and finally the run's direct actions.
    /// </summary>
    internal void WriteStyleAttributes(PropertyWriter element, DocumentContext2 context, ParagraphWriter paragraph)
    {
        RunFormatter characterFormat = null;
        // The "as" cast yields null when the table entry is not a FormatInfo, and a style of the
        // wrong kind is also ignored, so characterFormat stays null and every style-derived write
        // below is skipped.
        if (style != null && style.Style != null)
        {
            FormatInfo characterStyle = context.GetStyleTable()[style.Style.GetValue()] as FormatInfo;
            if (characterStyle != null && characterStyle.GetKind() == FormatInfo.WstyleKindValue.Character)
            {
                characterFormat = characterStyle.GetRunFormatter();
            }
        }
        // The paragraph's run formatting is looked up only to decide whether a character toggle
        // overrides it; none of its own values are written here.
        RunFormatter paragraphFormat = null;
        if (paragraph.Content != null && paragraph.Content.GetStyle() != null)
        {
            FormatInfo paragraphStyle = context.GetStyleTable()[paragraph.Content.GetStyle().GetValue()] as FormatInfo;
            if (paragraphStyle != null && paragraphStyle.GetKind() == FormatInfo.WstyleKindValue.Paragraph)
            {
                paragraphFormat = paragraphStyle.GetRunFormatter();
            }
        }
        context.Refresh();
        // A toggle is written when the character style sets it and either the paragraph style
        // leaves it unset or the toggle is on; for example, bold off in the character style under
        // a paragraph style that sets bold writes nothing, so an explicit "off" is dropped there.
        if (characterFormat != null && characterFormat.Bold != null && (paragraphFormat == null || paragraphFormat.Bold == null || characterFormat.Bold.IsOn()))
        {
            // An on toggle writes "0" and an off toggle writes "FFFFFF"; the same pair is used for
            // each of the six toggles below.
            element.Add(new ActionEntry2("alink", characterFormat.Bold.IsOn() ? "0" : "FFFFFF"));
        }
        if (characterFormat != null && characterFormat.Italic != null && (paragraphFormat == null || paragraphFormat.Italic == null || characterFormat.Italic.IsOn()))
        {
            element.Add(new ActionEntry2("bgcolor", characterFormat.Italic.IsOn() ? "0" : "FFFFFF"));
        }
        if (characterFormat != null && characterFormat.AllCaps != null && (paragraphFormat == null || paragraphFormat.AllCaps == null || characterFormat.AllCaps.IsOn()))
        {
            element.Add(new ActionEntry2("link", characterFormat.AllCaps.IsOn() ? "0" : "FFFFFF"));
        }
        if (characterFormat != null && characterFormat.SmallCaps != null && (paragraphFormat == null || paragraphFormat.SmallCaps == null || characterFormat.SmallCaps.IsOn()))
        {
            element.Add(new ActionEntry2("text", characterFormat.SmallCaps.IsOn() ? "0" : "FFFFFF"));
        }
        if (characterFormat != null && characterFormat.Strike != null && (paragraphFormat == null || paragraphFormat.Strike == null || characterFormat.Strike.IsOn()))
        {
            element.Add(new ActionEntry2("vlink", characterFormat.Strike.IsOn() ? "0" : "FFFFFF"));
        }
        if (characterFormat != null && characterFormat.DoubleStrike != null && (paragraphFormat == null || paragraphFormat.DoubleStrike == null || characterFormat.DoubleStrike.IsOn()))
        {
            element.Add(new ActionEntry2("język", characterFormat.DoubleStrike.IsOn() ? "0" : "FFFFFF"));
        }
        // Nested run properties write their own entries onto the same element, after the toggles
        // and before colour and sizes.
        if (characterFormat != null && characterFormat.RunProperties != null)
        {
            characterFormat.RunProperties.Write(element, context);
        }
        if (characterFormat != null && characterFormat.Color != null)
        {
            element.Add(new ActionEntry2("style", "background-image: url('" + characterFormat.Color.GetText()));
        }
        if (characterFormat != null && characterFormat.Spacing != null)
        {
            element.Add(new ActionEntry2("style", NumberFormatter.Format(characterFormat.Spacing.GetValue())));
        }
        // Halves the stored size; whether a fraction is kept depends on the type GetValue returns,
        // unlike the float division used for the half-point size below.
        if (characterFormat != null && characterFormat.FontSize != null)
        {
            element.Add(new ActionEntry2("style", (characterFormat.FontSize.GetValue() / 2).ToString()));
        }
        if (characterFormat != null && characterFormat.FontSizeHalfPoints != null)
        {
            // Divides by 2f so odd values keep their half, for example 21 becomes 10.5 before
            // formatting.
            element.Add(new ActionEntry2("style", NumberFormatter.Format(characterFormat.FontSizeHalfPoints.GetValue() / 2f)));
        }
        // The null underline value writes nothing; the None value writes "text-decoration: none;"
        // and any other value writes underline.
        if (characterFormat != null && characterFormat.Underline != null && characterFormat.Underline.GetValue() != UnderlineStyle.WunderlineValues.NullValue)
        {
            element.Add(new ActionEntry2("style", characterFormat.Underline.GetValue() == UnderlineStyle.WunderlineValues.None ? "text-decoration: none;" : "text-decoration: underline;"));
        }
        if (characterFormat != null && characterFormat.Highlight != null)
        {
            characterFormat.Highlight.Write(element);
        }
        if (characterFormat != null && characterFormat.Shading != null)
        {
            characterFormat.Shading.Write(element);
        }
        if (characterFormat != null && characterFormat.VerticalAlign != null)
        {
            characterFormat.VerticalAlign.Write(element);
        }
        if (characterFormat != null && characterFormat.StyleSheet != null)
        {
            element.Add(new ActionEntry2("dir", characterFormat.StyleSheet.GetValue()));
        }
        if (characterFormat != null && characterFormat.Tabs != null)
        {
            // The tab value is used as a key into the context's language table, and the name it
            // returns becomes the attribute value.
            element.Add(new ActionEntry2("lang", context.GetLanguageTable().GetName(characterFormat.Tabs.GetValue())));
        }
        // Runs last, so the run's own actions are added after everything derived from the
        // character style.
        if (style != null)
        {
            style.WriteRunActions(element, context);
        }
    }

    /// <summary>
    /// Interprets a value string by its leading prefix after trimming leading spaces: three
    /// prefixes add a child node and stop, one is dropped, and any other text is appended to the
    /// element's text node.
    /// </summary>
    internal void ParseText(PropertyWriter element, string content)
    {
        content = content.TrimStart(' ');
        // Prefixes are tested in order, so "1002" matches this branch first and never reaches the
        // later checks; a null content throws at TrimStart, and WriteBody only passes non-empty
        // strings.
        if (content.StartsWith("100"))
        {
            element.Add(PropertyWriter.ToNode(new PropertyWriter("100")));
            return;
        }
        if (content.StartsWith("2001"))
        {
            PropertyWriter counter = new PropertyWriter("400");
            // Each "2001" value takes the next number from SequenceCounter, so repeated values
            // receive successive numbers.
            counter.Add(new ActionEntry2("600", SequenceCounter.Next().ToString()));
            element.Add(PropertyWriter.ToNode(counter));
            return;
        }
        if (content.StartsWith("500"))
        {
            PropertyWriter link = new PropertyWriter("118");
            element.Add(PropertyWriter.ToNode(link));
            ActionEntry2 target = new ActionEntry2("560");
            link.Add(target);
            // Drops the three-character prefix and keeps text up to the first "?"; for example
            // "500abc?x" gives "abc", and "500abc" gives "abc".
            string rest = content.Substring(3);
            int index = rest.IndexOf("?");
            if (index == -1)
            {
                target.Value = rest;
            }
            else
            {
                target.Value = rest.Substring(0, index);
            }
            return;
        }
        // Content with this prefix is discarded and writes nothing.
        if (content.StartsWith("102"))
        {
            return;
        }
        TextNode2 node = PropertyWriter.ToNode(element);
        node.Value = node.Value + content;
    }

    /// <summary>
    /// Adds an indent child to the element whose value is amount divided by 20; WriteBody passes
    /// 705, giving 35.25, then appends text to the child chosen by kind.
    /// </summary>
    internal void WriteIndent(PropertyWriter element, string kind, int amount)
    {
        PropertyWriter indent = new PropertyWriter("?");
        element.Add(PropertyWriter.ToNode(indent));
        indent.Add(new ActionEntry2("?", "?"));
        indent.Add(new ActionEntry2("?", NumberFormatter.Format(amount / 20f)));
        TextNode2 node = PropertyWriter.ToNode(indent);
        if (kind == "?")
        {
            node.Value = node.Value + "?";
        }
        else if (kind == "?")
        {
            node.Value = node.Value + "?";
        }
        else if (kind == "?")
        {
            node.Value = node.Value + "?";
        }
        else
        {
            node.Value = node.Value + "?";
        }
    }

    /// <summary>
    /// Writes the run as a "110" child of element and fills it from this writer's fields in a fixed
    /// order: style attributes, break, text, value, flags, picture, indent, then child blocks.
    /// </summary>
    internal void WriteBody(PropertyWriter element, DocumentContext2 context, ParagraphWriter paragraph)
    {
        // A writer holding a separator, continuation separator or note writes nothing at all, not
        // even the run node.
        if (separator != null || continuationSeparator != null || note != null)
        {
            return;
        }
        PropertyWriter run = new PropertyWriter("110");
        element.Add(PropertyWriter.ToNode(run));
        WriteStyleAttributes(run, context, paragraph);
        if (pageBreak != null)
        {
            // The two break types handled here add an entry on the outer element instead of the
            // run; any other type adds two child nodes inside the run.
            BreakInfo.WbrType breakType = pageBreak.GetBreakType();
            switch (breakType)
            {
                case BreakInfo.WbrType.Page:
                    element.Add(new ActionEntry2("?", "?"));
                    break;
                case BreakInfo.WbrType.Column:
                    element.Add(new ActionEntry2("?", "?"));
                    break;
                default:
                    run.Add(PropertyWriter.ToNode(new PropertyWriter("?")));
                    run.Add(PropertyWriter.ToNode(new PropertyWriter("?")));
                    break;
            }
        }
        if (text != null)
        {
            PropertyWriter textElement = new PropertyWriter("?");
            run.Add(PropertyWriter.ToNode(textElement));
            textElement.Add(new ActionEntry2("?", "?"));
            // The text is appended to the run's own text node, not to the child element added just
            // above it.
            TextNode2 textNode = PropertyWriter.ToNode(run);
            textNode.Value = textNode.Value + text.GetText();
        }
        if (valueText != null && valueText.Length > 0)
        {
            PropertyWriter valueElement = new PropertyWriter("?");
            run.Add(PropertyWriter.ToNode(valueElement));
            valueElement.Add(new ActionEntry2("?", "?"));
            // The value is parsed into the run, so a prefixed value such as "500abc" turns into a
            // child node instead of plain text.
            ParseText(run, valueText);
        }
        if (isDataSync)
        {
            TextNode2 node = PropertyWriter.ToNode(run);
            node.Value = node.Value + "?";
        }
        if (isDfn)
        {
            TextNode2 node = PropertyWriter.ToNode(run);
            node.Value = node.Value + "?";
        }
        if (picture != null)
        {
            picture.Write(run, context);
        }
        if (isDefault)
        {
            WriteIndent(run, "?", 705);
        }
        // Offset stays 0 unless the element has an attribute targeting "118"; the first match is
        // parsed with "?" removed and halved, for example "24" gives 12, and a value float.Parse
        // cannot read throws FormatException.
        float offset = 0f;
        ActionInfo[] attributes = element.GetAttributes();
        for (int i = 0; i < attributes.Length; i++)
        {
            if (attributes[i].Target == "118")
            {
                offset = float.Parse(attributes[i].Value.Replace("?", ""), NumberFormatter.Culture) / 2f;
                break;
            }
        }
        // Blocks with empty bounds are written straight into element; others are wrapped in a
        // positioned frame and written into its content node.
        foreach (Block block in children)
        {
            PropertyWriter target = element;
            RectangleF bounds = block.GetBounds();
            if (!bounds.IsEmpty)
            {
                PropertyWriter frame = new PropertyWriter("120");
                // Both coordinates are divided by 20 and the top also adds offset; for example X
                // 1440 gives 72, and Y 2880 with offset 12 gives 144 + 12 = 156.
                ActionEntry2 left = new ActionEntry2("9500", NumberFormatter.Format(block.GetBounds().X / 20f));
                frame.Add(left);
                ActionEntry2 top = new ActionEntry2("9540", NumberFormatter.Format(block.GetBounds().Y / 20f + offset));
                frame.Add(top);
                frame.Add(new ActionEntry2("700", "700"));
                // The frame is attached to the outer element, a sibling of the run, and its
                // content node becomes the target for this block only.
                element.Add(PropertyWriter.ToNode(frame));
                PropertyWriter frameContent = new PropertyWriter("600");
                frame.Add(PropertyWriter.ToNode(frameContent));
                target = frameContent;
            }
            block.Write(target, context);
        }
    }
}
