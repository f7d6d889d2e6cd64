/*
 * Turns the collected element state of an HTML node into paragraph, character and border
 * formatting on the paragraph being built. TryApplyNodeFormat is the entry point: it applies the
 * pending paragraph and style formats, lets ApplyParagraphStyle choose the style, and copies the
 * state into the paragraph format through CopyParagraphFormat. It then adds page breaks, spacing
 * and indents that depend on the node and its siblings. Shared fields (currentParagraph,
 * CurrentParagraphStyle, hasPendingParagraph, hasNestedStyle, inNestedBlock, indentLevel) carry
 * context between calls. ApplyNodeListFormat picks a list pattern, and CopyBorders copies border
 * sides.
 */
using System.Drawing;
using System.Xml;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class HtmlDocumentImporter
{
	private void ApplyParagraphStyle()
	{
		ElementState state = GetOrCreateState();
		if (currentParagraph == null)
		{
			return;
		}
		// The style is chosen in order of precedence: an explicit paragraph style first, then
		// Normal mapped to NormalWeb, then the state's own built-in style id.
		if (CurrentParagraphStyle != null)
		{
			currentParagraph.ApplyStyleInternal(CurrentParagraphStyle);
			return;
		}
		if (state.BuiltinStyleId == BuiltinStyle.Normal)
		{
			currentParagraph.ApplyStyle(BuiltinStyle.NormalWeb);
			return;
		}
		currentParagraph.ApplyStyle(state.BuiltinStyleId);
		if (state.Visible2())
		{
			return;
		}

		// When Visible2 is false, the state's values are written into the document's named style.
		// So CopyParagraphFormat and CopyCharacterFormat change that shared style, not just this
		// paragraph.
		BuiltinStyle builtinStyle = state.BuiltinStyleId;
		string styleName = Style.GetBuiltinStyleName(builtinStyle);
		// The `as` casts yield null when no paragraph style has that name, so the check below also
		// covers a missing style.
		IStyle style = currentParagraph.Document.Styles.FindByName(styleName, StyleType.ParagraphStyle) as IParagraphStyle;
		if (!(style is ParagraphStyle))
		{
			return;
		}
		this.CopyParagraphFormat(state, (style as ParagraphStyle).ParagraphFormat);
		this.CopyCharacterFormat(state, (style as ParagraphStyle).CharacterFormat);
		// The id read before the copies is stored back, and Visible(true) is set on the state
		// afterwards.
		GetOrCreateState().BuiltinStyleId = builtinStyle;
		GetOrCreateState().Visible(true);
	}

	/// <returns>False when the node is skipped and not converted</returns>
	private bool TryApplyNodeFormat(XmlNode node)
	{
		if (currentParagraph == null)
		{
			return false;
		}
		// Paragraph format is skipped only when a flush is pending inside a table cell.
		if (!ShouldFlush || !currentParagraph.IsInCell)
		{
			ApplyParagraphFormat();
		}
		if (SkipContent)
		{
			ApplyStyleFormat();
		}

		ParagraphFormat format = currentParagraph.Format;
		ElementState state = GetOrCreateState();
		ApplyParagraphStyle();
		// The state is copied once here and again after the style is re-applied below. This keeps
		// the element's own values on top of whichever style is set last.
		this.CopyParagraphFormat(state, format);
		if (state.BuiltinStyleId != BuiltinStyle.Normal)
		{
			currentParagraph.ApplyStyle(state.BuiltinStyleId);
		}
		else if (CurrentParagraphStyle != null)
		{
			currentParagraph.ApplyStyleInternal(CurrentParagraphStyle);
		}
		else
		{
			currentParagraph.ApplyStyle(BuiltinStyle.NormalWeb);
		}
		this.CopyParagraphFormat(state, format);

		// Both break flags are one-shot and are cleared once applied. hasNestedStyle stays set
		// inside cells, so the break lands on the next paragraph outside a cell.
		if (hasPendingParagraph)
		{
			format.PageBreakBefore = true;
			hasPendingParagraph = false;
		}
		if (hasNestedStyle && !currentParagraph.IsInCell)
		{
			format.PageBreakAfter = true;
			hasNestedStyle = false;
		}

		if (node.LocalName.ToLower() == ColumnCollection.DecryptString("Ă", 4))
		{
			// This tag gets a fixed 36pt indent on both the left and bidi-left sides.
			currentParagraph.Format.LeftIndent = 36f;
			currentParagraph.Format.LeftIndentBi = 36f;
		}
		ApplyParagraphAlignment(node);

		// For a run of consecutive siblings with this tag, only the last gets auto spacing after
		// and only the first gets auto spacing before. With three in a row, the first gets before,
		// the third gets after, and the middle gets neither. A text-node sibling breaks the run.
		if (node.LocalName.ToLower() == ColumnCollection.DecryptString("Ă", 4)
			&& (node.NextSibling == null || node.NextSibling.LocalName.ToLower() != ColumnCollection.DecryptString("Ă", 4)))
		{
			format.IsSpacingAfterAuto = true;
		}
		if (node.LocalName.ToLower() == ColumnCollection.DecryptString("Ă", 4)
			&& (node.PreviousSibling == null || node.PreviousSibling.LocalName.ToLower() != ColumnCollection.DecryptString("Ă", 4)))
		{
			format.IsSpacingBeforeAuto = true;
		}

		if (inNestedBlock)
		{
			// The nested indent replaces any earlier left indent. For example, a base of 0 with
			// indentLevel 2 gives 0 + 2 × 36 = 72pt.
			format.LeftIndent = GetOrCreateParagraph().Format.LeftIndent + indentLevel * 36f;
		}
		return true;
	}

	private void CopyParagraphFormat(ElementState state, ParagraphFormat format)
	{
		if (state.HasKey(27))
		{
			// IsBidi is set before the indents below, so the left/right swap uses the new value.
			format.IsBidi = state.KeepWithNext();
		}
		if (state.HasKey(10))
		{
			format.HorizontalAlignment = state.Alignment();
		}
		if (state.NoProofing())
		{
			format.IsSpacingAfterAuto = true;
			format.IsSpacingBeforeAuto = true;
		}
		if (state.HasKey(8))
		{
			format.LineSpacingRule = state.LineSpacingMode();
			format.LineSpacing = state.Spacing2();
		}
		if (state.LeftIndent() > 0f)
		{
			// In a bidi paragraph the sides are swapped: the state's left indent becomes
			// RightIndent, and the right indent becomes LeftIndent.
			if (format.IsBidi)
			{
				format.RightIndent = state.LeftIndent();
			}
			else
			{
				format.LeftIndent = state.LeftIndent();
			}
		}
		// A zero first-line indent is not copied, but negative values are.
		if (state.FirstLineIndent() != 0f)
		{
			format.FirstLineIndent = state.FirstLineIndent();
		}
		if (state.RightIndent() > 0f)
		{
			if (format.IsBidi)
			{
				format.LeftIndent = state.RightIndent();
			}
			else
			{
				format.RightIndent = state.RightIndent();
			}
		}
		// Negative values mean unset. Zero is copied, which clears spacing: Spacing goes to
		// AfterSpacing and Scaling to BeforeSpacing.
		if (state.Spacing() >= 0f)
		{
			format.AfterSpacing = state.Spacing();
		}
		if (state.Scaling() >= 0f)
		{
			format.BeforeSpacing = state.Scaling();
		}
		state.BackColor();
		// BackColor is copied unconditionally, even when it is Color.Empty.
		format.BackColor = state.BackColor();
	}

	private void CopyCharacterFormat(ElementState state, CharacterFormat format)
	{
		if (state.HasKey(2))
		{
			format.Bold = state.Bold();
		}
		if (state.HasKey(4))
		{
			format.Italic = state.StrikeThrough();
		}
		// These properties are only switched on; a false state value leaves the format unchanged.
		if (state.HasKey(3) && state.Italic())
		{
			format.UnderlineStyle = UnderlineStyle.Single;
		}
		if (state.HasKey(5) && state.Hidden())
		{
			format.IsStrikeout = true;
		}
		if (state.HasKey(6) && state.ForeColor() != Color.Empty)
		{
			format.TextColor = state.ForeColor();
		}
		// Single quotes are trimmed from both ends, so 'Arial' becomes Arial.
		if (state.HasKey(1) && state.FontName().Length > 0)
		{
			char[] trimChars = new char[1];
			trimChars[0] = '\'';
			format.FontName = state.FontName().Trim(trimChars);
		}
		if (state.HasKey(0))
		{
			format.FontSize = state.FontSize();
			// FontSizeBidi is only filled when the format has no value under key 350, which keeps
			// an explicit bidi size.
			if (format.Bidi && !format.HasKey(350))
			{
				format.FontSizeBidi = state.FontSize();
			}
		}
		if (state.HasKey(7) && state.BackColor() != Color.Empty)
		{
			format.TextBackgroundColor = state.BackColor();
		}
		// None leaves the format's current script position in place.
		if (state.ScriptPosition() != SubSuperScript.None)
		{
			format.SubSuperScript = state.ScriptPosition();
		}
		if (state.HasKey(28) && state.KeepTogether())
		{
			format.AllCaps = state.KeepTogether();
		}
	}

	private void ApplyNodeListFormat(ParagraphFormat format, ElementState state, XmlNode node)
	{
		// A parent attribute with a null or unrecognised value falls back to Arabic. If no
		// matching attribute is found, Arabic is applied once after the loop.
		if (state.IsComplexScript
			&& node.Name.ToUpper() != ColumnCollection.DecryptString("", 10)
			&& node.Name.ToLower() == ColumnCollection.DecryptString("", 10)
			&& node.ParentNode.Name.ToLower() == ColumnCollection.DecryptString("", 10))
		{
			bool applied = false;
			foreach (XmlAttribute attribute in node.ParentNode.Attributes)
			{
				if (attribute.Name.ToLower() != ColumnCollection.DecryptString("", 10))
				{
					continue;
				}
				string value = attribute.Value;
				if (value == null)
				{
					ApplyListStyle(ListPatternType.Arabic, node);
				}
				else if (value == ColumnCollection.DecryptString("", 10))
				{
					ApplyListStyle(ListPatternType.LowLetter, node);
				}
				else if (value == ColumnCollection.DecryptString("", 10))
				{
					ApplyListStyle(ListPatternType.UpLetter, node);
				}
				else if (value == ColumnCollection.DecryptString("", 10))
				{
					ApplyListStyle(ListPatternType.LowRoman, node);
				}
				else if (value == ColumnCollection.DecryptString("", 10))
				{
					ApplyListStyle(ListPatternType.UpRoman, node);
				}
				else
				{
					ApplyListStyle(ListPatternType.Arabic, node);
				}
				applied = true;
			}
			if (!applied)
			{
				ApplyListStyle(ListPatternType.Arabic, node);
			}
			return;
		}

		// The east-asian branch always uses bullets and returns before the indent rule below.
		if (node.ParentNode.Name.ToLower() == ColumnCollection.DecryptString("", 10)
			&& state.IsEastAsian
			&& node.LocalName.ToLower() == ColumnCollection.DecryptString("", 10)
			&& node.LocalName.ToLower() != ColumnCollection.DecryptString("", 10))
		{
			ApplyListStyle(ListPatternType.Bullet, node);
			return;
		}

		if (node.Name.ToUpper() == ColumnCollection.DecryptString("", 10))
		{
			format.LeftIndent = 35f;
		}
	}

	private void CopyBorders(ParagraphFormat format, ElementState state)
	{
		// When a shared style is set, missing colours default to Silver, and an AllWidth of -1
		// gives every side a 1pt width.
		if (state.Borders.AllStyle != BorderStyle.None)
		{
			if (state.Borders.AllColor != Color.Empty)
			{
				format.Borders.Bottom.Color = state.Borders.BottomColor;
				format.Borders.Top.Color = state.Borders.TopColor;
				format.Borders.Left.Color = state.Borders.LeftColor;
				format.Borders.Right.Color = state.Borders.RightColor;
			}
			else
			{
				format.Borders.Right.Color = Color.Silver;
				format.Borders.Left.Color = Color.Silver;
				format.Borders.Top.Color = Color.Silver;
				format.Borders.Bottom.Color = Color.Silver;
			}

			if (state.Borders.AllWidth == -1f)
			{
				format.Borders.Bottom.LineWidth = 1f;
				format.Borders.Top.LineWidth = 1f;
				format.Borders.Left.LineWidth = 1f;
				format.Borders.Right.LineWidth = 1f;
			}
			else
			{
				format.Borders.Bottom.LineWidth = state.Borders.BottomWidth;
				format.Borders.Top.LineWidth = state.Borders.TopWidth;
				format.Borders.Left.LineWidth = state.Borders.LeftWidth;
				format.Borders.Right.LineWidth = state.Borders.RightWidth;
			}

			format.Borders.Bottom.BorderType = state.Borders.BottomStyle;
			format.Borders.Top.BorderType = state.Borders.TopStyle;
			format.Borders.Left.BorderType = state.Borders.LeftStyle;
			format.Borders.Right.BorderType = state.Borders.RightStyle;
		}

		// The per-side pass always runs and overwrites colour and type for each side. A negative
		// side width keeps the width already on the format, such as the 1pt set above.
		if (state.Borders.BottomWidth >= 0f)
		{
			format.Borders.Bottom.LineWidth = state.Borders.BottomWidth;
		}
		format.Borders.Bottom.Color = state.Borders.BottomColor;
		format.Borders.Bottom.BorderType = state.Borders.BottomStyle;

		if (state.Borders.TopWidth >= 0f)
		{
			format.Borders.Top.LineWidth = state.Borders.TopWidth;
		}
		format.Borders.Top.Color = state.Borders.TopColor;
		format.Borders.Top.BorderType = state.Borders.TopStyle;

		if (state.Borders.LeftWidth >= 0f)
		{
			format.Borders.Left.LineWidth = state.Borders.LeftWidth;
		}
		format.Borders.Left.Color = state.Borders.LeftColor;
		format.Borders.Left.BorderType = state.Borders.LeftStyle;

		if (state.Borders.RightWidth >= 0f)
		{
			format.Borders.Right.LineWidth = state.Borders.RightWidth;
		}
		format.Borders.Right.Color = state.Borders.RightColor;
		format.Borders.Right.BorderType = state.Borders.RightStyle;
	}
}
