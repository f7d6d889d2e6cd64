/*
 * Serializes a header, then an ASCII name only when the header's qyc().ipn() value is 102, then a
 * body; the name is preceded by a short byte count read and written through BinaryHelper.
 */
using System.IO;
using System.Text;

internal class NamedRecord : RecordBase
{
  private RecordHeader2 header;
  private string name;
  private RecordBody body;

  internal RecordHeader2 Header()
  {
    return this.header;
  }

  internal void Header(RecordHeader2 value)
  {
    this.header = value;
  }

  internal string Name()
  {
    return this.name;
  }

  internal void Name(string value)
  {
    this.name = value;
  }

  internal RecordBody Body()
  {
    return this.body;
  }

  internal void Body(RecordBody value)
  {
    this.body = value;
  }

  /// <summary>
  /// The header must be read first because its value decides whether name bytes follow.
  /// </summary>
  protected override void Read(BinaryReader br)
  {
    this.Header().__n5feceb66ffc86f38d952786c(br);
    if ((int) this.Header().qyc().ipn() == 102)
    {
      short num = BinaryHelper.iqn(br);
      this.Name(Encoding.ASCII.GetString(br.ReadBytes((int) num)));
    }
    this.Body().__n5feceb66ffc86f38d952786c(br);
  }

  protected override void Write(BinaryWriter bw)
  {
    this.Header().__n06de973bb45531d52cdbd483(bw);
    if ((int) this.Header().qyc().ipn() == 102)
    {
      // Characters outside ASCII are encoded as '?', so such a name does not survive a round trip.
      byte[] bytes = Encoding.ASCII.GetBytes(this.Name());
      BinaryHelper.iqn(bw, (short) bytes.Length);
      bw.Write(bytes);
    }
    this.Body().__n06de973bb45531d52cdbd483(bw);
  }

  public NamedRecord()
  {
    this.header = new RecordHeader2();
    this.name = "";
    this.body = new RecordBody();
  }
}
