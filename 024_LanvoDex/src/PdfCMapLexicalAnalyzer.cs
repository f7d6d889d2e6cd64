/*
 * Turns charstring bytes into tokens and passes them on by type. CharStringTokenReader reads the
 * byte at the shared position to decide whether it starts an operator name or an integer, then
 * decodes it. Multi-byte forms move the position onto their last byte. GlyphLoader builds that
 * reader through CreateObject, pushes decoded names onto the operator stack and appends integers
 * to Output as doubles.
 */
using LanvoDex.General.Paper.Font.PostScript.Objects;

/// <summary>
/// Reads the tokens of a charstring.
/// </summary>
internal class CharStringTokenReader : PostScriptObject
{
    #region Constructors

    public CharStringTokenReader(FontDataReader reader)
        : base(reader)
    {

    }
    #endregion



    #region Methods

    /// <summary>
    /// Indicates the type of the next PostScript 
    /// object that is at the input.
    /// </summary>
    /// <returns>A PSObjectTypeEnum with the type of the object.</returns>
    public PSObjectTypeEnum PeekObjectType()
    {
        // The position is not advanced here, so a following ReadInteger or ReadName call decodes
        // the same first byte.
        int firstTokenByte = this.reader.ReadByte(this.position);

        // Bytes 0 to 31 count as operators and every other byte as an integer, so
        // PSObjectTypeEnum.Real is never returned.
        if (firstTokenByte <= 31)
        {
            return PSObjectTypeEnum.Name;
        }
        else
        {
            return PSObjectTypeEnum.Int;
        }
    }

    /// <summary>
    ///  Calculates the 1st token type INT and returns its value
    /// </summary>
    /// <returns> Returns an int. </returns>
    public int ReadInteger()
    {
        int firstTokenByte;//B0
        int secondByte;//b1
        int thirdByte;
        int fourthByte;
        int tokeInt;//v
        int tmpByte;

        firstTokenByte = this.reader.ReadByte(this.position);

        // Single-byte form: 139 decodes to 0, 32 to -107 and 246 to 107.
        if (firstTokenByte >= 32 && firstTokenByte <= 246)
        {
            tokeInt = firstTokenByte - 139;
            return tokeInt;
        }

        else if (firstTokenByte >= 247 && firstTokenByte <= 250)
        {
            // If the second byte is missing, 0 is returned and the position does not move.
            if (this.position + 1 >= this.reader.GetLength())
            {
                return 0;
            }
            tmpByte = this.reader.ReadByte(++this.position);
            // Example: bytes 247, 0 give 0 + 0 + 108 = 108, and bytes 250, 255 give 768 + 255 +
            // 108 = 1131, so this form covers 108 to 1131.
            tokeInt = ((firstTokenByte - 247) * 256) + tmpByte + 108;
            return tokeInt;
        }

        else if (firstTokenByte >= 251 && firstTokenByte <= 254)
        {
            if (this.position + 1 >= this.reader.GetLength())
            {
                return 0;
            }
            tmpByte = this.reader.ReadByte(++this.position);

            // This mirrors the positive two-byte form: bytes 251, 0 give -108 and bytes 254, 255
            // give -1131.
            tokeInt = -((firstTokenByte - 251) * 256) - tmpByte - 108;
            return tokeInt;
        }

        else if (firstTokenByte == 255)
        {
            // Four more bytes must follow, at position+1 through position+4, or 0 is returned.
            if (this.position + 4 >= this.reader.GetLength())
            {
                return 0;
            }
            firstTokenByte = this.reader.ReadByte(++this.position);
            secondByte = this.reader.ReadByte(++this.position);
            thirdByte = this.reader.ReadByte(++this.position);
            fourthByte = this.reader.ReadByte(++this.position);

            // The four bytes are joined with the first one most significant. A first byte of 128
            // or more sets the int sign bit, so the result is negative.
            tokeInt = firstTokenByte << 24 |
                    secondByte << 16 |
                    thirdByte << 8 |
                    fourthByte;

            return tokeInt;
        }
        // Only first bytes 0 to 31 reach this point, because those are operators, not integers.
        throw new ObjectFormatException("UnknownFirstByteToken");
    }

    /// <summary>
    /// Calculates the 1st token type REAL and returns its value
    /// </summary>
    /// <returns>Returns a double.</returns>
    public double ReadReal()
    {
        return 0;
    }

    /// <summary>
    /// Calculates the 1st token type STRING and returns its value
    /// </summary>
    /// <returns> Returns a string.</returns>
    public string ReadName()
    {
        int tmpByte;
        int tmpInt;
        int firstTokenByte;

         firstTokenByte = this.reader.ReadByte(this.position);
         
        // This is the reverse of the PeekObjectType test, so only bytes that PeekObjectType
        // reports as Name are accepted here.
        if (firstTokenByte > 31)
        {
            throw new ObjectFormatException("UnknownStateToken");
        }

        tmpByte = firstTokenByte;

        switch (tmpByte)
        {
            case 1:
                return "Copyright";
            case 3:
                return "FamilyName";
            case 4:
                return "Weight";
            case 5:
                return "FontBBox";
            case 6:
                return "ForceBold";
            case 7:
                return "0";
            case 8:
                return "Lenila";
            case 9:
                return "HSTEM";
            case 10:
                return "ExpansionFactor";
            case 11:
                return "Initity";
            case 12:
                // Byte 12 is an escape whose meaning depends on the next byte. The position is
                // left on that second byte, and a truncated escape yields "0".
                if (this.position + 1 >= this.reader.GetLength())
                {
                    return "0";
                }
                this.position++;
                tmpInt = this.reader.ReadByte(this.position);

                switch (tmpInt)
                {
                    case 0:
                        return "Copyright";
                    case 1:
                        return "Weight";
                    case 2:
                        return "Radio";
                    case 6:
                        return "BaseFontName";
                    case 7:
                        return "0";
                    case 12:
                        return "DotSection";
                    case 16:
                        return "BlueValues";
                    case 17:
                        return "OtherSubrs";
                    case 33:
                        return "NormalizeDesignVector";
                    default:
                        // Unmapped escape codes fall back to "XX", while unmapped single bytes
                        // fall back to "UnknownMember".
                        return "XX";
                }
            case 13:
                return "X";
            case 14:
                return "endchar";
            case 21:
                return "HMTH";
            case 22:
                return "HMTH";
            case 30:
                return "VHCCH";
            case 31:
                return "THCHCCH";
            default:
                return "UnknownMember";
        }
    }
    #endregion
}

/// <summary>
///  Loads glyph data from charstring tokens.
/// </summary>
internal class GlyphLoader : ObjectHandler
{
    #region Constructors

    public GlyphLoader()
    {
    }

    public GlyphLoader(AttachmentList attachments) : base(attachments)
    {

    }
    #endregion


    #region Methods helper

    /// <summary>
    /// Reads the next token and passes it on by its type.
    /// </summary>
    /// <param name="postScriptObject">A CharStringTokenReader at the token to read.</param>
    protected override void HandleObject(PostScriptObject postScriptObject)
    {
        string operatorAsString;
        // The cast holds for objects made by CreateObject below, which always returns a
        // CharStringTokenReader.
        var tmpToken = (CharStringTokenReader)postScriptObject;

        PSObjectTypeEnum tokenType = tmpToken.PeekObjectType();

        switch (tokenType)
        {
            case PSObjectTypeEnum.Name:
                operatorAsString = tmpToken.ReadName();

                // Names returned by ReadName are pushed onto the operator stack.
                if (operatorAsString != null)
                {
                    GetOperatorStack().Push(operatorAsString);
                    break;
                }
                HandleName(operatorAsString);
                break;
            case PSObjectTypeEnum.Int:
                // Integers are widened to double before they are appended to Output.
                Output.Append((double)tmpToken.ReadInteger());
                break;
            case PSObjectTypeEnum.Real:
                Output.Append(tmpToken.ReadReal());
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Each reader starts at whatever position its PostScriptObject base sets up for the given
    /// FontDataReader.
    /// </summary>
    protected override PostScriptObject CreateObject(FontDataReader reader)
    {
        return new CharStringTokenReader(reader);
    }

    #endregion
}
