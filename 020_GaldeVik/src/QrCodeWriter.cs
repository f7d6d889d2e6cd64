/*
 * Converts a text into a grid of dark and light modules and returns it as rows of '1' and '0'
 * characters separated by newlines. Decode hands the text to EncodeText, which picks a mode and
 * checks the length. It then either delegates to CodeBuilder, or builds codewords (digit pairs and
 * shifted ASCII, or a byte run), pads them to the capacity of one VersionTable row, and appends
 * GF(256) polynomial check codewords from CodecTables. PlaceModules then lays the bits out
 * diagonally and frames each region with border lines. The chosen table row (sizeIndex) and the
 * allowed shape (symbolShape) are the state shared along this path; either the constructor fixes
 * them or capacity selects them.
 */
using System.Collections;
using System.Text;

internal class QrCodeWriter:EncoderBase
{
  /// <summary>
  /// These three values act as shape selectors for FindVersion: 0 accepts any VersionTable row,
  /// while 1 or 2 must equal a row's column 0.
  /// </summary>
  internal static readonly int ModeNumeric;
  internal static readonly int ModeAlphanumeric;
  internal static readonly int ModeByte;
  
  /// <summary>
  /// Restricts which VersionTable rows FindVersion may pick. It defaults to 1 and becomes the fixed
  /// row's own shape when a size is given.
  /// </summary>
  private readonly int symbolShape;
  private readonly int symbolRows;
  private readonly int symbolColumns;
  /// <summary>
  /// Index into VersionTable, or -1 while the size is still to be chosen from the encoded length.
  /// </summary>
  private int sizeIndex;
  private BarcodeMode mode;
  /// <summary>
  /// When non-empty, Decode passes this to ᜇ in place of the argument text. The text that gets
  /// encoded is still the argument.
  /// </summary>
  private string content ;
  protected string GetContent()
	{
		return content ;
	}
  protected void SetContent(string value)
	{
		content = value ;
	}
  static QrCodeWriter()
  {
    ModeNumeric = 0;
    ModeAlphanumeric = 1;
    ModeByte = 2;
  }
  /// <summary>
  /// A control with Rows and RotationAngle both 0 leaves sizeIndex at -1, so a size is chosen
  /// later. Otherwise those two values are taken as the total symbol height and width, and must
  /// match a table row exactly.
  /// </summary>
  internal QrCodeWriter(BarcodeControl control):base(control)
  {
    int num = 14;
    this.symbolShape = QrCodeWriter.ModeAlphanumeric;
    this.sizeIndex = -1;
    this.content = string.Empty;
    this.mode = control.Mode;
    if (control.Rows == 0 && control.RotationAngle == 0)
      return;
    this.symbolRows = control.Rows;
    this.symbolColumns = control.RotationAngle;
    // For example, Rows 8 and RotationAngle 32 match row 4 (6 data rows plus 2 border rows, 28
    // data columns plus 4 border columns), giving sizeIndex 4.
    this.sizeIndex = QrCodeWriter.CodecTables.CountBlocks(this.symbolRows, this.symbolColumns);
    if (this.sizeIndex == -1)
      throw new BarcodeEncodingException(string.Format(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("ǭ問劑挓搕㕗圙", num), (object) this.symbolRows, (object) this.symbolColumns));
    // Fixing the shape to the matched row's column 0 keeps later FindVersion calls within rows of
    // that same shape.
    this.symbolShape = QrCodeWriter.VersionTable.Table[this.sizeIndex, 0];
  }
  internal override void WriteOutput()
  {
    this.Layout.ᜃ(this.Layout.NarrowBarWidth);
  }
  /// <summary>
  /// The text that gets encoded is always the argument. Only the ᜇ call is switched by whether
  /// content is set.
  /// </summary>
  internal 
  override string Decode(string text)
  {
    if (this.content.Length > 0)
      this.ᜇ(this.content);
    else
      this.ᜇ(text);
    return this.EncodeText(text);
  }
  
  /// <summary>
  /// The steps after the CodeBuilder branch run in a fixed order: padding needs a resolved version,
  /// check codewords need the padded data, and placement needs the full codeword sequence.
  /// </summary>
  private string EncodeText(string text)
  {
    int num = 10;
    // The detected mode is stored back into the field, so it carries over to later calls on the
    // same instance.
    this.mode = DetectMode(text, this.mode);
    QrCodeWriter.CodecTables.ValidateInput(this.mode, text);
    if (this.mode == BarcodeMode.Auto2 || this.mode == BarcodeMode.Manual)
    {
      CodeBuilder builder = new CodeBuilder();
      builder.ᜂ(this.symbolRows);
      builder.ᜃ(this.symbolColumns);
      builder.ᜀ(this.mode);
      return builder.ᜂ(text).ToString();
    }
    // The padded length, not the raw data length, is what gets checked against the fixed size
    // below.
    StringBuilder data = EncodeWithPadding(text, this.symbolShape, this.mode, this.sizeIndex);
    int required = QrCodeWriter.CodecTables.FindVersion(data.Length, this.symbolShape);
    if (this.sizeIndex == -1)
      this.sizeIndex = required;
    // A size fixed in the constructor that is smaller than the size the data needs fails here
    // instead of overflowing during placement.
    if (required == -1 || this.sizeIndex < required)
      throw new BarcodeEncodingException(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("ǭ問劑挓搕㕗圙冉䭓堕剗㍙圛冝䩟玡剣政㕥剧㹩别", num));
    StringBuilder codewords = AddErrorCorrection(data, this.sizeIndex);
    StringBuilder modules = PlaceModules(codewords, this.sizeIndex);
    return modules.ToString();
  }
  
  /// <summary>
  /// Manual stays Manual. Otherwise, any character at or above 128 yields Manual, and pure 7-bit
  /// text yields Auto2.
  /// </summary>
  private static BarcodeMode DetectMode(string text, BarcodeMode current)
  {
    if (current == BarcodeMode.Manual)
      return current;
    string value = text;
    for (int index = 0; index < value.Length; ++index)
    {
      char ch = value[index];
      if ((int) ch >= 128)
        return BarcodeMode.Manual;
    }
    return BarcodeMode.Auto2;
  }
  
  /// <summary>
  /// Padding fills the data up to the row's column 1 capacity. With 3 codewords and capacity 5 (row
  /// 0), 254 is appended at length 3, 129 at length 4, and the loop adds nothing more.
  /// </summary>
  private static StringBuilder EncodeWithPadding(string text, int shape, BarcodeMode encoding, int version)
  {
    StringBuilder stringBuilder = QrCodeWriter.CodecTables.EncodeData(text, encoding, shape, version);
    // The version is resolved here from the unpadded length when none was passed in. It is only a
    // local, so the caller's sizeIndex is left unchanged.
    if (version == -1)
      version = QrCodeWriter.CodecTables.FindVersion(stringBuilder.Length, shape);
    if (version == -1)
      throw new BarcodeEncodingException(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("ǭ問劑挓搕㕗圙", 3));
    int capacity = QrCodeWriter.VersionTable.Table[version, 1];
    if (stringBuilder.Length < capacity - 1)
      stringBuilder.Append('\x00FE');
    if (stringBuilder.Length < capacity)
      stringBuilder.Append('\x0081');
    // Each later pad is 129 passed through Randomize253 with its 1-based position, so repeated
    // pads differ from one another.
    while (stringBuilder.Length < capacity)
      stringBuilder.Append(Randomize253('\x0081', stringBuilder.Length + 1));
    return stringBuilder;
  }
  
  /// <summary>
  /// Index 29 is the last table row. Its column 6 is -1, so its block sizes come from
  /// GetBlockDataSize and GetBlockCount instead.
  /// </summary>
  private static bool IsLargestSize(int version)
  {
    return version == 29;
  }
  
  /// <summary>
  /// The result holds the data followed by the check codewords. With more than one block, the data
  /// is dealt round-robin into blocks, and each block's check codewords are interleaved in the same
  /// stride after the data.
  /// </summary>
  private static StringBuilder AddErrorCorrection(StringBuilder data, int version)
  {
    StringBuilder result = new StringBuilder(QrCodeWriter.VersionTable.Table[version, 1] + QrCodeWriter.VersionTable.Table[version, 2]);
    result.Append((object) data);
    int blockCount = GetBlockCount(version);
    if (blockCount == 1)
    {
      char[] ecc = QrCodeWriter.CodecTables.PackBits(data, QrCodeWriter.VersionTable.Table[version, 2]);
      result.Append(ecc);
      return result;
    }
    // Growing the length to the capacity creates the slots after the data that are written by
    // index below. The capacity is at least data plus check total, as set above.
    result.Length = result.Capacity;
    int[] dataSizes = new int[blockCount];
    int[] eccSizes = new int[blockCount];
    for (int index = 0; index < blockCount; ++index)
    {
      // GetBlockDataSize takes a 1-based block number, hence index + 1.
      dataSizes[index] = GetBlockDataSize(version, index + 1);
      eccSizes[index] = QrCodeWriter.VersionTable.Table[version, 7];
    }
    // The last row builds each block as data plus check codewords, then interleaves whole blocks
    // position by position. The result is returned directly and the prefilled result is not used.
    if (IsLargestSize(version))
    {
      ArrayList blockList = new ArrayList();
      for (int block = 0; block < blockCount; ++block)
      {
        StringBuilder blockData = new StringBuilder(dataSizes[block]);
        // Block b takes data[b], data[b+10], data[b+20] and so on. Over 1558 codewords, blocks 0
        // to 7 get 156 each and blocks 8 and 9 get 155.
        for (int index = block; index < QrCodeWriter.VersionTable.Table[version, 1]; index += blockCount)
          blockData.Append(data[index]);
        char[] ecc = QrCodeWriter.CodecTables.PackBits(blockData, eccSizes[block]);
        blockData.Append(ecc);
        blockList.Add((object) blockData);
      }
      StringBuilder interleaved = new StringBuilder();
      StringBuilder[] blocks = new StringBuilder[blockList.Count];
      for (int index = 0; index < blocks.Length; ++index)
        blocks[index] = (StringBuilder) blockList[index];
      // Block 0 is the longest (156 data plus 62 check). The check below skips the shorter blocks
      // at the final position.
      int length = blocks[0].Length;
      for (int position = 0; position < length; ++position)
      {
        for (int block = 0; block < blockCount; ++block)
        {
          if (position < blocks[block].Length)
            interleaved.Append(blocks[block][position]);
        }
      }
      return interleaved;
    }
    // For example, row 21 (280 data, 140 per block) has 2 blocks. Block 0 takes the even data
    // indexes and block 1 the odd ones.
    for (int block = 0; block < blockCount; ++block)
    {
      StringBuilder blockData = new StringBuilder(dataSizes[block]);
      for (int index = block; index < QrCodeWriter.VersionTable.Table[version, 1]; index += blockCount)
        blockData.Append(data[index]);
      char[] ecc = QrCodeWriter.CodecTables.PackBits(blockData, eccSizes[block]);
      int eccIndex = 0;
      // Check codeword k of block b lands at capacity + b + k*blockCount. In row 21, block 1's
      // codewords go to 281, 283, and so on up to 391.
      for (int index = block; index < eccSizes[block] * blockCount; index += blockCount)
        result[QrCodeWriter.VersionTable.Table[version, 1] + index] = ecc[eccIndex++];
    }
    return result;
  }
  
  /// <summary>
  /// The data area is region columns times horizontal region count wide, and region rows times
  /// vertical region count high. The bits grid holds the module values and the assigned grid marks
  /// which modules have been set.
  /// </summary>
  private static StringBuilder PlaceModules(StringBuilder data, int version)
  {
    // ByteBits and NumericBits map the region count in column 5 to horizontal and vertical region
    // counts. For example, 2 regions map to 2 across and 1 down, so row 4 gives 28 columns by 6
    // rows.
    int cols = QrCodeWriter.VersionTable.Table[version, 3] * ((int) QrCodeWriter.CodecTables.ByteBits[QrCodeWriter.VersionTable.Table[version, 5]]);
    int rows = QrCodeWriter.VersionTable.Table[version, 4] * ((int) QrCodeWriter.CodecTables.NumericBits[QrCodeWriter.VersionTable.Table[version, 5]]);
    BitRow[] bits = new BitRow[rows];
    BitRow[] assigned = new BitRow[rows];
    for (int index = 0; index < bits.Length; ++index)
    {
      bits[index] = new BitRow(cols);
      assigned[index] = new BitRow(cols);
    }
    // pos is the index of the codeword currently being placed. Each placement of 8 modules
    // consumes exactly one codeword and advances pos.
    int pos = 0;
    int row = 4;
    int col = 0;
    // The cursor zigzags along diagonals, first up and to the right, then down and to the left.
    // Special corner patterns are placed when the cursor reaches particular start points that
    // depend on the grid size.
    do
    {
      // Each corner case wraps one codeword's 8 bits across the grid edges. Which cases fire
      // depends on rows and cols, for example cols % 4 != 0 or cols % 8 == 4.
      if (row == rows && col == 0)
      {
        PlaceModule(rows - 1, 0, pos, 1, rows, cols, bits, assigned, data);
        PlaceModule(rows - 1, 1, pos, 2, rows, cols, bits, assigned, data);
        PlaceModule(rows - 1, 2, pos, 3, rows, cols, bits, assigned, data);
        PlaceModule(0, cols - 2, pos, 4, rows, cols, bits, assigned, data);
        PlaceModule(0, cols - 1, pos, 5, rows, cols, bits, assigned, data);
        PlaceModule(1, cols - 1, pos, 6, rows, cols, bits, assigned, data);
        PlaceModule(2, cols - 1, pos, 7, rows, cols, bits, assigned, data);
        PlaceModule(3, cols - 1, pos, 8, rows, cols, bits, assigned, data);
        ++pos;
      }
      if (row == rows - 2 && col == 0 && cols % 4 != 0)
      {
        PlaceModule(rows - 3, 0, pos, 1, rows, cols, bits, assigned, data);
        PlaceModule(rows - 2, 0, pos, 2, rows, cols, bits, assigned, data);
        PlaceModule(rows - 1, 0, pos, 3, rows, cols, bits, assigned, data);
        PlaceModule(0, cols - 4, pos, 4, rows, cols, bits, assigned, data);
        PlaceModule(0, cols - 3, pos, 5, rows, cols, bits, assigned, data);
        PlaceModule(0, cols - 2, pos, 6, rows, cols, bits, assigned, data);
        PlaceModule(0, cols - 1, pos, 7, rows, cols, bits, assigned, data);
        PlaceModule(1, cols - 1, pos, 8, rows, cols, bits, assigned, data);
        ++pos;
      }
      if (row == rows - 2 && col == 0 && cols % 8 == 4)
      {
        PlaceModule(rows - 3, 0, pos, 1, rows, cols, bits, assigned, data);
        PlaceModule(rows - 2, 0, pos, 2, rows, cols, bits, assigned, data);
        PlaceModule(rows - 1, 0, pos, 3, rows, cols, bits, assigned, data);
        PlaceModule(0, cols - 2, pos, 4, rows, cols, bits, assigned, data);
        PlaceModule(0, cols - 1, pos, 5, rows, cols, bits, assigned, data);
        PlaceModule(1, cols - 1, pos, 6, rows, cols, bits, assigned, data);
        PlaceModule(2, cols - 1, pos, 7, rows, cols, bits, assigned, data);
        PlaceModule(3, cols - 1, pos, 8, rows, cols, bits, assigned, data);
        ++pos;
      }
      if (row == rows + 4 && col == 2 && cols % 8 == 0)
      {
        PlaceModule(rows - 1, 0, pos, 1, rows, cols, bits, assigned, data);
        PlaceModule(rows - 1, cols - 1, pos, 2, rows, cols, bits, assigned, data);
        PlaceModule(0, cols - 3, pos, 3, rows, cols, bits, assigned, data);
        PlaceModule(0, cols - 2, pos, 4, rows, cols, bits, assigned, data);
        PlaceModule(0, cols - 1, pos, 5, rows, cols, bits, assigned, data);
        PlaceModule(1, cols - 3, pos, 6, rows, cols, bits, assigned, data);
        PlaceModule(1, cols - 2, pos, 7, rows, cols, bits, assigned, data);
        PlaceModule(1, cols - 1, pos, 8, rows, cols, bits, assigned, data);
        ++pos;
      }
      // The upward sweep places the 8-module shape whose lower right is (row, col), skipping
      // positions already marked in assigned.
      do
      {
        if (row < rows && col >= 0 && !assigned[row].ᜁ(col))
        {
          PlaceModule(row - 2, col - 2, pos, 1, rows, cols, bits, assigned, data);
          PlaceModule(row - 2, col - 1, pos, 2, rows, cols, bits, assigned, data);
          PlaceModule(row - 1, col - 2, pos, 3, rows, cols, bits, assigned, data);
          PlaceModule(row - 1, col - 1, pos, 4, rows, cols, bits, assigned, data);
          PlaceModule(row - 1, col, pos, 5, rows, cols, bits, assigned, data);
          PlaceModule(row, col - 2, pos, 6, rows, cols, bits, assigned, data);
          PlaceModule(row, col - 1, pos, 7, rows, cols, bits, assigned, data);
          PlaceModule(row, col, pos, 8, rows, cols, bits, assigned, data);
          ++pos;
        }
        row -= 2;
        col += 2;
      }
      while (row >= 0 && col < cols);
      // The cursor moves from the end of the upward sweep to the start of the downward sweep: one
      // row down and three columns right.
      ++row;
      col += 3;
      do
      {
        if (row >= 0 && col < cols && !assigned[row].ᜁ(col))
        {
          PlaceModule(row - 2, col - 2, pos, 1, rows, cols, bits, assigned, data);
          PlaceModule(row - 2, col - 1, pos, 2, rows, cols, bits, assigned, data);
          PlaceModule(row - 1, col - 2, pos, 3, rows, cols, bits, assigned, data);
          PlaceModule(row - 1, col - 1, pos, 4, rows, cols, bits, assigned, data);
          PlaceModule(row - 1, col, pos, 5, rows, cols, bits, assigned, data);
          PlaceModule(row, col - 2, pos, 6, rows, cols, bits, assigned, data);
          PlaceModule(row, col - 1, pos, 7, rows, cols, bits, assigned, data);
          PlaceModule(row, col, pos, 8, rows, cols, bits, assigned, data);
          ++pos;
        }
        row += 2;
        col -= 2;
      }
      while (row < rows && col >= 0);
      // The cursor moves to the start of the next upward diagonal. The outer loop stops once both
      // row and col have passed the grid.
      row += 3;
      ++col;
    }
    while (row < rows || col < cols);
    // If the sweeps leave the bottom-right module unset, that module and the one diagonally
    // above-left of it are set dark. Note that SetModule takes the column first.
    if (!assigned[rows - 1].ᜁ(cols - 1))
    {
      SetModule(cols - 1, rows - 1, true, bits, assigned);
      SetModule(cols - 2, rows - 2, true, bits, assigned);
    }
    // Rows are emitted region by region. Each region band starts with an alternating 1/0 line,
    // each data row is wrapped with a '1' on the left of every region and an alternating module on
    // the right, and each band ends with a solid line of 1s.
    StringBuilder output = new StringBuilder();
    int regionRows = QrCodeWriter.VersionTable.Table[version, 4];
    int regionColumns = QrCodeWriter.VersionTable.Table[version, 3];
    // The width adds two border modules per horizontal region. For row 4 this is 28 + 2*2 = 32.
    int width = cols + (int) QrCodeWriter.CodecTables.ByteBits[QrCodeWriter.VersionTable.Table[version, 5]] * 2;
    for (int rowIndex = 0; rowIndex < rows; ++rowIndex)
    {
      if (rowIndex % regionRows == 0)
      {
        for (int index = 0; index < width; ++index)
          output.Append(index % 2 == 0 ? '1' : '0');
        output.Append('\n');
      }
      for (int colIndex = 0; colIndex < cols; ++colIndex)
      {
        if (colIndex % regionColumns == 0)
          output.Append('1');
        output.Append(bits[rowIndex].ᜁ(colIndex) ? '1' : '0');
        if (colIndex % regionColumns == regionColumns - 1)
          output.Append(rowIndex % 2 == 0 ? '1' : '0');
      }
      output.Append('\n');
      if (rowIndex % regionRows == regionRows - 1)
      {
        for (int index = 0; index < width; ++index)
          output.Append('1');
        output.Append('\n');
      }
    }
    return output;
  }
  
  /// <summary>
  /// bit runs from 1 to 8, and bit 1 takes the most significant bit of codeword pos. Negative
  /// coordinates are wrapped onto the opposite edge with an offset that depends on the grid size.
  /// </summary>
  private static void PlaceModule(int row, int col, int pos, int bit, int rows, int cols, BitRow[] bits, BitRow[] assigned, StringBuilder data)
  {
    // For example, with rows 10, a row of -1 becomes 9 and col shifts by 4 - 14 % 8 = -2.
    if (row < 0)
    {
      row += rows;
      col += 4 - (rows + 4) % 8;
    }
    if (col < 0)
    {
      col += cols;
      row += 4 - (cols + 4) % 8;
    }
    char ch = data[pos];
    int value = (int) ch;
    // The mask is 1 << (8 - bit): bit 1 tests 128 and bit 8 tests 1.
    value &= 1 << 8 - bit;
    SetModule(col, row, value != 0, bits, assigned);
  }
  
  /// <summary>
  /// The column comes before the row here, which is the reverse of PlaceModule's argument order.
  /// Every call marks the module in both grids through ᜀ.
  /// </summary>
  private static void SetModule(int col, int row, bool value, BitRow[] bits, BitRow[] assigned)
  {
    bits[row].ᜀ(col, value);
    assigned[row].ᜀ(col, true);
  }
  
  /// <summary>
  /// block is 1-based. Below the last row, every block has column 6 data codewords. The last row
  /// splits 1558 as eight blocks of 156 and two of 155.
  /// </summary>
  private static int GetBlockDataSize(int version, int block)
  {
    if (version < 29)
      return QrCodeWriter.VersionTable.Table[version, 6];
    if (block <= 8)
      return 156;
    return 155;
  }
  
  /// <summary>
  /// For example, row 27 has 1050 / 175 = 6 blocks, and 6 blocks times 68 check codewords matches
  /// its 408 total.
  /// </summary>
  private static int GetBlockCount(int version)
  {
    if (version < 29)
      return QrCodeWriter.VersionTable.Table[version, 1] / QrCodeWriter.VersionTable.Table[version, 6];
    return 10;
  }
  
  /// <summary>
  /// Offsets value by 149*position mod 253 plus 1, and wraps anything above 254 by subtracting 254.
  /// For value 129 at position 1, the sum is 129 + 150 = 279, which becomes 25.
  /// </summary>
  private static char Randomize253(char value, int position)
  {
    int num1 = 149 * position % 253 + 1;
    int num2 = (int) value + num1;
    if (num2 <= 254)
      return (char) num2;
    else
      return (char) (num2 - 254);
  }
  
  /// <summary>
  /// Each row describes one size: shape, data capacity, check total, region data columns, region
  /// data rows, region count, data per block, and check codewords per block.
  /// </summary>
  private class VersionTable
  {
    internal static int[ , ] Table;
    static VersionTable()
    {
      QrCodeWriter.VersionTable.Table = new int[ , ] { { 1,  3,  5,  8,  8,  1, 3,  5 }, { 1,  5,  7, 10, 10,  1, 5,  7 }, { 2,  5,  7, 16,  6,  1, 5,  7 }, { 1,  8, 10, 12, 12,  1, 8, 10 }, { 2, 10, 11, 14,  6,  2, 10, 11 }, { 1, 12, 12, 14, 14,  1, 12, 12 }, { 2, 16, 14, 24, 10,  1, 16, 14 }, { 1, 18, 14, 16, 16,  1, 18, 14 }, { 1, 22, 18, 18, 18,  1, 22, 18 }, { 2, 22, 18, 16, 10,  2, 22, 18 }, { 1, 30, 20, 20, 20,  1, 30, 20 }, { 2, 32, 24, 16, 14,  2, 32, 24 }, { 1, 36, 24, 22, 22,  1, 36, 24 }, { 1, 44, 28, 24, 24,  1, 44, 28 }, { 2, 49, 28, 22, 14,  2, 49, 28 }, { 1, 62, 36, 14, 14,  4, 62, 36 }, { 1, 86, 42, 16, 16,  4, 86, 42 }, { 1, 114, 48, 18, 18,  4, 114, 48 }, { 1, 144, 56, 20, 20,  4, 144, 56 }, { 1, 174, 68, 22, 22,  4, 174, 68 }, { 1, 204, 84, 24, 24,  4, 102,  42 }, { 1, 280, 112, 14, 14, 16, 140,  56 }, { 1, 368, 144, 16, 16, 16,  92,  36 }, { 1, 456, 192, 18, 18, 16, 114,  48 }, { 1, 576, 224, 20, 20, 16, 144,  56 }, { 1, 696, 272, 22, 22, 16, 174,  68 }, { 1, 816, 336, 24, 24, 16, 136,  56 }, { 1, 1050, 408, 18, 18, 36, 175,  68 }, { 1, 1304, 496, 20, 20, 36, 163,  62 }, { 1, 1558, 620, 22, 22, 36,  -1,  62 } };
    }
  }
  
  private class CodecTables
  {
    internal static readonly int[] LogTable;
    internal static readonly int[] ExpTable;
    internal static readonly Hashtable NumericBits;
    internal static readonly Hashtable ByteBits;
    private static readonly int[] EccSizes;
    private static readonly int[][] Polynomials;
    /// <summary>
    /// Empty or null text passes. Longer text passes only when it is at most the last row's
    /// capacity minus 2 (1556), or when the mode is Auto2. Anything else throws sprែ with the mode
    /// and both lengths.
    /// </summary>
    internal static void ValidateInput(BarcodeMode encoding, string text)
    {
      if (text == null || text == "")
        return;
      int maxLength = QrCodeWriter.VersionTable.Table[QrCodeWriter.VersionTable.Table.GetLength(0) - 1, 1] - 2;
      if (maxLength == 0)
        return;
      if (text.Length <= maxLength)
        return;
      if (encoding == BarcodeMode.Auto2)
        return;
      string message = string.Format(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("貫抭挳撵搷搹㔻刽䩿劁䭃堅嬇奉堋㹍嵏周㵓厕埗嵙㱛堝嵟奡嵣冥嵧剩埫吭周床埱㭳劵婷培堽嬿㵁堿坃佅刂劇嬉卍坏崑卓崓哕㥗多卙埛卝夒嬟厡嬣健唧厩劫嵭坲秹剻埽孿ၧᤫ▭╯♱┳╵╷♹▻㩽♿❁♃❅⛇❉☋⚍⍏⚑␓⎕⋗−⋙⍛⏝⍟⍡⍣⍥⍧⍩⎫─⏭⑯⌱⒳⍵⌷⍹▻ⓝ●⚿⛁✃⏅␇✉⒋♍␏┑␓⋕⊗⏙Ⓜ⛟⍡⎣❥⒧⍩⑫⑭⓶㑸Ⓔ⑼Ⓘ⌀⒂⋆┸╮♸④┰⒞╴⍸┾◀⍲⋴⋶⍸㓺⌼㍾Ⓘ■⋌☎⎐⊒❔⎖␘Ⓙ❜⎞␠❢␤⑦㙩⒫㝭㏯⑱㗳⓵㛷❹㧻㣽㟿③④Ⓚ⒈╀⌂⌄╆⌈☊⎌㩎═㏔⏖㡘⍚┞㉠✢⒤☦㍨㥪㥬㝮㥰㉲⏴㍶㑸㟺㏼㡾⎀␂③⒅★ↇ♉㫋㵍㷏⍑㷓⎕⍗㛙⏛⍝㏟⏡㥣╥⎧㕩㧫㷭㉯㳱㗳⎵⏷㭹❻㫽㠿␁⚃㽅❇ⅉⓙ⏋ⓝ⊏ₑₓ⏕Ⓛ⊞❠⍢㭤⍦⏨⍪㝬⓮╰㝰㏲㳴㿶㙸⊺➼″❀▲⤈⩊☌♎⭐⍒☔☖⌘┚╜⋞⥠♢ⓤ⳦❨⋪❬⮮⯰⽲⿴⯶➸✺ⷼ⎾ⷀ⋂㟄ⳆⳈ⟊ⳌⳎ❐⟒⥔❖⟘╚⭜⍞❠㿢ⶤ⟦", 15), (object) encoding, (object) text.Length, (object) maxLength);
      throw new sprែ(message);
    }
    static CodecTables()
    {
      NumericBits = new Hashtable();
      ByteBits = new Hashtable();
      // Each EccSizes entry at index i selects the generator coefficients in Polynomials[i]. Every
      // one of those arrays has exactly that many entries.
      EccSizes = new int[16] { 5, 7, 10, 11, 12, 14, 18, 20, 24, 28, 36, 42, 48, 56, 62, 68 };
      QrCodeWriter.CodecTables.Polynomials = new int[16][] { new int[5] { 228, 48, 15, 111, 62 }, new int[7] { 23, 68, 144, 134, 240, 92, 254 }, new int[10] { 28, 24, 185, 166, 223, 248, 116, 255, 110, 61 }, new int[11] { 175, 138, 205, 12, 194, 168, 39, 245, 60, 97, 120 }, new int[12] { 41, 153, 158, 91, 61, 42, 142, 213, 97, 178, 100, 242 }, new int[14] { 156, 97, 192, 252, 95, 9, 157, 119, 138, 45, 18, 186, 83, 185 }, new int[18] { 83, 195, 100, 39, 188, 75, 66, 61, 241, 213, 109, 129, 94, 254, 225, 48, 90, 188 }, new int[20] { 15, 195, 244, 9, 233, 71, 168, 2, 188, 160, 153, 145, 253, 79, 108, 82, 27, 174, 186, 172 }, new int[24] { 52, 190, 88, 205, 109, 39, 176, 21, 155, 197, 251, 223, 155, 21, 5, 172, 254, 124, 12, 181, 184, 96, 50, 193 }, new int[28] { 211, 231, 43, 97, 71, 96, 103, 174, 37, 151, 170, 53, 75, 34, 249, 121, 17, 138, 110, 213, 141, 136, 120, 151, 233, 168, 93, 255 }, new int[36] { 245, 127, 242, 218, 130, 250, 162, 181, 102, 120, 84, 179, 220, 251, 80, 182, 229, 18, 2, 4, 68, 33, 101, 137, 95, 119, 115, 44, 175, 184, 59, 25, 225, 98, 81, 112 }, new int[42] { 77, 193, 137, 31, 19, 38, 22, 153, 247, 105, 122, 2, 245, 133, 242, 8, 175, 95, 100, 9, 167, 105, 214, 111, 57, 121, 21, 1, 253, 57, 54, 101, 248, 202, 69, 50, 150, 177, 226, 5, 9, 5 }, new int[48] { 245, 132, 172, 223, 96, 32, 117, 22, 238, 133, 238, 231, 205, 188, 237, 87, 191, 106, 16, 147, 118, 23, 37, 90, 170, 205, 131, 88, 120, 100, 66, 138, 186, 240, 82, 44, 176, 87, 187, 147, 160, 175, 69, 213, 92, 253, 225, 19 }, new int[56] { 175, 9, 223, 238, 12, 17, 220, 208, 100, 29, 175, 170, 230, 192, 215, 235, 150, 159, 36, 223, 38, 200, 132, 54, 228, 146, 218, 234, 117, 203, 29, 232, 144, 238, 22, 150, 201, 117, 62, 207, 164, 13, 137, 245, 127, 67, 247, 28, 155, 43, 203, 107, 233, 53, 143, 46 }, new int[62] { 242, 93, 169, 50, 144, 210, 39, 118, 202, 188, 201, 189, 143, 108, 196, 37, 185, 112, 134, 230, 245, 63, 197, 190, 250, 106, 185, 221, 175, 64, 114, 71, 161, 44, 147, 6, 27, 218, 51, 63, 87, 10, 40, 130, 188, 17, 163, 31, 176, 170, 4, 107, 232, 7, 94, 166, 224, 124, 86, 47, 11, 204 }, new int[68] { 220, 228, 173, 89, 251, 149, 159, 56, 89, 33, 147, 244, 154, 36, 73, 127, 213, 136, 248, 180, 234, 197, 158, 177, 68, 122, 93, 213, 15, 160, 227, 236, 66, 139, 153, 185, 202, 167, 179, 25, 220, 232, 96, 210, 231, 136, 223, 239, 181, 241, 59, 52, 172, 25, 49, 232, 211, 189, 64, 54, 108, 153, 132, 63, 96, 103, 82, 186 } };
      QrCodeWriter.CodecTables.LogTable = new int[256];
      QrCodeWriter.CodecTables.ExpTable = new int[255];
      // The loop builds the GF(256) exponent and log tables for generator 2. When a doubling
      // reaches 256 or more, XOR with 301 reduces it, so the value after 128 is 256 ^ 301 = 45.
      // LogTable[0] is never set and stays 0.
      int index = 1;
      for (int log = 0; log < 255; ++log)
      {
        QrCodeWriter.CodecTables.ExpTable[log] = index;
        QrCodeWriter.CodecTables.LogTable[index] = log;
        index <<= 1;
        if (index >= 256)
          index ^= 301;
      }
      // The keys are the region counts found in VersionTable column 5, and the values are regions
      // per column (NumericBits) or per row (ByteBits).
      NumericBits.Add((object) 1, (object) 1);
      NumericBits.Add((object) 2, (object) 1);
      NumericBits.Add((object) 4, (object) 2);
      NumericBits.Add((object) 16, (object) 4);
      NumericBits.Add((object) 36, (object) 6);
      ByteBits.Add((object) 1, (object) 1);
      ByteBits.Add((object) 2, (object) 2);
      ByteBits.Add((object) 4, (object) 2);
      ByteBits.Add((object) 16, (object) 4);
      ByteBits.Add((object) 36, (object) 6);
    }
    /// <summary>
    /// Auto2 selects the ASCII-style encoding, and every other mode selects the byte run. Only the
    /// byte run uses shape and version.
    /// </summary>
    internal static StringBuilder EncodeData(string text, BarcodeMode encoding, int shape, int version)
    {
      if (encoding == BarcodeMode.Auto2)
        return QrCodeWriter.CodecTables.EncodeAscii(text);
      else
        return QrCodeWriter.CodecTables.EncodeBase256(text, shape, version);
    }
    /// <summary>
    /// Two digits become one codeword (130 plus their value). Characters 128 to 255 become 235
    /// followed by the code minus 127. Any other character becomes its code plus 1, so 'A' (65)
    /// becomes 66.
    /// </summary>
    private static StringBuilder EncodeAscii(string text)
    {
      StringBuilder stringBuilder = new StringBuilder();
      int index = 0;
      while (index < text.Length)
      {
        if (index + 1 < text.Length && CharValidator.IsAllDigits(text.Substring(index, 2)))
        {
          stringBuilder.Append(QrCodeWriter.CodecTables.EncodeDigitPair(text[index], text[index + 1]));
          index += 2;
        }
        else if (QrCodeWriter.CodecTables.IsExtendedAscii(text[index]))
        {
          // Codes 128 to 255 take two codewords, so they cost twice the space of plain characters.
          stringBuilder.Append('ë');
          stringBuilder.Append((char) ((int) text[index] - 127));
          ++index;
        }
        else
        {
          stringBuilder.Append((char) ((int) text[index] + 1));
          ++index;
        }
      }
      return stringBuilder;
    }
    /// <summary>
    /// The output is 231, then a length field, then the text characters. Every codeword after the
    /// first is passed through Randomize255 with its 1-based position.
    /// </summary>
    private static StringBuilder EncodeBase256(string text, int shape, int version)
    {
      int num1 = 13;
      StringBuilder stringBuilder = new StringBuilder();
      stringBuilder.Append('ç');
      StringBuilder sb = new StringBuilder();
      // Slot 0 is a placeholder for the length field. It stays 0 when the chosen size has no spare
      // room.
      sb.Append('\0');
      for (int index = 0; index < text.Length; ++index)
        sb.Append(text[index]);
      int length = sb.Length - 1;
      int total = sb.Length + stringBuilder.Length;
      // The version is resolved only locally. EncodeWithPadding resolves it again from the
      // returned length.
      if (version == -1)
      {
        version = QrCodeWriter.CodecTables.FindVersion(total, shape);
        if (version < 0)
          throw new BarcodeEncodingException(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("貫抭挳撵搷搹", num1));
      }
      // The length field is written only when the capacity exceeds text plus 2. Lengths of 250 or
      // more use two codewords.
      bool hasRoom = QrCodeWriter.VersionTable.Table[version, 1] - total > 0;
      if (hasRoom)
      {
        if (length > 249)
        {
          if (length > 1555)
            throw new BarcodeEncodingException(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("貫抭挳撵搷搹", num1));
          // For example, a length of 300 gives 300 / 250 + 249 = 250 in slot 0, followed by 300 %
          // 250 = 50.
          sb[0] = (char) (length / 250 + 249);
          sb.Insert(1, new char[1] { (char) (length % 250) });
        }
        else
          sb[0] = (char) length;
      }
      // The position is read before each append, so the first codeword after 231 uses position 2.
      for (int index = 0; index < sb.Length; ++index)
        stringBuilder.Append(QrCodeWriter.CodecTables.Randomize255(sb[index], stringBuilder.Length + 1));
      return stringBuilder;
    }
    /// <summary>
    /// Offsets value by 149*position mod 255 plus 1, and subtracts 256 if the result passes 255.
    /// For value 5 at position 2, this gives 5 + 44 = 49.
    /// </summary>
    private static char Randomize255(char value, int position)
    {
      int num1 = 149 * position % 255 + 1;
      int num2 = (int) value + num1;
      if (num2 <= (int) byte.MaxValue)
        return (char) num2;
      else
        return (char) (num2 - 256);
    }
    /// <summary>
    /// Returns the first row, in table order, that holds length codewords and fits the shape, or -1
    /// if none does. For example, length 6 with shape 1 skips rows 0 and 1 (too small) and row 2
    /// (shape 2), and returns 3.
    /// </summary>
    internal static int FindVersion(int length, int shape)
    {
      for (int index = 0; index < QrCodeWriter.VersionTable.Table.GetLength(0); ++index)
      {
        if (length <= QrCodeWriter.VersionTable.Table[index, 1] && (shape == QrCodeWriter.ModeNumeric || shape == QrCodeWriter.VersionTable.Table[index, 0]))
          return index;
      }
      return -1;
    }
    /// <summary>
    /// Matches a total symbol size, borders included, to a row index, and returns -1 when no row
    /// matches. rows is compared with the height and columns with the width.
    /// </summary>
    internal static int CountBlocks(int rows, int columns)
    {
      for (int index = 0; index < QrCodeWriter.VersionTable.Table.GetLength(0); ++index)
      {
        int num1 = QrCodeWriter.VersionTable.Table[index, 3] * ((int) QrCodeWriter.CodecTables.ByteBits[QrCodeWriter.VersionTable.Table[index, 5]]) + (int) QrCodeWriter.CodecTables.ByteBits[QrCodeWriter.VersionTable.Table[index, 5]] * 2;
        int num2 = QrCodeWriter.VersionTable.Table[index, 4] * ((int) QrCodeWriter.CodecTables.NumericBits[QrCodeWriter.VersionTable.Table[index, 5]]) + (int) QrCodeWriter.CodecTables.NumericBits[QrCodeWriter.VersionTable.Table[index, 5]] * 2;
        if (num1 == columns && num2 == rows)
          return index;
      }
      return -1;
    }
    internal static char[] PackBits(StringBuilder data, int eccLength)
    {
      return QrCodeWriter.CodecTables.ComputeErrorCorrection(data, 0, data.Length, eccLength);
    }
    
    /// <summary>
    /// Divides the data by the generator whose length equals eccLength and returns the remainder as
    /// check codewords. Sizes missing from EccSizes throw.
    /// </summary>
    private static char[] ComputeErrorCorrection(StringBuilder data, int start, int count, int eccLength)
    {
      int key = 8;
      int found = -1;
      for (int index = 0; index < QrCodeWriter.CodecTables.EccSizes.Length; ++index)
      {
        if (QrCodeWriter.CodecTables.EccSizes[index] == eccLength)
        {
          found = index;
          break;
        }
      }
      if (found < 0)
        throw new BarcodeEncodingException(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("貫抭挳撵搷搹", key));
      int[] polynomial = QrCodeWriter.CodecTables.Polynomials[found];
      char[] chArray1 = new char[eccLength];
      for (int index = 0; index < eccLength; ++index)
        chArray1[index] = (char) 0;
      // chArray1 holds the running remainder with the highest term at index eccLength - 1. Each
      // data codeword is XORed with that term to give the feedback, and the register then shifts
      // up while adding feedback times each coefficient.
      for (int index = start; index < start + count; ++index)
      {
        // Multiplication uses exp[(log a + log b) % 255]. The feedback != 0 checks keep the
        // undefined log of 0 out of the sum.
        int feedback = (int) chArray1[eccLength - 1] ^ (int) data[index];
        for (int term = eccLength - 1; term > 0; --term)
        {
          if (feedback != 0 && polynomial[term] != 0)
            chArray1[term] = (char) ((int) chArray1[term - 1] ^ QrCodeWriter.CodecTables.ExpTable[(QrCodeWriter.CodecTables.LogTable[feedback] + QrCodeWriter.CodecTables.LogTable[polynomial[term]]) % (int) byte.MaxValue]);
          else
            chArray1[term] = chArray1[term - 1];
        }
        if (feedback != 0 && polynomial[0] != 0)
          chArray1[0] = (char) QrCodeWriter.CodecTables.ExpTable[(QrCodeWriter.CodecTables.LogTable[feedback] + QrCodeWriter.CodecTables.LogTable[polynomial[0]]) % (int) byte.MaxValue];
        else
          chArray1[0] = '\0';
      }
      // The remainder is reversed so that the highest term comes first in the output.
      char[] chArray2 = new char[eccLength];
      for (int index = 0; index < eccLength; ++index)
        chArray2[index] = chArray1[eccLength - index - 1];
      return chArray2;
    }
    /// <summary>
    /// True only for codes 128 through 255. Characters above 255 are encoded by the plain path.
    /// </summary>
    private static bool IsExtendedAscii(char value)
    {
      if ((int) value > 127)
        return (int) value < 256;
      return false;
    }
    /// <summary>
    /// Throws unless both characters pass CharValidator.IsDigit. For example, '4' and '2' give 42 +
    /// 130 = 172.
    /// </summary>
    private static char EncodeDigitPair(char first, char second)
    {
      int num1 = 2;
      if (!CharValidator.IsDigit(first) || !CharValidator.IsDigit(second))
        throw new BarcodeEncodingException(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("貫抭挳撵搷搹", num1));
      int num2 = ((int) first - 48) * 10 + ((int) second - 48);
      return (char) (num2 + 130);
    }
  }
}
