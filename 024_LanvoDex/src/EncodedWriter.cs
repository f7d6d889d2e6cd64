/*
 * Wraps an OutputWriter and writes raw bytes and unsigned shorts through it. It also writes a
 * small value that must lie in a fixed range, and arrays whose element width is chosen by a kind
 * code.
 */
using System;
using LanvoDex.Actions;

	/// <summary>
	/// A object to write numbers into a PdfWriter stream.
	/// </summary>

internal class EncodedWriter {
  private OutputWriter writer;
  
  public EncodedWriter(OutputWriter writer) {
    this.writer = writer;
  }
  
  public void WriteBytes(byte[] bytes) {
    this.writer.Write(bytes);
  }
  
  /// <summary>
  /// The cast keeps only the low 8 bits in the default unchecked context, so 300 is written as 44.
  /// </summary>
  public void WriteByte(short value) {
    this.writer.Write((byte) value);
  }
  
  public void WriteUInt16(ushort value) {
    this.writer.WriteShort((int) value);
  }
  
  /// <summary>
  /// Only 0 through 4 are accepted, and the value is written as one byte; 3 writes 0x03, while 5 or
  /// -1 throws.
  /// </summary>
  public void WriteInt16(short value) {
    if (value >= 0) {
      if (value <= 4) {
        this.writer.Write((byte) value);
      } else {
        throw new InvalidOperationException(PdfNamedAction.DecodeString("", 17));
      }
    } else {
      throw new InvalidOperationException(PdfNamedAction.DecodeString("", 17));
    }
  }

  /// <summary>
  /// Each kind picks a writer call: 1 casts to byte, 2 uses WriteShort, 3 writes the int, 4 writes
  /// it as uint. Any other kind writes nothing and raises no error.
  /// </summary>
  public void WriteInts(int[] values, short kind) {
    foreach (int value in values) {
      switch (kind) {
        case 1:
          this.writer.Write((byte) value);
          break;
        case 2:
          this.writer.WriteShort(value);
          break;
        case 3:
          this.writer.Write(value);
          break;
        case 4:
          this.writer.Write((uint) value);
          break;
      }
    }
  }

}
