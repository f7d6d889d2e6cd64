/*
 * Variant of SizedRecord that reuses its read and write sequence with codes 1346 and 1347 and
 * header value 61468; having both optional blocks selects 1347, the code IsMatch tests for.
 */
using System;
using System.IO;

internal class ThirdRecord : SizedRecord
{
  public static KeyValueSet CreateThirdHeader()
  {
    KeyValueSet header = new KeyValueSet();
    header.SetAltShort((short) 0);
    header.AddShort((short) 1346);
    header.AddShort((short) 1347);
    header.SetInt(61468);
    return header;
  }

  protected override bool IsMatch()
  {
    return this.oaj().ykl() == 1347;
  }

  protected override short GetCode()
  {
    if (this.oaf() != null && this.oah() != null)
      return (short) 1347;
    return (short) 1346;
  }

  /// <summary>
  /// Code 1346 gives length 50; any other code gives 66.
  /// </summary>
  protected override int GetLength()
  {
    if (this.oaj().ykl() != 1346)
      return 66;
    return 50;
  }

  protected override void ReadHeader(BinaryReader A_0)
  {
    int nPos = 19;
    if (!KeyValueSet.ReadFrom(ThirdRecord.CreateThirdHeader(), A_0))
      throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", nPos));
  }
}
