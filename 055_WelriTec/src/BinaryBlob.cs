/*
 * Wraps a byte array that is stored and returned by reference, read from a stream, compared,
 * hashed from its bytes, and cloned.
 */
using System.IO;

internal class BinaryBlob
{
  private byte[] data;

  internal BinaryBlob()
  {
  }

  internal BinaryBlob(byte[] bytes)
  {
    this.data = bytes;
  }

  internal BinaryBlob(BinaryReader reader, int length)
  {
    this.data = reader.ReadBytes(length);
  }

  internal BinaryBlob Clone()
  {
    // MemberwiseClone copies only the array reference, so both blobs share one array.
    return (BinaryBlob) this.MemberwiseClone();
  }

  public override int GetHashCode()
  {
    return new WelriTec.Fields.Shape.CrcMaker().MakeCRC(this.data);
  }

  internal bool IsEqual(BinaryBlob other)
  {
    return agq.ᜂ(this.data, other.data);
  }

  internal byte[] GetData()
  {
    return this.data;
  }

  internal void SetData(byte[] value)
  {
    this.data = value;
  }
}
