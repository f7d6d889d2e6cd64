/// <summary>
/// Holds an embedded object's bytes in a record laid out as a 16-byte type identifier, a 32-bit
/// length and then the data. The byte-array constructor gives the base the data length plus 20 for
/// those two header fields. Read passes over the identifier, and Write emits the class's fixed
/// static identifier.
/// </summary>
internal class EmbeddedObject : ObjectRecord
{
  private byte[] data;
  private static System.Guid typeId;

  static EmbeddedObject()
  {
    EmbeddedObject.typeId = new System.Guid(WelriTec.BookmarkStart.b("", 3));
  }

  internal EmbeddedObject(int A_0, int A_1)
    : base(A_0, A_1)
  {
  }

  internal EmbeddedObject(int A_0, byte[] A_1)
    : base(A_0, A_1.Length + 20)
  {
    this.data = A_1;
  }

  internal override void Read(System.IO.BinaryReader A_0)
  {
    new System.Guid(A_0.ReadBytes(16));
    int count = A_0.ReadInt32();
    this.data = A_0.ReadBytes(count);
  }

  internal override void Write(System.IO.BinaryWriter A_0)
  {
    A_0.Write(EmbeddedObject.typeId.ToByteArray());
    A_0.Write(this.data.Length);
    A_0.Write(this.data);
  }

  internal byte[] Data
  {
    get
    {
      return this.data;
    }
  }
}
