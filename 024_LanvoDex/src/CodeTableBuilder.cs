/// <summary>
/// Builds a fixed set of weighted tables for one maxValue, all from the constructor, and then only
/// exposes them. ComputeBlockCodes must run first, because BuildCodeTable sizes its heap by
/// symbolCount and weights the block codes. The literal and distance heaps are both sized 8 and
/// built the same way. tableData has a fixed layout that does not depend on maxValue.
/// </summary>
internal class CodeTableBuilder
{
      private const short BitsPerGroup = 3;
      private const short ExtraBits = 3;
      private const long BaseOffset = 1L;
      private readonly int maxValue;
      private IndexedHeap literalTable;
      private int blockCodeA;
      private int blockCodeB;
      private int blockCodeC;
      private IndexedHeap distanceTable;
      private byte[] tableData;
      private IndexedHeap codeTable;
      private int symbolCount;
      public CodeTableBuilder(int maxValue)
      {
            this.maxValue = maxValue;
            this.ComputeBlockCodes();
            this.BuildLiteralTable();
            this.BuildDistanceTable();
            this.BuildCodeTable();
            this.BuildTableData();
      }
      [System.Runtime.CompilerServices.SpecialName]
      public byte[] TableData()
      {
            return this.tableData;
      }
      [System.Runtime.CompilerServices.SpecialName]
      public IndexedHeap LiteralTable()
      {
            return this.literalTable;
      }
      [System.Runtime.CompilerServices.SpecialName]
      public IndexedHeap DistanceTable()
      {
            return this.distanceTable;
      }
      [System.Runtime.CompilerServices.SpecialName]
      public IndexedHeap CodeTable()
      {
            return this.codeTable;
      }
      [System.Runtime.CompilerServices.SpecialName]
      public int BlockCodeA()
      {
            return this.blockCodeA;
      }
      [System.Runtime.CompilerServices.SpecialName]
      public int BlockCodeB()
      {
            return this.blockCodeB;
      }
      [System.Runtime.CompilerServices.SpecialName]
      public int BlockCodeC()
      {
            return this.blockCodeC;
      }
      /// <summary>
      /// Finds the smallest num ≥ 1 with 8^num ≥ maxValue (1 + (1 &lt;&lt; 3·num) − 1 equals
      /// 8^num). The block codes then follow 256 + 8·num. For maxValue 100: 8 and 64 are below 100
      /// but 512 is not, so num is 3, giving A 280, B 281, C 282 and symbolCount 283. A maxValue up
      /// to 8 keeps num at 1.
      /// </summary>
      private void ComputeBlockCodes()
      {
            int num = 1;

            long num2 = 1L + (1 << 3 * num) - 1L;
            while (num2 < (long)this.maxValue)
            {
                  num2 = 1L + (1 << 3 * ++num) - 1L;
            }
            this.blockCodeA = 256 + 8 * num;
            this.blockCodeB = this.blockCodeA + 1;
            this.blockCodeC = this.blockCodeB + 1;
            this.symbolCount = this.blockCodeC + 1;
      }
      private void BuildLiteralTable()
      {
            // Each index from 0 to 7 gets two IncrementWeight calls, so all eight start equal.
            this.literalTable = new IndexedHeap(8);
            for (int i = 0; i < 2; i++)
            {
                  for (int j = 0; j < 8; j++)
                  {
                        this.literalTable.IncrementWeight(j);
                  }
            }
      }
      private void BuildDistanceTable()
      {
            this.distanceTable = new IndexedHeap(8);
            for (int i = 0; i < 2; i++)
            {
                  for (int j = 0; j < 8; j++)
                  {
                        this.distanceTable.IncrementWeight(j);
                  }
            }
      }
      private void BuildCodeTable()
      {
            // Sized symbolCount so that blockCodeC, the last index, fits, though it gets no
            // increments. Symbols 256 and 257 get one increment each, blockCodeA twelve and
            // blockCodeB six.
            this.codeTable = new IndexedHeap(this.symbolCount);
            this.codeTable.IncrementWeight(256);
            this.codeTable.IncrementWeight(257);
            for (int j = 0; j < 12; j++)
            {
                  this.codeTable.IncrementWeight(this.blockCodeA);
            }
            for (int i = 0; i < 6; i++)
            {
                  this.codeTable.IncrementWeight(this.blockCodeB);
            }
      }
      private void BuildTableData()
      {
            // The two loops fill all 7168 bytes exactly: 32 × 96 two-byte pairs make 6144, and 256
            // runs of four equal bytes add 1024.
            this.tableData = new byte[7168];
            int num = 0;
            for (byte b = 0; b < 32; b += 1)
            {
                  for (byte b2 = 0; b2 < 96; b2 += 1)
                  {
                        this.tableData[num++] = b;
                        this.tableData[num++] = b2;
                  }
            }
            for (int i = 0; i < 256; i++)
            {
                  this.tableData[num++] = (byte)i;
                  this.tableData[num++] = (byte)i;
                  this.tableData[num++] = (byte)i;
                  this.tableData[num++] = (byte)i;
            }
      }
}
