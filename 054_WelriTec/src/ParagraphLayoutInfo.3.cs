/*
 * Builds the layout state for one paragraph. The constructor runs fixed calculations that read the
 * paragraph's own format, its style, its list settings and the document objects around it. The
 * results go into the base-class margins, paddings, break flags, list text and list tab widths.
 * Order matters: CalcIndent sets the left margin and first-line indent, CalcListFormat may then
 * overwrite both, and the list tab calculation reads those values back. Three format flags are
 * read lazily and cached in nullable fields.
 */
#region Namespaces

using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;

#endregion

/// <summary>
/// Per-paragraph layout record with horizontal child direction. Every value is computed once in the
/// constructor from the owning paragraph and its neighbours, and is then read through base-class
/// getters.
/// </summary>
internal class ParagraphLayoutInfo : LayoutBase
{
    #region Fields

    /// <summary>
    /// Keys passed to HasKey on list and paragraph formats to test whether a property is set there.
    /// ListLevelNumberKey and ListStyleKey are checked on list formats; LeftIndentKey and
    /// FirstLineIndentKey are checked on paragraph formats.
    /// </summary>
    private const int ListLevelNumberKey = 0;
    /// <summary>
    /// Shares the value 1 with no other key here; it is only ever checked on ListFormat objects.
    /// </summary>
    private const int ListStyleKey = 1;
    private const int LeftIndentKey = 1160;
    private const int FirstLineIndentKey = 1170;

    /// <summary>
    /// Set once in the constructor before any Calc method runs, because all of them dereference it
    /// through OwnerParagraph.
    /// </summary>
    private Paragraph ownerParagraph;
    /// <summary>
    /// Null means "not read yet". The matching getter fills the field from the paragraph on first
    /// call and returns the cached value from then on, so later changes to the paragraph format are
    /// not seen.
    /// </summary>
    private bool? isFrame;
    private bool? snapToGrid;
    /// <summary>
    /// Plain storage with no link to the paragraph format: nothing in this class writes it except
    /// SetTextIndent.
    /// </summary>
    private float textIndent;
    private bool? suppressAutoSpace;

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="ParagraphLayoutInfo"/> class.</summary>
    /// <param name="owner">The owner.</param>
    public ParagraphLayoutInfo(Paragraph owner)
        : base(Spire.Layouting.ChildrenLayoutDirection.Horizontal)
    {
        // Clipping is turned on for every paragraph. CalcShapeMargin may also turn on height
        // clipping below.
        this.IsClipped = true;

        this.ownerParagraph = owner;
        // The order is significant. CalcIndent stores the paragraph's own left indent and
        // first-line indent before CalcListFormat, which lets list-level and style values replace
        // them and uses the final margins to size the list tab. CalcBorder runs last and adjusts
        // only the paddings.
        CalcShapeMargin();
        CalcIndent();
        CalcPageBreak();
        CalcListFormat();
        CalcBorder();
        // Only a paragraph that opens a section records a section-break flag, set to whether
        // GetSectionBreak returned an object.
        if (owner.IsStartOfSection)
        {
            SetHasSectionBreak(!(owner.GetSectionBreak() == null));
        }
    }

    #endregion

    #region Methods

    private Paragraph OwnerParagraph
    {
        get { return ownerParagraph; }
    }

    /// <summary>
    /// Returns true when the paragraph's first child is a Break of type PageBreak or ColumnBreak.
    /// Returns false when the paragraph has no children, when the first child is not a Break, or
    /// for any other break type.
    /// </summary>
    internal bool StartsWithColumnBreak()
    {
        if (OwnerParagraph.ChildObjects.Count <= 0)
            return false;
        Break firstBreak = OwnerParagraph.ChildObjects[0] as Break;
        if (firstBreak == null)
            return false;
        if (firstBreak.BreakType == BreakType.PageBreak)
            return true;
        return firstBreak.BreakType == BreakType.ColumnBreak;
    }

    internal float GetTextIndent()
    {
        return textIndent;
    }

    internal void SetTextIndent(float value)
    {
        textIndent = value;
    }

    /// <summary>
    /// Lazily cached copy of Format.IsFrame; see the isFrame field.
    /// </summary>
    public bool GetIsFrame()
    {
        if (!isFrame.HasValue)
            isFrame = OwnerParagraph.Format.IsFrame;
        return isFrame.Value;
    }

    public bool GetSnapToGrid()
    {
        if (!snapToGrid.HasValue)
            snapToGrid = OwnerParagraph.Format.SnapToGrid;
        return snapToGrid.Value;
    }

    /// <summary>
    /// The value comes from the paragraph's GetSuppressAutoSpace method rather than from its
    /// Format, and is cached after the first call.
    /// </summary>
    public bool GetSuppressAutoSpace()
    {
        if (!suppressAutoSpace.HasValue)
            suppressAutoSpace = OwnerParagraph.GetSuppressAutoSpace();
        return suppressAutoSpace.Value;
    }

    protected IDocument GetDocument()
    {
        return ownerParagraph.Document;
    }

    /// <summary>
    /// Decides height clipping. A paragraph in a cell whose row height type is Exactly is clipped
    /// when the absolute row height exceeds 1. For example, a height of -20 becomes 20 and clips,
    /// while 0.5 does not. That path returns early, so the frame rule below never applies to such
    /// cells. Otherwise a frame paragraph is clipped unless its frame height rule is AtLeast.
    /// </summary>
    private void CalcShapeMargin()
    {
        // Assumes the cell's owner is a TableRow; the cast result is dereferenced without a null
        // check.
        if (OwnerParagraph.IsInCell && (OwnerParagraph.Owner.Owner as TableRow).HeightType == TableRowHeightType.Exactly)
        {
            float rowHeight = (OwnerParagraph.Owner.Owner as TableRow).Height;
            if (rowHeight < 0f)
            {
                rowHeight = -rowHeight;
            }
            if (rowHeight > 1f)
            {
                SetHeightClipped(true);
            }
            return;
        }

        if (OwnerParagraph != null && OwnerParagraph.Format.IsFrame
            && OwnerParagraph.Format.FrameHeightRule != FrameSizeRule.AtLeast)
        {
            SetHeightClipped(true);
        }
    }

    /// <summary>
    /// Resolves the paragraph's list numbering into layout values: level, indents, list text, its
    /// character format, picture bullet, tab width and alignment. It returns early with nothing set
    /// for an empty list, for an empty section-end-mark paragraph, or when no list style can be
    /// found.
    /// </summary>
    private void CalcListFormat()
    {
        if (OwnerParagraph.ListFormat.IsEmptyList)
            return;
        if (OwnerParagraph.SectionEndMark && string.IsNullOrEmpty(OwnerParagraph.Text))
            return;

        ListFormat listFormat = OwnerParagraph.GetListFormatForApplyStyle();
        ParagraphStyle paraStyle = OwnerParagraph.ParaStyle;
        if (listFormat == null || listFormat.CurrentListStyle == null)
            return;

        ListStyle listStyle = listFormat.CurrentListStyle;
        // The level number defaults to 0 and is taken from the list format only when that format
        // has its own level-number key.
        SetListLevelNumber(0);
        if (listFormat.HasKey(ListLevelNumberKey))
            SetListLevelNumber(listFormat.ListLevelNumber);

        // GetNearLevel is used instead of direct indexing, and a style with no levels yields null,
        // which skips everything down to the final list-text check.
        ListLevel listLevel = listStyle.Levels.Count > 0 ? listStyle.GetNearLevel(GetListLevelNumber()) : null;
        if (listLevel != null)
        {
            ListOverrideStyle listOverride = null;
            // A named list override replaces the style's level only when it defines this exact
            // level number and marks it with OverrideFormatting; otherwise the style's own level
            // is kept.
            if (listFormat.LFOStyleName != null && listFormat.LFOStyleName.Length > 0)
                listOverride = (GetDocument() as Document).ListOverrides.FindByName(listFormat.LFOStyleName);
            if (listOverride != null
                && listOverride.GetOverrideLevels().HasOverrideLevel(GetListLevelNumber())
                && listOverride.GetOverrideLevels().GetOverrideLevel(GetListLevelNumber()).OverrideFormatting)
            {
                listLevel = listOverride.GetOverrideLevels().GetOverrideLevel(GetListLevelNumber()).OverrideListLevel;
            }

            // Indent overrides apply only to numbered and bulleted lists. Each indent is assigned
            // in precedence order: the list level first, then the paragraph style in either of two
            // cases, and finally the paragraph's own directly set value, which wins.
            if (listStyle.ListType == ListType.Numbered || listStyle.ListType == ListType.Bulleted)
            {
                if (listLevel.ParagraphFormat.HasKey(LeftIndentKey))
                    GetMargins().SetLeft((double)listLevel.ParagraphFormat.LeftIndent);

                // The style's left indent is used when the paragraph has no list type and no
                // list-style key of its own, and the style either sets the indent or has a nonzero
                // indent different from the level's.
                if (OwnerParagraph.ListFormat.ListType == ListType.NoList && !OwnerParagraph.ListFormat.HasKey(ListStyleKey)
                    && (paraStyle.ParagraphFormat.HasKey(LeftIndentKey)
                        || (paraStyle.ParagraphFormat.LeftIndent != 0f && paraStyle.ParagraphFormat.LeftIndent != listLevel.ParagraphFormat.LeftIndent)))
                {
                    GetMargins().SetLeft((double)paraStyle.ParagraphFormat.LeftIndent);
                }
                else if (OwnerParagraph.ListFormat.ListType != ListType.NoList && !OwnerParagraph.ListFormat.HasKey(ListStyleKey)
                    && paraStyle.ListFormat.HasKey(ListStyleKey)
                    && (paraStyle.ParagraphFormat.HasKey(LeftIndentKey) || !listLevel.ParagraphFormat.HasKey(LeftIndentKey)))
                {
                    GetMargins().SetLeft((double)paraStyle.ParagraphFormat.LeftIndent);
                }

                if (OwnerParagraph.Format.HasKey(LeftIndentKey))
                    GetMargins().SetLeft((double)OwnerParagraph.Format.LeftIndent);

                if (listLevel.ParagraphFormat.HasKey(FirstLineIndentKey))
                    SetFirstLineIndent(listLevel.ParagraphFormat.FirstLineIndent);

                if (OwnerParagraph.ListFormat.ListType == ListType.NoList && !OwnerParagraph.ListFormat.HasKey(ListStyleKey)
                    && (paraStyle.ParagraphFormat.HasKey(FirstLineIndentKey)
                        || (paraStyle.ParagraphFormat.FirstLineIndent != 0f && paraStyle.ParagraphFormat.FirstLineIndent != listLevel.ParagraphFormat.FirstLineIndent)))
                {
                    SetFirstLineIndent(paraStyle.ParagraphFormat.FirstLineIndent);
                }
                else if (OwnerParagraph.ListFormat.ListType != ListType.NoList && !OwnerParagraph.ListFormat.HasKey(ListStyleKey)
                    && paraStyle.ListFormat.HasKey(ListStyleKey)
                    && (paraStyle.ParagraphFormat.HasKey(FirstLineIndentKey) || !listLevel.ParagraphFormat.HasKey(FirstLineIndentKey)))
                {
                    SetFirstLineIndent(paraStyle.ParagraphFormat.FirstLineIndent);
                }

                if (OwnerParagraph.Format.HasKey(FirstLineIndentKey))
                    SetFirstLineIndent(OwnerParagraph.Format.FirstLineIndent);

                // When the first line hangs but no left indent exists anywhere, the left margin is
                // set to the hanging amount. For example, a first-line indent of -18 with left 0
                // gives left 18, so the first line starts at 0 and later lines at 18.
                if (GetFirstLineIndent() < 0f && GetMargins().GetLeft() == 0d
                    && !OwnerParagraph.Format.HasValue(LeftIndentKey) && !paraStyle.ParagraphFormat.HasValue(LeftIndentKey))
                {
                    GetMargins().SetLeft((double)Math.Abs(GetFirstLineIndent()));
                }
            }

            // The list character format starts empty, receives only the properties the level
            // explicitly sets, and then gets the paragraph's break character format applied as its
            // base.
            SetListCharacterFormat(new CharacterFormat(GetDocument()));
            CopyCharacterFormat(listLevel.CharacterFormat, GetListCharacterFormat());
            GetListCharacterFormat().ApplyBase(OwnerParagraph.BreakCharacterFormat);
            // The list text is produced with the ASCII locale of the list character format. It is
            // written both to this layout and to the paragraph's ListText, and its text direction
            // is derived from the text itself.
            SetListText((GetDocument() as Document).GetListText(OwnerParagraph, listFormat, listLevel, (LocaleIDs)GetListCharacterFormat().LocaleIdASCII));
            OwnerParagraph.ListText = GetListText();
            SetListTextDirection(XmlReaderFactory.GetTextDirection(GetListText()));

            // A picture bullet is recorded only when the level is not marked as an empty picture
            // and actually holds a PicBullet.
            if (!listLevel.IsEmptyPicture && listLevel.PicBullet != null)
            {
                SetIsPictureBullet(true);
                SetPictureBullet(listLevel.PicBullet);
            }

            // A Tab follow character goes through tab-stop resolution; every other follow type
            // uses the simpler width-plus-offset rule.
            if (listLevel.FollowCharacter == FollowCharacterType.Tab)
                LayoutListTab(listLevel);
            else
                LayoutListSpace(listLevel);
            SetListAlignment(listLevel.NumberAlignment);
        }

        // A numbered level that starts at 0 and has no level text, prefix or bullet character gets
        // an empty layout list text. This happens after the widths above were measured, and the
        // paragraph's ListText keeps the generated value.
        if (listLevel != null && listLevel.StartAt == 0 && listStyle.ListType == ListType.Numbered
            && string.IsNullOrEmpty(listLevel.LevelText)
            && string.IsNullOrEmpty(listLevel.NumberPrefix)
            && string.IsNullOrEmpty(listLevel.BulletCharacter))
        {
            SetListText(string.Empty);
        }
        listFormat.Close();
    }

    /// <summary>
    /// Measures list text either with the ASCII-specific format derived from the list character
    /// format or with that format's font. The document-level MeasureWithAsciiFont setting chooses
    /// between them.
    /// </summary>
    private SizeF MeasureListString(ParagraphLayouter layouter, string text, bool useAsciiFormat)
    {
        if (useAsciiFormat)
            return layouter.MeasureString7(text, layouter.GetAsciiFormat(GetListCharacterFormat()), null);
        return layouter.MeasureStringWithFont(text, GetListCharacterFormat().Font, null);
    }

    /// <summary>
    /// Returns the list marker size. For a text marker this is the measured text. For a picture
    /// bullet it is the picture scaled by the smaller of the width and height ratios, so it fits
    /// inside the text box with its aspect ratio kept. For example, text 10x12 and picture 20x20
    /// give a scale of min(0.5, 0.6) = 0.5, so the result is 10x10.
    /// </summary>
    private SizeF MeasureListSize(ParagraphLayouter layouter, ListLevel level, bool useAsciiFormat)
    {
        SizeF listSize = default(SizeF);
        if (level.IsEmptyPicture && level.PicBullet == null)
        {
            listSize = MeasureListString(layouter, GetListText(), useAsciiFormat);
        }
        else
        {
            SizeF textSize = MeasureListString(layouter, GetListText(), useAsciiFormat);
            SizeF pictureSize = layouter.GetPictureSize(level.PicBullet);
            float scale = Math.Min(textSize.Width / pictureSize.Width, textSize.Height / pictureSize.Height);
            if (scale != 1f)
                listSize = new SizeF(pictureSize.Width * scale, pictureSize.Height * scale);
        }
        return listSize;
    }

    /// <summary>
    /// Sets the list width and a tab width for non-tab follow characters. The offset is the full
    /// marker width for left alignment, half of it for center, and 0 otherwise. For example, a
    /// centered 20-wide marker gives an offset of 10. A Space follow character adds a measured
    /// width to the offset; any other type uses the offset alone.
    /// </summary>
    private void LayoutListSpace(ListLevel level)
    {
        // The layouter is disposed at the end of the using block, so measurement results must be
        // copied out inside it.
        using (ParagraphLayouter layouter = new ParagraphLayouter())
        {
            bool useAsciiFormat = (GetDocument() as Document).MeasureWithAsciiFont;
            SizeF listSize = MeasureListSize(layouter, level, useAsciiFormat);
            SetListWidth(listSize.Width);

            float offset = 0f;
            if (level.NumberAlignment == ListNumberAlignment.Left)
                offset = listSize.Width;
            else if (level.NumberAlignment == ListNumberAlignment.Center)
                offset = listSize.Width / 2f;

            if (level.FollowCharacter == FollowCharacterType.Space)
            {
                SizeF spaceSize = MeasureListString(layouter, "", useAsciiFormat);
                SetListTabWidth(offset + spaceSize.Width);
            }
            else
            {
                SetListTabWidth(offset);
            }
        }
    }

    /// <summary>
    /// Uses the same alignment-based offset as LayoutListSpace but passes it to CalcListTab, which
    /// treats it as the list width. The bullet layout's tab stops are then stored for later line
    /// layout.
    /// </summary>
    private void LayoutListTab(ListLevel level)
    {
        ListBulletLayout bulletLayout = new ListBulletLayout(OwnerParagraph, level);
        using (ParagraphLayouter layouter = new ParagraphLayouter())
        {
            bool useAsciiFormat = (GetDocument() as Document).MeasureWithAsciiFont;
            SizeF listSize = MeasureListSize(layouter, level, useAsciiFormat);
            SetListWidth(listSize.Width);

            if (level.NumberAlignment == ListNumberAlignment.Left)
                CalcListTab(bulletLayout, listSize.Width);
            else if (level.NumberAlignment == ListNumberAlignment.Center)
                CalcListTab(bulletLayout, listSize.Width / 2f);
            else
                CalcListTab(bulletLayout, 0f);

            SetListTabs(bulletLayout.TabStops);
        }
    }

    /// <summary>
    /// Chooses the list tab width from the list width, the first tab stop after the marker, and the
    /// hanging amount, which is the absolute first-line indent. For example, with the
    /// hanging-indent setting on, a first-line indent of -18, width 10, no custom tabs and a next
    /// stop of 6, the result is min(16, 18) = 16.
    /// </summary>
    private void CalcListTab(ListBulletLayout bulletLayout, float listWidth)
    {
        bool useHangingIndent = (GetDocument() as Document).UseHangingIndentAsListTab;
        // With the hanging-indent setting on, a list indent at least as wide as the marker leaves
        // the tab width untouched. The exception is when indent and width are both 0, which falls
        // through to the calculation.
        if (GetListIndent() >= listWidth && useHangingIndent
            && (listWidth != GetListIndent() || listWidth != 0f))
        {
            return;
        }

        // The pen position after the marker is width + left margin + first-line indent, and the
        // next tab stop is looked up from there.
        float position = (float)(listWidth + GetMargins().GetLeft() + GetFirstLineIndent());
        float nextTabStop = (float)bulletLayout.GetNextTabStop((double)position, null);
        float hanging = Math.Abs(GetFirstLineIndent());

        // Hanging-indent mode with a marker that fits inside the hanging area. The cases are tried
        // in order: custom tabs present, no first-line indent, a next stop that matches the
        // hanging tab position, and a clamp to the hanging amount.
        if (listWidth <= hanging && useHangingIndent)
        {
            if (bulletLayout.TabStops.GetFirstPosition() != 0f)
            {
                SetListTabWidth(listWidth + nextTabStop);
                return;
            }
            if (GetFirstLineIndent() == 0f)
            {
                SetListTabWidth(nextTabStop);
                return;
            }
            if (nextTabStop > hanging && nextTabStop == bulletLayout.GetHangingTabPosition())
            {
                SetListTabWidth(Math.Abs(listWidth));
                return;
            }
            if (nextTabStop <= hanging)
                SetListTabWidth(Math.Min(listWidth + nextTabStop, hanging));
            else
                SetListTabWidth(hanging);
            return;
        }

        // Without the hanging-indent setting, custom tab stops that would pass the hanging area
        // give width + next stop for wide markers and the hanging amount otherwise.
        if (bulletLayout.TabStops.GetFirstPosition() != 0f && !useHangingIndent
            && listWidth + nextTabStop > hanging && GetFirstLineIndent() != 0f)
        {
            if (listWidth > hanging)
                SetListTabWidth(listWidth + nextTabStop);
            else
                SetListTabWidth(hanging);
            return;
        }

        // With no custom tab stops and a marker inside the hanging area, the tab width is capped
        // at the hanging amount.
        if (bulletLayout.TabStops.GetFirstPosition() == 0f && listWidth <= hanging)
        {
            SetListTabWidth(Math.Min(listWidth + nextTabStop, hanging));
            return;
        }

        SetListTabWidth(listWidth + nextTabStop);
    }

    /// <summary>
    /// Copies only the character properties the source explicitly holds, each tested with HasValue
    /// on its numeric key. Properties without a value keep whatever the target already had.
    /// </summary>
    private void CopyCharacterFormat(CharacterFormat source, CharacterFormat target)
    {
        if (source == null || target == null)
            return;

        if (source.HasValue(190))
            target.FontSize = source.FontSize;
        if (source.HasValue(160))
            target.SetTextColor(source.TextColor);
        if (source.HasValue(230))
            target.FontNameAscii = source.FontNameAscii;
        if (source.HasValue(270))
            target.FontNameBidi = source.FontNameBidi;
        if (source.HasValue(235))
            target.FontNameFarEast = source.FontNameFarEast;
        if (source.HasValue(240))
            target.FontNameNonFarEast = source.FontNameNonFarEast;
        if (source.HasValue(60))
            target.Bold = source.Bold;
        if (source.HasValue(70))
            target.Italic = source.Italic;
        if (source.HasValue(140))
            target.UnderlineStyle = source.UnderlineStyle;
        if (source.HasValue(20))
            target.HighlightColor = source.HighlightColor;
        if (source.HasValue(100))
            target.IsShadow = source.IsShadow;
        if (source.HasValue(150))
            target.CharacterSpacing = source.CharacterSpacing;
        if (source.HasValue(200))
            target.Position = source.Position;
        if (source.HasValue(300))
            target.DoubleStrike = source.DoubleStrike;
        if (source.HasValue(170))
            target.Emboss = source.Emboss;
        if (source.HasValue(180))
            target.Engrave = source.Engrave;
        if (source.HasValue(210))
            target.SubSuperScript = source.SubSuperScript;
        if (source.HasValue(9))
            target.TextBackgroundColor = source.TextBackgroundColor;
        if (source.HasValue(120))
            target.AllCaps = source.AllCaps;
        // Bidi is tested by its flag rather than by a key; when set, the bidi flag, bidi font name
        // and bidi font size are copied together.
        if (source.Bidi)
        {
            target.Bidi = true;
            target.FontNameBidi = source.FontNameBidi;
            target.FontSizeBidi = source.FontSizeBidi;
        }
        if (source.HasValue(250))
            target.BoldBidi = source.BoldBidi;
        if (source.HasValue(109))
            target.FieldVanish = source.FieldVanish;
        if (source.HasValue(130))
            target.Hidden = source.Hidden;
        if (source.HasValue(110))
            target.IsSmallCaps = source.IsSmallCaps;
        // A target still without an underline value after copying is set to None explicitly.
        if (!target.HasValue(140))
            target.UnderlineStyle = UnderlineStyle.None;
    }

    /// <summary>
    /// Flattens the source and its whole BaseFormat chain into a temporary format, merging the
    /// source first and then each base in turn. It then fills the target's font size and font names
    /// only where the target has no value of its own. Text colour is filled only when the target
    /// colour is empty. The temporary format is closed at the end.
    /// </summary>
    private void ApplyInheritedFormat(CharacterFormat source, CharacterFormat target)
    {
        CharacterFormat merged = new CharacterFormat((IDocument)source.Document);
        CharacterFormat current = source;
        ((FormatBase)merged).MergeFrom(current);
        while (current.BaseFormat != null)
        {
            current = current.BaseFormat as CharacterFormat;
            ((FormatBase)merged).MergeFrom(current);
        }

        if (merged.HasValue(190) && !target.HasValue(190))
            target.FontSize = merged.FontSize;
        if (merged.HasValue(160))
        {
            Color textColor = target.TextColor;
            if (textColor.IsEmpty)
                target.SetTextColor(merged.TextColor);
        }
        if (merged.HasValue(230) && !target.HasValue(230))
            target.FontNameAscii = merged.FontNameAscii;
        if (merged.HasValue(270) && !target.HasValue(270))
            target.FontNameBidi = merged.FontNameBidi;
        if (merged.HasValue(235) && !target.HasValue(235))
            target.FontNameFarEast = merged.FontNameFarEast;
        if (merged.HasValue(240) && !target.HasValue(240))
            target.FontNameNonFarEast = merged.FontNameNonFarEast;
        if (merged.HasValue(2) && !target.HasValue(2))
            target.FontName = merged.FontName;
        merged.Close();
    }

    /// <summary>
    /// Returns the paragraph's own borders if any are set, otherwise its style's borders, otherwise
    /// null.
    /// </summary>
    private Borders GetVisibleBorders(Paragraph paragraph)
    {
        if (!paragraph.Format.Borders.NoBorder)
            return paragraph.Format.Borders;
        if (paragraph.ParaStyle != null && paragraph.ParaStyle.ParagraphFormat != null
            && !paragraph.ParaStyle.ParagraphFormat.Borders.NoBorder)
            return paragraph.ParaStyle.ParagraphFormat.Borders;
        return null;
    }

    /// <summary>
    /// Computes border padding, border spacing and whether the top and bottom lines are drawn.
    /// Paddings are accumulated first, but the final block zeroes the top or bottom padding
    /// whenever that line is not drawn, which discards the additions for that side.
    /// </summary>
    private void CalcBorder()
    {
        Borders borders = OwnerParagraph.Format.Borders;
        // Top padding grows by the top line width plus its space. Bottom padding grows by the
        // bottom line width plus its space, with the width doubled when the bottom line has a
        // shadow. For example, width 1.5, space 4 and a shadow give 7. Empty section-end-mark
        // paragraphs get no padding.
        if (!borders.NoBorder && !(OwnerParagraph.SectionEndMark && OwnerParagraph.IsEmptyParagraph))
        {
            GetPaddings().SetTop(GetPaddings().GetTop() + (borders.Top.LineWidth + borders.Top.Space));
            if (borders.Bottom.Shadow)
                GetPaddings().SetBottom(GetPaddings().GetBottom() + (borders.Bottom.LineWidth * 2f + borders.Bottom.Space));
            else
                GetPaddings().SetBottom(GetPaddings().GetBottom() + (borders.Bottom.LineWidth + borders.Bottom.Space));
        }

        Paragraph previousSibling = OwnerParagraph.PreviousSibling as Paragraph;
        // A visible bottom line on the previous paragraph adds its width to this paragraph's top
        // padding, even when this paragraph has no borders of its own.
        if (previousSibling != null
            && previousSibling.Format.Borders.Bottom.BorderType != BorderStyle.Cleared
            && previousSibling.Format.Borders.Bottom.BorderType != BorderStyle.None
            && previousSibling.Format.Borders.Bottom.LineWidth > 0f)
        {
            GetPaddings().SetTop(GetPaddings().GetTop() + previousSibling.Format.Borders.Bottom.LineWidth);
        }

        if (!borders.NoBorder)
        {
            if (borders.Bottom.BorderType != BorderStyle.None)
                GetPaddings().SetBottomBorderSpace(borders.Bottom.Space);
            if (borders.Top.BorderType != BorderStyle.None)
                GetPaddings().SetTopBorderSpace(borders.Top.Space);

            IDocumentObject prevItem = OwnerParagraph.PreviousSibling;
            // The top line is drawn when nothing precedes the paragraph. Otherwise the preceding
            // paragraph is compared, so that a run of paragraphs with matching borders and indents
            // draws a single top line.
            if (prevItem == null && borders.Top.BorderType != BorderStyle.None)
            {
                SetDrawTopBorder(true);
            }
            else
            {
                // In a content control whose previous sibling is not a paragraph, the neighbour is
                // taken from before the whole control in its container. An index of 0 means there
                // is no neighbour.
                if (!(prevItem is Paragraph) && OwnerParagraph.Owner is SDTContent && OwnerParagraph.Owner.Owner is StructureDocumentTag)
                {
                    ICompositeObject container = OwnerParagraph.Owner.Owner.Owner as ICompositeObject;
                    int index = container.ChildObjects.IndexOf(OwnerParagraph.Owner.Owner);
                    if (index >= 1 && index <= container.ChildObjects.Count - 1)
                        prevItem = container.ChildObjects[index - 1];
                    else
                        prevItem = null;
                }
                // A preceding content control is unwrapped to its last child.
                if (prevItem is StructureDocumentTag)
                    prevItem = (prevItem as StructureDocumentTag).ChildObjects.LastItem;

                Paragraph otherPara = prevItem as Paragraph;
                if (otherPara != null)
                {
                    ParagraphFormat format = OwnerParagraph.GetEffectiveFormat();
                    ParagraphFormat otherFormat = otherPara.GetEffectiveFormat();
                    Borders otherBorders = GetVisibleBorders(otherPara);
                    if (otherBorders == null || otherBorders.NoBorder)
                    {
                        if (borders.Top.BorderType != BorderStyle.None)
                            SetDrawTopBorder(true);
                    }
                    else if (!format.HasSameBorderSettings(otherFormat) || !format.HasSameIndents(otherFormat))
                    {
                        SetDrawTopBorder(true);
                    }
                    else if (!(otherBorders.Bottom.BorderType != BorderStyle.None && otherBorders.Bottom.IsSameBorder(borders.Top))
                        && (!otherBorders.Bottom.IsSameBorder(borders.Bottom) || !otherBorders.Top.IsSameBorder(borders.Top)))
                    {
                        SetDrawTopBorder(true);
                    }
                }
            }

            IDocumentObject nextItem = OwnerParagraph.NextSibling;
            // The bottom decision mirrors the top one. It also forces the line when the next
            // paragraph is an empty end-of-section paragraph.
            if (nextItem == null && borders.Bottom.BorderType != BorderStyle.None)
            {
                SetDrawBottomBorder(true);
            }
            else if (nextItem is Paragraph && (nextItem as Paragraph).IsEndOfSection && (nextItem as Paragraph).IsEmptyParagraph)
            {
                SetDrawBottomBorder(true);
            }
            else
            {
                if (!(nextItem is Paragraph) && OwnerParagraph.Owner is SDTContent && OwnerParagraph.Owner.Owner is StructureDocumentTag)
                {
                    ICompositeObject container = OwnerParagraph.Owner.Owner.Owner as ICompositeObject;
                    int index = container.ChildObjects.IndexOf(OwnerParagraph.Owner.Owner);
                    // The index must leave room for a following item (index <= count - 2);
                    // otherwise there is no next neighbour.
                    if (index >= 0 && index <= container.ChildObjects.Count - 2)
                        nextItem = container.ChildObjects[index + 1];
                    else
                        nextItem = null;
                }
                if (nextItem is StructureDocumentTag)
                    nextItem = (nextItem as StructureDocumentTag).ChildObjects.FirstItem;

                Paragraph otherPara = nextItem as Paragraph;
                if (otherPara != null)
                {
                    ParagraphFormat format = OwnerParagraph.GetEffectiveFormat();
                    ParagraphFormat otherFormat = otherPara.GetEffectiveFormat();
                    Borders otherBorders = GetVisibleBorders(otherPara);
                    if (otherBorders == null || otherBorders.NoBorder)
                    {
                        if (borders.Bottom.BorderType != BorderStyle.None)
                            SetDrawBottomBorder(true);
                    }
                    else if (!format.HasSameBorderSettings(otherFormat) || !format.HasSameIndents(otherFormat))
                    {
                        SetDrawBottomBorder(true);
                    }
                    else if (!(otherBorders.Top.BorderType != BorderStyle.None && otherBorders.Top.IsSameBorder(borders.Bottom))
                        && (!otherBorders.Bottom.IsSameBorder(borders.Bottom) || !otherBorders.Top.IsSameBorder(borders.Top)))
                    {
                        SetDrawBottomBorder(true);
                    }
                }
            }
        }

        // Zeroing here also clears the previous paragraph's bottom width added above whenever this
        // paragraph draws no top line.
        if (!GetDrawTopBorder())
        {
            GetPaddings().SetTop(0d);
            GetPaddings().SetTopBorderSpace(0f);
        }
        if (!GetDrawBottomBorder())
        {
            GetPaddings().SetBottom(0d);
            GetPaddings().SetBottomBorderSpace(0f);
        }
    }

    /// <summary>
    /// Sets the page-break, next-page-break-before, section-break and combined break-after flags.
    /// It walks up the owner chain to the enclosing Body; with no Body, only the paragraph's own
    /// break flags are used.
    /// </summary>
    private void CalcPageBreak()
    {
        IDocumentObject owner = OwnerParagraph.Owner;
        while (owner != null && owner.DocumentObjectType != DocumentObjectType.Body)
        {
            owner = owner.Owner;
        }

        Body body = owner as Body;
        bool sectionBreak = false;
        bool nextPageBreakBefore = false;
        Paragraph nextParagraph = null;
        if (body != null)
        {
            bool isEndOfSection = OwnerParagraph.IsEndOfSection;
            ISection section = body.GetOwnerSection();
            int sectionIndex = GetDocument().Sections.IndexOf(section);
            // Sections.Count is read from the paragraph's Document, while the indexing uses
            // GetDocument; both are the owning paragraph's document.
            Section nextSection = sectionIndex + 1 < OwnerParagraph.Document.Sections.Count
                ? GetDocument().Sections[sectionIndex + 1]
                : null;
            if (nextSection != null)
            {
                // The last paragraph of a section records a section page break when the next
                // section starts with NewPage, Oddpage, EvenPage or NoBreak, and keeps that type.
                sectionBreak = isEndOfSection
                    && (nextSection.BreakCode == SectionBreakType.NewPage
                        || nextSection.BreakCode == SectionBreakType.Oddpage
                        || nextSection.BreakCode == SectionBreakType.EvenPage
                        || nextSection.BreakCode == SectionBreakType.NoBreak);
                if (sectionBreak)
                {
                    SetSectionBreakPage(sectionBreak);
                    SetSectionBreakType(nextSection.BreakCode);
                }
                else if (isEndOfSection && nextSection.BreakCode == SectionBreakType.NewColumn
                    && section != null && (section as Section).SectPr.GetColumnCount() == 1)
                {
                    sectionBreak = true;
                    SetSectionBreakPage(sectionBreak);
                    SetSectionBreakType(SectionBreakType.NewPage);
                }
            }

            if (!OwnerParagraph.IsInCell)
            {
                // The paragraph that follows is found by trying, in order: a sibling table's first
                // cell, a sibling paragraph, the first item of a sibling content control, the item
                // after an enclosing content control, and the first item of the next section's
                // body.
                IDocumentObject nextItem = OwnerParagraph.NextSibling;
                if (nextItem is Table && (nextItem as Table).Rows[0].Cells[0].Paragraphs.Count > 0)
                {
                    nextParagraph = (nextItem as Table).Rows[0].Cells[0].Paragraphs[0];
                }
                else if (nextItem is Paragraph)
                {
                    nextParagraph = nextItem as Paragraph;
                }
                else if (nextItem is StructureDocumentTag)
                {
                    DocumentObject firstItem = (nextItem as StructureDocumentTag).ChildObjects.FirstItem;
                    if (firstItem is Paragraph)
                        nextParagraph = firstItem as Paragraph;
                    else if (firstItem is Table && (firstItem as Table).Rows[0].Cells[0].Paragraphs.Count > 0)
                        nextParagraph = (firstItem as Table).Rows[0].Cells[0].Paragraphs[0];
                }
                else if (nextItem == null && body.Owner != null && body.Owner is StructureDocumentTag)
                {
                    IDocumentObject ownerNext = body.Owner.NextSibling;
                    if (ownerNext is Paragraph)
                        nextParagraph = ownerNext as Paragraph;
                    else if (ownerNext is Table && (ownerNext as Table).Rows[0].Cells[0].Paragraphs.Count > 0)
                        nextParagraph = (ownerNext as Table).Rows[0].Cells[0].Paragraphs[0];
                }
                else if (nextItem == null && body.Owner != null && body.Owner is Section && body.Owner.NextSibling is Section)
                {
                    Body nextBody = (body.Owner.NextSibling as Section).Body;
                    if (nextBody.Items.Count > 0)
                    {
                        if (nextBody.Items[0] is Paragraph)
                            nextParagraph = nextBody.Items[0] as Paragraph;
                        else if (nextBody.Items[0] is Table && (nextBody.Items[0] as Table).Rows[0].Cells[0].Paragraphs.Count > 0)
                            nextParagraph = (nextBody.Items[0] as Table).Rows[0].Cells[0].Paragraphs[0];
                    }
                }

                if (nextParagraph != null)
                {
                    nextPageBreakBefore = nextParagraph.Format.PageBreakBefore;
                    // When the next paragraph forces a page break before itself, the section-break
                    // page flag recorded above is cleared.
                    if (sectionBreak && nextPageBreakBefore)
                        SetSectionBreakPage(false);
                }
            }
        }

        SetPageBreakAfter(OwnerParagraph.Format.PageBreakAfter);
        SetNextPageBreakBefore(nextPageBreakBefore);
        // Any one of four conditions sets break-after: own page break after, the next paragraph's
        // page break before, own column break after, or a section break.
        SetBreakAfter(GetPageBreakAfter() || nextPageBreakBefore || OwnerParagraph.Format.IsColumnBreakAfter || sectionBreak);
        // Break-after is cleared again when the direct next sibling is an empty end-of-section
        // paragraph that forces its own page break before.
        if (nextPageBreakBefore && nextParagraph != null && nextParagraph.ChildObjects.Count == 0
            && ReferenceEquals(OwnerParagraph.NextSibling, nextParagraph)
            && nextParagraph.Format.PageBreakBefore && nextParagraph.IsEndOfSection)
        {
            SetBreakAfter(false);
        }
    }

    /// <summary>
    /// Derives the margins from indents and spacing, collapses spacing against the previous
    /// paragraph, and applies auto-spacing and contextual-spacing rules. It also copies the keep,
    /// widow, line-spacing, alignment and auto-space settings. Later steps overwrite earlier top
    /// and bottom margins, so their order decides the result.
    /// </summary>
    private void CalcIndent()
    {
        ParagraphFormat ownerParaFormat = OwnerParagraph.Format;

        // The left indent applies only when set directly or when the paragraph is in a list;
        // otherwise the margin is 0.
        if (ownerParaFormat.HasValue(LeftIndentKey) || !OwnerParagraph.ListFormat.IsEmptyList)
            GetMargins().SetLeft((double)ownerParaFormat.LeftIndent);
        else
            GetMargins().SetLeft(0d);

        SetBeforeSpacing(ownerParaFormat.BeforeSpacing);
        SetAfterSpacing(ownerParaFormat.AfterSpacing);
        GetMargins().SetRight((double)ownerParaFormat.RightIndent);
        GetMargins().SetTop((double)GetBeforeSpacing());
        GetMargins().SetBottom((double)GetAfterSpacing());
        // Auto spacing replaces the explicit before or after spacing with a fixed 14.5.
        if (ownerParaFormat.BeforeAutoSpacing)
            GetMargins().SetTop(14.5);
        if (ownerParaFormat.AfterAutoSpacing)
            GetMargins().SetBottom(14.5);

        IDocumentObject prevItem = OwnerParagraph.PreviousSibling;
        // The first paragraph of a section body, when not in a cell or content control, looks back
        // to the last item of the previous section.
        if (prevItem == null && !(OwnerParagraph.Owner is SDTContent) && !OwnerParagraph.IsInCell)
        {
            Section previousSection = OwnerParagraph.GetOwnerSection().PreviousSibling as Section;
            if (previousSection != null)
                prevItem = previousSection.Body.ChildObjects.LastItem;
        }
        Paragraph prevSelf = prevItem is StructureDocumentTag
            ? (prevItem as StructureDocumentTag).ChildObjects.LastItem as Paragraph
            : prevItem as Paragraph;
        IDocumentObject nextItem = OwnerParagraph.NextSibling;
        Paragraph nextSelf = nextItem is StructureDocumentTag
            ? (nextItem as StructureDocumentTag).ChildObjects.FirstItem as Paragraph
            : nextItem as Paragraph;

        bool hasPrevious = prevSelf != null;
        if (hasPrevious)
        {
            // A frame paragraph after a normal one does not collapse spacing. A normal paragraph
            // after frames skips back past all consecutive frame paragraphs, and collapses nothing
            // if none remain.
            if (OwnerParagraph.Format.IsFrame && !prevSelf.Format.IsFrame)
            {
                hasPrevious = false;
            }
            else if (!OwnerParagraph.Format.IsFrame && prevSelf.Format.IsFrame)
            {
                while (prevSelf != null && prevSelf.Format.IsFrame)
                {
                    if (prevSelf.PreviousSibling is StructureDocumentTag)
                        prevSelf = (prevSelf.PreviousSibling as StructureDocumentTag).ChildObjects.LastItem as Paragraph;
                    else
                        prevSelf = prevSelf.PreviousSibling as Paragraph;
                }
                if (prevSelf == null)
                    hasPrevious = false;
            }
        }

        if (hasPrevious)
        {
            // Collapsing rules. If both sides are auto, the top is 0. If only the previous after
            // is auto, the top is own before - 14.5 floored at 0, e.g. 20 gives 5.5. If only own
            // before is auto, the top is 14.5 - previous after, e.g. 6 gives 8.5. A previous page
            // section break keeps the full before spacing. Otherwise the larger spacing absorbs
            // the smaller, e.g. before 12 and after 8 give 4.
            if (OwnerParagraph.Format.BeforeAutoSpacing && prevSelf.Format.AfterAutoSpacing)
            {
                GetMargins().SetTop(0d);
            }
            else if (!OwnerParagraph.Format.BeforeAutoSpacing && prevSelf.Format.AfterAutoSpacing)
            {
                if (14.5f >= OwnerParagraph.Format.BeforeSpacing)
                    GetMargins().SetTop(0d);
                else
                    GetMargins().SetTop((double)(OwnerParagraph.Format.BeforeSpacing - 14.5f));
            }
            else if (OwnerParagraph.Format.BeforeAutoSpacing)
            {
                if (prevSelf.Format.AfterSpacing >= 14.5f)
                    GetMargins().SetTop(0d);
                else
                    GetMargins().SetTop((double)(14.5f - prevSelf.Format.AfterSpacing));
            }
            else if (prevSelf.LayoutInfo != null
                && (prevSelf.LayoutInfo as ParagraphLayoutInfo).GetBreakAfter()
                && (prevSelf.LayoutInfo as ParagraphLayoutInfo).GetSectionBreakPage())
            {
                GetMargins().SetTop((double)OwnerParagraph.Format.BeforeSpacing);
            }
            else if (prevSelf.Format.AfterSpacing >= OwnerParagraph.Format.BeforeSpacing)
            {
                GetMargins().SetTop(0d);
            }
            else
            {
                GetMargins().SetTop((double)(OwnerParagraph.Format.BeforeSpacing - prevSelf.Format.AfterSpacing));
            }
        }

        // With auto after spacing, consecutive list paragraphs that both have a current level and
        // the same custom style name get no bottom margin.
        if (nextSelf != null && OwnerParagraph.Format.AfterAutoSpacing
            && OwnerParagraph.ListFormat.ListType != ListType.NoList
            && nextSelf.ListFormat.ListType != ListType.NoList
            && OwnerParagraph.ListFormat.CurrentListLevel != null
            && nextSelf.ListFormat.CurrentListLevel != null
            && OwnerParagraph.ListFormat.CustomStyleName == nextSelf.ListFormat.CustomStyleName)
        {
            GetMargins().SetBottom(0d);
        }

        if (OwnerParagraph.IsInCell)
        {
            TableCell cell = OwnerParagraph.Owner as TableCell;
            if (cell != null)
            {
                int count = cell.ChildObjects.Count;
                int index = cell.ChildObjects.IndexOf(OwnerParagraph);
                // In a cell, the first paragraph drops auto before spacing and the last non-list
                // paragraph drops auto after spacing.
                if (count > 0 && index == 0 && OwnerParagraph.Format.BeforeAutoSpacing)
                    GetMargins().SetTop(0d);
                if (count > 0 && index == count - 1 && OwnerParagraph.Format.AfterAutoSpacing
                    && OwnerParagraph.ListFormat.ListType == ListType.NoList)
                    GetMargins().SetBottom(0d);
            }
        }

        // Contextual spacing compares style names with the nearest paragraph on each side. For an
        // adjacent table, the first cell's first child in the table's first row is used.
        if (ownerParaFormat.IsContextualSpacing)
        {
            Paragraph contextPrevious = null;
            if (OwnerParagraph.PreviousSibling != null)
            {
                if (OwnerParagraph.PreviousSibling is Paragraph)
                    contextPrevious = OwnerParagraph.PreviousSibling as Paragraph;
                else if (OwnerParagraph.PreviousSibling is Table)
                    contextPrevious = (OwnerParagraph.PreviousSibling as Table).FirstRow.Cells[0].ChildObjects[0] as Paragraph;
            }
            else if (OwnerParagraph.Owner.Owner is Section && OwnerParagraph.Owner.Owner.PreviousSibling != null)
            {
                Body previousBody = (OwnerParagraph.Owner.Owner.PreviousSibling as Section).Body;
                if (previousBody.LastChild is Paragraph)
                    contextPrevious = previousBody.LastChild as Paragraph;
                else if (previousBody.LastChild is Table)
                    contextPrevious = (previousBody.LastChild as Table).FirstRow.Cells[0].ChildObjects[0] as Paragraph;
            }

            Paragraph contextNext = null;
            if (OwnerParagraph.NextSibling != null)
            {
                if (OwnerParagraph.NextSibling is Paragraph)
                    contextNext = OwnerParagraph.NextSibling as Paragraph;
                else if (OwnerParagraph.NextSibling is Table)
                    contextNext = (OwnerParagraph.NextSibling as Table).FirstRow.Cells[0].ChildObjects[0] as Paragraph;
            }
            else if (OwnerParagraph.Owner.Owner is Section && OwnerParagraph.Owner.Owner.NextSibling != null)
            {
                Body nextBody = (OwnerParagraph.Owner.Owner.NextSibling as Section).Body;
                if (nextBody.FirstChild is Paragraph)
                    contextNext = nextBody.FirstChild as Paragraph;
                else if (nextBody.FirstChild is Table)
                    contextNext = (nextBody.FirstChild as Table).FirstRow.Cells[0].ChildObjects[0] as Paragraph;
            }

            bool isContextSpace = OwnerParagraph.Document.Settings.GetCompatibility().GetOption(CompatibilityOptions.AllowSpaceOfSameStyleInTable);
            // The top margin is removed when there is no previous paragraph or it shares the
            // style. In a cell, the compatibility option that allows spacing between same-style
            // paragraphs in tables keeps it.
            if ((contextPrevious == null || contextPrevious.StyleName == OwnerParagraph.StyleName)
                && (!OwnerParagraph.IsInCell || !isContextSpace))
            {
                GetMargins().SetTop(0d);
            }
            // Outside cells the bottom margin is removed only when a same-style next paragraph
            // exists. In cells it is removed when there is no next paragraph or it shares the
            // style, unless the compatibility option is on.
            if (contextNext == null || contextNext.StyleName == OwnerParagraph.StyleName)
            {
                if (!OwnerParagraph.IsInCell)
                {
                    if (contextNext != null)
                        GetMargins().SetBottom(0d);
                }
                else if (!isContextSpace)
                {
                    GetMargins().SetBottom(0d);
                }
            }
        }

        SetKeepLines(ownerParaFormat.KeepLines);
        SetKeepWithNext(ownerParaFormat.KeepFollow);
        SetWidowControl(ownerParaFormat.IsWidowControl);
        // This first-line indent may later be replaced in CalcListFormat.
        SetFirstLineIndent(ownerParaFormat.FirstLineIndent);

        SetLineSpacing(OwnerParagraph.Format.LineSpacing);
        SetLineSpacingRule(OwnerParagraph.Format.LineSpacingRule);
        SetParagraphAlignment(ownerParaFormat.HorizontalAlignment);
        // The paragraph alignment is cast directly to the layout alignment type. For right-to-left
        // paragraphs, Left and Right are then swapped, and other alignments such as Center stay as
        // they are.
        SetHorizontalAlignment((Spire.Layouting.HorizontalAlignment)GetParagraphAlignment());
        SetAutoSpaceDE(ownerParaFormat.AutoSpaceDE);
        SetAutoSpaceDN(ownerParaFormat.AutoSpaceDN);
        if (ownerParaFormat.IsBidi)
        {
            if (GetHorizontalAlignment() == Spire.Layouting.HorizontalAlignment.Left)
                SetHorizontalAlignment(Spire.Layouting.HorizontalAlignment.Right);
            else if (GetHorizontalAlignment() == Spire.Layouting.HorizontalAlignment.Right)
                SetHorizontalAlignment(Spire.Layouting.HorizontalAlignment.Left);
        }

        // For a section-end-mark paragraph, the top margin goes when it is empty and the next
        // section opens with a table. Both margins go when it has no children and its text body
        // holds other items.
        if (OwnerParagraph.SectionEndMark)
        {
            Section nextSection = OwnerParagraph.GetOwnerSection().NextSibling as Section;
            if (nextSection != null && nextSection.Body.ChildObjects.FirstItem is Table && OwnerParagraph.IsEmptyParagraph)
            {
                GetMargins().SetTop(0d);
            }
            if (OwnerParagraph.ChildObjects.Count == 0 && OwnerParagraph.OwnerTextBody.ChildObjects.Count > 1)
            {
                GetMargins().SetTop(0d);
                GetMargins().SetBottom(0d);
            }
        }
    }

    /// <summary>
    /// Returns an absolute line spacing. For rules other than Multiple, the stored value is
    /// returned as is. For Multiple, the break character font's line height is scaled by
    /// LineSpacing / 12, so a value of 18 gives 1.5 times the line height.
    /// </summary>
    private float CalcLineSpacing(Paragraph para)
    {
        float lineSpacing = 0;
        if (para.Format.LineSpacingRule != LineSpacingRule.Multiple)
        {
            lineSpacing = para.Format.LineSpacing;
        }
        else
        {
            // The layouter is disposed explicitly once the metrics have been read.
            ParagraphLayouter layouter = new ParagraphLayouter();
            FontMetrics metrics = layouter.GetFontMetrics(para.BreakCharacterFormat.Font);
            lineSpacing = (float)metrics.GetLineHeight() * (para.Format.LineSpacing / 12f);
            layouter.Dispose();
            layouter = null;
        }
        return lineSpacing;
    }

    #endregion
}
