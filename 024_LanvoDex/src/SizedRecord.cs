/*
 * Base for records laid out as a header, optional 16-byte blocks, a payload and trailing bytes,
 * whose codes and lengths subclasses change through GetCode, GetLength, IsMatch and ReadHeader.
 * Writing emits the header first, then seeks back to rewrite it once the trailing size is known.
 */
using System;
using System.IO;

internal class SizedRecord : BaseRecord
{
  private PayloadData payload;

  internal PayloadData Payload()
  {
    return this.payload;
  }

  internal SizedRecord()
  {
    this.oae(new ClientData());
    this.payload = new PayloadData();
  }

  public static KeyValueSet CreateHeader()
  {
    KeyValueSet header = new KeyValueSet();
    header.SetAltShort((short) 0);
    header.AddShort((short) 980);
    header.AddShort((short) 981);
    header.SetInt(61466);
    return header;
  }

  protected override void Read(BinaryReader br)
  {
    this.oag(br);
    this.oaj().__n5feceb66ffc86f38d952786c(br);
    this.oag(br.ReadBytes(16));
    // A second 16-byte block is read only when oae() returns true.
    if (this.oae())
      this.oai(br.ReadBytes(16));
    this.Payload().__n5feceb66ffc86f38d952786c(br);
    // The trailing byte count is ykm() minus GetLength(), so 100 minus 66 reads 34 bytes; a result
    // below zero makes ReadBytes throw.
    this.oae(br.ReadBytes((int) (this.oaj().ykm() - this.GetLength())));
  }

  protected override void Write(BinaryWriter bw)
  {
    KeyValueSet key = SizedRecord.CreateHeader();
    key.SetShort(this.GetCode());
    this.oae(key.BuildKey());
    long position1 = bw.BaseStream.Position;
    this.oaj().__n06de973bb45531d52cdbd483(bw);
    if (this.oaf() != null)
      bw.Write(this.oaf());
    if (this.oah() != null)
      bw.Write(this.oah());
    this.Payload().__n06de973bb45531d52cdbd483(bw);
    long position2 = bw.BaseStream.Position;
    bw.Write(this.oad());
    long position3 = bw.BaseStream.Position;
    // Seeking back needs a seekable stream, and the header must serialize to the same size both
    // times so the rewrite does not overwrite the blocks after it.
    bw.BaseStream.Position = position1;
    this.oaj().ykl(position3 - position2 + this.GetLength());
    this.oaj().__n06de973bb45531d52cdbd483(bw);
    bw.BaseStream.Position = position3;
  }

  protected virtual short GetCode()
  {
    if (this.oaf() != null && this.oah() != null)
      return (short) 981;
    return (short) 980;
  }

  /// <summary>
  /// Code 980 gives 50 and any other code gives 66, which is 16 more.
  /// </summary>
  protected virtual int GetLength()
  {
    if (this.oaj().ykl() != 980)
      return 66;
    return 50;
  }

  protected override bool IsMatch()
  {
    return this.oaj().ykl() == 981;
  }

  protected override void ReadHeader(BinaryReader br)
  {
    int nPos = 13;
    if (!KeyValueSet.ReadFrom(SizedRecord.CreateHeader(), br))
      throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", nPos));
  }
}
