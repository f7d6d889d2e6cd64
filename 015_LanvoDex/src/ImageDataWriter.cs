/// <summary>
/// Copies FDSelect data from the byte source into a ByteTable: seeks to the Top DICT's offset,
/// stores the format byte, then reads the format's bytes.
/// </summary>
internal class ImageDataWriter
{
  private ByteSource2 source;

  private CustomEncoding encoding;

  public ImageDataWriter(CustomEncoding encoding, ByteSource2 source)
  {
    this.source = source;
    this.encoding = encoding;
  }

  public void WriteImageData(ByteTable table)
  {
    source.Seek(encoding.GetTopDict().GetOffsets().FdSelect);
    table.Format(source.ReadByte());
    int length = 0;
    byte format = table.Format();
    if (format == 0)
    {
      length = (int)encoding.GetCharStrings().GetCount();
    }
    else if (format == 3)
    {
      int rangeCount = source.ReadUInt16();
      // Three bytes per range plus two trailing: 4 ranges give 14; formats other than 0 or 3 get
      // an empty buffer.
      length = rangeCount * 3 + 2;
    }
    table.Buffer(new byte[length]);
    for (int i = 0; i < table.Buffer().Length; i++)
    {
      table.Buffer()[i] = source.ReadByte();
    }
  }
}
