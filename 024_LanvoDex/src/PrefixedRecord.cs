/*
 * Serializes a 16-bit value zrg followed by the nested record zrh in the same order both ways; the
 * constructor creates zrh so that both calls can use it.
 */
using System.IO;

internal partial class PrefixedRecord : SerializableRecord
{
  [System.Runtime.CompilerServices.SpecialName]
  internal NestedRecord Nested()
  {
    return zrh;
  }

  protected override void ReadPrefixed(BinaryReader A_0)
  {
    zrg = A_0.ReadUInt16();
    zrh.__n19581e27de7ced00ff1ce50b(A_0);
  }
  
  protected override void WritePrefixed(BinaryWriter A_0)
  {
    A_0.Write(zrg);
    zrh.__n19581e27de7ced00ff1ce50b(A_0);
  }

  public PrefixedRecord()
  {
    zrh = new NestedRecord();
  }
}
