/*
 * Serialises every property in the store into a memory stream of fixed-layout records that follows
 * an 8-byte zero header.
 */
using System;
using System.Collections;
using System.IO;

internal class RecordStreamWriter : PropertyStreamBase
{
  protected override MemoryStream __n5feceb66ffc86f38d952786c()
  {
    MapiProperty property = null;
    int length = 0;
    MemoryStream memoryStream = new MemoryStream();
    memoryStream.Write(new byte[8], 0, 8);
    IEnumerator enumerator = base.GetStore().__n4e07408562bedb8b60ce05c1().GetEnumerator();
    try
    {
      while (enumerator.MoveNext())
      {
        long key = (long) enumerator.Current;
        // Each record holds the first four bytes of the key's little-endian form, a kind byte (6
        // for the default kind, else 2), three zero bytes, then the data left-padded with zeros to
        // 8 bytes.
        memoryStream.Write(PropertyStreamBase.ToLittleEndianBytes(key), 0, 4);
        property = base.GetStore().__n6b86b273ff34fce19d6b804e(key);
        if (property.IsDefaultKind())
          memoryStream.WriteByte((byte) 6);
        else
          memoryStream.WriteByte((byte) 2);
        memoryStream.WriteByte((byte) 0);
        memoryStream.WriteByte((byte) 0);
        memoryStream.WriteByte((byte) 0);
        // With 4 data bytes, 4 zeros come first; data longer than 8 bytes gets no padding and
        // lengthens its record.
        length = 8 - property.Data().Length;
        for (; length > 0; --length)
          memoryStream.WriteByte((byte) 0);
        memoryStream.Write(property.Data(), 0, property.Data().Length);
      }
    }
    finally
    {
      IDisposable disposable = enumerator as IDisposable;
      if (disposable != null)
        disposable.Dispose();
    }
    return memoryStream;
  }

  public override void __n5feceb66ffc86f38d952786c(MapiProperty property)
  {
    throw new NotSupportedException();
  }
}
