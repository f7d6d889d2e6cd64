using System;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;

internal partial class ImageDecoder : DecoderBase
{
  public ImageDecoder(DecodeContext context)
    : base(context)
  {
    this.oyr = new BitFlags();
    this.oyu = new TableSet();
    this.oyv = new CodeReader();
    this.oyw = new ArrayFactory();
    this.oyx = new short[4];
    this.oyy = new short[4];
    this.oyz = new short[2];
    this.oza = new short[2];
  }

  internal int Count
  {
    get
    {
      return this.oyo;
    }
    set
    {
      this.oyo = value;
    }
  }

  public override void Decode()
  {
    this.ReadHeader();
    int inheritedCount = 0;
    int length = this.Host.mlw();
    int[] mlx = this.Host.mlx();
    for (int index1 = 0; index1 < length; ++index1)
    {
      DecoderBase decoder = this.Bits.akxg(mlx[index1]);
      if (decoder.Host.mlu() == 0)
        inheritedCount += ((ImageDecoder) decoder).oyo;
    }
    int codeLength = 0;
    for (int limit = 1; limit < inheritedCount + this.oyp; limit <<= 1)
      ++codeLength;
    Canvas2[] elements = new Canvas2[inheritedCount + this.oyp];
    int copied = 0;
    ImageDecoder lastInherited = (ImageDecoder) null;
    for (int index2 = 0; index2 < length; ++index2)
    {
      DecoderBase decoder = this.Bits.akxg(mlx[index2]);
      if (decoder.Host.mlu() == 0)
      {
        lastInherited = (ImageDecoder) decoder;
        for (int index3 = 0; index3 < lastInherited.oyo; ++index3)
          elements[copied++] = lastInherited.oyq[index3];
      }
    }
    int[][] heightTable = (int[][]) null;
    int[][] widthTable = (int[][]) null;
    int[][] sizeTable = (int[][]) null;
    int[][] aggregateTable = (int[][]) null;
    bool tableMode = this.oyr.GetFlagValue(4) != 0;
    int heightSelector = this.oyr.GetFlagValue(4);
    int widthSelector = this.oyr.GetFlagValue(4);
    int sizeSelector = this.oyr.GetFlagValue(4);
    int aggregateSelector = this.oyr.GetFlagValue(4);
    if (tableMode)
    {
      if (heightSelector == 0)
        heightTable = this.oyu.aejx;
      else if (heightSelector == 1)
        heightTable = this.oyu.aejy;
      if (widthSelector == 0)
        widthTable = this.oyu.aejv;
      else if (widthSelector == 1)
        widthTable = this.oyu.aejw;
      if (sizeSelector == 0)
        sizeTable = this.oyu.aeju;
      if (aggregateSelector == 0)
        aggregateTable = this.oyu.aeju;
    }
    int reuseContext = this.oyr.GetFlagValue(4);
    int contextFlag = this.oyr.GetFlagValue(4);
    if (!tableMode)
    {
      if (reuseContext != 0 && lastInherited != null)
        this.Allocator.zbj(contextFlag, lastInherited.oys);
      else
        this.Allocator.zbj(contextFlag, (Node) null);
      this.Allocator.zbj(codeLength);
      this.Allocator.zbk();
    }
    int refineMode = this.oyr.GetFlagValue(4);
    int refineFlag = this.oyr.GetFlagValue(4);
    if (refineMode != 0)
    {
      if (reuseContext != 0 && lastInherited != null)
        this.Allocator.zaw(refineFlag, lastInherited.oyt);
      else
        this.Allocator.zaw(refineFlag, (Node) null);
    }
    int[] widths = new int[this.oyp];
    int totalHeight = 0;
    int symbol = 0;
    while (symbol < this.oyp)
    {
      int heightDelta = tableMode ? this.Reader.aekj(heightTable).zbs() : this.Allocator.zaw(this.Allocator.zav()).zbs();
      totalHeight += heightDelta;
      if (totalHeight < 0)
        throw new InvalidDataException("Invalid symbol height.");
      int width = 0;
      int totalWidth = 0;
      int firstSymbol = symbol;
      while (true)
      {
        ValueReader widthReader = tableMode ? this.Reader.aekj(widthTable) : this.Allocator.zaw(this.Allocator.zaw());
        if (!widthReader.zbt())
          break;
        if (symbol >= this.oyp)
          throw new InvalidDataException("Number of decoded symbols exceeds the declared count.");
        width += widthReader.zbs();
        if (width < 0)
          throw new InvalidDataException("Invalid symbol width.");
        if (tableMode && refineMode == 0)
        {
          widths[symbol] = width;
          totalWidth += width;
        }
        else if (refineMode != 1)
        {
          Canvas2 element = new Canvas2(width, totalHeight, this.Allocator, this.Reader, this.Options);
          element.ajld(false, contextFlag, false, false, (Canvas2) null, this.oyx, this.oyy, 0);
          elements[inheritedCount + symbol] = element;
        }
        else
        {
          int instances = tableMode ? this.Reader.aekj(aggregateTable).zbs() : this.Allocator.zaw(this.Allocator.zay()).zbs();
          if (instances != 1)
          {
            Canvas2 element = new Canvas2(width, totalHeight, this.Allocator, this.Reader, this.Options);
            element.ajld(tableMode, true, instances, 0, inheritedCount + symbol, (int[][]) null, codeLength, elements, 0, 0, false, 1, 0, this.oyu.aejz, this.oyu.aekb, this.oyu.aeke, this.oyu.aeki, this.oyu.aeki, this.oyu.aeki, this.oyu.aeki, this.oyu.aeju, refineFlag, this.oyz, this.oza, this.Bits);
            elements[inheritedCount + symbol] = element;
          }
          else
          {
            int referenceIndex;
            int deltaX;
            int deltaY;
            if (tableMode)
            {
              referenceIndex = this.Bits.akxf(codeLength);
              deltaX = this.Reader.aekj(this.oyu.aeki).zbs();
              deltaY = this.Reader.aekj(this.oyu.aeki).zbs();
              this.Bits.akxe();
              this.Allocator.zbk();
            }
            else
            {
              referenceIndex = (int) this.Allocator.zbj((long) codeLength, this.Allocator.zbi());
              deltaX = this.Allocator.zaw(this.Allocator.zbd()).zbs();
              deltaY = this.Allocator.zaw(this.Allocator.zbe()).zbs();
            }
            if (referenceIndex < 0 || referenceIndex >= inheritedCount + symbol)
              throw new InvalidDataException("Symbol reference index out of range.");
            Canvas2 reference = elements[referenceIndex];
            Canvas2 element = new Canvas2(width, totalHeight, this.Allocator, this.Reader, this.Options);
            element.ajld(refineFlag, false, reference, deltaX, deltaY, this.oyz, this.oza);
            elements[inheritedCount + symbol] = element;
          }
        }
        ++symbol;
      }
      if (tableMode && refineMode == 0)
      {
        int bitmapSize = this.Reader.aekj(sizeTable).zbs();
        this.Bits.akxe();
        Canvas2 collective = new Canvas2(totalWidth, totalHeight, this.Allocator, this.Reader, this.Options);
        if (bitmapSize != 0)
        {
          collective.ajld(true, 0, false, false, (Canvas2) null, (short[]) null, (short[]) null, bitmapSize);
        }
        else
        {
          int remainder = totalWidth % 8;
          int rowBytes = (int) Math.Ceiling(totalWidth / 8.0);
          short[] data = new short[totalHeight * (totalWidth + 7 >> 3)];
          this.Bits.akxc(data);
          short[][] rows = this.oyw.oym(totalHeight, rowBytes);
          int position = 0;
          for (int row = 0; row < totalHeight; ++row)
          {
            for (int column = 0; column < rowBytes; ++column)
              rows[row][column] = data[position++];
          }
          int pixelY = 0;
          int pixelX = 0;
          for (int row = 0; row < totalHeight; ++row)
          {
            for (int column = 0; column < rowBytes; ++column)
            {
              short value = rows[row][column];
              if (column != rowBytes - 1)
              {
                for (int bit = 7; bit >= 0; --bit)
                {
                  short mask = (short) (1 << bit);
                  collective.ajld(pixelX, pixelY, (value & mask) >> bit);
                  ++pixelX;
                }
              }
              else
              {
                for (int bit = 7; bit >= remainder; --bit)
                {
                  short mask = (short) (1 << bit);
                  collective.ajld(pixelX, pixelY, (value & mask) >> bit);
                  ++pixelX;
                }
                ++pixelY;
                pixelX = 0;
              }
            }
          }
        }
        int offset = 0;
        for (int index4 = firstSymbol; index4 < symbol; ++index4)
        {
          elements[inheritedCount + index4] = collective.ajld(offset, 0, widths[index4], totalHeight);
          offset += widths[index4];
        }
      }
    }
    this.oyq = new Canvas2[this.oyo];
    int exported = 0;
    int index5 = 0;
    bool export = false;
    while (index5 < inheritedCount + this.oyp)
    {
      int run = tableMode ? this.Reader.aekj(this.oyu.aeju).zbs() : this.Allocator.zaw(this.Allocator.zax()).zbs();
      if (run < 0 || run > inheritedCount + this.oyp - index5)
        throw new InvalidDataException("Export run length out of range.");
      if (export)
      {
        if (run > this.oyo - exported)
          throw new InvalidDataException("Number of exported symbols exceeds the declared count.");
        for (int index6 = 0; index6 < run; ++index6)
          this.oyq[exported++] = elements[index5++];
      }
      else
        index5 += run;
      export = !export;
    }
    int retainFlag = this.oyr.GetFlagValue(4);
    if (!tableMode && retainFlag == 1)
    {
      this.oys = this.oys.zbp();
      if (refineMode == 1)
        this.oyt = this.oyt.zbp();
    }
    this.Bits.akxe();
  }

  private void ReadHeader()
  {
    short[] numArray1 = new short[2];
    this.Bits.akxc(numArray1);
    int num1 = this.oyv.pac(numArray1);
    this.oyr.setFlags(num1);
    int flagValue1 = this.oyr.GetFlagValue(4);
    int flagValue2 = this.oyr.GetFlagValue(4);
    if (flagValue1 == 0 && flagValue2 != 0)
    {
      this.oyx[0] = this.kcp();
      this.oyy[0] = this.kcp();
    }
    else if (flagValue1 == 0)
    {
      this.oyx[0] = this.kcp();
      this.oyy[0] = this.kcp();
      this.oyx[1] = this.kcp();
      this.oyy[1] = this.kcp();
      this.oyx[2] = this.kcp();
      this.oyy[2] = this.kcp();
      this.oyx[3] = this.kcp();
      this.oyy[3] = this.kcp();
    }
    int flagValue3 = this.oyr.GetFlagValue(4);
    int flagValue4 = this.oyr.GetFlagValue(4);
    if (flagValue4 == 0 && flagValue3 != 0)
    {
      this.oyz[0] = this.kcp();
      this.oza[0] = this.kcp();
      this.oyz[1] = this.kcp();
      this.oza[1] = this.kcp();
    }
    short[] numArray2 = new short[4];
    this.Bits.akxc(numArray2);
    int num2 = this.oyv.pab(numArray2);
    this.oyo = num2;
    short[] numArray3 = new short[4];
    this.Bits.akxc(numArray3);
    int num3 = this.oyv.pab(numArray3);
    this.oyp = num3;
  }

  public Canvas2[] GetSections()
  {
    return this.oyq;
  }
}
