/*
 * Wraps an HtmlElementWriter in a fluent API: every method forwards to the writer and returns the
 * same builder, so calls can be chained. Output is written in call order. A caller opens a tag,
 * sets its attributes, optionally opens a style block with WithStyle, adds entries with SetStyle,
 * ends the block with CloseStyle, and then closes the element. AddImage, AddObject and
 * AddImageWithZIndex follow this order themselves and close what they open. The plain Open methods
 * leave closing to the caller.
 */
using LanvoDex.Implementation.Exporting.PdfToHtml;
using LanvoDex.Implementation.Exporting.PdfToHtml.Html;
using System.Drawing;
using System.Text;

internal partial class HtmlBuilder
{
    /// <summary>
    /// The only state; every method writes through it, so the builder keeps no stack of open
    /// elements of its own.
    /// </summary>
    private HtmlElementWriter writer;

    public HtmlBuilder(HtmlElementWriter writer)
    {
        this.writer = writer;
    }

    public Encoding Encoding
    {
        get {
            // Read from the underlying writer's settings on every access rather than cached.
            return this.writer.GetWriter().Settings.Encoding;
        }
    }

    public HtmlBuilder OpenTag(LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlElementTag tag)
    {
        this.writer.StartElement(tag);
        return this;
    }

    /// <summary>
    /// Passes a value along with the tag to StartElement; OpenHtml uses this, while the other Open
    /// methods use OpenTag with no value.
    /// </summary>
    public HtmlBuilder OpenTagWithValue(LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlElementTag tag, string value)
    {
        this.writer.StartElement(tag, value);
        return this;
    }

    public HtmlBuilder EndElement()
    {
        this.writer.EndElement();
        return this;
    }

    /// <summary>
    /// Unlike EndElement, this calls FullEndElement on the writer; WriteTitle uses it to close the
    /// title element.
    /// </summary>
    public HtmlBuilder EndTag()
    {
        this.writer.FullEndElement();
        return this;
    }

    /// <summary>
    /// Forwarded unchanged; the helpers here call it right after OpenTag and before any style
    /// block.
    /// </summary>
    public HtmlBuilder SetAttribute(LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlElement attribute, string value)
    {
        this.writer.WriteAttribute(attribute, value);
        return this;
    }

    /// <summary>
    /// Starts a style block that SetStyle entries go into; the helpers end it with CloseStyle
    /// before they close the element.
    /// </summary>
    public HtmlBuilder WithStyle()
    {
        this.writer.CreateListStyle();
        return this;
    }

    public HtmlBuilder SetStyle(LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlListStyle style, string value)
    {
        this.writer.AddListStyle(style, value);
        return this;
    }

    public HtmlBuilder CloseStyle()
    {
        this.writer.EndListStyle();
        return this;
    }

    public HtmlBuilder AddStyledText(string text, HtmlListStyleSettings styleSettings)
    {
        this.writer.WriteStyled(text, styleSettings);
        return this;
    }

    public HtmlBuilder AddText(string text)
    {
        this.writer.WriteText(text);
        return this;
    }

    public HtmlBuilder OpenHtml()
    {
        return this.OpenHtml(null);
    }

    public HtmlBuilder OpenHtml(string value)
    {
        this.OpenTagWithValue(LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlElementTag.Html, value);
        return this;
    }

    public HtmlBuilder OpenHead()
    {
        this.OpenTag(LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlElementTag.Head);
        return this;
    }

    public HtmlBuilder WriteTitle(string title)
    {
        // Opens the title, writes the text and closes it in one call, so unlike the Open methods
        // it leaves nothing open.
        this.OpenTag(LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlElementTag.Title);
        this.writer.WriteText(title);
        this.EndTag();
        return this;
    }

    public HtmlBuilder OpenBody()
    {
        this.OpenTag(LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlElementTag.Body);
        return this;
    }

    public HtmlBuilder OpenParagraph()
    {
        this.OpenTag(LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlElementTag.P);
        return this;
    }

    public HtmlBuilder OpenUnorderedList()
    {
        this.OpenTag(LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlElementTag.Ul);
        return this;
    }

    public HtmlBuilder OpenOrderedList()
    {
        this.OpenTag(LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlElementTag.Ol);
        return this;
    }

    public HtmlBuilder OpenListItem()
    {
        this.OpenTag(LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlElementTag.Li);
        return this;
    }

    public HtmlBuilder OpenBold()
    {
        this.OpenTag(LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlElementTag.B);
        return this;
    }

    public HtmlBuilder AddLineBreak()
    {
        // Only opens the br tag; like the other Open methods, it does not close it.
        this.OpenTag(LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlElementTag.Br);
        return this;
    }

    public HtmlBuilder OpenItalic()
    {
        this.OpenTag(LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlElementTag.I);
        return this;
    }

    public HtmlBuilder OpenSpan()
    {
        this.OpenTag(LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlElementTag.Span);
        return this;
    }

    public HtmlBuilder OpenTable()
    {
        this.OpenTag(LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlElementTag.Table);
        return this;
    }

    public HtmlBuilder OpenTableRow()
    {
        this.OpenTag(LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlElementTag.Tr);
        return this;
    }

    public HtmlBuilder OpenTableCell()
    {
        this.OpenTag(LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlElementTag.Td);
        return this;
    }

    public HtmlBuilder AddImage(string source, SizeF size, string alternateText, PointF location)
    {
        // Width and height are converted from points to pixels before formatting. Left and top go
        // through Culture.FormatLength on the raw location values, without that conversion. Alt is
        // written even when alternateText is null or empty.
        this.OpenTag(LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlElementTag.Img);
        double num1 = Units.PointsToPixels(size.Width);
        double num2 = Units.PointsToPixels(size.Height);
        this.SetAttribute(LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlElement.Width, Culture.FormatNumber((float)num1));
        this.SetAttribute(LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlElement.Height, Culture.FormatNumber((float)num2));
        this.SetAttribute(LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlElement.Alt, alternateText);
        this.SetAttribute(LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlElement.Src, source);
        this.WithStyle().SetStyle(LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlListStyle.Position, LanvoDex.Actions.PdfNamedAction.DecryptString("", 10)).SetStyle(LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlListStyle.Left, Culture.FormatLength(location.X)).SetStyle(LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlListStyle.Top, Culture.FormatLength(location.Y));
        // Ends the style block before EndElement closes the img, in the reverse of the order they
        // were opened.
        this.CloseStyle();
        this.EndElement();
        return this;
    }

    public HtmlBuilder AddObject(string source, SizeF size, string alternateText, PointF location)
    {
        // The object element carries the source as data. An embed element nested inside it repeats
        // the source as src, and both elements get the same position style.
        this.OpenTag(LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlElementTag.Object).SetAttribute(LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlElement.Data, source).SetAttribute(LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlElement.Type, LanvoDex.Actions.PdfNamedAction.DecryptString("", 0));
        // Alt is written here only for non-empty text, unlike AddImage, which writes it every
        // time.
        if (alternateText != null && alternateText.Length != 0) {
            this.SetAttribute(LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlElement.Alt, alternateText);
        }
        this.WithStyle().SetStyle(LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlListStyle.Position, LanvoDex.Actions.PdfNamedAction.DecryptString("", 0)).SetStyle(LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlListStyle.Left, Culture.FormatLength(location.X)).SetStyle(LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlListStyle.Top, Culture.FormatLength(location.Y));
        this.CloseStyle();
        this.OpenTag(LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlElementTag.Embed).SetAttribute(LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlElement.Src, source).SetAttribute(LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlElement.Type, LanvoDex.Actions.PdfNamedAction.DecryptString("", 0));
        if (alternateText != null && alternateText.Length != 0) {
            this.SetAttribute(LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlElement.Alt, alternateText);
        }
        this.WithStyle().SetStyle(LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlListStyle.Position, LanvoDex.Actions.PdfNamedAction.DecryptString("", 0)).SetStyle(LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlListStyle.Left, Culture.FormatLength(location.X)).SetStyle(LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlListStyle.Top, Culture.FormatLength(location.Y));
        this.CloseStyle();
        // Two EndElement calls close embed first and then object, the reverse of the opening
        // order; dropping one would leave object open for whatever is written next.
        this.EndElement();
        this.EndElement();
        return this;
    }

    /// <summary>
    /// Same steps as AddImage plus a ZIndex style entry; zIndex is written with int.ToString, so a
    /// value of 5 gives "5".
    /// </summary>
    public HtmlBuilder AddImageWithZIndex(string source, SizeF size, string alternateText, PointF location, int zIndex)
    {
        this.OpenTag(LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlElementTag.Img);
        double num1 = Units.PointsToPixels(size.Width);
        double num2 = Units.PointsToPixels(size.Height);
        this.SetAttribute(LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlElement.Width, Culture.FormatNumber((float)num1));
        this.SetAttribute(LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlElement.Height, Culture.FormatNumber((float)num2));
        this.SetAttribute(LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlElement.Alt, alternateText);
        this.SetAttribute(LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlElement.Src, source);
        // CloseStyle is chained here rather than written as a separate statement; the result is
        // the same because each call returns this.
        this.WithStyle().SetStyle(LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlListStyle.Position, LanvoDex.Actions.PdfNamedAction.DecryptString("", 15)).SetStyle(LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlListStyle.Left, Culture.FormatLength(location.X)).SetStyle(LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlListStyle.Top, Culture.FormatLength(location.Y)).SetStyle(LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlListStyle.ZIndex, zIndex.ToString()).CloseStyle();
        this.EndElement();
        return this;
    }

    public HtmlBuilder OpenSubscript()
    {
        this.OpenTag(LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlElementTag.Sub);
        return this;
    }

    public HtmlBuilder OpenSuperscript()
    {
        this.OpenTag(LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlElementTag.Sup);
        return this;
    }

    public HtmlBuilder OpenDiv()
    {
        this.OpenTag(LanvoDex.Implementation.Exporting.PdfToHtml.Html.HtmlElementTag.Div);
        return this;
    }

    public HtmlBuilder WriteDocType2(string name, string publicId, string systemId, string subset)
    {
        // Goes straight to the writer returned by GetWriter, bypassing the element writer, so
        // where the doctype appears depends only on when this is called relative to the other
        // builder calls.
        this.writer.GetWriter().WriteDocType(name, publicId, systemId, subset);
        return this;
    }
}
