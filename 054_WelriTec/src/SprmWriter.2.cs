using System;
using Border = WelriTec.Formatting.Border;
using Borders = WelriTec.Documents.Borders;
using BorderStyle = WelriTec.Documents.BorderStyle;
using Color = System.Drawing.Color;
using HorizontalAlignment = WelriTec.Documents.HorizontalAlignment;
using LineSpacingRule = WelriTec.LineSpacingRule;
using Paragraph = WelriTec.Documents.Paragraph;
using ParagraphFormat = WelriTec.Formatting.ParagraphFormat;
using ParagraphJustify = WelriTec.Core.Biff_Records.ParagraphJustify;
using Tab = WelriTec.Tab;
using TabCollection = WelriTec.Collections.TabCollection;
using Table = WelriTec.Table;
using TableCell = WelriTec.TableCell;
using TableRow = WelriTec.TableRow;
using TableRowHeightType = WelriTec.Documents.TableRowHeightType;
using TextAlignment = WelriTec.Documents.TextAlignment;

internal partial class SprmWriter
{
    #region Border writing methods

    /// <summary>
    /// Reads the border record into the specified border.
    /// </summary>
    /// <param name="borderFormat">Contains the border record</param>
    /// <param name="border">Receives the values of the record</param>
    internal static void ReadBorder(BorderRecord borderFormat, Border border)
    {
        border.BorderType = (BorderStyle)borderFormat.GetBorderType();
        border.Color = borderFormat.GetColor();
        border.Shadow = borderFormat.GetShadow();

        // A short-form record has no line width or space, so those two border values keep whatever
        // they held before this call.
#if WELRITEC_UNSETTLED_ISSHORTFORM // BorderRecord.IsShortForm held nowhere; the built BorderRecord holds width and space in both its forms
        if (borderFormat.IsShortForm())
            return;
#endif

        // Line width is stored in eighths of a point, so the value is divided by 8 here and
        // multiplied by 8 in WriteBorder; a stored 12 becomes 1.5 pt.
        border.LineWidth = borderFormat.GetLineWidth() / 8f;
        border.Space = borderFormat.GetSpace();
    }

    /// <summary>
    /// Writes a border to a border record.
    /// </summary>
    /// <param name="borderFormat">Border record</param>
    /// <param name="border">Border structure</param>
    internal static void WriteBorder(BorderRecord borderFormat, Border border)
    {
        if (!border.IsDefault)
        {
            // Both a palette index and a full color are written so that readers of either form
            // find a color; ToIco picks the palette entry for the color.
            borderFormat.SetColorIndex((byte)BinaryRecord2.FindColorIndex(border.Color));
            borderFormat.SetColor(border.Color);
            borderFormat.SetBorderType((byte)border.BorderType);
            // The width is rounded to eighths of a point and cast to a byte, so 1.5 pt is written
            // as 12, and widths above 31.875 pt (255 / 8) do not fit in the byte.
            borderFormat.SetLineWidth((byte)Math.Round(border.LineWidth * 8f));
            borderFormat.SetSpace((byte)Math.Round(border.Space));
            borderFormat.SetShadow(border.Shadow);
        }
        else
        {
            borderFormat.SetColorIndex(0x0);
            borderFormat.SetColor(Color.Empty);
            borderFormat.SetBorderType(0x0);
            borderFormat.SetLineWidth(0x0);
            borderFormat.SetSpace(0x0);
            borderFormat.SetShadow(false);
        }
    }
    #endregion

    #region TabCollection methods

    /// <summary>
    /// Adds the tab stops and the cleared tab positions of the operand to the tab collection.
    /// </summary>
    internal static void WriteTabs(SprmOperand operand, TabCollection tabCollection)
    {
        TabStopSettings settings;
        for (int i = 0; i < operand.TabCount(); i++)
        {
            settings = operand.TabSettings()[i];
            // A missing settings entry is treated as all-zero settings, so the tab still gets its
            // position.
            if (settings == null)
            {
                settings = new TabStopSettings(0);
            }

            Tab newTab = tabCollection.AddTab();
            // Tab positions are stored in twentieths of a point; a stored 1440 becomes a 72 pt tab
            // stop.
            newTab.Position = operand.TabPositions()[i] / 20f;
            newTab.Justification = settings.GetJustification();
            newTab.TabLeader = settings.GetLeader();
        }

        // Each cleared position becomes its own Tab whose only set value is DeletePosition, and
        // its Position is not converted from twentieths.
        if (operand.DeletedPositions() != null)
        {
            for (int j = 0; j < operand.DeletedPositions().Length; j++)
            {
                Tab tab = tabCollection.AddTab();
                tab.DeletePosition = operand.DeletedPositions()[j];
            }
        }
    }

    /// <summary>
    /// Builds the tab operand from the tab collection.
    /// </summary>
    private static void BuildTabOperand(TabCollection tabCollection, ParagraphProperties2 properties)
    {
        bool hasDeletedTabs = false;
        int tabCount = 0;
        int deletedIndex = 0;
        int tabIndex = 0;

        for (int i = 0; i < tabCollection.Count; i++)
        {
            // A DeletePosition of zero marks a real tab stop; any other value marks a cleared
            // position, so a position cleared at exactly zero cannot be told apart from a tab
            // stop.
            if (tabCollection[i].DeletePosition == 0f)
            {
                tabCount++;
            }
        }

        // The operand counts tab stops in a byte, so the collection is expected to hold no more
        // than 255 tab stops.
        SprmOperand operand = new SprmOperand((byte)tabCount);
        // The cleared-positions array is sized from the total count minus the tab stops; the cast
        // to byte applies only to Count, so collections of more than 255 entries give a wrong
        // size.
        short[] deletedPositions = new short[(byte)tabCollection.Count - tabCount];
        int count = tabCollection.Count;

        for (int i = 0; i < count; i++)
        {
            Tab tab = tabCollection[i];
            if (tab.DeletePosition != 0f)
            {
                hasDeletedTabs = true;
                // DeletePosition is written without scaling, in the same units that WriteTabs
                // reads it back in.
                deletedPositions[deletedIndex] = (short)tab.DeletePosition;
                deletedIndex++;
            }
            else if (tabCount > 0)
            {
                // Points are converted to twentieths and rounded; a 36 pt tab is stored as 720.
                operand.TabPositions()[tabIndex] = (short)Math.Round(tab.Position * 20f);
                operand.TabSettings()[tabIndex] = new TabStopSettings(tab.Justification, tab.TabLeader);
                tabIndex++;
            }
        }

        // Cleared positions are only attached when at least one exists, so an operand with no
        // cleared positions has no deleted-positions array.
        if (hasDeletedTabs)
        {
            operand.SetDeletedPositions(deletedPositions);
        }

        properties.TableBorders = operand;
    }
    #endregion

    /// <summary>
    /// Returns the given borders, or the borders of the paragraph format if none are given.
    /// </summary>
    /// <param name="optionalBorders">The borders to use first</param>
    /// <param name="paragraphFormat">The paragraph formatting object</param>
    /// <returns>The borders to use</returns>
    static Borders GetFirstValidBorder(Borders optionalBorders, ParagraphFormat paragraphFormat)
    {
        // A null argument falls back to the borders of the paragraph format; a non-null argument
        // is returned as it is.
        if (optionalBorders == null)
        {
            optionalBorders = paragraphFormat.Borders;
        }
        return optionalBorders;
    }

    /// <summary>
    /// Applies the sprm properties to the ParagraphFormat.
    /// </summary>
    public static void WriteParagraphFormat(ParagraphProperties2 properties, ParagraphFormat paragraphFormat)
    {
        // The format keeps a reference to the record's sprm collection, so later changes through
        // either one may be seen by the other.
        paragraphFormat.Sprms = properties.Sprms;

        // The row alignment decides the paragraph alignment only when sprm 9281 is present and
        // CantSplitRow is set; without 9313 the paragraph alignment is copied directly.
        if (properties.Sprms.HasEntry(9281) && properties.CantSplitRow)
        {
            if (!properties.Sprms.HasEntry(9313))
            {
                paragraphFormat.ParaProps.Alignment(properties.Alignment);
            }
            else if (properties.RowAlignment != 0 && properties.RowAlignment != ParagraphJustify.Right)
            {
                // A non-zero row alignment other than Right is copied as it is.
                paragraphFormat.ParaProps.Alignment(properties.RowAlignment);
            }
            else
            {
                // A zero row alignment (Left) or Right is stored mirrored, so it is swapped back
                // here; other values cannot reach this branch.
                switch (properties.RowAlignment)
                {
                    case ParagraphJustify.Left:
                        paragraphFormat.ParaProps.Alignment(ParagraphJustify.Right);
                        break;
                    case ParagraphJustify.Right:
                        paragraphFormat.ParaProps.Alignment(ParagraphJustify.Left);
                        break;
                }
            }
        }

        // With no texture, only a back color that is not empty is copied, so an empty record color
        // never clears the existing back color.
        if (properties.Shading.GetTexture() == 0)
        {
            Color backColor = properties.Shading.GetBackColor();
            if (!backColor.IsEmpty)
            {
                paragraphFormat.BackColor = properties.Shading.GetBackColor();
            }
        }

        // With a texture, all three shading values are copied, including empty colors.
        if (properties.Shading.GetTexture() != 0)
        {
            paragraphFormat.TextureStyle = properties.Shading.GetTexture();
            paragraphFormat.ForeColor = properties.Shading.GetForeColor();
            paragraphFormat.BackColor = properties.Shading.GetBackColor();
        }

        // A TableCellMargin of 4 is skipped and leaves TextAlignment unchanged; any other value is
        // cast to TextAlignment.
        if (properties.TableCellMargin != 4)
        {
            paragraphFormat.TextAlignment = (TextAlignment)properties.TableCellMargin;
        }
    }

    /// <summary>
    /// Swaps left and right justification.
    /// </summary>
    internal static ParagraphJustify MirrorJustify(ParagraphJustify justify)
    {
        switch (justify)
        {
            case ParagraphJustify.Left:
                return ParagraphJustify.Right;
            case ParagraphJustify.Right:
                return ParagraphJustify.Left;
            default:
                return justify;
        }
    }

    /// <summary>
    /// Alignments that are not listed, including Left, map to Left.
    /// </summary>
    private static ParagraphJustify ToParagraphJustify(HorizontalAlignment alignment)
    {
        switch (alignment)
        {
            case HorizontalAlignment.Center:
                return ParagraphJustify.Center;
            case HorizontalAlignment.Right:
                return ParagraphJustify.Right;
            case HorizontalAlignment.Justify:
                return ParagraphJustify.LeftAndRight;
            case HorizontalAlignment.Distribute:
                return ParagraphJustify.Distribute;
            default:
                return ParagraphJustify.Left;
        }
    }

    /// <summary>
    /// Applies the ParagraphFormat properties to the sprm properties, taking the
    /// paragraph, its style and an enclosing table style into account.
    /// </summary>
    public static void WriteParagraphProperties(ParagraphProperties2 properties, ParagraphFormat paragraphFormat, Paragraph paragraph)
    {
        if (paragraphFormat.Sprms == null)
        {
            paragraphFormat.Sprms = new PropertyCollection();
        }

        // Sprm 25703 is removed from the format before copying, so it is never passed on to the
        // properties.
        paragraphFormat.Sprms.RemoveById(25703);
        bool inNestedTable = false;
        int sprmsCount = paragraphFormat.Sprms.Count;

        for (int i = 0; i < sprmsCount; i++)
        {
            WordSprm sprm = paragraphFormat.Sprms.GetAt(i);
            // A sprm is added when the properties do not already hold its id, or always when 50751
            // or 50799 is present, so duplicates can occur in that case.
            if (!properties.ContainsSprm(sprm.GetRawValue())
                || properties.ContainsSprm(50751)
                || properties.ContainsSprm(50799))
            {
                properties.Sprms.ToList().Add(sprm);
            }
        }

        // Owner.Owner.Owner is the table of the cell; one more Owner being a TableCell means that
        // table is nested inside another cell.
        if (paragraph != null && paragraph.IsInCell && paragraph.Owner.Owner.Owner is Table)
        {
            inNestedTable = paragraph.Owner.Owner.Owner.Owner is TableCell;
        }

        // The row alignment comes from the first place that sets 9219 or 9313: the format itself,
        // then the paragraph's format, then its style, and finally the format's alignment.
        if (properties.HasCellSpacing && paragraph != null && !paragraphFormat.IsBidi
            && !properties.Sprms.HasEntry(9313))
        {
            if (paragraphFormat.ParaProps.Sprms().HasEntry(9219))
            {
                properties.RowAlignment = paragraphFormat.ParaProps.Alignment();
            }
            else if (paragraphFormat.ParaProps.Sprms().HasEntry(9313))
            {
                properties.RowAlignment = paragraphFormat.ParaProps.RowAlignment();
            }
            else if (paragraph.Format.Sprms.HasEntry(9219))
            {
                properties.RowAlignment = paragraph.Format.ParaProps.Alignment();
            }
            else if (paragraph.Format.Sprms.HasEntry(9313))
            {
                properties.RowAlignment = paragraph.Format.ParaProps.RowAlignment();
            }
            else if (paragraph.ParaStyle != null && paragraph.ParaStyle.ParagraphFormat.Sprms.HasEntry(9219))
            {
                properties.RowAlignment = paragraph.ParaStyle.ParagraphFormat.ParaProps.Alignment();
            }
            else if (paragraph.ParaStyle != null && paragraph.ParaStyle.ParagraphFormat.Sprms.HasEntry(9313))
            {
                properties.RowAlignment = paragraph.ParaStyle.ParagraphFormat.ParaProps.RowAlignment();
            }
            else
            {
                properties.RowAlignment = paragraphFormat.ParaProps.Alignment();
            }
        }

        // When both 9219 and 9313 are present for a paragraph that is not right-to-left, 9313 is
        // dropped and 9219 alone remains.
        if (!paragraphFormat.IsBidi && properties.HasCellSpacing && paragraph != null
            && properties.Sprms.HasEntry(9219) && properties.Sprms.HasEntry(9313))
        {
            properties.Sprms.RemoveById(9313);
        }

        if (paragraph != null || (paragraphFormat.IsBidi && paragraphFormat.Sprms.HasEntry(9281)))
        {
            switch (paragraphFormat.HorizontalAlignment)
            {
                case HorizontalAlignment.Left:
                    // For right-to-left paragraphs the row alignment is the mirror of the
                    // paragraph alignment.
                    if (paragraphFormat.IsBidi)
                    {
                        properties.Alignment = ParagraphJustify.Left;
                        properties.RowAlignment = ParagraphJustify.Right;
                    }
                    else
                    {
                        // CantSplitRow is cleared only outside nested tables, so a nested table
                        // keeps the value it already had.
                        if (!inNestedTable)
                        {
                            properties.CantSplitRow = false;
                        }
                        properties.Alignment = ParagraphJustify.Left;
                        properties.RowAlignment = ParagraphJustify.Left;
                    }
                    break;
                case HorizontalAlignment.Right:
                    if (paragraphFormat.IsBidi)
                    {
                        properties.Alignment = ParagraphJustify.Right;
                        properties.RowAlignment = ParagraphJustify.Left;
                    }
                    else
                    {
                        if (!inNestedTable)
                        {
                            properties.CantSplitRow = false;
                        }
                        properties.Alignment = ParagraphJustify.Right;
                        properties.RowAlignment = ParagraphJustify.Right;
                    }
                    break;
                default:
                    properties.RowAlignment = ToParagraphJustify(paragraphFormat.HorizontalAlignment);
                    // For the other alignments, CantSplitRow is kept when the format holds 9281,
                    // the paragraph is right-to-left, or the table is nested.
                    if (!paragraphFormat.ParaProps.Sprms().HasEntry(9281) && !paragraphFormat.IsBidi && !inNestedTable)
                    {
                        properties.CantSplitRow = false;
                    }
                    break;
            }

            // For a right-to-left format that holds 9281, 9219 is removed so that the alignment
            // comes from the row values.
            if (paragraphFormat.ParaProps.Sprms().HasEntry(9281) && paragraphFormat.IsBidi
                && properties.Sprms.HasEntry(9219))
            {
                properties.Sprms.RemoveById(9219);
            }
        }
        else
        {
            // Without a paragraph, each paired value is filled from its partner only when the
            // partner is still zero, so values already set are not overwritten.
            if (properties.SpaceAfter != 0 && properties.CellSpacing == 0)
            {
                properties.CellSpacing = properties.SpaceAfter;
            }

            if (properties.SpaceBefore != 0 && properties.RowIndent == 0)
            {
                properties.RowIndent = properties.SpaceBefore;
            }

            if (properties.LineSpacing != 0 && properties.ColumnWidth == 0)
            {
                properties.ColumnWidth = properties.LineSpacing;
            }
        }

        Table table = paragraph != null && paragraph.IsInCell ? paragraph.Owner.Owner.Owner as Table : null;
        if (table != null && table.TableStyle != null)
        {
            TableStyle2 tableStyle = table.TableStyle;

            // The table style fills in after spacing (9), before spacing (8) and line spacing (52)
            // only when the paragraph format does not set them itself.
            if (!paragraphFormat.HasValue(9) && tableStyle.GetParagraphFormat().HasValue(9))
            {
                WriteParagraphSprm(9, tableStyle.GetParagraphFormat().AfterSpacing, properties, tableStyle.GetParagraphFormat());
            }

            if (!paragraphFormat.HasValue(8) && tableStyle.GetParagraphFormat().HasValue(8))
            {
                WriteParagraphSprm(8, tableStyle.GetParagraphFormat().BeforeSpacing, properties, tableStyle.GetParagraphFormat());
            }

            if (!paragraphFormat.HasValue(52) && tableStyle.GetParagraphFormat().HasValue(52))
            {
                WriteParagraphSprm(52, tableStyle.GetParagraphFormat().LineSpacing, properties, tableStyle.GetParagraphFormat());
            }
        }
    }

    /// <summary>
    /// Applies the TableRow properties to the sprm properties.
    /// </summary>
    public static void WriteRowProperties(ParagraphProperties2 properties, TableRow row)
    {
        // Row data is parsed only when it has between 1 and 399 bytes; otherwise it is ignored.
        if (row.RowFormat.Sprms != null && row.RowFormat.Sprms.ToBytesLength() < 400 && row.RowFormat.Sprms.ToBytesLength() > 0)
        {
            PropertyCollection rowSprms = row.RowFormat.Sprms.Clone();
            int total = rowSprms.Count;
            for (int i = 0; i < total; i++)
            {
                if (!properties.ContainsSprm(rowSprms.GetAt(i).GetRawValue())
                    || properties.ContainsSprm(50751)
                    || properties.ContainsSprm(50799))
                {
                    properties.Sprms.ToList().Add(rowSprms.GetAt(i));
                }
            }
        }

        if (row.Height != 0f)
        {
            // The height is stored in twentieths of a point; a negative value means an exact
            // height, so 15 pt Exactly becomes -300.
            short height = (short)Math.Round(row.Height * 20f);
            if (height < 0)
            {
                // A negative height with height type 0 is made positive.
                if (row.HeightType == 0)
                {
                    height *= -1;
                }
            }
            else if (height > 0 && row.HeightType == TableRowHeightType.Exactly)
            {
                height *= -1;
            }
            // The signed value is stored as its unsigned bit pattern, so -300 is stored as 65236.
            properties.Spacing = (ushort)height;
        }

        // A horizontal alignment of 0 is not written, so the default is left to the record.
        if (row.RowFormat.HorizontalAlignment != 0)
        {
            properties.TextAlignment = (ParagraphJustify)row.RowFormat.HorizontalAlignment;
            properties.CharacterAlignment = (ParagraphJustify)row.RowFormat.HorizontalAlignment;
        }

        if (!row.RowFormat.IsBreakAcrossPages)
        {
            properties.KeepLines = true;
            properties.PageBreakInside = true;
        }

        // The row indent is written when it is non-zero or when the left indent is zero, so a zero
        // indent is written only when there is no left indent.
        if (row.RowFormat.RowIndent != 0f || row.RowFormat.LeftIndent == 0f)
        {
            properties.OffsetValue = (short)(row.RowFormat.RowIndent * 20f);
        }
    }

    /// <summary>
    /// Writes a single paragraph format value, identified by its key, to the sprm properties.
    /// </summary>
    internal static void WriteParagraphSprm(int key, object value, ParagraphProperties2 properties, ParagraphFormat paragraphFormat)
    {
        // Keys not listed are ignored. The value must have the type each case casts it to, or the
        // cast throws.
        switch (key)
        {
            case 0:
                properties.Alignment = (ParagraphJustify)(HorizontalAlignment)value;
                properties.RowAlignment = (ParagraphJustify)(HorizontalAlignment)value;
                break;
            case 2:
                // Both paired values get the same twentieths-of-a-point value; 6 pt becomes 120.
                properties.SpaceAfter = (short)Math.Round((float)value * 20f);
                properties.CellSpacing = (short)Math.Round((float)value * 20f);
                break;
            case 3:
                properties.LineSpacing = (short)Math.Round((float)value * 20f);
                properties.ColumnWidth = (short)Math.Round((float)value * 20f);
                break;
            case 5:
                properties.SpaceBefore = (short)Math.Round((float)value * 20f);
                properties.RowIndent = (short)Math.Round((float)value * 20f);
                break;
            case 6:
                properties.KeepTogether = (bool)value;
                break;
            case 8:
                properties.LineHeight = (ushort)Math.Round((float)value * 20f);
                break;
            case 9:
                properties.HeightRuleFlags = (ushort)Math.Round((float)value * 20f);
                break;
            case 10:
                properties.WidowControl = (bool)value;
                break;
            case 11:
                properties.IsBidirectional = (bool)value;
                break;
            case 12:
                properties.PageBreakBefore = (bool)value;
                break;
            case 20:
                SetBorders(value as Borders, properties);
                break;
            case 21:
                WriteShadingColor((Color)value, key, paragraphFormat, properties);
                break;
            case 30:
                BuildTabOperand(value as TabCollection, properties);
                break;
            case 31:
                properties.CantSplitRow = (bool)value;
                break;
            case 32:
                WriteShadingColor((Color)value, key, paragraphFormat, properties);
                break;
            case 33:
                // Shading is only written when a texture is set.
                if (paragraphFormat.TextureStyle != 0)
                {
                    ApplyShading(properties, paragraphFormat.BackColor, paragraphFormat.ForeColor, paragraphFormat);
                }
                break;
            case 52:
                {
                    ByteArrayOperand lineSpacing = new ByteArrayOperand();
                    lineSpacing.SetSpacing((short)Math.Round((float)value * 20f));
                    // The rule is taken from the format while the spacing comes from the value, so
                    // both halves of the record stay filled.
                    lineSpacing.SetRule(paragraphFormat.LineSpacingRule);
                    properties.TableBorderRecord = lineSpacing;
                }
                break;
            case 53:
                {
                    ByteArrayOperand lineSpacingRule = new ByteArrayOperand();
                    // The spacing comes from the format while the rule comes from the value.
                    lineSpacingRule.SetSpacing((short)Math.Round(paragraphFormat.LineSpacing * 20f));
                    lineSpacingRule.SetRule((LineSpacingRule)value);
                    properties.TableBorderRecord = lineSpacingRule;
                }
                break;
            case 54:
                properties.TableOverlap = (byte)((bool)value ? 1 : 0);
                // Setting this flag also sets LineHeight to 100; clearing it leaves LineHeight
                // unchanged.
                if (properties.TableOverlap == 1)
                {
                    properties.LineHeight = 100;
                }
                break;
            case 55:
                properties.TableJustification = (byte)((bool)value ? 1 : 0);
                // Setting this flag also sets HeightRuleFlags to 100; clearing it leaves
                // HeightRuleFlags unchanged.
                if (properties.TableJustification == 1)
                {
                    properties.HeightRuleFlags = 100;
                }
                break;
            case 56:
                properties.CellVerticalMerge = (byte)value;
                break;
            case 65:
                properties.CellNoWrap = (bool)value;
                break;
            case 68:
                properties.CellSpacing = (short)Math.Round((float)value * 20f);
                break;
            case 69:
                properties.ColumnWidth = (short)Math.Round((float)value * 20f);
                break;
            case 70:
                properties.RowIndent = (short)Math.Round((float)value * 20f);
                break;
            case 71:
                properties.TableHeaderRow = (bool)value;
                break;
            case 78:
                properties.TableHeaderRepeat = (bool)value;
                break;
            case 80:
                properties.SuppressLineNumbers = (bool)value;
                break;
            case 81:
                properties.ContextualSpacing = (bool)value;
                break;
            case 82:
                properties.SuppressAutoHyphens = (bool)value;
                break;
            case 85:
                // Indents are scaled by 100, not 20; 1.5 becomes 150.
                properties.RightIndent = (short)Math.Round((float)value * 100f);
                break;
            case 86:
                properties.LeftIndent = (short)Math.Round((float)value * 100f);
                break;
            case 87:
                properties.FirstLineIndent = (short)Math.Round((float)value * 100f);
                break;
            case 88:
                properties.TableCellMargin = (ushort)(int)(TextAlignment)value;
                break;
            case 89:
                properties.AllowAutoFit = (bool)value;
                break;
            case 90:
                properties.MirrorIndents = (bool)value;
                break;
        }
    }

    /// <summary>
    /// Writes the shading of the paragraph format to the sprm properties.
    /// </summary>
    private static void WriteShading(ParagraphFormat paragraphFormat, ParagraphProperties2 properties)
    {
        // Each check writes the same full shading record, so the record is written once for each
        // non-empty color and once more for a set texture.
        if (paragraphFormat.BackColor != Color.Empty)
        {
            ApplyShading(properties, paragraphFormat.BackColor, paragraphFormat.ForeColor, paragraphFormat);
        }

        if (paragraphFormat.ForeColor != Color.Empty)
        {
            ApplyShading(properties, paragraphFormat.BackColor, paragraphFormat.ForeColor, paragraphFormat);
        }

        if (paragraphFormat.TextureStyle != 0)
        {
            ApplyShading(properties, paragraphFormat.BackColor, paragraphFormat.ForeColor, paragraphFormat);
        }
    }

    /// <summary>
    /// Writes a background (key 21) or foreground (key 32) shading color.
    /// </summary>
    private static void WriteShadingColor(Color color, int key, ParagraphFormat paragraphFormat, ParagraphProperties2 properties)
    {
        // An empty color writes nothing, so it cannot clear shading that was written before.
        if (color.IsEmpty)
            return;

        if (key == 21)
        {
            ApplyShading(properties, color, paragraphFormat.ForeColor, paragraphFormat);
            return;
        }

        if (key == 32)
        {
            ApplyShading(properties, paragraphFormat.BackColor, color, paragraphFormat);
        }
    }

    private static void ApplyShading(ParagraphProperties2 properties, Color backColor, Color foreColor, ParagraphFormat paragraphFormat)
    {
        // The record is built from the given colors and the format's texture and is stored in two
        // properties.
        ShadingRecord shading = new ShadingRecord();
        shading.SetBackColor(backColor);
        shading.SetForeColor(foreColor);
        shading.SetTexture(paragraphFormat.TextureStyle);
        properties.TabDefinition = shading;
        properties.Shading = shading;
    }

    /// <summary>
    /// Writes the paragraph borders to the sprm properties.
    /// </summary>
    private static void SetBorders(Borders border, ParagraphProperties2 properties)
    {
        // One BorderRecord is reused for every side; WriteBorder sets all of its fields each time,
        // so nothing carries over from one side to the next.
        BorderRecord borderFormat = new BorderRecord();
        WriteBorder(borderFormat, border.Top);
        properties.PreferredWidth = borderFormat;
        properties.ShadingFill = borderFormat;
        WriteBorder(borderFormat, border.Left);
        properties.CellPaddingValue = borderFormat;
        properties.ShadingForeground = borderFormat;
        WriteBorder(borderFormat, border.Bottom);
        properties.CellWidthValue = borderFormat;
        properties.ShadingBackground = borderFormat;
        WriteBorder(borderFormat, border.Right);
        properties.CellMarginValue = borderFormat;
        properties.ShadingPattern = borderFormat;
        // The horizontal and vertical borders are written to one property each, while the four
        // outer sides are written to two.
        WriteBorder(borderFormat, border.Horizontal);
        properties.PreferredHeight = borderFormat;
        WriteBorder(borderFormat, border.Vertical);
        properties.TableWidthValue = borderFormat;
    }
}
