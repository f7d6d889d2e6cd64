// Written from its callers: the paragraph layout data made on first use, the paragraph helpers it reads (section start, previous section, effective and list formats), its split and pending page-break state, the content control body and the list label text.

using WelriTec.Documents;
using WelriTec.Formatting;

namespace WelriTec.Documents
{
	public partial class Paragraph
	{
		// The paragraph's layout data (indents, spacing, list label, borders, breaks), which the layouters and the paginator read
		// through Identity()/LayoutInfo as ParagraphLayoutInfo (as TableCell makes its CellLayout).
		protected override void CreateLayoutInfo()
		{
			LayoutInfo = new ParagraphLayoutInfo(this);
		}

		/// <summary>
		/// True when the paragraph is the first item of its section's body (as IsEndOfSection for the last).
		/// </summary>
		internal bool IsStartOfSection
		{
			get
			{
				Section section = GetOwnerSection();
				return section != null && OwnerTextBody == section.Body && OwnerTextBody.Items.FirstItem == this;
			}
		}

		/// <summary>
		/// The section before the paragraph's own; null for the first section (ParagraphLayoutInfo marks a paragraph that
		/// starts a section after another one).
		/// </summary>
		internal Section GetPreviousSection()
		{
			Section section = GetOwnerSection();
			return section != null ? section.PreviousSibling as Section : null;
		}

		/// <summary>
		/// The paragraph's format over its style's (and so the based-on styles'), which the layout data compares with the
		/// neighbouring paragraphs' to join their borders (ParagraphLayoutInfo).
		/// </summary>
		internal ParagraphFormat GetEffectiveFormat()
		{
			ParagraphFormat format = new ParagraphFormat(Document);
			ParagraphStyle style = ParaStyle;
			if (style != null)
			{
				format.ApplyBase(style.ParagraphFormat);
			}
			format.ImportContainer(Format);
			return format;
		}

		/// <summary>
		/// A copy of the list format the paragraph is laid out by: the list values of its paragraph style and the styles that
		/// style is based on, under the paragraph's own. The layout data reads it and closes it (ParagraphLayoutInfo).
		/// </summary>
		internal ListFormat GetListFormatForApplyStyle()
		{
			System.Collections.Generic.Stack<ListFormat> styleFormats = new System.Collections.Generic.Stack<ListFormat>();
			for (Style style = ParaStyle; style != null; style = style.BaseStyle)
			{
				if (style is ParagraphStyle)
				{
					styleFormats.Push((style as ParagraphStyle).ListFormat);
				}
			}
			ListFormat listFormat = new ListFormat(this);
			while (styleFormats.Count > 0)
			{
				listFormat.ImportContainer(styleFormats.Pop());
			}
			listFormat.ImportContainer(ListFormat);
			return listFormat;
		}
	}
}

// How a split paragraph was split (DocumentPaginator.HeaderFooters tests it against None; twin DocumentLayouter.ClassWithLayout: != 0).
internal enum ParagraphSplitKind
{
	None = 0
}

internal partial class ParagraphLayoutInfo
{
	private bool isSplit;

	private ParagraphSplitKind splitKind;

	private bool pageBreakPending;

	// The paragraph was split over columns or pages (ColumnBalancer.SplitElement clears it once the rest is laid out; DocumentPaginator.HeaderFooters).
	// It is the one flag of the layout data the width readers test before they take the indent offset off the area as well
	// (FontResolver.ResolveFontRun, PictureLayouter.FitTabStops/.CanFitTextRange/.SplitRunToFit, FloatingLayoutChecker.6/.7; twins CellFitLayout.6/.8 and FrameLayoutEngine.5/.9 hgs).
	internal bool IsSplit()
	{
		return isSplit;
	}

	internal void SetSplit(bool value)
	{
		isSplit = value;
	}

	internal ParagraphSplitKind GetSplitKind()
	{
		return splitKind;
	}

	// A page break after the paragraph still waits to be applied (DocumentPaginator.HeaderFooters applies and clears it; ColumnBalancer.PeekNextItem
	// reads it with HasPageBreakAfter).
	internal bool IsPageBreakPending()
	{
		return pageBreakPending;
	}

	internal void SetPageBreakPending(bool value)
	{
		pageBreakPending = value;
	}

	// The values under the names the page renderer reads them by (FontResolver.LayoutParagraph/.CalculateParagraphBounds/.AdjustTextRuns/.DrawParagraphBorder, which cast the same layout data as
	// FontResolver.AdjustTextRuns:3 does): the alignment the line was laid out with (mirrored for right-to-left; the twins ParagraphLayouter.3
	// and FontResolver.2.2 read GetHorizontalAlignment/GetAlignment there), the line spacing and its rule, and the left edge a
	// framed paragraph's border box is moved to.
	internal WelriTec.Documents.HorizontalAlignment pay()
	{
		return (WelriTec.Documents.HorizontalAlignment)this.HorizontalAlignment;
	}

	internal float pcg()
	{
		return LineSpacing;
	}

	internal WelriTec.LineSpacingRule pci()
	{
		return LineSpacingRule;
	}

	internal float pcm()
	{
		return GetIndentPosition();
	}
}

namespace WelriTec.Documents
{
	/// <summary>
	/// The body of a block content control (StructureDocumentTag.SDTContent): the layout data tells a paragraph in it from one in
	/// a section or cell body by this type (ParagraphLayoutInfo, FontResolver.34).
	/// </summary>
	internal class SDTContent : Body
	{
		internal SDTContent(DocumentObject owner)
			: base(owner)
		{
		}

		/// <summary>
		/// The table cell the content control stands in, through its owners; null outside a table (the renderers take the cell's
		/// layout there as for a paragraph straight in the cell).
		/// </summary>
		internal TableCell GetOwnerTableCell()
		{
			OwnerHolder owner = OwnerBase;
			while (owner != null && !(owner is TableCell))
			{
				owner = owner.OwnerBase;
			}
			return owner as TableCell;
		}
	}
}

namespace WelriTec
{
	public partial class Document
	{
		/// <summary>
		/// Whether a hanging indent serves as the tab stop after a list number (the list label layout, ParagraphLayoutInfo): so
		/// unless the document sets the compatibility option doNotUseIndentAsNumberingTabStop (ECMA-376).
		/// </summary>
		internal bool UseHangingIndentAsListTab
		{
			get { return !Settings.GetCompatibilityOptions().GetOption(CompatibilityOptions.DontUseIndentAsNumberingTabStop); }
		}

		/// <summary>
		/// The label of a list paragraph (ParagraphLayoutInfo, ParagraphFormat2): a bullet level's character, else the level's number
		/// text with each %n (ECMA-376 lvlText) replaced by the number of level n-1, counted over the paragraphs of the same list up to
		/// this one in document order (a paragraph at a higher level restarts the lower ones unless they keep counting).
		/// </summary>
		internal string GetListText(Paragraph paragraph, ListFormat listFormat, ListLevel listLevel, LocaleIDs locale)
		{
			if (listLevel.PatternType == ListPatternType.Bullet)
			{
				return listLevel.BulletCharacter;
			}
			ListStyle listStyle = listFormat.CurrentListStyle;
			int levelNumber = System.Math.Min(listFormat.ListLevelNumber, 8);
			int[] counts = new int[9];
			bool found = false;
			foreach (Section section in Sections)
			{
				if (CountListParagraphs(section.Body, paragraph, listStyle, counts))
				{
					found = true;
					break;
				}
			}
			if (!found)
			{
				// A paragraph outside the main text (header, footer, text box) counts in its own text body.
				counts = new int[9];
				CountListParagraphs(paragraph.OwnerTextBody, paragraph, listStyle, counts);
			}
			string text = listLevel.LevelText;
			if (listLevel.NoPlaceholder)
			{
				// Number text without the level's own number: the readers keep it whole as the prefix.
				text = listLevel.NumberPrefix;
			}
			else if (text == null)
			{
				return listLevel.NumberPrefix + FormatListNumber(listLevel.StartAt + System.Math.Max(counts[levelNumber], 1) - 1, listLevel.PatternType) + listLevel.NumberSufix;
			}
			for (int i = 0; i <= levelNumber; i++)
			{
				ListLevel level = i == levelNumber ? listLevel : listStyle.GetNearLevel(i);
				ListPatternType pattern = listLevel.IsLegalStyleNumbering && i < levelNumber ? ListPatternType.Arabic : level.PatternType;
				text = text.Replace("%" + (i + 1), FormatListNumber(level.StartAt + System.Math.Max(counts[i], 1) - 1, pattern));
			}
			return text;
		}

		// Counts the list paragraphs of the body (cells and content controls included) up to the target; true once it is reached.
		private static bool CountListParagraphs(Body body, Paragraph target, ListStyle listStyle, int[] counts)
		{
			if (body == null)
			{
				return false;
			}
			foreach (DocumentObject item in body.ChildObjects)
			{
				Paragraph paragraph = item as Paragraph;
				if (paragraph != null)
				{
					if (!paragraph.ListFormat.IsEmptyList)
					{
						ListFormat listFormat = paragraph.GetListFormatForApplyStyle();
						if (listFormat.CurrentListStyle == listStyle)
						{
							if (listFormat.IsRestartNumbering)
							{
								System.Array.Clear(counts, 0, counts.Length);
							}
							int level = System.Math.Min(listFormat.ListLevelNumber, 8);
							counts[level]++;
							for (int i = level + 1; i < counts.Length; i++)
							{
								ListLevel lower = listStyle.GetNearLevel(i);
								if (lower == null || !lower.NoRestartByHigher)
								{
									counts[i] = 0;
								}
							}
						}
					}
					if (paragraph == target)
					{
						return true;
					}
				}
				else if (item is Table)
				{
					foreach (TableRow row in (item as Table).Rows)
					{
						foreach (TableCell cell in row.Cells)
						{
							if (CountListParagraphs(cell, target, listStyle, counts))
							{
								return true;
							}
						}
					}
				}
				else if (item is StructureDocumentTag)
				{
					if (CountListParagraphs((item as StructureDocumentTag).SDTContent, target, listStyle, counts))
					{
						return true;
					}
				}
			}
			return false;
		}

		// A level number in the level's number style; styles with words or other scripts fall back to digits.
		internal static string FormatListNumber(int value, ListPatternType pattern)
		{
			switch (pattern)
			{
				case ListPatternType.UpRoman:
					return WelriTec.Fields.Field.ToRoman(value);
				case ListPatternType.LowRoman:
					return WelriTec.Fields.Field.ToRoman(value).ToLowerInvariant();
				case ListPatternType.UpLetter:
					return WelriTec.Fields.Field.ToLetters(value);
				case ListPatternType.LowLetter:
					return WelriTec.Fields.Field.ToLetters(value).ToLowerInvariant();
				case ListPatternType.LeadingZero:
					return value.ToString("00");
				case ListPatternType.None:
					return string.Empty;
				default:
					return value.ToString();
			}
		}
	}
}
