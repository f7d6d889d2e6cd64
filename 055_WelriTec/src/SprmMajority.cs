/*
 * Reads and writes a record made of an operand followed by a UTF-16 font name, optionally joined
 * by a NUL to a second name held in SafeString, and ended by two zero bytes. SetArray lets the
 * base fill the operand, then decodes the text and splits it at the operand's NameLength.
 * PopulateArray rejoins the names, writes the operand and text, and checks the byte count against
 * Size. The NameString setter keeps the operand's Length in step with the text.
 */
using System;
using System.Text;

[CLSCompliant(false)]
internal class SprmMajority : SprmOperation
{
    /// <summary>
    /// The same limit serves twice: as the combined character count of the name and SafeString in
    /// the NameString setter, and as the byte cap on the text read in SetArray.
    /// </summary>
    private const int FONTASCII = 65;
    private const int FONTASCIIOPERANDLEN = 3;
    private const int FONTASCIILENGTHLEN = 4;
    private const int TYPELSB = 2;
    private const int FTCINDEX = 112;
    private const int FTCINDEXLEN = 4;

    private ByteOperand operand = new ByteOperand();
    private string nameString = String.Empty;
    private string safeString = String.Empty;

    internal SprmMajority()
    {
    }

    /// <summary>
    /// Holds the raw text bytes from the last SetArray call, and is empty when fewer than two bytes
    /// remain.
    /// </summary>
    byte[] stringBuffer;

    #region Properties

    protected override Operand OperandValue
    {
        get { return this.operand; }
    }

    private byte DataByte
    {
        get { return this.operand.Byte; }
    }

    internal override int Size
    {
        get { return this.DataByte + 1; }
    }

    internal byte TypeLSB
    {
        get { return (byte)GetBits((this.operand.Int), 3, 0); }
        set
        {
            if (this.TypeLSB != value)
            {
                this.operand.Int = (byte)SetBits((this.operand.Int), 3, value);
            }
        }
    }

    internal bool Hprint
    {
        get { return GetBit((this.operand.Int), 4); }
        set
        {
            if (this.Hprint != value)
            {
                this.operand.Int = (byte)SetBit((this.operand.Int), 2, value);
            }
        }
    }

    internal byte FtcIndex
    {
        get { return (byte)GetBits((this.operand.Int), FTCINDEX, 4); }
        set
        {
            if (this.FtcIndex != value)
            {
                this.operand.Int = (byte)SetBits((this.operand.Int), FTCINDEX, value);
            }
        }
    }

    internal short Idctint
    {
        get { return this.operand.Short; }
        set
        {
            if (this.operand.Short != value)
            {
                this.operand.Short = value;
            }
        }
    }

    internal byte Ascii
    {
        get { return this.operand.Byte1; }
        set
        {
            if (this.operand.Byte1 != value)
            {
                this.operand.Byte1 = value;
            }
        }
    }

    internal string NameString
    {
        get { return this.nameString; }
        set
        {
            if (value == null)
                throw new ArgumentNullException(String.Empty);

            // Lengths here are counted in characters, so a 60-character name with a 6-character
            // SafeString (66) is rejected.
            if ((value.Length + this.safeString.Length) > FONTASCII)
            {
                throw new ArgumentOutOfRangeException(String.Empty + this.safeString.ToString() + String.Empty);
            }
            else
            {
                if (this.nameString != value || value == String.Empty)
                {
                    this.nameString = value == String.Empty ? String.Empty : value;
                    int nameStringByteCount = Encoding.Unicode.GetByteCount(this.nameString);
                    int safeStringByteCount = Encoding.Unicode.GetByteCount(this.safeString);
                    // The new Length is the current Length, plus the name's UTF-16 bytes, plus
                    // one, plus the SafeString bytes and two more when SafeString is non-empty;
                    // for example, 3 + 4 ("Ab") + 1 + (2 + 2) ("X") = 12. The byte cast wraps
                    // anything above 255.
                    var extraSize = operand.Length + nameStringByteCount + 1 + (safeStringByteCount > 0 ? (safeStringByteCount + 2) : 0);
                    this.operand.Length = (byte)extraSize;
                }
            }
        }
    }

    internal string SafeString
    {
        get { return this.safeString; }
        set { this.safeString = value; }
    }

    #endregion Properties

    #region Methods

    internal override void SetArray(byte[] b, int index, int count)
    {
        base.SetArray(b, index, count);

        // Skip the operand.
        int offset = this.operand.Length;
        index += offset;
        var length = this.Size - offset;
        if (length > FONTASCII)
        {
            length = FONTASCII;
        }
        if (length > b.Length - index)
        {
            length = b.Length - index;
        }
        if (length < 2)
        {
            stringBuffer = new byte[0];
            this.nameString = String.Empty;
            return;
        }

        // Get names.
        stringBuffer = new byte[length];
        Array.Copy(b, index, stringBuffer, 0, length);
        // The last two bytes are left out of the decoded text, matching the zero terminator that
        // PopulateArray writes.
        this.nameString = ReadString(b, index, (ushort)(length - 2));

        // A NameLength of zero or beyond the decoded length gives no usable split, so only the
        // text before the first NUL is kept.
        if (this.operand.NameLength == 0 || this.operand.NameLength > this.nameString.Length)
        {
            var safeName = nameString.Split((char)0);
            this.nameString = safeName[0];
        }
        else
        {
            // NameLength counts the name plus its NUL separator: with NameLength 6 and the text
            // "Abcde\0Xyz", SafeString becomes "Xyz" and the name becomes "Abcde".
            this.safeString = this.nameString.Substring(this.operand.NameLength);
            this.nameString = this.nameString.Substring(0, this.operand.NameLength - 1);
            if (String.IsNullOrEmpty(this.nameString.Trim()))
            {
                this.nameString = this.safeString;
            }
        }
    }

    internal override int PopulateArray(byte[] b, int index)
    {
        int start = index;

        // Append the safe name after the name.
        if (this.SafeString != String.Empty)
        {
            // After this call nameString holds the joined text, so NameString returns the
            // separator and the second name as well.
            this.operand.NameLength = (byte)(this.nameString.Length + 1);
            this.nameString = this.nameString + (char)0 + this.SafeString;
        }

        // Set now.
        base.PopulateArray(b, index);
        index += this.operand.Length;

        WriteString(b, this.nameString, ref index);
        b[index++] = 0;
        b[index++] = 0;

        // The operand, text and two-byte terminator must fill exactly Size bytes.
        if (index - start != this.Size)
            throw new Exception(String.Empty);

        return index;
    }

    #endregion Methods
}
