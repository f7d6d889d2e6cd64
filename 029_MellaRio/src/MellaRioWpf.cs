using System;
using System.Collections;
using System.Text;

#if MELLARIO_CONNECTREQUEST_UNUSED // the record 2175 writer over the pivot connection CellValue5 (out); made only by the out SessionWriter, by no built file
internal class ConnectRequestPacket : PacketBase
{
  internal ConnectRequestPacket()
  {
    this.SetRecordType((short) 2175);
  }

  internal void WriteConnectRequest(CellValue5 value, CellRange5 range)
  {
    string str = (string) null;
    // Fixed part is 42 bytes; text adds its UTF-16 bytes plus one flag byte at offset 42. For
    // "ab": 42 + 4 + 1 = 47.
    int num1 = 42;
    byte[] bytes = (byte[]) null;
    if (value.ValueKind == AuthMode.Text)
    {
      str = value.Text;
      if (str != null && str != "")
      {
        bytes = Encoding.Unicode.GetBytes(str);
        num1 += bytes.Length + 1;
      }
    }
    this.SetLength((short) num1);
    this.Data = new byte[num1];
    this.Data[0] = (byte) 127;
    this.Data[1] = (byte) 8;
    if (value.Sheet == FlagKind.Enabled)
      this.Data[12] |= (byte) 1;
    AuthMode kind = value.ValueKind;
    if (kind == AuthMode.Text)
    {
      if (bytes != null)
      {
        // The length written at 38 is the byte count, not the character count.
        Array.Copy((Array) BitConverter.GetBytes(bytes.Length), 0, (Array) this.Data, 38, 4);
        this.Data[42] = (byte) 1;
        Array.Copy((Array) bytes, 0, (Array) this.Data, 43, bytes.Length);
      }
    }
    else if (kind == AuthMode.Reference)
    {
      // Bits 2 and 4 join bit 1 of the sheet flag, so a reference source sets bits 1–3 together.
      this.Data[12] |= (byte) 6;
      Array.Copy((Array) BitConverter.GetBytes(AddressEncoder.Encode(value.Range)), 0, (Array) this.Data, 30, 4);
      Array.Copy((Array) BitConverter.GetBytes(value.Index), 0, (Array) this.Data, 34, 4);
    }
    Array.Copy((Array) BitConverter.GetBytes(range.firstColumn), 0, (Array) this.Data, 14, 4);
    Array.Copy((Array) BitConverter.GetBytes(range.lastColumn), 0, (Array) this.Data, 18, 4);
    Array.Copy((Array) BitConverter.GetBytes(range.firstRow), 0, (Array) this.Data, 22, 4);
    Array.Copy((Array) BitConverter.GetBytes(range.lastRow), 0, (Array) this.Data, 26, 4);
  }
}
#endif
internal partial class HandshakePacket : PacketBase
{
  internal HandshakePacket(SheetContext context)
  {
    this.Tag(449);
    this.Size(8);
    this.Data = new byte[this.Size()];
    this.Data[0] = 193;
    this.Data[1] = 1;
    this.Data[4] = 34;
    this.Data[5] = 190;
    this.Data[6] = 1;
  }
}
internal partial class ValuePacket : PacketBase
{
  internal ValuePacket()
  {
    this.Tag(60);
  }

  internal void WriteRawBytes(byte[] source, int start, int count)
  {
    this.Size((short) count);
    this.Data = new byte[count];
    Array.Copy((Array) source, start, (Array) this.Data, 0, count);
  }

  internal void WriteEncodedString(string text, BinaryStreamWriter writer)
  {
    bool flag = true;
    byte[] bytes = Encoding.Unicode.GetBytes(text);
    // The text can be stored one byte per character only if every UTF-16 high byte is zero.
    for (int index = 0; index < bytes.Length / 2; ++index)
    {
      if (bytes[2 * index + 1] != 0)
      {
        flag = false;
        break;
      }
    }
    if (flag)
    {
      byte[] numArray = new byte[text.Length];
      int num2 = 0;
      while (num2 < text.Length)
      {
        numArray[num2] = bytes[2 * num2];
        ++num2;
      }
      bytes = numArray;
    }
    int num3 = 0;
    // Each chunk holds one flag byte plus up to 8223 payload bytes; loop runs while the remainder
    // plus its flag byte exceeds 8224. Every chunk but the last is written here; the last stays in
    // Data for the caller to write.
    for (int index = bytes.Length - num3; index + 1 > 8224; index = bytes.Length - num3)
    {
      if (flag)
      {
        this.Size(8224);
        this.Data = new byte[this.Size()];
        this.Data[0] = 0;
      }
      else
      {
        // An odd length keeps the UTF-16 payload at 8222 bytes, so no character is split across
        // records.
        this.Size(8223);
        this.Data = new byte[this.Size()];
        this.Data[0] = 1;
      }
      Array.Copy((Array) bytes, num3, (Array) this.Data, 1, (int) this.Size() - 1);
      num3 += this.Size() - 1;
      this.WriteTo(writer);
    }
    // The remainder can be empty, leaving a one-byte record with only the flag.
    this.Size((short) (bytes.Length - num3 + 1));
    this.Data = new byte[this.Size()];
    this.Data[0] = (byte) (flag ? 0U : 1U);
    Array.Copy((Array) bytes, num3, (Array) this.Data, 1, (int) this.Size() - 1);
  }

  internal void WriteAddressPair(ushort first, ushort second)
  {
    this.Size(16);
    this.Data = new byte[16];
    Array.Copy((Array) BitConverter.GetBytes(first), 0, (Array) this.Data, 2, 2);
    Array.Copy((Array) BitConverter.GetBytes(second), 0, (Array) this.Data, 8, 2);
    // The first value is written at offsets 2 and 10; all other bytes stay zero.
    Array.Copy((Array) BitConverter.GetBytes(first), 0, (Array) this.Data, 10, 2);
  }

#if MELLARIO_UNSETTLED_CELLENTRY4 // called only by GroupWriter.cs (out); its entry type CellEntry4 is declared nowhere
  internal void WriteEntries(ArrayList entries)
  {
    // Each entry takes 8 bytes: row and column in the first four, the rest left zero. An empty
    // list gives a zero-length record.
    this.Size((short) (entries.Count * 8));
    this.Data = new byte[(int) this.Size()];
    int offset = 0;
    foreach (CellEntry4 entry in entries)
    {
      // Row and column are cut to 16 bits.
      Array.Copy((Array) BitConverter.GetBytes((ushort) entry.row), 0, (Array) this.Data, offset, 2);
      Array.Copy((Array) BitConverter.GetBytes((ushort) entry.column), 0, (Array) this.Data, offset + 2, 2);
      offset += 8;
    }
  }
#endif
}
internal class NamePacket : PacketBase
{
  internal NamePacket()
  {
    this.Tag(442);
  }

  internal void WriteName(string name)
  {
    // If the encoded length differs from the character count the name was stored two bytes per
    // character, and offset 2 is marked with 1.
    byte[] numArray = StringCodec.GetCompactBytes(name);
    this.Size((short) (numArray.Length + 3));
    this.Data = new byte[this.Size()];
    // Only the low two bytes of the character count are kept.
    Array.Copy((Array) BitConverter.GetBytes(name.Length), (Array) this.Data, 2);
    if (numArray.Length != name.Length)
      this.Data[2] = 1;
    Array.Copy((Array) numArray, 0, (Array) this.Data, 3, (int) this.Size() - 3);
  }
}
