/*
 * Decodes BinHex text into bytes as a resumable stream transform. frn gets text lines through
 * ReadLine, turns each group of four 6-bit characters into three bytes and expands runs marked by
 * 144. DecodeRun then writes the bytes to the caller's output during fork stages, or to
 * headerBuffer otherwise. AdvanceStage walks through name length, header, data fork and its CRC,
 * then the resource fork and its CRC when AutoDetect is off. All progress lives in fields, so a
 * call can stop mid-line or mid-run and the next call resumes, draining forkBuffer first.
 */
using System;

internal class BinHexDecoder : TransformBase {
  // Definitions

  private static readonly Int32[] ShiftTable = new Int32[] { 0, 4, 2, 0 };

  // Fields & Variables

  private Int32 bitAccumulator;
  /// <summary>
  /// Characters taken in the current four-character group, from 0 to 3; at 0 the accumulator
  /// restarts.
  /// </summary>
  private Int32 bitCount;
  /// <summary>
  /// Bytes still expected in the current stage; when DecodeRun brings it to zero, frn calls
  /// AdvanceStage.
  /// </summary>
  private Int32 blockRemaining;
  /// <summary>
  /// Finished CRC of the last block, compared with the two CRC bytes decoded into headerBuffer.
  /// </summary>
  private UInt16 crcValue;
  private Boolean autoDetect;
  private Byte runByte;
  /// <summary>
  /// Holds one line; lineLength then counts its unread bytes, and a line over 128 bytes throws
  /// LineTooLong.
  /// </summary>
  private Byte[] lineBuffer;
  private Int32 lineIndex;
  private Int32 lineLength;
  /// <summary>
  /// Bytes that must reach output before decoding resumes, either the header copy or zero padding;
  /// forkOffset and forkRemaining track the unsent part.
  /// </summary>
  private Byte[] forkBuffer;
  private Int32 forkOffset;
  private Int32 forkRemaining;
  private ResourceFork resourceFork;
  private Boolean inDataBlock;
  private Boolean sawRunMarker;
  /// <summary>
  /// Copies of runByte still to write; nonzero means a run is being expanded.
  /// </summary>
  private Int32 pendingCount;
  /// <summary>
  /// Running CRC of the current block, reset at the colon and at the start of each non-empty fork.
  /// </summary>
  private UInt16 crc;
  private Byte[] headerBuffer;
  private Int32 headerOffset;
  private Int32 headerLength;
  private Crc16.CrcStage state;

  private static readonly Byte[] BinHexHeader = System.Text.Encoding.ASCII.GetBytes("(This file must be converted with BinHex");

  /// <summary>
  /// Indexed by character code minus 32; 127 marks a character that is not allowed, as does any
  /// index beyond the table.
  /// </summary>
  private static readonly Byte[] DecodeTable = {
    /* 0 */ 127, /* 1 */ 0, /* 2 */ 1, /* 3 */ 2, 
    /* 4 */ 3, /* 5 */ 4, /* 6 */ 5, /* 7 */ 6, 
    /* 8 */ 7, /* 9 */ 8, /* 10 */ 9, /* 11 */ 10, 
    /* 12 */ 11, /* 13 */ 12, /* 14 */ 127, /* 15 */ 127, 
    /* 16 */ 13, /* 17 */ 14, /* 18 */ 15, /* 19 */ 16, 
    /* 20 */ 17, /* 21 */ 18, /* 22 */ 19, /* 23 */ 127, 
    /* 24 */ 20, /* 25 */ 21, /* 26 */ 127, /* 27 */ 127, 
    /* 28 */ 127, /* 29 */ 127, /* 30 */ 127, /* 31 */ 127, 
    /* 32 */ 22, /* 33 */ 23, /* 34 */ 24, /* 35 */ 25, 
    /* 36 */ 26, /* 37 */ 27, /* 38 */ 28, /* 39 */ 29, 
    /* 40 */ 30, /* 41 */ 31, /* 42 */ 32, /* 43 */ 33, 
    /* 44 */ 34, /* 45 */ 35, /* 46 */ 36, /* 47 */ 127, 
    /* 48 */ 37, /* 49 */ 38, /* 50 */ 39, /* 51 */ 40, 
    /* 52 */ 41, /* 53 */ 42, /* 54 */ 43, /* 55 */ 127, 
    /* 56 */ 44, /* 57 */ 45, /* 58 */ 46, /* 59 */ 47, 
    /* 60 */ 127, /* 61 */ 127, /* 62 */ 127, /* 63 */ 127, 
    /* 64 */ 48, /* 65 */ 49, /* 66 */ 50, /* 67 */ 51, 
    /* 68 */ 52, /* 69 */ 53, /* 70 */ 54, /* 71 */ 127, 
    /* 72 */ 55, /* 73 */ 56, /* 74 */ 57, /* 75 */ 58, 
    /* 76 */ 59, /* 77 */ 60, /* 78 */ 127, /* 79 */ 127, 
    /* 80 */ 61, /* 81 */ 62, /* 82 */ 63, /* 83 */ 127, 
    /* 84 */ 127, /* 85 */ 127, /* 86 */ 127, /* 87 */ 127
  };

  // Construction

  public BinHexDecoder() {
    lineBuffer = new Byte[128];
    forkBuffer = new Byte[128];
    headerBuffer = new Byte[128];
    // With AutoDetect on, decoding ends after the data fork CRC and only data fork bytes are
    // emitted.
    autoDetect = true;
  }

  /// <summary>
  /// With false, output also carries the header from yfy() and each fork padded to a multiple of
  /// 128 bytes, and the resource fork is decoded.
  /// </summary>
  public BinHexDecoder(Boolean value) {
    lineBuffer = new Byte[128];
    forkBuffer = new Byte[128];
    headerBuffer = new Byte[128];
    AutoDetect = value;
  }

  // Properties

  public Boolean AutoDetect {
    get { return autoDetect; }
    set { autoDetect = value; }
  }

  public MacBinaryHeader Header {
    get {
      // No resourceFork exists until the HeaderData stage finishes, so an empty header is
      // returned.
      if (resourceFork == null) {
        return new MacBinaryHeader();
      }
      return ResourceFork.yfz(resourceFork);
    }
  }

  // Overrides

  internal sealed override TransformBase Clone() {
    // MemberwiseClone shares arrays, so the three buffers and resourceFork are copied to give the
    // clone its own decoding state.
    var output = this.MemberwiseClone() as BinHexDecoder;

    output.lineBuffer = this.lineBuffer.Clone() as Byte[];
    output.headerBuffer = this.headerBuffer.Clone() as Byte[];
    output.forkBuffer = this.forkBuffer.Clone() as Byte[];
    output.resourceFork = (this.resourceFork == null ? null : this.resourceFork.yfx());

    return output;
  }

  internal sealed override void frn(Byte[] input, Int32 offset, Int32 count, Byte[] output, Int32 outputOffset, Int32 outputCount, Boolean flush, ParseOptions actual) {
    TransformBase.frn(input, offset, count, output, outputOffset, outputCount);
    actual.StartOffset = offset;
    actual.EndOffset = outputOffset;

    while (true) {
      var decode = true;

      // Leftovers go first; if output fills before forkBuffer empties, decode stays false and no
      // new bytes are produced this pass.
      if (forkRemaining != 0) {
        // Copy Left Overs
        var copied = Math.Min(forkRemaining, outputCount);
        Buffer.BlockCopy(forkBuffer, forkOffset, output, outputOffset, copied);
        outputCount -= copied;
        outputOffset += copied;
        forkRemaining -= copied;
        if (forkRemaining != 0) {
          forkOffset += copied;
          decode = false;
        }
        else {
          forkOffset = 0;
        }
      }

      if (decode) {
        // A run is in progress. Fork stages write to the caller's output and all other stages
        // write into headerBuffer.
        if (pendingCount != 0) {
          var cursor = new ByteCursor();

          switch (state) {
          case Crc16.CrcStage.DataFork:
          case Crc16.CrcStage.ResourceForkData:
            cursor.bdh(outputOffset);
            cursor.bdg(outputCount);
            DecodeRun(output, cursor);
            outputOffset = cursor.bdg();
            outputCount = cursor.bdh();
            break;
          default:
            cursor.bdh(headerOffset);
            cursor.bdg(headerLength);
            DecodeRun(headerBuffer, cursor);
            headerOffset = cursor.bdg();
            headerLength = cursor.bdh();
            break;
          }

          if (blockRemaining == 0) {
            AdvanceStage();
          }
          if (outputCount != 0) {
            continue;
          }
        }
        else if (inDataBlock) {
          var ch = lineBuffer[lineIndex++];
          lineLength--;
          if (lineLength == 0) {
            inDataBlock = false;
          }
          // Characters for which TransformBase.frn returns true are skipped.
          if (TransformBase.frn(ch)) {
            continue;
          }

          // The first counted character after the header line must be the colon; it opens a
          // one-byte NameLength block and resets headerOffset and crc.
          if (state == Crc16.CrcStage.LookingForColon) {
            if (ch != 58) {
              throw new BinHexException("FirstNonWhitespaceMustBeColon");
            }
            state = Crc16.CrcStage.NameLength;
            blockRemaining = 1;
            headerLength = headerBuffer.Length;
            headerOffset = 0;
            crc = 0;
            continue;
          }

          // ch is a Byte, so a code below 32 wraps to a large index past the table and is
          // rejected.
          ch -= 32;
          var value = ch >= DecodeTable.Length ? (Byte)127 : DecodeTable[ch];
          if (value == 127) {
            throw new BinHexException("InvalidCharacter");
          }

          // A single character yields only 6 bits, so no byte is ready yet.
          if (bitCount == 0) {
            bitAccumulator = value;
            bitCount++;
            continue;
          }

          bitAccumulator = bitAccumulator << 6 | value;
          value = (Byte)(bitAccumulator >> ShiftTable[bitCount] & 255);
          bitCount++;
          bitCount %= 4;

          // After a 144 marker, n above 1 repeats the previous byte n-1 more times, so A,144,5
          // gives five A's. A 0 stands for a literal 144.
          if (sawRunMarker) {
            sawRunMarker = false;
            if (value != 0) {
              pendingCount = value - 1;
            }
            else {
              runByte = 144;
              pendingCount = 1;
            }
          }
          else if (value == 144) {
            sawRunMarker = true;
          }
          else {
            runByte = value;
            pendingCount = 1;
          }
          continue;
        }
      }

      // Still inside a line means output space ran out; otherwise the next line is read.
      if (inDataBlock) {
        break;
      }

      var i = new ByteCursor();
      i.bdh(offset);
      i.bdg(count);
      inDataBlock = ReadLine(input, i, flush);
      offset = i.bdg();
      count = i.bdh();
      if (!inDataBlock) {
        // Needs More Input
        break;
      }
    }

    // Turns the saved start offsets into counts of input consumed and output written.
    actual.EndOffset = outputOffset - actual.EndOffset;
    actual.StartOffset = offset - actual.StartOffset;
    // Closed only when all input is used and nothing is left buffered, pending or unread in a
    // line.
    actual.IsClosed = count == 0 && forkRemaining == 0 && pendingCount == 0 && !inDataBlock;

    if (!flush || !actual.IsClosed) {
      return;
    }

    // A flush that closes the stream before Done means the BinHex data ended early.
    if (state != Crc16.CrcStage.Done) {
      throw new BinHexException("DecoderDataCorrupt");
    }

    // Resets so later input is searched for a new header.
    this.frn();
  }

  protected override void frn(Boolean disposing) {
    base.frn(disposing);
  }

  /// <summary>
  /// Writes the minimum of blockRemaining, pendingCount and space. With 3, 5 and 10 it writes 3 and
  /// leaves 2 pending for the next stage, while the CRC takes in those 3 copies.
  /// </summary>
  private void DecodeRun(Byte[] output, ByteCursor offset) {
    var count = Math.Min(blockRemaining, pendingCount);
    count = Math.Min(offset.bdh(), count);

    if (output != null) {
      for (Int32 k = 0; k < count; k++) {
        output[NextIndex(offset)] = runByte;
      }
      offset.bdg(offset.bdh() - count);
    }

    crc = Crc16.UpdateCrcByte(runByte, count, crc);

    blockRemaining -= count;
    pendingCount -= count;
  }

  private Int32 NextIndex(ByteCursor offset) {
    var output = offset.bdg();
    offset.bdh(output + 1);
    return output;
  }

  /// <summary>
  /// Returns true once a non-empty trimmed line is in lineBuffer, and false when input runs out
  /// first.
  /// </summary>
  private Boolean ReadLine(Byte[] input, ByteCursor offset, Boolean flush) {
    if (state == Crc16.CrcStage.Done) {
      // Skip Trailing Input
      offset.bdh(offset.bdg() + offset.bdh());
      offset.bdg(0);
      return false;
    }

    // When flushing a partial line with no input left, ch stays 10 and ends the line as a newline
    // would.
    while (offset.bdh() != 0 || (flush && lineLength != 0)) {
      Byte ch = 10;
      if (offset.bdh() != 0) {
        offset.bdg(offset.bdh() - 1);
        ch = input[NextIndex(offset)];
      }

      if (ch != 10) {
        if (lineLength >= lineBuffer.Length) {
          // Line Too Long
          throw new BinHexException("LineTooLong");
        }
        lineBuffer[lineLength++] = ch;
        continue;
      }

      // Before the header, a line is dropped unless, after skipped leading characters, it passes
      // the TransformBase.frn check against BinHexHeader.
      if (state == Crc16.CrcStage.LookingForHeader) {
        var k = 0;
        while (k < lineLength && TransformBase.frn(lineBuffer[k])) {
          k++;
        }

        if (k < lineLength) {
          if (lineLength - k < BinHexHeader.Length || !TransformBase.frn(lineBuffer, k, BinHexHeader, BinHexHeader.Length)) {
            lineLength = 0;
            continue;
          }

          // A new header resets the bit and run state so nothing carries over from earlier data.
          state = Crc16.CrcStage.LookingForColon;
          sawRunMarker = false;
          bitCount = 0;
          bitAccumulator = 0;
          resourceFork = null;
        }

        lineLength = 0;
        continue;
      }

      // Trailing CR, space and tab are trimmed, and blank lines are passed over.
      while (lineLength != 0 && (lineBuffer[lineLength - 1] == 13 || lineBuffer[lineLength - 1] == 32 || lineBuffer[lineLength - 1] == 9)) {
        lineLength--;
      }

      if (lineLength != 0) {
        // Done
        lineIndex = 0;
        return true;
      }
    }

    return false;
  }

  internal sealed override void frn() {
    state = Crc16.CrcStage.LookingForHeader;
    inDataBlock = false;
    lineLength = 0;
    pendingCount = 0;
    forkOffset = 0;
    forkRemaining = 0;
  }

  private void AdvanceStage() {
    Int32 padding;

    switch (state) {
    case Crc16.CrcStage.NameLength:
      // The name length may be at most 63. headerOffset is not reset, so the name plus 21 bytes
      // follow the length byte: a length of 10 means 31 more bytes, 32 in all.
      if (headerBuffer[0] > 63) {
        throw new BinHexException("FileNameTooLong");
      }

      state = Crc16.CrcStage.HeaderData;
      blockRemaining = headerBuffer[0] + 21;
      return;
    case Crc16.CrcStage.HeaderData:
      resourceFork = new ResourceFork(headerBuffer);

      // The header goes to forkBuffer so frn emits it before any data fork bytes.
      if (!autoDetect) {
        var header = resourceFork.yfy();
        Buffer.BlockCopy(header, 0, forkBuffer, 0, header.Length);
        forkOffset = 0;
        forkRemaining = header.Length;
      }

      // A zero-length data fork goes straight to its two CRC bytes.
      if (resourceFork.yga() == 0L) {
        crcValue = crc;
        crcValue = Crc16.CrcOfZeroBuffer(crcValue);
        state = Crc16.CrcStage.DataForkCrc;
        blockRemaining = 2;
        headerLength = headerBuffer.Length;
        headerOffset = 0;
        return;
      }

      state = Crc16.CrcStage.DataFork;
      blockRemaining = (Int32)resourceFork.yga();
      crc = 0;
      return;
    case Crc16.CrcStage.DataFork:
      crcValue = crc;
      crcValue = Crc16.CrcOfZeroBuffer(crcValue);
      state = Crc16.CrcStage.DataForkCrc;
      blockRemaining = 2;
      headerLength = headerBuffer.Length;
      headerOffset = 0;
      return;
    case Crc16.CrcStage.DataForkCrc:
      // The high byte comes first, so a crcValue of 0x1234 needs the bytes 0x12 then 0x34.
      if ((crcValue & 65280) >> 8 != headerBuffer[0] || (crcValue & 255) != headerBuffer[1]) {
        throw new BinHexException("BadCrc");
      }

      // In auto-detect mode decoding stops here and the resource fork is never decoded.
      if (autoDetect) {
        state = Crc16.CrcStage.Done;
        pendingCount = 0;
        lineLength = 0;
        inDataBlock = false;
        return;
      }

      // Pads the fork to a multiple of 128, so a value of 300 from yga() adds 84 zero bytes.
      padding = resourceFork.yga() % 128L != 0L ? (Int32)(128L - resourceFork.yga() % 128L) : 0;
      if (padding != 0) {
        Array.Clear(forkBuffer, 0, padding);
        forkRemaining = padding;
      }

      // An empty resource fork still needs its two CRC bytes.
      if (resourceFork.ygc() <= 0L) {
        crcValue = 0;
        crcValue = Crc16.CrcOfZeroBuffer(crcValue);
        state = Crc16.CrcStage.ResourceForkCrc;
        blockRemaining = 2;
        headerLength = headerBuffer.Length;
        headerOffset = 0;
        return;
      }

      state = Crc16.CrcStage.ResourceForkData;
      blockRemaining = (Int32)resourceFork.ygc();
      crc = 0;
      return;
    case Crc16.CrcStage.ResourceForkData:
      crcValue = crc;
      crcValue = Crc16.CrcOfZeroBuffer(crcValue);
      state = Crc16.CrcStage.ResourceForkCrc;
      blockRemaining = 2;
      headerLength = headerBuffer.Length;
      headerOffset = 0;
      return;
    case Crc16.CrcStage.ResourceForkCrc:
      if ((crcValue & 65280) >> 8 != headerBuffer[0] || (crcValue & 255) != headerBuffer[1]) {
        throw new BinHexException("BadResourceForkCrc");
      }

      // The same padding applies to the resource fork before decoding reaches Done.
      padding = resourceFork.ygc() % 128L != 0L ? (Int32)(128L - resourceFork.ygc() % 128L) : 0;
      if (padding != 0) {
        Array.Clear(forkBuffer, 0, padding);
        forkRemaining = padding;
      }

      state = Crc16.CrcStage.Done;
      pendingCount = 0;
      lineLength = 0;
      inDataBlock = false;
      return;
    default:
      // Reached only if a block ends in a stage that has no following stage.
      throw new InvalidOperationException("InternalError");
    }
  }
}
