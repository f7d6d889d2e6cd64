/*
 * Builds a grid layout for a numbered version, reads per-version values from DigitTable, and
 * parses a square bit matrix through EncodingInput. The EncodingInput constructor validates the
 * matrix and its side, then immediately reads a ring of cells around the centre to derive a block
 * count and block size, and looks up a total capacity in QrVersionTable. The derived counts are
 * fixed at construction; replacing Matrix later does not re-read them.
 */
using System;
using System.Drawing;
using GaldeVik.WebUI;
using System.Collections;
using System.Text;

internal partial class BarcodeLayout
{
  /// <summary>
  /// The side grows by 4 per version, so version 1 gives 21 and version 2 gives 25; every call
  /// passes coordinates derived from that side.
  /// </summary>
  private sprᤨ BuildMatrix(int version)
  {
    int size = 17 + 4 * version;
    sprᤨ matrix = new sprᤨ(size);
    // With side 21 these three calls start at (0,0), (0,13) and (13,0), covering the three corners
    // other than the one at the far row and column.
    ᜀ(matrix, 0, 0, 9, 9);
    ᜀ(matrix, 0, size - 8, 9, 8);
    ᜀ(matrix, size - 8, 0, 8, 9);
    sprᤸ positions = this.GetAlignmentCoordinates(version);
    int count = positions.Count;
    for (int row = 0; row < count; row++)
    {
      int top = positions.ᜀ(row) - 2;
      for (int col = 0; col < count; col++)
      {
        // These three pairings are the first-first, first-last and last-first coordinates, which
        // fall on the corner regions already handled above, so only the remaining pairs are passed
        // on.
        if (row == 0 && col == 0)
          continue;
        if (row == 0 && col == count - 1)
          continue;
        if (row == count - 1 && col == 0)
          continue;
        // Subtracting 2 and passing 5 describes a span from position-2 to position+2 around each
        // listed coordinate.
        ᜀ(matrix, top, positions.ᜀ(col) - 2, 5, 5);
      }
    }
    // For side 21 the extent is 21-17=4, so the span runs from 9 to 12 and stops just before 13,
    // where the far corner region starts.
    ᜀ(matrix, 9, 6, size - 17, 1);
    ᜀ(matrix, 6, 9, 1, size - 17);
    // Only versions 7 and above add the two extra 6-by-3 and 3-by-6 regions near the far ends.
    if (version > 6)
    {
      ᜀ(matrix, 0, size - 11, 6, 3);
      ᜀ(matrix, size - 11, 0, 3, 6);
    }
    return matrix;
  }

  private sprᤸ GetAlignmentCoordinates(int version)
  {
    sprᤸ positions = new sprᤸ();
    // Versions are 1-based, so version 1 reads row 0; a version of 0 or past the table's end
    // throws IndexOutOfRangeException.
    int[] table = DigitTable.ᜐ[version - 1];
    for (int i = 0; i < table.Length; i++)
    {
      // A negative entry ends the list, so rows can be padded with negatives and only the leading
      // non-negative values are returned.
      if (table[i] < 0)
        break;
      positions.Add(table[i]);
    }
    return positions;
  }

  private int GetCodewordRatio(int version, int level)
  {
    // Integer division truncates toward zero, and a zero sum in the divisor throws
    // DivideByZeroException.
    return DigitTable.ᜈ[version - 1][level] / (DigitTable.ᜉ[version - 1][level] + DigitTable.ᜊ[version - 1][level]);
  }

  private int GetCodewordQuotient(int version, int level, bool roundUp)
  {
    // This is a ceiling division when roundUp is set: for example, a difference of 70 over a
    // divisor of 4 gives 17 with remainder 2, which becomes 18.
    int quotient = (DigitTable.ᜇ[version - 1] - DigitTable.ᜈ[version - 1][level]) / (DigitTable.ᜉ[version - 1][level] + DigitTable.ᜊ[version - 1][level]);
    if (roundUp)
    {
      int remainder = (DigitTable.ᜇ[version - 1] - DigitTable.ᜈ[version - 1][level]) % (DigitTable.ᜉ[version - 1][level] + DigitTable.ᜊ[version - 1][level]);
      if (remainder != 0)
        quotient++;
    }
    return quotient;
  }

  /// <summary>
  /// Holds a validated square matrix, a side of Left or Right, and a layout mask, plus counts
  /// derived from the matrix once in the constructor.
  /// </summary>
  private class EncodingInput
  {
    private sprᤨ bitMatrix;
    private Edge.EdgeSide direction;
    private LayoutInfo mask;
    /// <summary>
    /// These defaults only last until ReadSymbolBits overwrites them at the end of construction.
    /// </summary>
    private int blockCount = 1;
    private int blockSize = -1;
    private int totalCapacity = -1;

    public EncodingInput(sprᤨ matrix, Edge.EdgeSide side, LayoutInfo layoutMask)
    {
      int key = 5;
      if (matrix == null)
        throw new ArgumentNullException(BarCodeHtmlHelper.DecodeString("", key), BarCodeHtmlHelper.DecodeString("", key));
      // The matrix must be square, odd-sided and from 15 to 151 per side; an odd side gives an
      // exact centre, for example 15 gives centre 7.
      if (matrix.ᜁ() != matrix.ᜀ())
        throw new ArgumentException(BarCodeHtmlHelper.DecodeString("", key));
      if (matrix.ᜁ() < 15)
        throw new ArgumentException(BarCodeHtmlHelper.DecodeString("", key));
      if (matrix.ᜀ() < 15)
        throw new ArgumentException(BarCodeHtmlHelper.DecodeString("", key));
      if (matrix.ᜁ() > 151)
        throw new ArgumentException(BarCodeHtmlHelper.DecodeString("", key));
      if (matrix.ᜀ() > 151)
        throw new ArgumentException(BarCodeHtmlHelper.DecodeString("", key));
      if ((matrix.ᜁ() & 1) != 1)
        throw new ArgumentException(BarCodeHtmlHelper.DecodeString("", key));
      if ((matrix.ᜀ() & 1) != 1)
        throw new ArgumentException(BarCodeHtmlHelper.DecodeString("", key));

      this.bitMatrix = matrix;
      this.mask = layoutMask;
      // Only Left and Right are accepted, which is why FinderOffset never falls back to 0 for a
      // constructed instance.
      switch (side)
      {
        case Edge.EdgeSide.Left:
        case Edge.EdgeSide.Right:
          this.direction = side;
          break;
        default:
          throw new sprᤩ(BarCodeHtmlHelper.DecodeString("", key));
      }

      // This must run after bitMatrix and direction are assigned, because it reads Center and
      // FinderOffset, which depend on both.
      this.ReadSymbolBits();
    }

    public sprᤨ Matrix
    {
      get { return this.bitMatrix; }
      // The setter only swaps the matrix; BlockCount, BlockSize and SpareCapacity still reflect
      // the matrix given to the constructor.
      set { this.bitMatrix = value; }
    }

    public Edge.EdgeSide Direction
    {
      get { return this.direction; }
    }

    public Point Center
    {
      get { return new Point((this.bitMatrix.ᜁ() - 1) / 2, (this.bitMatrix.ᜀ() - 1) / 2); }
    }

    public Point TopLeftCorner
    {
      get
      {
        Point center = this.Center;
        return new Point(center.X - this.FinderOffset, this.Center.Y - this.FinderOffset);
      }
    }

    public Point TopRightCorner
    {
      get
      {
        Point center = this.Center;
        return new Point(center.X + this.FinderOffset, this.Center.Y - this.FinderOffset);
      }
    }

    public Point BottomLeftCorner
    {
      get
      {
        Point center = this.Center;
        return new Point(center.X - this.FinderOffset, this.Center.Y + this.FinderOffset);
      }
    }

    public Point BottomRightCorner
    {
      get
      {
        Point center = this.Center;
        return new Point(center.X + this.FinderOffset, this.Center.Y + this.FinderOffset);
      }
    }

    /// <summary>
    /// Corners sit at the centre plus or minus this offset: with side 15 and centre 7, Left gives
    /// corners at 3 and 11, Right at 1 and 13.
    /// </summary>
    private int FinderOffset
    {
      get
      {
        int offset = 0;
        if (this.Direction == Edge.EdgeSide.Right)
          offset = 6;
        if (this.Direction == Edge.EdgeSide.Left)
          offset = 4;
        return offset;
      }
    }

    public int BlockCount
    {
      get { return this.blockCount; }
    }

    private int BlockSize
    {
      get { return this.blockSize; }
    }

    private int TotalCapacity
    {
      get { return this.totalCapacity; }
    }

    public int SpareCapacity
    {
      get { return this.TotalCapacity - this.BlockSize; }
    }

    public bool IsUpward()
    {
      return this.Direction == Edge.EdgeSide.Left;
    }

    public bool IsDownward()
    {
      return this.Direction == Edge.EdgeSide.Right;
    }

    public LayoutInfo Mask
    {
      get { return this.mask; }
    }

    /// <summary>
    /// Walks a ring one cell outside the corner square, down the left column, right along the
    /// bottom, up the right column and left along the top, skipping the corner cells themselves.
    /// </summary>
    private void ReadSymbolBits()
    {
      int key = 11;
      StringBuilder bits = new StringBuilder();

      for (int y = this.TopLeftCorner.Y + 1; y < this.BottomLeftCorner.Y; y++)
      {
        // For Right, each side holds 11 cells between corners, and dropping the centre cell leaves
        // 10, giving 40 bits; Left gives 4 sides of 7 cells, 28 bits.
        if (this.IsDownward() && y == this.Center.Y)
          continue;
        bits.Append(this.bitMatrix.ᜂ(this.TopLeftCorner.X - 1, y));
      }

      for (int x = this.BottomLeftCorner.X + 1; x < this.BottomRightCorner.X; x++)
      {
        if (this.IsDownward() && x == this.Center.X)
          continue;
        bits.Append(this.bitMatrix.ᜂ(x, this.BottomRightCorner.Y + 1));
      }

      for (int y = this.BottomRightCorner.Y - 1; y > this.TopRightCorner.Y; y--)
      {
        if (this.IsDownward() && y == this.Center.Y)
          continue;
        bits.Append(this.bitMatrix.ᜂ(this.TopRightCorner.X + 1, y));
      }

      for (int x = this.TopRightCorner.X - 1; x > this.TopLeftCorner.X; x--)
      {
        if (this.IsDownward() && x == this.Center.X)
          continue;
        bits.Append(this.bitMatrix.ᜂ(x, this.TopRightCorner.Y - 1));
      }

      string modeBits = bits.ToString();
      // Convert.ToInt32 with base 2 needs the appended text to be 0 and 1 characters. The +1 means
      // the stored fields hold count minus one, so Right allows 1 to 32 blocks and sizes 1 to
      // 2048.
      if (this.IsDownward())
      {
        this.blockCount = Convert.ToInt32(modeBits.Substring(0, 5), 2) + 1;
        this.blockSize = Convert.ToInt32(modeBits.Substring(5, 11), 2) + 1;
      }

      if (this.IsUpward())
      {
        // For Left, two bits give 1 to 4 blocks and six bits give sizes 1 to 64; for example "01"
        // then "000011" gives 2 blocks of size 4.
        this.blockCount = Convert.ToInt32(modeBits.Substring(0, 2), 2) + 1;
        this.blockSize = Convert.ToInt32(modeBits.Substring(2, 6), 2) + 1;
      }

      // Capacity depends on both the block count and the matrix side; a non-positive result is
      // rejected just below.
      this.totalCapacity = QrVersionTable.Find(this.blockCount, this.bitMatrix.ᜀ());
      if (this.blockCount <= 0)
        throw new ArgumentException(BarCodeHtmlHelper.DecodeString("", key));
      if (this.blockSize <= 0)
        throw new ArgumentException(BarCodeHtmlHelper.DecodeString("", key));
      if (this.totalCapacity <= 0)
        throw new ArgumentException(BarCodeHtmlHelper.DecodeString("", key));
    }

    /// <summary>
    /// Counts how many of three cells just outside the top-left corner test true, then picks a
    /// rotation: 0 gives 90, 1 gives 180, 2 gives 270, and 3 leaves the matrix unchanged.
    /// </summary>
    private void OrientMatrix()
    {
      int count = 0;
      Point center = this.Center;
      if (this.bitMatrix.ᜁ(center.X - 1 - this.FinderOffset, this.Center.Y - 1 - this.FinderOffset))
        count++;
      center = this.Center;
      if (this.bitMatrix.ᜁ(center.X - this.FinderOffset, this.Center.Y - 1 - this.FinderOffset))
        count++;
      center = this.Center;
      if (this.bitMatrix.ᜁ(center.X - 1 - this.FinderOffset, this.Center.Y - this.FinderOffset))
        count++;

      switch (count)
      {
        case 0:
          this.bitMatrix = Rotate90(this.bitMatrix);
          break;
        case 1:
          this.bitMatrix = Rotate180(this.bitMatrix);
          break;
        case 2:
          this.bitMatrix = Rotate270(this.bitMatrix);
          break;
      }
    }

    /// <summary>
    /// The result has the same dimensions as the source and is indexed with the coordinates
    /// swapped, which stays in range because the constructor only accepts square matrices.
    /// </summary>
    private static sprᤨ Rotate90(sprᤨ source)
    {
      int width = source.ᜁ();
      int height = source.ᜀ();
      sprᤨ rotated = new sprᤨ(source.ᜁ(), source.ᜀ());
      for (int x = 0; x < width; x++)
      {
        for (int y = 0; y < height; y++)
        {
          rotated.ᜀ(y, x, source.ᜁ(x, height - y - 1));
        }
      }
      return rotated;
    }

    /// <summary>
    /// Each cell pairs with its mirror through the centre; with side 15, (0,0) pairs with (14,14).
    /// </summary>
    private static sprᤨ Rotate180(sprᤨ source)
    {
      int width = source.ᜁ();
      int height = source.ᜀ();
      sprᤨ rotated = new sprᤨ(source.ᜁ(), source.ᜀ());
      for (int x = 0; x < width; x++)
      {
        for (int y = 0; y < height; y++)
        {
          rotated.ᜀ(x, y, source.ᜁ(width - x - 1, height - y - 1));
        }
      }
      return rotated;
    }

    private static sprᤨ Rotate270(sprᤨ source)
    {
      int width = source.ᜁ();
      int height = source.ᜀ();
      sprᤨ rotated = new sprᤨ(source.ᜁ(), source.ᜀ());
      for (int x = 0; x < width; x++)
      {
        for (int y = 0; y < height; y++)
        {
          rotated.ᜀ(y, x, source.ᜁ(width - x - 1, y));
        }
      }
      return rotated;
    }
  }

  private partial class QrVersionTable
  {
    private static ArrayList entries;

    /// <summary>
    /// Fills 36 entries once. First arguments run 1 to 32, with 1 to 4 each appearing twice; second
    /// arguments rise from 15 to 151, the same range the EncodingInput constructor accepts. No two
    /// entries share both of their first two values.
    /// </summary>
    static QrVersionTable()
    {
      QrVersionTable.entries = new ArrayList();

      QrVersionTable.entries.Add(new LookupEntry(1, 15, 17));
      QrVersionTable.entries.Add(new LookupEntry(1, 19, 21));
      QrVersionTable.entries.Add(new LookupEntry(2, 19, 40));
      QrVersionTable.entries.Add(new LookupEntry(2, 23, 48));
      QrVersionTable.entries.Add(new LookupEntry(3, 23, 51));
      QrVersionTable.entries.Add(new LookupEntry(3, 27, 60));
      QrVersionTable.entries.Add(new LookupEntry(4, 27, 76));
      QrVersionTable.entries.Add(new LookupEntry(4, 31, 88));
      QrVersionTable.entries.Add(new LookupEntry(5, 37, 120));
      QrVersionTable.entries.Add(new LookupEntry(6, 41, 156));
      QrVersionTable.entries.Add(new LookupEntry(7, 45, 196));
      QrVersionTable.entries.Add(new LookupEntry(8, 49, 240));
      QrVersionTable.entries.Add(new LookupEntry(9, 53, 230));
      QrVersionTable.entries.Add(new LookupEntry(10, 57, 272));
      QrVersionTable.entries.Add(new LookupEntry(11, 61, 316));
      QrVersionTable.entries.Add(new LookupEntry(12, 67, 364));
      QrVersionTable.entries.Add(new LookupEntry(13, 71, 416));
      QrVersionTable.entries.Add(new LookupEntry(14, 75, 470));
      QrVersionTable.entries.Add(new LookupEntry(15, 79, 528));
      QrVersionTable.entries.Add(new LookupEntry(16, 83, 588));
      QrVersionTable.entries.Add(new LookupEntry(17, 87, 652));
      QrVersionTable.entries.Add(new LookupEntry(18, 91, 720));
      QrVersionTable.entries.Add(new LookupEntry(19, 95, 790));
      QrVersionTable.entries.Add(new LookupEntry(20, 101, 864));
      QrVersionTable.entries.Add(new LookupEntry(21, 105, 940));
      QrVersionTable.entries.Add(new LookupEntry(22, 109, 1020));
      QrVersionTable.entries.Add(new LookupEntry(23, 113, 920));
      QrVersionTable.entries.Add(new LookupEntry(24, 117, 992));
      QrVersionTable.entries.Add(new LookupEntry(25, 121, 1066));
      QrVersionTable.entries.Add(new LookupEntry(26, 125, 1144));
      QrVersionTable.entries.Add(new LookupEntry(27, 131, 1224));
      QrVersionTable.entries.Add(new LookupEntry(28, 135, 1306));
      QrVersionTable.entries.Add(new LookupEntry(29, 139, 1392));
      QrVersionTable.entries.Add(new LookupEntry(30, 143, 1480));
      QrVersionTable.entries.Add(new LookupEntry(31, 147, 1570));
      QrVersionTable.entries.Add(new LookupEntry(32, 151, 1664));
    }
  }
}
