using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;

partial class BarcodeLayout {
  /// <summary>
  /// Samples the image line by line between two points and collects the module runs of every line.
  /// </summary>
  /// <param name="image">The image.</param>
  /// <param name="start">The upper left point of the scanned area.</param>
  /// <param name="end">The lower right point of the scanned area.</param>
  /// <returns>The module matrix, or null if the area cannot be sampled.</returns>
  private static ModuleMatrix BuildRuns(GrayImage image, Point start, Point end) {
    // Calculate difference by the ordinate.
    int height = end.Y - start.Y;
    if (height <= 0)
      return null;
    if (CellWidth <= 0)
      return null;

    // Starting the search at the module center.
    int firstRow = (int) (start.Y + CellHeight / 2);
    int lastRow = end.Y;
    int step = (int) CellHeight;
    float shift = 0;
    // Lag caused by a non-integer module height.
    float lag = Math.Abs((int) CellHeight - CellHeight);
    float skip = 0;
    int left = start.X;
    int right = end.X;
    PathList paths = new PathList();
    IntList colors = new IntList();
    IntList previous = new IntList();

    for (int row = firstRow; row <= lastRow; row += step) {
      // Flag indicates black or white mode.
      bool black = true;
      // The widths of black and white strips.
      IntList widths = new IntList();

      // Adds one pixel to the row when the accumulated fractional height reaches a threshold. For
      // example, with CellHeight 7.5, lag is 0.5 and every line after the first is pushed down one
      // pixel.
      if ((lag >= 0.5 && skip >= 0.5) || (lag < 0.5 && skip >= 1)) {
        row++;
        skip = 0;
      }

      for (int x = left; x <= right; x++) {
        int pixel = image.GetPixel(x, row);
        if (widths.Count == 0) {
          black = pixel < 128;
          widths.Add(1);
          colors.Add(image.GetPixel((int) (x + CellWidth / 2), row) < 128 ? 0 : 255);
        } else if ((pixel < 128) == black) {
          // Lengthens the current strip while the pixel keeps the colour of the run; a colour
          // change starts a new strip.
          widths.Set(widths.Count - 1, widths.Get(widths.Count - 1) + 1);
        } else {
          widths.Add(1);
          black = !black;
        }
      }
      skip += lag;

      // Merge strips of one pixel into their neighbours.
      for (int i = 0; i < widths.Count; i++) {
        int width = widths.Get(i);
        if (width > 1)
          continue;
        if (i == 0) {
          // Assumes a second strip exists. A line that is a single one-pixel strip would index
          // past the end.
          widths.Set(i + 1, widths.Get(i + 1) + width);
          widths.RemoveAt(i);
        } else if (i == widths.Count - 1) {
          widths.Set(i - 1, widths.Get(i - 1) + width);
          widths.RemoveAt(i);
        } else {
          widths.Set(i - 1, widths.Get(i - 1) + (widths.Get(i) + widths.Get(i + 1)));
          widths.RemoveAt(i);
          widths.RemoveAt(i);
        }
        i--;
      }

      // An identical run pattern means the same module row was sampled twice. The row is moved
      // back by half a step and its colour entry dropped, so colors stays aligned with paths.
      if (widths.SameAs(previous)) {
        // Correct of the line search lag.
        row -= step / 2;
        shift += lag;
        // Rounded accumulated lag reaching one whole pixel moves the row down by one and keeps the
        // remainder.
        if (lag > 0 && (int) Math.Round(shift) == 1) {
          row++;
          shift = shift - 1;
        }
        colors.RemoveAt(colors.Count - 1);
      } else {
        previous = new IntList(widths.ToValues());

        // Normalize to module widths.
        FloatList modules = new FloatList();
        foreach (int width in widths)
          modules.Add(width);

        for (int i = 0; i < modules.Count; i++) {
          // Converts pixels to modules and carries the rounding error to the next strip. For
          // example, with CellWidth 4, widths 9 and 7 give 2.25 and 1.75. The first rounds to 2
          // and hands 0.25 on, so the second becomes 2.
          float value = modules.Get(i) / CellWidth;
          int whole = (int) value;
          float fraction = value - whole;
          if (Math.Abs(fraction) <= 0.01)
            modules.Set(i, whole);
          else if (i < modules.Count - 1) {
            if (fraction < 0.5) {
              modules.Set(i, whole > 0 ? whole : 1);
              modules.Set(i + 1, modules.Get(i + 1) + fraction * CellWidth);
            } else {
              modules.Set(i, whole + 1);
              modules.Set(i + 1, modules.Get(i + 1) - (1 - fraction) * CellWidth);
            }
          } else {
            modules.Set(i, whole > 0 ? whole : 1);
            // The last strip absorbs the difference so the row sums to exactly MinRunLength
            // modules.
            while (modules.Total() > MinRunLength)
              modules.Set(modules.Count - 1, modules.Get(modules.Count - 1) - 1);
            while (modules.Total() < MinRunLength)
              modules.Set(modules.Count - 1, modules.Get(modules.Count - 1) + 1);
          }
        }

        widths.Clear();
        foreach (float module in modules)
          widths.Add((int) module);

        // Expand the strips to one value per module.
        IntList bits = new IntList();
        // colors holds one entry per kept path, sampled half a module in. It decides whether even
        // or odd strips are dark.
        int darkParity = colors.Get(paths.Count) == 0 ? 0 : 1;
        for (int i = 0; i < widths.Count; i++) {
          int bit = i % 2 == darkParity ? 1 : 0;
          for (int k = 0; k < widths.Get(i); k++)
            bits.Add(bit);
        }

        paths.Add(bits);
      }
    }

    // An even number of sampled rows is rejected.
    if (paths.Count % 2 == 0)
      return null;

    for (int i = 0; i < paths.Count; i++) {
      // Pads with dark modules or truncates so every path has exactly MinRunLength entries before
      // the matrix is filled.
      while (paths.GetPath(i).Length() > MinRunLength)
        paths.GetPath(i).RemoveAt(paths.GetPath(i).Count - 1);
      while (paths.GetPath(i).Length() < MinRunLength)
        paths.GetPath(i).Add(1);
    }

    ModuleMatrix matrix = new ModuleMatrix(paths.Count);
    for (int i = 0; i < paths.Count; i++) {
      for (int j = 0; j < paths.GetPath(i).Length(); j++) {
        if (paths.GetPath(i).Get(j) == 1)
          matrix.Set(i, j);
      }
    }

    return matrix;
  }

  /// <summary>
  /// Calculates the 4 points around an edge.
  /// </summary>
  /// <param name="edge">The edge.</param>
  /// <returns>An array of 4 points.</returns>
  private static Point[] Neighbors(Edge edge) {
    int y = edge.RoundedY, x = edge.RoundedX;
    // The Point is built as (y, x), so X holds the row and Y holds the column.
    Point first = new Point(y - 2, x), second = new Point(y + 2, x), third = new Point(y, x - 2), fourth = new Point(y, x + 2);
    Point[] points = new Point[4];
    points[0] = first;
    points[1] = second;
    points[2] = third;
    points[3] = fourth;
    return points;
  }

  /// <summary>
  /// Decode a QR code.
  /// </summary>
  /// <param name="locator">The located QR code.</param>
  /// <param name="image">The image.</param>
  /// <returns>The barcode string.</returns>
  private StringBuilder BuildPath(QrCodeLocator locator, GrayImage image) {
    int dimension;
    dimension = locator.Dimension();
    if (dimension < 0)
      return null;
    BitGrid grid = Trace(image, locator, dimension);
    if (grid == null)
      return null;
    StringBuilder result = this.ToPathString(grid);
    return result;
  }

  /// <summary>
  /// Reads the data codewords of a QR code bits matrix and decodes them.
  /// </summary>
  /// <param name="grid">QR code bits matrix.</param>
  /// <returns>The string that has been read if decoded; otherwise null.</returns>
  private StringBuilder ToPathString(BitGrid grid) {
    this.LoadGrid(grid);

    // The raw bytes of this matrix.
    int version = this.GetVersion ();
    int level = this.GetFormatInformation().ErrorCorrectionLevel();
    byte[] codewords = ReadCodewords(version);
    if (codewords == null)
      return null;

    DataChunk[] chunks = this.SplitBlocks(codewords, version, level);
    int total = 0;
    // Only the first Offset bytes of each block are data; the rest is excluded from the total.
    for (int i = 0; i < chunks.Length; i++)
      total += chunks[i].Offset;

    // Create a single array consisting of all data codewords.
    byte[] data = new byte[total];
    int index = 0;
    for (int i = 0; i < chunks.Length; i++) {
      DataChunk chunk = chunks[i];
      byte[] bytes = chunk.Bytes;
      int count = chunk.Offset;
      ResetBuffer(bytes, count);
      for (int j = 0; j < count; j++)
        data[index++] = bytes[j];
    }

    StreamCodec codec = new StreamCodec();
    codec.SetLimit(version);
    BitStreamReader reader = new BitStreamReader(data);
    return codec.Encode(reader);
  }

  private static void ResetBuffer(byte[] buffer, int count) {
  }

  /// <summary>
  /// Locate QR bits.
  /// </summary>
  /// <param name="image">The image.</param>
  /// <param name="locator">The located finder patterns.</param>
  /// <param name="dimension">The number of modules per side.</param>
  /// <returns>The QR bits matrix.</returns>
  private static BitGrid Trace(GrayImage image, QrCodeLocator locator, int dimension) {
    PointF alignment = locator.FindAlignment(image);
    // Finder centres lie 3.5 modules in from the edges. Without an alignment pattern, the fourth
    // point is the parallelogram corner (third − second + first) at dimension − 3.5. With an
    // alignment pattern, the point is 3 modules further in. For example, in a 25-module symbol
    // these are 21.5 and 18.5.
    float far = dimension - 3.5f;
    float sourceAlignX, sourceAlignY, targetAlignX, targetAlignY;
    if (alignment.X == -1 || alignment.Y == -1) {
      // Finder coordinates are swapped here (Y into X) to match the transposed convention used for
      // the target points.
      targetAlignX = locator.ThirdFinder.GetY() - locator.SecondFinder.GetY() + locator.FirstFinder.GetY();
      targetAlignY = locator.ThirdFinder.GetX() - locator.SecondFinder.GetX() + locator.FirstFinder.GetX();
      sourceAlignX = sourceAlignY = far;
    } else {
      targetAlignX = alignment.X;
      targetAlignY = alignment.Y;
      sourceAlignX = sourceAlignY = far - 3;
    }

    // Align the skew of QR code bar.
    float secondY = locator.SecondFinder.GetY(), secondX = locator.SecondFinder.GetX();
    float thirdY = locator.ThirdFinder.GetY(), thirdX = locator.ThirdFinder.GetX();
    float firstY = locator.FirstFinder.GetY(), firstX = locator.FirstFinder.GetX();
    int threshold = image.GetThreshold(image.GetBounds());
    CoordinateScaler scaler = new CoordinateScaler(MatrixFactory.Create(3.5f, 3.5f, far, 3.5f, sourceAlignX, sourceAlignY, 3.5f, far,
      secondY, secondX, thirdY, thirdX, targetAlignX, targetAlignY, firstY, firstX));
    scaler.SetScale(image.GetBounds().Width, image.GetBounds().Height);
    PointF topLeft = scaler.Map(0, 0), topRight = scaler.Map(dimension, 0), bottomRight = scaler.Map(dimension, dimension), bottomLeft = scaler.Map(0, dimension);
    locator.SetCorners(topLeft, topRight, bottomRight, bottomLeft);

    BitGrid grid = new BitGrid(dimension);
    // n advances by two and is halved, so each column is sampled once at its module centre (+0.5).
    int limit = dimension << 1;
    for (int row = 0; row < dimension; row++) {
      float y = row + 0.5f;
      for (int n = 0; n < limit; n += 2) {
        float x = (n >> 1) + 0.5f;
        PointF point = scaler.Map(x, y);
        // Pixels darker than the whole-image threshold set the bit.
        if (image.GetPixel((int) point.X, (int) point.Y) < threshold)
          grid.SetBit(row, n >> 1);
      }
    }

    return grid;
  }

  /// <summary>
  /// Groups edges lying close to each other and numbers every group.
  /// </summary>
  /// <param name="edges">The edges.</param>
  /// <param name="image">The image.</param>
  private static void MergeCellGroups(EdgeList edges, GrayImage image) {
    if (edges.Count <= 1)
      return;

    int group = 0;
    EdgeList merged = new EdgeList();
    while (edges.Count > 0) {
      EdgeList cell = new EdgeList();
      cell.Add(edges.GetEdge(0));
      Edge first = edges.GetEdge(0);
      IntList indices = new IntList();
      for (int i = 1; i < edges.Count; i++) {
        Edge other = edges.GetEdge(i);
        // Edges join the first edge's group when both anchor offsets are within the larger of
        // their two slopes.
        int dx = Math.Abs(first.GetAnchor().X - other.GetAnchor().X);
        int dy = Math.Abs(first.GetAnchor().Y - other.GetAnchor().Y);
        float limit = Math.Max(first.GetSlope(), other.GetSlope());
        if (dx <= limit && dy <= limit) {
          cell.Add(other);
          indices.Add(i);
        }
      }

      if (cell.Count > 1) {
        CollectFeatures(cell, image);
        for (int k = 0; k < indices.Count; k++)
          edges.RemoveAt(indices.Get(k) - k);
      }

      foreach (Edge edge in cell)
        edge.SetNumber(group);

      group++;
      // The first edge is removed after its group's members, which keeps the stored indices valid
      // during the loop above.
      edges.RemoveAt(0);
      merged.AddRange(cell.ToEdgeArray());
      cell.Clear();
    }

    // Edges are returned in group order, each carrying its group number.
    edges.AddRange(merged);
  }
}
