/*
 * Encodes Value with PrefixedStringEncoder and wraps the bytes under code 43; Value is passed to
 * the encoder as it stands.
 */
using System;
internal class StringRecord
{
  public string Value;
  public StringRecord(string value)
  {
    this.Value = value;
  }
  public Array Serialize()
  {
    BitWriter writer = new BitWriter();
    PrefixedStringEncoder encoder = new PrefixedStringEncoder(this.Value);
    byte[] encoded = encoder.Encode();
    writer.WriteBytes(encoded);
    return BitWriter.EncodeVariableLength(43u, writer.Buffer);
  }
}
