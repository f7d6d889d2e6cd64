/*
 * Works out reserved symbol numbers from a given maximum value, then seeds three
 * AdaptiveHuffmanTree instances and a byte table. The constructor runs these steps in a fixed
 * order. ComputeCodes must come first, because BuildLengthTable sizes its tree from symbolCount
 * and weights symbolBase and endCode. Everything is built once and then only read through the
 * properties.
 */
using System.Runtime.CompilerServices;

internal class CodeTableBuilder
{
  private const short BitsPerLevel = 3;
  private const short ExtraBits = 3;
  private const long BaseOffset = 1;
  private readonly int maxValue;
  private AdaptiveHuffmanTree literalTable;
  private int symbolBase;
  private int endCode;
  private int resetCode;
  private AdaptiveHuffmanTree distanceTable;
  private byte[] data;
  private AdaptiveHuffmanTree lengthTable;
  private int symbolCount;

  public CodeTableBuilder(int n)
  {
    this.maxValue = n;
    this.ComputeCodes();
    this.BuildLiteralTable();
    this.BuildDistanceTable();
    this.BuildLengthTable();
    this.BuildData();
  }

  public byte[] Data
  {
    get
    {
      return this.data;
    }
  }

  public AdaptiveHuffmanTree LiteralTable
  {
    get
    {
      return this.literalTable;
    }
  }

  public AdaptiveHuffmanTree DistanceTable
  {
    get
    {
      return this.distanceTable;
    }
  }

  public AdaptiveHuffmanTree LengthTable
  {
    get
    {
      return this.lengthTable;
    }
  }

  public int SymbolBase
  {
    get
    {
      return this.symbolBase;
    }
  }

  public int EndCode
  {
    get
    {
      return this.endCode;
    }
  }

  public int ResetCode
  {
    get
    {
      return this.resetCode;
    }
  }

  private void ComputeCodes()
  {
    int num1 = 1;
    // num2 equals 8 to the power num1, and num1 grows until that reaches maxValue. For example, n
    // = 1000 passes 8, 64 and 512 and stops at num1 = 4 (4096).
    long num2 = 1L + ((long) (1 << 3 * num1) - 1L);
    while (num2 < (long) this.maxValue)
    {
      ++num1;
      num2 = 1L + ((long) (1 << 3 * num1) - 1L);
    }
    // With num1 = 4 this gives symbolBase 288, endCode 289, resetCode 290 and symbolCount 291. The
    // smallest case, num1 = 1, gives symbolBase 264, so symbols 256 and 257 always lie below it.
    this.symbolBase = 256 + 8 * num1;
    this.endCode = this.symbolBase + 1;
    this.resetCode = this.endCode + 1;
    this.symbolCount = this.resetCode + 1;
  }

  private void BuildLiteralTable()
  {
    this.literalTable = new AdaptiveHuffmanTree(8);
    for (int index1 = 0; index1 < 2; ++index1)
    {
      // Each of symbols 0 to 7 gets IncrementWeight twice, so all eight start with equal counts.
      for (int index2 = 0; index2 < 8; ++index2)
        this.literalTable.IncrementWeight(index2);
    }
  }

  private void BuildDistanceTable()
  {
    this.distanceTable = new AdaptiveHuffmanTree(8);
    for (int index1 = 0; index1 < 2; ++index1)
    {
      for (int index2 = 0; index2 < 8; ++index2)
        this.distanceTable.IncrementWeight(index2);
    }
  }

  private void BuildLengthTable()
  {
    this.lengthTable = new AdaptiveHuffmanTree(this.symbolCount);
    this.lengthTable.IncrementWeight(256);
    this.lengthTable.IncrementWeight(257);
    // symbolBase gets 12 increments and endCode gets 6, after one each for 256 and 257; resetCode
    // gets none.
    for (int index = 0; index < 12; ++index)
      this.lengthTable.IncrementWeight(this.symbolBase);
    for (int index = 0; index < 6; ++index)
      this.lengthTable.IncrementWeight(this.endCode);
  }

  private void BuildData()
  {
    // The 32 × 96 two-byte pairs fill 6144 bytes and the 256 four-byte runs fill the remaining
    // 1024, exactly 7168.
    this.data = new byte[7168];
    int index1 = 0;
    byte num1 = 0;
    do
    {
      byte num2 = 0;
      do
      {
        this.data[index1++] = num1;
        this.data[index1++] = num2;
        ++num2;
      }
      while ((int) num2 < 96);
      ++num1;
    }
    while ((int) num1 < 32);
    // Second part: each byte value 0 to 255 is written four times in a row.
    int num3 = 0;
    do
    {
      this.data[index1++] = (byte) num3;
      this.data[index1++] = (byte) num3;
      this.data[index1++] = (byte) num3;
      this.data[index1++] = (byte) num3;
      ++num3;
    }
    while (num3 < 256);
  }
}
