/*
 * Finds and decodes PDF417 symbols in a binary image by scanning it line by line, trying rows left
 * to right, columns top to bottom, rows right to left and columns bottom to top until one
 * direction yields a result. Each pass turns every scan line into run widths, looks for a start
 * run pattern followed by a stop run pattern, and records each match as a pixel segment. Segments
 * are grouped into QuadCorners outlines, and consecutive outlines that lie close together are
 * merged. Each outline is then oriented for its direction, its codewords are error-corrected over
 * GF(929), and the decoded characters and four corners are added to the caller's list.
 */
using System;
using System.Drawing;
using System.Text;
using GaldeVik.WebUI;

internal class BarcodeScanner2
{
  /// <summary>
  /// Run widths of the start pattern in modules; they add up to 17, which is why ComputeQuality
  /// divides the summed pixel width by 17.
  /// </summary>
  internal const string StartPattern = "81111113";
  /// <summary>
  /// The stop pattern has nine runs totalling 18 modules, so MeasureRun reports the run eight past
  /// where the stop match begins as the last run of the symbol.
  /// </summary>
  internal const string StopPattern = "711311121";
  private const int DefaultStep = 2;
  /// <summary>
  /// Limit on extra pattern hits during dense scanning: after more than this many, every scan pass
  /// goes back to DefaultStep.
  /// </summary>
  private const int MaxStreak = 6;
  private const int StartMarker = 9393;
  private const int StopMarker = 9394;
  internal const int ScanLeftToRight = 0;
  internal const int ScanRightToLeft = 1;
  internal const int ScanTopToBottom = 2;
  /// <summary>
  /// Entry i equals 2^(i+1), the number of error-correction codewords PDF417 uses at level i (level
  /// 0 gives 2, level 8 gives 512).
  /// </summary>
  internal static readonly int[] PowersOfTwo = new int[9]
  {
    2,
    4,
    8,
    16,
    32,
    64,
    128,
    256,
    512
  };
  /// <summary>
  /// Table 0 is passed to the start-pattern search and table 1 to the stop-pattern search.
  /// </summary>
  internal static int[][] PatternTables;

  static BarcodeScanner2()
  {
    int[] lastTable = new int[7]{ 8, 17, 0, 0, 9393, 9394, 0 };
    // Runs when the class loads, so SymbolCatalog.GetEntries() must return at least one entry
    // before any scanner member can be used.
    lastTable[3] = SymbolCatalog.GetEntries()[0].GetMarker();
    PatternTables = new int[3][]
    {
      new int[7]{ 8, 17, 9393, 9393, 9393, 9394, 0 },
      new int[7]{ 9, 18, 9394, 9394, 9393, 9394, 0 },
      lastTable
    };
  }

  /// <summary>
  /// Each later direction runs only while A_1 is still empty, so a hit in an earlier pass skips the
  /// rest. An exception from any pass ends the search silently and keeps the items already added.
  /// The returned list is the same object passed by reference.
  /// </summary>
  public static PathBuilderList Decode(BitImage A_0, ref PathBuilderList A_1)
  {
    try
    {
      BarcodeScanner2.ScanRowsForward(A_0, ref A_1);
      if (A_1.Count == 0)
        BarcodeScanner2.ScanColumnsDown(A_0, ref A_1);
      if (A_1.Count == 0)
        BarcodeScanner2.ScanRowsBackward(A_0, ref A_1);
      if (A_1.Count == 0)
        BarcodeScanner2.ScanColumnsUp(A_0, ref A_1);
    }
    catch (Exception)
    {
    }
    return A_1;
  }

  private static void ScanColumnsUp(BitImage A_0, ref PathBuilderList A_1)
  {
    Rectangle rectangle1 = A_0.GetBounds();
    int height = rectangle1.Height;
    Rectangle rectangle2 = A_0.GetBounds();
    int width = rectangle2.Width;
    int step = DefaultStep;
    bool flag = false;
    int streak = 0;
    SegmentList segments = new SegmentList();
    // The step adapts: the first start hit switches to every column, and after more than MaxStreak
    // further hits it drops back to every second column. The flag and the streak carry over from
    // column to column.
    for (int x = 0; x < width; x += step)
    {
      // Traces the column from the bottom pixel up to row 0, so run 0 begins at the bottom edge.
      RegionTracer tracer = new RegionTracer(x, height - 1, x, 0, A_0, (ScanOptions2) null);
      int threshold = tracer.ComputeThreshold();
      IntList runs = tracer.ComputeRow(threshold);
      // Only starts with at least ten more runs after them are tried, leaving room for the start
      // pattern and part of what follows.
      for (int start = 0; start < runs.Count - 9; ++start)
      {
        float quality = BarcodeScanner2.ComputeQualityAt(runs, start);
        if (quality <= 0f)
          continue;
        if (flag)
        {
          ++streak;
          if (streak > MaxStreak)
          {
            streak = 0;
            flag = false;
            step = DefaultStep;
          }
        }
        else
        {
          flag = true;
          step = 1;
        }
        int end = BarcodeScanner2.MeasureRunAt(runs, start, quality);
        if (end <= 0)
          continue;
        // Each run width is subtracted from the bottom row to find the pixel where run start
        // begins; for example, with height 100 and runs 5 and 3 before it, y becomes 92.
        int y = height - 1;
        for (int index = 0; index < start; ++index)
          y -= runs.GetAt(index);
        Point from = new Point(x, y);
        for (int index = start; index <= end; ++index)
          y -= runs.GetAt(index);
        // After subtracting the last run, y is one pixel past the segment, so adding 1 makes the
        // end point inclusive.
        Point to = new Point(x, y + 1);
        segments.Add(new Segment(from, to, quality, threshold));
        start = end - 1;
      }
    }
    // At least two segments are required before grouping, so a single matched line is never
    // decoded.
    if (segments.Count <= 1)
      return;
    QuadCornersCollection symbols = BarcodeScanner2.FindSymbols(segments, A_0);
    if (symbols == null || symbols.Count <= 0)
      return;
    for (int index = 0; index < symbols.Count; ++index)
    {
      symbols.GetAt(index).ResolveBottomUp(A_0);
      BarcodeScanner2.DecodeSymbol(symbols.GetAt(index), A_0, ref A_1);
    }
  }

  private static void ScanRowsBackward(BitImage A_0, ref PathBuilderList A_1)
  {
    Rectangle rectangle1 = A_0.GetBounds();
    int height = rectangle1.Height;
    Rectangle rectangle2 = A_0.GetBounds();
    int width = rectangle2.Width;
    int step = DefaultStep;
    bool flag = false;
    int streak = 0;
    SegmentList segments = new SegmentList();
    for (int y = 0; y < height; y += step)
    {
      // Traces the row from the rightmost pixel to x = 0, so run offsets are subtracted from width
      // - 1 below.
      RegionTracer tracer = new RegionTracer(width - 1, y, 0, y, A_0, (ScanOptions2) null);
      int threshold = tracer.ComputeThreshold();
      IntList runs = tracer.ComputeRow(threshold);
      for (int start = 0; start < runs.Count - 9; ++start)
      {
        float quality = BarcodeScanner2.ComputeQualityAt(runs, start);
        if (quality <= 0f)
          continue;
        if (flag)
        {
          ++streak;
          if (streak > MaxStreak)
          {
            streak = 0;
            flag = false;
            step = DefaultStep;
          }
        }
        else
        {
          flag = true;
          step = 1;
        }
        int end = BarcodeScanner2.MeasureRunAt(runs, start, quality);
        if (end <= 0)
          continue;
        int x = width - 1;
        for (int index = 0; index < start; ++index)
          x -= runs.GetAt(index);
        Point from = new Point(x, y);
        for (int index = start; index <= end; ++index)
          x -= runs.GetAt(index);
        // Adding 1 makes the right-to-left end point the last pixel of the final run rather than
        // one pixel beyond it.
        Point to = new Point(x + 1, y);
        segments.Add(new Segment(from, to, quality, threshold));
        start = end - 1;
      }
    }
    if (segments.Count <= 1)
      return;
    QuadCornersCollection symbols = BarcodeScanner2.FindSymbols(segments, A_0);
    if (symbols == null || symbols.Count <= 0)
      return;
    for (int index = 0; index < symbols.Count; ++index)
    {
      symbols.GetAt(index).ResolveRightToLeft(A_0);
      BarcodeScanner2.DecodeSymbol(symbols.GetAt(index), A_0, ref A_1);
    }
  }

  private static void ScanColumnsDown(BitImage A_0, ref PathBuilderList A_1)
  {
    Rectangle rectangle1 = A_0.GetBounds();
    int height = rectangle1.Height;
    Rectangle rectangle2 = A_0.GetBounds();
    int width = rectangle2.Width;
    int step = DefaultStep;
    bool flag = false;
    int streak = 0;
    SegmentList segments = new SegmentList();
    for (int x = 0; x < width; x += step)
    {
      // Traces the column top to bottom, so offsets grow from y = 0.
      RegionTracer tracer = new RegionTracer(x, 0, x, height - 1, A_0, (ScanOptions2) null);
      int threshold = tracer.ComputeThreshold();
      IntList runs = tracer.ComputeRow(threshold);
      for (int start = 0; start < runs.Count - 9; ++start)
      {
        float quality = BarcodeScanner2.ComputeQualityAt(runs, start);
        if (quality <= 0f)
          continue;
        if (flag)
        {
          ++streak;
          if (streak > MaxStreak)
          {
            streak = 0;
            flag = false;
            step = DefaultStep;
          }
        }
        else
        {
          flag = true;
          step = 1;
        }
        int end = BarcodeScanner2.MeasureRunAt(runs, start, quality);
        if (end <= 0)
          continue;
        int y = 0;
        for (int index = 0; index < start; ++index)
          y += runs.GetAt(index);
        Point from = new Point(x, y);
        for (int index = start; index <= end; ++index)
          y += runs.GetAt(index);
        // Subtracting 1 turns the running total into the last pixel of the stop pattern's final
        // run; for example, runs totalling 60 from y = 0 give an end at y = 59.
        Point to = new Point(x, y - 1);
        segments.Add(new Segment(from, to, quality, threshold));
        start = end + 1;
      }
    }
    if (segments.Count <= 1)
      return;
    QuadCornersCollection symbols = BarcodeScanner2.FindSymbols(segments, A_0);
    if (symbols == null || symbols.Count <= 0)
      return;
    for (int index = 0; index < symbols.Count; ++index)
    {
      symbols.GetAt(index).ResolveTopDown(A_0);
      BarcodeScanner2.DecodeSymbol(symbols.GetAt(index), A_0, ref A_1);
    }
  }

  private static void ScanRowsForward(BitImage A_0, ref PathBuilderList A_1)
  {
    Rectangle rectangle1 = A_0.GetBounds();
    int height = rectangle1.Height;
    Rectangle rectangle2 = A_0.GetBounds();
    int width = rectangle2.Width;
    int step = DefaultStep;
    bool flag = false;
    int streak = 0;
    SegmentList segments = new SegmentList();
    for (int y = 0; y < height; y += step)
    {
      RegionTracer tracer = new RegionTracer(0, y, width - 1, y, A_0, (ScanOptions2) null);
      int threshold = tracer.ComputeThreshold();
      IntList runs = tracer.ComputeRow(threshold);
      // Only this pass skips rows with fewer than 23 runs before testing any start position.
      if (runs.Count < 23)
        continue;
      for (int start = 0; start < runs.Count - 9; ++start)
      {
        float quality = BarcodeScanner2.ComputeQualityAt(runs, start);
        if (quality <= 0f)
          continue;
        if (flag)
        {
          ++streak;
          if (streak > MaxStreak)
          {
            streak = 0;
            flag = false;
            step = DefaultStep;
          }
        }
        else
        {
          flag = true;
          step = 1;
        }
        int end = BarcodeScanner2.MeasureRunAt(runs, start, quality);
        if (end <= 0)
          continue;
        int x = 0;
        for (int index = 0; index < start; ++index)
          x += runs.GetAt(index);
        Point from = new Point(x, y);
        for (int index = start; index <= end; ++index)
          x += runs.GetAt(index);
        // The end x is inclusive: after summing runs start to end, x points one pixel past the
        // match.
        Point to = new Point(x - 1, y);
        segments.Add(new Segment(from, to, quality, threshold));
        start = end + 1;
      }
    }
    if (segments.Count <= 1)
      return;
    QuadCornersCollection symbols = BarcodeScanner2.FindSymbols(segments, A_0);
    if (symbols == null || symbols.Count <= 0)
      return;
    for (int index = 0; index < symbols.Count; ++index)
    {
      symbols.GetAt(index).ResolveLeftToRight(A_0);
      // Unlike the other passes, a failure in one symbol here is swallowed so that the remaining
      // symbols are still decoded.
      try
      {
        BarcodeScanner2.DecodeSymbol(symbols.GetAt(index), A_0, ref A_1);
      }
      catch (Exception)
      {
      }
    }
  }

  private static void DecodeSymbol(QuadCorners A_0, BitImage A_1, ref PathBuilderList A_2)
  {
    // A null or empty codeword list means the outline could not be read, and the symbol is dropped
    // without a record.
    IntList codewords = A_0.ReadCodewords(A_1);
    if (codewords == null || codewords.Count <= 0)
      return;
    TextCodec codec = new TextCodec();
    // Correction runs before text decoding, using the level the outline itself reports.
    codewords = BarcodeScanner2.CorrectErrors(codewords, A_0.GetErrorCorrectionLevel());
    IntList2 values = codec.DecodeSource(codewords);
    if (values == null || values.Count <= 0)
      return;
    StringBuilder stringBuilder = new StringBuilder();
    // Each decoded value is narrowed to a single UTF-16 char, so values above 0xFFFF would be
    // truncated.
    for (int index = 0; index < values.Count; ++index)
      stringBuilder.Append((char) values.GetAt(index));
    TextVinRecord record = new TextVinRecord(stringBuilder.ToString().ToCharArray(), EncodingMode.Pdf417);
    // Corners are added in clockwise order from the top left, so consumers can rely on that order.
    record.Points().Add(A_0.TopLeft);
    record.Points().Add(A_0.TopRight);
    record.Points().Add(A_0.BottomRight);
    record.Points().Add(A_0.BottomLeft);
    record.SetIndices(values.ToIntArray());
    record.Note = codec.Text();
    record.Position = codec.Count();
    record.IsMarked = codec.IsCompact();
    A_2.Add((BarcodeItem) record);
  }

  private static IntList CorrectErrors(IntList A_0, int A_1)
  {
    // An out-of-range level leaves the codewords uncorrected instead of failing.
    if (A_1 < 0 || A_1 >= BarcodeScanner2.PowersOfTwo.Length)
      return A_0;
    // GF(929) with generator 3 is the field PDF417 error correction is defined over.
    GaloisField field = new ModularField(929, 3);
    ReedSolomonBase decoder = new ReverseTransform(field);
    int[] received = new int[A_0.Count];
    for (int index = 0; index < A_0.Count; ++index)
      received[index] = A_0.GetAt(index);
    // The second argument is the number of error-correction codewords; level 2 gives
    // PowersOfTwo[2] = 8.
    int[] corrected = decoder.Decode(received, BarcodeScanner2.PowersOfTwo[A_1]);
    IntList result = new IntList();
    // Copies only as many values as were received, so the result has the same length as the input.
    for (int index = 0; index < A_0.Count; ++index)
      result.Add(corrected[index]);
    return result;
  }

  private static QuadCornersCollection FindSymbols(SegmentList A_0, BitImage A_1)
  {
    QuadCornersCollection symbols = new QuadCornersCollection();
    // Each segment joins the first existing group whose TryAppend accepts it; otherwise it starts
    // a new group. The result therefore depends on segment order.
    for (int index1 = 0; index1 < A_0.Count; ++index1)
    {
      bool matched = false;
      for (int index2 = 0; index2 < symbols.Count; ++index2)
      {
        matched = symbols.GetAt(index2).TryAppend(A_0.GetAt(index1), A_1);
        if (matched)
          break;
      }
      if (!matched)
        symbols.Add(new QuadCorners(A_0.GetAt(index1)));
    }
    symbols = BarcodeScanner2.MergeAdjacent(symbols);
    return symbols;
  }

  /// <summary>
  /// Repeats merging passes until a pass merges nothing or one outline is left. Within a pass, a
  /// merged pair is skipped as a whole, so one outline merges with at most one neighbour per pass.
  /// </summary>
  private static QuadCornersCollection MergeAdjacent(QuadCornersCollection A_0)
  {
    bool changed = true;
    while (changed && A_0.Count > 1)
    {
      changed = false;
      QuadCornersCollection merged = new QuadCornersCollection();
      for (int index = 1; index < A_0.Count; ++index)
      {
        if (BarcodeScanner2.AreAdjacent(A_0.GetAt(index - 1), A_0.GetAt(index)))
        {
          merged.Add(BarcodeScanner2.Merge(A_0.GetAt(index - 1), A_0.GetAt(index)));
          // Skips the outline just absorbed; if only one outline remains after it, that outline is
          // appended, since the loop will not visit it as index - 1.
          ++index;
          if (index + 1 == A_0.Count)
            merged.Add(A_0.GetAt(index));
          changed = true;
        }
        else
        {
          merged.Add(A_0.GetAt(index - 1));
          if (index + 1 == A_0.Count)
            merged.Add(A_0.GetAt(index));
        }
      }
      A_0 = merged;
    }
    return A_0;
  }

  private static bool AreAdjacent(QuadCorners A_0, QuadCorners A_1)
  {
    // An outline counts as turned when its bottom edge spans more in X than in Y. Outlines of
    // different orientation are never adjacent.
    bool firstTurned = Math.Abs(A_0.BottomLeft.X - A_0.BottomRight.X) > Math.Abs(A_0.BottomLeft.Y - A_0.BottomRight.Y);
    bool secondTurned = Math.Abs(A_1.BottomLeft.X - A_1.BottomRight.X) > Math.Abs(A_1.BottomLeft.Y - A_1.BottomRight.Y);
    if (firstTurned != secondTurned)
      return false;
    // The extent is measured from top-left to bottom-left along X, or along Y for a turned
    // outline, counting both end pixels.
    int num1 = A_0.BottomLeft.X - A_0.TopLeft.X + 1;
    if (firstTurned)
      num1 = A_0.BottomLeft.Y - A_0.TopLeft.Y + 1;
    int num2 = A_1.BottomLeft.X - A_1.TopLeft.X + 1;
    if (secondTurned)
      num2 = A_1.BottomLeft.Y - A_1.TopLeft.Y + 1;
    int gap = A_1.TopLeft.X - A_0.BottomLeft.X;
    if (firstTurned)
      gap = A_1.TopLeft.Y - A_0.BottomLeft.Y;
    // The outlines are adjacent when the gap is less than half of either extent; for example, with
    // extents 20 and 10, a gap of 9 passes because 18 < 20. A negative gap (overlap) always
    // passes.
    if (gap * 2 < num1)
      return true;
    return gap * 2 < num2;
  }

  private static QuadCorners Merge(QuadCorners A_0, QuadCorners A_1)
  {
    // Mutates and returns the first outline, extending its bottom edge to the second outline's, so
    // the first object now spans both.
    A_0.BottomLeft = A_1.BottomLeft;
    A_0.BottomRight = A_1.BottomRight;
    return A_0;
  }

  private static float ComputeQualityAt(IntList A_0, int A_1)
  {
    return BarcodeScanner2.ComputeQuality(A_0, A_1);
  }

  private static int MeasureRunAt(IntList A_0, int A_1, float A_2)
  {
    return BarcodeScanner2.MeasureRun(A_0, A_1, A_2);
  }

  internal static float ComputeQuality(IntList A_0, int A_1)
  {
    PatternMap patternMap = new PatternMap();
    patternMap.Put(int.Parse(BarCodeHtmlHelper.DecodeString("", 7)), StartMarker);
    // The match must report StartMarker at position 0 for the runs at A_1 to count as a start
    // pattern.
    PatternMatch match = PatternMatch.Find(A_0, patternMap, A_1, BarcodeScanner2.PatternTables[0]);
    int code = match.GetAt(0);
    if (code != StartMarker)
      return -1f;
    int previous = int.MaxValue;
    // Index 1 is treated like index 0 here: its preceding run is never checked, and int.MaxValue
    // stands in for it.
    if (A_1 > 1)
      previous = A_0.GetAt(A_1 - 1);
    int sum = 0;
    for (int index = 0; index < 8; ++index)
      sum += A_0.GetAt(A_1 + index);
    // The run before the start must be strictly wider than the start's first bar, which acts as a
    // quiet zone.
    if (previous <= A_0.GetAt(A_1))
      return -1f;
    // Returns the average module width in pixels; eight runs totalling 34 pixels give 34 / 17 = 2.
    return (float) sum / 17f;
  }

  internal static int MeasureRun(IntList A_0, int A_1, float A_2)
  {
    PatternMap patternMap = new PatternMap();
    patternMap.Put(int.Parse(BarCodeHtmlHelper.DecodeString("", 2)), StopMarker);
    // The search for the stop pattern begins eight runs after the start position, just past the
    // start pattern.
    for (int start = A_1 + 8; start < A_0.Count; ++start)
    {
      PatternMatch match = PatternMatch.Find(A_0, patternMap, start, BarcodeScanner2.PatternTables[1]);
      if (match.GetAt(1) != StopMarker)
        continue;
      int end = start + 8;
      // When the stop ends within two runs of the end of the list, there is no trailing run to
      // check, and the match is accepted.
      if (end >= A_0.Count - 2)
        return end;
      // Otherwise the run after the stop must be wider than the stop's first run, mirroring the
      // quiet-zone test for the start.
      if (A_0.GetAt(end + 1) > A_0.GetAt(start))
        return end;
    }
    // A result of -1 means no stop was found; callers discard the start and move on to the next
    // position.
    return -1;
  }
}
