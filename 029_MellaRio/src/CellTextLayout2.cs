/// <summary>
/// Lays out and draws a list of styled text runs inside a rectangle on a Canvas, with optional
/// horizontal and vertical scale factors. Render splits the runs into text, separator and
/// line-break pieces and measures them. It wraps them greedily into lines within the bounds, shifts
/// whole lines for the alignments returned by pvo and pvp, lines up the baselines of mixed fonts,
/// and then draws each text run. Every stage reads and writes positions in each run's sgs rectangle
/// and sizes in sgu, and several stages find line boundaries by a change in sgs.Y, so the order of
/// the stages matters. The runs list is edited in place, and the context field must be set by
/// Render or RenderRuns before any measuring helper runs.
/// </summary>
internal class CellTextLayout2
{
  /// <summary>
  /// Assigned at the start of Render and RenderRuns; MeasureText and GetFontHeight read it, so
  /// neither works before one of those calls.
  /// </summary>
  private Canvas context;
  private System.Drawing.RectangleF bounds;
  private TextFormatOptions format;
  private System.Drawing.Font font;
  /// <summary>
  /// Only Render sets this; LayoutRuns uses it to advance Y past a line that holds no measured run
  /// yet.
  /// </summary>
  private float defaultLineHeight;
  private float scaleX;
  private float scaleY;
  /// <summary>
  /// Shared, mutable list of TextRun objects; SplitRuns and LayoutRuns insert and remove entries,
  /// so after Render it no longer holds the caller's original items in their original form.
  /// </summary>
  private System.Collections.ArrayList runs;

  /// <summary>
  /// Uses a scale of 1 on both axes, so measured sizes are kept as they are.
  /// </summary>
  public CellTextLayout2(
   System.Drawing.RectangleF bounds,
   TextFormatOptions format,
   System.Collections.ArrayList runs,
   System.Drawing.Font font)
   : this(bounds, format, runs, font, 1f, 1f)
  {
  }

  public CellTextLayout2(
   System.Drawing.RectangleF bounds,
   TextFormatOptions format,
   System.Collections.ArrayList runs,
   System.Drawing.Font font,
   float scaleX,
   float scaleY)
  {
    this.bounds = bounds;
    this.format = format;
    this.runs = runs;
    this.font = font;
    this.scaleX = scaleX;
    this.scaleY = scaleY;
  }

  /// <summary>
  /// The order of steps matters: LayoutRuns assigns positions, the alignment passes group runs into
  /// lines by comparing sgs.Y, and AdjustBaselines comes last because it moves runs within a line
  /// to different Y values, which would break that grouping if done earlier.
  /// </summary>
  public void Render(Canvas context)
  {
    // A zero or negative width or height draws nothing and leaves the runs untouched.
    if (!this.HasArea())
      return;
    this.context = context;
    // Measured height of the cell font scaled by scaleY, used as the line advance when a line has
    // no run height of its own.
    this.defaultLineHeight = context.MeasureString("", this.font).Height * this.scaleY;
    if (this.runs == null)
      return;
    if (this.runs.Count <= 0)
      return;
    this.SplitRuns(this.runs);
    // pvo picks the horizontal pass: Near skips it, Center calls AlignHorizontally with center
    // true, and any other value calls it with center false. pvp picks the vertical pass in the
    // same way with AlignVertically.
    if (this.format.pvo() == System.Drawing.StringAlignment.Near)
    {
      if (this.format.pvp() == System.Drawing.StringAlignment.Near)
      {
        this.LayoutRuns(this.runs);
        this.AdjustBaselines(this.runs);
      }
      else if (this.format.pvp() == System.Drawing.StringAlignment.Far)
      {
        this.LayoutRuns(this.runs);
        this.AlignVertically(this.runs, false);
        this.AdjustBaselines(this.runs);
      }
      else
      {
        this.LayoutRuns(this.runs);
        this.AlignVertically(this.runs, true);
        this.AdjustBaselines(this.runs);
      }
    }
    else if (this.format.pvo() == System.Drawing.StringAlignment.Center)
    {
      if (this.format.pvp() == System.Drawing.StringAlignment.Near)
      {
        this.LayoutRuns(this.runs);
        this.AlignHorizontally(this.runs, true);
        this.AdjustBaselines(this.runs);
      }
      else if (this.format.pvp() == System.Drawing.StringAlignment.Far)
      {
        this.LayoutRuns(this.runs);
        this.AlignHorizontally(this.runs, true);
        this.AlignVertically(this.runs, false);
        this.AdjustBaselines(this.runs);
      }
      else
      {
        this.LayoutRuns(this.runs);
        this.AlignHorizontally(this.runs, true);
        this.AlignVertically(this.runs, true);
        this.AdjustBaselines(this.runs);
      }
    }
    else
    {
      if (this.format.pvp() == System.Drawing.StringAlignment.Near)
      {
        this.LayoutRuns(this.runs);
        this.AlignHorizontally(this.runs, false);
        this.AdjustBaselines(this.runs);
      }
      else if (this.format.pvp() == System.Drawing.StringAlignment.Far)
      {
        this.LayoutRuns(this.runs);
        this.AlignHorizontally(this.runs, false);
        this.AlignVertically(this.runs, false);
        this.AdjustBaselines(this.runs);
      }
      else
      {
        this.LayoutRuns(this.runs);
        this.AlignHorizontally(this.runs, false);
        this.AlignVertically(this.runs, true);
        this.AdjustBaselines(this.runs);
      }
    }
    // Only Text runs are drawn; separators and line breaks just take up space during layout.
    foreach (TextRun current in this.runs)
    {
      if (current.sgt == RunKind2.Text)
      {
        System.Drawing.Font runFont = current.sha();
        // Ascent, descent and line spacing are converted from design units to drawing units by
        // scaling the rounded font height by each metric over the em height.
        float num1 = this.GetFontHeight(runFont) * (float) runFont.FontFamily.GetCellAscent(runFont.Style) / (float) runFont.FontFamily.GetEmHeight(runFont.Style);
        float num2 = this.GetFontHeight(runFont) * (float) runFont.FontFamily.GetCellDescent(runFont.Style) / (float) runFont.FontFamily.GetEmHeight(runFont.Style);
        float num3 = this.GetFontHeight(runFont) * (float) runFont.FontFamily.GetLineSpacing(runFont.Style) / (float) runFont.FontFamily.GetEmHeight(runFont.Style);
        // Moves the run left by the font's leading, which is line spacing minus ascent minus
        // descent.
        current.sgs.X -= num3 - num1 - num2;
        this.context.DrawString(current.sgy(), current.sha(), (System.Drawing.Brush) new System.Drawing.SolidBrush(current.sgz()), current.sgs.Location, new System.Drawing.StringFormat(System.Drawing.StringFormat.GenericTypographic));
      }
    }
  }

  /// <summary>
  /// Does no splitting, measuring or layout: each text run is drawn at the location already stored
  /// in its sgs, whatever an earlier layout left there.
  /// </summary>
  public void RenderRuns(Canvas context, bool arrange)
  {
    if (!this.HasArea())
      return;
    this.context = context;
    this.context.MeasureString("", this.font);
    if (this.runs == null)
      return;
    if (this.runs.Count <= 0)
      return;
    foreach (TextRun current in this.runs)
    {
      if (current.sgt == RunKind2.Text)
        this.context.DrawString(current.sgy(), current.sha(), (System.Drawing.Brush) new System.Drawing.SolidBrush(current.sgz()), current.sgs.Location, new System.Drawing.StringFormat(System.Drawing.StringFormat.GenericTypographic));
    }
  }

  /// <summary>
  /// True only when both the width and the height are strictly positive.
  /// </summary>
  private bool HasArea()
  {
    if (this.bounds.Width <= 0f)
      return false;
    return this.bounds.Height > 0f;
  }

  /// <summary>
  /// Works in three passes over the same list. In the first two, a run that gets split has its
  /// pieces inserted before it, with index moved past each piece; then the original is removed and
  /// index is stepped back so the loop's increment lands on the next original run. The third pass
  /// measures every run.
  /// </summary>
  private void SplitRuns(System.Collections.ArrayList list)
  {
    System.Text.RegularExpressions.Regex lineRegex = new System.Text.RegularExpressions.Regex("");
    for (int index = 0; index < list.Count; ++index)
    {
      TextRun run = (TextRun) list[index];
      // A run that splits into one piece or none is left as it is.
      string[] lines = lineRegex.Split(run.sgy());
      if (lines.Length <= 1)
        continue;
      for (int part = 0; part < lines.Length; ++part)
      {
        // Empty pieces produce no text run, but a LineBreak still goes between every pair of
        // adjacent pieces; for example, pieces a, empty, b become Text a, LineBreak, LineBreak,
        // Text b.
        if (lines[part] != "")
        {
          list.Insert(index, (object) new TextRun(lines[part], run.sha(), run.sgz(), RunKind2.Text));
          ++index;
        }
        if (part != lines.Length - 1)
        {
          list.Insert(index, (object) new TextRun("", run.sha(), run.sgz(), RunKind2.LineBreak));
          ++index;
        }
      }
      list.RemoveAt(index);
      --index;
    }
    System.Text.RegularExpressions.Regex tokenRegex = new System.Text.RegularExpressions.Regex("");
    for (int index = 0; index < list.Count; ++index)
    {
      TextRun run = (TextRun) list[index];
      // Each match becomes its own Separator run, and the text between matches becomes Text runs,
      // so words and separators alternate for LayoutRuns.
      System.Text.RegularExpressions.MatchCollection matchCollection = tokenRegex.Matches(run.sgy());
      if (matchCollection.Count <= 0)
        continue;
      int startIndex = 0;
      for (int num = 0; num < matchCollection.Count; ++num)
      {
        if (matchCollection[num].Index > startIndex)
        {
          string text = run.sgy().Substring(startIndex, matchCollection[num].Index - startIndex);
          list.Insert(index, (object) new TextRun(text, run.sha(), run.sgz(), RunKind2.Text));
          ++index;
        }
        list.Insert(index, (object) new TextRun(matchCollection[num].Value, run.sha(), run.sgz(), RunKind2.Separator));
        ++index;
        // startIndex moves just past the current match, so the next gap starts after it.
        startIndex = matchCollection[num].Index + matchCollection[num].Value.Length;
        // After the last match, any text left at the end of the run becomes a final Text run.
        if (num == matchCollection.Count - 1 && startIndex <= run.sgy().Length - 1)
        {
          string rest = run.sgy().Substring(startIndex, run.sgy().Length - startIndex);
          list.Insert(index, (object) new TextRun(rest, run.sha(), run.sgz(), RunKind2.Text));
          ++index;
        }
      }
      list.RemoveAt(index);
      --index;
    }
    for (int index = 0; index < list.Count; ++index)
    {
      TextRun run = (TextRun) list[index];
      // Line breaks are measured as empty text in the run's font, so they carry that font's
      // height.
      System.Drawing.SizeF sizeF = run.sgt == RunKind2.LineBreak
        ? this.MeasureText("", run.sha())
        : this.MeasureText(run.sgy(), run.sha());
      // Sizes are scaled here once, so later layout works in scaled units.
      sizeF.Width *= this.scaleX;
      sizeF.Height *= this.scaleY;
      run.sgu = sizeF;
    }
  }

  /// <summary>
  /// Text before the first comma sets the font name. Each space-separated token after it either
  /// sets bold, sets italic, or clears both; a description with no comma sets only the name.
  /// </summary>
  private void ApplyFontStyle(FontFormat fontFormat, string description)
  {
    int length = description.IndexOf(',');
    if (length == -1)
    {
      fontFormat.SetName(description);
      return;
    }
    fontFormat.SetName(description.Substring(0, length));
    description = description.Substring(length + 1);
    foreach (string str in description.Split(' '))
    {
      if (str == "S" || str == "\u0302")
        fontFormat.SetIsBold(true);
      else if (str == "-" || str == "\u0302-")
        fontFormat.SetIsItalic(true);
      else if (str == "\u0301" || str == "\u0301-")
      {
        fontFormat.SetIsItalic(false);
        fontFormat.SetIsBold(false);
      }
    }
  }

  /// <summary>
  /// Returns a two-element array: a head that fits and a tail for the next line. Null or empty text
  /// gives two empty strings, and a single character is returned whole as the head.
  /// </summary>
  private string[] SplitToWidth(string text, float maxWidth, System.Drawing.Font runFont)
  {
    if (text == null)
      return new string[2] { "", "" };
    string[] strArray;
    if (text.Length < 1)
    {
      strArray = new string[2]
      {
        "",
        ""
      };
    }
    else
    {
      strArray = new string[2];
      if (text.Length == 1)
      {
        strArray[0] = text;
        strArray[1] = "";
      }
      else
      {
        // Grows the prefix one character at a time until it measures wider than maxWidth. For
        // example, if 'abcd' first overflows at length 3, the head is 'ab' and the tail starts at
        // index 1, giving 'bcd'.
        int length = 1;
        for (; length <= text.Length; ++length)
        {
          string prefix = text.Substring(0, length);
          if (this.MeasureText(prefix, runFont).Width > maxWidth)
          {
            strArray[0] = text.Substring(0, length - 1);
            strArray[1] = text.Substring(length - 2 > 0 ? length - 2 : length - 1);
            break;
          }
        }
      }
    }
    return strArray;
  }

  private System.Drawing.SizeF MeasureText(string text, System.Drawing.Font runFont)
  {
    // Measures with an int.MaxValue layout size on both axes. The result is unscaled, so callers
    // apply scaleX and scaleY themselves where needed.
    return ChartPainter3.MeasureText(this.context, text, runFont, new System.Drawing.SizeF(int.MaxValue, int.MaxValue));
  }

  /// <summary>
  /// Greedy line filler. position is the pen, starting at the top-left of the bounds, and
  /// lineHeight is the tallest run on the current line. float.MinValue in lineHeight means no run
  /// has been placed on the line yet, so line advances fall back to a line break's height or
  /// defaultLineHeight.
  /// </summary>
  private void LayoutRuns(System.Collections.ArrayList list)
  {
    System.Drawing.PointF position = this.bounds.Location;
    float lineHeight = float.MinValue;
    for (int index = 0; index < list.Count; ++index)
    {
      TextRun run = (TextRun) list[index];
      // Space left on the current line, recomputed for every run from the pen position.
      float remaining = this.bounds.Right - position.X;
      if (run.sgt == RunKind2.LineBreak)
      {
        // A line break spans the full bounds width at the current Y and moves the pen to the start
        // of the next line.
        run.sgs = new System.Drawing.RectangleF(this.bounds.X, position.Y, this.bounds.Width, run.sgu.Height);
        position.X = this.bounds.X;
        position.Y = position.Y + (lineHeight == float.MinValue ? run.sgu.Height : lineHeight);
        lineHeight = float.MinValue;
      }
      else if (run.sgt == RunKind2.Separator)
      {
        // A separator is kept on the line only if it is strictly narrower than the space left.
        // Otherwise its width is clipped to the remaining space and the line wraps after it.
        if (run.sgu.Width < remaining)
        {
          run.sgs.Location = position;
          run.sgs.Size = run.sgu;
          position.X += run.sgu.Width;
        }
        else
        {
          run.sgu.Width = remaining;
          run.sgs.Location = position;
          run.sgs.Size = run.sgu;
          position.X = this.bounds.X;
          position.Y = position.Y + (lineHeight == float.MinValue ? this.defaultLineHeight : lineHeight);
          lineHeight = float.MinValue;
        }
      }
      else if (run.sgt == RunKind2.Text)
      {
        TextRun previous = (TextRun) null;
        TextRun next = (TextRun) null;
        if (index > 0)
          previous = (TextRun) list[index - 1];
        if (index + 1 < list.Count)
          next = (TextRun) list[index + 1];
        // A text run that follows a separator starts a word. The word is that run plus the
        // consecutive Text runs after it, stopping at any other kind or at text for which IsCjk is
        // true, and it is placed or wrapped as one unit.
        if (previous != null && previous.sgt == RunKind2.Separator)
        {
          if (run.sgu.Width <= remaining)
          {
            float wordWidth = run.sgu.Width;
            int end = index + 1;
            // The loop also stops once the accumulated width exceeds the space left. end is one
            // past the last run that still fits in the word.
            while (end < list.Count && next.sgt == RunKind2.Text)
            {
              next = (TextRun) list[end];
              if (next.sgt != RunKind2.Text || this.IsCjk(next.sgy()))
                break;
              wordWidth += next.sgu.Width;
              if (wordWidth > remaining)
                break;
              ++end;
            }
            // If the whole word fits, each of its runs is placed in turn; index is stepped back so
            // the outer loop continues right after the word.
            if (wordWidth <= remaining)
            {
              for (; index < end; ++index)
              {
                next = (TextRun) list[index];
                next.sgs.Location = position;
                next.sgs.Size = next.sgu;
                if (lineHeight < next.sgu.Height)
                  lineHeight = next.sgu.Height;
                position.X += next.sgu.Width;
              }
              --index;
            }
            else if (position.X != this.bounds.X)
            {
              position.X = this.bounds.X;
              position.Y = position.Y + (lineHeight == float.MinValue ? this.defaultLineHeight : lineHeight);
              lineHeight = float.MinValue;
              --index;
            }
            else
            {
              // If the word is too wide even at the start of a line, its runs are placed one by
              // one. A run that overflows is split to the full bounds width, its head is inserted
              // before it at the current position, and the remaining text moves to the next line.
              for (; index < end; ++index)
              {
                next = (TextRun) list[index];
                remaining -= next.sgu.Width;
                if (remaining < 0f)
                {
                  if (position.X != this.bounds.X)
                  {
                    position.X = this.bounds.X;
                    position.Y = position.Y + (lineHeight == float.MinValue ? this.defaultLineHeight : lineHeight);
                    lineHeight = float.MinValue;
                    break;
                  }
                  string[] strArray = this.SplitToWidth(next.sgy(), this.bounds.Width, next.sha());
                  TextRun head = new TextRun(strArray[0], next.sha(), next.sgz(), RunKind2.Text)
                  {
                    sgs = new System.Drawing.RectangleF(position, new System.Drawing.SizeF(remaining, next.sgu.Height))
                  };
                  head.sgu = head.sgs.Size;
                  list.Insert(index, (object) head);
                  next.sgz(strArray[1]);
                  next.sgu = this.MeasureText(next.sgy(), next.sha());
                  if (lineHeight < next.sgu.Height)
                    lineHeight = next.sgu.Height;
                  position.X = this.bounds.X;
                  position.Y = position.Y + (lineHeight == float.MinValue ? this.defaultLineHeight : lineHeight);
                  lineHeight = float.MinValue;
                }
                next.sgs.Location = position;
                next.sgs.Size = next.sgu;
                if (lineHeight < next.sgu.Height)
                  lineHeight = next.sgu.Height;
                position.X += next.sgu.Width;
              }
              --index;
            }
          }
          else
          {
            // A run wider than the space left after a separator always starts a new line. If it is
            // still at least as wide as the bounds, the pen wraps again after placing it.
            position.X = this.bounds.X;
            position.Y = position.Y + (lineHeight == float.MinValue ? this.defaultLineHeight : lineHeight);
            lineHeight = run.sgu.Height;
            remaining = this.bounds.Right - position.X;
            run.sgs.Location = position;
            run.sgs.Size = run.sgu;
            if (run.sgu.Width < remaining)
            {
              position.X += run.sgu.Width;
            }
            else
            {
              position.X = this.bounds.X;
              position.Y = position.Y + (lineHeight == float.MinValue ? this.defaultLineHeight : lineHeight);
              lineHeight = float.MinValue;
            }
          }
        }
        else if (run.sgu.Width < remaining)
        {
          run.sgs.Location = position;
          run.sgs.Size = run.sgu;
          if (lineHeight < run.sgu.Height)
            lineHeight = run.sgu.Height;
          position.X += run.sgu.Width;
        }
        else if (run.sgu.Width == remaining)
        {
          run.sgs.Location = position;
          run.sgs.Size = run.sgu;
          if (lineHeight < run.sgu.Height)
            lineHeight = run.sgu.Height;
          position.X += run.sgu.Width;
          position.Y = position.Y + (lineHeight == float.MinValue ? this.defaultLineHeight : lineHeight);
          lineHeight = float.MinValue;
        }
        else
        {
          // An overflowing run is split to the space left. The head is inserted before the run
          // with a width equal to the remaining space, and the run keeps the tail, remeasured
          // without scaling; the next loop iteration then lays out the tail on the new line.
          string[] strArray = this.SplitToWidth(run.sgy(), remaining, run.sha());
          TextRun head = new TextRun(strArray[0], run.sha(), run.sgz(), RunKind2.Text)
          {
            sgs = new System.Drawing.RectangleF(position, new System.Drawing.SizeF(remaining, run.sgu.Height))
          };
          head.sgu = head.sgs.Size;
          list.Insert(index, (object) head);
          run.sgz(strArray[1]);
          run.sgu = this.MeasureText(run.sgy(), run.sha());
          if (lineHeight < run.sgu.Height)
            lineHeight = run.sgu.Height;
          position.X = this.bounds.X;
          position.Y = position.Y + (lineHeight == float.MinValue ? this.defaultLineHeight : lineHeight);
          lineHeight = float.MinValue;
        }
      }
    }
  }

  /// <summary>
  /// Tests only the first character, strictly between U+4E00 and U+9FA5; the string must be
  /// non-empty or indexing throws.
  /// </summary>
  private bool IsCjk(string text)
  {
    return text[0] > '\u4E00' && text[0] < '\u9FA5';
  }

  /// <summary>
  /// Shifts the Text runs of each line right by the free space on that line. For example, with a
  /// bounds width of 200 and a line width of 120, the offset is 40 when centering and 80 otherwise.
  /// </summary>
  private void AlignHorizontally(System.Collections.ArrayList list, bool center)
  {
    int lineStart = 0;
    // Starts at float.MaxValue so the first run never counts as the start of a new line.
    float lineY = float.MaxValue;
    float lineWidth = 0.0f;
    float offset;
    for (int index = 0; index < list.Count; ++index)
    {
      TextRun run = (TextRun) list[index];
      if (run.sgt == RunKind2.LineBreak)
        continue;
      // A larger Y than the previous run means the earlier runs form a finished line, which is
      // measured and shifted before the new line starts.
      if (run.sgs.Y > lineY)
      {
        // Trailing separators are removed from the line width, scanning back until the first Text
        // run, so they do not reduce the offset. The run at lineStart is never examined.
        for (int trailing = index - 1; trailing > lineStart; --trailing)
        {
          TextRun last = (TextRun) list[trailing];
          if (last.sgt == RunKind2.Text)
            break;
          if (last.sgt == RunKind2.Separator)
            lineWidth -= last.sgu.Width;
        }
        if (center)
          offset = (this.bounds.Width - lineWidth) / 2f;
        else
          offset = this.bounds.Width - lineWidth;
        for (int shifted = lineStart; shifted < index; ++shifted)
        {
          TextRun lineRun = (TextRun) list[shifted];
          if (lineRun.sgt == RunKind2.Text)
            lineRun.sgs.X += offset;
        }
        lineWidth = 0.0f;
        lineStart = index;
      }
      // Line breaks are skipped earlier, so they add no width.
      lineWidth += run.sgu.Width;
      lineY = run.sgs.Y;
    }
    // The last line has no following run to trigger it, so it is handled after the loop in the
    // same way.
    for (int trailing = list.Count - 1; trailing > lineStart; --trailing)
    {
      TextRun last = (TextRun) list[trailing];
      if (last.sgt == RunKind2.Text)
        break;
      if (last.sgt == RunKind2.Separator)
        lineWidth -= last.sgu.Width;
    }
    if (center)
      offset = (this.bounds.Width - lineWidth) / 2f;
    else
      offset = this.bounds.Width - lineWidth;
    for (int shifted = lineStart; shifted < list.Count; ++shifted)
    {
      TextRun lineRun = (TextRun) list[shifted];
      if (lineRun.sgt == RunKind2.Text)
        lineRun.sgs.X += offset;
    }
  }

  /// <summary>
  /// On each line whose text runs differ in height, every run except the tallest is moved down by
  /// (tallest ascent minus run ascent minus tallest leading) times scaleY. For example, ascents of
  /// 20 and 12 with a leading of 2 move the smaller run down by 6 times scaleY.
  /// </summary>
  private void AdjustBaselines(System.Collections.ArrayList list)
  {
    int lineStart = 0;
    float minHeight = float.MaxValue;
    float maxHeight = float.MinValue;
    float lineY = float.MaxValue;
    TextRun tallest = (TextRun) null;
    System.Drawing.Font tallFont;
    float ascent;
    float leading;
    for (int index = 0; index < list.Count; ++index)
    {
      TextRun run = (TextRun) list[index];
      if (run.sgt != RunKind2.Text)
        continue;
      // A larger Y starts a new line. The finished line is adjusted only when its minimum and
      // maximum heights differ; lines where all runs have the same height are left as they are.
      if (run.sgs.Y > lineY)
      {
        if (minHeight != maxHeight)
        {
          tallFont = tallest.sha();
          float tallSize = this.GetFontHeight(tallFont);
          ascent = tallSize * (float) tallFont.FontFamily.GetCellAscent(tallFont.Style) / (float) tallFont.FontFamily.GetEmHeight(tallFont.Style);
          float descent = tallSize * (float) tallFont.FontFamily.GetCellDescent(tallFont.Style) / (float) tallFont.FontFamily.GetEmHeight(tallFont.Style);
          leading = tallSize * (float) tallFont.FontFamily.GetLineSpacing(tallFont.Style) / (float) tallFont.FontFamily.GetEmHeight(tallFont.Style) - ascent - descent;
          for (int other = lineStart; other < index; ++other)
          {
            TextRun lineRun = (TextRun) list[other];
            if (lineRun.sgt != RunKind2.Text || lineRun == tallest)
              continue;
            System.Drawing.Font runFont = lineRun.sha();
            float runAscent = this.GetFontHeight(runFont) * (float) runFont.FontFamily.GetCellAscent(runFont.Style) / (float) runFont.FontFamily.GetEmHeight(runFont.Style);
            lineRun.sgs.Y += (ascent - runAscent - leading) * this.scaleY;
          }
        }
        lineStart = index;
        minHeight = float.MaxValue;
        maxHeight = float.MinValue;
      }
      lineY = run.sgs.Y;
      if (run.sgu.Height < minHeight)
        minHeight = run.sgu.Height;
      // A strictly greater height is required, so when heights tie the earliest tallest run is
      // kept as the reference.
      if (run.sgu.Height > maxHeight)
      {
        maxHeight = run.sgu.Height;
        tallest = run;
      }
    }
    // The last line is adjusted after the loop unless it has equal heights or no text runs were
    // seen.
    if (minHeight == maxHeight || minHeight == float.MaxValue || maxHeight == float.MinValue || tallest == null)
      return;
    tallFont = tallest.sha();
    float size = this.GetFontHeight(tallFont);
    ascent = size * (float) tallFont.FontFamily.GetCellAscent(tallFont.Style) / (float) tallFont.FontFamily.GetEmHeight(tallFont.Style);
    float lastDescent = size * (float) tallFont.FontFamily.GetCellDescent(tallFont.Style) / (float) tallFont.FontFamily.GetEmHeight(tallFont.Style);
    leading = size * (float) tallFont.FontFamily.GetLineSpacing(tallFont.Style) / (float) tallFont.FontFamily.GetEmHeight(tallFont.Style) - ascent - lastDescent;
    for (int other = lineStart; other < list.Count; ++other)
    {
      TextRun lineRun = (TextRun) list[other];
      if (lineRun.sgt != RunKind2.Text || lineRun == tallest)
        continue;
      System.Drawing.Font runFont = lineRun.sha();
      float runAscent = this.GetFontHeight(runFont) * (float) runFont.FontFamily.GetCellAscent(runFont.Style) / (float) runFont.FontFamily.GetEmHeight(runFont.Style);
      lineRun.sgs.Y += (ascent - runAscent - leading) * this.scaleY;
    }
  }

  /// <summary>
  /// Computes the total height of the text by walking the list backwards and adding each line's
  /// tallest run, then moves every Text run down by the free space, or by half of it when
  /// centering. For example, with a height of 100 and a total of 40, the offset is 60, or 30 when
  /// centering.
  /// </summary>
  private void AlignVertically(System.Collections.ArrayList list, bool center)
  {
    float lineHeight = float.MinValue;
    float lineY = float.MinValue;
    float totalHeight = 0.0f;
    for (int index = list.Count - 1; index >= 0; --index)
    {
      TextRun run = (TextRun) list[index];
      if (run.sgt == RunKind2.LineBreak)
      {
        // A line break adds the height of the line after it: that line's tallest run if a Text run
        // follows, otherwise defaultLineHeight. A line break that is the final run adds nothing.
        if (index < list.Count - 1)
        {
          if (((TextRun) list[index + 1]).sgt == RunKind2.Text)
            totalHeight += lineHeight;
          else
            totalHeight += this.defaultLineHeight;
        }
        lineHeight = float.MinValue;
        lineY = float.MinValue;
      }
      else if (run.sgt == RunKind2.Text)
      {
        // Walking backwards, a smaller Y means an earlier line has been reached, so the height
        // collected for the later line is added.
        if (run.sgs.Y < lineY)
        {
          totalHeight += lineHeight;
          lineHeight = float.MinValue;
        }
        lineY = run.sgs.Y;
        if (run.sgu.Height > lineHeight)
          lineHeight = run.sgu.Height;
      }
    }
    // Adds the first line, which has no earlier run to close it.
    if (lineHeight != float.MinValue)
      totalHeight += lineHeight;
    float offset;
    if (center)
      offset = (this.bounds.Height - totalHeight) / 2f;
    else
      offset = this.bounds.Height - totalHeight;
    for (int index = list.Count - 1; index >= 0; --index)
    {
      TextRun run = (TextRun) list[index];
      if (run.sgt == RunKind2.Text)
        run.sgs.Y += offset;
    }
  }

  /// <summary>
  /// Rounds the context's font height through ChartPainter3.CeilToInt; the baseline math in Render
  /// and AdjustBaselines scales font metrics by this value.
  /// </summary>
  private float GetFontHeight(System.Drawing.Font runFont)
  {
    return ChartPainter3.CeilToInt(this.context.Context().GetFontHeight(runFont));
  }
}
