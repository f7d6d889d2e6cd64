/*
 * Wraps an HtmlWriter in a fluent builder where every method forwards to the writer and returns
 * this, so calls can be chained. Most element methods only open a tag, and the caller must close
 * each one with EndTag or EndElement. Attributes and BeginStyle/SetStyle/EndStyle blocks are
 * written after OpenTag, while that element is still open. Image, ImageWithZIndex, EmbedObject and
 * WriteTitle write complete elements and close them themselves. Doc types and comments skip the
 * HtmlWriter methods and go to the inner writer returned by GetWriter.
 */
using LanvoDex.Actions;
using LanvoDex.Implementation.Exporting.PdfToHtml.Html;
using System;
using System.Drawing;
using System.Text;

internal class HtmlBuilder
{
	private HtmlWriter writer;

	/// <summary>
	/// Read from the inner writer's settings on every access, so it always reflects the current
	/// writer.
	/// </summary>
	public Encoding Encoding => writer.GetWriter().Settings.Encoding;

	public HtmlBuilder(HtmlWriter htmlWriter)
	{
		writer = htmlWriter;
	}

	/// <summary>
	/// Opens the element without closing it, so every call needs a matching EndTag or EndElement
	/// later.
	/// </summary>
	public HtmlBuilder OpenTag(HtmlElementTag tag)
	{
		writer.StartElement(tag);
		return this;
	}

	public HtmlBuilder WriteElement(HtmlElementTag tag, string value)
	{
		writer.StartElement(tag, value);
		return this;
	}

	public HtmlBuilder EndElement()
	{
		writer.EndElement();
		return this;
	}

	public HtmlBuilder EndTag()
	{
		writer.EndFullElement();
		return this;
	}

	public HtmlBuilder SetAttribute(HtmlElement attribute, string value)
	{
		writer.WriteAttribute(attribute, value);
		return this;
	}

	public HtmlBuilder BeginStyle()
	{
		writer.BeginList();
		return this;
	}

	public HtmlBuilder SetStyle(HtmlListStyle style, string value)
	{
		writer.AddListItem(style, value);
		return this;
	}

	public HtmlBuilder EndStyle()
	{
		writer.EndList();
		return this;
	}

	public HtmlBuilder WriteAttribute(string name, sprᾮ style)
	{
		writer.WriteListEntry(name, style);
		return this;
	}

	public HtmlBuilder WriteText(string text)
	{
		writer.WriteText(text);
		return this;
	}

	/// <summary>
	/// Passes a null value, so the html element is started with no value.
	/// </summary>
	public HtmlBuilder BeginHtml()
	{
		return BeginHtml((string)null);
	}

	public HtmlBuilder BeginHtml(string value)
	{
		WriteElement(HtmlElementTag.Html, value);
		return this;
	}

	public HtmlBuilder BeginHead()
	{
		// Leaves head open after writing its Id attribute, so the caller must close it before
		// opening the body.
		OpenTag(HtmlElementTag.Head).SetAttribute(HtmlElement.Id, PdfNamedAction.b("", 12));
		return this;
	}

	/// <summary>
	/// Closes the title itself with EndTag, so no closing call is needed afterwards.
	/// </summary>
	public HtmlBuilder WriteTitle(string title)
	{
		OpenTag(HtmlElementTag.Title);
		writer.WriteText(title);
		EndTag();
		return this;
	}

	/// <summary>
	/// This helper and the tag helpers below it up to TableCell only open their tag, and the caller
	/// closes each one.
	/// </summary>
	public HtmlBuilder BeginBody()
	{
		OpenTag(HtmlElementTag.Body);
		return this;
	}

	public HtmlBuilder Paragraph()
	{
		OpenTag(HtmlElementTag.P);
		return this;
	}

	public HtmlBuilder UnorderedList()
	{
		OpenTag(HtmlElementTag.Ul);
		return this;
	}

	public HtmlBuilder OrderedList()
	{
		OpenTag(HtmlElementTag.Ol);
		return this;
	}

	public HtmlBuilder ListItem()
	{
		OpenTag(HtmlElementTag.Li);
		return this;
	}

	public HtmlBuilder Bold()
	{
		OpenTag(HtmlElementTag.B);
		return this;
	}

	public HtmlBuilder LineBreak()
	{
		OpenTag(HtmlElementTag.Br);
		return this;
	}

	public HtmlBuilder Italic()
	{
		OpenTag(HtmlElementTag.I);
		return this;
	}

	public HtmlBuilder Span()
	{
		OpenTag(HtmlElementTag.Span);
		return this;
	}

	public HtmlBuilder Table()
	{
		OpenTag(HtmlElementTag.Table);
		return this;
	}

	public HtmlBuilder TableRow()
	{
		OpenTag(HtmlElementTag.Tr);
		return this;
	}

	public HtmlBuilder TableCell()
	{
		OpenTag(HtmlElementTag.Td);
		return this;
	}

	/// <summary>
	/// Size goes through UnitConverter.ssx before formatting. Location goes through
	/// ClampNonNegative, so an X of -5 writes a left of 0. The style block is ended before
	/// EndElement closes the img.
	/// </summary>
	public HtmlBuilder Image(string source, SizeF size, string alternateText, PointF location)
	{
		OpenTag(HtmlElementTag.Img);
		double width = UnitConverter.ssx(size.Width);
		double height = UnitConverter.ssx(size.Height);
		SetAttribute(HtmlElement.Width, FileHelper.ᜀ((float)width));
		SetAttribute(HtmlElement.Height, FileHelper.ᜀ((float)height));
		SetAttribute(HtmlElement.Alt, alternateText);
		SetAttribute(HtmlElement.Src, source);
		BeginStyle().SetStyle(HtmlListStyle.Position, PdfNamedAction.b("", 18)).SetStyle(HtmlListStyle.Left, FileHelper.ᜂ(ClampNonNegative(location.X))).SetStyle(HtmlListStyle.Top, FileHelper.ᜂ(ClampNonNegative(location.Y)));
		EndStyle();
		EndElement();
		return this;
	}

	public HtmlBuilder EmbedObject(string source, SizeF size, string alternateText, PointF location)
	{
		// Writes an object element that has an embed element nested inside it, and gives both the
		// same source and alternate text.
		OpenTag(HtmlElementTag.Object).SetAttribute(HtmlElement.Data, source).SetAttribute(HtmlElement.Type, PdfNamedAction.b("", 9));
		// Alt is written only for non-empty text, so null and "" add no attribute.
		if (alternateText != null && alternateText.Length != 0)
		{
			SetAttribute(HtmlElement.Alt, alternateText);
		}
		BeginStyle().SetStyle(HtmlListStyle.Position, PdfNamedAction.b("", 9)).SetStyle(HtmlListStyle.Left, FileHelper.ᜂ(location.X)).SetStyle(HtmlListStyle.Top, FileHelper.ᜂ(location.Y));
		EndStyle();
		// Opened while the object is still open, so embed nests inside it.
		OpenTag(HtmlElementTag.Embed).SetAttribute(HtmlElement.Src, source).SetAttribute(HtmlElement.Type, PdfNamedAction.b("", 9));
		if (alternateText != null && alternateText.Length != 0)
		{
			SetAttribute(HtmlElement.Alt, alternateText);
		}
		BeginStyle().SetStyle(HtmlListStyle.Position, PdfNamedAction.b("", 9)).SetStyle(HtmlListStyle.Left, FileHelper.ᜂ(location.X)).SetStyle(HtmlListStyle.Top, FileHelper.ᜂ(location.Y));
		EndStyle();
		// The first EndElement closes embed and the second closes object, so their order must
		// stay.
		EndElement();
		EndElement();
		return this;
	}

	/// <summary>
	/// Unlike Image, location is written without clamping, so negative offsets pass through, and
	/// z-index is added as its decimal string.
	/// </summary>
	public HtmlBuilder ImageWithZIndex(string source, SizeF size, string alternateText, PointF location, int zIndex)
	{
		OpenTag(HtmlElementTag.Img);
		double width = UnitConverter.ssx(size.Width);
		double height = UnitConverter.ssx(size.Height);
		SetAttribute(HtmlElement.Width, FileHelper.ᜀ((float)width));
		SetAttribute(HtmlElement.Height, FileHelper.ᜀ((float)height));
		SetAttribute(HtmlElement.Alt, alternateText);
		SetAttribute(HtmlElement.Src, source);
		BeginStyle().SetStyle(HtmlListStyle.Position, PdfNamedAction.b("", 16)).SetStyle(HtmlListStyle.Left, FileHelper.ᜂ(location.X)).SetStyle(HtmlListStyle.Top, FileHelper.ᜂ(location.Y)).SetStyle(HtmlListStyle.ZIndex, zIndex.ToString())
			.EndStyle();
		EndElement();
		return this;
	}

	public HtmlBuilder Subscript()
	{
		OpenTag(HtmlElementTag.Sub);
		return this;
	}

	public HtmlBuilder Superscript()
	{
		OpenTag(HtmlElementTag.Sup);
		return this;
	}

	public HtmlBuilder Division()
	{
		OpenTag(HtmlElementTag.Div);
		return this;
	}

	/// <summary>
	/// Writes straight to the inner writer from GetWriter rather than through HtmlWriter's element
	/// methods.
	/// </summary>
	public HtmlBuilder WriteDocType2(string name, string publicId, string systemId, string subset)
	{
		writer.GetWriter().WriteDocType(name, publicId, systemId, subset);
		return this;
	}

	public HtmlBuilder WriteComment2(string comment)
	{
		writer.GetWriter().WriteComment(comment);
		return this;
	}

	/// <summary>
	/// Returns values of 0 or above unchanged, and everything else becomes 0: -3.5 gives 0, 2 gives
	/// 2, and NaN fails the comparison and gives 0.
	/// </summary>
	internal float ClampNonNegative(float value)
	{
		if (value >= 0f)
		{
			return value;
		}
		return 0f;
	}
}
