/*
 * Represents a sprm code as four bit fields that DecodeBits splits out and EncodeBits packs back,
 * with factory methods that pair a new Sprm with an operand in a SprmEntry. CreateFromShort and
 * CreateFromInt first clamp the value for a few sprm kinds.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word;
using LanvoDex.General.Paper.Word.Doc.Structures;
using System.IO;

internal partial class Sprm : RecordBase
{
    internal bool IsVariable
    {
        get
        {
            return wyz;
        }
        set
        {
            wyz = value;
        }
    }
    internal short Operand
    {
        get
        {
            return wza;
        }
        set
        {
            wza = value;
        }
    }
    internal SgcType Category
    {
        get
        {
            return wzb;
        }
        set
        {
            wzb = value;
        }
    }
    internal SpraType OperandSize
    {
        get
        {
            return wzc;
        }
        set
        {
            wzc = value;
        }
    }

    public Sprm(int code)
    {
        DecodeBits(code);
    }
    
    public Sprm()
    { 
    
    }

    public override string ToString()
    {
        return string.Format(PdfNamedAction.b("壮嵤缬\u62fd繯\u1432㼴孶⭸꿺蟼✾佀뿂㌄ⱆ㉈⩊銌葎츐⋒莔淖䌘", 19), (SprmEnum)EncodeBits());
    }

    protected override void Read(BinaryReader reader)
    {
        int bits = BinaryHelper.hmg(reader);
        DecodeBits(bits);
    }

    protected override void Write(BinaryWriter writer)
    {
        writer.Write(EncodeBits());
    }

    private void DecodeBits(int bits)
    {
        // Bits 0–8 give Operand, bit 9 IsVariable, bits 10–12 Category and bits 13–15 OperandSize;
        // for example, 18992 (0x4A30) decodes to Operand 48, IsVariable true, Category 2 and
        // OperandSize 2.
        Operand = (short)(bits & 511);
        IsVariable = (bits & 512) == 512;
        Category = (SgcType)((bits >> 10) & 7);
        OperandSize = (SpraType)((bits >> 13) & 7);
    }

    public int EncodeBits()
    {
        // Fields are not masked here, so an Operand outside 0–511 or a type value above 7 spills
        // into the neighbouring bits; values from DecodeBits always fit.
        return (((int)OperandSize << 13) | ((int)Category << 10))
         | ((IsVariable ? 512 : 0)) | Operand;
    }

    internal static SprmEntry Create(SprmEnum sprm, byte[] operand)
    {
        // Unlike the other factories, this one applies no clamping and loads the operand bytes as
        // given.
        SprmEntry entry = new SprmEntry();
        entry.Sprm = new Sprm((int)sprm);
        entry.LoadOperand(operand);
        return entry;
    }

    private static int ClampOperand(SprmEnum sprm, int value)
    {
        // For the listed sprm kinds, a value outside the range is pulled to the nearest bound:
        // sprmCHps with 1 gives 2, and with 5000 gives 3276. Every other kind passes through
        // unchanged.
        if (sprm == SprmEnum.sprmCHps)
        {
            if (value < 2) value = 2;
            else if (value > 3276) value = 3276;
        }
        else if (sprm == SprmEnum.sprmPDxaAbs || sprm == SprmEnum.sprmPDyaAbs)
        {
            if (value < -31679) value = -31679;
            else if (value > 31681) value = 31681;
        }
        else if (sprm == SprmEnum.sprmPDyaBefore || sprm == SprmEnum.sprmPDyaAfter)
        {
            if (value < 0) value = 0;
            else if (value > 31680) value = 31680;
        }
        return value;
    }

    internal static SprmEntry CreateFromShort(SprmEnum sprm, short value)
    {
        // All clamp bounds fit in a short, so narrowing the result back cannot overflow.
        value = (short)ClampOperand(sprm, (int)value);
        SprmEntry entry = new SprmEntry();
        entry.Sprm = new Sprm((int)sprm);
        entry.LoadOperand(BinaryHelper.hme(value));
        return entry;
    }

    internal static SprmEntry CreateFromInt(SprmEnum sprm, int value)
    {
        value = ClampOperand(sprm, value);
        SprmEntry entry = new SprmEntry();
        entry.Sprm = new Sprm((int)sprm);
        entry.LoadOperand(BinaryHelper.hme((float)value));
        return entry;
    }
}
