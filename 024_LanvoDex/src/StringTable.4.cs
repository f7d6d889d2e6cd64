/*
 * Reads and writes a table of 18 optional UTF-16 strings. A fixed three-value header comes first,
 * and each slot is stored as a character count followed by its bytes.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using LanvoDex.Actions;

internal partial class StringTable : RecordBase
{
  public StringTable()
  {
    this.names = new string[18];
  }

  [SpecialName]
  internal string[] Names()
  {
    return this.names;
  }

  [SpecialName]
  internal void SetNames(string[] value)
  {
    this.names = value;
  }

  /// <summary>
  /// The header must be 65535, 18 and 0, or an exception is thrown. A slot with length 0 keeps its
  /// current value, which is null for a new table.
  /// </summary>
  protected override void yko(BinaryReader reader)
  {
    if (65535 != BinaryHelper.ise(reader))
      throw new Exception(PdfNamedAction.b("", 4));
    if (18 != BinaryHelper.ise(reader))
      throw new Exception(PdfNamedAction.b("", 4));
    if (0 != BinaryHelper.ise(reader))
      throw new Exception(PdfNamedAction.b("", 4));
    for (int index = 0; index < 18; ++index)
    {
      int length = BinaryHelper.ise(reader);
      if (length != 0)
      {
        // Each character takes two bytes in UTF-16, so a length of 5 reads 10 bytes.
        byte[] bytes = reader.ReadBytes(length * 2);
        this.names[index] = Encoding.Unicode.GetString(bytes);
      }
    }
  }

  protected override void yko(BinaryWriter writer)
  {
    BinaryHelper.isc(writer, (int) ushort.MaxValue);
    BinaryHelper.isc(writer, 18);
    BinaryHelper.isc(writer, 0);
    // Writing overwrites slots 6 and 7 in this object's own array before anything is serialized.
    this.names[6] = PdfNamedAction.b("", 14);
    this.names[7] = PdfNamedAction.b("", 14);
    for (int index = 0; index < 18; ++index)
    {
      if (this.names[index] != null)
      {
        BinaryHelper.isc(writer, this.names[index].Length);
        writer.Write(Encoding.Unicode.GetBytes(this.names[index]));
      }
      else
        BinaryHelper.isc(writer, 0);
    }
  }
}
