/*
 * Feeds stored coefficient blocks to the entropy encoder one MCU at a time, reading from a
 * whole-image buffer kept per component. StartPass must be called first; it accepts only the
 * crank-destination buffer mode and sets up the first row. Each CompressRow call encodes one MCU
 * row, and it fills MCU positions past the image edge with shared dummy blocks. When the encoder
 * refuses an MCU, the position is saved and the call returns false, so calling it again resumes at
 * that same MCU. On success the row counter advances and StartRow resets the position.
 */
using LanvoDex.General.Render.Decode.Jpeg.Classic;
using LanvoDex.General.Render.Decode.Jpeg.Classic.Internal;

internal class JpegCoefficientReader : DecoderBase
{
    private DecoderContext context;
    private int rowNumber;
    private int mcuCounter;
    private int mcuVerticalOffset;
    private int mcuRowsPerRow;
    private JaggedBuffer<CoefficientBlock>[] wholeImage;

    /// <summary>
    /// Ten blank blocks are shared. dummyBuffer[i] starts at block i, so slot i of an MCU always
    /// gets its own dummy and padding slots never share a block within one MCU.
    /// </summary>
    private CoefficientBlock[][] dummyBuffer = new CoefficientBlock[10][];

    public JpegCoefficientReader(DecoderContext context, JaggedBuffer<CoefficientBlock>[] wholeImage)
    {
      this.context = context;
      this.wholeImage = wholeImage;
      CoefficientBlock[] blocks = new CoefficientBlock[10];
      for (int index = 0; index < 10; ++index)
        blocks[index] = new CoefficientBlock();
      for (int index1 = 0; index1 < 10; ++index1)
      {
        this.dummyBuffer[index1] = new CoefficientBlock[10 - index1];
        for (int index2 = index1; index2 < 10; ++index2)
          this.dummyBuffer[index1][index2 - index1] = blocks[index2];
      }
    }

    public virtual void StartPass(J_BUF_MODE mode)
    {
      if (mode != J_BUF_MODE.JBUF_CRANK_DEST)
        this.context.ErrorExit(J_MESSAGE_CODE.JERR_BAD_BUFFER_MODE);
      this.rowNumber = 0;
      this.StartRow();
    }

    public virtual bool CompressRow(byte[][][] input)
    {
      CoefficientBlock[][][] buffer = new CoefficientBlock[4][][];
      for (int index = 0; index < this.context.ComponentsInScan; ++index)
      {
        ComponentInfo component = this.context.Components()[this.context.CurrentComponents[index]];
        // Takes VSampFactor block rows per component, starting at rowNumber times that factor;
        // with factor 2 on row 3 this gives block rows 6 and 7.
        buffer[index] = this.wholeImage[component.ComponentIndex()].CopyRows(this.rowNumber * component.VSampFactor(), component.VSampFactor());
      }
      int lastColumn = this.context.McusPerRow - 1;
      int lastRow = this.context.TotalRows - 1;
      CoefficientBlock[][] mcuBuffer = new CoefficientBlock[10][];
      for (int yOffset = this.mcuVerticalOffset; yOffset < this.mcuRowsPerRow; ++yOffset)
      {
        for (int column = this.mcuCounter; column < this.context.McusPerRow; ++column)
        {
          int blockIndex = 0;
          for (int componentIndex = 0; componentIndex < this.context.ComponentsInScan; ++componentIndex)
          {
            ComponentInfo component = this.context.Components()[this.context.CurrentComponents[componentIndex]];
            int startColumn = column * component.McuWidth;
            // At the last MCU column only LastColumnWidth real blocks exist. With McuWidth 2 and
            // LastColumnWidth 1, the MCU gets one real block and one dummy.
            int blockCount = column < lastColumn ? component.McuWidth : component.LastColumnWidth;
            for (int y = 0; y < component.McuHeight; ++y)
            {
              int x = 0;
              // On the last row, block rows at or past LastRowHeight skip the real blocks and get
              // dummies only.
              if (this.rowNumber < lastRow || y + yOffset < component.LastRowHeight)
              {
                for (; x < blockCount; ++x)
                {
                  int length = buffer[componentIndex][y + yOffset].Length;
                  int start = startColumn + x;
                  mcuBuffer[blockIndex] = new CoefficientBlock[length - start];
                  for (int index = start; index < length; ++index)
                    mcuBuffer[blockIndex][index - start] = buffer[componentIndex][y + yOffset][index];
                  ++blockIndex;
                }
              }
              for (; x < component.McuWidth; ++x)
              {
                mcuBuffer[blockIndex] = this.dummyBuffer[blockIndex];
                // The dummy's first coefficient is copied from the block in the preceding slot.
                mcuBuffer[blockIndex][0].Coefficient(0, mcuBuffer[blockIndex - 1][0].Coefficient(0));
                ++blockIndex;
              }
            }
          }
          if (!this.context.Entropy.EncodeMcu(mcuBuffer))
          {
            this.mcuVerticalOffset = yOffset;
            this.mcuCounter = column;
            return false;
          }
        }
        this.mcuCounter = 0;
      }
      ++this.rowNumber;
      this.StartRow();
      return true;
    }

    private void StartRow()
    {
      // An interleaved scan covers one MCU row per call. A single-component scan covers
      // VSampFactor block rows, or LastRowHeight on the final row.
      if (this.context.ComponentsInScan > 1)
        this.mcuRowsPerRow = 1;
      else if (this.rowNumber < this.context.TotalRows - 1)
        this.mcuRowsPerRow = this.context.Components()[this.context.CurrentComponents[0]].VSampFactor();
      else
        this.mcuRowsPerRow = this.context.Components()[this.context.CurrentComponents[0]].LastRowHeight;
      this.mcuCounter = 0;
      this.mcuVerticalOffset = 0;
    }
}
