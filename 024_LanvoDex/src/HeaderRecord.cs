/// <summary>
/// Defines a container record whose header must carry version 0 and type 61720; Read only checks
/// that header, and ToHeader stores the current item count in Kind.
/// </summary>
internal class HeaderRecord : ActionBase3
{
  public static ByteBlock2 Create()
  {
    ByteBlock2 top = new ByteBlock2();
    top.SetVersion(0);
    top.SetType(61720);
    return top;
  }

  protected override void Read(System.IO.BinaryReader A_0)
  {
    if (!ByteBlock2.Matches(HeaderRecord.Create(), A_0))
      throw new System.Exception(LanvoDex.Actions.PdfNamedAction.DecryptString("?쒒㐶楪ɰᝲ㥴鱶𩸸࡚၄ᡨ", 16));
  }

  protected override RecordHeader2 ToHeader()
  {
    RecordHeader2 top = HeaderRecord.Create().ToHeader();
    top.Kind = (short) this.Items.Count;
    return top;
  }

  protected override RecordBase CreateBody()
  {
    return (RecordBase) new BodyRecord();
  }
}
