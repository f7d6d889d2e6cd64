/*
 * Holds a short text record that stores a primary string and an optional secondary string in one
 * payload after a header. The header object vhs holds the length and bit fields exposed as Mode,
 * ExtendedFlag, Scale, Offset and DataLength. The Text setter recomputes the record length in that
 * header. ParseData splits the payload into the two strings. WriteData joins them with a NUL,
 * writes the header, the text and two zero bytes, and checks the total against TotalLength.
 */
using System;
using System.Text;
using Spire.CompoundFile.Doc;

[CLSCompliant(false)]
internal partial class ShortStringRecord : BinaryHelper
{
  private const int MaxTextLength = 65;
  private const int ModeMask = 3;
  private const int ExtendedFlagBit = 4;
  private const int ExtendedFlagMask = 2;
  private const int ScaleMask = 112 /*0x70*/;
  private const int ScaleShift = 4;
  private string text;
  private string secondaryText;
  private byte[] rawData;

  protected override BinaryHelper2 Header => this.vhs;

  private byte RecordLength => this.vhs.ipn();

  /// <summary>
  /// Adds one byte to the header's length value. WriteData compares this total against the bytes it
  /// actually wrote.
  /// </summary>
  internal override int TotalLength => (int) this.RecordLength + 1;

  internal byte Mode
  {
    get { return (byte) BinaryHelper.dvx((int) this.vhs.ipp(), 3, 0); }
    set
    {
      if ((int) this.Mode == (int) value)
        return;
      this.vhs.ipq((byte) BinaryHelper.dvw((int) this.vhs.ipp(), 3, (int) value));
    }
  }

  internal bool ExtendedFlag
  {
    get { return BinaryHelper.dvw((int) this.vhs.ipp(), 4); }
    set
    {
      if (this.ExtendedFlag == value)
        return;
      this.vhs.ipq((byte) BinaryHelper.dvw((int) this.vhs.ipp(), 2, value));
    }
  }

  internal byte Scale
  {
    get { return (byte) BinaryHelper.dvx((int) this.vhs.ipp(), 112 /*0x70*/, 4); }
    set
    {
      if ((int) this.Scale == (int) value)
        return;
      this.vhs.ipq((byte) BinaryHelper.dvw((int) this.vhs.ipp(), 112 /*0x70*/, (int) value));
    }
  }

  internal short Offset
  {
    get { return this.vhs.ipr(); }
    set
    {
      if ((int) this.vhs.ipr() == (int) value)
        return;
      this.vhs.ips(value);
    }
  }

  internal byte DataLength
  {
    get { return this.vhs.ipo(); }
    set
    {
      if ((int) this.vhs.ipo() == (int) value)
        return;
      this.vhs.ipp(value);
    }
  }

  internal string Text
  {
    get { return this.text; }
    set
    {
      if (value == null)
        throw new ArgumentNullException(ClipboardData.b("", 8));
      // The combined character count of both strings may not exceed 65, the same cap ParseData
      // places on payload bytes.
      if (value.Length + this.secondaryText.Length > 65)
        throw new ArgumentOutOfRangeException(ClipboardData.b("", 8) + this.secondaryText.ToString() + ClipboardData.b("", 8));
      // Setting the same non-empty text is skipped. Empty text always goes on, so the length is
      // recomputed.
      if (this.text == value && value != string.Empty)
        return;
      Encoding unicode = Encoding.Unicode;
      this.text = value == string.Empty ? ClipboardData.b("", 8) : value;
      int num1 = unicode.GetByteCount(this.text);
      int num2 = unicode.GetByteCount(this.secondaryText);
      // The length is the header length, plus the UTF-16 byte count of text, plus 1, plus the
      // secondary bytes and 2 more when a secondary string exists. For example, text "AB" (4
      // bytes) with no secondary gives header length + 5.
      int num3 = this.vhs.__n5feceb66ffc86f38d952786c() + num1 + 1 + (num2 > 0 ? num2 + 2 : 0);
      this.vhs.ipo((byte) num3);
    }
  }

  internal string SecondaryText
  {
    get { return this.secondaryText; }
    set { this.secondaryText = value; }
  }

  internal ShortStringRecord()
  {
    this.vhs = new RecordHeader();
    this.text = string.Empty;
    this.secondaryText = string.Empty;
  }

  internal override void ParseData(byte[] data, int offset, int length)
  {
    base.ParseData(data, offset, length);
    int headerLength = this.vhs.__n5feceb66ffc86f38d952786c();
    offset += headerLength;
    int num1 = this.TotalLength - headerLength;
    // The payload is capped at 65 bytes even when the header claims more.
    if (num1 > 65)
      num1 = 65;
    this.rawData = new byte[num1];
    Array.Copy(data, offset, this.rawData, 0, num1);
    this.text = BinaryHelper.dvw(data, offset, (ushort) (num1 - 2));
    if (this.vhs.ipq() == (byte) 0)
    {
      // With a split index of zero, the text ends at its first NUL character.
      this.text = this.text.Split(new char[1])[0];
    }
    else
    {
      // vhs.ipq() is the index where the secondary string starts, one past the NUL separator. For
      // example, "AB\0CD" with index 3 gives text "AB" and secondary "CD". An empty primary falls
      // back to the secondary.
      this.secondaryText = this.text.Substring((int) this.vhs.ipq());
      this.text = this.text.Substring(0, (int) this.vhs.ipq() - 1);
      if (this.text == string.Empty)
        this.text = this.secondaryText;
    }
  }

  internal override int WriteData(byte[] data, int offset)
  {
    int num = offset;
    if (this.SecondaryText != string.Empty)
    {
      // Stores the split index (text length + 1) so ParseData can find the secondary string, then
      // joins the two strings with a NUL.
      this.vhs.ips((byte) (this.text.Length + 1));
      this.text = this.text + Convert.ToChar(0).ToString() + this.SecondaryText;
    }
    base.WriteData(data, offset);
    offset += this.vhs.__n5feceb66ffc86f38d952786c();
    BinaryHelper.dvw(data, this.text, ref offset);
    data[offset++] = (byte) 0;
    data[offset++] = (byte) 0;
    // Throws when the bytes written differ from TotalLength, so the header length must already
    // match the text being written.
    if (offset - num != this.TotalLength)
    {
      int num1 = 18;
      throw new Exception(ClipboardData.b("", num1));
    }
    return offset;
  }
}
