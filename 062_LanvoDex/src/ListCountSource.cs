/// <summary>
/// Reports as its count the number of entries in the source's character index table, or zero when
/// the source's ᜅ value is null.
/// </summary>
internal class ListCountSource : StreamLengthSource, IEncoding
{
  internal ListCountSource(sprἷ A_0)
    : base(A_0)
  {
  }

  public override long GetCount()
  {
    if (this.source.ᜅ() != null)
      return (long) ((GlyphMap) (object) this.source.ᜅ()).BuildCharIndexTable().Count;
    return 0;
  }
}
