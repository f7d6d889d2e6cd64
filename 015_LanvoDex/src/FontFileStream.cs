/// <summary>
/// Stream object carrying raw font bytes: Write hands the whole byte array to WriteData before the
/// base writer runs, and WriteEntries emits fixed name entries, the stored first-character and
/// length numbers, and a constant Length1 of 8.
/// </summary>
internal class FontFileStream : StreamObject
{
  private readonly byte[] data;
  private readonly int firstChar;
  private readonly int length;

  internal FontFileStream(ObjectContext context, byte[] data, int firstChar, int length)
    : base(context)
  {
    this.data = data;
    this.firstChar = firstChar;
    this.length = length;
  }

  public override void Write(DictionaryWriter writer)
  {
    this.WriteData(this.data, 0, this.data.Length);
    base.Write(writer);
  }

  internal override void WriteEntries(DictionaryWriter writer)
  {
    writer.WriteName("TypeW", "TypeW");
    writer.WriteName("Name", "Name");
    writer.WriteNumber("FirstChar", this.firstChar);
    writer.WriteNumber("Length", this.length);
    writer.WriteName("Filter", "Filter");
    writer.WriteNumber("Length1", 8);
  }
}
