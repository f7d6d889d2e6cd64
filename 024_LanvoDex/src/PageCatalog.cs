/// <summary>
/// Holds a record with a header that must match version 0, instance 4, type 61726 and length 16,
/// followed by exactly four CatalogEntry items. Read appends the entries it loads to Entries, and
/// Write rebuilds the header from the template before saving the first four entries.
/// </summary>
internal class PageCatalog : RecordBase
{
  private RecordHeader2 header = new RecordHeader2();
  private System.Collections.ArrayList entries = new System.Collections.ArrayList();

  public RecordHeader2 Header
  {
    get
    {
      return this.header;
    }
    set
    {
      this.header = value;
    }
  }

  public System.Collections.ArrayList Entries
  {
    get
    {
      return this.entries;
    }
    set
    {
      this.entries = value;
    }
  }

  public static ByteBlock2 Create()
  {
    ByteBlock2 top = new ByteBlock2();
    top.SetVersion(0);
    top.SetInstance((short)4);
    top.SetType(61726);
    top.SetLength(16L);
    return top;
  }

  protected override void Read(System.IO.BinaryReader A_0)
  {
    if (!ByteBlock2.Matches(PageCatalog.Create(), A_0))
      throw new System.Exception(LanvoDex.Actions.PdfNamedAction.DecryptString("?쒒㐶楪ɰᝲ㥴鱶𩸸쥺ၼ敾", 4));
    this.Header.Load(A_0);
    // The count is fixed at four; entries are appended, so a second Read on the same object leaves
    // eight in the list.
    for (int index = 0; index < 4; index++)
    {
      CatalogEntry entry = new CatalogEntry();
      entry.Load(A_0);
      this.Entries.Add((object) entry);
    }
  }

  protected override void Write(System.IO.BinaryWriter A_0)
  {
    this.Header = PageCatalog.Create().ToHeader();
    this.Header.Save(A_0);
    // Entries must hold at least four CatalogEntry objects: fewer makes the ArrayList index throw,
    // any other type fails the cast, and extra entries are not written.
    for (int index = 0; index < 4; index++)
      ((CatalogEntry) this.Entries[index]).Save(A_0);
  }
}
