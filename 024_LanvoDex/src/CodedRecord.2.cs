/*
 * Wraps a body record selected by a numeric code; Read and Write hand the stream to that body and
 * do nothing when no body exists.
 */
using System.IO;

internal class CodedRecord : RecordBase
{
  private ushort code;
  private RecordBase body;

  internal ushort Code()
  {
    return this.code;
  }

  /// <summary>
  /// Replaces the body with a fresh instance on each call, so earlier body data is lost; codes
  /// outside 1 to 4 leave it null, and such records read and write no bytes.
  /// </summary>
  internal void Code(ushort value)
  {
    this.code = value;
    this.body = (RecordBase) null;
    switch (this.code)
    {
      case 1:
        this.body = (RecordBase) new CodedBodyOne();
        break;
      case 2:
        this.body = (RecordBase) new Bookmark();
        break;
      case 3:
        this.body = (RecordBase) new CodedBodyThree();
        break;
      case 4:
        this.body = (RecordBase) new CodedBodyFour();
        break;
    }
  }

  internal RecordBase Body()
  {
    return this.body;
  }

  protected override void Read(BinaryReader br)
  {
    if (this.Body() != null)
      this.Body().__n5feceb66ffc86f38d952786c(br);
  }

  protected override void Write(BinaryWriter bw)
  {
    if (this.Body() != null)
      this.Body().__n06de973bb45531d52cdbd483(bw);
  }
}
