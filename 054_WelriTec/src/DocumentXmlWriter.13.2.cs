/*
 * Builds the style text for a character format, one property at a time: vertical alignment,
 * background, text colour and character spacing. Each text is built from BookmarkStart.b fragments
 * (selected by a small integer key) around a value. Most builders look at several sources in a
 * fixed order: the document's default format, the paragraphStyle field, the current paragraph's
 * style, the character style and the format itself. A later source overwrites an earlier one, so
 * the most specific source that has a value wins. The paragraphStyle and currentParagraph fields
 * are read directly, so they must hold the paragraph being written before these methods are
 * called.
 */
using System;
using System.Drawing;
using System.Text;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class DocumentXmlWriter
{
	/// <summary>
	/// Returns an empty string when the format is null, when property 210 is not set, or when the
	/// script kind is neither subscript nor superscript. Otherwise the value is the script font
	/// size divided by 12 and rounded to two places, so a size of 8 gives 0.67. XmlConvert writes
	/// that number in invariant form.
	/// </summary>
	private string BuildVerticalAlignStyle(CharacterFormat format)
	{
		int key = 12;
		if (format == null)
		{
			return string.Empty;
		}
		StringBuilder style = new StringBuilder();
		if (!format.HasValue(210))
		{
			return string.Empty;
		}
		if (format.SubSuperScript == SubSuperScript.SubScript)
		{
			style.Append(BookmarkStart.b("", key));
			style.Append(BookmarkStart.b("", key) + XmlConvert.ToString(Math.Round(GetScriptFontSize(format) / 12f, 2)) + BookmarkStart.b("", key));
		}
		else if (format.SubSuperScript == SubSuperScript.SuperScript)
		{
			style.Append(BookmarkStart.b("", key));
			style.Append(BookmarkStart.b("", key) + XmlConvert.ToString(Math.Round(GetScriptFontSize(format) / 12f, 2)) + BookmarkStart.b("", key));
		}
		return style.ToString();
	}

	/// <summary>
	/// For each source that has property 20, 9 or 332 set, highlight colour is chosen before text
	/// background colour. A colour that is Empty or White counts as no colour. A source with the
	/// flags set but only white or empty colours therefore keeps the value from an earlier source.
	/// For example, a yellow highlight from the paragraph style survives when the run's own
	/// highlight is white.
	/// </summary>
	private string BuildBackgroundStyle(CharacterFormat format)
	{
		int key = 14;
		string style = string.Empty;

		if (format.Document.DefCharFormat != null)
		{
			CharacterFormat defaultFormat = format.Document.DefCharFormat;
			if (defaultFormat.HasValue(20) || defaultFormat.HasValue(9) || defaultFormat.HasValue(332))
			{
				if (defaultFormat.HighlightColor != Color.Empty && defaultFormat.HighlightColor != Color.White)
				{
					style = string.Concat(BookmarkStart.b("", key), ColorToHex(defaultFormat.HighlightColor), BookmarkStart.b("", key));
				}
				else if (defaultFormat.TextBackgroundColor != Color.Empty && defaultFormat.TextBackgroundColor != Color.White)
				{
					style = string.Concat(BookmarkStart.b("", key), ColorToHex(defaultFormat.TextBackgroundColor), BookmarkStart.b("", key));
				}
			}
		}

		// This is the paragraphStyle field, not the current paragraph's ParaStyle checked next.
		// Both are consulted, and the current paragraph's style can overwrite this one.
		if (paragraphStyle != null)
		{
			CharacterFormat styleFormat = paragraphStyle.CharacterFormat;
			if (styleFormat.HasValue(20) || styleFormat.HasValue(9) || styleFormat.HasValue(332))
			{
				if (styleFormat.HighlightColor != Color.Empty && styleFormat.HighlightColor != Color.White)
				{
					style = string.Concat(BookmarkStart.b("", key), ColorToHex(styleFormat.HighlightColor), BookmarkStart.b("", key));
				}
				else if (styleFormat.TextBackgroundColor != Color.Empty && styleFormat.TextBackgroundColor != Color.White)
				{
					style = string.Concat(BookmarkStart.b("", key), ColorToHex(styleFormat.TextBackgroundColor), BookmarkStart.b("", key));
				}
			}
		}

		if (currentParagraph != null && currentParagraph.ParaStyle != null)
		{
			CharacterFormat paragraphFormat = currentParagraph.ParaStyle.CharacterFormat;
			if (paragraphFormat.HasValue(20) || paragraphFormat.HasValue(9) || paragraphFormat.HasValue(332))
			{
				if (paragraphFormat.HighlightColor != Color.Empty && paragraphFormat.HighlightColor != Color.White)
				{
					style = string.Concat(BookmarkStart.b("", key), ColorToHex(paragraphFormat.HighlightColor), BookmarkStart.b("", key));
				}
				else if (paragraphFormat.TextBackgroundColor != Color.Empty && paragraphFormat.TextBackgroundColor != Color.White)
				{
					style = string.Concat(BookmarkStart.b("", key), ColorToHex(paragraphFormat.TextBackgroundColor), BookmarkStart.b("", key));
				}
			}
		}

		if (format.CharStyle != null)
		{
			CharacterFormat charStyleFormat = format.CharStyle.CharacterFormat;
			if (charStyleFormat.HasValue(20) || charStyleFormat.HasValue(9) || charStyleFormat.HasValue(332))
			{
				if (charStyleFormat.HighlightColor != Color.Empty && charStyleFormat.HighlightColor != Color.White)
				{
					style = string.Concat(BookmarkStart.b("", key), ColorToHex(charStyleFormat.HighlightColor), BookmarkStart.b("", key));
				}
				else if (charStyleFormat.TextBackgroundColor != Color.Empty && charStyleFormat.TextBackgroundColor != Color.White)
				{
					style = string.Concat(BookmarkStart.b("", key), ColorToHex(charStyleFormat.TextBackgroundColor), BookmarkStart.b("", key));
				}
			}
		}

		// The format's own colours are checked last so that they take precedence over every
		// style-derived value.
		if (format.HasValue(20) || format.HasValue(9) || format.HasValue(332))
		{
			if (format.HighlightColor != Color.Empty && format.HighlightColor != Color.White)
			{
				style = string.Concat(BookmarkStart.b("", key), ColorToHex(format.HighlightColor), BookmarkStart.b("", key));
			}
			else if (format.TextBackgroundColor != Color.Empty && format.TextBackgroundColor != Color.White)
			{
				style = string.Concat(BookmarkStart.b("", key), ColorToHex(format.TextBackgroundColor), BookmarkStart.b("", key));
			}
		}
		return style;
	}

	/// <summary>
	/// Colour on the format itself returns at once, without looking at any style. A format marked
	/// as auto colour, with no explicit colour, is written as black.
	/// </summary>
	private string BuildColorStyle(CharacterFormat format)
	{
		int key = 6;
		string style = string.Empty;

		if ((format.HasValue(160) || format.HasValue(89)) && format.TextColor != Color.Empty)
		{
			return string.Concat(BookmarkStart.b("", key), ColorToHex(format.TextColor), BookmarkStart.b("", key));
		}
		if ((format.HasValue(160) || format.HasValue(89)) && format.IsSetAsAutoColor)
		{
			return string.Concat(BookmarkStart.b("", key), ColorToHex(Color.Black), BookmarkStart.b("", key));
		}

		if (format.Document.DefCharFormat != null)
		{
			CharacterFormat defaultFormat = format.Document.DefCharFormat;
			if ((defaultFormat.HasValue(160) || defaultFormat.HasValue(89)) && defaultFormat.TextColor != Color.Empty)
			{
				style = string.Concat(BookmarkStart.b("", key), ColorToHex(defaultFormat.TextColor), BookmarkStart.b("", key));
			}
		}

		if (paragraphStyle != null)
		{
			CharacterFormat styleFormat = paragraphStyle.CharacterFormat;
			if ((styleFormat.HasValue(160) || styleFormat.HasValue(89)) && styleFormat.TextColor != Color.Empty)
			{
				style = string.Concat(BookmarkStart.b("", key), ColorToHex(styleFormat.TextColor), BookmarkStart.b("", key));
			}
		}

		// Walks from the paragraph's style up through its BaseStyle chain. It stops at the first
		// level that defines a colour, so the nearest style in the chain wins over its ancestors.
		if (currentParagraph != null && currentParagraph.ParaStyle != null)
		{
			ParagraphStyle baseStyle = currentParagraph.ParaStyle;
			while (baseStyle != null)
			{
				CharacterFormat baseFormat = baseStyle.CharacterFormat;
				if ((baseFormat.HasValue(160) || baseFormat.HasValue(89)) && baseFormat.TextColor != Color.Empty)
				{
					style = string.Concat(BookmarkStart.b("", key), ColorToHex(baseFormat.TextColor), BookmarkStart.b("", key));
					break;
				}
				baseStyle = baseStyle.BaseStyle;
			}
		}

		// The character style chain is followed through lgq() in the same way, one level at a
		// time. It is walked last, so a colour found here overwrites any paragraph-derived value.
		if (format.CharStyle != null)
		{
			CharacterStyle2 charStyle = format.CharStyle;
			while (charStyle != null)
			{
				CharacterFormat charStyleFormat = charStyle.CharacterFormat;
				if ((charStyleFormat.HasValue(160) || charStyleFormat.HasValue(89)) && charStyleFormat.TextColor != Color.Empty)
				{
					style = string.Concat(BookmarkStart.b("", key), ColorToHex(charStyleFormat.TextColor), BookmarkStart.b("", key));
					break;
				}
				charStyle = charStyle.lgq();
			}
		}
		return style;
	}

	/// <summary>
	/// Unlike the other builders, this one does not read the paragraphStyle field. It only uses the
	/// document default, the current paragraph's style and the character style, in that order.
	/// </summary>
	private string BuildSpacingStyle(CharacterFormat format)
	{
		int key = 1;
		string style = string.Empty;

		if (format.Document.DefCharFormat != null && format.Document.DefCharFormat.HasValue(150))
		{
			style = string.Concat(BookmarkStart.b("", key), XmlConvert.ToString(format.Document.DefCharFormat.CharacterSpacing), BookmarkStart.b("", key));
		}

		if (currentParagraph != null && currentParagraph.ParaStyle != null && currentParagraph.ParaStyle.CharacterFormat.HasValue(150))
		{
			style = string.Concat(BookmarkStart.b("", key), XmlConvert.ToString(currentParagraph.ParaStyle.CharacterFormat.CharacterSpacing), BookmarkStart.b("", key));
		}

		if (format.CharStyle != null && format.CharStyle.CharacterFormat.HasValue(150))
		{
			style = string.Concat(BookmarkStart.b("", key), XmlConvert.ToString(format.CharStyle.CharacterFormat.CharacterSpacing), BookmarkStart.b("", key));
		}

		// The format's own spacing replaces the inherited value only when it is positive. A
		// spacing of zero or below on the run leaves the style value in place, while the style
		// levels above accept any set value.
		if (format.HasValue(150) && format.CharacterSpacing > 0f)
		{
			style = string.Concat(BookmarkStart.b("", key), XmlConvert.ToString(format.CharacterSpacing), BookmarkStart.b("", key));
		}
		return style;
	}

	/// <summary>
	/// Joins three other builders' results in a fixed order, with nothing between them. Each part
	/// is empty when it has nothing to add, so the whole result may also be empty.
	/// </summary>
	private string BuildCharacterStyle2(CharacterFormat format)
	{
		StringBuilder style = new StringBuilder();
		style.Append(BuildCharacterStyle(format));
		style.Append(BuildStyleChain(format));
		style.Append(BuildFontStyle(format));
		return style.ToString();
	}
}
