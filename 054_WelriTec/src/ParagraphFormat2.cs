/*
 * Builds the layout description of one paragraph when it is constructed. It copies indents,
 * spacing, keep settings, alignment, list numbering, border spacing and break flags from the
 * document model into the inherited layout fields. The constructor runs the initializers in a
 * fixed order: height rule, spacing, page breaks, list info, then borders. List info runs after
 * spacing, so list-level and style indents overwrite the left margin and first-line indent that
 * InitSpacing set. Several initializers inspect neighbouring paragraphs, tables, structured tags
 * and adjacent sections to decide whether spacing collapses, borders join or a break follows.
 * Frame, snap-to-grid and keep-together flags are read lazily and cached.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;

/// <summary>
/// Wraps a single paragraph; in the shown code, the inherited layout fields are computed only in
/// the constructor, from that paragraph and its neighbours.
/// </summary>
internal class ParagraphFormat2 : ParagraphLayoutInfo
{
	/// <summary>
	/// Key passed to HasKey/HasValue to test whether a format sets the left indent itself rather
	/// than inheriting it.
	/// </summary>
	private const int LeftIndentKey = 1160;

	/// <summary>
	/// Key passed to HasKey to test whether a format sets the first-line indent itself.
	/// </summary>
	private const int FirstLineIndentKey = 1170;

	/// <summary>
	/// Margin used when before/after auto spacing is on, and the amount subtracted when auto
	/// spacing meets explicit spacing; e.g. auto before-spacing after a previous AfterSpacing of 6
	/// gives a top margin of 14.5 - 6 = 8.5.
	/// </summary>
	private const float AutoSpacing = 14.5f;

	private Paragraph m_paragraph;

	/// <summary>
	/// Null until IsFrame is first read; afterwards the cached value is returned even if the
	/// paragraph format changes.
	/// </summary>
	private bool? m_isFrame;

	private bool? m_snapToGrid;

	private float m_indent;

	private bool? m_keepTogether;

	/// <summary>
	/// Order matters: InitListInfo must follow InitSpacing because it overrides Margins.Left and
	/// FirstLineIndent, and InitListInfo's tab measurement reads those values.
	/// </summary>
	public ParagraphFormat2(Paragraph paragraph) : base(LayoutMode2.Paragraph)
	{
		IsParagraphLayout = true;
		m_paragraph = paragraph;
		InitHeightRule();
		InitSpacing();
		InitPageBreaks();
		InitListInfo();
		InitBorders();
		// Only a paragraph that starts a section and has a preceding section gets
		// HasSectionBreakBefore; other paragraphs leave the base default.
		if (paragraph.IsStartOfSection)
		{
			HasSectionBreakBefore = paragraph.GetPrecedingSection() != null;
		}
	}

	/// <summary>
	/// True when the paragraph's first child is a Break of page or column type; false for a
	/// paragraph with no children or one whose first child is another kind.
	/// </summary>
	internal bool HasColumnBreak
	{
		get
		{
			if (CurrentParagraph.ChildObjects.Count > 0 && CurrentParagraph.ChildObjects[0] is Break)
			{
				Break firstBreak = CurrentParagraph.ChildObjects[0] as Break;
				if (firstBreak.BreakType == BreakType.PageBreak)
				{
					return true;
				}
				return firstBreak.BreakType == BreakType.ColumnBreak;
			}
			return false;
		}
	}

	internal float Indent
	{
		get { return m_indent; }
		set { m_indent = value; }
	}

	private Paragraph CurrentParagraph
	{
		get { return m_paragraph; }
	}

	public bool IsFrame
	{
		get
		{
			if (!m_isFrame.HasValue)
			{
				m_isFrame = CurrentParagraph.Format.IsFrame;
			}
			return m_isFrame.Value;
		}
	}

	public bool SnapToGrid
	{
		get
		{
			if (!m_snapToGrid.HasValue)
			{
				m_snapToGrid = CurrentParagraph.Format.SnapToGrid;
			}
			return m_snapToGrid.Value;
		}
	}

	/// <summary>
	/// Cached on first read, like IsFrame and SnapToGrid.
	/// </summary>
	public bool KeepTogether
	{
		get
		{
			if (!m_keepTogether.HasValue)
			{
				m_keepTogether = CurrentParagraph.IsKeptTogether();
			}
			return m_keepTogether.Value;
		}
	}

	protected IDocument Document
	{
		get { return m_paragraph.Document; }
	}

	/// <summary>
	/// Marks fixed height in two cases: a cell paragraph whose row height is Exactly and larger
	/// than 1 in absolute value, or a frame paragraph whose frame height rule is not Auto.
	/// </summary>
	private void InitHeightRule()
	{
		if (m_paragraph.IsInCell)
		{
			TableRow row = m_paragraph.Owner.Owner as TableRow;
			if (row.HeightType == TableRowHeightType.Exactly)
			{
				float height = row.Height;
				// The sign of the row height is dropped; e.g. -20 becomes 20 and marks fixed
				// height, while 0.5 does not.
				if (height < 0f)
				{
					height = -height;
				}
				if (height > 1f)
				{
					HasFixedHeight = true;
				}
				// An Exactly row ends the check even when the height is too small, so the frame
				// test below is skipped for such cells.
				return;
			}
		}
		if (m_paragraph != null && m_paragraph.Format.IsFrame && m_paragraph.Format.FrameHeightRule != ScanMode.Auto)
		{
			HasFixedHeight = true;
		}
	}

	/// <summary>
	/// Returns early for paragraphs with an empty list, for empty section-end marks, and when no
	/// list style resolves. Otherwise it resolves the level, applies indents, builds the number's
	/// character format and text, then measures it.
	/// </summary>
	private void InitListInfo()
	{
		if (m_paragraph.ListFormat.IsEmptyList)
		{
			return;
		}
		if (m_paragraph.SectionEndMark && string.IsNullOrEmpty(m_paragraph.Text))
		{
			return;
		}
		ListFormat listFormat = m_paragraph.GetListFormatForApplyStyle();
		ParagraphStyle style = m_paragraph.ParaStyle;
		if (listFormat == null || listFormat.CurrentListStyle == null)
		{
			return;
		}
		ListStyle listStyle = listFormat.CurrentListStyle;
		// The level defaults to 0 unless the list format sets key 0 itself.
		ListLevelNumber = 0;
		if (listFormat.HasKey(0))
		{
			ListLevelNumber = listFormat.ListLevelNumber;
		}
		ListLevel level = listStyle.Levels.Count > 0 ? listStyle.GetNearLevel(ListLevelNumber) : null;
		if (level != null)
		{
			ListOverride listOverride = null;
			if (listFormat.LFOStyleName != null && listFormat.LFOStyleName.Length > 0)
			{
				listOverride = ((Document)Document).ListOverrides.FindByName(listFormat.LFOStyleName);
			}
			// An override level replaces the style level only when the override marks its
			// formatting as overriding.
			if (listOverride != null
				&& listOverride.GetOverrideLevels().ContainsLevel(ListLevelNumber)
				&& listOverride.GetOverrideLevels().GetLevel(ListLevelNumber).OverrideFormatting)
			{
				level = listOverride.GetOverrideLevels().GetLevel(ListLevelNumber).OverrideListLevel;
			}
			// Indents are taken from the list only for numbered and bulleted lists. Precedence,
			// last write wins: level indent, then style indent under the conditions below, then
			// the paragraph's own indent.
			if (listStyle.ListType == ListType.Numbered || listStyle.ListType == ListType.Bulleted)
			{
				ParagraphFormat levelFormat = level.ParagraphFormat;
				ParagraphFormat styleFormat = style.ParagraphFormat;
				ListFormat paragraphList = m_paragraph.ListFormat;
				if (levelFormat.HasKey(LeftIndentKey))
				{
					Margins.Left = levelFormat.LeftIndent;
				}
				// The style's indent wins when the paragraph has no list of its own (NoList and no
				// key 1) and the style sets the indent itself or carries a nonzero value differing
				// from the level's.
				if (paragraphList.ListType == ListType.NoList && !paragraphList.HasKey(1)
					&& (styleFormat.HasKey(LeftIndentKey) || (styleFormat.LeftIndent != 0f && styleFormat.LeftIndent != levelFormat.LeftIndent)))
				{
					Margins.Left = styleFormat.LeftIndent;
				}
				else if (paragraphList.ListType != ListType.NoList && !paragraphList.HasKey(1) && style.ListFormat.HasKey(1)
					&& (styleFormat.HasKey(LeftIndentKey) || !levelFormat.HasKey(LeftIndentKey)))
				{
					Margins.Left = styleFormat.LeftIndent;
				}
				if (m_paragraph.Format.HasKey(LeftIndentKey))
				{
					Margins.Left = m_paragraph.Format.LeftIndent;
				}
				if (levelFormat.HasKey(FirstLineIndentKey))
				{
					FirstLineIndent = levelFormat.FirstLineIndent;
				}
				if (paragraphList.ListType == ListType.NoList && !paragraphList.HasKey(1)
					&& (styleFormat.HasKey(FirstLineIndentKey) || (styleFormat.FirstLineIndent != 0f && styleFormat.FirstLineIndent != levelFormat.FirstLineIndent)))
				{
					FirstLineIndent = styleFormat.FirstLineIndent;
				}
				else if (paragraphList.ListType != ListType.NoList && !paragraphList.HasKey(1) && style.ListFormat.HasKey(1)
					&& (styleFormat.HasKey(FirstLineIndentKey) || !levelFormat.HasKey(FirstLineIndentKey)))
				{
					FirstLineIndent = styleFormat.FirstLineIndent;
				}
				if (m_paragraph.Format.HasKey(FirstLineIndentKey))
				{
					FirstLineIndent = m_paragraph.Format.FirstLineIndent;
				}
				// A hanging first line with no left margin from anywhere is shifted right; e.g.
				// FirstLineIndent -18 and Left 0 give Left 18, so the first line starts at 18 - 18
				// = 0.
				if (FirstLineIndent < 0f && Margins.Left == 0d
					&& !m_paragraph.Format.HasValue(LeftIndentKey) && !styleFormat.HasValue(LeftIndentKey))
				{
					Margins.Left = Math.Abs(FirstLineIndent);
				}
			}
			// The number's character format starts from the level's set properties, then gets the
			// paragraph mark's character format applied as base.
			ListCharacterFormat = new CharacterFormat(Document);
			CopyListCharacterFormat(level.CharacterFormat, ListCharacterFormat);
			ListCharacterFormat.ApplyBase(m_paragraph.BreakCharacterFormat);
			ListText = ((Document)Document).GetListText(m_paragraph, listFormat, level, (LocaleIDs)ListCharacterFormat.LocaleIdASCII);
			// The computed number text is also stored on the paragraph.
			m_paragraph.ListText = ListText;
			ListTextType = DocumentIoHelpers.ClassifyString(ListText);
			if (!level.IsEmptyPicture && level.PicBullet != null)
			{
				IsPictureBullet = true;
				PictureBullet = level.PicBullet;
			}
			// A tab after the number needs tab-stop measurement; otherwise a simpler width sum is
			// used.
			if (level.FollowCharacter == FollowCharacterType.Tab)
			{
				MeasureTabbedListNumber(level);
			}
			else
			{
				MeasureListNumber(level);
			}
			NumberAlignment = level.NumberAlignment;
		}
		// A numbered level starting at 0 that has no level text, prefix or bullet character
		// produces no visible number.
		if (level.StartAt == 0 && listStyle.ListType == ListType.Numbered
			&& string.IsNullOrEmpty(level.LevelText)
			&& string.IsNullOrEmpty(level.NumberPrefix)
			&& string.IsNullOrEmpty(level.BulletCharacter))
		{
			ListText = string.Empty;
		}
		listFormat.Close();
	}

	/// <summary>
	/// Chooses between measuring with the resolved default font of the list format and measuring
	/// with its formatted font, following the document's UseRunFontMeasurement flag.
	/// </summary>
	private SizeF MeasureListText(FontResolver resolver, bool useRunFont, string text)
	{
		if (useRunFont)
		{
			return resolver.MeasureText(text, resolver.ResolveDefaultFont(ListCharacterFormat), null);
		}
		return resolver.MeasureFormattedText(text, ListCharacterFormat.Font, null);
	}

	/// <summary>
	/// A text number is measured as text. A picture bullet is scaled to fit the size of the number
	/// text, keeping its aspect ratio with the smaller ratio; e.g. text 10x12 and picture 20x20
	/// give scale min(0.5, 0.6) = 0.5, or 10x10.
	/// </summary>
	private SizeF MeasureListNumberSize(FontResolver resolver, ListLevel level, bool useRunFont)
	{
		if (level.IsEmptyPicture && level.PicBullet == null)
		{
			return MeasureListText(resolver, useRunFont, ListText);
		}
		SizeF numberSize = default(SizeF);
		SizeF textSize = MeasureListText(resolver, useRunFont, ListText);
		SizeF pictureSize = resolver.GetPictureSize(level.PicBullet);
		float scale = Math.Min(textSize.Width / pictureSize.Width, textSize.Height / pictureSize.Height);
		if (scale != 1f)
		{
			numberSize = new SizeF(pictureSize.Width * scale, pictureSize.Height * scale);
		}
		return numberSize;
	}

	/// <summary>
	/// Sets the number width, then the tab width as the part of the number right of its anchor: the
	/// full width for left alignment, half for center, and 0 otherwise. A space follower adds the
	/// width of the measured follow string; e.g. width 12, centered, follower 3 gives 6 + 3 = 9.
	/// </summary>
	private void MeasureListNumber(ListLevel level)
	{
		using (FontResolver resolver = new FontResolver())
		{
			bool useRunFont = ((Document)Document).UseRunFontMeasurement;
			SizeF numberSize = MeasureListNumberSize(resolver, level, useRunFont);
			ListNumberWidth = numberSize.Width;
			float offset = 0f;
			if (level.NumberAlignment == ListNumberAlignment.Left)
			{
				offset = numberSize.Width;
			}
			else if (level.NumberAlignment == ListNumberAlignment.Center)
			{
				offset = numberSize.Width / 2f;
			}
			if (level.FollowCharacter == FollowCharacterType.Space)
			{
				float followWidth = MeasureListText(resolver, useRunFont, BookmarkStart.DecodeString("", 19)).Width;
				ListTabWidth = offset + followWidth;
			}
			else
			{
				ListTabWidth = offset;
			}
		}
	}

	/// <summary>
	/// Same offset rule as MeasureListNumber, but the tab width comes from the tab stop the bullet
	/// layout finds, and that tab stop is kept in ListTabStop.
	/// </summary>
	private void MeasureTabbedListNumber(ListLevel level)
	{
		BulletLayout layout = new BulletLayout(m_paragraph, level);
		using (FontResolver resolver = new FontResolver())
		{
			bool useRunFont = ((Document)Document).UseRunFontMeasurement;
			SizeF numberSize = MeasureListNumberSize(resolver, level, useRunFont);
			ListNumberWidth = numberSize.Width;
			if (level.NumberAlignment == ListNumberAlignment.Left)
			{
				ApplyListTabWidth(layout, numberSize.Width);
			}
			else if (level.NumberAlignment == ListNumberAlignment.Center)
			{
				ApplyListTabWidth(layout, numberSize.Width / 2f);
			}
			else
			{
				ApplyListTabWidth(layout, 0f);
			}
			ListTabStop = layout.TabStop;
		}
	}

	/// <summary>
	/// Decides ListTabWidth from the number offset, the tab distance found at the number's end
	/// position, and the hanging indent (the absolute first-line indent). The document's
	/// UseHangingIndentAsListTab flag changes which bound applies.
	/// </summary>
	private void ApplyListTabWidth(BulletLayout layout, float numberOffset)
	{
		bool hangingAsTab = ((Document)Document).UseHangingIndentAsListTab;
		// With the hanging-as-tab setting, an existing ListTabWidth already covering the offset is
		// kept, except when offset and width are both 0.
		if (ListTabWidth >= numberOffset && hangingAsTab && (numberOffset != ListTabWidth || numberOffset != 0f))
		{
			return;
		}
		// The position is where the number ends on the first line: offset plus left margin plus
		// first-line indent.
		float position = (float)(numberOffset + Margins.Left + FirstLineIndent);
		float tabSpace = (float)layout.GetTabWidth(position, null);
		float hanging = Math.Abs(FirstLineIndent);
		// The number fits in the hanging indent, and the hanging indent acts as a tab: the width
		// is usually capped at the hanging indent.
		if (numberOffset <= hanging && hangingAsTab)
		{
			if (layout.TabStop.GetPosition() != 0f)
			{
				ListTabWidth = numberOffset + tabSpace;
			}
			else if (FirstLineIndent == 0f)
			{
				ListTabWidth = tabSpace;
			}
			else if (tabSpace > hanging && tabSpace == layout.GetDefaultTabWidth())
			{
				ListTabWidth = Math.Abs(numberOffset);
			}
			else if (tabSpace <= hanging)
			{
				// E.g. offset 10, tab space 12, hanging 18 gives min(22, 18) = 18.
				ListTabWidth = Math.Min(numberOffset + tabSpace, hanging);
			}
			else
			{
				ListTabWidth = hanging;
			}
			return;
		}
		// Without the hanging-as-tab setting, an explicit tab stop past the hanging indent pads to
		// the hanging indent, or past the offset when the number is already wider.
		if (layout.TabStop.GetPosition() != 0f && !hangingAsTab && numberOffset + tabSpace > hanging && FirstLineIndent != 0f)
		{
			ListTabWidth = numberOffset > hanging ? numberOffset + tabSpace : hanging;
			return;
		}
		// With no explicit tab stop, a number within the hanging indent stops at the hanging
		// indent at most; otherwise the tab distance is added to the offset.
		if (layout.TabStop.GetPosition() == 0f && numberOffset <= hanging)
		{
			ListTabWidth = Math.Min(numberOffset + tabSpace, hanging);
		}
		else
		{
			ListTabWidth = numberOffset + tabSpace;
		}
	}

	/// <summary>
	/// Copies each property only when the source format has its own value for the matching key, so
	/// unset level properties stay open for the base format applied afterwards. Bidi font name and
	/// size are copied whenever the source is bidi.
	/// </summary>
	private void CopyListCharacterFormat(CharacterFormat source, CharacterFormat target)
	{
		if (source == null || target == null)
		{
			return;
		}
		if (source.HasValue(190))
		{
			target.FontSize = source.FontSize;
		}
		if (source.HasValue(160))
		{
			target.SetTextColor(source.TextColor);
		}
		if (source.HasValue(230))
		{
			target.FontNameAscii = source.FontNameAscii;
		}
		if (source.HasValue(270))
		{
			target.FontNameBidi = source.FontNameBidi;
		}
		if (source.HasValue(235))
		{
			target.FontNameFarEast = source.FontNameFarEast;
		}
		if (source.HasValue(240))
		{
			target.FontNameNonFarEast = source.FontNameNonFarEast;
		}
		if (source.HasValue(60))
		{
			target.Bold = source.Bold;
		}
		if (source.HasValue(70))
		{
			target.Italic = source.Italic;
		}
		if (source.HasValue(140))
		{
			target.UnderlineStyle = source.UnderlineStyle;
		}
		if (source.HasValue(20))
		{
			target.HighlightColor = source.HighlightColor;
		}
		if (source.HasValue(100))
		{
			target.IsShadow = source.IsShadow;
		}
		if (source.HasValue(150))
		{
			target.CharacterSpacing = source.CharacterSpacing;
		}
		if (source.HasValue(200))
		{
			target.Position = source.Position;
		}
		if (source.HasValue(300))
		{
			target.DoubleStrike = source.DoubleStrike;
		}
		if (source.HasValue(170))
		{
			target.Emboss = source.Emboss;
		}
		if (source.HasValue(180))
		{
			target.Engrave = source.Engrave;
		}
		if (source.HasValue(210))
		{
			target.SubSuperScript = source.SubSuperScript;
		}
		if (source.HasValue(9))
		{
			target.TextBackgroundColor = source.TextBackgroundColor;
		}
		if (source.HasValue(120))
		{
			target.AllCaps = source.AllCaps;
		}
		if (source.Bidi)
		{
			target.Bidi = true;
			target.FontNameBidi = source.FontNameBidi;
			target.FontSizeBidi = source.FontSizeBidi;
		}
		if (source.HasValue(250))
		{
			target.BoldBidi = source.BoldBidi;
		}
		if (source.HasValue(109))
		{
			target.FieldVanish = source.FieldVanish;
		}
		if (source.HasValue(130))
		{
			target.Hidden = source.Hidden;
		}
		if (source.HasValue(110))
		{
			target.IsSmallCaps = source.IsSmallCaps;
		}
		// An underline left unset after copying is set to none on the target.
		if (!target.HasValue(140))
		{
			target.UnderlineStyle = UnderlineStyle.None;
		}
	}

	/// <summary>
	/// Returns the paragraph's own borders when any are set, else its style's, else null.
	/// </summary>
	private static Borders GetEffectiveBorders(Paragraph paragraph)
	{
		if (!paragraph.Format.Borders.NoBorder)
		{
			return paragraph.Format.Borders;
		}
		if (paragraph.ParaStyle != null && paragraph.ParaStyle.ParagraphFormat != null
			&& !paragraph.ParaStyle.ParagraphFormat.Borders.NoBorder)
		{
			return paragraph.ParaStyle.ParagraphFormat.Borders;
		}
		return null;
	}

	/// <summary>
	/// Adds border widths and spacing to BorderSpacing, then decides whether the top and bottom
	/// borders are drawn. Spacing is cleared again for an edge that is not drawn, so an inner
	/// border between joined paragraphs adds no space.
	/// </summary>
	private void InitBorders()
	{
		Borders borders = m_paragraph.Format.Borders;
		// An empty section-end mark with borders gets no border spacing of its own.
		if (!borders.NoBorder && !(m_paragraph.SectionEndMark && m_paragraph.IsEmptyParagraph))
		{
			BorderSpacing.Top += borders.Top.LineWidth + borders.Top.Space;
			if (borders.Bottom.Shadow)
			{
				// A shadowed bottom border counts its line twice; e.g. width 1 and space 4 give 6
				// instead of 5.
				BorderSpacing.Bottom += borders.Bottom.LineWidth * 2f + borders.Bottom.Space;
			}
			else
			{
				BorderSpacing.Bottom += borders.Bottom.LineWidth + borders.Bottom.Space;
			}
		}
		// A bordered previous paragraph's bottom line width is added above this paragraph.
		Paragraph previousSibling = m_paragraph.PreviousSibling as Paragraph;
		if (previousSibling != null
			&& previousSibling.Format.Borders.Bottom.BorderType != BorderStyle.Cleared
			&& previousSibling.Format.Borders.Bottom.BorderType != BorderStyle.None
			&& previousSibling.Format.Borders.Bottom.LineWidth > 0f)
		{
			BorderSpacing.Top += previousSibling.Format.Borders.Bottom.LineWidth;
		}
		if (!borders.NoBorder)
		{
			if (borders.Bottom.BorderType != BorderStyle.None)
			{
				BorderSpacing.Right = borders.Bottom.Space;
			}
			if (borders.Top.BorderType != BorderStyle.None)
			{
				BorderSpacing.Left = borders.Top.Space;
			}

			// The top border is drawn when this paragraph is first in its container, when the
			// paragraph before has no borders, or when the two differ in indents or borders and
			// their edges do not match. Matching neighbours form one box with no border between
			// them.
			IDocumentObject previousItem = m_paragraph.PreviousSibling;
			if (previousItem == null && borders.Top.BorderType != BorderStyle.None)
			{
				DrawTopBorder = true;
			}
			else
			{
				// Inside structured-tag content with no paragraph before, the item before the tag
				// in the tag's own container is used; a tag at index 0 yields none.
				if (!(previousItem is Paragraph) && m_paragraph.Owner is SDTContent && m_paragraph.Owner.Owner is StructureDocumentTag)
				{
					ICompositeObject container = m_paragraph.Owner.Owner.Owner as ICompositeObject;
					int index = container.ChildObjects.IndexOf(m_paragraph.Owner.Owner);
					previousItem = index >= 1 && index <= container.ChildObjects.Count - 1 ? container.ChildObjects[index - 1] : null;
				}
				// A preceding tag contributes its last child.
				if (previousItem is StructureDocumentTag)
				{
					previousItem = (previousItem as StructureDocumentTag).ChildObjects.LastItem;
				}
				Paragraph previous = previousItem as Paragraph;
				if (previous != null)
				{
					ParagraphFormat format = m_paragraph.GetEffectiveFormat();
					ParagraphFormat previousFormat = previous.GetEffectiveFormat();
					Borders previousBorders = GetEffectiveBorders(previous);
					if (previousBorders == null || previousBorders.NoBorder)
					{
						if (borders.Top.BorderType != BorderStyle.None)
						{
							DrawTopBorder = true;
						}
					}
					else if (!format.HasSameIndents(previousFormat) || !format.HasSameBorders(previousFormat)
						|| (!(previousBorders.Bottom.BorderType != BorderStyle.None && previousBorders.Bottom.IsSameAs(borders.Top))
							&& !(previousBorders.Bottom.IsSameAs(borders.Bottom) && previousBorders.Top.IsSameAs(borders.Top))))
					{
						DrawTopBorder = true;
					}
				}
			}

			// Mirrors the top-border logic for the next neighbour. An empty end-of-section
			// paragraph next also forces the bottom border.
			IDocumentObject nextItem = m_paragraph.NextSibling;
			Paragraph nextSibling = nextItem as Paragraph;
			if ((nextItem == null && borders.Bottom.BorderType != BorderStyle.None)
				|| (nextSibling != null && nextSibling.IsEndOfSection && nextSibling.IsEmptyParagraph))
			{
				DrawBottomBorder = true;
			}
			else
			{
				if (!(nextItem is Paragraph) && m_paragraph.Owner is SDTContent && m_paragraph.Owner.Owner is StructureDocumentTag)
				{
					ICompositeObject container = m_paragraph.Owner.Owner.Owner as ICompositeObject;
					int index = container.ChildObjects.IndexOf(m_paragraph.Owner.Owner);
					nextItem = index >= 0 && index <= container.ChildObjects.Count - 2 ? container.ChildObjects[index + 1] : null;
				}
				// A following tag contributes its first child.
				if (nextItem is StructureDocumentTag)
				{
					nextItem = (nextItem as StructureDocumentTag).ChildObjects.FirstItem;
				}
				Paragraph next = nextItem as Paragraph;
				if (next != null)
				{
					ParagraphFormat format = m_paragraph.GetEffectiveFormat();
					ParagraphFormat nextFormat = next.GetEffectiveFormat();
					Borders nextBorders = GetEffectiveBorders(next);
					if (nextBorders == null || nextBorders.NoBorder)
					{
						if (borders.Bottom.BorderType != BorderStyle.None)
						{
							DrawBottomBorder = true;
						}
					}
					else if (!format.HasSameIndents(nextFormat) || !format.HasSameBorders(nextFormat)
						|| (!(nextBorders.Top.BorderType != BorderStyle.None && nextBorders.Top.IsSameAs(borders.Bottom))
							&& !(nextBorders.Bottom.IsSameAs(borders.Bottom) && nextBorders.Top.IsSameAs(borders.Top))))
					{
						DrawBottomBorder = true;
					}
				}
			}
		}
		// Clearing runs even when the paragraph has no borders, which also drops the width added
		// from the previous sibling's bottom border.
		if (!DrawTopBorder)
		{
			BorderSpacing.Top = 0d;
			BorderSpacing.Left = 0d;
		}
		if (!DrawBottomBorder)
		{
			BorderSpacing.Bottom = 0d;
			BorderSpacing.Right = 0d;
		}
	}

	/// <summary>
	/// Returns the first paragraph of the first cell, or null when that cell has none. The table
	/// must have at least one row and cell.
	/// </summary>
	private static Paragraph GetFirstCellParagraph(Table table)
	{
		if (table.Rows[0].Cells[0].Paragraphs.Count <= 0)
		{
			return null;
		}
		return table.Rows[0].Cells[0].Paragraphs[0];
	}

	/// <summary>
	/// A paragraph is returned as is; a table gives its first cell's first paragraph; anything else
	/// gives null.
	/// </summary>
	private static Paragraph GetLeadingParagraph(IDocumentObject item)
	{
		if (item is Paragraph)
		{
			return item as Paragraph;
		}
		if (item is Table)
		{
			return GetFirstCellParagraph(item as Table);
		}
		return null;
	}

	/// <summary>
	/// Sets break flags from two sources: the break type of the next section when this paragraph
	/// ends its section, and PageBreakBefore on the next paragraph-like item. When both request a
	/// break, only one is kept.
	/// </summary>
	private void InitPageBreaks()
	{
		IDocumentObject owner = m_paragraph.Owner;
		// Walks up the owner chain to the enclosing Body; without one, only the paragraph's own
		// PageBreakAfter and column-break flags apply.
		while (owner != null && owner.DocumentObjectType != DocumentObjectType.Body)
		{
			owner = owner.Owner;
		}
		Body body = owner as Body;
		bool sectionPageBreak = false;
		bool nextBreaksPage = false;
		IParagraph nextParagraph = null;
		if (body != null)
		{
			bool isEndOfSection = m_paragraph.IsEndOfSection;
			ISection section = body.GetSection();
			int sectionIndex = Document.Sections.IndexOf(section);
			ISection nextSection = sectionIndex + 1 < m_paragraph.Document.Sections.Count ? Document.Sections[sectionIndex + 1] : null;
			if (nextSection != null)
			{
				// Ending a section counts as a page break when the next section starts on a new,
				// odd or even page, or uses NoBreak.
				sectionPageBreak = isEndOfSection
					&& (nextSection.BreakCode == SectionBreakType.NewPage
						|| nextSection.BreakCode == SectionBreakType.Oddpage
						|| nextSection.BreakCode == SectionBreakType.EvenPage
						|| nextSection.BreakCode == SectionBreakType.NoBreak);
				if (sectionPageBreak)
				{
					IsSectionPageBreak = sectionPageBreak;
					SectionBreak = nextSection.BreakCode;
				}
				else if (isEndOfSection && nextSection.BreakCode == SectionBreakType.NewColumn
					&& section != null && (section as Section).SectPr.GetColumnCount() == 1)
				{
					sectionPageBreak = true;
					IsSectionPageBreak = true;
					SectionBreak = SectionBreakType.NewPage;
				}
			}
			// Paragraphs in cells skip this lookup. The next paragraph is found from the next
			// sibling, the first cell of a following table, the first item of a following tag, the
			// item after an enclosing tag, or the first item of the next section.
			if (!m_paragraph.IsInCell)
			{
				IDocumentObject next = m_paragraph.NextSibling;
				if (next is Table)
				{
					nextParagraph = GetFirstCellParagraph(next as Table);
				}
				else if (next is Paragraph)
				{
					nextParagraph = next as Paragraph;
				}
				else if (next is StructureDocumentTag)
				{
					nextParagraph = GetLeadingParagraph((next as StructureDocumentTag).ChildObjects.FirstItem);
				}
				else if (next == null && body.Owner is StructureDocumentTag)
				{
					nextParagraph = GetLeadingParagraph(body.Owner.NextSibling);
				}
				else if (next == null && body.Owner is Section && body.Owner.NextSibling is Section)
				{
					Body nextBody = (body.Owner.NextSibling as Section).Body;
					if (nextBody.Items.Count > 0)
					{
						nextParagraph = GetLeadingParagraph(nextBody.Items[0]);
					}
				}
				if (nextParagraph != null)
				{
					nextBreaksPage = nextParagraph.Format.PageBreakBefore;
					// A page break from the next paragraph replaces the section break flag, so
					// only one break is counted.
					if (sectionPageBreak && nextBreaksPage)
					{
						IsSectionPageBreak = false;
					}
				}
			}
		}
		PageBreakAfter = m_paragraph.Format.PageBreakAfter;
		// PageBreakBefore here records the next paragraph's page-break-before setting, not this
		// paragraph's.
		PageBreakBefore = nextBreaksPage;
		HasBreakAfter = IsSectionPageBreak || nextBreaksPage || m_paragraph.Format.IsColumnBreakAfter || sectionPageBreak;
		// An empty next sibling that ends the section and breaks the page before itself cancels
		// the break after this paragraph.
		if (nextBreaksPage && nextParagraph != null && nextParagraph.ChildObjects.Count == 0
			&& m_paragraph.NextSibling == nextParagraph
			&& nextParagraph.Format.PageBreakBefore && nextParagraph.IsEndOfSection)
		{
			HasBreakAfter = false;
		}
	}

	/// <summary>
	/// A preceding tag yields its last child as a paragraph; otherwise the previous sibling as a
	/// paragraph, or null.
	/// </summary>
	private static Paragraph GetPreviousParagraph(Paragraph paragraph)
	{
		if (paragraph.PreviousSibling is StructureDocumentTag)
		{
			return (paragraph.PreviousSibling as StructureDocumentTag).ChildObjects.LastItem as Paragraph;
		}
		return paragraph.PreviousSibling as Paragraph;
	}

	/// <summary>
	/// Returns the first child of the first cell of the first row, or null when that child is not a
	/// paragraph.
	/// </summary>
	private static Paragraph GetFirstCellItem(Table table)
	{
		return table.FirstRow.Cells[0].ChildObjects[0] as Paragraph;
	}

	/// <summary>
	/// Sets margins and spacing from the paragraph format. Before-spacing is collapsed against the
	/// previous paragraph's after-spacing, auto spacing is adjusted in lists, cells and contextual
	/// spacing, and the plain paragraph properties are copied at the end.
	/// </summary>
	private void InitSpacing()
	{
		ParagraphFormat format = m_paragraph.Format;
		// The left indent is used only when set on the paragraph itself or when the paragraph is
		// in a list; otherwise the margin is 0.
		if (format.HasValue(LeftIndentKey) || !m_paragraph.ListFormat.IsEmptyList)
		{
			Margins.Left = format.LeftIndent;
		}
		else
		{
			Margins.Left = 0d;
		}
		BeforeSpacing = format.BeforeSpacing;
		AfterSpacing = format.AfterSpacing;
		Margins.Right = format.RightIndent;
		Margins.Top = BeforeSpacing;
		Margins.Bottom = AfterSpacing;
		if (format.BeforeAutoSpacing)
		{
			Margins.Top = AutoSpacing;
		}
		if (format.AfterAutoSpacing)
		{
			Margins.Bottom = AutoSpacing;
		}

		// The first paragraph of a section body, outside tags and cells, compares against the last
		// item of the previous section.
		IDocumentObject previousItem = m_paragraph.PreviousSibling;
		if (previousItem == null && !(m_paragraph.Owner is SDTContent) && !m_paragraph.IsInCell)
		{
			Section previousSection = m_paragraph.GetOwnerSection().PreviousSibling as Section;
			previousItem = previousSection != null ? previousSection.Body.ChildObjects.LastItem : previousItem;
		}
		Paragraph previous = previousItem is StructureDocumentTag
			? (previousItem as StructureDocumentTag).ChildObjects.LastItem as Paragraph
			: previousItem as Paragraph;
		IDocumentObject followingItem = m_paragraph.NextSibling;
		Paragraph following = followingItem is StructureDocumentTag
			? (followingItem as StructureDocumentTag).ChildObjects.FirstItem as Paragraph
			: followingItem as Paragraph;

		// A frame paragraph ignores a non-frame paragraph before it. A non-frame paragraph skips
		// back over frames to the nearest non-frame paragraph, if any.
		bool hasPrevious = previous != null;
		if (hasPrevious)
		{
			if (format.IsFrame && !previous.Format.IsFrame)
			{
				hasPrevious = false;
			}
			else if (!format.IsFrame && previous.Format.IsFrame)
			{
				while (previous != null && previous.Format.IsFrame)
				{
					previous = GetPreviousParagraph(previous);
				}
				hasPrevious = previous != null;
			}
		}
		// Adjacent spacing collapses to the larger value instead of adding. E.g. previous after 12
		// and this before 6 give a top margin of 0; this before 18 gives 18 - 12 = 6.
		if (hasPrevious)
		{
			if (format.BeforeAutoSpacing && previous.Format.AfterAutoSpacing)
			{
				Margins.Top = 0d;
			}
			else if (!format.BeforeAutoSpacing && previous.Format.AfterAutoSpacing)
			{
				if (AutoSpacing >= format.BeforeSpacing)
				{
					Margins.Top = 0d;
				}
				else
				{
					Margins.Top = format.BeforeSpacing - AutoSpacing;
				}
			}
			else if (format.BeforeAutoSpacing && !previous.Format.AfterAutoSpacing)
			{
				if (previous.Format.AfterSpacing >= AutoSpacing)
				{
					Margins.Top = 0d;
				}
				else
				{
					Margins.Top = AutoSpacing - previous.Format.AfterSpacing;
				}
			}
			else if (previous.LayoutInfo != null
				&& (previous.LayoutInfo as ParagraphFormat2).IsPageEnd
				&& (previous.LayoutInfo as ParagraphFormat2).IsLaidOut)
			{
				Margins.Top = format.BeforeSpacing;
			}
			else if (previous.Format.AfterSpacing >= format.BeforeSpacing)
			{
				Margins.Top = 0d;
			}
			else
			{
				Margins.Top = format.BeforeSpacing - previous.Format.AfterSpacing;
			}
		}

		// Auto after-spacing is dropped between consecutive list paragraphs that both have a list
		// level and the same custom style name.
		if (following != null && format.AfterAutoSpacing
			&& m_paragraph.ListFormat.ListType != ListType.NoList
			&& following.ListFormat.ListType != ListType.NoList
			&& m_paragraph.ListFormat.CurrentListLevel != null
			&& following.ListFormat.CurrentListLevel != null
			&& m_paragraph.ListFormat.CustomStyleName == following.ListFormat.CustomStyleName)
		{
			Margins.Bottom = 0d;
		}

		if (m_paragraph.IsInCell)
		{
			TableCell cell = m_paragraph.Owner as TableCell;
			if (cell != null)
			{
				int count = cell.ChildObjects.Count;
				int index = cell.ChildObjects.IndexOf(m_paragraph);
				// Auto spacing is dropped before the first paragraph in a cell, and after the last
				// one when that paragraph is not in a list.
				if (count > 0 && index == 0 && format.BeforeAutoSpacing)
				{
					Margins.Top = 0d;
				}
				if (count > 0 && index == count - 1 && format.AfterAutoSpacing
					&& m_paragraph.ListFormat.ListType == ListType.NoList)
				{
					Margins.Bottom = 0d;
				}
			}
		}

		// Contextual spacing removes spacing against a neighbour with the same style name. A table
		// neighbour is represented by its first cell's first paragraph, and a missing neighbour is
		// taken from the adjacent section's body.
		if (format.IsContextualSpacing)
		{
			Paragraph contextPrevious = null;
			if (m_paragraph.PreviousSibling != null)
			{
				if (m_paragraph.PreviousSibling is Paragraph)
				{
					contextPrevious = m_paragraph.PreviousSibling as Paragraph;
				}
				else if (m_paragraph.PreviousSibling is Table)
				{
					contextPrevious = GetFirstCellItem(m_paragraph.PreviousSibling as Table);
				}
			}
			else if (m_paragraph.Owner.Owner is Section && m_paragraph.Owner.Owner.PreviousSibling != null)
			{
				IDocumentObject lastItem = (m_paragraph.Owner.Owner.PreviousSibling as Section).Body.LastChild;
				if (lastItem is Paragraph)
				{
					contextPrevious = lastItem as Paragraph;
				}
				else if (lastItem is Table)
				{
					contextPrevious = GetFirstCellItem(lastItem as Table);
				}
			}

			Paragraph contextNext = null;
			if (m_paragraph.NextSibling != null)
			{
				if (m_paragraph.NextSibling is Paragraph)
				{
					contextNext = m_paragraph.NextSibling as Paragraph;
				}
				else if (m_paragraph.NextSibling is Table)
				{
					contextNext = GetFirstCellItem(m_paragraph.NextSibling as Table);
				}
			}
			else if (m_paragraph.Owner.Owner is Section && m_paragraph.Owner.Owner.NextSibling != null)
			{
				IDocumentObject firstItem = (m_paragraph.Owner.Owner.NextSibling as Section).Body.FirstChild;
				if (firstItem is Paragraph)
				{
					contextNext = firstItem as Paragraph;
				}
				else if (firstItem is Table)
				{
					contextNext = GetFirstCellItem(firstItem as Table);
				}
			}

			bool allowSpaceInTable = m_paragraph.Document.Settings.GetCompatibilityOptions()
				.IsEnabled(ListLevelNumber2.AllowSpaceOfSameStyleInTable);
			// No previous item, or one with the same style, removes the top margin; inside cells
			// this happens only when the compatibility option is off.
			if (contextPrevious == null || contextPrevious.StyleName == m_paragraph.StyleName)
			{
				if (!m_paragraph.IsInCell || !allowSpaceInTable)
				{
					Margins.Top = 0d;
				}
			}
			if (contextNext == null || contextNext.StyleName == m_paragraph.StyleName)
			{
				// Outside cells the bottom margin is removed only when a same-style next item
				// exists. Inside cells it is removed whenever the option is off, even with no next
				// item.
				if (!m_paragraph.IsInCell)
				{
					if (contextNext != null)
					{
						Margins.Bottom = 0d;
					}
				}
				else if (!allowSpaceInTable)
				{
					Margins.Bottom = 0d;
				}
			}
		}

		KeepLines = format.KeepLines;
		KeepWithNext = format.KeepFollow;
		WidowControl = format.IsWidowControl;
		FirstLineIndent = format.FirstLineIndent;
		LineSpacing = format.LineSpacing;
		LineSpacingRule = format.LineSpacingRule;
		HorizontalAlignment = format.HorizontalAlignment;
		Alignment = (TableAlignment)HorizontalAlignment;
		AutoSpaceDE = format.AutoSpaceDE;
		AutoSpaceDN = format.AutoSpaceDN;
		// For bidi paragraphs, left and right alignment swap; other alignments are kept.
		if (format.IsBidi)
		{
			if (Alignment == TableAlignment.Left)
			{
				Alignment = TableAlignment.Right;
			}
			else if (Alignment == TableAlignment.Right)
			{
				Alignment = TableAlignment.Left;
			}
		}

		// An empty section-end mark before a section that starts with a table gets no top margin.
		// A childless mark in a body holding other items gets no top or bottom margin.
		if (m_paragraph.SectionEndMark)
		{
			Section nextSection = m_paragraph.GetOwnerSection().NextSibling as Section;
			if (nextSection != null && nextSection.Body.ChildObjects.FirstItem is Table && m_paragraph.IsEmptyParagraph)
			{
				Margins.Top = 0d;
			}
			if (m_paragraph.ChildObjects.Count == 0 && m_paragraph.OwnerTextBody.ChildObjects.Count > 1)
			{
				Margins.Top = 0d;
				Margins.Bottom = 0d;
			}
		}
	}
}
