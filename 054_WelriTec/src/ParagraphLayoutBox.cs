/*
 * Builds the layout box for one paragraph: the constructor reads the paragraph's format, styles,
 * list definition, borders and neighbouring content, and turns them into padding, spacing,
 * indents, break flags and list-number metrics kept on the base LayoutBox. The initialisers run in
 * a fixed order (height, format, breaks, list, borders), and later steps overwrite values that
 * earlier ones set. For example, the list step can replace the left padding and first-line indent
 * that the format step chose. Neighbouring paragraphs, including ones reached through structured
 * document tags, tables and adjacent sections, decide collapsed spacing, shared borders and
 * whether a break follows. Frame and grid flags are read lazily and cached in nullable fields.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;

/// <summary>
/// Horizontal layout box for a single Paragraph; all of its layout state is fixed in the
/// constructor, apart from the lazily cached flags and the offset, which callers set afterwards.
/// </summary>
class ParagraphLayoutBox : LayoutBox
{
    /// <summary>
    /// The paragraph this box lays out, set once in the constructor before any initialiser runs,
    /// since every initialiser reads it.
    /// </summary>
    private Paragraph currentParagraph;
    private bool? isFrame = null; //与段落帧相关的值
    /// <summary>
    /// Null until GetSnapToGrid first runs; the paragraph format's value is then cached, so later
    /// changes to that format are not seen by this box.
    /// </summary>
    private bool? snapToGrid = null;
    /// <summary>
    /// Plain stored value with no logic attached; only GetOffset and SetOffset touch it.
    /// </summary>
    private float offset;
    /// <summary>
    /// Null until GetOptionFlag first runs; it then caches the paragraph's IsSnapToGridLine result
    /// for the box's lifetime.
    /// </summary>
    private bool? optionFlag = null;

    /// <summary>
    /// Reports whether the paragraph opens with a page break or a column break; other break types
    /// and non-break first children give false.
    /// </summary>
    internal bool HasLeadingBreak()
    {
        // The count check keeps an empty paragraph from indexing ChildObjects[0].
        if (this.GetParagraph().ChildObjects.Count > 0 && this.GetParagraph().ChildObjects[0] is Break)
        {
            Break brk = this.GetParagraph().ChildObjects[0] as Break;
            if (brk.BreakType == BreakType.PageBreak)
                return true;
            return brk.BreakType == BreakType.ColumnBreak;
        }
        return false;
    }
    internal float GetOffset()
    {
        return this.offset;
    }
    internal void SetOffset(float value)
    {
        this.offset = value;
    }
    private Paragraph GetParagraph()
    {
        return this.currentParagraph;
    }
    /// <summary>
    /// Lazy read: the first call copies Format.IsFrame into the cache, and every later call returns
    /// the cached value even if the format has changed since.
    /// </summary>
    public bool GetIsFrame()
    {
        if (!this.isFrame.HasValue)
        {
            this.isFrame = this.GetParagraph().Format.IsFrame;
        }

        return this.isFrame.Value;

    }
    public bool GetSnapToGrid()
    {
        if (!this.snapToGrid.HasValue)
        {
            this.snapToGrid = this.GetParagraph().Format.SnapToGrid;
        }

        return this.snapToGrid.Value;
    }
    /// <summary>
    /// Same lazy caching as the other flags, but the value comes from the paragraph's
    /// IsSnapToGridLine() rather than from its format.
    /// </summary>
    public bool GetOptionFlag()
    {
        if (!this.optionFlag.HasValue)
        {
            this.optionFlag = this.GetParagraph().IsSnapToGridLine();
        }

        return this.optionFlag.Value;

    }
    protected IDocument GetDocument()
    {
        return this.currentParagraph.Document;
    }
    /// <summary>
    /// Initialisation order matters. InitializeFormat sets the left padding and first-line indent
    /// that InitializeList reads and may overwrite. InitializeBorders runs last, so its border
    /// spacing is not touched by the earlier steps. Auto-size height is switched on first, and
    /// InitializeHeight may then mark the height as fixed.
    /// </summary>
    public ParagraphLayoutBox(Paragraph paragraph)
      : base(Spire.Layouting.ChildrenLayoutDirection.Horizontal)
    {
        this.SetAutoSizeHeight(true);
        this.currentParagraph = paragraph;
        this.InitializeHeight();
        this.InitializeFormat();
        this.InitializeBreaks();
        this.InitializeList();
        this.InitializeBorders();
        // A paragraph that starts a section gets a section break before it only when a previous
        // section exists, so the first section of the document never does.
        if (paragraph.IsStartOfSection)
            this.SetHasSectionBreakBefore(paragraph.GetPreviousSection() != null);
    }
    /// <summary>
    /// Decides whether the box height is fixed: from the owning row when the paragraph sits in a
    /// cell whose row height is Exactly, otherwise from the frame height.
    /// </summary>
    private void InitializeHeight()
    {
        if (this.currentParagraph.IsInCell)
        {
            // A paragraph in a cell is assumed to have a cell as Owner and a TableRow as the
            // cell's Owner.
            TableRow row = this.currentParagraph.Owner.Owner as TableRow;
            if (row.HeightType == TableRowHeightType.Exactly)
            {
                // The row height is used as an absolute value, so -20 and 20 both count; anything
                // of 1 or less leaves the height automatic.
                float height = row.Height;
                if (height < 0f)
                    height = -height;
                if (height > 1f)
                    this.SetHasFixedHeight(true);
                // For an exact-height row, the method returns here whatever the height was, so the
                // frame check below never applies to such a cell paragraph.
                return;
            }
        }
        if (currentParagraph != null && this.currentParagraph.Format.IsFrame)
        {
            // The frame height is cast to 16 bits and its top bit is treated as the auto-height
            // marker. With that bit clear the frame height is fixed; with it set the box keeps
            // growing with content.
            ushort frameHeight = (ushort)this.currentParagraph.Format.FrameHeight;
            bool isAutoHeight = (frameHeight & 0x8000) != 0;
            if (!isAutoHeight)
                this.SetHasFixedHeight(true);
        }
    }
    /// <summary>
    /// Resolves the paragraph's effective list level by walking its style chain, applies list
    /// indents, and builds the bullet format, list text and number metrics. Empty lists and empty
    /// section-end paragraphs return before any of this.
    /// </summary>
    private void InitializeList()
    {
        if (currentParagraph.ListFormat.IsEmptyList)
            return;
        if (currentParagraph.SectionEndMark && string.IsNullOrEmpty(currentParagraph.Text))
            return;
        // A working copy is used so that importing style list formats never modifies the
        // paragraph's own ListFormat; it is closed at the end of the method.
        ListFormat listFormat = new ListFormat((IParagraph)currentParagraph);
        listFormat.ImportFormat(currentParagraph.ListFormat);
        ParagraphStyle paragraphStyle = currentParagraph.ParaStyle;
        ParagraphStyle baseStyle = paragraphStyle;
        // Walks from the paragraph style up through BaseStyle. A style's list format is imported
        // when it is non-empty and either lacks a list style or level, or its current level is
        // tied to this style's id. Otherwise the loop looks for a level in that list bound to the
        // style; if none matches, the walk stops at that style.
        while (baseStyle != null)
        {
            ListFormat styleListFormat = baseStyle.ListFormat;
            if (!styleListFormat.IsEmptyList && (styleListFormat.CurrentListStyle == null || styleListFormat.CurrentListLevel == null || baseStyle.StyleId == styleListFormat.CurrentListLevel.ParaStyleName))
            {
                listFormat.ImportFormat(styleListFormat);
            }
            else
            {
                bool found = false;
                // This branch applies only when neither the style nor the working copy has key 0
                // set, so a level number already chosen is not replaced by a level found through
                // the style binding.
                if (!styleListFormat.IsEmptyList && !styleListFormat.HasKey(0) && !listFormat.HasKey(0) && styleListFormat.CurrentListStyle != null && baseStyle.StyleId != styleListFormat.CurrentListLevel.ParaStyleName)
                {
                    foreach (ListLevel level in styleListFormat.CurrentListStyle.Levels)
                    {
                        if (baseStyle.StyleId == level.ParaStyleName)
                        {
                            found = true;
                            listFormat.ImportFormat(styleListFormat);
                            // The level number becomes the index of the level whose ParaStyleName
                            // matches this style. For example, a style bound to the third level
                            // gives level number 2.
                            listFormat.ListLevelNumber = styleListFormat.CurrentListStyle.Levels.GetIndex(level);
                            break;
                        }
                    }
                }
                if (!found)
                    break;
            }
            baseStyle = baseStyle.BaseStyle;
        }
        // When neither the paragraph nor any style in the chain supplied a list style, nothing
        // below runs and the box carries no list data.
        if (listFormat == null || listFormat.CurrentListStyle == null)
            return;

        ListStyle listStyle = listFormat.CurrentListStyle;
        // The level number defaults to 0 and takes the list format's ListLevelNumber only when key
        // 0 is set on it.
        this.SetListLevelNumber(0);
        if (listFormat.HasKey(0))
            this.SetListLevelNumber(listFormat.ListLevelNumber);
        // GetNearLevel is used instead of an exact index, so a level number beyond the defined
        // levels still resolves to some level; a list style with no levels gives null.
        ListLevel listLevel = listStyle.Levels.Count > 0 ? listStyle.GetNearLevel(this.GetListLevelNumber()) : null;
        if (listLevel != null)
        {
            ListOverride listOverride = null;
            // A named list override replaces the level only when it defines this level number and
            // marks it OverrideFormatting; otherwise the style's own level is kept.
            if (listFormat.LFOStyleName != null && listFormat.LFOStyleName.Length > 0)
                listOverride = (this.GetDocument() as Document).ListOverrides.FindByName(listFormat.LFOStyleName);
            if (listOverride != null && listOverride.GetLevels().HasLevel(this.GetListLevelNumber()) && listOverride.GetLevels().GetLevel(this.GetListLevelNumber()).OverrideFormatting)
                listLevel = listOverride.GetLevels().GetLevel(this.GetListLevelNumber()).OverrideListLevel;

            // Indent precedence, lowest to highest: the level's indent when key 1160 is set, then
            // the paragraph style's indent under the conditions below, then the paragraph's own
            // indent when key 1160 is set on its format. Because each later SetLeft overwrites the
            // earlier one, a direct paragraph indent always wins.
            if (listStyle.ListType == ListType.Numbered || listStyle.ListType == ListType.Bulleted)
            {
                ParagraphFormat levelFormat = listLevel.ParagraphFormat;
                if (levelFormat.HasKey(1160))
                    this.GetPadding().SetLeft(levelFormat.LeftIndent);
                // The style indent is used when the paragraph itself has no list type and no key 1
                // of its own, and the style either sets the indent explicitly or has a non-zero
                // indent that differs from the level's.
                if (currentParagraph.ListFormat.ListType == ListType.NoList && !currentParagraph.ListFormat.HasKey(1)
                    && (paragraphStyle.ParagraphFormat.HasKey(1160) || (paragraphStyle.ParagraphFormat.LeftIndent != 0f && paragraphStyle.ParagraphFormat.LeftIndent != levelFormat.LeftIndent)))
                    this.GetPadding().SetLeft(paragraphStyle.ParagraphFormat.LeftIndent);
                else if (currentParagraph.ListFormat.ListType != ListType.NoList && !currentParagraph.ListFormat.HasKey(1) && paragraphStyle.ListFormat.HasKey(1)
                    && (paragraphStyle.ParagraphFormat.HasKey(1160) || !levelFormat.HasKey(1160)))
                    this.GetPadding().SetLeft(paragraphStyle.ParagraphFormat.LeftIndent);
                if (currentParagraph.Format.HasKey(1160))
                    this.GetPadding().SetLeft(currentParagraph.Format.LeftIndent);

                // First-line indent follows the same precedence as the left indent, using key 1170
                // in place of 1160.
                if (levelFormat.HasKey(1170))
                    this.SetFirstLineIndent(levelFormat.FirstLineIndent);
                if (currentParagraph.ListFormat.ListType == ListType.NoList && !currentParagraph.ListFormat.HasKey(1)
                    && (paragraphStyle.ParagraphFormat.HasKey(1170) || (paragraphStyle.ParagraphFormat.FirstLineIndent != 0f && paragraphStyle.ParagraphFormat.FirstLineIndent != levelFormat.FirstLineIndent)))
                    this.SetFirstLineIndent(paragraphStyle.ParagraphFormat.FirstLineIndent);
                else if (currentParagraph.ListFormat.ListType != ListType.NoList && !currentParagraph.ListFormat.HasKey(1) && paragraphStyle.ListFormat.HasKey(1)
                    && (paragraphStyle.ParagraphFormat.HasKey(1170) || !levelFormat.HasKey(1170)))
                    this.SetFirstLineIndent(paragraphStyle.ParagraphFormat.FirstLineIndent);
                if (currentParagraph.Format.HasKey(1170))
                    this.SetFirstLineIndent(currentParagraph.Format.FirstLineIndent);

                // A hanging first line with no left indent from any source gets a left padding
                // equal to the hang. For example, a first-line indent of -18 with left padding 0
                // becomes left 18, so the number starts at the margin and the text at 18.
                if (this.GetFirstLineIndent() < 0f && this.GetPadding().GetLeft() == 0d && !currentParagraph.Format.HasValue(1160) && !paragraphStyle.ParagraphFormat.HasValue(1160))
                    this.GetPadding().SetLeft(Math.Abs(this.GetFirstLineIndent()));
            }

            // The bullet's character format starts empty, takes only the attributes the level
            // explicitly defines, and falls back to the paragraph mark's format for the rest.
            this.SetBulletFormat(new CharacterFormat(this.GetDocument()));
            this.CopyDefinedAttributes(listLevel.CharacterFormat, this.GetBulletFormat());
            this.GetBulletFormat().ApplyBase(currentParagraph.BreakCharacterFormat);
            // The list text is built with the bullet format's ASCII locale, so number formatting
            // follows the bullet's language and not the text's.
            this.SetListText((this.GetDocument() as Document).BuildListText(currentParagraph, listFormat, listLevel, (LocaleIDs)this.GetBulletFormat().LocaleIdASCII));
            // The paragraph receives the unescaped list text before the box's copy is escaped on
            // the next line; swapping these two steps would store the escaped form on the
            // paragraph.
            currentParagraph.ListText = this.GetListText();
            this.SetListText(XmlReaderFactory2.EscapeText(this.GetListText()));
            if (!listLevel.IsEmptyPicture && listLevel.PicBullet != null)
            {
                this.SetHasPictureBullet(true);
                this.SetPictureBullet(listLevel.PicBullet);
            }
            // Only a Tab follow character uses tab-stop logic; Space and the remaining follow
            // characters go through MeasureListNumber.
            if (listLevel.FollowCharacter == FollowCharacterType.Tab)
                this.MeasureTabListNumber(listLevel);
            else
                this.MeasureListNumber(listLevel);
            this.SetNumberAlignment(listLevel.NumberAlignment);
        }
        // A numbered level that starts at 0 and has no level text, prefix or bullet character
        // shows no number, so the list text is cleared. Measurement has already run by this point.
        if (listLevel.StartAt == 0 && listStyle.ListType == ListType.Numbered && string.IsNullOrEmpty(listLevel.LevelText)
            && string.IsNullOrEmpty(listLevel.NumberPrefix) && string.IsNullOrEmpty(listLevel.BulletCharacter))
            this.SetListText(string.Empty);
        listFormat.Close();
    }
    /// <summary>
    /// Measures the list number or picture bullet and derives NumberWidth and NumberSpacing when
    /// the level is not followed by a tab.
    /// </summary>
    private void MeasureListNumber(ListLevel level)
    {
        using (TextMeasurer2 measurer = new TextMeasurer2())
        {
            // UseLegacyListTab picks the font source: the measurer's font for the bullet format,
            // or the bullet format's own Font. The same switch is used in every measurement below
            // so that widths stay consistent.
            bool useLegacyListTab = (this.GetDocument() as Document).UseLegacyListTab;
            SizeF numberSize = new SizeF();
            if (level.IsEmptyPicture && level.PicBullet == null)
            {
                if (useLegacyListTab)
                    numberSize = measurer.MeasureString(this.GetListText(), measurer.GetFont(this.GetBulletFormat()), (StringFormat)null);
                else
                    numberSize = measurer.MeasureString(this.GetListText(), this.GetBulletFormat().Font, (StringFormat)null);
            }
            else
            {
                SizeF textSize;
                if (useLegacyListTab)
                    textSize = measurer.MeasureString(this.GetListText(), measurer.GetFont(this.GetBulletFormat()), (StringFormat)null);
                else
                    textSize = measurer.MeasureString(this.GetListText(), this.GetBulletFormat().Font, (StringFormat)null);
                SizeF pictureSize = measurer.MeasureImage(level.PicBullet);
                // A picture bullet is scaled uniformly to fit inside the text's box. For example,
                // text 12x16 and a 24x24 picture give min(0.5, 0.667) = 0.5, so the bullet is
                // 12x12.
                float scale = Math.Min(textSize.Width / pictureSize.Width, textSize.Height / pictureSize.Height);
                if (scale != 1f)
                    numberSize = new SizeF(pictureSize.Width * scale, pictureSize.Height * scale);
            }
            this.SetNumberWidth(numberSize.Width);
            float spacing = 0f;
            // Spacing depends on where the number is anchored: left alignment reserves its full
            // width, center reserves half, and right alignment reserves nothing, since the number
            // ends at the anchor.
            if (level.NumberAlignment == ListNumberAlignment.Left)
                spacing = numberSize.Width;
            else if (level.NumberAlignment == ListNumberAlignment.Center)
                spacing = numberSize.Width / 2f;
            // Only a Space follow character adds anything beyond the alignment spacing: the width
            // of one space in the bullet font is added. For example, a 10-point-wide number plus a
            // 3-point space gives 13.
            if (level.FollowCharacter != FollowCharacterType.Space)
            {
                this.SetNumberSpacing(spacing);
                return;
            }
            float spaceWidth;
            if (useLegacyListTab)
                spaceWidth = measurer.MeasureString(" ", measurer.GetFont(this.GetBulletFormat()), (StringFormat)null).Width;
            else
                spaceWidth = measurer.MeasureString(" ", this.GetBulletFormat().Font, (StringFormat)null).Width;
            this.SetNumberSpacing(spacing + spaceWidth);
        }
    }
    /// <summary>
    /// Tab-following variant: computes the same number width, then lets UpdateNumberSpacing find
    /// the tab stop that the text jumps to, and keeps the tab box from the layout context.
    /// </summary>
    private void MeasureTabListNumber(ListLevel level)
    {
        // The context is created before measuring, so its TabBox reflects the tab search that
        // UpdateNumberSpacing performs through GetTabPosition.
        ListLayoutContext context = new ListLayoutContext(currentParagraph, level);
        using (TextMeasurer2 measurer = new TextMeasurer2())
        {
            bool useLegacyListTab = (this.GetDocument() as Document).UseLegacyListTab;
            SizeF numberSize = new SizeF();
            if (level.IsEmptyPicture && level.PicBullet == null)
            {
                if (useLegacyListTab)
                    numberSize = measurer.MeasureString(this.GetListText(), measurer.GetFont(this.GetBulletFormat()), (StringFormat)null);
                else
                    numberSize = measurer.MeasureString(this.GetListText(), this.GetBulletFormat().Font, (StringFormat)null);
            }
            else
            {
                SizeF textSize;
                if (useLegacyListTab)
                    textSize = measurer.MeasureString(this.GetListText(), measurer.GetFont(this.GetBulletFormat()), (StringFormat)null);
                else
                    textSize = measurer.MeasureString(this.GetListText(), this.GetBulletFormat().Font, (StringFormat)null);
                SizeF pictureSize = measurer.MeasureImage(level.PicBullet);
                float scale = Math.Min(textSize.Width / pictureSize.Width, textSize.Height / pictureSize.Height);
                if (scale != 1f)
                    numberSize = new SizeF(pictureSize.Width * scale, pictureSize.Height * scale);
            }
            this.SetNumberWidth(numberSize.Width);
            // The position passed on is how far the number reaches past its anchor: the full width
            // for left alignment, half for center, and 0 for right.
            if (level.NumberAlignment == ListNumberAlignment.Left)
                this.UpdateNumberSpacing(context, numberSize.Width);
            else if (level.NumberAlignment == ListNumberAlignment.Center)
                this.UpdateNumberSpacing(context, numberSize.Width / 2f);
            else
                this.UpdateNumberSpacing(context, 0f);
            // The tab box is taken from the context after UpdateNumberSpacing, so it holds the
            // result of that method's GetTabPosition call.
            this.SetTabBox(context.TabBox);
        }
    }
    /// <summary>
    /// Sets NumberSpacing to the distance from the number's anchor to where the paragraph text
    /// begins after the list tab. The result depends on whether the hanging indent acts as a tab
    /// stop, on whether GetTabPosition produced a tab box, and on how the position compares with
    /// the hanging indent.
    /// </summary>
    private void UpdateNumberSpacing(ListLayoutContext context, float position)
    {
        bool useHangingIndentAsListTab = (this.GetDocument() as Document).UseHangingIndentAsListTab;
        // With hanging-indent tabs on, an existing spacing already at or beyond the position is
        // kept. The only exception is when both are 0, so a zero spacing is still recomputed.
        if (this.GetNumberSpacing() >= position && useHangingIndentAsListTab && (position != this.GetNumberSpacing() || position != 0f))
            return;
        // The tab search starts where the number ends on the page. For example, position 10, left
        // padding 36 and first-line indent -18 give a start of 28.
        float tabStart = (float)(position + this.GetPadding().GetLeft() + this.GetFirstLineIndent());
        float tabWidth = (float)context.GetTabPosition(tabStart, (Paragraph)null);
        // The hanging distance is the absolute first-line indent, so both -18 and 18 give 18.
        float indent = Math.Abs(this.GetFirstLineIndent());
        // A number that fits inside the hang, with hanging-indent tabs on. Spacing is position
        // plus tab width when a tab box exists, the tab width alone when there is no first-line
        // indent, or the position when the default tab overshoots. Otherwise it is capped at the
        // hang. For example, position 10, tab width 6 and hang 18 give min(16, 18) = 16.
        if (position <= indent && useHangingIndentAsListTab)
        {
            if (context.TabBox.GetWidth() != 0f)
            {
                this.SetNumberSpacing(position + tabWidth);
                return;
            }
            if (this.GetFirstLineIndent() == 0f)
            {
                this.SetNumberSpacing(tabWidth);
                return;
            }
            if (tabWidth > indent && tabWidth == context.GetDefaultTabPosition())
            {
                this.SetNumberSpacing(Math.Abs(position));
                return;
            }
            if (tabWidth <= indent)
                this.SetNumberSpacing(Math.Min(position + tabWidth, indent));
            else
                this.SetNumberSpacing(indent);
            return;
        }
        // Without hanging-indent tabs, a tab box that would carry the text past the hang is
        // clamped to the hang, provided a first-line indent exists.
        if (context.TabBox.GetWidth() != 0f && !useHangingIndentAsListTab && position + tabWidth > indent && this.GetFirstLineIndent() != 0f)
        {
            this.SetNumberSpacing(indent);
            return;
        }
        // When no tab box was produced and the number fits in the hang, the spacing is capped at
        // the hang. For example, position 10, tab width 12 and hang 18 give 18.
        if (context.TabBox.GetWidth() == 0f && position <= indent)
        {
            this.SetNumberSpacing(Math.Min(position + tabWidth, indent));
            return;
        }
        this.SetNumberSpacing(position + tabWidth);
    }
    /// <summary>
    /// Copies only the character attributes that the source explicitly defines, so values not set
    /// on the list level fall through to the target's base format.
    /// </summary>
    private void CopyDefinedAttributes(CharacterFormat source, CharacterFormat target)
    {
        if (source.HasValue(190))
            target.FontSize = source.FontSize;
        if (source.HasValue(160))
            target.TextColor = source.TextColor;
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
        // Bidi is tested directly instead of through HasValue, and when it is true the bidi font
        // name and size are copied without checking whether they are defined.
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
        // An underline not set explicitly is forced to None, so the number does not inherit
        // underlining through the base format applied afterwards.
        if (!target.HasValue(140))
            target.UnderlineStyle = UnderlineStyle.None;
    }
    private void InheritMissingAttributes(CharacterFormat source, CharacterFormat target)
    {
        CharacterFormat characterFormat = new CharacterFormat(source.Document);
        CharacterFormat baseFormat = source;
        characterFormat.ImportFormat(baseFormat);
        while (baseFormat.BaseFormat != null)
        {
            baseFormat = baseFormat.BaseFormat as CharacterFormat;
            characterFormat.ImportFormat(baseFormat);
        }
        if (characterFormat.HasValue(190) && !target.HasValue(190))
            target.FontSize = characterFormat.FontSize;
        if (characterFormat.HasValue(160) && target.TextColor.IsEmpty)
            target.TextColor = characterFormat.TextColor;
        if (characterFormat.HasValue(230) && !target.HasValue(230))
            target.FontNameAscii = characterFormat.FontNameAscii;
        if (characterFormat.HasValue(270) && !target.HasValue(270))
            target.FontNameBidi = characterFormat.FontNameBidi;
        if (characterFormat.HasValue(235) && !target.HasValue(235))
            target.FontNameFarEast = characterFormat.FontNameFarEast;
        if (characterFormat.HasValue(240) && !target.HasValue(240))
            target.FontNameNonFarEast = characterFormat.FontNameNonFarEast;
        if (characterFormat.HasValue(2) && !target.HasValue(2))
            target.FontName = characterFormat.FontName;
        characterFormat.Close();
    }

    /// <summary>
    /// Computes border spacing and decides whether this paragraph draws its own top and bottom
    /// borders. Adjacent paragraphs with matching borders form one bordered group, so only its
    /// first paragraph gets a top border and only its last gets a bottom border.
    /// </summary>
    private void InitializeBorders()
    {
        Borders borders = this.currentParagraph.Format.Borders;
        if (!borders.NoBorder && !this.currentParagraph.SectionEndMark)
        {
            FrameSpacing topSpacing = this.GetBorderSpacing();
            // The top space is the top border's line width plus its distance from the text; a
            // shadowed bottom border counts its line width twice.
            topSpacing.SetTop(topSpacing.GetTop() + (borders.Top.LineWidth + borders.Top.Space));
            FrameSpacing bottomSpacing = this.GetBorderSpacing();
            if (borders.Bottom.Shadow)
                bottomSpacing.SetBottom(bottomSpacing.GetBottom() + (borders.Bottom.LineWidth * 2f + borders.Bottom.Space));
            else
                bottomSpacing.SetBottom(bottomSpacing.GetBottom() + (borders.Bottom.LineWidth + borders.Bottom.Space));
        }
        // A previous sibling paragraph with a real bottom border (not Cleared or None, with a
        // positive width) adds that width to this paragraph's top spacing.
        Paragraph previousSibling = this.currentParagraph.PreviousSibling as Paragraph;
        if (previousSibling != null && previousSibling.Format.Borders.Bottom.BorderType != BorderStyle.Cleared
            && previousSibling.Format.Borders.Bottom.BorderType != BorderStyle.None && previousSibling.Format.Borders.Bottom.LineWidth > 0f)
        {
            FrameSpacing spacing = this.GetBorderSpacing();
            spacing.SetTop(spacing.GetTop() + previousSibling.Format.Borders.Bottom.LineWidth);
        }
        if (!borders.NoBorder)
        {
            if (borders.Bottom.BorderType != BorderStyle.None)
                this.GetBorderSpacing().SetLeft(borders.Bottom.Space);
            if (borders.Top.BorderType != BorderStyle.None)
                this.GetBorderSpacing().SetBottom(borders.Top.Space);

            //处理段前
            IDocumentObject previous = this.currentParagraph.PreviousSibling;
            // With no previous sibling, a top border of any type other than None is always drawn.
            if (previous == null && borders.Top.BorderType != BorderStyle.None)
            {
                this.SetHasTopBorder(true);
            }
            else
            {
                // A paragraph whose neighbour is not a paragraph but which sits inside a
                // structured document tag looks at the tag's own sibling in the enclosing
                // container. The tag being the container's first child means there is no previous
                // element.
                if (!(previous is Paragraph) && this.currentParagraph.Owner is SDTContent && this.currentParagraph.Owner.Owner is StructureDocumentTag)
                {
                    ICompositeObject container = this.currentParagraph.Owner.Owner.Owner as ICompositeObject;
                    int index = container.ChildObjects.IndexOf(this.currentParagraph.Owner.Owner);
                    if (index >= 1 && index <= container.ChildObjects.Count - 1)
                        previous = container.ChildObjects[index - 1];
                    else
                        previous = null;
                }
                // A previous tag is entered from its end, so its last child is compared.
                if (previous is StructureDocumentTag)
                    previous = (previous as StructureDocumentTag).ChildObjects.LastItem;
                if (previous is Paragraph)
                {
                    Paragraph previousParagraph = previous as Paragraph;
                    ParagraphFormat paragraphFormat = this.currentParagraph.GetMergedFormat();
                    ParagraphFormat previousFormat = previousParagraph.GetMergedFormat();
                    Borders previousBorders = null;
                    // The previous paragraph's borders come from its direct format, or from its
                    // style when the direct format has none.
                    if (!previousParagraph.Format.Borders.NoBorder)
                        previousBorders = previousParagraph.Format.Borders;
                    else if (previousParagraph.ParaStyle != null && previousParagraph.ParaStyle.ParagraphFormat != null && !previousParagraph.ParaStyle.ParagraphFormat.Borders.NoBorder)
                        previousBorders = previousParagraph.ParaStyle.ParagraphFormat.Borders;

                    if (previousBorders == null || previousBorders.NoBorder)
                    {
                        if (borders.Top.BorderType != BorderStyle.None)
                            this.SetHasTopBorder(true);
                    }
                    else if (!paragraphFormat.IsBorderEqual(previousFormat) || !paragraphFormat.IsBorderEqualExact(previousFormat))
                    {
                        this.SetHasTopBorder(true);
                    }
                    else if (previousBorders.Bottom.BorderType == BorderStyle.None || !previousBorders.Bottom.IsEqual(borders.Top))
                    {
                        if (!previousBorders.Bottom.IsEqual(borders.Bottom) || !previousBorders.Top.IsEqual(borders.Top))
                            this.SetHasTopBorder(true);
                    }
                }
            }

            //处理段后
            IDocumentObject next = this.currentParagraph.NextSibling;
            if (next == null && borders.Bottom.BorderType != BorderStyle.None)
            {
                this.SetHasBottomBorder(true);
            }
            else
            {
                // Mirror of the previous-side search: the tag's following sibling is used, and the
                // tag being last in its container means there is no next element.
                if (!(next is Paragraph) && this.currentParagraph.Owner is SDTContent && this.currentParagraph.Owner.Owner is StructureDocumentTag)
                {
                    ICompositeObject container = this.currentParagraph.Owner.Owner.Owner as ICompositeObject;
                    int index = container.ChildObjects.IndexOf(this.currentParagraph.Owner.Owner);
                    if (index >= 0 && index <= container.ChildObjects.Count - 2)
                        next = container.ChildObjects[index + 1];
                    else
                        next = null;
                }
                // A next tag is entered from its start, so its first child is compared.
                if (next is StructureDocumentTag)
                    next = (next as StructureDocumentTag).ChildObjects.FirstItem;
                if (next is Paragraph)
                {
                    Paragraph nextParagraph = next as Paragraph;
                    ParagraphFormat paragraphFormat = this.currentParagraph.GetMergedFormat();
                    ParagraphFormat nextFormat = nextParagraph.GetMergedFormat();
                    Borders nextBorders = null;
                    if (!nextParagraph.Format.Borders.NoBorder)
                        nextBorders = nextParagraph.Format.Borders;
                    else if (nextParagraph.ParaStyle != null && nextParagraph.ParaStyle.ParagraphFormat != null && !nextParagraph.ParaStyle.ParagraphFormat.Borders.NoBorder)
                        nextBorders = nextParagraph.ParaStyle.ParagraphFormat.Borders;

                    if (nextBorders == null || nextBorders.NoBorder)
                    {
                        if (borders.Bottom.BorderType != BorderStyle.None)
                            this.SetHasBottomBorder(true);
                    }
                    else if (!paragraphFormat.IsBorderEqual(nextFormat) || !paragraphFormat.IsBorderEqualExact(nextFormat))
                    {
                        this.SetHasBottomBorder(true);
                    }
                    else if (nextBorders.Top.BorderType == BorderStyle.None || !nextBorders.Top.IsEqual(borders.Bottom))
                    {
                        if (!nextBorders.Bottom.IsEqual(borders.Bottom) || !nextBorders.Top.IsEqual(borders.Top))
                            this.SetHasBottomBorder(true);
                    }
                }
            }
        }
        // Without a top border, the top and bottom spacing are cleared. Because this block runs
        // first, bottom spacing survives only when both the top and bottom flags are set.
        if (!this.GetHasTopBorder())
        {
            this.GetBorderSpacing().SetTop(0d);
            this.GetBorderSpacing().SetBottom(0f);
        }
        if (!this.GetHasBottomBorder())
        {
            this.GetBorderSpacing().SetBottom(0d);
            this.GetBorderSpacing().SetLeft(0f);
        }
    }

    /// <summary>
    /// Determines whether a break follows this paragraph: a page break after, a page break before
    /// the next paragraph, a column break after, or a section break that starts the next section.
    /// </summary>
    private void InitializeBreaks()
    {
        IDocumentObject owner = this.currentParagraph.Owner;
        // Climbs the owner chain to the enclosing Body; content outside any Body skips section and
        // next-paragraph detection.
        while (owner != null && owner.DocumentObjectType != DocumentObjectType.Body)
            owner = owner.Owner;
        Body body = owner as Body;
        bool hasSectionBreak = false;
        bool nextPageBreakBefore = false;
        IParagraph nextParagraph = null;
        if (body != null)
        {
            bool isEndOfSection = this.currentParagraph.IsEndOfSection;
            ISection section = body.GetSection();
            int sectionIndex = this.GetDocument().Sections.IndexOf(section);
            ISection nextSection = null;
            // The next section exists only when this section is not the last one.
            if (sectionIndex + 1 < this.currentParagraph.Document.Sections.Count)
                nextSection = this.GetDocument().Sections[sectionIndex + 1];
            if (nextSection != null)
            {
                // Only the last paragraph of a section can carry a section break. NoBreak is
                // counted here along with the page-starting break codes.
                if (isEndOfSection)
                    hasSectionBreak = nextSection.BreakCode == SectionBreakType.NewPage || nextSection.BreakCode == SectionBreakType.Oddpage
                        || nextSection.BreakCode == SectionBreakType.EvenPage || nextSection.BreakCode == SectionBreakType.NoBreak;
                if (hasSectionBreak)
                {
                    this.SetHasSectionBreakAfter(hasSectionBreak);
                    this.SetSectionBreakType(nextSection.BreakCode);
                }
                else if (isEndOfSection && nextSection.BreakCode == SectionBreakType.NewColumn && section != null && (section as Section).SectPr.GetColumnCount() == 1)
                {
                    this.SetHasSectionBreakAfter(true);
                    hasSectionBreak = true;
                    this.SetSectionBreakType(SectionBreakType.NewPage);
                }
            }
            // Finds the paragraph that comes next in reading order. A following table contributes
            // its first cell's first paragraph, a tag its first paragraph or table, and the end of
            // a body continues after the owning tag or into the next section's first item.
            if (!this.currentParagraph.IsInCell)
            {
                IDocumentObject next = this.currentParagraph.NextSibling;
                if (next is Table && (next as Table).Rows[0].Cells[0].Paragraphs.Count > 0)
                    nextParagraph = (next as Table).Rows[0].Cells[0].Paragraphs[0];
                else if (next is Paragraph)
                    nextParagraph = next as Paragraph;
                else if (next is StructureDocumentTag)
                {
                    DocumentObject firstItem = (next as StructureDocumentTag).ChildObjects.FirstItem;
                    if (firstItem is Paragraph)
                        nextParagraph = firstItem as Paragraph;
                    else if (firstItem is Table && (firstItem as Table).Rows[0].Cells[0].Paragraphs.Count > 0)
                        nextParagraph = (firstItem as Table).Rows[0].Cells[0].Paragraphs[0];
                }
                else if (next == null && body.Owner is StructureDocumentTag)
                {
                    IDocumentObject following = body.Owner.NextSibling;
                    if (following is Paragraph)
                        nextParagraph = following as Paragraph;
                    else if (following is Table && (following as Table).Rows[0].Cells[0].Paragraphs.Count > 0)
                        nextParagraph = (following as Table).Rows[0].Cells[0].Paragraphs[0];
                }
                else if (next == null && body.Owner is Section && body.Owner.NextSibling is Section)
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
            }
            if (nextParagraph != null)
            {
                nextPageBreakBefore = nextParagraph.Format.PageBreakBefore;
                // When the next paragraph already starts with a page break, the section break
                // after is dropped so that the two do not both break. hasSectionBreak stays true
                // and still counts toward HasBreakAfter.
                if (hasSectionBreak && nextPageBreakBefore)
                    this.SetHasSectionBreakAfter(false);
            }
        }
        this.SetPageBreakAfter(this.currentParagraph.Format.PageBreakAfter);
        this.SetNextPageBreakBefore(nextPageBreakBefore);
        // HasBreakAfter combines every source of a break, so it stays true even when the
        // section-break-after flag was cleared above.
        this.SetHasBreakAfter(this.GetPageBreakAfter() || nextPageBreakBefore || this.currentParagraph.Format.IsColumnBreakAfter || hasSectionBreak);
    }
    /// <summary>
    /// Sets padding from indents and paragraph spacing, collapses the spacing between adjacent
    /// paragraphs, applies cell and contextual-spacing rules, and copies keep, widow, line-spacing
    /// and alignment settings.
    /// </summary>
    private void InitializeFormat()
    {
        ParagraphFormat format = this.currentParagraph.Format;
        // Left padding comes from LeftIndent only when the paragraph sets key 1160 or belongs to a
        // list; otherwise it is 0, leaving list paragraphs to InitializeList.
        if (format.HasValue(1160) || !this.currentParagraph.ListFormat.IsEmptyList)
            this.GetPadding().SetLeft(format.LeftIndent);
        else
            this.GetPadding().SetLeft(0d);
        this.SetBeforeSpacing(format.BeforeSpacing);
        this.SetAfterSpacing(format.AfterSpacing);
        this.GetPadding().SetRight(format.RightIndent);
        this.GetPadding().SetTop(this.GetBeforeSpacing());
        this.GetPadding().SetBottom(this.GetAfterSpacing());
        // Auto spacing before or after replaces the explicit value with 14.5.
        if (format.IsSpacingBeforeAuto)
            this.GetPadding().SetTop(14.5);
        if (format.IsSpacingAfterAuto)
            this.GetPadding().SetBottom(14.5);

        IDocumentObject previous = this.currentParagraph.PreviousSibling;
        // The first paragraph of a body that is outside a tag and outside a cell looks back to the
        // last item of the previous section's body.
        if (previous == null && !(this.currentParagraph.Owner is SDTContent) && !this.currentParagraph.IsInCell)
        {
            Section previousSection = this.currentParagraph.GetOwnerSection().PreviousSibling as Section;
            if (previousSection != null)
                previous = previousSection.Body.ChildObjects.LastItem;
        }
        Paragraph previousParagraph;
        if (previous is StructureDocumentTag)
            previousParagraph = (previous as StructureDocumentTag).ChildObjects.LastItem as Paragraph;
        else
            previousParagraph = previous as Paragraph;
        IDocumentObject next = this.currentParagraph.NextSibling;
        Paragraph nextParagraph;
        if (next is StructureDocumentTag)
            nextParagraph = (next as StructureDocumentTag).ChildObjects.FirstItem as Paragraph;
        else
            nextParagraph = next as Paragraph;

        bool hasPrevious = previousParagraph != null;
        // Frame paragraphs do not collapse with normal text. A frame after non-frame text gets no
        // previous paragraph, and normal text after frames skips back past every frame paragraph
        // to find one.
        if (hasPrevious)
        {
            if (this.currentParagraph.Format.IsFrame && !previousParagraph.Format.IsFrame)
            {
                hasPrevious = false;
            }
            else if (!this.currentParagraph.Format.IsFrame && previousParagraph.Format.IsFrame)
            {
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
        // Adjacent paragraphs share the larger of the previous after-spacing and this
        // before-spacing, so the top padding becomes the excess. For example, before 12 and
        // previous after 18 give 0; before 24 and previous after 10 give 14. With auto spacing on
        // one side, 14.5 takes that side's value, so before 20 after an auto after gives 5.5.
        if (hasPrevious)
        {
            if (this.currentParagraph.Format.IsSpacingBeforeAuto && previousParagraph.Format.IsSpacingAfterAuto)
            {
                this.GetPadding().SetTop(0d);
            }
            else if (!this.currentParagraph.Format.IsSpacingBeforeAuto && previousParagraph.Format.IsSpacingAfterAuto)
            {
                if (14.5f >= this.currentParagraph.Format.BeforeSpacing)
                    this.GetPadding().SetTop(0d);
                else
                    this.GetPadding().SetTop(this.currentParagraph.Format.BeforeSpacing - 14.5f);
            }
            else if (this.currentParagraph.Format.IsSpacingBeforeAuto && !previousParagraph.Format.IsSpacingAfterAuto)
            {
                if (previousParagraph.Format.AfterSpacing >= 14.5f)
                    this.GetPadding().SetTop(0d);
                else
                    this.GetPadding().SetTop(14.5f - previousParagraph.Format.AfterSpacing);
            }
            else if (previousParagraph.LayoutInfo != null && (previousParagraph.LayoutInfo as ParagraphLayoutBox).GetKeepSpacing() && (previousParagraph.LayoutInfo as ParagraphLayoutBox).GetIsSpacingMerged())
            {
                this.GetPadding().SetTop(this.currentParagraph.Format.BeforeSpacing);
            }
            else if (previousParagraph.Format.AfterSpacing >= this.currentParagraph.Format.BeforeSpacing)
            {
                this.GetPadding().SetTop(0d);
            }
            else
            {
                this.GetPadding().SetTop(this.currentParagraph.Format.BeforeSpacing - previousParagraph.Format.AfterSpacing);
            }
        }
        // Consecutive list paragraphs with auto after-spacing and the same custom list style name
        // have no gap between them.
        if (nextParagraph != null && this.currentParagraph.Format.IsSpacingAfterAuto
            && this.currentParagraph.ListFormat.ListType != ListType.NoList && nextParagraph.ListFormat.ListType != ListType.NoList
            && this.currentParagraph.ListFormat.CurrentListLevel != null && nextParagraph.ListFormat.CurrentListLevel != null
            && this.currentParagraph.ListFormat.CustomStyleName == nextParagraph.ListFormat.CustomStyleName)
            this.GetPadding().SetBottom(0d);

        if (this.currentParagraph.IsInCell)
        {
            TableCell ownerTableCell = this.currentParagraph.Owner as TableCell;
            if (ownerTableCell != null)
            {
                int count = ownerTableCell.ChildObjects.Count;
                int index = ownerTableCell.ChildObjects.IndexOf(this.currentParagraph);
                // In a cell, auto before-spacing on the first paragraph and auto after-spacing on
                // the last non-list paragraph are dropped.
                if (count > 0 && index == 0 && this.currentParagraph.Format.IsSpacingBeforeAuto)
                    this.GetPadding().SetTop(0d);
                if (count > 0 && index == count - 1 && this.currentParagraph.Format.IsSpacingAfterAuto && this.currentParagraph.ListFormat.ListType == ListType.NoList)
                    this.GetPadding().SetBottom(0d);
            }
        }

        // Contextual spacing removes spacing between paragraphs of the same style; a missing
        // neighbour counts as the same style. A neighbouring table is represented by the first
        // child of its first cell.
        if (format.IsContextualSpacing)
        {
            Paragraph previousSibling = null;
            if (this.currentParagraph.PreviousSibling is Paragraph)
                previousSibling = this.currentParagraph.PreviousSibling as Paragraph;
            else if (this.currentParagraph.PreviousSibling is Table)
                previousSibling = (this.currentParagraph.PreviousSibling as Table).FirstRow.Cells[0].ChildObjects[0] as Paragraph;
            Paragraph nextSibling = null;
            if (this.currentParagraph.NextSibling is Paragraph)
                nextSibling = this.currentParagraph.NextSibling as Paragraph;
            else if (this.currentParagraph.NextSibling is Table)
                nextSibling = (this.currentParagraph.NextSibling as Table).FirstRow.Cells[0].ChildObjects[0] as Paragraph;
            bool allowSpaceInTable = this.currentParagraph.Document.Settings.GetCompatibility().IsEnabled(CompatibilityOptions.AllowSpaceOfSameStyleInTable);
            if (previousSibling == null || previousSibling.StyleName == this.currentParagraph.StyleName)
            {
                // In a cell, the AllowSpaceOfSameStyleInTable compatibility option keeps the top
                // spacing.
                if (!this.currentParagraph.IsInCell || !allowSpaceInTable)
                    this.GetPadding().SetTop(0d);
            }
            if (nextSibling == null || nextSibling.StyleName == this.currentParagraph.StyleName)
            {
                if (!this.currentParagraph.IsInCell)
                {
                    // Outside a cell, the bottom spacing is cleared only when a next sibling
                    // exists, so the last paragraph of a body keeps its after-spacing.
                    if (this.currentParagraph.NextSibling != null)
                        this.GetPadding().SetBottom(0d);
                }
                else if (!allowSpaceInTable)
                {
                    this.GetPadding().SetBottom(0d);
                }
            }
        }

        this.SetKeepLines(format.KeepLines);
        this.SetKeepWithNext(format.KeepFollow);
        this.SetWidowControl(format.IsWidowControl);
        this.SetFirstLineIndent(format.FirstLineIndent);

        this.SetLineSpacing(this.currentParagraph.Format.LineSpacing);
        this.SetLineSpacingRule(this.currentParagraph.Format.LineSpacingRule);
        this.SetTextAlignment(format.HorizontalAlignment);
        // The alignment is converted by an enum cast, which maps by numeric value; the two enums
        // must keep matching values for this to hold.
        this.SetLayoutAlignment((Spire.Layouting.HorizontalAlignment)this.GetTextAlignment());
        this.SetAutoSpaceDE(format.AutoSpaceDE);
        this.SetAutoSpaceDN(format.AutoSpaceDN);
        // Right-to-left paragraphs swap Left and Right; centred and other alignments are
        // unchanged.
        if (format.IsBidi)
        {
            if (this.GetLayoutAlignment() == Spire.Layouting.HorizontalAlignment.Left)
                this.SetLayoutAlignment(Spire.Layouting.HorizontalAlignment.Right);
            else if (this.GetLayoutAlignment() == Spire.Layouting.HorizontalAlignment.Right)
                this.SetLayoutAlignment(Spire.Layouting.HorizontalAlignment.Left);
        }

        // A section-end-mark paragraph loses its top spacing. It also loses its bottom spacing
        // when it is empty and is not the body's only child.
        if (this.currentParagraph.SectionEndMark)
        {
            this.GetPadding().SetTop(0d);
            if (this.currentParagraph.ChildObjects.Count == 0 && this.currentParagraph.OwnerTextBody.ChildObjects.Count > 1)
                this.GetPadding().SetBottom(0d);
        }
    }

    private float GetLineSpacing(Paragraph paragraph)
    {
        float linespace = 0.0f;
        switch (paragraph.Format.LineSpacingRule)
        {
            case LineSpacingRule.Multiple:
                TextMeasurer2 tF = new TextMeasurer2();
                Spacing lS = tF.GetSpacing(paragraph.BreakCharacterFormat.Font);
                linespace = (float)lS.GetTopMargin() * (paragraph.Format.LineSpacing / 12f);
                tF.Dispose();
                break;
            default:
                linespace = paragraph.Format.LineSpacing;
                break;
        }
        return linespace;
    }
}
