/// <summary>
/// Decodes operand and operator bytes of a Type 1 charstring, reading the byte that tso.ahxq
/// returns at position tsp. ReadObjectType looks at the current byte without moving tsp, and the
/// caller then picks ReadInteger or ReadName from its answer. Multi-byte numbers and the two-byte
/// escape operator advance tsp onto their last byte. Single-byte codes leave tsp on the byte just
/// read.
/// </summary>
internal class PostScriptObjectReader2 : PostScriptObject
{
    
    public PostScriptObjectReader2(SegmentedByteBuffer buffer) : base(buffer)
    {
    }
    public LanvoDex.General.Paper.Font.PostScript.Objects.PSObjectTypeEnum ReadObjectType() 
    {
        // Bytes 0 to 31 are operator codes, and every byte from 32 to 255 begins an integer
        // operand.
        byte code = this.tso.ahxq(this.tsp); 
        if (code <= (31)) 
        {
            return LanvoDex.General.Paper.Font.PostScript.Objects.PSObjectTypeEnum.Name; 
        }
        return LanvoDex.General.Paper.Font.PostScript.Objects.PSObjectTypeEnum.Int; 
    }
    
    /// <summary>
    /// Returns the integer whose encoding starts at tsp and leaves tsp on its last byte; if the
    /// buffer ends before the extra bytes, it returns 0 and leaves tsp unmoved.
    /// </summary>
    public int ReadInteger() 
    {
        byte code = this.tso.ahxq(this.tsp); 
        
    if (code <= 31)
        {
            // Operator bytes can't start a number; the message comes from PdfNamedAction.b with
            // key 15.
            throw new PsException(LanvoDex.Actions.PdfNamedAction.b("\x023g\x035p\x007x\x072k\x06218\x06249=;", 15)); 
        }
        if (code <= 246)
        {
            // The one-byte form covers -107 to 107: byte 32 gives -107, byte 139 gives 0 and byte
            // 246 gives 107.
            return code - 139; 
        }
        if (code <= 250)
        {
            // A second byte must exist after tsp; if there is none, 0 is returned and tsp stays
            // put.
            if (this.tsp + 1 >= this.tso.CurrentLength()) 
            {
                return 0; 
            }
            int next = this.tso.ahxq(++this.tsp); 
            // Covers 108 to 1131: bytes 247,0 give 108, and bytes 250,255 give 3*256+255+108 =
            // 1131.
            return (code - 247) * 256 + next + 108; 
        }
        if (code <= 254)
        {
            if (this.tsp + 1 >= this.tso.CurrentLength()) 
            {
                return 0; 
            }
            int next = this.tso.ahxq(++this.tsp); 
            // Mirrors the positive range from -108 to -1131: bytes 251,0 give -108, and bytes
            // 254,255 give -768-255-108 = -1131.
            return -((code - 251) * 256) - next - 108; 
        }
        // Only byte 255 reaches this point, and it needs four following bytes, so tsp+4 must lie
        // inside the buffer.
        if (this.tsp + 4 >= this.tso.CurrentLength()) 
        {
            return 0; 
        }
        int byte1 = this.tso.ahxq(++this.tsp); 
        int byte2 = this.tso.ahxq(++this.tsp); 
        int byte3 = this.tso.ahxq(++this.tsp); 
        int byte4 = this.tso.ahxq(++this.tsp); 
        // The four bytes form a big-endian 32-bit two's-complement value, so a leading 0xFF makes
        // the result negative; for example, FF FF FF FE gives -2.
        int value = (byte1 << 24) | (byte2 << 16) | (byte3 << 8) | byte4; 
        return value; 
    }
    
    public double ReadReal() 
    {
        return 0d; 
    }
    
    /// <summary>
    /// Returns a name string for the operator byte at tsp; only code 12 consumes a second byte, the
    /// escape code, and moves tsp onto it.
    /// </summary>
    public string ReadName() 
    {
        // Key 2 is passed with every literal below to PdfNamedAction.b.
        int key = 2; 
        byte code = this.tso.ahxq(this.tsp); 

        // Bytes above 31 are operands, so asking for a name there is an error.
        if (code > 31)
        {
            throw new PsException(LanvoDex.Actions.PdfNamedAction.b("\x04636:;;\x077\x021b", key)); 
        }
        switch (code)
        {
            // Each listed code, and the default, passes the same literal and key to
            // PdfNamedAction.b.
            case 1:
                return LanvoDex.Actions.PdfNamedAction.b("\x023l\x035c\x007x\x072y\x0623*6<3:/3@7<7;c\x001x\x020d\x033k\x0455555;<88847;8769:8<6lh989\x06a\x021l\x033i\x0433<<=<<2", key); 
            case 3:
                return LanvoDex.Actions.PdfNamedAction.b("\x023l\x035c\x007x\x072y\x0623*6<3:/3@7<7;c\x001x\x020d\x033k\x0455555;<88847;8769:8<6lh989\x06a\x021l\x033i\x0433<<=<<2", key); 
            case 4:
                return LanvoDex.Actions.PdfNamedAction.b("\x023l\x035c\x007x\x072y\x0623*6<3:/3@7<7;c\x001x\x020d\x033k\x0455555;<88847;8769:8<6lh989\x06a\x021l\x033i\x0433<<=<<2", key); 
            case 5:
                return LanvoDex.Actions.PdfNamedAction.b("\x023l\x035c\x007x\x072y\x0623*6<3:/3@7<7;c\x001x\x020d\x033k\x0455555;<88847;8769:8<6lh989\x06a\x021l\x033i\x0433<<=<<2", key); 
            case 6:
                return LanvoDex.Actions.PdfNamedAction.b("\x023l\x035c\x007x\x072y\x0623*6<3:/3@7<7;c\x001x\x020d\x033k\x0455555;<88847;8769:8<6lh989\x06a\x021l\x033i\x0433<<=<<2", key); 
            case 7:
                return LanvoDex.Actions.PdfNamedAction.b("\x023l\x035c\x007x\x072y\x0623*6<3:/3@7<7;c\x001x\x020d\x033k\x0455555;<88847;8769:8<6lh989\x06a\x021l\x033i\x0433<<=<<2", key); 
            case 8:
                return LanvoDex.Actions.PdfNamedAction.b("\x023l\x035c\x007x\x072y\x0623*6<3:/3@7<7;c\x001x\x020d\x033k\x0455555;<88847;8769:8<6lh989\x06a\x021l\x033i\x0433<<=<<2", key); 
            case 9:
                return LanvoDex.Actions.PdfNamedAction.b("\x023l\x035c\x007x\x072y\x0623*6<3:/3@7<7;c\x001x\x020d\x033k\x0455555;<88847;8769:8<6lh989\x06a\x021l\x033i\x0433<<=<<2", key); 
            case 10:
                return LanvoDex.Actions.PdfNamedAction.b("\x023l\x035c\x007x\x072y\x0623*6<3:/3@7<7;c\x001x\x020d\x033k\x0455555;<88847;8769:8<6lh989\x06a\x021l\x033i\x0433<<=<<2", key); 
            case 11:
                return LanvoDex.Actions.PdfNamedAction.b("\x023l\x035c\x007x\x072y\x0623*6<3:/3@7<7;c\x001x\x020d\x033k\x0455555;<88847;8769:8<6lh989\x06a\x021l\x033i\x0433<<=<<2", key); 
            case 12:
                // A 12 at the buffer's last byte has no escape byte to read, so this returns
                // without moving tsp.
                if (this.tsp + 1 >= this.tso.CurrentLength())
                {
                    return LanvoDex.Actions.PdfNamedAction.b("\x023l\x035c\x007x\x072y\x0623*6<3:/3@7<7;c\x001x\x020d\x033k\x0455555;<88847;8769:8<6lh989\x06a\x021l\x033i\x0433<<=<<2", key); 
                }
                // The pre-increment moves tsp onto the escape byte, so the next read begins after
                // the full two-byte operator.
                byte escape = this.tso.ahxq(++this.tsp); 
                switch (escape)
                {
                    case 0:
                        return LanvoDex.Actions.PdfNamedAction.b("\x023l\x035c\x007x\x072y\x0623*6<3:/3@7<7;c\x001x\x020d\x033k\x0455555;<88847;8769:8<6lh989\x06a\x021l\x033i\x0433<<=<<2", key); 
                    case 1:
                        return LanvoDex.Actions.PdfNamedAction.b("\x023l\x035c\x007x\x072y\x0623*6<3:/3@7<7;c\x001x\x020d\x033k\x0455555;<88847;8769:8<6lh989\x06a\x021l\x033i\x0433<<=<<2", key); 
                    case 2:
                        return LanvoDex.Actions.PdfNamedAction.b("\x023l\x035c\x007x\x072y\x0623*6<3:/3@7<7;c\x001x\x020d\x033k\x0455555;<88847;8769:8<6lh989\x06a\x021l\x033i\x0433<<=<<2", key); 
                    case 6:
                        return LanvoDex.Actions.PdfNamedAction.b("\x023l\x035c\x007x\x072y\x0623*6<3:/3@7<7;c\x001x\x020d\x033k\x0455555;<88847;8769:8<6lh989\x06a\x021l\x033i\x0433<<=<<2", key); 
                    case 7:
                        return LanvoDex.Actions.PdfNamedAction.b("\x023l\x035c\x007x\x072y\x0623*6<3:/3@7<7;c\x001x\x020d\x033k\x0455555;<88847;8769:8<6lh989\x06a\x021l\x033i\x0433<<=<<2", key); 
                    case 12:
                        return LanvoDex.Actions.PdfNamedAction.b("\x023l\x035c\x007x\x072y\x0623*6<3:/3@7<7;c\x001x\x020d\x033k\x0455555;<88847;8769:8<6lh989\x06a\x021l\x033i\x0433<<=<<2", key); 
                    case 16:
                        return LanvoDex.Actions.PdfNamedAction.b("\x023l\x035c\x007x\x072y\x0623*6<3:/3@7<7;c\x001x\x020d\x033k\x0455555;<88847;8769:8<6lh989\x06a\x021l\x033i\x0433<<=<<2", key); 
                    case 17:
                        return LanvoDex.Actions.PdfNamedAction.b("\x023l\x035c\x007x\x072y\x0623*6<3:/3@7<7;c\x001x\x020d\x033k\x0455555;<88847;8769:8<6lh989\x06a\x021l\x033i\x0433<<=<<2", key); 
                    case 33:
                        return LanvoDex.Actions.PdfNamedAction.b("\x023l\x035c\x007x\x072y\x0623*6<3:/3@7<7;c\x001x\x020d\x033k\x0455555;<88847;8769:8<6lh989\x06a\x021l\x033i\x0433<<=<<2", key); 
                    default:
                        return LanvoDex.Actions.PdfNamedAction.b("\x023l\x035c\x007x\x072y\x0623*6<3:/3@7<7;c\x001x\x020d\x033k\x0455555;<88847;8769:8<6lh989\x06a\x021l\x033i\x0433<<=<<2", key); 
                }
            case 13:
                return LanvoDex.Actions.PdfNamedAction.b("\x023l\x035c\x007x\x072y\x0623*6<3:/3@7<7;c\x001x\x020d\x033k\x0455555;<88847;8769:8<6lh989\x06a\x021l\x033i\x0433<<=<<2", key); 
            case 14:
                return LanvoDex.Actions.PdfNamedAction.b("\x023l\x035c\x007x\x072y\x0623*6<3:/3@7<7;c\x001x\x020d\x033k\x0455555;<88847;8769:8<6lh989\x06a\x021l\x033i\x0433<<=<<2", key); 
            case 21:
                return LanvoDex.Actions.PdfNamedAction.b("\x023l\x035c\x007x\x072y\x0623*6<3:/3@7<7;c\x001x\x020d\x033k\x0455555;<88847;8769:8<6lh989\x06a\x021l\x033i\x0433<<=<<2", key); 
            case 22:
                return LanvoDex.Actions.PdfNamedAction.b("\x023l\x035c\x007x\x072y\x0623*6<3:/3@7<7;c\x001x\x020d\x033k\x0455555;<88847;8769:8<6lh989\x06a\x021l\x033i\x0433<<=<<2", key); 
            case 30:
                return LanvoDex.Actions.PdfNamedAction.b("\x023l\x035c\x007x\x072y\x0623*6<3:/3@7<7;c\x001x\x020d\x033k\x0455555;<88847;8769:8<6lh989\x06a\x021l\x033i\x0433<<=<<2", key); 
            case 31:
                return LanvoDex.Actions.PdfNamedAction.b("\x023l\x035c\x007x\x072y\x0623*6<3:/3@7<7;c\x001x\x020d\x033k\x0455555;<88847;8769:8<6lh989\x06a\x021l\x033i\x0433<<=<<2", key); 
            // Codes 0 to 31 that have no case of their own, such as 2 or 15, also land here.
            default:
                return LanvoDex.Actions.PdfNamedAction.b("\x023l\x035c\x007x\x072y\x0623*6<3:/3@7<7;c\x001x\x020d\x033k\x0455555;<88847;8769:8<6lh989\x06a\x021l\x033i\x0433<<=<<2", key); 
        }
    }
} 
