/*
 * Converts section formatting between a BinarySectionFormat property list and a Section's model
 * objects, in both directions. SerializeSection goes through the format's property entries,
 * switches on each entry's raw value to copy the matching format value into the Section, its
 * PageSetup, footnote and endnote options and page borders, then copies columns and, on request, a
 * raw byte copy of the properties. SerializeSectionLayout goes the other way and writes model
 * values back through the format's setters, most of them multiplied by 20 and rounded. The private
 * helpers move one border at a time through a BorderRecord and fetch the border set only when it
 * is needed.
 */
using System;
using System.Collections.Generic;
using WelriTec.Formatting;
using WelriTec;
using WelriTec.Documents;

internal class SectionCodec {
    /// <summary>
    /// Fills section from format. Most lengths are divided by 20, so a stored 720 becomes 36f.
    /// Entries whose raw value has no case are ignored. When keepRawData is true, the serialized
    /// properties are also kept on the section so SerializeSectionLayout can read them back.
    /// </summary>
    public static void SerializeSection(BinarySectionFormat format, WelriTec.Section section, bool keepRawData)
	{
		WordSprm sprm = null;
		
		// Stays null until the first border entry; EnsureBorders then fetches pageSetup.Borders
		// once and the later border cases reuse it.
		WelriTec.Documents.Borders borders = null;
		WelriTec.PageSetup pageSetup = section.PageSetup;
		pageSetup.DefaultTabWidth = format.DefaultTabStop() / 20f;
		// The count is taken once before the loop, so the loop covers exactly the entries present
		// at this point.
		List<WordSprm> sprms = format.CurrentProperties().ToList();
		int sprmsLength = sprms.Count;
		// Runs before the loop: if there is no 12317 entry, orientation falls back to Portrait; if
		// there is one, case 12317 below overwrites the reset value.
		ResetOrientation(format.CurrentProperties(), pageSetup);
		for (int i = 0; i < sprmsLength; i++)
		{
			sprm = sprms[i];
			int sprmop = sprm.GetRawValue();
			switch (sprmop)
			{
			case 12294:
				section.ProtectForm = !format.FormProtected();
				break;
			case 12297:
				section.BreakCode = (SectionBreakType)format.ColumnBreakType();
				break;
			case 12298:
				pageSetup.DifferentFirstPageHeaderFooter = format.TitlePage();
				break;
			case 12306:
				if (format.ContinueNumbering())
				{
					section.EndnoteOptions.Position = FootnotePosition.PrintAsEndOfDocument;
				}
				else
				{
					section.EndnoteOptions.Position = FootnotePosition.PrintAsEndOfSection;
				}
				break;
			case 12307:
				// All three modifiers must be present, or none of the line numbering fields
				// change; a partial set leaves the page setup as it was.
				if (format.HasModifierAt(20501) && format.HasModifierAt(20507) && format.HasModifierAt(36886))
				{
					pageSetup.LineNumberingRestartMode = format.LineNumberingRestart();
					pageSetup.LineNumberingStep = format.VerticalPosition();
					pageSetup.LineNumberingStartValue = format.SectionCount();
					pageSetup.LineNumberingDistanceFromText = format.ParagraphSpacing() / 20f;
				}
				break;
			case 12313:
				pageSetup.ColumnsLineBetween = format.SuppressFootnotes();
				break;
			case 12314:
				pageSetup.VerticalAlignment = (PageAlignment)format.LineNumberingMode();
				break;
			case 12317:
				pageSetup.Orientation = (PageOrientation)format.PageNumberStyle();
				break;
			case 12347:
				section.FootnoteOptions.Position = (FootnotePosition)format.Orientation();
				break;
			case 12348:
				section.FootnoteOptions.RestartRule = (FootnoteRestartRule)format.PaperSize();
				break;
			case 12350:
				section.EndnoteOptions.RestartRule = (FootnoteRestartRule)format.PageHeightRule();
				break;
			case 12840:
				pageSetup.Bidi = format.RightToLeft();
				break;
			case 20530:
				// The value is cast to int first and then to the enum.
				pageSetup.PitchType = (GridPitchType)(int)format.LineNumberingStart();
				break;
			case 20531:
			{
				int textFlow = format.LineNumberingStep();
				// Only 1 and 4 have their own directions; every other value, 0 included, becomes
				// LeftToRight. SerializeSectionLayout writes the same numbers back.
				if (textFlow == 1)
				{
					section.TextDirection = TextDirection.RightToLeft;
				}
				else if (textFlow == 4)
				{
					section.TextDirection = TextDirection.TopToBottomRotated;
				}
				else
				{
					section.TextDirection = TextDirection.LeftToRight;
				}
				break;
			}
			case 20543:
				section.FootnoteOptions.StartNumber = format.PageWidth();
				break;
			case 20544:
				section.FootnoteOptions.NumberFormat = (FootnoteNumberFormat)format.PageHeight();
				break;
			case 20545:
				section.EndnoteOptions.StartNumber = format.FirstLineIndent();
				break;
			case 20546:
				section.EndnoteOptions.NumberFormat = (FootnoteNumberFormat)format.LeftIndent();
				break;
			case 21039:
				pageSetup.PageBordersApplyType = format.BordersApplyTo();
				pageSetup.IsFrontPageBorder = format.BordersOnAllPages();
				pageSetup.PageBorderOffsetFrom = format.BorderOffsetFrom();
				break;
			// Two groups of raw values, 28715 to 28718 and 53812 to 53815, fill the same four
			// sides, so if both groups appear, the entry later in the list sets the side.
			case 28715:
				borders = EnsureBorders(borders, pageSetup);
				{
					BorderRecord border = format.ToBlob(sprm);
					ReadBorder(border, borders.Top);
				}
				break;
			case 28716:
				borders = EnsureBorders(borders, pageSetup);
				{
					BorderRecord border = format.ToBlob(sprm);
					ReadBorder(border, borders.Left);
				}
				break;
			case 28717:
				borders = EnsureBorders(borders, pageSetup);
				{
					BorderRecord border = format.ToBlob(sprm);
					ReadBorder(border, borders.Bottom);
				}
				break;
			case 28718:
				borders = EnsureBorders(borders, pageSetup);
				{
					BorderRecord border = format.ToBlob(sprm);
					ReadBorder(border, borders.Right);
				}
				break;
			case 36899:
				pageSetup.Margins.Top = format.RightMargin() / 20f;
				break;
			case 36900:
				pageSetup.Margins.Bottom = format.LeftMargin() / 20f;
				break;
			case 36913:
				pageSetup.LinePitch = format.PageNumberStart() / 20f;
				break;
			case 45079:
				pageSetup.HeaderDistance = format.TopMargin() / 20f;
				break;
			case 45080:
				pageSetup.FooterDistance = format.BottomMargin() / 20f;
				break;
			case 45087:
				// Builds a new size that keeps the current height, so width and height entries can
				// arrive in either order; a stored 12240 gives a width of 612.
				pageSetup.PageSize = new System.Drawing.SizeF(format.ColumnSpacing() / 20f, pageSetup.PageSize.Height);
				break;
			case 45088:
				pageSetup.PageSize = new System.Drawing.SizeF(pageSetup.PageSize.Width, format.ColumnCount() / 20f);
				break;
			case 45089:
				pageSetup.Margins.Left = format.GutterWidth() / 20f;
				break;
			case 45090:
				pageSetup.Margins.Right = format.HeaderDistance() / 20f;
				break;
			case 45093:
				pageSetup.Margins.Gutter = format.FooterDistance() / 20f;
				break;
			case 53812:
				borders = EnsureBorders(borders, pageSetup);
				{
					BorderRecord border = format.ToBlob(sprm);
					ReadBorder(border, borders.Top);
				}
				break;
			case 53813:
				borders = EnsureBorders(borders, pageSetup);
				{
					BorderRecord border = format.ToBlob(sprm);
					ReadBorder(border, borders.Left);
				}
				break;
			case 53814:
				borders = EnsureBorders(borders, pageSetup);
				{
					BorderRecord border = format.ToBlob(sprm);
					ReadBorder(border, borders.Bottom);
				}
				break;
			case 53815:
				borders = EnsureBorders(borders, pageSetup);
				{
					BorderRecord border = format.ToBlob(sprm);
					ReadBorder(border, borders.Right);
				}
				break;
			default:
				break;
			}
		}
		// Read after the loop from the format's accessors, whether or not matching entries were in
		// the list.
		section.PageSetup.EqualColumnWidth = format.Accessor().EqualColumnWidth();
		section.PageSetup.PageNumberStyle = (PageNumberStyle)format.VerticalAlignment();
		section.PageSetup.RestartPageNumbering = format.SuppressEndnotes();
		// The starting number is copied only when the restart flag is set; otherwise
		// PageStartingNumber keeps its current value.
		if (format.SuppressEndnotes())
		{
			section.PageSetup.PageStartingNumber = format.LineNumberingDistance();
		}
		ColumnSprm columnSprm = null;
		int columnCount = format.Accessor().Count;
		for (int i = 0; i < columnCount; i++)
		{
			columnSprm = format.Accessor().GetColumn(i);
			// Columns of zero width are skipped, so the section can end up with fewer columns than
			// the accessor reports.
			if (columnSprm.GetWidth() != 0)
			{
				WelriTec.Column col = section.AddColumn(0f, 0f);
				col.Width = columnSprm.GetWidth() / 20f;
				col.Space = columnSprm.GetSpacing() / 20f;
			}
		}
		if (keepRawData)
		{
			// Stores the properties as a byte array sized by ComputeSize; SerializeSectionLayout
			// reads this array back only when its length is between 1 and 299.
			PropertyCollection properties = format.CollectProperties();
			section.DataArray = new byte[properties.ComputeSize()];
			properties.CopyToBuffer(section.DataArray, 0);
		}
	}

	/// <summary>
	/// Writes section back into format. Lengths are multiplied by 20 and rounded, so 36f becomes
	/// 720, which matches the division in SerializeSection. Many fields are written only when they
	/// differ from their default, so setters are not called for values left at default.
	/// </summary>
	public static void SerializeSectionLayout(BinarySectionFormat format, WelriTec.Section section)
	{
		WelriTec.PageSetup pageSetup = section.PageSetup;
		format.SetDefaultTabStop((ushort)Math.Round((double)(pageSetup.DefaultTabWidth * 20f)));
		if (section.DataArray != null && section.DataArray.Length < 300 && section.DataArray.Length > 0)
		{
			PropertyCollection stored = new PropertyCollection(section.DataArray, 0);
			WordSprm sprm = null;
			int storedCount = stored.Count;
			for (int i = 0; i < storedCount; i++)
			{
				sprm = stored.GetAt(i);
				if (!format.HasModifierAt(sprm.GetRawValue()) || format.HasModifierAt(21039) || format.HasModifierAt(53799))
				{
					format.CurrentProperties().ToList().Add(sprm);
				}
			}
		}
		// Mirrors case 20531 in SerializeSection: RightToLeft gives 1, TopToBottomRotated gives 4,
		// and any other non-default direction gives 0.
		if (section.TextDirection != default(TextDirection))
		{
			if (section.TextDirection == TextDirection.RightToLeft)
			{
				format.SetLineNumberingStep(1);
			}
			else if (section.TextDirection == TextDirection.TopToBottomRotated)
			{
				format.SetLineNumberingStep(4);
			}
			else
			{
				format.SetLineNumberingStep(0);
			}
		}
		if (!section.EndnoteOptions.IsDefault)
		{
			// Index 2 holds the position: PrintAsEndOfDocument sets the flag to true, the enum's
			// default value sets it to false, and any other position writes nothing.
			if (section.EndnoteOptions.HasValue(2))
			{
				if (section.EndnoteOptions.Position == FootnotePosition.PrintAsEndOfDocument)
				{
					format.SetContinueNumbering(true);
				}
				else if (section.EndnoteOptions.Position == default(FootnotePosition))
				{
					format.SetContinueNumbering(false);
				}
			}
			if (section.EndnoteOptions.HasValue(1))
			{
				format.SetLeftIndent((ushort)(int)section.EndnoteOptions.NumberFormat);
			}
			if (section.EndnoteOptions.HasValue(3))
			{
				format.SetPageHeightRule((byte)(int)section.EndnoteOptions.RestartRule);
			}
			if (section.EndnoteOptions.HasValue(4))
			{
				format.SetFirstLineIndent((ushort)section.EndnoteOptions.StartNumber);
			}
		}
		if (!section.FootnoteOptions.IsDefault)
		{
			if (section.FootnoteOptions.HasValue(2))
			{
				format.SetOrientation((byte)(int)section.FootnoteOptions.Position);
			}
			if (section.FootnoteOptions.HasValue(1))
			{
				format.SetPageHeight((ushort)(int)section.FootnoteOptions.NumberFormat);
			}
			if (section.FootnoteOptions.HasValue(3))
			{
				format.SetPaperSize((byte)(int)section.FootnoteOptions.RestartRule);
			}
			if (section.FootnoteOptions.HasValue(4))
			{
				format.SetPageWidth((ushort)section.FootnoteOptions.StartNumber);
			}
		}
		// Each dimension is written only if nonzero, so a size of 0 by 792 writes the height
		// alone.
		System.Drawing.SizeF pageSize = pageSetup.PageSize;
		if (pageSize.Width != 0f)
		{
			format.SetColumnSpacing((ushort)Math.Round((double)(pageSetup.PageSize.Width * 20f)));
		}
		pageSize = pageSetup.PageSize;
		if (pageSize.Height != 0f)
		{
			format.SetColumnCount((ushort)Math.Round((double)(pageSetup.PageSize.Height * 20f)));
		}
		if (pageSetup.VerticalAlignment != default(PageAlignment))
		{
			format.SetLineNumberingMode((byte)(int)pageSetup.VerticalAlignment);
		}
		if (pageSetup.Orientation != PageOrientation.Portrait)
		{
			format.SetPageNumberStyle((byte)(int)pageSetup.Orientation);
		}
		// Margins and distances are always written, even when zero; a casting example is 72.5f
		// becoming 1450.
		format.SetGutterWidth((short)Math.Round((double)(pageSetup.Margins.Left * 20f)));
		format.SetHeaderDistance((short)Math.Round((double)(pageSetup.Margins.Right * 20f)));
		format.SetRightMargin((short)Math.Round((double)(pageSetup.Margins.Top * 20f)));
		format.SetLeftMargin((short)Math.Round((double)(pageSetup.Margins.Bottom * 20f)));
		format.SetFooterDistance((short)Math.Round((double)(pageSetup.Margins.Gutter * 20f)));
		format.SetTopMargin((short)Math.Round((double)(pageSetup.HeaderDistance * 20f)));
		format.SetBottomMargin((short)Math.Round((double)(pageSetup.FooterDistance * 20f)));
		if (pageSetup.DifferentFirstPageHeaderFooter)
		{
			format.SetTitlePage(pageSetup.DifferentFirstPageHeaderFooter);
		}
		// With restart mode None, none of the line numbering values are written. Step and distance
		// are also skipped when they are zero, while the start value is always written when this
		// branch runs.
		if (pageSetup.LineNumberingRestartMode != LineNumberingRestartMode.None)
		{
			format.SetLineNumberingRestart(pageSetup.LineNumberingRestartMode);
			if (pageSetup.LineNumberingStep != 0)
			{
				format.SetVerticalPosition((ushort)pageSetup.LineNumberingStep);
			}
			format.SetSectionCount((short)pageSetup.LineNumberingStartValue);
			if (pageSetup.LineNumberingDistanceFromText != 0f)
			{
				format.SetParagraphSpacing((short)Math.Round((double)(pageSetup.LineNumberingDistanceFromText * 20f)));
			}
		}
		if (pageSetup.Bidi)
		{
			format.SetRightToLeft(pageSetup.Bidi);
		}
		// One BorderRecord is reused for all sides. Each WriteBorder overwrites every field, so
		// both setters for a side must run before the next side is written.
		if (!pageSetup.Borders.IsDefault)
		{
			WelriTec.Documents.Borders pageBorders = pageSetup.Borders;
			BorderRecord border = new BorderRecord();
			WriteBorder(border, pageBorders.Top);
			format.SetBottomBorder(border);
			format.SetBackgroundShading(border);
			WriteBorder(border, pageBorders.Left);
			format.SetTopBorder(border);
			format.SetShadingData(border);
			WriteBorder(border, pageBorders.Bottom);
			format.SetLeftBorder(border);
			format.SetInnerBorder(border);
			WriteBorder(border, pageBorders.Right);
			format.SetRightBorder(border);
			format.SetOuterBorder(border);
		}
		format.SetBordersApplyTo(pageSetup.PageBordersApplyType);
		format.SetBordersOnAllPages(pageSetup.IsFrontPageBorder);
		format.SetBorderOffsetFrom(pageSetup.PageBorderOffsetFrom);
		format.SetVerticalAlignment((byte)(int)pageSetup.PageNumberStyle);
		// When numbering does not restart, the entries with ids 12305 and 20508 are removed from
		// the current properties, not written as false or zero.
		if (pageSetup.RestartPageNumbering)
		{
			format.SetSuppressEndnotes(pageSetup.RestartPageNumbering);
			format.SetLineNumberingDistance((ushort)pageSetup.PageStartingNumber);
		}
		else
		{
			format.CurrentProperties().RemoveById(12305);
			format.CurrentProperties().RemoveById(20508);
		}
		// Cleared first so the columns written below replace any earlier entries instead of being
		// added after them.
		format.Accessor().Clear();
		if (section.Columns.Count > 0)
		{
			WelriTec.Column column = null;
			int columnCount = section.Columns.Count;
			for (int i = 0; i < columnCount; i++)
			{
				column = section.Columns[i];
				ColumnSprm columnSprm = format.Accessor().AddColumn();
				columnSprm.SetWidth((ushort)Math.Round((double)(column.Width * 20f)));
				columnSprm.SetSpacing((ushort)Math.Round((double)(column.Space * 20f)));
			}
			// The equal width flag is set to false only when there is more than one column and
			// widths are unequal; otherwise it stays as Clear left it.
			if (section.Columns.Count > 1 && !pageSetup.EqualColumnWidth)
			{
				format.Accessor().SetEqualColumnWidth(false);
			}
		}
		else
		{
			// With no columns in the model, a fixed short value of 720 is stored under id 36876.
			format.CurrentProperties().SetShort(36876, 720);
		}
		format.SetSuppressFootnotes(pageSetup.ColumnsLineBetween);
		format.SetColumnBreakType((byte)(int)section.BreakCode);
		format.SetFormProtected(section.ProtectForm);
		// Rounding to 0 digits gives the same result as the one-argument Math.Round used
		// elsewhere.
		format.SetPageNumberStart((ushort)Math.Round((double)(pageSetup.LinePitch * 20f), 0));
		format.SetLineNumberingStart((ushort)(int)pageSetup.PitchType);
	}

	/// <summary>
	/// Does nothing for a null collection. Otherwise it resets orientation only when the collection
	/// has no 12317 entry and the orientation is not already Portrait.
	/// </summary>
	private static void ResetOrientation(PropertyCollection properties, WelriTec.PageSetup pageSetup)
	{
		if (properties == null)
		{
			return;
		}
		if (!properties.ContainsKey(12317) && pageSetup.Orientation != PageOrientation.Portrait)
		{
			pageSetup.Orientation = PageOrientation.Portrait;
		}
	}

	/// <summary>
	/// An empty record leaves target unchanged, so a side keeps its earlier values. Line width is
	/// divided by 8, so a stored 12 becomes 1.5f.
	/// </summary>
	private static void ReadBorder(BorderRecord source, WelriTec.Formatting.Border target)
	{
		if (!source.IsEmpty())
		{
			target.Color = source.GetColor();
			target.BorderType = (BorderStyle)source.GetBorderType();
			target.LineWidth = source.GetLineWidth() / 8f;
			target.Space = source.GetSpace();
			target.Shadow = source.GetShadow();
		}
	}

	/// <summary>
	/// Writes every field in both branches, so a reused record keeps nothing from the previous
	/// side. The color is stored twice: as the nearest palette index from ColorConverter and as the
	/// full color. Width is multiplied by 8 and rounded, so 1.5f becomes 12.
	/// </summary>
	private static void WriteBorder(BorderRecord target, WelriTec.Formatting.Border source)
	{
		if (!source.IsDefault)
		{
			target.SetColorIndex((byte)ColorConverter.NearestIndex(source.Color));
			target.SetColor(source.Color);
			target.SetBorderType((byte)source.BorderType);
			target.SetLineWidth((byte)Math.Round((double)(source.LineWidth * 8f)));
			target.SetSpace((byte)Math.Round((double)source.Space));
			target.SetShadow(source.Shadow);
		}
		else
		{
			target.SetColorIndex(0);
			target.SetColor(System.Drawing.Color.Empty);
			target.SetBorderType(0);
			target.SetLineWidth(0);
			target.SetSpace(0);
			target.SetShadow(false);
		}
	}

	/// <summary>
	/// Returns the cached borders if there are any; otherwise it returns pageSetup.Borders, which
	/// the caller stores for later cases.
	/// </summary>
	private static WelriTec.Documents.Borders EnsureBorders(WelriTec.Documents.Borders borders, WelriTec.PageSetup pageSetup)
	{
		if (borders == null)
		{
			borders = pageSetup.Borders;
		}
		return borders;
	}

}
