/*
 * Copies formatting from style builders onto the character and paragraph formats of the document
 * being built. Character properties are copied one at a time, each only when the style reports it
 * as set, so unset properties leave existing values alone. The paragraph methods read either the
 * current state or the run state and write background, indent, bidi, alignment and borders onto
 * the current paragraph. Borders follow a shared pattern: a default border style first fills all
 * four sides, using silver when no default colour is given and width 1 when the default width is
 * -1, and then per-side settings override it. ResolveAlignment swaps left and right for
 * right-to-left text.
 */
using System;
using System.Drawing;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class HtmlDocumentImporter : ContentWriterBase, IDisposable
{
	/// <summary>
	/// Most properties need their key to be present, and several also need a non-empty or true
	/// value, so a false underline, strikeout or all-caps never clears one the format already has.
	/// Font names and locale strings have single quotes trimmed from both ends, so "'Name'" becomes
	/// "Name".
	/// </summary>
	private void ApplyCharacterStyle(CellStyleBuilder style, CharacterFormat format)
	{
		if (style.HasKey(2))
		{
			format.Bold = style.GetBold();
		}
		if (style.HasKey(4))
		{
			format.Italic = style.GetItalic();
		}
		if (style.HasKey(3) && style.GetUnderline())
		{
			format.UnderlineStyle = UnderlineStyle.Single;
		}
		if (style.HasKey(5) && style.GetStrikeout())
		{
			format.IsStrikeout = true;
		}
		if (style.HasKey(6) && style.GetTextColor() != Color.Empty)
		{
			format.SetTextColor(style.GetTextColor());
		}
		if (style.HasKey(1) && style.GetFontName().Length > 0)
		{
			format.FontName = style.GetFontName().Trim('\'');
		}
		// The far-east and bidi font names below are both gated on the same key, and each is
		// copied only when its own string is non-empty.
		if (style.HasKey(42) && !string.IsNullOrEmpty(style.GetFontNameFarEast()))
		{
			format.FontNameFarEast = style.GetFontNameFarEast().Trim('\'');
		}
		if (style.HasKey(42) && !string.IsNullOrEmpty(style.GetFontNameBidi()))
		{
			format.FontNameBidi = style.GetFontNameBidi().Trim('\'');
		}
		if (style.HasKey(44) && !string.IsNullOrEmpty(style.GetLocaleAscii()))
		{
			// The parsed locale id is narrowed to short by a cast, which keeps only the low 16
			// bits of a larger value.
			format.LocaleIdASCII = (short)AlignmentFormatter.ParseLocaleId(style.GetLocaleAscii().Trim('\''));
		}
		if (style.HasKey(45) && !string.IsNullOrEmpty(style.GetLocaleFarEast()))
		{
			format.LocaleIdFarEast = (short)AlignmentFormatter.ParseLocaleId(style.GetLocaleFarEast().Trim('\''));
		}
		if (style.HasKey(46) && !string.IsNullOrEmpty(style.GetLocaleBidi()))
		{
			format.LocaleIdBi = (short)AlignmentFormatter.ParseLocaleId(style.GetLocaleBidi().Trim('\''));
		}
		if (style.HasKey(0))
		{
			format.FontSize = style.GetFontSize();
			// The bidi font size follows the plain size only for bidi formats that have no bidi
			// size key of their own, so an explicit bidi size is kept.
			if (format.Bidi && !format.HasKey(350))
			{
				format.FontSizeBidi = style.GetFontSize();
			}
		}
		if (style.HasKey(7) && style.GetBackColor() != Color.Empty)
		{
			format.TextBackgroundColor = style.GetBackColor();
		}
		// No key check is made here; any value other than None is applied, and None never resets
		// an existing setting.
		if (style.GetSubSuperScript() != SubSuperScript.None)
		{
			format.SubSuperScript = style.GetSubSuperScript();
		}
		if (style.HasKey(28) && style.GetAllCaps())
		{
			format.AllCaps = style.GetAllCaps();
		}
	}

	/// <summary>
	/// When the list branch calls ApplyListStyle, the method returns before the indent step, so
	/// such nodes never get the fixed indent.
	/// </summary>
	private void ApplyIndentForNode(ParagraphFormat format, CellStyleBuilder style, XmlNode node)
	{
		if ((style.HasListMarker || style.HasListType) && node.Name.ToLower() == BookmarkStart.b("", 14) && node.Name.ToLower() != BookmarkStart.b("", 14))
		{
			if (node.ParentNode.Name.ToLower() == BookmarkStart.b("", 14) || node.ParentNode.Name.ToLower() == BookmarkStart.b("", 14))
			{
				ApplyListStyle(node);
				return;
			}
		}
		// Nodes whose upper-cased name matches get a fixed left indent of 35, replacing any
		// earlier value.
		if (node.Name.ToUpper() == BookmarkStart.b("", 14))
		{
			format.LeftIndent = 35f;
		}
	}

	/// <summary>
	/// Works in two phases: a default border style fills all four sides, and then each side is
	/// overwritten from its own settings.
	/// </summary>
	private void ApplyParagraphBorders(ParagraphFormat format, CellStyleBuilder style)
	{
		if (style.Borders.DefaultStyle != BorderStyle.None)
		{
			if (style.Borders.DefaultColor != Color.Empty)
			{
				format.Borders.Bottom.Color = style.Borders.BottomColor;
				format.Borders.Top.Color = style.Borders.TopColor;
				format.Borders.Left.Color = style.Borders.LeftColor;
				format.Borders.Right.Color = style.Borders.RightColor;
			}
			else
			{
				format.Borders.Bottom.Color = format.Borders.Top.Color = format.Borders.Left.Color = format.Borders.Right.Color = Color.Silver;
			}
			if (style.Borders.DefaultWidth == -1f)
			{
				format.Borders.Bottom.LineWidth = 1f;
				format.Borders.Top.LineWidth = 1f;
				format.Borders.Left.LineWidth = 1f;
				format.Borders.Right.LineWidth = 1f;
			}
			else
			{
				format.Borders.Bottom.LineWidth = style.Borders.BottomWidth;
				format.Borders.Top.LineWidth = style.Borders.TopWidth;
				format.Borders.Left.LineWidth = style.Borders.LeftWidth;
				format.Borders.Right.LineWidth = style.Borders.RightWidth;
			}
			format.Borders.Bottom.BorderType = style.Borders.BottomStyle;
			format.Borders.Top.BorderType = style.Borders.TopStyle;
			format.Borders.Left.BorderType = style.Borders.LeftStyle;
			format.Borders.Right.BorderType = style.Borders.RightStyle;
		}
		// Colour and border type are copied for every side regardless of phase one, but width only
		// when it is non-negative. For example, with a default style set, an empty default colour,
		// default width -1 and bottom width -1, the bottom keeps width 1 from phase one, but its
		// silver colour is replaced by BottomColor.
		if (style.Borders.BottomWidth >= 0f)
		{
			format.Borders.Bottom.LineWidth = style.Borders.BottomWidth;
		}
		format.Borders.Bottom.Color = style.Borders.BottomColor;
		format.Borders.Bottom.BorderType = style.Borders.BottomStyle;
		if (style.Borders.TopWidth >= 0f)
		{
			format.Borders.Top.LineWidth = style.Borders.TopWidth;
		}
		format.Borders.Top.Color = style.Borders.TopColor;
		format.Borders.Top.BorderType = style.Borders.TopStyle;
		if (style.Borders.LeftWidth >= 0f)
		{
			format.Borders.Left.LineWidth = style.Borders.LeftWidth;
		}
		format.Borders.Left.Color = style.Borders.LeftColor;
		format.Borders.Left.BorderType = style.Borders.LeftStyle;
		if (style.Borders.RightWidth >= 0f)
		{
			format.Borders.Right.LineWidth = style.Borders.RightWidth;
		}
		format.Borders.Right.Color = style.Borders.RightColor;
		format.Borders.Right.BorderType = style.Borders.RightStyle;
	}

	/// <summary>
	/// Returns early when there is no current state, but otherwise reads currentParagraph without a
	/// null check, so a paragraph must exist before this is called.
	/// </summary>
	private void ApplyParagraphFormat()
	{
		if (currentState == null)
		{
			return;
		}
		ParagraphFormat format = currentParagraph.Format;
		if (currentState.HasKey(7))
		{
			format.BackColor = currentState.GetBackColor();
		}
		if (currentState.HasKey(12))
		{
			format.LeftIndent = currentState.GetLeftIndent();
		}
		// Runs after the indent step, so on the first run both values add up: an indent of 20 with
		// a left space of 5 gives 25. The same left space is also used as the left border spacing
		// further down.
		if (IsFirstRun && currentState.HasKey(25))
		{
			format.LeftIndent += currentState.GetLeftSpace();
		}
		if (currentState.HasKey(27))
		{
			format.IsBidi = currentState.GetBidi();
		}
		if (currentState.HasKey(10))
		{
			format.HorizontalAlignment = currentState.GetHorizontalAlignment();
		}
		if (currentState.Borders.DefaultStyle != BorderStyle.None)
		{
			format.Borders.Bottom.BorderType = currentState.Borders.BottomStyle;
			format.Borders.Top.BorderType = currentState.Borders.TopStyle;
			format.Borders.Left.BorderType = currentState.Borders.LeftStyle;
			format.Borders.Right.BorderType = currentState.Borders.RightStyle;
			if (currentState.Borders.DefaultColor != Color.Empty)
			{
				format.Borders.Bottom.Color = currentState.Borders.BottomColor;
				format.Borders.Top.Color = currentState.Borders.TopColor;
				format.Borders.Left.Color = currentState.Borders.LeftColor;
				format.Borders.Right.Color = currentState.Borders.RightColor;
			}
			else
			{
				format.Borders.Bottom.Color = format.Borders.Top.Color = format.Borders.Left.Color = format.Borders.Right.Color = Color.Silver;
			}
			if (currentState.Borders.DefaultWidth == -1f)
			{
				format.Borders.Bottom.LineWidth = 1f;
				format.Borders.Top.LineWidth = 1f;
				format.Borders.Left.LineWidth = 1f;
				format.Borders.Right.LineWidth = 1f;
			}
			else
			{
				format.Borders.Bottom.LineWidth = currentState.Borders.BottomWidth;
				format.Borders.Top.LineWidth = currentState.Borders.TopWidth;
				format.Borders.Left.LineWidth = currentState.Borders.LeftWidth;
				format.Borders.Right.LineWidth = currentState.Borders.RightWidth;
			}
		}
		// Unlike ApplyParagraphBorders, the top and bottom overrides apply only when that side's
		// style is not None, and they copy width, colour and type together; left and right have no
		// such override.
		if (currentState.Borders.BottomStyle != BorderStyle.None)
		{
			format.Borders.Bottom.BorderType = currentState.Borders.BottomStyle;
			format.Borders.Bottom.LineWidth = currentState.Borders.BottomWidth;
			format.Borders.Bottom.Color = currentState.Borders.BottomColor;
		}
		if (currentState.Borders.TopStyle != BorderStyle.None)
		{
			format.Borders.Top.BorderType = currentState.Borders.TopStyle;
			format.Borders.Top.LineWidth = currentState.Borders.TopWidth;
			format.Borders.Top.Color = currentState.Borders.TopColor;
		}
		if (currentState.HasKey(25))
		{
			format.Borders.Left.Space = currentState.GetLeftSpace();
		}
		if (currentState.HasKey(30))
		{
			format.Borders.Right.Space = currentState.GetRightSpace();
		}
		if (currentState.HasKey(31))
		{
			format.Borders.Top.Space = currentState.GetTopSpace();
		}
		if (currentState.HasKey(32))
		{
			format.Borders.Bottom.Space = currentState.GetBottomSpace();
		}
		// The flag is consumed here, so only the first paragraph formatted after it was set gets
		// the page break.
		if (IsParagraphOpen)
		{
			format.PageBreakBefore = true;
			IsParagraphOpen = false;
		}
		// The hidden flag is always assigned, so a false value clears any hidden setting left on
		// the paragraph mark.
		currentParagraph.BreakCharacterFormat.Hidden = currentState.GetHidden();
	}

	/// <summary>
	/// Only Left and Right are mirrored: Left with right-to-left gives Right, and Right gives Left.
	/// Every other alignment is returned unchanged.
	/// </summary>
	internal static HorizontalAlignment ResolveAlignment(HorizontalAlignment alignment, bool isRightToLeft)
	{
		switch (alignment)
		{
		case HorizontalAlignment.Left:
			return isRightToLeft ? HorizontalAlignment.Right : HorizontalAlignment.Left;
		case HorizontalAlignment.Right:
			return isRightToLeft ? HorizontalAlignment.Left : HorizontalAlignment.Right;
		default:
			return alignment;
		}
	}

	/// <summary>
	/// Unlike ApplyParagraphFormat, background, indent, bidi and alignment are copied without key
	/// checks, so unset run-state values still overwrite the paragraph. A paragraph is created
	/// through GetOrCreateParagraph when none is current.
	/// </summary>
	private void ApplyNextParagraphFormat()
	{
		if (RunState == null)
		{
			return;
		}
		ParagraphFormat format = (currentParagraph == null) ? GetOrCreateParagraph().Format : currentParagraph.Format;
		format.BackColor = RunState.GetBackColor();
		format.LeftIndent = RunState.GetLeftIndent();
		format.IsBidi = RunState.GetBidi();
		format.HorizontalAlignment = RunState.GetHorizontalAlignment();
		if (RunState.Borders.DefaultStyle != BorderStyle.None)
		{
			format.Borders.Bottom.BorderType = RunState.Borders.BottomStyle;
			format.Borders.Top.BorderType = RunState.Borders.TopStyle;
			format.Borders.Left.BorderType = RunState.Borders.LeftStyle;
			format.Borders.Right.BorderType = RunState.Borders.RightStyle;
			if (currentState.Borders.DefaultColor != Color.Empty)
			{
				format.Borders.Bottom.Color = RunState.Borders.BottomColor;
				format.Borders.Top.Color = RunState.Borders.TopColor;
				format.Borders.Left.Color = RunState.Borders.LeftColor;
				format.Borders.Right.Color = RunState.Borders.RightColor;
			}
			else
			{
				format.Borders.Bottom.Color = format.Borders.Top.Color = format.Borders.Left.Color = format.Borders.Right.Color = Color.Silver;
			}
			if (currentState.Borders.DefaultWidth == -1f)
			{
				format.Borders.Bottom.LineWidth = 1f;
				format.Borders.Top.LineWidth = 1f;
				format.Borders.Left.LineWidth = 1f;
				format.Borders.Right.LineWidth = 1f;
			}
			else
			{
				format.Borders.Bottom.LineWidth = RunState.Borders.BottomWidth;
				format.Borders.Top.LineWidth = RunState.Borders.TopWidth;
				format.Borders.Left.LineWidth = RunState.Borders.LeftWidth;
				format.Borders.Right.LineWidth = RunState.Borders.RightWidth;
			}
		}
		// Only the top and bottom overrides are applied here; this method sets no border spacing,
		// page break or hidden flag.
		if (RunState.Borders.BottomStyle != BorderStyle.None)
		{
			format.Borders.Bottom.BorderType = RunState.Borders.BottomStyle;
			format.Borders.Bottom.LineWidth = RunState.Borders.BottomWidth;
			format.Borders.Bottom.Color = RunState.Borders.BottomColor;
		}
		if (RunState.Borders.TopStyle != BorderStyle.None)
		{
			format.Borders.Top.BorderType = RunState.Borders.TopStyle;
			format.Borders.Top.LineWidth = RunState.Borders.TopWidth;
			format.Borders.Top.Color = RunState.Borders.TopColor;
		}
	}
}
