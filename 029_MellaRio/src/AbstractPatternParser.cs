/*
 * Formats a number with the literal formatter built by Parse, then rewrites its characters segment
 * by segment. Parse normalizes the pattern and lets a subclass walk it with an ExcelWriter, with
 * ParseLiteral turning single pattern characters into writer calls. It then keeps the writer's
 * per-segment tables: sub-formatters, chunk widths, shifts, alignment, run starts and placeholder
 * positions. At format time ApplyPlaceholders has SplitSegments cut the output into segments, pads
 * segments that are shorter than their placeholder lists, and then interleaves each segment's
 * sub-formatter output into fixed-width chunks. ApplyLocale refreshes the cached separators and
 * the formatters.
 */
using System;
using System.Text;

internal abstract class AbstractPatternParser : FormatPart
{
    /// <summary>
    /// Cached from the locale symbols; ParseLiteral writes it for '.' when pxh.lem() is
    /// non-negative.
    /// </summary>
    private char groupingSeparator;
    /// <summary>
    /// Ends the leading-digit scan during grouped padding and is also the character inserted
    /// between padded groups of three.
    /// </summary>
    private char digitSeparator;
    /// <summary>
    /// Per segment, the width of each literal chunk placed next to a sub-formatter's output; Parse
    /// turns the writer's cumulative values into differences.
    /// </summary>
    private int[][] segmentWidths;
    /// <summary>
    /// Per segment, whether padding goes in front of the text and interleaving runs from the
    /// segment end backwards.
    /// </summary>
    private bool[] rightAligned;
    /// <summary>
    /// Added to a right-aligned segment's length to find where its rebuilt text ends in the output
    /// buffer.
    /// </summary>
    private int[] segmentShifts;
    private int[] runStarts;
    /// <summary>
    /// Passed to SetFlags; being non-null is enough on its own to trigger the interleaving pass.
    /// </summary>
    private int[] segmentOffsets;
    /// <summary>
    /// Per segment, placeholder positions; a negative value p stands for position -p-1 and pads
    /// with a space instead of '0', so -3 means position 2 padded with ' '.
    /// </summary>
    private int[][] placeholders;
    private int extraLength;
    private int placeholderCount;
    /// <summary>
    /// Segment i spans bounds[i] to bounds[i+1]; stays null when Parse produced no sub-formatters.
    /// Rewritten on every call.
    /// </summary>
    private int[] bounds;
    /// <summary>
    /// Characters to skip at a segment start; slot 0 is 1 when the text begins with '-'.
    /// </summary>
    private int[] signOffsets;

    /// <summary>
    /// Receives the text with only the first and last bound set, fills the inner bounds and sign
    /// offsets, and returns the array used from then on.
    /// </summary>
    protected abstract char[] SplitSegments(char[] A_0, int[] A_1, int[] A_2);

    protected abstract void ParseSegments(char[] A_0, int A_1, int A_2, ExcelWriter A_3);

    protected ScientificNumberFormatter2 LiteralFormatter { get { return pxm; } }
    protected char GroupingSeparator { get { return groupingSeparator; } }
    //constructor
    internal AbstractPatternParser(ColorTagParser A_0, string A_1)
        : base(A_0, A_1)
    {
    }

    internal override int[] GetSegmentOffsets
    {
        get
        {
            return segmentOffsets;
        }
    }

    internal override void Format(
      FormatContext2 A_0,
      double A_1,
      StyledText A_2)
    {
      pxm.Format(A_0, A_1, A_2);
      ApplyPlaceholders(A_2.Chars(), A_0, A_2);
    }

    internal void ApplyPlaceholders(
      char[] A_0,
      FormatContext2 A_1,
      StyledText A_2)
    {
      // Without segment tables the text is only marked as formatted.
      if (bounds == null)
      {
        A_2.SetKindAndChars(ValueKind4.Formatted, A_0);
        return;
      }
      bounds[0] = 0;
      if (A_0.Length > 0 && A_0[0] == '-')
      {
        signOffsets[0] = 1;
      }
      else
      {
        signOffsets[0] = 0;
      }
      // The final bound is the text length, so the last segment runs to the end.
      bounds[bounds.Length - 1] = A_0.Length;
      signOffsets[bounds.Length - 1] = 0;
      A_0 = SplitSegments(A_0, bounds, signOffsets);
      char[] buffer = null;
      int written = 0;
      int read = 0;
      if (placeholderCount > 0)
      {
        int[] newBounds = null;
        for (int segment = 0; segment < placeholders.Length; ++segment)
        {
          int[] digits = placeholders[segment];
          if (digits == null)
            continue;
          // Segment text starts after any sign character.
          int start = bounds[segment] + signOffsets[segment];
          int end = bounds[segment + 1];
          int length = end - start;
          // Scanning from the last placeholder back, the first one at or beyond the segment length
          // fixes how many pad characters go in front: last + 1.
          if (rightAligned[segment])
          {
            for (int last = digits.Length - 1; last > -1; --last)
            {
              int position = digits[last];
              if (position < 0)
                position = -position - 1;
              if (position < length)
                continue;
              if (buffer == null)
              {
                // One extra slot per placeholder, plus room for separators when grouping applies.
                buffer = new char[A_0.Length + (pxh.len() ? placeholderCount + 1 + (placeholderCount - 1) / 3 : placeholderCount)];
                Array.Copy(A_0, 0, buffer, 0, start);
                written = start;
                newBounds = new int[bounds.Length];
                Array.Copy(bounds, 0, newBounds, 0, bounds.Length);
              }
              else
              {
                Array.Copy(A_0, read, buffer, written, start - read);
                written += start - read;
              }
              read = start;
              int separators = 0;
              int digitRun = 0;
              // Counts separators. Example: last = 2 and the existing text starts with a single
              // digit before digitSeparator, so digitRun = 1 and separators = (2 + 1) / 3 = 1.
              // With three or more leading digits one separator is reserved to sit before the
              // existing text.
              if (pxh.len())
              {
                int scan = read;
                while (scan < end)
                {
                  if (A_0[scan] == digitSeparator)
                    break;
                  if (A_0[scan] < '0' || A_0[scan] > '9')
                  {
                    ++scan;
                    continue;
                  }
                  ++digitRun;
                  if (digitRun > 2)
                  {
                    separators = 1;
                    digitRun = 0;
                    break;
                  }
                  ++scan;
                }
                separators += (last + digitRun) / 3;
              }
              // Every later segment moves right by the number of inserted characters.
              for (int next = segment + 1; next < bounds.Length; ++next)
                newBounds[next] += last + 1 + separators;
              for (int k = 0; k <= last; ++k)
              {
                buffer[written] = digits[k] < 0 ? ' ' : '0';
                ++written;
                // Continuing the example, k = 0 gives (2 - 0 + 1) % 3 == 0, so the padding reads
                // "0", separator, "0", "0", and the existing digit follows.
                if (pxh.len() && separators > 0 && (last - k + digitRun) % 3 == 0)
                {
                  buffer[written] = digits[k] < 0 ? ' ' : digitSeparator;
                  ++written;
                  --separators;
                }
              }
              Array.Copy(A_0, read, buffer, written, length);
              read = end;
              written += length;
              // At most one padding run is inserted per segment.
              break;
            }
          }
          else
          {
            // The first placeholder at or beyond the segment length starts the padding appended
            // after the text. With digits [0, 1, 2] and a text length of 1, first = 1 and two
            // characters are added.
            for (int first = 0; first < digits.Length; ++first)
            {
              int position = digits[first];
              if (position < 0)
                position = -position - 1;
              if (position < length)
                continue;
              if (buffer == null)
              {
                buffer = new char[A_0.Length + placeholderCount];
                Array.Copy(A_0, 0, buffer, 0, end);
                written = end;
                newBounds = new int[bounds.Length];
                Array.Copy(bounds, 0, newBounds, 0, bounds.Length);
              }
              else
              {
                int rest = end - read;
                Array.Copy(A_0, read, buffer, written, rest);
                written += rest;
              }
              read = end;
              int added = digits.Length - first;
              for (int next = segment + 1; next < bounds.Length; ++next)
                newBounds[next] += added;
              for (int k = first; k < digits.Length; ++k)
              {
                buffer[written] = digits[k] < 0 ? ' ' : '0';
                ++written;
              }
              break;
            }
          }
        }
        // Copies the untouched tail, trims the buffer to the written length and keeps the shifted
        // bounds.
        if (buffer != null)
        {
          Array.Copy(A_0, read, buffer, written, A_0.Length - read);
          written += A_0.Length - read;
          A_0 = new char[written];
          Array.Copy(buffer, 0, A_0, 0, written);
          bounds = newBounds;
        }
      }
      // Second pass: places each sub-formatter's output between literal chunks whose widths come
      // from segmentWidths.
      if (extraLength > 0 || segmentOffsets != null)
      {
        buffer = new char[A_0.Length + extraLength];
        if (segmentOffsets != null)
          A_2.SetFlags(segmentOffsets);
        int run = 0;
        written = 0;
        read = 0;
        for (int part = 0; part < pxn.Length; ++part)
        {
          if (pxn[part] == null)
            continue;
          int start = bounds[part] + signOffsets[part];
          int end = bounds[part + 1];
          // Text between segments is copied unchanged.
          int count = start - read;
          if (count > 0)
          {
            Array.Copy(A_0, read, buffer, written, count);
            read = start;
            written += count;
          }
          if (rightAligned[part])
          {
            if (runStarts != null)
              run = runStarts[part] - 1;
            // A right-aligned segment is filled backwards, so written first jumps to where the
            // segment will end.
            written += segmentShifts[part] + end - start;
            read = end;
            for (int item = pxn[part].Length - 1; item > -1; --item)
            {
              // Takes up to one chunk width from the end of the text that has not been placed yet.
              count = Math.Min(read - start, segmentWidths[part][item]);
              if (count > 0)
              {
                written -= count;
                read -= count;
                Array.Copy(A_0, read, buffer, written, count);
              }
              // Each sub-formatter is called with a boxed 0.0 double, and its characters go just
              // before the chunk copied above.
              StyledText text = pxn[part][item].__n5feceb66ffc86f38d952786c(A_1, TypeCode.Double, (object)0.0);
              char[] chars = text.Chars();
              if (chars != null)
              {
                written -= chars.Length;
                Array.Copy(chars, 0, buffer, written, chars.Length);
              }
              count = text.CellCount();
              // Run lengths are recorded from the last cell back, each offset by the insertion
              // point.
              for (int cell = count - 1; cell > -1; --cell)
              {
                A_2.SetRunLength(run, written + text.GetRunLength(cell));
                --run;
              }
            }
            // Characters left before the first chunk are placed last.
            count = read - start;
            if (count > 0)
            {
              written -= count;
              read -= count;
              Array.Copy(A_0, read, buffer, written, count);
            }
            // Moves written forward again to the segment end.
            written += segmentShifts[part] + end - start;
            read = end;
            if (runStarts != null)
              run = runStarts[part];
          }
          else
          {
            for (int item = 0; item < pxn[part].Length; ++item)
            {
              // Forward case: a chunk of text, then the sub-formatter output, then the next chunk.
              count = Math.Min(end - read, segmentWidths[part][item]);
              if (count > 0)
              {
                Array.Copy(A_0, read, buffer, written, count);
                written += count;
                read += count;
              }
              StyledText text = pxn[part][item].__n5feceb66ffc86f38d952786c(A_1, TypeCode.Double, (object)0.0);
              count = text.CellCount();
              for (int cell = 0; cell < count; ++cell)
              {
                A_2.SetRunLength(run, written + text.GetRunLength(cell));
                ++run;
              }
              char[] chars = text.Chars();
              if (chars != null)
              {
                Array.Copy(chars, 0, buffer, written, chars.Length);
                written += chars.Length;
              }
            }
          }
        }
        // Copies whatever follows the last segment.
        Array.Copy(A_0, read, buffer, written, A_0.Length - read);
        A_0 = buffer;
      }
      A_2.SetKindAndChars(ValueKind4.Formatted, A_0);
    }

    protected override void Parse(char[] A_0, int A_1, int A_2)
    {
      // Separators must be cached before parsing, because ParseLiteral writes groupingSeparator.
      ApplySymbols(Context.wop());
      StringBuilder pattern = new StringBuilder(A_2 - A_1);
      // pxi rewrites the range into the builder; parsing then runs on that copy from index 0.
      pxi(A_0, A_1, A_2, pattern);
      A_0 = pattern.ToString().ToCharArray();
      // The builder is cleared and reused as one of the writer's two buffers.
      pattern.Length = 0;
      A_1 = 0;
      A_2 = A_0.Length;
      StringBuilder literals = new StringBuilder(A_2 - A_1);
      ExcelWriter writer = new ExcelWriter(Context, pattern, literals);
      ParseSegments(A_0, A_1, A_2, writer);
      // A null result leaves bounds null, so ApplyPlaceholders returns the literal output
      // unchanged.
      pxn = writer.glx();
      if (pxn != null)
      {
        segmentWidths = writer.gmb();
        segmentShifts = writer.gmc();
        extraLength = writer.gma();
        rightAligned = writer.gmd();
        segmentOffsets = writer.gme();
        runStarts = writer.gmf();
        placeholders = writer.gmg();
        for (int index = 0; index < segmentWidths.Length; ++index)
        {
          int[] widths = segmentWidths[index];
          if (widths == null)
            continue;
          if (!rightAligned[index])
          {
            // Works from the end so each subtraction uses the original previous value: [2, 5, 9]
            // becomes [2, 3, 4].
            for (int k = widths.Length - 1; k > 0; --k)
              widths[k] -= widths[k - 1];
          }
          else
          {
            // Works from the front for descending values: [9, 5, 2] becomes [4, 3, 2].
            for (int k = 1; k < widths.Length; ++k)
              widths[k - 1] -= widths[k];
          }
        }
        if (placeholders != null)
        {
          placeholderCount = 0;
          for (int index = 0; index < placeholders.Length; ++index)
          {
            if (placeholders[index] != null)
              placeholderCount += placeholders[index].Length;
          }
        }
        // One more slot than there are segments, so segment i ends where segment i + 1 starts.
        bounds = new int[pxn.Length + 1];
        signOffsets = new int[bounds.Length];
      }
      // The literal formatter is built whether or not any sub-formatters were found.
      pxm = new ScientificNumberFormatter2(Context, literals.ToString());
    }

    /// <summary>
    /// Consumes one pattern character, or a color tag or a segment, and returns the index after
    /// what it consumed.
    /// </summary>
    protected int ParseLiteral(char[] A_0, int A_1, int A_2, ExcelWriter A_3)
    {
      char c = A_0[A_1];
      // Among the handled characters, '?' and '[' sort above '0'; '#', ',' and '.' sort below it
      // and go to the switch.
      if (c > '0')
      {
        if (c == '?')
        {
          A_3.glx(false);
          A_3.glw();
          // Both '?' and '0' become '#'; only the flag passed to glx tells them apart.
          A_3.glz().Append('#');
          return A_1 + 1;
        }
        if (c == '[')
          return Context.ParseColorTag(A_0, A_1, A_2, A_3.gly(), false);
        return ReadSegment(A_0, A_1, A_2, A_3.gly());
      }
      switch (c)
      {
        case '#':
          A_3.glw();
          A_3.glz().Append(A_0[A_1]);
          return A_1 + 1;
        case ',':
          // Where a ',' or '.' goes depends on pxh.lem().
          if (pxh.lem() >= 0)
            A_3.gly().Append(',');
          else
            A_3.glz().Append(',');
          return A_1 + 1;
        case '.':
          if (pxh.lem() >= 0)
          {
            A_3.gly().Append(groupingSeparator);
          }
          else
          {
            // Records the position of the '.' within the glz buffer before appending it.
            A_3.glx(true, A_3.glz().Length);
            pxh.lej(A_3.glz().Length);
            A_3.glz().Append('.');
          }
          return A_1 + 1;
        case '0':
          A_3.glx(true);
          A_3.glw();
          A_3.glz().Append('#');
          return A_1 + 1;
        default:
          return ReadSegment(A_0, A_1, A_2, A_3.gly());
      }
    }

    protected void ApplySymbols(LocaleFormatter A_0)
    {
      // Both characters are read again whenever the locale changes.
      groupingSeparator = A_0.GetSymbols().pww();
      digitSeparator = A_0.GetSymbols().pwx();
    }

    public override void ApplyLocale(LocaleFormatter A_0)
    {
      ApplySymbols(A_0);
      pxm.WriteCell(A_0);
      // With no sub-formatters only the literal formatter is updated.
      if (pxn == null)
        return;
      for (int index1 = 0; index1 < pxn.Length; ++index1)
      {
        if (pxn[index1] != null)
        {
          NumberFormatter4[] formatters = pxn[index1];
          for (int index = 0; index < formatters.Length; ++index)
            formatters[index].WriteCell(A_0);
        }
      }
    }
}
