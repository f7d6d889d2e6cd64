internal partial class ColumnBalancer : LayoutBase 
{
  /// <summary>
  /// Returns the height one line of the block takes. The paragraph comes from the block's owner, or
  /// from the Parent of a ChildWindow owner. With Multiple spacing, the tallest font found in the
  /// block sets a line height that is then scaled by the spacing. Any other rule uses the spacing
  /// value itself as the height. The result is finally rounded up to the section's line grid where
  /// that applies. isExactSpacing is only ever set to true, never cleared, so the caller must
  /// initialise it.
  /// </summary>
  private float MeasureContentHeight(LayoutBlock block, ref bool isExactSpacing)
  {
    WelriTec.Documents.Paragraph paragraph;
    WelriTec.Documents.Paragraph ownerParagraph;
    WelriTec.Fields.TextRange range;
    System.Drawing.Font font, candidateFont, listFont;
    WelriTec.Section section;
    float height, lineHeight, pitch, remainder;
    int breakIndex, firstRangeIndex, index, lineCount;
    height = 0;
    lineHeight = 0;
    firstRangeIndex = 0;
    font = null;
    if (block.Owner() is WelriTec.Documents.Paragraph)
    {
      paragraph = block.Owner() as WelriTec.Documents.Paragraph;
    }
    else
    {
      paragraph = (block.Owner() as ChildWindow).Parent as WelriTec.Documents.Paragraph;
    }
    // An empty paragraph that carries the section end mark takes no height at all.
    if (paragraph.ChildObjects.Count == 0 && paragraph.SectionEndMark)
    {
      return 0;
    }
    if (block.Children().Count == 1 && block.Children()[0].Owner() is WelriTec.Break)
    {
      if ((block.Children()[0].Owner() as WelriTec.Break).BreakType == WelriTec.Documents.BreakType.LineBreak)
      {
        // A line break that follows non-break content ends a line that is already measured, so its
        // block adds 0. A break at the paragraph start, or after another break, takes the break's
        // own font instead.
        breakIndex = paragraph.ChildObjects.IndexOf(block.Children()[0].Owner() as WelriTec.DocumentObject);
        if (breakIndex > 0 && !(paragraph.ChildObjects[breakIndex - 1] is WelriTec.Break))
        {
          return height;
        }
        font = eiq().GetFont((block.Children()[0].Owner() as WelriTec.Break).TextRange);
      }
    }
    if (paragraph.Format.LineSpacingRule == WelriTec.LineSpacingRule.Multiple)
    {
      // Only one child is needed here, the first that yields a text range. A nested paragraph
      // child that has children of its own ends the method with height 0, after releasing any
      // break font.
      for (index = 0; index < block.Children().Count; index++)
      {
        if (block.Children()[index].Owner() is WelriTec.Documents.Paragraph && block.Children()[index].Children().Count != 0)
        {
          if (font != null)
          {
            font.Dispose();
            font = null;
          }
          return height;
        }
        range = FindTextRange(block.Children()[index].Owner());
        if (range != null)
        {
          if (range.OwnerParagraph != null)
          {
            // Remembers which child already supplied the font, so the second loop does not compare
            // it against itself.
            firstRangeIndex = index;
            font = eiq().GetFont(range);
          }
          else
          {
            // A range with no owning paragraph takes its font from the paragraph mark's character
            // format.
            font = eiq().GetFont(paragraph.BreakCharacterFormat);
          }
          break;
        }
      }
      // Each remaining owned range competes with the current font, so the line is sized by its
      // tallest run.
      for (index = 0; index < block.Children().Count; index++)
      {
        range = FindTextRange(block.Children()[index].Owner());
        if (range == null || index == firstRangeIndex || range.OwnerParagraph == null)
        {
          continue;
        }
        candidateFont = eiq().GetFont(range);
        // The taller font wins and the shorter one is disposed, so only one font stays live.
        if (candidateFont != null && eiq().GetLineHeight(font) < eiq().GetLineHeight(candidateFont))
        {
          if (font != null) font.Dispose();
          font = candidateFont;
        }
        else if (candidateFont != null)
        {
          candidateFont.Dispose();
        }
      }
      if (block.Owner() is WelriTec.Documents.Paragraph)
      {
        ownerParagraph = block.Owner() as WelriTec.Documents.Paragraph;
        // Only a bulleted paragraph whose layout info reports it is split lets the bullet level's
        // font compete as well.
        if (ownerParagraph.ListFormat != null
          && ownerParagraph.ListFormat.ListType == WelriTec.Documents.ListType.Bulleted
          && ownerParagraph.ListFormat.CurrentListLevel != null
          && ownerParagraph.ListFormat.CurrentListLevel.CharacterFormat != null
          && ownerParagraph.ListFormat.CurrentListLevel.CharacterFormat.Font != null
          && block.Owner().GetLayoutInfo() is ParagraphLayoutInfo
          && (block.Owner().GetLayoutInfo() as ParagraphLayoutInfo).IsSplit())
        {
          listFont = eiq().GetFont(ownerParagraph.ListFormat.CurrentListLevel.CharacterFormat);
          // The list font replaces the current one only when a current font exists. Otherwise it
          // is disposed, and the paragraph-mark font below is used.
          if (font != null && eiq().GetLineHeight(font) < eiq().GetLineHeight(listFont))
          {
            font.Dispose();
            font = listFont;
          }
          else if (listFont != null)
          {
            listFont.Dispose();
          }
        }
      }
      if (font == null)
      {
        font = eiq().GetFont(paragraph.BreakCharacterFormat);
      }
      lineHeight = eiq().GetLineHeight(font);
      // The spacing is divided by 12. A LineSpacing of 18 over a line height of 14 gives 14 * 1.5
      // = 21.
      height = lineHeight * (paragraph.Format.LineSpacing / 12f);
    }
    else
    {
      if (paragraph.Format.LineSpacingRule == WelriTec.LineSpacingRule.Exactly)
      {
        isExactSpacing = true;
      }
      // The sign is dropped, so the magnitude of the spacing value becomes the height directly.
      height = System.Math.Abs(paragraph.Format.LineSpacing);
    }
    // Releases the font on every path before any return below.
    if (font != null)
    {
      font.Dispose();
      font = null;
    }
    // Exactly spacing is never snapped, and neither is a paragraph that does not snap to the grid.
    if (paragraph == null || !paragraph.Format.SnapToGrid || paragraph.Format.LineSpacingRule == WelriTec.LineSpacingRule.Exactly)
    {
      return height;
    }
    section = paragraph.GetOwnerSection();
    // Only grid types other than NoGrid and SnapToChars round the line height.
    if (section == null
      || section.PageSetup.PitchType == WelriTec.Documents.GridPitchType.NoGrid
      || section.PageSetup.PitchType == WelriTec.Documents.GridPitchType.SnapToChars)
    {
      return height;
    }
    pitch = section.PageSetup.LinePitch;
    // Grid snapping rounds the spacing-adjusted height up to a whole number of pitches: 21 over a
    // pitch of 15.6 gives 2 lines, or 31.2.
    remainder = height % pitch;
    // The cast truncates, and any remainder adds one more pitch. A height of 0 gives 0 lines and
    // returns 0.
    lineCount = ((int)(height / pitch));
    if (remainder != 0)
    {
      lineCount++;
    }
    return pitch * lineCount;
  }

  /// <summary>
  /// Accepts a text range directly, or a TextSegment whose Source is a text range. Anything else
  /// gives null.
  /// </summary>
  private WelriTec.Fields.TextRange FindTextRange(LayoutElement2 item)
  {
    if (item is WelriTec.Fields.TextRange)
    {
      return item as WelriTec.Fields.TextRange;
    }
    if (item is TextSegment)
    {
      return (item as TextSegment).Source as WelriTec.Fields.TextRange;
    }
    return null;
  }

  /// <summary>
  /// Walks up the Owner chain from the object's owner and stops at the first paragraph. The object
  /// itself is never tested, and null is returned once the top of the chain is reached.
  /// </summary>
  internal WelriTec.Documents.Paragraph GetOwningParagraph(WelriTec.DocumentObject documentObject)
  {
    WelriTec.Documents.Paragraph paragraph;
    WelriTec.DocumentObject owner;
    paragraph = (documentObject.Owner as WelriTec.Documents.Paragraph);
    owner = documentObject.Owner;
    while ((paragraph == null) && (owner != null))
    {
      if (owner as WelriTec.Documents.Paragraph != null)
      {
        paragraph = owner as WelriTec.Documents.Paragraph;
        break;
      }
      owner = owner.Owner;
    }
    return paragraph;
  }

  /// <summary>
  /// True only for a top-aligned cell with no bottom margin, when its row height is not exact or
  /// its exact height is at most 1 in magnitude.
  /// </summary>
  private bool IsExactHeightTopAligned()
  {
    float height;
    bool result;
    result = false;
    if (PageBounds.Owner() is WelriTec.TableCell)
    {
      if ((PageBounds.Owner() as WelriTec.TableCell).CellFormat.VerticalAlignment == WelriTec.Documents.VerticalAlignment.Top)
      {
        if ((PageBounds.Owner().GetLayoutInfo() as LayoutInfo).Margins.Bottom <= 0)
        {
          // A row whose height is not exact passes at once. An exact height qualifies only if its
          // magnitude is 1 or less, so both -1 and 1 pass.
          if ((PageBounds.Owner() as WelriTec.TableCell).OwnerRow.HeightType != WelriTec.Documents.TableRowHeightType.Exactly)
          {
            result = true;
          }
          else
          {
            height = (PageBounds.Owner() as WelriTec.TableCell).OwnerRow.Height;
            if (height < 0)
            {
              height = -height;
            }
            if (height <= 1)
            {
              result = true;
            }
          }
        }
      }
    }
    return result;
  }

  /// <summary>
  /// Returns the spacing of one line of the paragraph in points, using only the paragraph-mark font
  /// and with no grid snapping. A null paragraph returns 0, and so does an empty paragraph that
  /// carries the section end mark.
  /// </summary>
  private float GetParagraphLineSpacing(WelriTec.Documents.Paragraph paragraph)
  {
    float spacing;
    System.Nullable<float> lineSpacing;
    System.Nullable<WelriTec.LineSpacingRule> lineSpacingRule;
    WelriTec.Formatting.ParagraphFormat format;
    WelriTec.TableCell cell;
    spacing = 0;
    if (paragraph == null)
    {
      return spacing;
    }
    if (paragraph.ChildObjects.Count == 0 && paragraph.SectionEndMark)
    {
      return spacing;
    }
    cell = paragraph.Owner as WelriTec.TableCell;
    // A paragraph in a cell of a table with a style name resolves spacing and rule separately. It
    // walks the BaseFormat chain and takes each from the nearest format whose HasValue check
    // passes for it. The walk stops once both are found.
    if (cell != null && cell.OwnerRow != null && cell.OwnerRow.OwnerTable != null && cell.OwnerRow.OwnerTable.TableStyleName != null)
    {
      lineSpacing = new System.Nullable<float>();
      lineSpacingRule = new System.Nullable<WelriTec.LineSpacingRule>();
      format = paragraph.Format;
      while (format != null)
      {
        if (lineSpacing.HasValue && lineSpacingRule.HasValue)
        {
          break;
        }
        if (!lineSpacing.HasValue && format.HasValue(52))
        {
          lineSpacing = new System.Nullable<float>(format.LineSpacing);
        }
        if (!lineSpacingRule.HasValue && format.HasValue(53))
        {
          lineSpacingRule = new System.Nullable<WelriTec.LineSpacingRule>(format.LineSpacingRule);
        }
        format = format.BaseFormat as WelriTec.Formatting.ParagraphFormat;
      }
      // If no format in the chain holds a spacing, the result is 0 even when a rule was found.
      if (!lineSpacing.HasValue)
      {
        return spacing;
      }
      if (lineSpacingRule.HasValue && lineSpacingRule.Value == WelriTec.LineSpacingRule.Multiple)
      {
        spacing = eiq().GetLineHeight(paragraph.BreakCharacterFormat.Font) * (lineSpacing.Value / 12f);
      }
      else
      {
        // A missing or non-Multiple rule uses the stored value as points, without taking its
        // magnitude.
        spacing = lineSpacing.Value;
      }
      return spacing;
    }
    if (paragraph.Format.LineSpacingRule == WelriTec.LineSpacingRule.Multiple)
    {
      spacing = eiq().GetLineHeight(paragraph.BreakCharacterFormat.Font) * (paragraph.Format.LineSpacing / 12f);
    }
    else
    {
      spacing = paragraph.Format.LineSpacing;
    }
    return spacing;
  }

  /// <summary>
  /// True only for a non-null paragraph formatted as a frame that does not sit in a cell.
  /// </summary>
  internal bool IsFloatingFrameParagraph(WelriTec.Documents.Paragraph paragraph)
  {
    bool result;
    result = true;
    if (paragraph == null)
    {
      return false;
    }
    if (paragraph.IsInCell)
    {
      result = false;
    }
    if (!paragraph.Format.IsFrame)
    {
      return false;
    }
    return result;
  }

  /// <summary>
  /// True only for a frame table whose owning text body is not a table cell.
  /// </summary>
  internal bool IsStandaloneTable(WelriTec.Table table)
  {
    bool result;
    result = true;
    if (table.OwnerTextBody is WelriTec.TableCell)
    {
      result = false;
    }
    if (!table.IsFrame)
    {
      return false;
    }
    return result;
  }

  /// <summary>
  /// Checks whether the current block holds nothing visible. A block with no owner or no children
  /// counts as empty. Bookmark starts and ends and field marks are skipped.
  /// </summary>
  internal bool HasOnlyEmptyContent()
  {
    int index;
    if (CurrentBlock.Owner() == null)
    {
      return true;
    }
    for (index = 0; index < CurrentBlock.Children().Count; index++)
    {
      if (CurrentBlock.Children()[index].Owner() is WelriTec.BookmarkStart)
      {
        continue;
      }
      if (CurrentBlock.Children()[index].Owner() is WelriTec.BookmarkEnd)
      {
        continue;
      }
      if (CurrentBlock.Children()[index].Owner() is WelriTec.Fields.FieldMark)
      {
        continue;
      }
      // Any child that is not a text range makes the block non-empty, and so does a range with
      // text left after trimming whitespace.
      if (!(CurrentBlock.Children()[index].Owner() is WelriTec.Fields.TextRange))
      {
        return false;
      }
      if ((CurrentBlock.Children()[index].Owner() as WelriTec.Fields.TextRange).Text.Trim() != string.Empty)
      {
        return false;
      }
    }
    return true;
  }
}
