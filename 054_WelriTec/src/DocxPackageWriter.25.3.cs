/*
 * Translates text box and shape formatting values from the document model into the string tokens
 * and attributes written to a DOCX package, and writes shape image data. The mapping methods are
 * switch tables with a fallback for values they do not list. WriteTextBoxFormat and
 * WriteTextBoxMargins use those tokens or the margin values to emit attributes through the shared
 * writer. IsFieldContentParagraph reads and pops the shared fieldStack and sets the adly flag, so
 * its answer for one item depends on the items checked before it. WriteShapeImage picks one or two
 * image sources and passes each stream from GetImageStream to WriteStreamContent.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal partial class DocxPackageWriter : IDisposable
{
	/// <summary>
	/// The margin areas and Page all yield "margin", and any value not listed falls to "page".
	/// </summary>
	private string VerticalOriginToken(VerticalOrigin origin)
	{
		switch (origin)
		{
		case VerticalOrigin.TopMarginArea:
		case VerticalOrigin.BottomMarginArea:
		case VerticalOrigin.Page:
		case VerticalOrigin.InnerMarginArea:
		case VerticalOrigin.OuterMarginArea:
			return "margin";
		case VerticalOrigin.Line:
			return "line";
		case VerticalOrigin.Paragraph:
			return "paragraph";
		default:
			return "page";
		}
	}

	/// <summary>
	/// Follows the same cases as VerticalOriginToken but swaps two results: the margin areas and
	/// Page give "page" here, and unlisted values give "margin".
	/// </summary>
	private string VerticalOriginValue(VerticalOrigin origin)
	{
		switch (origin)
		{
		case VerticalOrigin.TopMarginArea:
		case VerticalOrigin.BottomMarginArea:
		case VerticalOrigin.Page:
		case VerticalOrigin.InnerMarginArea:
		case VerticalOrigin.OuterMarginArea:
			return "page";
		case VerticalOrigin.Line:
			return "line";
		case VerticalOrigin.Paragraph:
			return "paragraph";
		default:
			return "margin";
		}
	}

	/// <summary>
	/// Every listed value, Right included, yields "center"; any other value gives "left".
	/// </summary>
	private string HorizontalAlignmentValue(ShapeHorizontalAlignment alignment)
	{
		switch (alignment)
		{
		case ShapeHorizontalAlignment.Center:
		case ShapeHorizontalAlignment.Right:
		case ShapeHorizontalAlignment.Inside:
		case ShapeHorizontalAlignment.Outside:
			return "center";
		default:
			return "left";
		}
	}

	private string VerticalAlignmentValue(ShapeVerticalAlignment alignment)
	{
		switch (alignment)
		{
		case ShapeVerticalAlignment.Center:
		case ShapeVerticalAlignment.Inside:
		case ShapeVerticalAlignment.Outside:
			return "center";
		case ShapeVerticalAlignment.Bottom:
			return "bottom";
		default:
			return "top";
		}
	}

	/// <summary>
	/// Inline, Square and InFrontOfText share the default branch and give "none", as does any value
	/// not listed.
	/// </summary>
	private string TextWrappingToken(TextWrappingStyle style)
	{
		switch (style)
		{
		case TextWrappingStyle.TopAndBottom:
			return "topAndBottom";
		case TextWrappingStyle.Tight:
			return "tight";
		case TextWrappingStyle.Through:
			return "through";
		case TextWrappingStyle.Inline:
		case TextWrappingStyle.Square:
		case TextWrappingStyle.InFrontOfText:
		default:
			return "none";
		}
	}

	/// <summary>
	/// Adds line formatting to the shape.
	/// </summary>
	private void WriteTextBoxFormat(TextBoxFormat format)
	{
		string value = this.LineDashingToken(format.LineDashing);
		string value2 = this.LineStyleToken(format.LineStyle);
		// When neither token applies, nothing is written and the vcr/vcq pair is skipped. For
		// example, DashGEL with a line style outside the four listed gives value "dash" and value2
		// null, so only the "stroke" attribute is written.
		if (value == null && value2 == null)
		{
			return;
		}
		this.writer.vcr("stroke", this.namespaceMap["stroke"]);
		if (value != null)
		{
			this.writer.vco("stroke", value);
		}
		if (value2 != null)
		{
			this.writer.vco("strokeweight", value2);
		}
		this.writer.vcq();
	}

	/// <summary>
	/// Returns null for every value except Dot and the GEL dashes. Dot and every GEL dash except
	/// DashGEL yield their enum member names, while DashGEL yields "dash".
	/// </summary>
	private string LineDashingToken(LineDashing dashing)
	{
		string result = null;
		switch (dashing)
		{
		case LineDashing.Dot:
			result = dashing.ToString();
			return result;
		case LineDashing.LongDashGEL:
		case LineDashing.DashDotGEL:
		case LineDashing.LongDashDotGEL:
		case LineDashing.LongDashDotDotGEL:
			result = dashing.ToString();
			return result;
		case LineDashing.DashGEL:
			result = "dash";
			return result;
		default:
			return result;
		}
	}

	/// <summary>
	/// Returning null rather than an empty string for unlisted styles lets WriteTextBoxFormat leave
	/// out the "strokeweight" attribute.
	/// </summary>
	private string LineStyleToken(TextBoxLineStyle lineStyle)
	{
		switch (lineStyle)
		{
		case TextBoxLineStyle.ThinThick:
			return "thinThick";
		case TextBoxLineStyle.ThickThin:
			return "thickThin";
		case TextBoxLineStyle.Double:
			return "double";
		case TextBoxLineStyle.Triple:
			return "triple";
		default:
			return null;
		}
	}

	/// <summary>
	/// Convert managed BorderStyle to string type format.
	/// </summary>
	private string BorderStyleToken(BorderStyle borderStyle)
	{
		switch (borderStyle)
		{
		case BorderStyle.Single:
			return "single";
		case BorderStyle.Thick:
			return "thick";
		case BorderStyle.Double:
			return "double";
		default:
			// Styles that match none of the checks fall back to "thick" rather than null.
			if (borderStyle == BorderStyle.Triple)
			{
				return "triple";
			}
			if (borderStyle == BorderStyle.ThinThickMediumGap)
			{
				return "thinThickMediumGap";
			}
			if (borderStyle == BorderStyle.ThickThinMediumGap)
			{
				return "thickThinMediumGap";
			}
			return "thick";
		}
	}

	/// <summary>
	/// Writes textbox internal margin.
	/// </summary>
	private void WriteTextBoxMargins(TextBox textBox)
	{
		float num = textBox.Format.InternalMargin.Left;
		float num2 = textBox.Format.InternalMargin.Top;
		float num3 = textBox.Format.InternalMargin.Right;
		float num4 = textBox.Format.InternalMargin.Bottom;
		// Rounding to three decimals before XmlConvert, which formats with invariant culture,
		// keeps the inset short and independent of locale. The order is left, top, right, bottom,
		// so margins 7.2, 3.6, 7.2, 3.6 give "7.2pt,3.6pt,7.2pt,3.6pt".
		num = (float)Math.Round((double)num, 3);
		num2 = (float)Math.Round((double)num2, 3);
		num3 = (float)Math.Round((double)num3, 3);
		num4 = (float)Math.Round((double)num4, 3);
		string text = string.Empty;
		text = text + XmlConvert.ToString(num) + "pt,";
		text = text + XmlConvert.ToString(num2) + "pt,";
		text = text + XmlConvert.ToString(num3) + "pt,";
		text = text + XmlConvert.ToString(num4) + "pt";
		this.writer.vco("inset", text);
	}

	/// <summary>
	/// Decides whether an item belongs to the content of an open FieldEmbed field and changes state
	/// while deciding. A FieldEnd mark under an embed pops that field and sets adly, and a drawing
	/// object under a FieldShape clears adly.
	/// </summary>
	private bool IsFieldContentParagraph(ParagraphBase item)
	{
		if (item is DocPicture || item is TextBox || item is ShapeObject || item is GroupShape)
		{
			// The Count check guards Peek, which has nothing to return on an empty stack.
			if (this.fieldStack != null && this.fieldStack.Count > 0)
			{
				Field field = this.fieldStack.Peek();
				if (field != null && field.Type == FieldType.FieldEmbed)
				{
					return true;
				}
				if (field != null && field.Type == FieldType.FieldShape)
				{
					this.adly = false;
					return false;
				}
			}
		}
		if (item is Field || item is FieldMark)
		{
			if (this.fieldStack == null || this.fieldStack.Count <= 0)
			{
				return false;
			}
			Field field2 = this.fieldStack.Peek();
			if (field2 == null || field2.Type != FieldType.FieldEmbed)
			{
				return false;
			}
			FieldMark fieldMark = item as FieldMark;
			// Only the end mark pops the stack; other marks and the Field itself leave the stack
			// as it is and return true.
			if (fieldMark != null && fieldMark.Type == FieldMarkType.FieldEnd)
			{
				this.fieldStack.Pop();
				this.adly = true;
			}
			return true;
		}
		// Any other item counts as field content only while adly is set and fields remain on the
		// stack. For example, after an embed's end mark is popped with another field still below
		// it, ordinary items return true until a drawing object under a FieldShape clears adly.
		return this.adly && this.fieldStack != null && this.fieldStack.Count != 0;
	}

	/// <summary>
	/// Converts the shape.
	/// </summary>
	private void WriteShapeImage(DocumentObjectWrapper shape)
	{
		// Without a DocxPackage the method writes nothing, so no vcr call is left unmatched.
		if (this.adit.DocxPackage == null)
		{
			return;
		}
		this.writer.vcr("type", this.namespaceMap["type"]);
		this.WritePictureExtent(shape.ocx());
		Stream input;
		// The object casts force a reference comparison, so two distinct but equal sources still
		// take the two-image branch. Each vcr in the branch is matched by a vcq, and the final vcq
		// after the branch closes the first one.
		if (shape.ocv() != null && shape.ocw() != null && (object)shape.ocv() != (object)shape.ocw())
		{
			this.writer.vcr("type", this.namespaceMap["type"]);
			this.writer.vcr("type", this.namespaceMap["type"]);
			this.writer.vco("type", "_x0000_t75");
			// The primary source (ocv) is written first, then the alternate (ocw).
			input = this.GetImageStream(shape, false);
			this.WriteStreamContent(input);
			this.writer.vcq();
			this.writer.vcr("type", this.namespaceMap["type"]);
			input = this.GetImageStream(shape, true);
			this.WriteStreamContent(input);
			this.writer.vcq();
			this.writer.vcq();
		}
		else
		{
			input = this.GetImageStream(shape, false);
			this.WriteStreamContent(input);
		}
		this.writer.vcq();
	}

	private Stream GetImageStream(DocumentObjectWrapper shape, bool alternate)
	{
		Stream result;
		// When ocp or ocu holds entries, the image comes from ExtractParts instead, and the
		// alternate flag is passed on to it.
		if (shape.ocp().Count != 0 || shape.ocu().Count != 0)
		{
			return this.ExtractParts(shape, alternate);
		}
		// A fresh list is created on each call and handed to WriteXmlCopy by reference.
		List<string> list = new List<string>();
		if (alternate)
		{
			result = this.WriteXmlCopy(shape.ocw(), ref list);
		}
		else
		{
			result = this.WriteXmlCopy(shape.ocv(), ref list);
		}
		return result;
	}

	private void WriteStreamContent(Stream stream)
	{
		// Every image stream written by WriteShapeImage goes through this call, with false as the
		// second argument.
		this.RewriteNamespaces(stream, false);
	}
}
