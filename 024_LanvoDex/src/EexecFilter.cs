/*
 * Decrypts eexec-encrypted bytes, either as hex text or as binary segments with headers, and
 * collects the plain bytes in a growing buffer. ProcessByte turns input bytes into cipher input
 * and records each decrypted byte. Finish copies the result into the array that Decrypted returns.
 * __n0e17daca5f3e175f448bacac resets the cipher and buffer so a new run starts from a fresh
 * cipher.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Text;
using LanvoDex.Actions;
internal class EexecFilter : FilterBase
{
  private EexecCipher cipher;
  private ByteBuffer buffer;
  private byte[] decrypted;
  /// <summary>
  /// Bytes left in the current binary segment; set to int.MaxValue when no segment header is found,
  /// so every later byte is decrypted.
  /// </summary>
  private int remaining;
  /// <summary>
  /// Holds the pending high and low hex nibbles; hexDigitCount says how many are filled.
  /// </summary>
  private byte[] hexDigits = new byte[2];
  /// <summary>
  /// Collects the six header bytes of a binary segment.
  /// </summary>
  private ArrayList header;
  private int hexDigitCount;

  public EexecFilter(DocumentContext context, FilterBase source)
    : base(context, source)
  {
    int num = 8;
    this.ipy = new byte[3][]
    {
      Encoding.ASCII.GetBytes(PdfNamedAction.b("", num)),
      Encoding.ASCII.GetBytes(PdfNamedAction.b("", num)),
      Encoding.ASCII.GetBytes(PdfNamedAction.b("", num))
    };
    this.ipx = new byte[1][]
    {
      Encoding.ASCII.GetBytes(PdfNamedAction.b("", num))
    };
    this.header = new ArrayList(6);
  }

  [SpecialName]
  public byte[] Decrypted()
  {
    return this.decrypted;
  }

  public override void __n0e17daca5f3e175f448bacac()
  {
    this.cipher = new EexecCipher(EexecCipher.Mode.Eexec);
    this.remaining = 0;
    this.buffer = (ByteBuffer) null;
    base.iqo();
  }

  protected override void Finish()
  {
    // Only the first amfz() bytes of the buffer's array are copied.
    this.decrypted = new byte[this.buffer.amfz()];
    Array.Copy((Array) this.buffer.amfy(), 0, (Array) this.decrypted, 0, this.buffer.amfz());
    this.buffer = (ByteBuffer) null;
    base.iqt();
  }

  protected override void ProcessByte(int index)
  {
    bool ready = false;
    byte value = this.iqa[index];
    // The buffer is created on the first byte and sized from the bytes left in the input.
    if (this.buffer == null)
    {
      if (!this.iqx().ahpn())
        this.buffer = new ByteBuffer(this.iqa.Length - index);
      else
        this.buffer = new ByteBuffer(this.iqa.Length - index / 2);
    }
    if (this.iqx().ahpn())
    {
      byte digit;
      // Bytes that are not hex digits give no output.
      if (this.TryParseHexDigit(this.iqa[index], out digit))
      {
        this.hexDigits[this.hexDigitCount++] = digit;
        if (this.hexDigitCount >= 2)
        {
          // For example, '4' and 'F' give 4 * 16 + 15 = 79.
          value = (byte) (16 * (int) this.hexDigits[0] + (int) this.hexDigits[1]);
          ready = true;
          this.hexDigitCount = 0;
        }
      }
    }
    else if (this.remaining > 0)
    {
      ready = true;
    }
    else
    {
      byte current = this.iqa[index];
      // The first header byte must be 128 and the second must be 1 or 2; any other byte makes the
      // rest of the input one unbounded run.
      if ((this.header.Count == 0 && current != 128) || (this.header.Count == 1 && current != 2 && current != 1))
      {
        this.remaining = int.MaxValue;
        ready = true;
      }
      this.header.Add((object) current);
      if (this.header.Count == 6)
      {
        // The length is little-endian in header bytes 2 to 5; for example, 80 02 10 00 00 00 gives
        // 16 bytes to decrypt.
        this.remaining = (int) (byte) this.header[5] << 24;
        this.remaining += (int) (byte) this.header[4] << 16;
        this.remaining += (int) (byte) this.header[3] << 8;
        this.remaining += (int) (byte) this.header[2];
        this.header.Clear();
      }
    }
    if (ready)
    {
      this.buffer.amfy(this.cipher.ajkg(value));
      // Only binary mode counts down the segment, so the next header is parsed once the count
      // reaches 0.
      if (!this.iqx().ahpn())
        --this.remaining;
    }
    base.iqm(index);
  }

  /// <summary>
  /// Accepts either case: 'A' is 65 - 55 = 10 and 'f' is 102 - 87 = 15.
  /// </summary>
  private bool TryParseHexDigit(byte input, out byte digit)
  {
    digit = input;
    if (digit >= 48 && digit <= 57)
    {
      digit = (byte) ((uint) digit - 48U);
      return true;
    }
    if (digit >= 65 && digit <= 70)
    {
      digit = (byte) ((uint) digit - 55U);
      return true;
    }
    if (digit >= 97 && digit <= 102)
    {
      digit = (byte) ((uint) digit - 87U);
      return true;
    }
    return false;
  }
}
