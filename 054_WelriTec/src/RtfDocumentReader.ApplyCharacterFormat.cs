/*
 * Transfers parsed RTF state onto document objects. It covers paragraphs after a pending break,
 * new sections, twip values, font strings, break-character formats, run character formats and
 * shape geometry. The reader's fields carry state between calls: hasPendingBreak2 gates paragraph
 * normalization, currentContext supplies break formatting, currentBody follows the newest section,
 * and group changes how shape coordinates are read.
 */
using System;

using WelriTec;
using WelriTec.Interface;
using WelriTec.Fields;
using WelriTec.Documents;
using WelriTec.Fields.Shape;
using WelriTec.Formatting;

internal partial class RtfDocumentReader : IDisposable
{
	/// <summary>
	/// Resets each listed paragraph property to its default when it differs from that default and
	/// HasKey reports no explicit key for it, so only values keyed on this paragraph survive. The
	/// flag is cleared up front, so later calls return at once until hasPendingBreak2 is set again;
	/// a null paragraph leaves the flag set.
	/// </summary>
	private void NormalizeParagraphFormat(IParagraph paragraph)
	{
		if (paragraph == null || !hasPendingBreak2)
		{
			return;
		}
		hasPendingBreak2 = false;
		if (paragraph.Format.HorizontalAlignment != HorizontalAlignment.Left && !paragraph.Format.HasKey(1020))
		{
			paragraph.Format.HorizontalAlignment = HorizontalAlignment.Left;
		}
		if (paragraph.Format.LeftIndent != 0f && !paragraph.Format.HasKey(1160))
		{
			paragraph.Format.LeftIndent = 0f;
		}
		if (paragraph.Format.RightIndent != 0f && !paragraph.Format.HasKey(1150))
		{
			paragraph.Format.RightIndent = 0f;
		}
		if (paragraph.Format.FirstLineIndent != 0f && !paragraph.Format.HasKey(1170))
		{
			paragraph.Format.FirstLineIndent = 0f;
		}
		if (paragraph.Format.AfterSpacing != 0f && !paragraph.Format.HasKey(1220))
		{
			paragraph.Format.AfterSpacing = 0f;
		}
		if (paragraph.Format.BeforeSpacing != 0f && !paragraph.Format.HasKey(1200))
		{
			paragraph.Format.BeforeSpacing = 0f;
		}
		if (paragraph.Format.AfterAutoSpacing && !paragraph.Format.HasKey(1230))
		{
			paragraph.Format.AfterAutoSpacing = false;
		}
		if (paragraph.Format.BeforeAutoSpacing && !paragraph.Format.HasKey(1210))
		{
			paragraph.Format.BeforeAutoSpacing = false;
		}
		if (paragraph.Format.KeepLines && !paragraph.Format.HasKey(1040))
		{
			paragraph.Format.KeepLines = false;
		}
		// Both line-spacing checks end in the same Multiple/12f reset, so returning after the
		// first skips a repeated assignment.
		if (paragraph.Format.HasValue(1655) && !paragraph.Format.HasKey(1655))
		{
			paragraph.Format.LineSpacingRule = LineSpacingRule.Multiple;
			paragraph.Format.LineSpacing = 12f;
			return;
		}
		if (paragraph.Format.HasValue(1650) && !paragraph.Format.HasKey(1650))
		{
			paragraph.Format.LineSpacingRule = LineSpacingRule.Multiple;
			paragraph.Format.LineSpacing = 12f;
		}
	}

	/// <summary>
	/// currentBody is taken from LastSection, so later content lands in the new section only if Add
	/// places it last.
	/// </summary>
	private void AddSection(ISection section)
	{
		this.document.ChildObjects.Add(section);
		this.currentBody = this.document.LastSection.Body;
	}

	/// <summary>
	/// A twip is a twentieth of a point: "240" gives 12f and "-30" gives -1.5f. Non-numeric text
	/// makes Convert.ToInt32 throw FormatException.
	/// </summary>
	private float ParseTwipsToPoints(string value)
	{
		int twips = Convert.ToInt32(value);
		return Convert.ToSingle(twips / 20f);
	}

	/// <summary>
	/// Slot 0 gets text before the first number, slot 1 every digit, and slot 2 every other
	/// character after that. "Arial10Bold" gives ["Arial","10","Bold"], but "a1b2" gives
	/// ["a","12","b"] because later digits still join slot 1. A slot that gets no characters stays
	/// null, so an empty string yields three nulls.
	/// </summary>
	private string[] SplitFontList(string value)
	{
		string[] array = new string[3];
		bool numberFound = false;
		for (int index = 0; index < value.Length; index++)
		{
			char c = value[index];
			if (char.IsDigit(c) || IsSignedNumberAt(value, index))
			{
				array[1] = array[1] + c;
				numberFound = true;
			}
			else if (numberFound)
			{
				array[2] = array[2] + c;
			}
			else
			{
				array[0] = array[0] + c;
			}
		}
		return array;
	}

	/// <summary>
	/// The length check stops a trailing '-' from reading past the end.
	/// </summary>
	private bool IsSignedNumberAt(string value, int index)
	{
		char c = value[index];
		return c == '-' && index < value.Length - 1 && char.IsDigit(value[index + 1]);
	}

	/// <summary>
	/// Clearing first keeps values from an earlier paragraph out of this break format. After that
	/// only set values are applied: a positive size, flags that are On, colors whose companion bool
	/// is true and a non-empty font name. An Off flag therefore leaves the cleared default.
	/// </summary>
	private void ApplyBreakFormatting(IParagraph paragraph)
	{
		paragraph.BreakCharacterFormat.ClearFormatting();
		if (currentContext.wja > 0f)
		{
			paragraph.BreakCharacterFormat.FontSize = currentContext.wja;
		}
		if (currentContext.wiu)
		{
			paragraph.BreakCharacterFormat.SetTextColor(RtfColor.ConvertToColor(currentContext.wit));
		}
		if (currentContext.wiz.Length > 0)
		{
			paragraph.BreakCharacterFormat.FontName = currentContext.wiz;
		}
		if (currentContext.win == FlagValue.On)
		{
			paragraph.BreakCharacterFormat.Bold = true;
		}
		if (currentContext.wio == FlagValue.On)
		{
			paragraph.BreakCharacterFormat.Italic = true;
		}
		if (currentContext.wip == FlagValue.On)
		{
			paragraph.BreakCharacterFormat.UnderlineStyle = UnderlineStyle.Single;
		}
		if (currentContext.wir == FlagValue.On)
		{
			paragraph.BreakCharacterFormat.AllCaps = true;
		}
		if (currentContext.wis == FlagValue.On)
		{
			paragraph.BreakCharacterFormat.IsSmallCaps = true;
		}
		if (currentContext.wiw)
		{
			paragraph.BreakCharacterFormat.TextBackgroundColor = RtfColor.ConvertToColor(currentContext.wiv);
		}
		if (currentContext.wiy)
		{
			paragraph.BreakCharacterFormat.HighlightColor = RtfColor.ConvertToColor(currentContext.wix);
		}
	}

	/// <summary>
	/// Tri-state flags work differently here than in ApplyBreakFormatting: Off writes false, and
	/// Undefined leaves the format untouched. When wjj is On, the size is also copied to
	/// FontSizeBidi and the locale goes to LocaleIdBi instead of LocaleIdASCII.
	/// </summary>
	private void ApplyCharacterFormat(CharacterFormat format, BreakFormatSource source)
	{
		string[] array;
		if (source.wja > 0f)
		{
			format.FontSize = source.wja;
			if (source.wjj == FlagValue.On)
			{
				format.FontSizeBidi = source.wja;
			}
		}
		if (source.wiu)
		{
			format.SetTextColor(RtfColor.ConvertToColor(source.wit));
		}
		if (source.wiw)
		{
			format.TextBackgroundColor = RtfColor.ConvertToColor(source.wiv);
		}
		if (source.wiy)
		{
			format.HighlightColor = RtfColor.ConvertToColor(source.wix);
		}
		if (!string.IsNullOrEmpty(source.wiz))
		{
			if (source.wiz.Contains(BookmarkStart.b("", 8)) && source.wiz.Contains(BookmarkStart.b("", 8)))
			{
				// '(' becomes a '|' separator and the marker text is removed before splitting,
				// with empty pieces dropped. With two or more pieces, the first becomes the font
				// name and the second is passed to wgn for the locale. Otherwise the whole string
				// is kept as the font name.
				string text = source.wiz.Replace('(', '|').Replace(BookmarkStart.b("", 8), string.Empty);
				array = text.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
				if (array.Length > 1)
				{
					format.FontName = array[0].Trim();
					if (source.wjj == FlagValue.On)
					{
						format.LocaleIdBi = this.wgn(array[1].Trim());
					}
					else
					{
						format.LocaleIdASCII = this.wgn(array[1].Trim());
					}
				}
				else
				{
					format.FontName = source.wiz;
				}
			}
			else
			{
				format.FontName = source.wiz;
			}
			if (source.wiz == BookmarkStart.b("", 8) || source.wiz == BookmarkStart.b("", 8))
			{
				format.Italic = true;
			}
		}
		// int.MinValue means no locale was given.
		if (source.wjt != int.MinValue)
		{
			if (source.wjj == FlagValue.On)
			{
				format.LocaleIdBi = (short)source.wjt;
			}
			else
			{
				format.LocaleIdASCII = (short)source.wjt;
			}
		}
		if (source.win != FlagValue.Undefined)
		{
			format.Bold = source.win == FlagValue.On;
		}
		if (source.wio != FlagValue.Undefined)
		{
			format.Italic = source.wio == FlagValue.On;
		}
		if (source.wir != FlagValue.Undefined)
		{
			format.AllCaps = source.wir == FlagValue.On;
		}
		if (source.wis != FlagValue.Undefined)
		{
			format.IsSmallCaps = source.wis == FlagValue.On;
		}
		// On uses the wjk style, or Single when wjk is None. Off clears the underline. Undefined
		// leaves it unchanged.
		if (source.wip == FlagValue.On)
		{
			if (source.wjk != UnderlineStyle.None)
			{
				format.UnderlineStyle = source.wjk;
			}
			else
			{
				format.UnderlineStyle = UnderlineStyle.Single;
			}
		}
		else if (source.wip == FlagValue.Off)
		{
			format.UnderlineStyle = UnderlineStyle.None;
		}
		if (source.wiq != FlagValue.Undefined)
		{
			format.IsStrikeout = source.wiq == FlagValue.On;
		}
		if (source.wjj != FlagValue.Undefined)
		{
			format.Bidi = source.wjj == FlagValue.On;
		}
		// Shadow and hidden are plain bools, so their values always end up copied; the comparison
		// only skips redundant writes.
		if (source.wjl != format.IsShadow)
		{
			format.IsShadow = source.wjl;
		}
		if (source.wjm != format.Hidden)
		{
			format.Hidden = source.wjm;
		}
		if (source.wjn != SubSuperScript.None)
		{
			format.SubSuperScript = source.wjn;
		}
		// float.MaxValue marks spacing and position as unset.
		if (source.wjp != float.MaxValue)
		{
			format.CharacterSpacing = source.wjp;
		}
		if (source.wjq != float.MaxValue)
		{
			format.Position = source.wjq;
		}
		// TextScale has no unset marker and is always copied.
		format.TextScale = source.wjs;
		// Insertion wins when both revision flags are set. A wjy of DateTime.MinValue means no
		// time is recorded on the revision.
		if (source.wjv)
		{
			format.IsInsertRevision = source.wjv;
			format.InsertRevision = new EditRevision(WelriTec.Formatting.Revisions.EditRevisionType.Insertion);
			format.InsertRevision.nuo(source.wjx);
			if (source.wjy != DateTime.MinValue)
			{
				format.InsertRevision.nuq(source.wjy);
			}
		}
		else if (source.wjw)
		{
			format.IsDeleteRevision = source.wjw;
			format.DeleteRevision = new EditRevision(WelriTec.Formatting.Revisions.EditRevisionType.Deletion);
			format.DeleteRevision.nuo(source.wjx);
			if (source.wjy != DateTime.MinValue)
			{
				format.DeleteRevision.nuq(source.wjy);
			}
		}
	}

	/// <summary>
	/// Copies size, origins, alignment, position, wrapping and z-order from a shape into the state.
	/// Inside a group, Top and Left are divided by 20 and Left is shifted by group.Left: Top 2400
	/// becomes 120f, and Left 400 with group.Left 10 becomes 30f. Outside a group both are copied
	/// unchanged.
	/// </summary>
	private void CopyShapeProperties(ShapeBase shape, ListState state)
	{
		state.wly((float)shape.Width);
		state.wlw((float)shape.Height);
		state.wlx(100f);
		state.wlv(100f);
		state.wlg = shape.VerticalOrigin;
		state.wlh = shape.HorizontalOrigin;
		state.wkz = ((global::ShapeObject)shape).HorizontalAlignment;
		state.wlf = ((global::ShapeObject)shape).VerticalAlignment;
		state.wlb = ((this.group != null) ? ((float)(shape.Top / 20.0)) : ((float)shape.Top));
		state.wla = ((this.group != null) ? ((float)(shape.Left / 20.0 + (double)this.group.Left)) : ((float)shape.Left));
		state.wld = (TextWrappingStyle)shape.__nd4735e3a265e16eee03f5971(4097);
		state.wlc = shape.BehindText;
		state.wle = shape.TextWrappingType;
		state.wlq = shape.ZOrder;
	}
}
