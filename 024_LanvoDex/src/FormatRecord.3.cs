/*
 * Holds a format header block and six long values (left, top, right, bottom, start, end) and
 * serialises them as a record body. ReadBody reads the header from the reader, then the six values
 * in that order through BinaryHelper, and WriteBody writes them in the same order, so a body
 * written by one has the layout the other expects.
 */
using System.IO;

internal partial class FormatRecord : RecordBase2
{
  [System.Runtime.CompilerServices.SpecialName]
  internal FormatBlock Header()
  {
    return this.rcb;
  }
  [System.Runtime.CompilerServices.SpecialName]
  public long Left()
  {
    return this.rcc;
  }
  [System.Runtime.CompilerServices.SpecialName]
  public void SetLeft(long value)
  {
    this.rcc = value;
  }
  [System.Runtime.CompilerServices.SpecialName]
  public long Top()
  {
    return this.rcd;
  }
  [System.Runtime.CompilerServices.SpecialName]
  public void SetTop(long value)
  {
    this.rcd = value;
  }
  [System.Runtime.CompilerServices.SpecialName]
  public long Right()
  {
    return this.rce;
  }
  [System.Runtime.CompilerServices.SpecialName]
  public void SetRight(long value)
  {
    this.rce = value;
  }
  [System.Runtime.CompilerServices.SpecialName]
  public long Bottom()
  {
    return this.rcf;
  }
  [System.Runtime.CompilerServices.SpecialName]
  public void SetBottom(long value)
  {
    this.rcf = value;
  }
  [System.Runtime.CompilerServices.SpecialName]
  public long Start()
  {
    return this.rcg;
  }
  [System.Runtime.CompilerServices.SpecialName]
  public void SetStart(long value)
  {
    this.rcg = value;
  }
  [System.Runtime.CompilerServices.SpecialName]
  public long End()
  {
    return this.rch;
  }
  [System.Runtime.CompilerServices.SpecialName]
  public void SetEnd(long value)
  {
    this.rch = value;
  }
  public FormatRecord()
  {
    // The header block is created here, so ReadBody and WriteBody always have an instance to call
    // through Header().
    this.rcb = new FormatBlock();
  }
  protected override void ReadBody(BinaryReader reader)
  {
    // The header comes before the six values, and any change to this order must be made in
    // WriteBody as well, or stored records will be read into the wrong fields.
    this.Header().__n5feceb66ffc86f38d952786c(reader);
    this.SetLeft(BinaryHelper.ddc(reader));
    this.SetTop(BinaryHelper.ddc(reader));
    this.SetRight(BinaryHelper.ddc(reader));
    this.SetBottom(BinaryHelper.ddc(reader));
    this.SetStart(BinaryHelper.ddc(reader));
    this.SetEnd(BinaryHelper.ddc(reader));
  }
  protected override void WriteBody(BinaryWriter writer)
  {
    // Mirrors the order in ReadBody: header first, then left, top, right, bottom, start and end.
    this.Header().__n353767b239099863e13ca954(writer);
    BinaryHelper.ddb(writer, this.Left());
    BinaryHelper.ddb(writer, this.Top());
    BinaryHelper.ddb(writer, this.Right());
    BinaryHelper.ddb(writer, this.Bottom());
    BinaryHelper.ddb(writer, this.Start());
    BinaryHelper.ddb(writer, this.End());
  }
}
