/*
 * Maps RTF reader state onto the document model. Character formatting held in a
 * CharacterFormatSource or in CurrentFrame is copied onto a CharacterFormat or a paragraph's break
 * mark, and shape geometry is copied onto an ImageLayout. Mostly, only values the source marks as
 * set overwrite the target: a positive size, a raised Has flag, a ThreeState other than Unknown,
 * or a number other than its sentinel. A language tag inside a font name becomes a numeric locale
 * id through GetLocaleId, which builds its table once and caches it in a static field.
 */
using System.Collections.Generic;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields.Shape;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class RtfReader
{
	/// <summary>
	/// Built lazily by GetLocaleId on the first non-null call; being static, every reader instance
	/// shares the same table afterwards.
	/// </summary>
	private static Dictionary<string, short> localeIds;

	/// <summary>
	/// Only True ThreeState values and raised color flags are applied, so False and Unknown both
	/// leave the cleared defaults, and any underline becomes Single whatever style the frame holds.
	/// </summary>
	private void ApplyBreakFormat(IParagraph paragraph)
	{
		// Clearing comes first because the checks below only ever switch properties on and never
		// off, so nothing set on an earlier break mark survives.
		paragraph.BreakCharacterFormat.ClearFormatting();
		if (CurrentFrame.FontSize > 0f)
		{
			paragraph.BreakCharacterFormat.FontSize = CurrentFrame.FontSize;
		}
		if (CurrentFrame.HasTextColor)
		{
			paragraph.BreakCharacterFormat.TextColor = ColorConverter.ToColor(CurrentFrame.TextColor);
		}
		if (CurrentFrame.FontName.Length > 0)
		{
			paragraph.BreakCharacterFormat.FontName = CurrentFrame.FontName;
		}
		if (CurrentFrame.Bold == ThreeState.True)
		{
			paragraph.BreakCharacterFormat.Bold = true;
		}
		if (CurrentFrame.Italic == ThreeState.True)
		{
			paragraph.BreakCharacterFormat.Italic = true;
		}
		if (CurrentFrame.Underline == ThreeState.True)
		{
			paragraph.BreakCharacterFormat.UnderlineStyle = UnderlineStyle.Single;
		}
		if (CurrentFrame.AllCaps == ThreeState.True)
		{
			paragraph.BreakCharacterFormat.AllCaps = true;
		}
		if (CurrentFrame.SmallCaps == ThreeState.True)
		{
			paragraph.BreakCharacterFormat.IsSmallCaps = true;
		}
		if (CurrentFrame.HasBackColor)
		{
			paragraph.BreakCharacterFormat.TextBackgroundColor = ColorConverter.ToColor(CurrentFrame.BackColor);
		}
		if (CurrentFrame.HasHighlight)
		{
			paragraph.BreakCharacterFormat.HighlightColor = ColorConverter.ToColor(CurrentFrame.HighlightColor);
		}
	}

	/// <summary>
	/// A FontSize of 0 or less, an Unknown ThreeState, a missing color flag, or float.MaxValue for
	/// spacing or position leaves the target unchanged; underline and TextScale are the exceptions
	/// and are always written.
	/// </summary>
	private void ApplyCharacterFormat(CharacterFormat format, CharacterFormatSource source)
	{
		if (source.FontSize > 0f)
		{
			format.FontSize = source.FontSize;
			// With Bidi on, the same size is also written to the right-to-left size.
			if (source.Bidi == ThreeState.True)
			{
				format.FontSizeBidi = source.FontSize;
			}
		}
		if (source.HasTextColor)
		{
			format.TextColor = ColorConverter.ToColor(source.TextColor);
		}
		if (source.HasBackColor)
		{
			format.TextBackgroundColor = ColorConverter.ToColor(source.BackColor);
		}
		if (source.HasHighlight)
		{
			format.HighlightColor = ColorConverter.ToColor(source.HighlightColor);
		}
		if (!string.IsNullOrEmpty(source.FontName))
		{
			if (source.FontName.Contains(ColumnCollection.GetString("", 18)) && source.FontName.Contains(ColumnCollection.GetString("", 18)))
			{
				// Each '(' becomes a '|' and the marker text is removed before splitting, so a
				// name reading 'A (B' once the marker is gone becomes 'A |B' and splits into 'A '
				// and 'B', trimmed to the font and its language tag.
				string fontName = source.FontName.Replace('(', '|').Replace(ColumnCollection.GetString("", 18), string.Empty);
				string[] parts = fontName.Split(new char[] { '|' }, System.StringSplitOptions.RemoveEmptyEntries);
				// A single part means there is no usable tag, so the untouched source name is
				// kept.
				if (parts.Length > 1)
				{
					format.FontName = parts[0].Trim();
					if (source.Bidi == ThreeState.True)
					{
						// The tag's locale goes to the bidi or the ASCII slot depending on
						// direction; a tag missing from the table yields 1033.
						format.LocaleIdBi = GetLocaleId(parts[1].Trim());
					}
					else
					{
						format.LocaleIdASCII = GetLocaleId(parts[1].Trim());
					}
				}
				else
				{
					format.FontName = source.FontName;
				}
			}
			else
			{
				format.FontName = source.FontName;
			}
			// This forced italic is applied before the Italic check below, so an explicit Italic
			// value in the source still overrides it.
			if (source.FontName == ColumnCollection.GetString("", 18) || source.FontName == ColumnCollection.GetString("", 18))
			{
				format.Italic = true;
			}
		}
		// int.MinValue means no explicit locale; because this runs after the font name step, an
		// explicit locale replaces one taken from the name's tag.
		if (source.LocaleId != int.MinValue)
		{
			if (source.Bidi == ThreeState.True)
			{
				format.LocaleIdBi = (short)source.LocaleId;
			}
			else
			{
				format.LocaleIdASCII = (short)source.LocaleId;
			}
		}
		if (source.Bold != ThreeState.Unknown)
		{
			format.Bold = source.Bold == ThreeState.True;
		}
		if (source.Italic != ThreeState.Unknown)
		{
			format.Italic = source.Italic == ThreeState.True;
		}
		if (source.AllCaps != ThreeState.Unknown)
		{
			format.AllCaps = source.AllCaps == ThreeState.True;
		}
		if (source.SmallCaps != ThreeState.Unknown)
		{
			format.IsSmallCaps = source.SmallCaps == ThreeState.True;
		}
		// Unlike the other flags, anything but True clears the underline, Unknown included; True
		// paired with style None is raised to Single.
		if (source.Underline == ThreeState.True)
		{
			if (source.UnderlineStyle == UnderlineStyle.None)
			{
				format.UnderlineStyle = UnderlineStyle.Single;
			}
			else
			{
				format.UnderlineStyle = source.UnderlineStyle;
			}
		}
		else
		{
			format.UnderlineStyle = UnderlineStyle.None;
		}
		if (source.Strikeout != ThreeState.Unknown)
		{
			format.IsStrikeout = source.Strikeout == ThreeState.True;
		}
		if (source.Bidi != ThreeState.Unknown)
		{
			format.Bidi = source.Bidi == ThreeState.True;
		}
		// Shadow and Hidden are plain booleans with no unset state, so they are copied whenever
		// they differ from the target.
		if (source.Shadow != format.IsShadow)
		{
			format.IsShadow = source.Shadow;
		}
		if (source.Hidden != format.Hidden)
		{
			format.Hidden = source.Hidden;
		}
		if (source.SubSuperScript != SubSuperScript.None)
		{
			format.SubSuperScript = source.SubSuperScript;
		}
		if (source.CharacterSpacing != float.MaxValue)
		{
			format.CharacterSpacing = source.CharacterSpacing;
		}
		if (source.Position != float.MaxValue)
		{
			format.Position = source.Position;
		}
		// TextScale has no sentinel and is copied unconditionally.
		format.TextScale = source.TextScale;
	}

	/// <summary>
	/// The scale is fixed at 100 percent on both axes, and the origin enums are translated by the
	/// two mapping helpers below.
	/// </summary>
	private void CopyShapeLayout(ShapeObject2 shape, ImageLayout layout)
	{
		layout.SetWidth((float)shape.GetWidth());
		layout.SetHeight((float)shape.GetHeight());
		layout.SetWidthScale(100f);
		layout.SetHeightScale(100f);
		layout.VerticalOrigin = ToVerticalOrigin(shape.GetVerticalPosition());
		layout.HorizontalOrigin = ToHorizontalOrigin(shape.GetHorizontalPosition());
		layout.HorizontalAlignment = (ShapeHorizontalAlignment)shape.GetHorizontalAlignment();
		layout.VerticalAlignment = (ShapeVerticalAlignment)shape.GetVerticalAlignment();
		// Inside a group shape, top and left are divided by 20 and only left is shifted by the
		// group's left, so a left of 2000 in a group at left 50 gives 2000 / 20 + 50 = 150;
		// outside a group both values are used as they are.
		layout.VerticalPosition = groupShape != null ? (float)(shape.GetTop() / 20d) : (float)shape.GetTop();
		layout.HorizontalPosition = groupShape != null ? (float)(shape.GetLeft() / 20d + groupShape.GetLeft()) : (float)shape.GetLeft();
		layout.TextWrappingStyle = (TextWrappingStyle)shape.GetPropertyValue(4097);
		layout.IsInFrontText = shape.IsInFrontText();
		layout.TextWrappingType = shape.GetTextWrappingType();
		layout.LongValue = shape.GetLongValue();
	}

	/// <summary>
	/// Positions not listed fall back to Margin, the same default ToHorizontalOrigin uses.
	/// </summary>
	private VerticalOrigin ToVerticalOrigin(RelativeVerticalPosition position)
	{
		switch (position)
		{
			case RelativeVerticalPosition.Margin:
				return VerticalOrigin.Margin;
			case RelativeVerticalPosition.Page:
				return VerticalOrigin.Page;
			case RelativeVerticalPosition.Paragraph:
				return VerticalOrigin.Paragraph;
			case RelativeVerticalPosition.Line:
				return VerticalOrigin.Line;
			case RelativeVerticalPosition.TopMargin:
				return VerticalOrigin.TopMarginArea;
			case RelativeVerticalPosition.BottomMargin:
				return VerticalOrigin.BottomMarginArea;
			case RelativeVerticalPosition.InsideMargin:
				return VerticalOrigin.InnerMarginArea;
			case RelativeVerticalPosition.OutsideMargin:
				return VerticalOrigin.OuterMarginArea;
			default:
				return VerticalOrigin.Margin;
		}
	}

	private HorizontalOrigin ToHorizontalOrigin(RelativeHorizontalPosition position)
	{
		switch (position)
		{
			case RelativeHorizontalPosition.Margin:
				return HorizontalOrigin.Margin;
			case RelativeHorizontalPosition.Page:
				return HorizontalOrigin.Page;
			case RelativeHorizontalPosition.Column:
				return HorizontalOrigin.Column;
			case RelativeHorizontalPosition.Character:
				return HorizontalOrigin.Character;
			case RelativeHorizontalPosition.LeftMargin:
				return HorizontalOrigin.LeftMarginArea;
			case RelativeHorizontalPosition.RightMargin:
				return HorizontalOrigin.RightMarginArea;
			case RelativeHorizontalPosition.InsideMargin:
				return HorizontalOrigin.InnerMarginArea;
			case RelativeHorizontalPosition.OutsideMargin:
				return HorizontalOrigin.OuterMarginArea;
			default:
				return HorizontalOrigin.Margin;
		}
	}

	/// <summary>
	/// Null and any language not in the table both return 1033; the table holds 32 entries mapping
	/// to 1025 through 1056, and lookup uses the dictionary's default case-sensitive string
	/// comparison.
	/// </summary>
	private short GetLocaleId(string language)
	{
		if (language == null)
		{
			return 1033;
		}
		if (localeIds == null)
		{
			Dictionary<string, short> ids = new Dictionary<string, short>(32);
			ids.Add(ColumnCollection.GetString("", 3), 1025);
			ids.Add(ColumnCollection.GetString("", 3), 1026);
			ids.Add(ColumnCollection.GetString("", 3), 1027);
			ids.Add(ColumnCollection.GetString("", 3), 1028);
			ids.Add(ColumnCollection.GetString("", 3), 1029);
			ids.Add(ColumnCollection.GetString("", 3), 1030);
			ids.Add(ColumnCollection.GetString("", 3), 1031);
			ids.Add(ColumnCollection.GetString("", 3), 1032);
			ids.Add(ColumnCollection.GetString("", 3), 1033);
			ids.Add(ColumnCollection.GetString("", 3), 1034);
			ids.Add(ColumnCollection.GetString("", 3), 1035);
			ids.Add(ColumnCollection.GetString("", 3), 1036);
			ids.Add(ColumnCollection.GetString("", 3), 1037);
			ids.Add(ColumnCollection.GetString("", 3), 1038);
			ids.Add(ColumnCollection.GetString("", 3), 1039);
			ids.Add(ColumnCollection.GetString("", 3), 1040);
			ids.Add(ColumnCollection.GetString("", 3), 1041);
			ids.Add(ColumnCollection.GetString("", 3), 1042);
			ids.Add(ColumnCollection.GetString("", 3), 1043);
			ids.Add(ColumnCollection.GetString("", 3), 1044);
			ids.Add(ColumnCollection.GetString("", 3), 1045);
			ids.Add(ColumnCollection.GetString("", 3), 1046);
			ids.Add(ColumnCollection.GetString("", 3), 1047);
			ids.Add(ColumnCollection.GetString("", 3), 1048);
			ids.Add(ColumnCollection.GetString("", 3), 1049);
			ids.Add(ColumnCollection.GetString("", 3), 1050);
			ids.Add(ColumnCollection.GetString("", 3), 1051);
			ids.Add(ColumnCollection.GetString("", 3), 1052);
			ids.Add(ColumnCollection.GetString("", 3), 1053);
			ids.Add(ColumnCollection.GetString("", 3), 1054);
			ids.Add(ColumnCollection.GetString("", 3), 1055);
			ids.Add(ColumnCollection.GetString("", 3), 1056);
			// The field is assigned only after every entry is added, so the null check above is
			// all that decides whether the table exists.
			localeIds = ids;
		}
		short id;
		if (localeIds.TryGetValue(language, out id))
		{
			return id;
		}
		return 1033;
	}

	/// <summary>
	/// Produces a blank source whose only preset value is the base style's font name, when a base
	/// style exists.
	/// </summary>
	private CharacterFormatSource CreateSourceFormat()
	{
		CharacterFormatSource format = new CharacterFormatSource();
		if (baseStyle != null)
		{
			format.FontName = baseStyle.GetFontName();
		}
		return format;
	}

	/// <summary>
	/// Returns a new source on each call; when resolvedFormat is null, only the base style's font
	/// name is filled in.
	/// </summary>
	private CharacterFormatSource GetResolvedFormat()
	{
		CharacterFormatSource format = CreateSourceFormat();
		if (resolvedFormat != null)
		{
			CopyFormatState(resolvedFormat, format);
		}
		return format;
	}
}
