/*
 * Works out the layout settings of one paragraph before it is laid out: indents and spacing, the
 * list number's text and widths, border spacing and which borders show, and break flags. The
 * constructor does all the work by running the Initialize steps in a fixed order. Each step reads
 * the paragraph and its neighbours in the document tree and writes its results through the
 * BoxMetrics setters. InitializeFormat runs before InitializeListNumber, so list-level indents
 * overwrite the ones taken from the paragraph format. The number-measuring helpers depend on the
 * list text and character format stored just before they run.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;

/// <summary>
/// Keeps one paragraph's layout state on top of BoxMetrics. StartsWithColumnBreak reads the
/// paragraph each time it is called, while IsFrame, SnapToGrid and IsBidi are read once and cached.
/// </summary>
internal class ParagraphLayout : BoxMetrics
{
    private Paragraph m_paragraph;
    /// <summary>
    /// Null until IsFrame is first read; after that the cached value is returned, so later changes
    /// to the paragraph format are not seen.
    /// </summary>
    private bool? m_isFrame;
    /// <summary>
    /// Same lazy caching as m_isFrame, filled from the format's SnapToGrid on first access.
    /// </summary>
    private bool? m_snapToGrid;
    /// <summary>
    /// Written and read only through NumberIndent; nothing in this class sets it.
    /// </summary>
    private float m_numberIndent;
    /// <summary>
    /// Same lazy caching, filled from the paragraph's IsRightToLeft result on first access.
    /// </summary>
    private bool? m_isBidi;

    /// <summary>
    /// Gets a value indicating whether the paragraph starts with a page or column break.
    /// </summary>
    internal bool StartsWithColumnBreak
    {
        get
        {
            // An empty paragraph has no first child to inspect, so it never counts as starting
            // with a break.
            if (CurrentParagraph.ChildObjects.Count <= 0)
                return false;
            // Only the first child is checked; a break further into the paragraph, or a first
            // child that is not a Break, gives false.
            Break firstBreak = CurrentParagraph.ChildObjects[0] as Break;
            if (firstBreak == null)
                return false;
            if (firstBreak.BreakType == BreakType.PageBreak)
                return true;
            return firstBreak.BreakType == BreakType.ColumnBreak;
        }
    }

    internal float NumberIndent
    {
        get
        {
            return m_numberIndent;
        }
        set
        {
            m_numberIndent = value;
        }
    }

    private Paragraph CurrentParagraph
    {
        get
        {
            return m_paragraph;
        }
    }

    public bool IsFrame
    {
        get
        {
            // HasValue separates "not read yet" from a cached false, so the format is queried only
            // once.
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

    public bool IsBidi
    {
        get
        {
            if (!m_isBidi.HasValue)
            {
                m_isBidi = CurrentParagraph.IsRightToLeft();
            }
            return m_isBidi.Value;
        }
    }

    protected IDocument OwnerDocument
    {
        get
        {
            return m_paragraph.Document;
        }
    }

    /// <summary>
    /// m_paragraph must be assigned before the initializers because every one of them reads it. The
    /// list step must follow InitializeFormat, because it replaces the left and first-line indents
    /// that step stores.
    /// </summary>
    public ParagraphLayout(Paragraph paragraph)
        : base((LayoutParentContext)null)
    {
        SetParagraphBox(true);
        m_paragraph = paragraph;
        InitializeFixedHeight();
        InitializeFormat();
        InitializePageBreaks();
        InitializeListNumber();
        InitializeBorders();
        // Only a paragraph that opens a section records whether another section comes before it;
        // for any other paragraph FollowsSection is left unchanged.
        if (paragraph.IsStartOfSection)
        {
            SetFollowsSection(paragraph.GetPreviousSection() != null);
        }
    }

    /// <summary>
    /// Marks the box fixed-height in two cases: the paragraph sits in a table row of exact height
    /// whose absolute height is above 1, or it is a frame whose height rule is not Auto. A row
    /// height of -20 counts as 20 and sets the flag, while 0.5 does not.
    /// </summary>
    private void InitializeFixedHeight()
    {
        if (m_paragraph.IsInCell)
        {
            TableRow row = m_paragraph.Owner.Owner as TableRow;
            if (row.HeightType == TableRowHeightType.Exactly)
            {
                float height = row.Height;
                if (height < 0f)
                    height = -height;
                if (height > 1f)
                    SetFixedHeight(true);
                // An exact-height row ends the decision here, so frame settings of a paragraph in
                // such a row are never consulted, even when the row is too short to set the flag.
                return;
            }
        }

        if (m_paragraph == null || !m_paragraph.Format.IsFrame)
            return;

        bool isAutoHeight = m_paragraph.Format.FrameHeightRule == FrameHeightRule2.Auto;
        if (!isAutoHeight)
            SetFixedHeight(true);
    }

    /// <summary>
    /// Builds the list number: it picks the level, applies its indent rules, and builds the
    /// number's character format and text. It then measures the number and the space after it.
    /// Nothing is stored when the paragraph has no list, when it is an empty section-end paragraph,
    /// or when no list style can be found.
    /// </summary>
    private void InitializeListNumber()
    {
        if (m_paragraph.ListFormat.IsEmptyList)
            return;
        if (m_paragraph.SectionEndMark && string.IsNullOrEmpty(m_paragraph.Text))
            return;

        // The list format used from here on comes from GetListFormatForApplyStyle, while the
        // paragraph's own ListFormat is still checked below to decide between style and paragraph
        // indents.
        ListFormat listFormat = m_paragraph.GetListFormatForApplyStyle();
        ParagraphStyle style = m_paragraph.ParaStyle;
        if (listFormat == null || listFormat.CurrentListStyle == null)
            return;

        ListStyle listStyle = listFormat.CurrentListStyle;
        // The level number falls back to 0 and is taken from the list format only when that format
        // holds key 0.
        SetListLevelNumber(0);
        if (listFormat.HasKey(0))
            SetListLevelNumber(listFormat.ListLevelNumber);

        // With no levels in the style, level stays null, so only the checks at the end and Close
        // run.
        ListLevel level = listStyle.Levels.Count > 0 ? listStyle.GetNearLevel(GetListLevelNumber()) : null;
        if (level != null)
        {
            // A list override found by the LFO style name replaces the level only when it has an
            // entry for this level number that sets OverrideFormatting.
            ListOverride listOverride = null;
            if (listFormat.LFOStyleName != null && listFormat.LFOStyleName.Length > 0)
                listOverride = (OwnerDocument as Document).ListOverrides.FindByStyleName(listFormat.LFOStyleName);
            if (listOverride != null
                && listOverride.GetLevels().Contains(GetListLevelNumber())
                && listOverride.GetLevels().Get(GetListLevelNumber()).OverrideFormatting)
            {
                level = listOverride.GetLevels().Get(GetListLevelNumber()).OverrideListLevel;
            }

            // Indents are applied in increasing priority: the level, then the paragraph style
            // under the conditions below, then the paragraph's own format, which is applied last
            // and always wins. For example, level left 36 and paragraph format holding key 1160
            // with 18 gives a left indent of 18.
            if (listStyle.ListType == ListType.Numbered || listStyle.ListType == ListType.Bulleted)
            {
                // left indent of the number
                if (level.ParagraphFormat.HasKey(1160))
                    GetIndents().Left = level.ParagraphFormat.LeftIndent;

                // When the paragraph's own list type is NoList, the style's left indent replaces
                // the level's if the paragraph has no key 1 and the style either holds key 1160 or
                // has a nonzero indent different from the level's.
                if (m_paragraph.ListFormat.ListType == ListType.NoList)
                {
                    if (!m_paragraph.ListFormat.HasKey(1)
                        && (style.ParagraphFormat.HasKey(1160)
                            || (style.ParagraphFormat.LeftIndent != 0f && style.ParagraphFormat.LeftIndent != level.ParagraphFormat.LeftIndent)))
                    {
                        GetIndents().Left = style.ParagraphFormat.LeftIndent;
                    }
                }
                else if (!m_paragraph.ListFormat.HasKey(1) && style.ListFormat.HasKey(1)
                    && (style.ParagraphFormat.HasKey(1160) || !level.ParagraphFormat.HasKey(1160)))
                {
                    GetIndents().Left = style.ParagraphFormat.LeftIndent;
                }

                // The paragraph format's own left indent overrides whatever the level or style
                // supplied.
                if (m_paragraph.Format.HasKey(1160))
                    GetIndents().Left = m_paragraph.Format.LeftIndent;

                // first line indent of the number
                if (level.ParagraphFormat.HasKey(1170))
                    SetFirstLineIndent(level.ParagraphFormat.FirstLineIndent);

                if (m_paragraph.ListFormat.ListType == ListType.NoList)
                {
                    if (!m_paragraph.ListFormat.HasKey(1)
                        && (style.ParagraphFormat.HasKey(1170)
                            || (style.ParagraphFormat.FirstLineIndent != 0f && style.ParagraphFormat.FirstLineIndent != level.ParagraphFormat.FirstLineIndent)))
                    {
                        SetFirstLineIndent(style.ParagraphFormat.FirstLineIndent);
                    }
                }
                else if (!m_paragraph.ListFormat.HasKey(1) && style.ListFormat.HasKey(1)
                    && (style.ParagraphFormat.HasKey(1170) || !level.ParagraphFormat.HasKey(1170)))
                {
                    SetFirstLineIndent(style.ParagraphFormat.FirstLineIndent);
                }

                if (m_paragraph.Format.HasKey(1170))
                    SetFirstLineIndent(m_paragraph.Format.FirstLineIndent);

                // Turns a first-line indent into a hanging one when no left indent is set
                // anywhere. For example, a first-line indent of -18 with left 0 makes the left
                // indent 18, so the first line starts at 18 + -18 = 0.
                if (GetFirstLineIndent() < 0f && GetIndents().Left == 0d
                    && !m_paragraph.Format.HasValue(1160) && !style.ParagraphFormat.HasValue(1160))
                {
                    GetIndents().Left = Math.Abs(GetFirstLineIndent());
                }
            }

            // The number's character format starts from the level's explicit values and is then
            // based on the paragraph's break character format.
            SetListCharacterFormat(new CharacterFormat(OwnerDocument));
            CopyCharacterFormat(level.CharacterFormat, GetListCharacterFormat());
            GetListCharacterFormat().ApplyBase(m_paragraph.BreakCharacterFormat);
            // The locale passed to BuildListText comes from the number's own character format. The
            // result is also written back to the paragraph as its ListText.
            SetListText((OwnerDocument as Document).BuildListText(m_paragraph, listFormat, level, (LocaleIDs)GetListCharacterFormat().LocaleIdASCII));
            m_paragraph.ListText = GetListText();
            SetNormalizedListText(XmlReaderFactory.Normalize(GetListText()));

            // A picture bullet is recorded only when the level's picture is not empty and
            // PicBullet is set; the measuring helpers then size the picture instead of the text.
            if (!level.IsEmptyPicture && level.PicBullet != null)
            {
                SetHasPictureBullet(true);
                SetPictureBullet(level.PicBullet);
            }

            // A tab follower goes through tab-stop resolution; any other follower is measured
            // directly in LayoutSuffix.
            if (level.FollowCharacter == FollowCharacterType.Tab)
                LayoutTabSuffix(level);
            else
                LayoutSuffix(level);

            // Number alignment is stored after the suffix width, because the helpers read the
            // alignment from the level itself and not from this object.
            SetNumberAlignment(level.NumberAlignment);
        }

        // A numbered level starting at 0 with no level text, prefix or bullet gets an empty list
        // text. Only the layout's list text is reset here; the paragraph's ListText and the
        // normalized text set above keep the built value.
        if (level != null
            && level.StartAt == 0
            && listStyle.ListType == ListType.Numbered
            && string.IsNullOrEmpty(level.LevelText)
            && string.IsNullOrEmpty(level.NumberPrefix)
            && string.IsNullOrEmpty(level.BulletCharacter))
        {
            SetListText(string.Empty);
        }

        // Reached whenever a list format with a current list style was found, including when level
        // was null.
        listFormat.Close();
    }

    /// <summary>
    /// Sets the number width and the suffix width for a level whose follower is not a tab. Text is
    /// measured with the resolved default font or with the character format's font, depending on
    /// the document's UseResolvedFontMeasuring setting.
    /// </summary>
    private void LayoutSuffix(ListLevel level)
    {
        SizeF numberSize = default(SizeF);
        using (FontResolver resolver = new FontResolver())
        {
            bool useResolvedFormat = (OwnerDocument as Document).UseResolvedFontMeasuring;
            // Without a picture bullet, the number's size is simply the measured list text.
            if (level.IsEmptyPicture && level.PicBullet == null)
            {
                if (useResolvedFormat)
                    numberSize = resolver.MeasureText(GetListText(), resolver.ResolveDefaultFont(GetListCharacterFormat()), null);
                else
                    numberSize = resolver.MeasureTextWithFont(GetListText(), GetListCharacterFormat().Font, null);
            }
            else
            {
                SizeF textSize;
                if (useResolvedFormat)
                    textSize = resolver.MeasureText(GetListText(), resolver.ResolveDefaultFont(GetListCharacterFormat()), null);
                else
                    textSize = resolver.MeasureTextWithFont(GetListText(), GetListCharacterFormat().Font, null);
                SizeF pictureSize = resolver.GetPictureSize(level.PicBullet);
                // The picture is scaled by the smaller of the two ratios so it fits inside the
                // text's box and keeps its aspect ratio. For example, text 20x10 and picture 40x40
                // give scale min(0.5, 0.25) = 0.25 and a 10x10 bullet.
                float scale = Math.Min(textSize.Width / pictureSize.Width, textSize.Height / pictureSize.Height);
                if (scale != 1f)
                    numberSize = new SizeF(pictureSize.Width * scale, pictureSize.Height * scale);
            }

            SetNumberWidth(numberSize.Width);
            float offset = 0f;
            // The offset is the part of the number that extends past its anchor: the full width
            // when left-aligned, half when centred, and 0 otherwise. For example, a 12-wide
            // centred number gives 6.
            if (level.NumberAlignment == ListNumberAlignment.Left)
                offset = numberSize.Width;
            else if (level.NumberAlignment == ListNumberAlignment.Center)
                offset = numberSize.Width / 2f;

            // For any follower other than Space (Tab never reaches here), the suffix width is only
            // the number offset.
            if (level.FollowCharacter != FollowCharacterType.Space)
            {
                SetSuffixWidth(offset);
                return;
            }

            // With a Space follower, the suffix adds the measured width of the string from
            // BookmarkStart.b, using the same font choice as the number.
            float spaceWidth;
            if (useResolvedFormat)
                spaceWidth = resolver.MeasureText(BookmarkStart.b("", 19), resolver.ResolveDefaultFont(GetListCharacterFormat()), null).Width;
            else
                spaceWidth = resolver.MeasureTextWithFont(BookmarkStart.b("", 19), GetListCharacterFormat().Font, null).Width;
            SetSuffixWidth(offset + spaceWidth);
        }
    }

    /// <summary>
    /// Handles a level followed by a tab. The number is measured exactly as in LayoutSuffix, then
    /// the suffix width is resolved against the tab stops of a ListLayoutContext for this paragraph
    /// and level. Those tabs are kept as the list tabs.
    /// </summary>
    private void LayoutTabSuffix(ListLevel level)
    {
        ListLayoutContext context = new ListLayoutContext(m_paragraph, level);
        SizeF numberSize = default(SizeF);
        using (FontResolver resolver = new FontResolver())
        {
            bool useResolvedFormat = (OwnerDocument as Document).UseResolvedFontMeasuring;
            if (level.IsEmptyPicture && level.PicBullet == null)
            {
                if (useResolvedFormat)
                    numberSize = resolver.MeasureText(GetListText(), resolver.ResolveDefaultFont(GetListCharacterFormat()), null);
                else
                    numberSize = resolver.MeasureTextWithFont(GetListText(), GetListCharacterFormat().Font, null);
            }
            else
            {
                SizeF textSize;
                if (useResolvedFormat)
                    textSize = resolver.MeasureText(GetListText(), resolver.ResolveDefaultFont(GetListCharacterFormat()), null);
                else
                    textSize = resolver.MeasureTextWithFont(GetListText(), GetListCharacterFormat().Font, null);
                SizeF pictureSize = resolver.GetPictureSize(level.PicBullet);
                float scale = Math.Min(textSize.Width / pictureSize.Width, textSize.Height / pictureSize.Height);
                if (scale != 1f)
                    numberSize = new SizeF(pictureSize.Width * scale, pictureSize.Height * scale);
            }

            SetNumberWidth(numberSize.Width);
            // The offset passed on is the full number width when left-aligned, half of it when
            // centred, and 0 for any other alignment.
            if (level.NumberAlignment == ListNumberAlignment.Left)
                ApplyTabSuffix(context, numberSize.Width);
            else if (level.NumberAlignment == ListNumberAlignment.Center)
                ApplyTabSuffix(context, numberSize.Width / 2f);
            else
                ApplyTabSuffix(context, 0f);

            // The context's tabs are stored even when ApplyTabSuffix returned without setting a
            // suffix width.
            SetListTabs(context.Tabs);
        }
    }

    /// <summary>
    /// Sets the suffix width from the next tab position after the number, capped by the hanging
    /// indent under several rules. The rules depend on the document's UseHangingIndentAsListTab
    /// setting and on whether the context has a tab stop at a nonzero position.
    /// </summary>
    private void ApplyTabSuffix(ListLayoutContext context, float numberOffset)
    {
        bool useHangingIndent = (OwnerDocument as Document).UseHangingIndentAsListTab;
        // numberOffset is the number width, half of it, or 0, so it never exceeds the width. With
        // the hanging-indent setting on, this therefore returns before setting any width whenever
        // the number width is nonzero.
        if (!(GetNumberWidth() < numberOffset) && useHangingIndent
            && (numberOffset != GetNumberWidth() || numberOffset != 0f))
        {
            return;
        }

        // The search for the next tab starts at the end of the number on the first line: number
        // offset plus left indent plus first-line indent.
        float tabStart = (float)(numberOffset + GetIndents().Left + GetFirstLineIndent());
        float tabPosition = (float)context.GetNextTabPosition((double)tabStart, null);

        // Reached with the hanging-indent setting on. For example, with no tab at a nonzero
        // position, first-line indent -18, a next tab at 36 that is not the default position, and
        // offset 0, the last branch gives 18.
        if (numberOffset <= Math.Abs(GetFirstLineIndent()) && useHangingIndent)
        {
            // An explicit tab stop at a nonzero position takes priority, and the suffix runs to
            // that tab plus the offset.
            if (context.Tabs.GetFirstPosition() != 0f)
            {
                SetSuffixWidth(numberOffset + tabPosition);
                return;
            }
            if (GetFirstLineIndent() == 0f)
            {
                SetSuffixWidth(tabPosition);
                return;
            }
            // When the tab found is only the default one and lies beyond the hanging indent, the
            // suffix is just the number offset.
            if (tabPosition > Math.Abs(GetFirstLineIndent()) && tabPosition == context.GetDefaultTabPosition())
            {
                SetSuffixWidth(Math.Abs(numberOffset));
                return;
            }
            if (tabPosition <= Math.Abs(GetFirstLineIndent()))
                SetSuffixWidth(Math.Min(numberOffset + tabPosition, Math.Abs(GetFirstLineIndent())));
            else
                SetSuffixWidth(Math.Abs(GetFirstLineIndent()));
            return;
        }

        // Reached with the hanging-indent setting off and a nonzero tab stop present. If the tab
        // falls beyond a nonzero hanging indent, the suffix is offset plus tab when the number is
        // wider than the hang, or else the hang itself.
        if (context.Tabs.GetFirstPosition() != 0f && !useHangingIndent
            && numberOffset + tabPosition > Math.Abs(GetFirstLineIndent()) && GetFirstLineIndent() != 0f)
        {
            if (numberOffset > Math.Abs(GetFirstLineIndent()))
                SetSuffixWidth(numberOffset + tabPosition);
            else
                SetSuffixWidth(Math.Abs(GetFirstLineIndent()));
            return;
        }

        // With no tab at a nonzero position and a number that fits within the hang, the suffix is
        // capped at the hang. For example, offset 10, tab 30 and first-line indent -18 give
        // min(40, 18) = 18.
        if (context.Tabs.GetFirstPosition() == 0f && numberOffset <= Math.Abs(GetFirstLineIndent()))
        {
            SetSuffixWidth(Math.Min(numberOffset + tabPosition, Math.Abs(GetFirstLineIndent())));
            return;
        }

        // In every remaining case the suffix runs to the next tab plus the number offset.
        SetSuffixWidth(numberOffset + tabPosition);
    }

    /// <summary>
    /// Copies into target only the character properties that source holds an explicit value for.
    /// Properties source leaves unset keep target's value. A null source or target does nothing.
    /// </summary>
    private void CopyCharacterFormat(CharacterFormat source, CharacterFormat target)
    {
        if (source == null || target == null)
            return;

        if (source.HasValue(190))
            target.FontSize = source.FontSize;
        if (source.HasValue(160))
            target.SetTextColorInternal(source.TextColor);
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
        // Right-to-left settings are copied whenever source.Bidi is true, without checking whether
        // each value was set explicitly.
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

        // When no underline was copied, target gets an explicit UnderlineStyle of None, so it
        // holds an underline value either way.
        if (!target.HasValue(140))
            target.UnderlineStyle = UnderlineStyle.None;
    }

    /// <summary>
    /// Adds border widths and spaces to the border spacing, then decides whether the top and bottom
    /// borders show. A border is hidden when it merges with a matching border on a neighbouring
    /// paragraph that has the same indents and width. Spacing for a hidden border is cleared at the
    /// end, which undoes the additions made first.
    /// </summary>
    private void InitializeBorders()
    {
        Borders borders = m_paragraph.Format.Borders;
        ShapeBounds spacing = GetBorderSpacing();

        // The paragraph's own border widths are added unless it has no borders, or it is an empty
        // section-end paragraph.
        if (!borders.NoBorder && (!m_paragraph.SectionEndMark || !m_paragraph.IsEmptyParagraph))
        {
            spacing.Top = spacing.Top + (borders.Top.LineWidth + borders.Top.Space);
            // A shadowed bottom border counts its line width twice. For example, width 1.5 and
            // space 4 give 1.5 * 2 + 4 = 7 instead of 5.5.
            if (borders.Bottom.Shadow)
                spacing.Bottom = spacing.Bottom + (borders.Bottom.LineWidth * 2f + borders.Bottom.Space);
            else
                spacing.Bottom = spacing.Bottom + (borders.Bottom.LineWidth + borders.Bottom.Space);
        }

        // A previous paragraph with a real bottom border (not Cleared or None, width above 0) adds
        // that width to the top spacing, even when this paragraph has no borders.
        Paragraph previousSiblingParagraph = m_paragraph.PreviousSibling as Paragraph;
        if (previousSiblingParagraph != null)
        {
            Border previousBottom = previousSiblingParagraph.Format.Borders.Bottom;
            if (previousBottom.BorderType != BorderStyle.Cleared
                && previousBottom.BorderType != BorderStyle.None
                && previousBottom.LineWidth > 0f)
            {
                spacing.Top = spacing.Top + previousBottom.LineWidth;
            }
        }

        if (!borders.NoBorder)
        {
            if (borders.Bottom.BorderType != BorderStyle.None)
                spacing.BottomMargin = borders.Bottom.Space;
            if (borders.Top.BorderType != BorderStyle.None)
                spacing.TopMargin = borders.Top.Space;

            // top border against the previous paragraph
            IDocumentObject previous = m_paragraph.PreviousSibling;
            // The first object in its container shows its top border whenever that border has a
            // type other than None.
            if (previous == null && borders.Top.BorderType != BorderStyle.None)
            {
                SetTopBorderVisible(true);
            }
            else
            {
                // The first paragraph inside a content control has no paragraph sibling, so the
                // object before the control itself, in the control's container, is used instead. A
                // control at index 0 gives no previous object.
                if (!(previous is Paragraph) && m_paragraph.Owner is SDTContent && m_paragraph.Owner.Owner is StructureDocumentTag)
                {
                    ICompositeObject container = m_paragraph.Owner.Owner.Owner as ICompositeObject;
                    int index = container.ChildObjects.IndexOf(m_paragraph.Owner.Owner);
                    if (index >= 1 && index <= container.ChildObjects.Count - 1)
                        previous = container.ChildObjects[index - 1];
                    else
                        previous = null;
                }
                // A content control before this paragraph is represented by its last child.
                if (previous is StructureDocumentTag)
                    previous = (previous as StructureDocumentTag).ChildObjects.LastItem;

                Paragraph previousParagraph = previous as Paragraph;
                if (previousParagraph != null)
                {
                    ParagraphFormat format = m_paragraph.GetMergedFormat();
                    ParagraphFormat previousFormat = previousParagraph.GetMergedFormat();
                    Borders previousBorders = null;
                    // The previous paragraph's own borders are used if it has any, otherwise its
                    // style's borders. When it has neither, the top border shows whenever it has a
                    // type.
                    if (!previousParagraph.Format.Borders.NoBorder)
                        previousBorders = previousParagraph.Format.Borders;
                    else if (previousParagraph.ParaStyle != null && previousParagraph.ParaStyle.ParagraphFormat != null
                        && !previousParagraph.ParaStyle.ParagraphFormat.Borders.NoBorder)
                        previousBorders = previousParagraph.ParaStyle.ParagraphFormat.Borders;

                    if (previousBorders == null || previousBorders.NoBorder)
                    {
                        if (borders.Top.BorderType != BorderStyle.None)
                            SetTopBorderVisible(true);
                    }
                    else if (!format.HasSameIndents(previousFormat) || !format.HasSameWidth(previousFormat))
                    {
                        // Borders merge only between paragraphs with the same indents and width;
                        // any difference shows the top border.
                        SetTopBorderVisible(true);
                    }
                    else if (previousBorders.Bottom.BorderType == BorderStyle.None || !previousBorders.Bottom.IsSame(borders.Top))
                    {
                        // The top border stays hidden when the previous bottom matches this top.
                        // Otherwise it is still hidden when both the previous bottom matches this
                        // bottom and the previous top matches this top.
                        if (!previousBorders.Bottom.IsSame(borders.Bottom) || !previousBorders.Top.IsSame(borders.Top))
                            SetTopBorderVisible(true);
                    }
                }
            }

            // bottom border against the next paragraph
            IDocumentObject next = m_paragraph.NextSibling;
            // Mirrors the top-border logic for the next object. The one addition is that an empty
            // end-of-section paragraph next always shows the bottom border, whatever its type.
            if (next == null && borders.Bottom.BorderType != BorderStyle.None)
            {
                SetBottomBorderVisible(true);
            }
            else if (next is Paragraph && (next as Paragraph).IsEndOfSection && (next as Paragraph).IsEmptyParagraph)
            {
                // This branch sets the bottom border visible even when its type is None, unlike
                // the null-next case above.
                SetBottomBorderVisible(true);
            }
            else
            {
                // For the last paragraph in a content control, the object after the control in its
                // container is used. The range check keeps index + 1 inside the list.
                if (!(next is Paragraph) && m_paragraph.Owner is SDTContent && m_paragraph.Owner.Owner is StructureDocumentTag)
                {
                    ICompositeObject container = m_paragraph.Owner.Owner.Owner as ICompositeObject;
                    int index = container.ChildObjects.IndexOf(m_paragraph.Owner.Owner);
                    if (index >= 0 && index <= container.ChildObjects.Count - 2)
                        next = container.ChildObjects[index + 1];
                    else
                        next = null;
                }
                // A content control after this paragraph is represented by its first child.
                if (next is StructureDocumentTag)
                    next = (next as StructureDocumentTag).ChildObjects.FirstItem;

                Paragraph nextParagraph = next as Paragraph;
                if (nextParagraph != null)
                {
                    ParagraphFormat format = m_paragraph.GetMergedFormat();
                    ParagraphFormat nextFormat = nextParagraph.GetMergedFormat();
                    Borders nextBorders = null;
                    if (!nextParagraph.Format.Borders.NoBorder)
                        nextBorders = nextParagraph.Format.Borders;
                    else if (nextParagraph.ParaStyle != null && nextParagraph.ParaStyle.ParagraphFormat != null
                        && !nextParagraph.ParaStyle.ParagraphFormat.Borders.NoBorder)
                        nextBorders = nextParagraph.ParaStyle.ParagraphFormat.Borders;

                    // When the next paragraph has no own or style borders, the bottom border shows
                    // whenever it has a type.
                    if (nextBorders == null || nextBorders.NoBorder)
                    {
                        if (borders.Bottom.BorderType != BorderStyle.None)
                            SetBottomBorderVisible(true);
                    }
                    else if (!format.HasSameIndents(nextFormat) || !format.HasSameWidth(nextFormat))
                    {
                        SetBottomBorderVisible(true);
                    }
                    else if (nextBorders.Top.BorderType == BorderStyle.None || !nextBorders.Top.IsSame(borders.Bottom))
                    {
                        // The bottom border stays hidden when the next top matches this bottom.
                        // Otherwise it is still hidden when both the next bottom and the next top
                        // match this paragraph's.
                        if (!nextBorders.Bottom.IsSame(borders.Bottom) || !nextBorders.Top.IsSame(borders.Top))
                            SetBottomBorderVisible(true);
                    }
                }
            }
        }

        // When the previous object is not a paragraph, for example a table, nothing above marks
        // the top border visible, so its spacing is cleared here.
        if (!IsTopBorderVisible())
        {
            spacing.Top = 0d;
            spacing.TopMargin = 0f;
        }
        if (!IsBottomBorderVisible())
        {
            spacing.Bottom = 0d;
            spacing.BottomMargin = 0f;
        }
    }

    /// <summary>
    /// Sets the section-break, page-break and forced-break flags for the end of this paragraph. It
    /// looks at the section that follows and at the first paragraph of the object that follows. For
    /// a table, that is the first paragraph of its first cell.
    /// </summary>
    private void InitializePageBreaks()
    {
        IDocumentObject owner = m_paragraph.Owner;
        // Walks up the owner chain to the enclosing Body; a paragraph outside any Body skips the
        // section and next-paragraph checks.
        while (owner != null && owner.DocumentObjectType != DocumentObjectType.Body)
            owner = owner.Owner;

        Body body = owner as Body;
        bool isSectionBreak = false;
        bool nextPageBreakBefore = false;
        Paragraph nextParagraph = null;

        if (body != null)
        {
            bool isEndOfSection = m_paragraph.IsEndOfSection;
            ISection section = body.GetSection();
            // The next section exists only when this section is not the last one in the document.
            int sectionIndex = OwnerDocument.Sections.IndexOf(section);
            ISection nextSection = null;
            if (sectionIndex + 1 < m_paragraph.Document.Sections.Count)
                nextSection = OwnerDocument.Sections[sectionIndex + 1];

            if (nextSection != null)
            {
                // Only the last paragraph of a section gets a section break, and only for the
                // listed break codes. A new-column break is handled separately below.
                isSectionBreak = isEndOfSection
                    && (nextSection.BreakCode == SectionBreakType.NewPage
                        || nextSection.BreakCode == SectionBreakType.Oddpage
                        || nextSection.BreakCode == SectionBreakType.EvenPage
                        || nextSection.BreakCode == SectionBreakType.NoBreak);
                if (isSectionBreak)
                {
                    SetSectionBreakAfter(isSectionBreak);
                    SetSectionBreakType(nextSection.BreakCode);
                }
                else if (isEndOfSection && nextSection.BreakCode == SectionBreakType.NewColumn
                    && section != null && (section as Section).SectPr.GetColumnCount() == 1)
                {
                    // A new-column break after a single-column section is treated as a new-page
                    // break.
                    isSectionBreak = true;
                    SetSectionBreakAfter(isSectionBreak);
                    SetSectionBreakType(SectionBreakType.NewPage);
                }
            }

            // Paragraphs in table cells never look for a following paragraph, so
            // NextPageBreakBefore stays false for them.
            if (!m_paragraph.IsInCell)
            {
                IDocumentObject nextSibling = m_paragraph.NextSibling;
                // A following table contributes the first paragraph of its first cell, provided
                // that cell has any paragraphs.
                if (nextSibling is Table && (nextSibling as Table).Rows[0].Cells[0].Paragraphs.Count > 0)
                {
                    nextParagraph = (nextSibling as Table).Rows[0].Cells[0].Paragraphs[0];
                }
                else if (nextSibling is Paragraph)
                {
                    nextParagraph = nextSibling as Paragraph;
                }
                else if (nextSibling is StructureDocumentTag)
                {
                    IDocumentObject firstItem = (nextSibling as StructureDocumentTag).ChildObjects.FirstItem;
                    if (firstItem is Paragraph)
                        nextParagraph = firstItem as Paragraph;
                    else if (firstItem is Table && (firstItem as Table).Rows[0].Cells[0].Paragraphs.Count > 0)
                        nextParagraph = (firstItem as Table).Rows[0].Cells[0].Paragraphs[0];
                }
                else if (nextSibling == null && body.Owner is StructureDocumentTag)
                {
                    // For the last paragraph in a content control's body, the object after the
                    // control is used.
                    IDocumentObject following = body.Owner.NextSibling;
                    if (following is Paragraph)
                        nextParagraph = following as Paragraph;
                    else if (following is Table && (following as Table).Rows[0].Cells[0].Paragraphs.Count > 0)
                        nextParagraph = (following as Table).Rows[0].Cells[0].Paragraphs[0];
                }
                else if (nextSibling == null && body.Owner is Section && body.Owner.NextSibling is Section)
                {
                    // For the last paragraph of a section, the first item of the next section's
                    // body is used.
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
                    // The next paragraph's own page break before replaces the section-break-after
                    // flag. isSectionBreak stays true, so the forced break below still holds.
                    if (isSectionBreak && nextPageBreakBefore)
                        SetSectionBreakAfter(false);
                }
            }
        }

        // Page break after comes straight from the paragraph format, independent of the section
        // and next-paragraph checks.
        SetPageBreakAfter(m_paragraph.Format.PageBreakAfter);
        SetNextPageBreakBefore(nextPageBreakBefore);
        // A forced break follows any of: a section break after, a page break before on the next
        // paragraph, a column break after, or a section break found above.
        SetForceBreakAfter(HasSectionBreakAfter() || nextPageBreakBefore || m_paragraph.Format.IsColumnBreakAfter || isSectionBreak);

        // The forced break is cleared when the direct next sibling is an empty end-of-section
        // paragraph with page break before, leaving that paragraph to make the break.
        if (nextPageBreakBefore && nextParagraph != null
            && nextParagraph.ChildObjects.Count == 0
            && (object)m_paragraph.NextSibling == (object)nextParagraph
            && nextParagraph.Format.PageBreakBefore
            && nextParagraph.IsEndOfSection)
        {
            SetForceBreakAfter(false);
        }
    }

    /// <summary>
    /// Sets indents, spacing, keep and widow flags, line spacing and alignment from the paragraph
    /// format. The space before is collapsed against the previous paragraph, and the space after
    /// against the next paragraph.
    /// </summary>
    private void InitializeFormat()
    {
        ParagraphFormat format = m_paragraph.Format;
        ShapeBounds indents = GetIndents();

        // The left indent comes from the format only when it holds value 1160 or the paragraph is
        // in a list; otherwise it starts at 0.
        if (format.HasValue(1160) || !m_paragraph.ListFormat.IsEmptyList)
            indents.Left = format.LeftIndent;
        else
            indents.Left = 0d;

        SetSpaceBefore(format.BeforeSpacing);
        SetSpaceAfter(format.AfterSpacing);
        indents.Right = format.RightIndent;
        indents.Top = GetSpaceBefore();
        indents.Bottom = GetSpaceAfter();
        // Auto spacing replaces the explicit before or after value with 14.5.
        if (format.BeforeAutoSpacing)
            indents.Top = 14.5;
        if (format.AfterAutoSpacing)
            indents.Bottom = 14.5;

        // find the paragraphs around this one
        IDocumentObject previous = m_paragraph.PreviousSibling;
        // A paragraph with no previous sibling outside content controls and cells takes the last
        // item of the previous section's body as its previous object.
        if (previous == null && !(m_paragraph.Owner is SDTContent) && !m_paragraph.IsInCell)
        {
            Section previousSection = m_paragraph.GetOwnerSection().PreviousSibling as Section;
            if (previousSection != null)
                previous = previousSection.Body.ChildObjects.LastItem;
        }

        Paragraph previousParagraph;
        // A content control on either side is represented by its last (before) or first (after)
        // child, and only when that child is a paragraph.
        if (previous is StructureDocumentTag)
            previousParagraph = (previous as StructureDocumentTag).ChildObjects.LastItem as Paragraph;
        else
            previousParagraph = previous as Paragraph;

        IDocumentObject next = m_paragraph.NextSibling;
        Paragraph nextParagraph;
        if (next is StructureDocumentTag)
            nextParagraph = (next as StructureDocumentTag).ChildObjects.FirstItem as Paragraph;
        else
            nextParagraph = next as Paragraph;

        bool hasPrevious = previousParagraph != null;
        if (hasPrevious)
        {
            // A frame paragraph whose previous paragraph is not a frame gets no collapsing. A
            // non-frame paragraph skips back over frame paragraphs to the nearest non-frame one.
            if (format.IsFrame && !previousParagraph.Format.IsFrame)
            {
                hasPrevious = false;
            }
            else if (!format.IsFrame && previousParagraph.Format.IsFrame)
            {
                // Each step back also enters content controls through their last child; reaching a
                // non-paragraph ends the walk with no previous paragraph.
                while (previousParagraph != null && previousParagraph.Format.IsFrame)
                {
                    if (previousParagraph.PreviousSibling is StructureDocumentTag)
                        previousParagraph = (previousParagraph.PreviousSibling as StructureDocumentTag).ChildObjects.LastItem as Paragraph;
                    else
                        previousParagraph = previousParagraph.PreviousSibling as Paragraph;
                }
                if (previousParagraph == null)
                    hasPrevious = false;
            }
        }

        // collapse the spacing between this paragraph and the previous one
        if (hasPrevious)
        {
            // The collapsed space before is what remains after the previous paragraph's space
            // after. Two auto spacings collapse to 0.
            if (format.BeforeAutoSpacing && previousParagraph.Format.AfterAutoSpacing)
            {
                indents.Top = 0d;
            }
            else if (format.BeforeAutoSpacing)
            {
                // For example, a previous space after of 6 leaves 14.5 - 6 = 8.5 here, and 14.5 or
                // more leaves 0.
                indents.Top = previousParagraph.Format.AfterSpacing >= 14.5f ? 0d : (double)(14.5f - previousParagraph.Format.AfterSpacing);
            }
            else if (previousParagraph.Format.AfterAutoSpacing)
            {
                // For example, a space before of 20 after an auto-spaced paragraph leaves 20 -
                // 14.5 = 5.5.
                indents.Top = 14.5f >= format.BeforeSpacing ? 0d : (double)(format.BeforeSpacing - 14.5f);
            }
            else if (previousParagraph.LayoutInfo != null
                && (previousParagraph.LayoutInfo as ParagraphLayout).IsBreakAfter()
                && (previousParagraph.LayoutInfo as ParagraphLayout).IsLaidOut())
            {
                // A previous paragraph already laid out with a break after it does not collapse,
                // so the full space before is kept.
                indents.Top = format.BeforeSpacing;
            }
            else
            {
                // For example, space before 12 after 8 gives 4, and after 14 gives 0.
                indents.Top = previousParagraph.Format.AfterSpacing >= format.BeforeSpacing ? 0d : (double)(format.BeforeSpacing - previousParagraph.Format.AfterSpacing);
            }
        }

        // Consecutive list paragraphs with the same CustomStyleName and auto space after lose that
        // space.
        if (nextParagraph != null && format.AfterAutoSpacing
            && m_paragraph.ListFormat.ListType != ListType.NoList
            && nextParagraph.ListFormat.ListType != ListType.NoList
            && m_paragraph.ListFormat.CurrentListLevel != null
            && nextParagraph.ListFormat.CurrentListLevel != null
            && m_paragraph.ListFormat.CustomStyleName == nextParagraph.ListFormat.CustomStyleName)
        {
            indents.Bottom = 0d;
        }

        // In a cell, the first paragraph loses auto space before. The last one loses auto space
        // after unless it is in a list.
        if (m_paragraph.IsInCell)
        {
            TableCell cell = m_paragraph.Owner as TableCell;
            if (cell != null)
            {
                int count = cell.ChildObjects.Count;
                int index = cell.ChildObjects.IndexOf(m_paragraph);
                // index is checked against 0 and count - 1, so a paragraph not found in the cell
                // (-1) matches neither rule.
                if (count > 0 && index == 0 && format.BeforeAutoSpacing)
                    indents.Top = 0d;
                if (count > 0 && index == count - 1 && format.AfterAutoSpacing
                    && m_paragraph.ListFormat.ListType == ListType.NoList)
                    indents.Bottom = 0d;
            }
        }

        // With contextual spacing, space between paragraphs of the same style is removed. The
        // neighbour is the adjacent paragraph, the first paragraph of an adjacent table's first
        // cell, or the adjacent end of the neighbouring section.
        if (format.IsContextualSpacing)
        {
            Paragraph contextPrevious = null;
            // A previous table is represented by its first row's first cell, not its last.
            if (m_paragraph.PreviousSibling != null)
            {
                if (m_paragraph.PreviousSibling is Paragraph)
                    contextPrevious = m_paragraph.PreviousSibling as Paragraph;
                else if (m_paragraph.PreviousSibling is Table)
                    contextPrevious = (m_paragraph.PreviousSibling as Table).FirstRow.Cells[0].ChildObjects[0] as Paragraph;
            }
            else if (m_paragraph.Owner.Owner is Section && m_paragraph.Owner.Owner.PreviousSibling != null)
            {
                Body previousBody = (m_paragraph.Owner.Owner.PreviousSibling as Section).Body;
                if (previousBody.LastChild is Paragraph)
                    contextPrevious = previousBody.LastChild as Paragraph;
                else if (previousBody.LastChild is Table)
                    contextPrevious = (previousBody.LastChild as Table).FirstRow.Cells[0].ChildObjects[0] as Paragraph;
            }

            Paragraph contextNext = null;
            if (m_paragraph.NextSibling != null)
            {
                if (m_paragraph.NextSibling is Paragraph)
                    contextNext = m_paragraph.NextSibling as Paragraph;
                else if (m_paragraph.NextSibling is Table)
                    contextNext = (m_paragraph.NextSibling as Table).FirstRow.Cells[0].ChildObjects[0] as Paragraph;
            }
            else if (m_paragraph.Owner.Owner is Section && m_paragraph.Owner.Owner.NextSibling != null)
            {
                Body nextBody = (m_paragraph.Owner.Owner.NextSibling as Section).Body;
                if (nextBody.FirstChild is Paragraph)
                    contextNext = nextBody.FirstChild as Paragraph;
                else if (nextBody.FirstChild is Table)
                    contextNext = (nextBody.FirstChild as Table).FirstRow.Cells[0].ChildObjects[0] as Paragraph;
            }

            // The compatibility option keeps same-style spacing inside tables.
            bool allowSpacingInTable = m_paragraph.Document.Settings.GetCompatibilityOptions().IsSet(SettingKind.AllowSpaceOfSameStyleInTable);

            // A missing previous paragraph also counts as the same style, so the first paragraph
            // loses its space before.
            if (contextPrevious == null || contextPrevious.StyleName == m_paragraph.StyleName)
            {
                if (!m_paragraph.IsInCell || !allowSpacingInTable)
                    indents.Top = 0d;
            }

            // Outside a cell, space after is removed only when a next paragraph exists with the
            // same style. In a cell it is removed even with no next paragraph, unless the option
            // is set.
            if (contextNext == null || contextNext.StyleName == m_paragraph.StyleName)
            {
                if (!m_paragraph.IsInCell)
                {
                    if (contextNext != null)
                        indents.Bottom = 0d;
                }
                else if (!allowSpacingInTable)
                {
                    indents.Bottom = 0d;
                }
            }
        }

        // These values are copied unchanged from the format. The first-line indent may be replaced
        // later by InitializeListNumber.
        SetKeepLines(format.KeepLines);
        SetKeepWithNext(format.KeepFollow);
        SetWidowControl(format.IsWidowControl);
        SetFirstLineIndent(format.FirstLineIndent);

        SetLineSpacing(format.LineSpacing);
        SetLineSpacingRule(format.LineSpacingRule);
        SetHorizontalAlignment(format.HorizontalAlignment);
        SetTextAlignment((ElementKind)GetHorizontalAlignmentValue());
        SetAutoSpaceDE(format.AutoSpaceDE);
        SetAutoSpaceDN(format.AutoSpaceDN);

        // For right-to-left paragraphs, left and right text alignment swap; other alignments stay.
        if (format.IsBidi)
        {
            if (GetTextAlignment() == ElementKind.Left)
                SetTextAlignment(ElementKind.Right);
            else if (GetTextAlignment() == ElementKind.Right)
                SetTextAlignment(ElementKind.Left);
        }

        // For a section-end paragraph, an empty one before a section that opens with a table loses
        // its space before.
        if (m_paragraph.SectionEndMark)
        {
            Section nextSection = m_paragraph.GetOwnerSection().NextSibling as Section;
            if (nextSection != null && nextSection.Body.ChildObjects.FirstItem is Table && m_paragraph.IsEmptyParagraph)
                indents.Top = 0d;

            // A section-end paragraph with no children in a body that holds other objects has both
            // spacings cleared.
            if (m_paragraph.ChildObjects.Count == 0 && m_paragraph.OwnerTextBody.ChildObjects.Count > 1)
            {
                indents.Top = 0d;
                indents.Bottom = 0d;
            }
        }
    }
}
