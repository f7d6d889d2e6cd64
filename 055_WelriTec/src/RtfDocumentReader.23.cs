/*
 * Moves parsed RTF state onto document objects: table cell and row formats, character formats,
 * shape layouts, and paragraphs placed into the current section body. ApplyCellFormat and
 * CopyRowFormat copy properties field by field and send each border side through CopyBorder, while
 * the row copy honours HasValue flags on the source. AddParagraphToBody shares reader state with
 * the rest of the class: it creates a section on first use, updates lastItemIndex and baseFormat,
 * styles the paragraph's break character through ApplyCharacterStyle, and resets currentParagraph.
 * SplitFontEntries and IsSignedDigitAt separate a token into its letters and its signed number,
 * and ParseTwipsToPoints converts twips to points.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields.Shape;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class RtfDocumentReader : IDisposable
{
    /// <summary>
    /// The cell gets a fresh Borders object before copying, so border settings already on the cell
    /// are dropped and only type, color and line width of each side come across. WidthType values
    /// not named in the switch leave Width, Scaling and WidthType untouched.
    /// </summary>
    private void ApplyCellFormat(TableCell cell, CellFormat format)
    {
        cell.CellFormat.BackColor = format.BackColor;
        cell.CellFormat.Borders = new Borders();
        CopyBorder(cell.CellFormat.Borders.Left, format.Borders.Left);
        CopyBorder(cell.CellFormat.Borders.Right, format.Borders.Right);
        CopyBorder(cell.CellFormat.Borders.Top, format.Borders.Top);
        CopyBorder(cell.CellFormat.Borders.Bottom, format.Borders.Bottom);

        switch (format.RtfCellWidthType)
        {
            case WidthType.None:
            case WidthType.Auto:
                // A positive width under a fixed layout becomes a point width; otherwise the same
                // value is kept but marked Auto. Example: Fixed layout with CellWidth 90 gives
                // Point 90, while CellWidth 0, or any non-fixed layout, gives Auto.
                if (gfx().LayoutType != LayoutType.Fixed || !(format.CellWidth > 0f))
                {
                    cell.Width = format.CellWidth;
                    cell.WidthType = FtsWidth.Auto;
                }
                else
                {
                    cell.Width = format.CellWidth;
                    cell.WidthType = FtsWidth.Point;
                }
                break;
            case WidthType.Percentage:
                // A precomputed CellScaling is used when flagged; otherwise the raw value is in
                // fiftieths of a percent, so RtfCellWidth 5000 gives Scaling 100. Width is not set
                // in this branch.
                if (format.IsRtfCellwidthCalc)
                {
                    cell.Scaling = format.CellScaling;
                }
                else
                {
                    cell.Scaling = format.RtfCellWidth / 50f;
                }
                cell.WidthType = FtsWidth.Percentage;
                break;
            case WidthType.Twip:
                // The raw value is in twips, twenty per point, so RtfCellWidth 1440 gives Width 72
                // when no computed CellWidth is flagged.
                if (format.IsRtfCellwidthCalc)
                {
                    cell.Width = format.CellWidth;
                }
                else
                {
                    cell.Width = format.RtfCellWidth / 20f;
                }
                cell.WidthType = FtsWidth.Point;
                break;
        }

        // Every remaining property is copied as is, whether or not the source set it.
        cell.CellFormat.FitText = format.FitText;
        cell.CellFormat.ForeColor = format.ForeColor;
        cell.CellFormat.IsAutoResized = format.IsAutoResized;
        cell.CellFormat.SamePaddingsAsTable = format.SamePaddingsAsTable;
        cell.CellFormat.Paddings.Bottom = format.Paddings.Bottom;
        cell.CellFormat.Paddings.Right = format.Paddings.Right;
        cell.CellFormat.Paddings.Left = format.Paddings.Left;
        cell.CellFormat.Paddings.Top = format.Paddings.Top;
        cell.CellFormat.TextDirection = format.TextDirection;
        cell.CellFormat.TextWrap = format.TextWrap;
        cell.CellFormat.VerticalAlignment = format.VerticalAlignment;
        cell.CellFormat.VerticalMerge = format.VerticalMerge;
        cell.CellFormat.HorizontalMerge = format.HorizontalMerge;
        cell.CellFormat.TextureStyle = format.TextureStyle;
        cell.CellFormat.Cellx = format.Cellx;
    }

    /// <summary>
    /// The target is the row's own RowFormat, changed in place.
    /// </summary>
    private void ApplyRowFormat(TableRow row, RowFormat format)
    {
        CopyRowFormat(row.RowFormat, format);
    }

    /// <summary>
    /// Properties guarded by HasValue are copied only when the source recorded them, so the target
    /// keeps its value otherwise. HasCellSpacing, LayoutType, WrapTextAround, all positioning
    /// fields, paddings, the six borders and both grid widths are copied on every call.
    /// </summary>
    private void CopyRowFormat(RowFormat target, RowFormat source)
    {
        if (source.HasValue(103))
        {
            target.IsAutoResized = source.IsAutoResized;
        }
        if (source.HasValue(108))
        {
            target.BackColor = source.BackColor;
        }
        if (source.HasValue(4380))
        {
            target.Bidi = source.Bidi;
        }
        if (source.HasValue(4290))
        {
            target.CellSpacing = source.CellSpacing;
        }
        target.HasCellSpacing = source.HasCellSpacing;
        if (source.HasValue(4010))
        {
            target.HorizontalAlignment = source.HorizontalAlignment;
        }
        if (source.HasValue(4120))
        {
            target.Height = source.Height;
        }
        if (source.HasValue(103))
        {
            target.IsAutoResized = source.IsAutoResized;
        }
        if (source.HasValue(4360))
        {
            target.IsBreakAcrossPages = source.IsBreakAcrossPages;
        }
        target.LayoutType = source.LayoutType;
        // Key 4340 gates both LeftIndent here and RowIndent below, so the two are copied together
        // or not at all.
        if (source.HasValue(4340))
        {
            target.LeftIndent = source.LeftIndent;
        }
        if (source.HasValue(110))
        {
            target.TextureStyle = source.TextureStyle;
        }
        target.WrapTextAround = source.WrapTextAround;
        if (source.HasValue(4340))
        {
            target.RowIndent = source.RowIndent;
        }

        target.Positioning.TableOverlap = source.Positioning.TableOverlap;
        target.Positioning.DistanceFromBottom = source.Positioning.DistanceFromBottom;
        target.Positioning.DistanceFromLeft = source.Positioning.DistanceFromLeft;
        target.Positioning.DistanceFromRight = source.Positioning.DistanceFromRight;
        target.Positioning.DistanceFromTop = source.Positioning.DistanceFromTop;
        target.Positioning.HorizPositionAbs = source.Positioning.HorizPositionAbs;
        target.Positioning.HorizPosition = source.Positioning.HorizPosition;
        target.Positioning.HorizRelationTo = source.Positioning.HorizRelationTo;
        target.Positioning.VertPositionAbs = source.Positioning.VertPositionAbs;
        target.Positioning.VertPosition = source.Positioning.VertPosition;
        target.Positioning.VertRelationTo = source.Positioning.VertRelationTo;
        target.LayoutType = source.LayoutType;
        // Paddings go through ImportContainer, and borders land in the target's existing Border
        // objects rather than replacing them as ApplyCellFormat does.
        target.Paddings.ImportContainer(source.Paddings);
        CopyBorder(target.Borders.Left, source.Borders.Left);
        CopyBorder(target.Borders.Right, source.Borders.Right);
        CopyBorder(target.Borders.Top, source.Borders.Top);
        CopyBorder(target.Borders.Bottom, source.Borders.Bottom);
        CopyBorder(target.Borders.Horizontal, source.Borders.Horizontal);
        CopyBorder(target.Borders.Vertical, source.Borders.Vertical);
        target.GridAfterWidth = source.GridAfterWidth;
        target.GridBeforeWidth = source.GridBeforeWidth;
    }

    /// <summary>
    /// Copies only type, color and line width into an existing Border; both borders must be
    /// non-null, and any other settings on the target stay as they were.
    /// </summary>
    private void CopyBorder(Border target, Border source)
    {
        target.BorderType = source.BorderType;
        target.Color = source.Color;
        target.LineWidth = source.LineWidth;
    }

    private void AddParagraphToBody(IParagraph paragraph)
    {
        // Each stored entry becomes a tab stop on the paragraph, added only when Tabs.ᜀ with the
        // same three values returns false.
        if (fontTable.Count > 0)
        {
            foreach (KeyValuePair<int, TabStopInfo> entry in fontTable)
            {
                if (!paragraph.Format.Tabs.ᜀ(entry.Value.ᜀ(), entry.Value.ᜂ(), entry.Value.ᜁ()))
                {
                    paragraph.Format.Tabs.AddTab(entry.Value.ᜀ(), entry.Value.ᜂ(), entry.Value.ᜁ());
                }
            }
        }

        // The first paragraph with no section creates one with equal column widths; the body must
        // come from that section before anything is added.
        if (currentSection == null)
        {
            currentSection = document.AddSection();
            currentSection.PageSetup.EqualColumnWidth = true;
            currentBody = currentSection.Body;
        }

        // Falls back to the current section's body when a section exists but no body has been
        // chosen.
        if (currentBody == null)
        {
            currentBody = currentSection.Body;
        }

        // After placement the paragraph's format becomes baseFormat, lastItemIndex catches up with
        // itemIndex, the break character takes the current characterStyle, and currentParagraph is
        // reset to null.
        currentBody.Items.Add(paragraph);
        lastItemIndex = itemIndex;
        baseFormat = paragraph.Format;
        ApplyCharacterStyle(paragraph.BreakCharacterFormat, characterStyle);
        currentParagraph = null;
    }

    private void AddSection(ISection section)
    {
        // currentBody is read from document.LastSection after the add, so later paragraphs go to
        // whichever section is last.
        document.ChildObjects.Add(section);
        currentBody = document.LastSection.Body;
    }

    /// <summary>
    /// Twenty twips make a point and dividing by 20f keeps fractions: "360" gives 18, "30" gives
    /// 1.5. Convert.ToInt32 throws FormatException on non-numeric text and returns 0 for null.
    /// </summary>
    private float ParseTwipsToPoints(string value)
    {
        int twips = Convert.ToInt32(value);
        float points = Convert.ToSingle(twips / 20f);
        return points;
    }

    /// <summary>
    /// Index 0 collects non-numeric characters and index 1 collects digits plus any minus sign
    /// directly before a digit, each in original order. Example: "f-12ab" gives "fab" and "-12";
    /// "a1b-2" gives "ab" and "1-2"; in "a-b" the '-' stays in part 0. A part with no matching
    /// characters stays null, so empty input returns two nulls.
    /// </summary>
    private string[] SplitFontEntries(string value)
    {
        string[] parts = new string[2];
        for (int index = 0; index < value.Length; index++)
        {
            char current = value[index];
            if (char.IsDigit(current) || IsSignedDigitAt(value, index))
            {
                parts[1] = string.Concat((object)parts[1], (object)current);
            }
            else
            {
                parts[0] = string.Concat((object)parts[0], (object)current);
            }
        }
        return parts;
    }

    /// <summary>
    /// True only for '-' with a digit right after it; the length check keeps value[index + 1]
    /// inside the string, so a trailing '-' returns false.
    /// </summary>
    private bool IsSignedDigitAt(string value, int index)
    {
        char current = value[index];
        if (current != '-')
        {
            return false;
        }
        if (index >= value.Length - 1)
        {
            return false;
        }
        return char.IsDigit(value[index + 1]);
    }

    private void ApplyBreakCharacterFormat(IParagraph paragraph)
    {
        // Clearing first means nothing from an earlier style remains; after that only properties
        // the current characterStyle holds are set: positive size, non-empty font name, flags that
        // are set or True. FontName must be non-null because Length is read directly.
        paragraph.BreakCharacterFormat.ClearFormatting();
        if (characterStyle.FontSize > 0f)
        {
            paragraph.BreakCharacterFormat.FontSize = characterStyle.FontSize;
        }
        if (characterStyle.Strikethrough)
        {
            paragraph.BreakCharacterFormat.TextColor = sprẤ.ConvertToColor(characterStyle.ForeColor);
        }
        if (characterStyle.FontName.Length > 0)
        {
            paragraph.BreakCharacterFormat.FontName = characterStyle.FontName;
        }
        if (characterStyle.HasKerning == ThreeState.True)
        {
            paragraph.BreakCharacterFormat.Bold = true;
        }
        if (characterStyle.HasSpacing == ThreeState.True)
        {
            paragraph.BreakCharacterFormat.Italic = true;
        }
        if (characterStyle.HasPosition == ThreeState.True)
        {
            paragraph.BreakCharacterFormat.UnderlineStyle = UnderlineStyle.Single;
        }
        if (characterStyle.SmallCaps)
        {
            paragraph.BreakCharacterFormat.HighlightColor = sprẤ.ConvertToColor(characterStyle.BackColor);
        }
    }

    private void ApplyCharacterStyle(CharacterFormat format, CharFormatState style)
    {
        // Every ColumnCollection.b call below takes this same key.
        int key = 18;

        // Size applies only when positive; HasShading True also copies it into FontSizeBidi, and
        // the same flag picks LocaleIdBi over LocaleIdASCII and sets Bidi further down.
        if (style.FontSize > 0f)
        {
            format.FontSize = style.FontSize;
            if (style.HasShading == ThreeState.True)
            {
                format.FontSizeBidi = style.FontSize;
            }
        }

        if (style.Strikethrough)
        {
            format.TextColor = sprẤ.ConvertToColor(style.ForeColor);
        }

        if (style.SmallCaps)
        {
            format.HighlightColor = sprẤ.ConvertToColor(style.BackColor);
            format.TextBackgroundColor = sprẤ.ConvertToColor(style.BackColor);
        }

        if (!string.IsNullOrEmpty(style.FontName))
        {
            // When the name holds both marker strings, '(' becomes a separator and the second
            // marker is removed, so the first piece is the font name and the second goes to
            // GetLcid. If splitting leaves one piece, the full original name is kept.
            if (style.FontName.Contains(ColumnCollection.b("⸅", key)) && style.FontName.Contains(ColumnCollection.b("⼅", key)))
            {
                string names = style.FontName.Replace('(', '|').Replace(ColumnCollection.b("⼅", key), string.Empty);
                string[] parts = names.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length > 1)
                {
                    format.FontName = parts[0].Trim();
                    if (style.HasShading == ThreeState.True)
                    {
                        format.LocaleIdBi = GetLcid(parts[1].Trim());
                    }
                    else
                    {
                        format.LocaleIdASCII = GetLcid(parts[1].Trim());
                    }
                }
                else
                {
                    format.FontName = style.FontName;
                }
            }
            else
            {
                format.FontName = style.FontName;
            }

            // Italic set here can be overwritten below when HasSpacing is known, because that
            // check runs later.
            if (style.FontName == ColumnCollection.b("䬅朇搉挋稍椏我焓㘕嬗甙減洝䤟吡䔣", key)
                || style.FontName == ColumnCollection.b("䐅稇缉缋昍』䄑眓搕焗標栛㸝洟瘡", key))
            {
                format.Italic = true;
            }
        }

        // int.MinValue marks the value as unset; otherwise it goes to the Bi or ASCII locale slot,
        // chosen by HasShading.
        if (style.CharacterSpacing != int.MinValue)
        {
            if (style.HasShading == ThreeState.True)
            {
                format.LocaleIdBi = (short)style.CharacterSpacing;
            }
            else
            {
                format.LocaleIdASCII = (short)style.CharacterSpacing;
            }
        }

        // Unknown leaves the target as it is; True or False overwrites it. The HasSpacing,
        // HasHighlight and HasShading checks below follow the same rule.
        if (style.HasKerning != ThreeState.Unknown)
        {
            format.Bold = style.HasKerning == ThreeState.True;
        }

        if (style.HasSpacing != ThreeState.Unknown)
        {
            format.Italic = style.HasSpacing == ThreeState.True;
        }

        // Unlike the three-state checks around it, any value other than True clears underline,
        // Unknown included. With HasPosition True and no underline kind given, Single is used.
        if (style.HasPosition == ThreeState.True)
        {
            if (style.Underline == UnderlineStyle.None)
            {
                format.UnderlineStyle = UnderlineStyle.Single;
            }
            else
            {
                format.UnderlineStyle = style.Underline;
            }
        }
        else
        {
            format.UnderlineStyle = UnderlineStyle.None;
        }

        if (style.HasHighlight != ThreeState.Unknown)
        {
            format.IsStrikeout = style.HasHighlight == ThreeState.True;
        }

        if (style.HasShading != ThreeState.Unknown)
        {
            format.Bidi = style.HasShading == ThreeState.True;
        }

        if (style.Caps != format.IsShadow)
        {
            format.IsShadow = style.Caps;
        }

        // Checked against the target's current value, so Hidden is written only when it differs.
        if (style.Shadow != format.Hidden)
        {
            format.Hidden = style.Shadow;
        }

        if (style.Script != SubSuperScript.None)
        {
            format.SubSuperScript = style.Script;
        }

        // float.MaxValue marks both of these as unset.
        if (style.MinWidth != float.MaxValue)
        {
            format.CharacterSpacing = style.MinWidth;
        }

        if (style.MaxWidth != float.MaxValue)
        {
            format.Position = style.MaxWidth;
        }

        // TextScale is overwritten on every call, with no unset check.
        format.TextScale = style.Percentage;
    }

    /// <summary>
    /// When frameOffset is set, the shape's Top and Left are divided by 20 and Left is also shifted
    /// by frameOffset.Left: Left 1440 with frameOffset.Left 10 gives 82. Without frameOffset both
    /// are used unchanged.
    /// </summary>
    private void CopyShapePosition(ShapeBase shape, ShapeLayout layout)
    {
        layout.SetWidth((float)shape.Width);
        layout.SetLeft((float)shape.Height);
        layout.SetTop(100f);
        layout.SetHeight(100f);
        layout.VerticalAnchor = ToVerticalOrigin(shape.RelativeVerticalPosition);
        layout.HorizontalAnchor = ToHorizontalOrigin(shape.RelativeHorizontalPosition);
        layout.HorizontalAlign = shape.HorizontalAlignment;
        layout.VerticalAlign = shape.VerticalAlignment;
        layout.DistanceRight = frameOffset != null ? (float)(shape.Top / 20d) : (float)shape.Top;
        layout.DistanceLeft = frameOffset != null ? (float)(shape.Left / 20d + frameOffset.Left) : (float)shape.Left;
        layout.WrappingStyle = shape.WrapType;
        layout.WrappingType = shape.WrapSide;
        layout.Ticks = shape.ZOrder;
    }
}
