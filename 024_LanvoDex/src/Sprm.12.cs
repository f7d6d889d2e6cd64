/*
 * Splits a 16-bit sprm code into its bit fields and packs them back. It reads and writes that code
 * through binary streams, and it builds SprmRecord objects for byte, short and int operands. The
 * constructor and ReadFrom both go through LoadValue, while WriteTo and DescribeSprm both go
 * through PackFlags. The short and int factories clamp certain values with WordMinMax before
 * encoding them.
 */
using System;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.Doc.Structures;

internal partial class Sprm : PropertyBase
{
    private bool flagSet;
    private short sprmValue;
    private SgcType sgcType;
    private SpraType spraType;

    internal bool IsFlagSet()
    {
        return flagSet;
    }

    internal void SetFlagSet(bool value)
    {
        flagSet = value;
    }

    internal short GetValue()
    {
        return sprmValue;
    }

    internal void SetValue(short value)
    {
        sprmValue = value;
    }

    internal SgcType GetSgcType()
    {
        return sgcType;
    }

    internal void SetSgcType(SgcType value)
    {
        sgcType = value;
    }

    internal SpraType GetSpraType()
    {
        return spraType;
    }

    internal void SetSpraType(SpraType value)
    {
        spraType = value;
    }

    /// <summary>
    /// Decodes the code into the four fields. The parameterless constructor leaves every field at
    /// its default.
    /// </summary>
    public Sprm(int value)
    {
        LoadValue(value);
    }

    public Sprm()
    {
    }

    public override string DescribeSprm()
    {
        const int spaceNumber = 8;
        // The packed code is cast to SprmEnum, so the format shows it as that enum type rather
        // than as a plain int.
        return String.Format(PdfNamedAction.b(@"", spaceNumber), (SprmEnum)PackFlags());
    }

    protected override void ReadFrom(BinaryReader br)
    {
        var value = BinaryFieldIO.fce(br);
        LoadValue(value);
    }

    protected override void WriteTo(BinaryWriter bw)
    {
        bw.Write(PackFlags());
    }

    void LoadValue(int value)
    {
        // Bits 0-8 hold the value, bit 9 the flag, bits 10-12 the sgc and bits 13-15 the spra.
        // Higher bits are dropped. For example, 0x4A43 gives value 0x43, flag set, sgc 2 and spra
        // 2.
        SetValue((short)(value & 0x1ff));
        SetFlagSet((value & 0x200) == 0x200);
        SetSgcType((SgcType)((value >> 10) & 0x07));
        SetSpraType((SpraType)((value >> 13) & 0x07));
    }

    public int PackFlags()
    {
        // This reverses LoadValue. For the example, 2<<13 = 0x4000, 2<<10 = 0x800, the flag adds
        // 0x200 and the value adds 0x43, which gives back 0x4A43.
        var result = (((int)GetSpraType()) << 13) | (((int)GetSgcType()) << 10);
        return result
               | (IsFlagSet() ? 0x200 : 0)
               | GetValue();
    }

    /// <summary>
    /// Create a sprm
    /// </summary>
    /// <param name="sprm">input operation</param>
    /// <param name="value">sprm data</param>
    internal static SprmRecord CreateBytesSprm(SprmEnum sprm, byte[] value)
    {
        // Byte operands are stored as given and are not clamped.
        SprmRecord arr = new SprmRecord();
        arr.Sprm = new Sprm((int)sprm);
        arr.SetOperand(value);
        return arr;
    }

    private static int WordMinMax(SprmEnum proper, int value)
    {
        // Only the listed sprm kinds are clamped, and all other kinds pass through unchanged. For
        // example, sprmCHps with 1 becomes 2, and with 5000 it becomes 3276.
        switch (proper)
        {
            case SprmEnum.sprmCHps:
                if (value < 2)
                    value = 2;
                else if (value > 3276)
                    value = 3276;
                break;

            case SprmEnum.sprmPDxaAbs:
            case SprmEnum.sprmPDyaAbs:
                if (value < -31679)
                    value = -31679;
                else if (value > 31681)
                    value = 31681;
                break;

            case SprmEnum.sprmPDyaBefore:
            case SprmEnum.sprmPDyaAfter:
                if (value < 0)
                    value = 0;
                else if (value > 31680)
                    value = 31680;
                break;
        }

        return value;
    }

    /// <summary>
    /// Create a special sprm .
    /// </summary>
    /// <param name="sprm">Sprm enum</param>
    /// <param name="value">Value of short data</param>
    internal static SprmRecord CreateShortSprm(SprmEnum sprm, short value)
    {
        // Every clamp bound lies within the short range, so casting the clamped result back to
        // short keeps its value.
        value = (short)WordMinMax(sprm, value);
        SprmRecord arr = new SprmRecord();
        arr.Sprm = new Sprm((int)sprm);
        arr.SetOperand(BinaryFieldIO.fcc(value));
        return arr;
    }

    /// <summary>
    /// Create a special sprm .
    /// </summary>
    /// <param name="sprm">Sprm enum</param>
    /// <param name="value">Value of int data</param>
    internal static SprmRecord CreateIntSprm(SprmEnum sprm, int value)
    {
        value = WordMinMax(sprm, value);
        SprmRecord arr = new SprmRecord();
        arr.Sprm = new Sprm((int)sprm);
        // The clamped int is converted to float before fcc encodes it as the operand.
        arr.SetOperand(BinaryFieldIO.fcc((float)value));
        return arr;
    }
}
