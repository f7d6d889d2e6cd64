/*
 * Produces the record for code 24 with no payload, passing null as the body.
 */
using System;
internal class EndRecord
{
  public Array Serialize()
  {
    return BitWriter.EncodeVariableLength(24u, null);
  }
}
