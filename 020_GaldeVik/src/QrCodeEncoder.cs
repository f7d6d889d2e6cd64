/*
 * Turns a text string into a square QR-style module matrix and returns it as rows of '0' and '1'
 * characters, one row per line. Decode stores the text, and Encode picks a data mode and the
 * smallest version that holds it. BuildSegment builds the bit stream and Interleave splits it into
 * blocks, adds Reed-Solomon error correction and mixes the blocks together. ChooseMask then builds
 * the matrix once per mask and keeps the lowest penalty score, and a final BuildMatrix call
 * redraws that mask. The modules and reserved grids are shared instance state; every BuildMatrix
 * call clears them before drawing.
 */
using System;
using GaldeVik;

/// <summary>
/// Holds per-call state in its fields, so one instance should not run two Decode calls at the same
/// time.
/// </summary>
internal class QrCodeEncoder : EncoderBase
{
    /// <summary>
    /// Text to encode; written only through the Content setter, so a null value leaves the previous
    /// text in place.
    /// </summary>
    private string text;
    private int textLength;
    /// <summary>
    /// Fixed for the life of the encoder; used as an index into the per-version tables, so its
    /// numeric value must match their column order.
    /// </summary>
    private readonly QRCodeECL errorCorrectionLevel;
    /// <summary>
    /// Seeded from the control, then replaced by the mode Encode settles on, so a later Decode
    /// starts from the detected mode.
    /// </summary>
    private QRCodeDataMode dataMode;
    /// <summary>
    /// Zero until Encode succeeds; every table lookup uses version - 1, so it must be in 1..40
    /// before the grids are read.
    /// </summary>
    private int version;
    /// <summary>
    /// One BitRow per matrix row; a set bit is a dark module.
    /// </summary>
    private BitRow[] modules;
    /// <summary>
    /// Marks cells that are already written: function patterns first, then data cells as they are
    /// placed, which is how data placement skips pattern cells.
    /// </summary>
    private BitRow[] reserved;

    internal QrCodeEncoder(BarcodeControl control)
      : base(control)
    {
      this.version = 0;
      this.errorCorrectionLevel = QRCodeECL.L;
      this.errorCorrectionLevel = this.ErrorCorrection;
      // Taken from the control as the requested mode; Encode may fall back to Auto if the text
      // does not fit it.
      this.dataMode = this.DataMode();
    }

    private string Content
    {
      set
      {
        if (value == null)
          return;
        this.text = value;
        this.textLength = value.Length;
      }
    }

    internal override void WriteOutput()
    {
      this.Layout.SetBarHeight(this.Layout.NarrowBarWidth);
    }

    internal override string Decode(string value)
    {
      this.ValidateData(value);
      System.Text.StringBuilder result = new System.Text.StringBuilder();
      // Must come before Encode, which reads text and textLength.
      this.Content = value;
      // A false result means a placement or interleave step failed; the caller gets an empty
      // string rather than a partial matrix.
      if (!this.Encode())
        return result.ToString();
      // The grid is square, so the same module count serves as both row count and row width.
      int size = QrCodeTables.ModuleCounts[this.version - 1];
      int rowCount = size;
      for (int row = 0; row < rowCount; ++row)
      {
        for (int column = 0; column < size; ++column)
          result.Append(this.modules[row].Get(column) ? '1' : '0');
        result.Append('\n');
      }
      return result.ToString();
    }

    private static void GetBlockSizes(
      int totalCodewords,
      int dataCodewords,
      int blockCount,
      int blockIndex,
      int[] dataSize,
      int[] eccSize)
    {
      // Each block's sizes come only from the totals, so an index past the block count has no
      // meaning.
      if (blockIndex >= blockCount)
        throw new BarcodeEncodingException(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 11));
      // Blocks in the second group hold one codeword more than the rest. Example: 134 total
      // codewords, 62 data, 4 blocks gives 2 blocks of 33 (15 data, 18 ECC) and 2 blocks of 34 (16
      // data, 18 ECC).
      int group2Blocks = totalCodewords % blockCount;
      int group1Blocks = blockCount - group2Blocks;
      int group1Total = totalCodewords / blockCount;
      int group2Total = group1Total + 1;
      int group1Data = dataCodewords / blockCount;
      int group2Data = group1Data + 1;
      int group1Ecc = group1Total - group1Data;
      int group2Ecc = group2Total - group2Data;
      // Both groups must carry the same number of ECC codewords, so the extra codeword in a
      // second-group block has to be a data codeword.
      if (group1Ecc != group2Ecc)
        throw new BarcodeEncodingException(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 11));
      if (blockCount != group1Blocks + group2Blocks)
        throw new BarcodeEncodingException(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 11));
      // Checks that the two groups add back up to the total; 2 * 33 + 2 * 34 = 134 in the example
      // above.
      if (totalCodewords != (group1Data + group1Ecc) * group1Blocks + (group2Data + group2Ecc) * group2Blocks)
        throw new BarcodeEncodingException(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 11));
      // The first group always comes first, so block indices below group1Blocks get the smaller
      // size.
      if (blockIndex < group1Blocks)
      {
        // dataSize and eccSize are one-element arrays used as output slots.
        dataSize[0] = group1Data;
        eccSize[0] = group1Ecc;
      }
      else
      {
        dataSize[0] = group2Data;
        eccSize[0] = group2Ecc;
      }
    }

    private static byte[] GenerateEcc(byte[] data, int eccCount)
    {
      // The work array holds the data followed by eccCount zero slots, which EncodeBlock
      // overwrites with the remainder.
      int length = data.Length;
      int[] numArray = new int[length + eccCount];
      for (int index = 0; index < length; ++index)
        numArray[index] = (int) data[index];
      // A new encoder per block means the generator cache starts empty on each call.
      new QrCodeEncoder.ReedSolomonEncoder().EncodeBlock(numArray, eccCount);
      // Only the tail of the work array is returned; the data part is already known to the caller.
      byte[] numArray1 = new byte[eccCount];
      for (int index = 0; index < eccCount; ++index)
        numArray1[index] = (byte) numArray[length + index];
      return numArray1;
    }

    private static void Interleave(
      System.Text.StringBuilder bits,
      int totalCodewords,
      int dataCodewords,
      int blockCount,
      System.Text.StringBuilder output)
    {
      // BuildSegment pads the stream to exactly dataCodewords bytes, so any other length means the
      // segment and the capacity tables disagree.
      if ((bits.Length + 7) / 8 != dataCodewords)
        throw new BarcodeEncodingException(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 0));
      int offset = 0;
      int maxDataLength = 0;
      int maxEccLength = 0;
      System.Collections.ArrayList dataBlocks = new System.Collections.ArrayList(blockCount);
      System.Collections.ArrayList eccBlocks = new System.Collections.ArrayList(blockCount);
      // Blocks are cut from the codeword stream in order; offset advances by each block's data
      // size.
      for (int block = 0; block < blockCount; ++block)
      {
        int[] dataSize = new int[1];
        int[] eccSize = new int[1];
        QrCodeEncoder.GetBlockSizes(totalCodewords, dataCodewords, blockCount, block, dataSize, eccSize);
        IntList codewords = new IntList();
        // The whole bit stream is turned into codewords again for each block, and only the slice
        // starting at offset is used.
        int bitCount = bits.Length;
        for (int bit = 0; bit < bitCount; bit += 8)
          codewords.Add(QrEncodingHelper.ReadBinaryValue(bit, 8, bits));
        byte[] data = new byte[dataSize[0]];
        for (int index = 0; index < data.Length; ++index)
          data[index] = (byte) codewords.ItemAt(offset + index);
        byte[] ecc = QrCodeEncoder.GenerateEcc(data, eccSize[0]);
        dataBlocks.Add((object) data);
        eccBlocks.Add((object) ecc);
        // Group-two blocks are longer, so the interleave loops below run to the largest block
        // size.
        maxDataLength = Math.Max(maxDataLength, data.Length);
        maxEccLength = Math.Max(maxEccLength, ecc.Length);
        offset += dataSize[0];
      }
      // Data is emitted column-wise: codeword 0 of every block, then codeword 1 of every block,
      // and so on. With blocks of 15, 15, 16 and 16, index 15 comes only from the last two blocks.
      for (int index = 0; index < maxDataLength; ++index)
      {
        for (int block = 0; block < dataBlocks.Count; ++block)
        {
          byte[] data = (byte[]) dataBlocks[block];
          if (index < data.Length)
            output.Append(CharValidator.ToBinaryDigits((long) data[index], 8));
        }
      }
      // ECC codewords follow all data codewords, interleaved the same way; in the shown cases
      // every block has the same ECC length.
      for (int index = 0; index < maxEccLength; ++index)
      {
        for (int block = 0; block < eccBlocks.Count; ++block)
        {
          byte[] ecc = (byte[]) eccBlocks[block];
          if (index < ecc.Length)
            output.Append(CharValidator.ToBinaryDigits((long) ecc[index], 8));
        }
      }
    }

    private bool Encode()
    {
      bool isValid = true;
      // A requested Numeric or AlphaNumber mode that does not fit the text clears isValid, and the
      // second call retries with Auto, which always succeeds.
      this.dataMode = QrEncodingHelper.DetermineDataMode(this.text, this.dataMode, ref isValid);
      if (!isValid)
        this.dataMode = QrEncodingHelper.DetermineDataMode(this.text, QRCodeDataMode.Auto, ref isValid);
      if (!isValid)
        return false;
      // Returns the smallest version whose data capacity holds the encoded bits, or 41 when none
      // does, which the range check below rejects.
      this.version = QrEncodingHelper.CalculateBitLength(this.dataMode, this.textLength, this.errorCorrectionLevel);
      // Throws BarcodeDataException when the text is longer than the maximum for this mode and
      // level; this and the range check run outside the try block, so their exceptions reach the
      // caller.
      QrEncodingHelper.ValidateArguments(this.dataMode, this.errorCorrectionLevel, this.text);
      if (this.version > 40 || this.version < 1)
        throw new BarcodeDataException(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 16));
      // Returned bit stream is a string of '0'/'1' characters whose length is a whole number of
      // data codewords.
      System.Text.StringBuilder segment = QrEncodingHelper.BuildSegment(this.dataMode, this.version, this.errorCorrectionLevel, this.text);
      int group1Blocks = QrCodeTables.BlocksInGroup1[this.version - 1][(int) this.errorCorrectionLevel];
      int group2Blocks = QrCodeTables.BlocksInGroup2[this.version - 1][(int) this.errorCorrectionLevel];
      int size = QrCodeTables.ModuleCounts[this.version - 1];
      // Both grids are created here once per Encode call and then reused by every BuildMatrix
      // call.
      this.modules = new BitRow[size];
      this.reserved = new BitRow[size];
      for (int index = 0; index < size; ++index)
      {
        this.modules[index] = new BitRow(size);
        this.reserved[index] = new BitRow(size);
      }
      // Any exception during interleaving, mask choice or placement turns into a false return.
      try
      {
        System.Text.StringBuilder codewords = new System.Text.StringBuilder();
        // Data codeword count is the total minus the ECC codewords for this version and level; the
        // block count is the sum of both groups.
        QrCodeEncoder.Interleave(segment, QrCodeTables.Capacity.Instance().TotalCodewords(this.version, this.errorCorrectionLevel), QrCodeTables.Capacity.Instance().TotalCodewords(this.version, this.errorCorrectionLevel) - QrCodeTables.EccCodewords[this.version - 1][(int) this.errorCorrectionLevel], group1Blocks + group2Blocks, codewords);
        int mask = QrCodeEncoder.ChooseMask(codewords, this.errorCorrectionLevel, this.version, this.modules, this.reserved);
        // Redraws with the chosen mask, because ChooseMask leaves the grids holding the last mask
        // it tried.
        QrEncodingHelper.BuildMatrix(codewords, this.errorCorrectionLevel, this.version, mask, this.modules, this.reserved);
        return true;
      }
      catch (Exception)
      {
        return false;
      }
    }

    private static int ChooseMask(
      System.Text.StringBuilder codewords,
      QRCodeECL level,
      int version,
      BitRow[] modules,
      BitRow[] reserved)
    {
      // Lower score is better; ties keep the earlier mask because the comparison is strict.
      int bestScore = int.MaxValue;
      int bestMask = -1;
      for (int mask = 0; mask < 8; ++mask)
      {
        // Each trial rebuilds the whole matrix in the shared grids, so the scores always see a
        // complete symbol with format bits for that mask.
        QrEncodingHelper.BuildMatrix(codewords, level, version, mask, modules, reserved);
        int score = 0;
        score += QrEncodingHelper.ScoreRunsBothDirections(modules);
        score += QrEncodingHelper.ScoreBlocks(modules);
        score += QrEncodingHelper.ScorePatterns(modules);
        score += QrEncodingHelper.ScoreBalance(modules);
        if (score < bestScore)
        {
          bestScore = score;
          bestMask = mask;
        }
      }
      return bestMask;
    }

    private class QrEncodingHelper
    {
      internal static void ValidateArguments(
        QRCodeDataMode mode,
        QRCodeECL level,
        string text)
      {
        if (text == null)
          return;
        if (text == "")
          return;
        // A zero maximum, from a level with no case, skips the check.
        int maxLength = 0;
        switch (mode)
        {
          // Auto is checked against the Byte limits.
          case QRCodeDataMode.Auto:
          case QRCodeDataMode.Byte:
            switch (level)
            {
              case QRCodeECL.L:
                maxLength = 2953;
                break;
              case QRCodeECL.M:
                maxLength = 2331;
                break;
              case QRCodeECL.Q:
                maxLength = 1663;
                break;
              case QRCodeECL.H:
                maxLength = 1273;
                break;
            }
            break;
          case QRCodeDataMode.Numeric:
            switch (level)
            {
              case QRCodeECL.L:
                maxLength = 7089;
                break;
              case QRCodeECL.M:
                maxLength = 5596;
                break;
              case QRCodeECL.Q:
                maxLength = 3993;
                break;
              case QRCodeECL.H:
                maxLength = 3057;
                break;
            }
            break;
          case QRCodeDataMode.AlphaNumber:
            switch (level)
            {
              case QRCodeECL.L:
                maxLength = 4296;
                break;
              case QRCodeECL.M:
                maxLength = 3391;
                break;
              case QRCodeECL.Q:
                maxLength = 2420;
                break;
              case QRCodeECL.H:
                maxLength = 1852;
                break;
            }
            break;
          // Other modes return without any length check.
          default:
            return;
        }
        if (maxLength == 0)
          return;
        if (text.Length <= maxLength)
          return;
        // Message is formatted with the mode, level, actual length and maximum, in that order.
        string format = GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 2);
        object[] args = new object[4]
        {
          (object) mode,
          (object) level,
          (object) text.Length,
          (object) maxLength
        };
        string message = string.Format(format, args);
        throw new BarcodeDataException(message);
      }

      internal static System.Text.StringBuilder BuildSegment(
        QRCodeDataMode mode,
        int version,
        QRCodeECL level,
        string text)
      {
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
        // Mode indicator is the enum's numeric value written in 4 bits, so the enum values must
        // match the mode indicators the matrix expects.
        stringBuilder.Append(CharValidator.ToBinaryDigits((long) (int) mode, 4));
        // Character count field width depends on version and mode; for Byte mode it counts string
        // characters.
        stringBuilder.Append(CharValidator.ToBinaryDigits((long) text.Length, QrEncodingHelper.GetCountIndicatorLength(version, mode)));
        if (mode == QRCodeDataMode.Numeric)
          stringBuilder.Append((object) QrEncodingHelper.EncodeNumeric(text));
        else if (mode == QRCodeDataMode.AlphaNumber)
          stringBuilder.Append((object) QrEncodingHelper.EncodeAlphanumeric(text));
        else
          stringBuilder.Append((object) QrEncodingHelper.EncodeBytes(text));
        // Number of bits still free in the data capacity after the header and encoded data.
        int remaining = (QrCodeTables.Capacity.Instance().TotalCodewords(version, level) - QrCodeTables.EccCodewords[version - 1][(int) level]) * 8 - stringBuilder.Length;
        // With fewer than 4 free bits, only zeros are appended up to capacity; a negative value
        // appends nothing.
        if (remaining < 4)
        {
          while (remaining > 0)
          {
            stringBuilder.Append('0');
            --remaining;
          }
        }
        else
          stringBuilder.Append(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 4));
        // Pads with zeros to the next multiple of 8; when the length is already a multiple,
        // partial is 0 and nothing is added.
        int partial = stringBuilder.Length % 8;
        for (int index = 0; partial > 0 & index < 8 - partial; ++index)
          stringBuilder.Append('0');
        int dataCodewords = QrCodeTables.Capacity.Instance().TotalCodewords(version, level) - QrCodeTables.EccCodewords[version - 1][(int) level];
        int usedCodewords = stringBuilder.Length / 8;
        string[] strArray = new string[2]
        {
          GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 4),
          GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 4)
        };
        // Appends one entry for each missing codeword, alternating between the two strings
        // starting with the first.
        for (int index = 0; index < dataCodewords - usedCodewords; ++index)
          stringBuilder.Append(strArray[index % 2]);
        return stringBuilder;
      }

      internal static int CalculateBitLength(
        QRCodeDataMode mode,
        int length,
        QRCodeECL level)
      {
        // Scans versions upward and stops at the first that fits, so the result is the smallest
        // version.
        int version = 1;
        while (version <= 40)
        {
          // Header is 4 mode bits plus the count field; these counts must agree with
          // GetCountIndicatorLength, or the segment BuildSegment writes could exceed the chosen
          // version.
          int bits = 4 + QrEncodingHelper.GetCountIndicatorBits(mode, version);
          if (mode == QRCodeDataMode.Numeric)
          {
            // Digits cost 10 bits per group of three, plus 4 or 7 bits for a leftover one or two.
            // Example: 8 digits give 20 + 7 = 27 bits, plus 4 + 10 header bits = 41 at version 1.
            bits += 10 * (length / 3);
            if (length % 3 == 1)
              bits += 4;
            else if (length % 3 == 2)
              bits += 7;
          }
          else if (mode == QRCodeDataMode.AlphaNumber)
            bits += 11 * (length / 2) + 6 * (length % 2);
          else
            bits += 8 * length;
          int totalCodewords = QrCodeTables.Capacity.Instance().TotalCodewords(version, level);
          int eccCodewords = QrCodeTables.EccCodewords[version - 1][(int) level];
          // Data capacity in bits is the non-ECC codewords times 8.
          if ((totalCodewords - eccCodewords) * 8 >= bits)
            return version;
          ++version;
        }
        return version;
      }

      internal static QRCodeDataMode DetermineDataMode(
        string text,
        QRCodeDataMode requestedMode,
        ref bool isValid)
      {
        QRCodeDataMode qrCodeDataMode = requestedMode;
        // Reset so a false from an earlier call does not carry over.
        isValid = true;
        // Auto prefers Numeric, then AlphaNumber, then Byte. Byte or any other explicit mode is
        // accepted without checking the text.
        if (qrCodeDataMode == QRCodeDataMode.Auto)
        {
          if (CharValidator.IsAllDigits(text))
            qrCodeDataMode = QRCodeDataMode.Numeric;
          else if (CharValidator.IsSafeToken(text))
            qrCodeDataMode = QRCodeDataMode.AlphaNumber;
          else
            qrCodeDataMode = QRCodeDataMode.Byte;
        }
        else if (qrCodeDataMode == QRCodeDataMode.Numeric)
        {
          if (!CharValidator.IsAllDigits(text))
            isValid = false;
        }
        else if (qrCodeDataMode == QRCodeDataMode.AlphaNumber)
        {
          if (!CharValidator.IsSafeToken(text))
            isValid = false;
        }
        return qrCodeDataMode;
      }

      internal static int ReadBinaryValue(int start, int count, System.Text.StringBuilder bits)
      {
        int num = 0;
        for (int index = 0; index < count; ++index)
          num = num * 2 + ((int) bits[start + index] - 48);
        return num;
      }

      private static int GetCountIndicatorLength(int version, QRCodeDataMode mode)
      {
        // Defaults of 2 cover versions above 26 and every mode other than Numeric and AlphaNumber.
        int sizeClass = 2;
        int modeIndex = 2;
        if (version >= 1 && version <= 9)
          sizeClass = 0;
        else if (version >= 10 && version <= 26)
          sizeClass = 1;
        if (mode == QRCodeDataMode.Numeric)
          modeIndex = 0;
        else if (mode == QRCodeDataMode.AlphaNumber)
          modeIndex = 1;
        return QrCodeTables.CountIndicatorBits[sizeClass][modeIndex];
      }

      private static int GetCountIndicatorBits(QRCodeDataMode mode, int version)
      {
        if (version >= 1 && version <= 9)
        {
          if (mode == QRCodeDataMode.Numeric)
            return 10;
          if (mode == QRCodeDataMode.AlphaNumber)
            return 9;
          return 8;
        }
        if (version >= 10 && version <= 26)
        {
          if (mode == QRCodeDataMode.Numeric)
            return 12;
          if (mode == QRCodeDataMode.AlphaNumber)
            return 11;
          return 16;
        }
        if (version >= 27 && version <= 40)
        {
          if (mode == QRCodeDataMode.Numeric)
            return 14;
          if (mode == QRCodeDataMode.AlphaNumber)
            return 13;
          return 16;
        }
        // Versions outside 1..40 give 0 bits.
        return 0;
      }

      private static System.Text.StringBuilder EncodeNumeric(string text)
      {
        int index = 0;
        int length = text.Length;
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
        while (index < length)
        {
          // Full groups of three digits go into 10 bits each; "12345" becomes 123 in 10 bits, then
          // the leftover 45 in 7 bits.
          if (index + 2 < length)
          {
            // Each character minus 48 gives its digit value, so the text must be all digits, which
            // DetermineDataMode checks.
            int value = ((int) text[index] - 48) * 100 + ((int) text[index + 1] - 48) * 10 + ((int) text[index + 2] - 48);
            stringBuilder.Append(CharValidator.ToBinaryDigits((long) value, 10));
            index += 3;
          }
          else if (index + 1 < length)
          {
            int value = ((int) text[index] - 48) * 10 + ((int) text[index + 1] - 48);
            index += 2;
            stringBuilder.Append(CharValidator.ToBinaryDigits((long) value, 7));
          }
          else
          {
            // Single leftover digit fits in 4 bits.
            int value = (int) text[index] - 48;
            ++index;
            stringBuilder.Append(CharValidator.ToBinaryDigits((long) value, 4));
          }
        }
        return stringBuilder;
      }

      private static System.Text.StringBuilder EncodeAlphanumeric(string text)
      {
        int startIndex = 0;
        int length = text.Length;
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
        while (startIndex < length)
        {
          if (startIndex + 1 < length)
          {
            // A pair is first value * 45 + second value; while table values stay below 45 the
            // largest pair, 44 * 45 + 44 = 2024, still fits in 11 bits.
            int num = (int) QrCodeTables.AlphanumericValues[(int) text[startIndex]] * 45 + (int) QrCodeTables.AlphanumericValues[(int) text[startIndex + 1]];
            startIndex += 2;
            stringBuilder.Append(CharValidator.ToBinaryDigits((long) num, 11));
          }
          else
          {
            int num = (int) QrCodeTables.AlphanumericValues[(int) text[startIndex]];
            ++startIndex;
            stringBuilder.Append(CharValidator.ToBinaryDigits((long) num, 6));
          }
        }
        return stringBuilder;
      }

      private static System.Text.StringBuilder EncodeBytes(string text)
      {
        int startIndex = 0;
        int length = text.Length;
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
        while (startIndex < length)
        {
          // Each character code goes into one 8-bit field, matching the 8 bits per character
          // counted by CalculateBitLength.
          stringBuilder.Append(CharValidator.ToBinaryDigits((long) text[startIndex], 8));
          ++startIndex;
        }
        return stringBuilder;
      }

      internal static string DescribeCellPair(BitRow modules, BitRow reserved)
      {
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
        for (int index = 0; index < modules.Size(); ++index)
        {
          // Each cell gives one of three strings depending on whether it is dark, reserved but
          // light, or neither.
          if (modules.Get(index))
            stringBuilder.Append(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 0));
          else if (reserved.Get(index))
            stringBuilder.Append(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 0));
          else
            stringBuilder.Append(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 0));
        }
        return stringBuilder.ToString();
      }

      internal static string DescribeMatrix(BitRow[] modules, BitRow[] reserved)
      {
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
        for (int index = 0; index < modules.Length; ++index)
        {
          stringBuilder.Append(QrEncodingHelper.DescribeCellPair(modules[index], reserved[index]));
          // '*' separates rows in the text form.
          stringBuilder.Append('*');
        }
        return stringBuilder.ToString();
      }

      internal static void BuildMatrix(
        System.Text.StringBuilder data,
        QRCodeECL level,
        int version,
        int mask,
        BitRow[] modules,
        BitRow[] reserved)
      {
        // Clearing both grids first lets ChooseMask and Encode redraw the same arrays many times.
        int size = modules.Length;
        for (int index = 0; index < size; ++index)
        {
          modules[index].SetAll(false);
          reserved[index].SetAll(false);
        }
        // Fixed patterns go first and mark their cells reserved, so data placement below skips
        // them; alignment placement relies on the finder cells already being reserved.
        QrEncodingHelper.PlaceFinderPatterns(modules, reserved);
        QrEncodingHelper.PlaceDarkModule(modules, reserved);
        QrEncodingHelper.PlaceAlignmentPatterns(version, modules, reserved);
        QrEncodingHelper.PlaceTimingPatterns(modules, reserved);
        System.Text.StringBuilder formatInfo = new System.Text.StringBuilder();
        QrEncodingHelper.AppendFormatInfo(level, mask, formatInfo);
        for (int index = 0; index < formatInfo.Length; ++index)
        {
          // 15 format bits are read from the last character back to the first. Each is a '0' or
          // '1' character, which SetModule reads through its codes 48 and 49.
          int bit = formatInfo[formatInfo.Length - 1 - index];
          // Table entries are stored as column then row.
          int column = QrCodeTables.FormatInfoPositions[index][0];
          int row = QrCodeTables.FormatInfoPositions[index][1];
          QrEncodingHelper.SetModule(modules, reserved, bit, row, column);
          // Second copy: bits 0-7 run along row 8 from the right edge inward, bits 8-14 run down
          // column 8 from row size - 7. For size 21, bit 8 lands at row 14 and bit 14 at row 20.
          if (index >= 8)
            QrEncodingHelper.SetModule(modules, reserved, bit, size - 7 + (index - 8), 8);
          else
            QrEncodingHelper.SetModule(modules, reserved, bit, 8, size - index - 1);
        }
        // Version information is written only for version 7 and above.
        if (version >= 7)
        {
          System.Text.StringBuilder versionInfo = new System.Text.StringBuilder();
          QrEncodingHelper.AppendVersionInfo(version, versionInfo);
          // 18 bits are read from the end of the string backwards into two 6 x 3 blocks that
          // mirror each other across the diagonal.
          int bitIndex = 17;
          for (int outer = 0; outer < 6; ++outer)
          {
            for (int inner = 0; inner < 3; ++inner)
            {
              int bit = versionInfo[bitIndex];
              --bitIndex;
              QrEncodingHelper.SetModule(modules, reserved, bit, size - 11 + inner, outer);
              QrEncodingHelper.SetModule(modules, reserved, bit, outer, size - 11 + inner);
            }
          }
        }
        int dataIndex = 0;
        // Data placement starts at the bottom-right corner moving upward.
        int direction = -1;
        int pairColumn = size - 1;
        int currentRow = size - 1;
        while (pairColumn > 0)
        {
          // Column 6 holds the vertical timing pattern, so the pair that would include it shifts
          // one column left. For size 21 the pairs start at columns 20, 18, ..., 8, 5, 3, 1.
          if (pairColumn == 6)
            --pairColumn;
          while (currentRow >= 0 && currentRow < size)
          {
            // Within a pair the right column is filled before the left one.
            for (int offset = 0; offset < 2; ++offset)
            {
              int column = pairColumn - offset;
              // Reserved cells are skipped without using up a data bit.
              if (reserved[currentRow].Get(column))
                continue;
              int bit = 0;
              // Once the data runs out, remaining cells get 0 before masking.
              if (dataIndex < data.Length)
              {
                // Data bits are '0' and '1' characters (48 and 49), and XOR with a mask bit of 1
                // flips between them; a padding 0 becomes 1. SetModule reads 1 and 49 as dark.
                bit = data[dataIndex];
                ++dataIndex;
              }
              // -1 means no mask; none of the shown callers pass it.
              if (mask != -1)
              {
                int maskBit;
                switch (mask)
                {
                  case 0:
                    maskBit = (currentRow + column) % 2 == 0 ? 1 : 0;
                    break;
                  case 1:
                    maskBit = currentRow % 2 == 0 ? 1 : 0;
                    break;
                  case 2:
                    maskBit = column % 3 == 0 ? 1 : 0;
                    break;
                  case 3:
                    maskBit = (currentRow + column) % 3 == 0 ? 1 : 0;
                    break;
                  case 4:
                    maskBit = (currentRow / 2 + column / 3) % 2 == 0 ? 1 : 0;
                    break;
                  case 5:
                    maskBit = currentRow * column % 2 + currentRow * column % 3 == 0 ? 1 : 0;
                    break;
                  case 6:
                    maskBit = (currentRow * column % 2 + currentRow * column % 3) % 2 == 0 ? 1 : 0;
                    break;
                  default:
                    maskBit = (currentRow * column % 3 + (currentRow + column) % 2) % 2 == 0 ? 1 : 0;
                    break;
                }
                bit ^= maskBit;
              }
              // Also marks the cell reserved; this causes no conflict because every build starts
              // from cleared grids.
              QrEncodingHelper.SetModule(modules, reserved, bit, currentRow, column);
            }
            // The row leaves the grid (−1 or size) once the column pair is finished.
            currentRow += direction;
          }
          direction = -direction;
          // Steps back into range after reversing, so the next pair starts at the same edge row
          // where this one ended.
          currentRow += direction;
          pairColumn -= 2;
        }
      }

      private static void AppendVersionInfo(int version, System.Text.StringBuilder output)
      {
        // 18 bits: the version in 6 bits followed by a 12-bit remainder.
        output.Append(CharValidator.ToBinaryDigits((long) version, 6));
        // 7973 has 13 significant bits, so the remainder is below 2^12 and fits the 12-bit field.
        int remainder = QrEncodingHelper.BchRemainder(version, 7973);
        output.Append(CharValidator.ToBinaryDigits((long) remainder, 12));
      }

      private static void AppendFormatInfo(
        QRCodeECL level,
        int mask,
        System.Text.StringBuilder output)
      {
        int levelBits;
        switch (level)
        {
          case QRCodeECL.L:
            // Level values fill bits 3 and 4 of a five-bit field, leaving bits 0-2 for the mask
            // number (0..7).
            levelBits = 8;
            break;
          case QRCodeECL.M:
            levelBits = 0;
            break;
          case QRCodeECL.Q:
            levelBits = 24;
            break;
          default:
            levelBits = 16;
            break;
        }
        int num = levelBits | mask;
        output.Append(CharValidator.ToBinaryDigits((long) num, 5));
        // 1335 has 11 significant bits, so the remainder fits in 10 bits, making 15 bits in total.
        output.Append(CharValidator.ToBinaryDigits((long) QrEncodingHelper.BchRemainder(num, 1335), 10));
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
        // Format string is XORed character by character with the fixed 15-bit rendering of 21522.
        stringBuilder.Append(CharValidator.ToBinaryDigits(21522L, 15));
        for (int index = 0; index < output.Length; ++index)
        {
          char ch = output[index] == stringBuilder[index] ? '0' : '1';
          output[index] = ch;
        }
      }

      private static int BchRemainder(int value, int polynomial)
      {
        // Shifts the value left by the polynomial degree, then repeatedly XORs in the polynomial
        // aligned to the top bit. Example: value 1 with polynomial 7 gives 4, then 4 ^ 7 = 3,
        // which has fewer than 3 bits, so 3 is returned.
        int num = QrEncodingHelper.BitLength(polynomial);
        value <<= num - 1;
        while (QrEncodingHelper.BitLength(value) >= num)
          value ^= polynomial << QrEncodingHelper.BitLength(value) - num;
        return value;
      }

      private static int BitLength(int value)
      {
        // Counts bit positions up to the highest set bit for non-negative input; 0 gives 0 and 5
        // gives 3.
        int num = 0;
        while (value != 0)
        {
          value >>= 1;
          ++num;
        }
        return num;
      }

      private static void PlaceTimingPatterns(BitRow[] modules, BitRow[] reserved)
      {
        int length = modules.Length;
        // Runs between the finder separators along row 6 and column 6.
        for (int index = 8; index < length - 8; ++index)
        {
          // Even indices come out dark: index 8 gives 1 and index 9 gives 0.
          int value = (index + 1) % 2;
          // Cells already taken by alignment patterns are left as drawn.
          if (!reserved[6].Get(index))
            QrEncodingHelper.SetModule(modules, reserved, value, 6, index);
          if (!reserved[index].Get(6))
            QrEncodingHelper.SetModule(modules, reserved, value, index, 6);
        }
      }

      private static void PlaceDarkModule(BitRow[] modules, BitRow[] reserved)
      {
        int length = modules.Length;
        // Always dark, one cell above the bottom-left separator row; for size 21 it is at row 13,
        // column 8.
        QrEncodingHelper.SetModule(modules, reserved, 1, length - 8, 8);
      }

      private static void PlaceAlignmentPatterns(int version, BitRow[] modules, BitRow[] reserved)
      {
        // Version 1 has no alignment patterns.
        if (version < 2)
          return;
        int index1 = version - 1;
        // Every pair of table entries is tried as a center; -1 entries are unused slots.
        int[] positions = QrCodeTables.AlignmentPositions[index1];
        int length = QrCodeTables.AlignmentPositions[index1].Length;
        for (int i = 0; i < length; ++i)
        {
          for (int j = 0; j < length; ++j)
          {
            int row = positions[i];
            int column = positions[j];
            // A center that is already reserved sits on a finder area and is skipped; the pattern
            // is drawn with its top-left corner two cells up and left of the center.
            if (column != -1 && row != -1 && !reserved[row].Get(column))
              QrEncodingHelper.PlaceAlignmentPattern(column - 2, row - 2, modules, reserved);
          }
        }
      }

      private static void PlaceAlignmentPattern(int left, int top, BitRow[] modules, BitRow[] reserved)
      {
        // Table shape is checked because the loops below assume a 5 x 5 pattern.
        if (QrCodeTables.AlignmentPattern[0].Length != 5)
          throw new BarcodeEncodingException(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 18));
        if (QrCodeTables.AlignmentPattern.Length != 5)
          throw new BarcodeEncodingException(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 18));
        for (int row = 0; row < 5; ++row)
        {
          for (int column = 0; column < 5; ++column)
          {
            // Overlap with an already reserved cell is an error here, unlike the skip in
            // PlaceTimingPatterns.
            if (reserved[top + row].Get(left + column))
              throw new BarcodeEncodingException();
            QrEncodingHelper.SetModule(modules, reserved, QrCodeTables.AlignmentPattern[row][column], top + row, left + column);
          }
        }
      }

      private static void SetModule(
        BitRow[] modules,
        BitRow[] reserved,
        int value,
        int row,
        int column)
      {
        bool flag = true;
        // Both 1 and the character code 49 mean dark; every other value, including 48, means
        // light.
        if (value != 1)
          flag = value == 49;
        modules[row].Set(column, flag);
        // Every written cell becomes reserved, whether it holds a pattern or data.
        reserved[row].Set(column, true);
      }

      private static void PlaceFinderPatterns(BitRow[] modules, BitRow[] reserved)
      {
        int length = modules.Length;
        int num = QrCodeTables.FinderPattern[0].Length;
        // Finders go at the top-left, top-right and bottom-left corners; the arguments are left
        // then top.
        QrEncodingHelper.PlaceFinderPattern(0, 0, modules, reserved);
        QrEncodingHelper.PlaceFinderPattern(length - num, 0, modules, reserved);
        QrEncodingHelper.PlaceFinderPattern(0, length - num, modules, reserved);
        // Horizontal separators are 8 cells long and sit on row 7 under the top finders and on row
        // size - 8 above the bottom one; for size 21 the top-right one covers columns 13-20.
        int len = QrCodeTables.HorizontalSeparator[0].Length;
        QrEncodingHelper.PlaceHorizontalSeparator(0, len - 1, modules, reserved);
        QrEncodingHelper.PlaceHorizontalSeparator(length - len, len - 1, modules, reserved);
        QrEncodingHelper.PlaceHorizontalSeparator(0, length - len, modules, reserved);
        // Vertical separators are 7 cells long, in column 7 for the left finders and column size -
        // 8 for the right one.
        int len1 = QrCodeTables.VerticalSeparator.Length;
        QrEncodingHelper.PlaceVerticalSeparator(len1, 0, modules, reserved);
        QrEncodingHelper.PlaceVerticalSeparator(length - len1 - 1, 0, modules, reserved);
        QrEncodingHelper.PlaceVerticalSeparator(len1, length - len1, modules, reserved);
      }

      private static void PlaceVerticalSeparator(int column, int top, BitRow[] modules, BitRow[] reserved)
      {
        // Shape check; the loop assumes a 7 x 1 table.
        if (QrCodeTables.VerticalSeparator[0].Length != 1)
          throw new BarcodeEncodingException(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 16));
        if (QrCodeTables.VerticalSeparator.Length != 7)
          throw new BarcodeEncodingException(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 16));
        for (int index = 0; index < 7; ++index)
          QrEncodingHelper.SetModule(modules, reserved, QrCodeTables.VerticalSeparator[index][0], top + index, column);
      }

      private static void PlaceHorizontalSeparator(int left, int row, BitRow[] modules, BitRow[] reserved)
      {
        // Shape check; the loop assumes a single row of 8 cells.
        if (QrCodeTables.HorizontalSeparator[0].Length != 8)
          throw new BarcodeEncodingException(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 18));
        if (QrCodeTables.HorizontalSeparator.Length != 1)
          throw new BarcodeEncodingException(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 18));
        for (int index = 0; index < 8; ++index)
          QrEncodingHelper.SetModule(modules, reserved, QrCodeTables.HorizontalSeparator[0][index], row, left + index);
      }

      private static void PlaceFinderPattern(int left, int top, BitRow[] modules, BitRow[] reserved)
      {
        // Shape check; the loop assumes a 7 x 7 table.
        if (QrCodeTables.FinderPattern[0].Length != 7)
          throw new BarcodeEncodingException(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 16));
        if (QrCodeTables.FinderPattern.Length != 7)
          throw new BarcodeEncodingException(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 16));
        for (int row = 0; row < 7; ++row)
        {
          for (int column = 0; column < 7; ++column)
            QrEncodingHelper.SetModule(modules, reserved, QrCodeTables.FinderPattern[row][column], top + row, left + column);
        }
      }

      internal static int ScoreRunsBothDirections(BitRow[] matrix)
      {
        // Rows and columns are scored the same way and added.
        return QrEncodingHelper.ScoreRuns(matrix, true) + QrEncodingHelper.ScoreRuns(matrix, false);
      }

      internal static int ScoreBlocks(BitRow[] matrix)
      {
        int size = matrix.Length;
        int score = 0;
        // Every overlapping 2 x 2 square of one color adds 3; a 3 x 3 single-color area holds four
        // such squares and scores 12.
        for (int row = 0; row < size - 1; ++row)
        {
          for (int column = 0; column < size - 1; ++column)
          {
            bool color = matrix[row].Get(column);
            if (color == matrix[row].Get(column + 1) && color == matrix[row + 1].Get(column) && color == matrix[row + 1].Get(column + 1))
              score += 3;
          }
        }
        return score;
      }

      internal static int ScorePatterns(BitRow[] matrix)
      {
        int size = matrix.Length;
        int score = 0;
        for (int row = 0; row < size; ++row)
        {
          for (int column = 0; column < size; ++column)
          {
            BitRow line = matrix[row];
            // Looks for dark, light, dark, dark, dark, light, dark starting at each cell.
            if (column + 6 < size && line.Get(column) && !line.Get(column + 1) && line.Get(column + 2) && line.Get(column + 3) && line.Get(column + 4) && !line.Get(column + 5) && line.Get(column + 6))
            {
              // A match scores 40 if four light cells follow it, otherwise 40 if four light cells
              // come before it; cells outside the grid never count as light.
              if (column + 10 < size && !line.Get(column + 7) && !line.Get(column + 8) && !line.Get(column + 9) && !line.Get(column + 10))
                score += 40;
              else if (column - 4 >= 0 && !line.Get(column - 1) && !line.Get(column - 2) && !line.Get(column - 3) && !line.Get(column - 4))
                score += 40;
            }
            // Same test down the column.
            if (row + 6 < size && matrix[row].Get(column) && !matrix[row + 1].Get(column) && matrix[row + 2].Get(column) && matrix[row + 3].Get(column) && matrix[row + 4].Get(column) && !matrix[row + 5].Get(column) && matrix[row + 6].Get(column))
            {
              if (row + 10 < size && !matrix[row + 7].Get(column) && !matrix[row + 8].Get(column) && !matrix[row + 9].Get(column) && !matrix[row + 10].Get(column))
                score += 40;
              else if (row - 4 >= 0 && !matrix[row - 1].Get(column) && !matrix[row - 2].Get(column) && !matrix[row - 3].Get(column) && !matrix[row - 4].Get(column))
                score += 40;
            }
          }
        }
        return score;
      }

      internal static int ScoreBalance(BitRow[] matrix)
      {
        int size = matrix.Length;
        int darkCount = 0;
        for (int row = 0; row < size; ++row)
        {
          for (int column = 0; column < size; ++column)
          {
            if (matrix[row].Get(column))
              ++darkCount;
          }
        }
        int total = size * size;
        // Fraction of dark modules over the whole grid.
        double ratio = (double) darkCount / (double) total;
        // Deviation from 50 percent is truncated to whole percents, cut into 5-percent steps, and
        // each step costs 10. Example: 260 dark of 441 gives 58.96, so 8, then 1 step, then 10.
        return Math.Abs((int) (ratio * 100.0 - 50.0)) / 5 * 10;
      }

      private static int ScoreRuns(BitRow[] matrix, bool horizontal)
      {
        int score = 0;
        int runLength = 0;
        int lastColor = -1;
        // Vertical scoring swaps lines and cells; reading matrix[0] assumes a non-empty square
        // grid.
        int lineCount = horizontal ? matrix.Length : matrix[0].Size();
        int cellCount = horizontal ? matrix[0].Size() : matrix.Length;
        for (int line = 0; line < lineCount; ++line)
        {
          for (int cell = 0; cell < cellCount; ++cell)
          {
            bool isDark = horizontal ? matrix[line].Get(cell) : matrix[cell].Get(line);
            int color = isDark ? 1 : 0;
            // A color change starts a new run of length 1.
            if (color != lastColor)
            {
              runLength = 1;
              lastColor = color;
            }
            else
            {
              ++runLength;
              // Reaching 5 adds 3 and each further cell adds 1, so a run of 7 scores 5.
              if (runLength == 5)
                score += 3;
              else if (runLength > 5)
                ++score;
            }
          }
          // Because runLength is reset, the first cell of the next line counts as 1 even if it
          // matches the last color of the previous line.
          runLength = 0;
        }
        return score;
      }
    }

    private class ReedSolomonEncoder
    {
      /// <summary>
      /// Cache of generator polynomials indexed by degree; entry 0 is the constant 1.
      /// </summary>
      private readonly System.Collections.ArrayList generators;
      /// <summary>
      /// Arithmetic is done in the field GaloisField2.QrCodeField.
      /// </summary>
      private readonly GaloisField2 field = GaloisField2.QrCodeField;

      internal ReedSolomonEncoder()
      {
        this.generators = new System.Collections.ArrayList();
        this.generators.Add((object) new GaloisPolynomial(new int[1] { 1 }));
      }

      private GaloisPolynomial GetGenerator(int degree)
      {
        // Missing degrees are built in order from the highest cached one, each by multiplying by a
        // two-term polynomial whose second coefficient is field.Exp(index - 1).
        if (degree >= this.generators.Count)
        {
          GaloisPolynomial last = (GaloisPolynomial) this.generators[this.generators.Count - 1];
          for (int index = this.generators.Count; index <= degree; ++index)
          {
            GaloisPolynomial next = last.Multiply(new GaloisPolynomial(new int[2]
            {
              1,
              this.field.Exp(index - 1)
            }));
            this.generators.Add((object) next);
            last = next;
          }
        }
        // Generator of degree n is the product of the n two-term factors for exponents 0..n-1.
        return (GaloisPolynomial) this.generators[degree];
      }

      internal void EncodeBlock(int[] codewords, int eccCount)
      {
        // Leading entries are the data; the last eccCount entries are overwritten with the
        // remainder.
        int length = codewords.Length - eccCount;
        GaloisPolynomial generator = this.GetGenerator(eccCount);
        int[] dataCoefficients = new int[length];
        Array.Copy((Array) codewords, 0, (Array) dataCoefficients, 0, length);
        GaloisPolynomial info = new GaloisPolynomial(this.field, dataCoefficients);
        // Shifts the data polynomial up by eccCount places so the remainder fills exactly the ECC
        // slots.
        info = info.MultiplyByMonomial(eccCount, 1);
        // Divide returns a pair of polynomials; index 1 is the remainder.
        GaloisPolynomial remainder = info.Divide(generator)[1];
        int[] coefficients = remainder.Coefficients();
        // A remainder with fewer coefficients than eccCount is padded with leading zeros; with 10
        // ECC slots and 8 coefficients, two zeros come first.
        int zeroCount = eccCount - coefficients.Length;
        for (int index = 0; index < zeroCount; ++index)
          codewords[length + index] = 0;
        Array.Copy((Array) coefficients, 0, (Array) codewords, length + zeroCount, coefficients.Length);
      }
    }
}
