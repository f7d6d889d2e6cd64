/*
 * Encodes bytes in PDF run-length format on their way to the underlying stream. Write compares
 * each byte with the one before it, gathering literal runs and repeat runs of up to 128 bytes.
 * Each Write call encodes its buffer on its own and ends it with an end-of-data byte.
 */
using System;
using LanvoDex.Actions;

internal class RunLengthStream : FilterStream
{
  private const byte MaxRunLength = 128;
  private const byte EndOfData = 128;

  internal RunLengthStream(System.IO.Stream stream)
    : base(stream)
  {
  }

  public override void Write(byte[] buffer, int offset, int count)
  {
    byte[] literal = new byte[MaxRunLength];
    byte length = 0;
    byte current = 0;
    byte previous = 0;
    RleState state = RleState.Undefined;
    for (int i = 0; i < count; ++i)
    {
      int index = offset + i;
      // The first byte has no predecessor, so it is read only on the next step, as previous.
      if (state != RleState.Undefined)
      {
        current = buffer[index];
        previous = buffer[index - 1];
      }
      switch (state)
      {
        case RleState.Undefined:
          state = RleState.DetectRunType;
          break;
        case RleState.DetectRunType:
          if (current != previous)
          {
            state = RleState.LiteralCopy;
            literal[0] = previous;
            length = 1;
          }
          else
          {
            state = RleState.RepeatByte;
            length = 2;
          }
          break;
        case RleState.LiteralCopy:
          if (current != previous)
          {
            literal[length] = previous;
            // A literal is flushed at 128 bytes; the byte in current is not stored yet and starts
            // the next run.
            if (++length == MaxRunLength)
            {
              this.WriteLiteral(literal, length);
              state = RleState.DetectRunType;
            }
          }
          else
          {
            // Two equal bytes end the literal: previous is left out of it and counts toward the
            // new run of 2.
            this.WriteLiteral(literal, length);
            state = RleState.RepeatByte;
            length = 2;
          }
          break;
        case RleState.RepeatByte:
          if (current == previous)
          {
            if (++length == MaxRunLength)
            {
              this.WriteRun(current, length);
              // A full 128-byte run restarts from Undefined, so the next byte is taken without a
              // comparison.
              state = RleState.Undefined;
            }
          }
          else
          {
            this.WriteRun(previous, length);
            state = RleState.DetectRunType;
          }
          break;
        default:
          throw new InvalidOperationException(PdfNamedAction.b("", 3));
      }
    }
    // Trace for AAB: the run of A is written as 255, A; the final DetectRunType state writes B as
    // 0, B; and 128 follows.
    switch (state)
    {
      case RleState.Undefined:
        break;
      case RleState.DetectRunType:
        this.WriteLiteral(new byte[] { buffer[offset + count - 1] }, 1);
        break;
      case RleState.LiteralCopy:
        literal[length] = current;
        this.WriteLiteral(literal, length + 1);
        break;
      case RleState.RepeatByte:
        this.WriteRun(current, length);
        break;
      default:
        throw new InvalidOperationException(PdfNamedAction.b("", 3));
    }
    this.baseStream.WriteByte(EndOfData);
  }

  private void WriteLiteral(byte[] data, int length)
  {
    this.baseStream.WriteByte((byte) (length - 1));
    this.baseStream.Write(data, 0, length);
  }

  private void WriteRun(byte value, int length)
  {
    // A repeat header is 257 minus the length, so runs of 2 to 128 give headers from 255 down to
    // 129.
    this.baseStream.WriteByte((byte) (257 - length));
    this.baseStream.WriteByte(value);
  }

  private enum RleState
  {
    Undefined,
    DetectRunType,
    LiteralCopy,
    RepeatByte,
  }
}
