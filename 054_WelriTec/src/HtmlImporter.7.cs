/*
 * Converts parsed HTML nodes into document formatting. Inline elements change the FormatSnapshot
 * returned by ResolveFormat, convert their children, and are then closed with EndElement. Block
 * nodes start or continue a paragraph, apply list formatting, then push the snapshot's values into
 * the paragraph format and its built-in style. ApplyElementFormatting and ApplyParagraphStyle both
 * choose a style, with Normal mapped to NormalWeb unless an explicit ParagraphStyle is set. Fields
 * such as currentParagraph, listLevel and the one-shot flags carry state between calls, and most
 * steps do nothing until a paragraph exists.
 */
using System;
using System.Drawing;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;
using ClipboardData = Spire.CompoundFile.Doc.ClipboardData;

internal partial class HtmlImporter : FormatterBase, IDisposable
{
	/// <summary>
	/// 元素解析
	/// </summary>
	private void ConvertElement(XmlNode node)
	{
		// Names are lowered so tag matching ignores case; head returns before a format is
		// resolved, so none of its content is converted.
		string name = node.Name.ToLower();
		if (name == "head")
		{
			return;
		}

		// The snapshot is changed in place by the switch, so it is in effect while the children
		// below are converted.
		FormatSnapshot format = ResolveFormat(node);

		switch (name)
		{
			case "b":
			case "strong":
				format.Bold(true);
				break;

			case "cite":
			case "em":
			case "dfn":
			case "i":
			case "var":
				format.Underline(true);
				break;

			case "u":
				format.Italic(true);
				break;

			case "s":
			case "strike":
				format.Strikethrough(true);
				break;

			case "big":
				// Grows the inherited size by 2 points, so 12 becomes 14.
				format.FontSize(format.FontSize() + 2f);
				break;

			case "code":
			case "kbd":
			case "samp":
			case "tt":
				// These tags set both the face and a fixed 10-point size, replacing any inherited
				// size.
				format.FontName(ClipboardData.b("", 3));
				format.FontSize(10f);
				break;

			case "font":
				{
					// Each attribute is applied only when non-empty, so a missing attribute keeps
					// the inherited value.
					string color = GetAttributeValue(node, ClipboardData.b("", 3));
					string face = GetAttributeValue(node, ClipboardData.b("", 3));
					if (color.Length > 0)
					{
						format.ForeColor(ColorParser.ParseColor(color));
					}
					if (face.Length > 0)
					{
						format.FontName(face);
					}
					string size = GetAttributeValue(node, ClipboardData.b("", 3));
					if (size.Length > 0)
					{
						ApplyFontSizeTag(size, format);
					}
					break;
				}

			case "blockquote":
				// blockquote and dl differ only in which flag ApplyNodeFlags sets.
				ApplyNodeFlags(true, node, format);
				break;

			case "dl":
				ApplyNodeFlags(false, node, format);
				break;

			case "a":
				format.ForeColor(Color.Blue);
				format.Italic(true);
				break;

			case "sup":
				format.VerticalAlignment(SubSuperScript.SuperScript);
				break;

			case "sub":
				format.VerticalAlignment(SubSuperScript.SubScript);
				break;

			default:
				if (name == ClipboardData.b("", 3))
				{
					// A negative size counts as unset and becomes 10 before the 2-point reduction,
					// giving 8; a set size of 12 gives 10.
					if (format.FontSize() < 0f)
					{
						format.FontSize(10f);
					}
					format.FontSize(format.FontSize() - 2f);
				}
				break;
		}

		ConvertChildNodes(node.ChildNodes);
		// Runs after the children so the changed format covers exactly this element's content.
		EndElement(true);
	}

	/// <summary>
	/// Maps an HTML font size value to points; a leading increase or decrease marker is stripped
	/// and makes the number relative to base level 3.
	/// </summary>
	private void ApplyFontSizeTag(string size, FormatSnapshot format)
	{
		bool isIncrease = false;
		bool isDecrease = false;
		bool hasNonDigit = false;

		if (size.StartsWith(ClipboardData.b("\t", 10)))
		{
			isIncrease = true;
			size = size.Substring(1, size.Length - 1);
		}
		else if (size.StartsWith(ClipboardData.b("\n", 10)))
		{
			isDecrease = true;
			size = size.Substring(1, size.Length - 1);
		}

		for (int i = 0; i < size.Length; i++)
		{
			if (!char.IsDigit(size[i]))
			{
				hasNonDigit = true;
				break;
			}
		}

		// Any non-digit character left after the marker falls back to 12 points, the same as level
		// 3.
		if (hasNonDigit)
		{
			format.FontSize(12f);
			return;
		}

		int level = Convert.ToInt32(size);
		// Example: an increase of 2 gives level 5 and 18 points; a decrease of 4 gives level -1,
		// which is clamped to 7.5 points.
		if (isIncrease)
		{
			level = 3 + level;
		}
		else if (isDecrease)
		{
			level = 3 - level;
		}

		// Levels at or below 1 and at or above 7 are clamped, so only 2 to 6 reach the table.
		if (level <= 1)
		{
			format.FontSize(7.5f);
			return;
		}
		if (level >= 7)
		{
			format.FontSize(36f);
			return;
		}

		switch (level)
		{
			case 2:
				format.FontSize(10f);
				return;
			case 3:
				format.FontSize(12f);
				return;
			case 4:
				format.FontSize(13.5f);
				return;
			case 5:
				format.FontSize(18f);
				return;
			case 6:
				format.FontSize(24f);
				return;
		}
	}

	private void ApplyNodeFlags(bool isBlock, XmlNode node, FormatSnapshot format)
	{
		// Block callers set IsDirty and the others set IsSealed; ConvertNodeTree later tests
		// either flag to close a list level.
		if (isBlock)
		{
			format.IsDirty = true;
		}
		else
		{
			format.IsSealed = true;
		}

		// A node without a named parent keeps the flag but leaves listLevel unchanged.
		if (node.ParentNode == null || node.ParentNode.Name == null)
		{
			return;
		}

		if (node.ParentNode.Name.ToLower() == ClipboardData.b("j", 10)
			|| node.ParentNode.Name.ToLower() == ClipboardData.b("", 3))
		{
			// Under either parent tag, list nesting is reset to -1.
			listLevel = -1;
		}
	}

	/// <summary>
	/// 处理块级元素
	/// </summary>
	private void ConvertNodeTree(XmlNode node)
	{
		// A new paragraph starts only when the node does not follow a block, otherwise the current
		// paragraph is reused.
		if (!IsFollowingBlock(node))
		{
			StartParagraph();
		}

		if (currentParagraph != null)
		{
			ApplyListFormat(currentParagraph.Format, GetCurrentElement(), node);
			// The paragraph's left indent is overridden only when the snapshot holds value 25 and
			// it differs from the list level's indent.
			if (GetCurrentElement().HasValue(25)
				&& currentParagraph.ListFormat.CurrentListLevel.ParagraphFormat.LeftIndent != GetCurrentElement().LineSpacing())
			{
				currentParagraph.Format.LeftIndent = GetCurrentElement().LineSpacing();
			}
		}

		// A table whose first child is tbody skips element formatting here.
		if (!node.HasChildNodes || node.FirstChild.Name.ToLower() != "tbody")
		{
			ApplyElementFormatting(node);
		}

		ConvertChildNodes(node.ChildNodes);
		// Runs after the children so the style is applied to the finished paragraph.
		ApplyParagraphStyle();

		if (HasNamedNextSibling(node)
			&& (GetCurrentElement().IsSealed || GetCurrentElement().IsDirty)
			&& node.LocalName.ToLower() == ClipboardData.b("", 10))
		{
			// Undoes one list nesting level, keeping listLevel and the list style stack in step.
			listLevel--;
			GetListStyleStack().Pop();
		}
	}

	/// <summary>
	/// 处理格式
	/// </summary>
	private void ApplyParagraphStyle()
	{
		FormatSnapshot format = GetCurrentElement();
		if (currentParagraph == null)
		{
			return;
		}

		// Precedence: an explicit ParagraphStyle wins, then Normal maps to NormalWeb, otherwise
		// the snapshot's own built-in style is used.
		if (ParagraphStyle != null)
		{
			currentParagraph.cad(ParagraphStyle);
			return;
		}

		if (format.BuiltinStyleId == BuiltinStyle.Normal)
		{
			currentParagraph.ApplyStyle(BuiltinStyle.NormalWeb);
			return;
		}

		currentParagraph.ApplyStyle(format.BuiltinStyleId);
		if (format.GetIsSuppressed())
		{
			return;
		}

		BuiltinStyle builtinStyle = format.BuiltinStyleId;
		string name = Style.brs(builtinStyle);
		// When no paragraph style of that name is found, nothing is copied and the suppressed flag
		// stays unset.
		IStyle iStyle = currentParagraph.Document.Styles.FindByName(name, StyleType.ParagraphStyle) as IParagraphStyle;
		if (iStyle is WelriTec.Documents.ParagraphStyle)
		{
			CopyFormatToParagraph(format, (iStyle as WelriTec.Documents.ParagraphStyle).ParagraphFormat);
			ApplyCharacterFormat(format, (iStyle as WelriTec.Documents.ParagraphStyle).CharacterFormat);
			GetCurrentElement().BuiltinStyleId = builtinStyle;
			// Setting the suppressed flag makes later calls with this snapshot apply the style
			// without copying formats into it again.
			GetCurrentElement().SetIsSuppressed(true);
		}
	}

	/// <summary>
	/// 处理元素
	/// </summary>
	private bool ApplyElementFormatting(XmlNode node)
	{
		if (currentParagraph == null)
		{
			// Returns false only when there is no paragraph; otherwise true.
			return false;
		}

		if (!HasPendingText || !currentParagraph.IsInCell)
		{
			ApplyPrimaryFormat();
		}

		if (IsInParagraph)
		{
			ApplySecondaryFormat();
		}

		ParagraphFormat paragraphFormat = currentParagraph.Format;
		FormatSnapshot format = GetCurrentElement();
		ApplyParagraphStyle();
		ApplyBorderFormat(paragraphFormat, format);

		if (format.BuiltinStyleId == BuiltinStyle.Normal)
		{
			if (ParagraphStyle == null)
			{
				currentParagraph.ApplyStyle(BuiltinStyle.NormalWeb);
			}
			else
			{
				currentParagraph.cad(ParagraphStyle);
			}
		}
		else
		{
			currentParagraph.ApplyStyle(format.BuiltinStyleId);
		}

		if (!format.GetIsSuppressed())
		{
			CopyFormatToParagraph(format, paragraphFormat);
		}

		// The page-break flags are cleared once used, so each break affects a single paragraph; a
		// page break after is held back inside table cells and its flag stays set.
		if (IsBoldActive)
		{
			paragraphFormat.PageBreakBefore = true;
			IsBoldActive = false;
		}

		if (IsItalicActive && !currentParagraph.IsInCell)
		{
			paragraphFormat.PageBreakAfter = true;
			IsItalicActive = false;
		}

		if (node.LocalName.ToLower() == ClipboardData.b("è", 1))
		{
			currentParagraph.Format.LeftIndent = 36f;
			currentParagraph.Format.LeftIndentBi = 36f;
		}

		ApplyAlignment(node);

		// Automatic spacing is set only on a side that has no adjacent sibling of the paired tag.
		if (node.LocalName.ToLower() == ClipboardData.b("ê", 1)
			&& (node.NextSibling == null || node.NextSibling.LocalName.ToLower() != ClipboardData.b("é", 1)))
		{
			paragraphFormat.IsSpacingAfterAuto = true;
		}

		if (node.LocalName.ToLower() == ClipboardData.b("ê", 1)
			&& (node.PreviousSibling == null || node.PreviousSibling.LocalName.ToLower() != ClipboardData.b("é", 1)))
		{
			paragraphFormat.IsSpacingBeforeAuto = true;
		}

		if (IsPreformatted)
		{
			// Each indentLevel adds 36 points, so level 2 adds 72 to the existing indent.
			paragraphFormat.LeftIndent = GetOrCreateParagraph().Format.LeftIndent + indentLevel * 36f;
		}

		return true;
	}

	/// <summary>
	/// 处理段落
	/// </summary>
	private void CopyFormatToParagraph(FormatSnapshot format, ParagraphFormat paragraphFormat)
	{
		if (format.HasValue(10))
		{
			paragraphFormat.HorizontalAlignment = format.GetAlignment();
		}

		if (format.Hidden())
		{
			paragraphFormat.IsSpacingAfterAuto = true;
			paragraphFormat.IsSpacingBeforeAuto = true;
		}

		if (format.HasValue(8))
		{
			paragraphFormat.LineSpacingRule = LineSpacingRule.AtLeast;
			paragraphFormat.LineSpacing = format.CharacterSpacing();
		}

		// Left and right indents apply only when positive; first-line indent accepts any non-zero
		// value, so a negative value gives a hanging indent.
		if (format.GetSpacing() > 0f)
		{
			paragraphFormat.LeftIndent = format.GetSpacing();
		}

		if (format.GetPadding() != 0f)
		{
			paragraphFormat.FirstLineIndent = format.GetPadding();
		}

		if (format.GetMargin() > 0f)
		{
			paragraphFormat.RightIndent = format.GetMargin();
		}

		// Spacing is copied when zero or more, so a negative value means unset.
		if (format.GetHeight() >= 0f)
		{
			paragraphFormat.AfterSpacing = format.GetHeight();
		}

		if (format.GetWidth() >= 0f)
		{
			paragraphFormat.BeforeSpacing = format.GetWidth();
		}

		format.BackColor();
		// Background color is copied unconditionally.
		paragraphFormat.BackColor = format.BackColor();
	}
}
