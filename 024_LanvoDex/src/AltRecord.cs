/*
 * Variant of SizedRecord that reuses its read and write sequence but supplies codes 534 and 535
 * and header value 61467 for matching, code selection, length and header validation.
 */
using System;
using System.IO;

internal class AltRecord : SizedRecord
{
  protected override bool IsMatch()
  {
    return this.oaj().ykl() == 535;
  }

  public static KeyValueSet CreateAltHeader()
  {
    KeyValueSet header = new KeyValueSet();
    header.SetAltShort((short) 0);
    header.AddShort((short) 534);
    header.AddShort((short) 535);
    header.SetInt(61467);
    return header;
  }

  protected override short GetCode()
  {
    if (this.oaf() != null && this.oah() != null)
      return (short) 534;
    return (short) 535;
  }

  /// <summary>
  /// Code 534 gives a fixed length of 50; any other code, including 535, gives 66.
  /// </summary>
  protected override int GetLength()
  {
    if (this.oaj().ykl() != 534)
      return 66;
    return 50;
  }

  protected override void ReadHeader(BinaryReader A_0)
  {
    int nPos = 10;
    if (!KeyValueSet.ReadFrom(AltRecord.CreateAltHeader(), A_0))
      throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", nPos));
  }
}
