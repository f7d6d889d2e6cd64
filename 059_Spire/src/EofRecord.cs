/*
 * Encodes as the single raw byte 8, without EncodeVariableLength wrapping.
 */
using System;
internal class EofRecord : ScriptAction
{
  internal override Array Encode()
  {
    BitWriter writer = new BitWriter();
    writer.WriteByte(8u);
    return writer.Buffer.ToArray();
  }
}
