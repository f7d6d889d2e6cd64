/*
 * Splits a descriptor word into an operand, a special flag, a group and a size type, and packs
 * those fields back into a word for writing and display. The static factories build SprmEntry
 * records from an SprmEnum value and a payload, and the numeric factories clamp selected values
 * first.
 */
using System;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.Doc.Structures;

internal partial class SprmDescriptor : RecordBase
{
    #region Members

    #region PropertiesHelper

    internal bool IsSpecial
    {
        get { return this.isSpecial; }
        set { this.isSpecial = value; }
    }

    internal short Operand
    {
        get { return this.operand; }
        set { this.operand = value; }
    }

    internal SprmDescriptor.SgcType Group
    {
        get { return this.group; }
        set { this.group = value; }
    }

    internal SprmDescriptor.SpraType SizeType
    {
        get { return this.sizeType; }
        set { this.sizeType = value; }
    }
    #endregion

    #endregion

    #region Contructor
    /// <summary>
    /// Unpacks the word at once so the properties hold its bit fields; the parameterless
    /// constructor leaves every field at its default.
    /// </summary>
    public SprmDescriptor(int word)
    {
        this.Unpack(word);
    }

    public SprmDescriptor()
    {

    }
    #endregion

    #region ToString
    public override string ToString()
    {
        return String.Format(PdfNamedAction.b("嵓巚嵔峲嵔嵓嵚嵔嵍嵍巿嵄峳嵘嵄嵍嵄峿嵆嵙嵎嵍嵙峰嵇峸嵖嵖峱嵛峰嵄嵟峻嵚嵟嵐峸嵟峿", 5293),
            (SprmEnum)Pack());
    }
    #endregion

    #region absteact methods
    protected override void ReadFrom(BinaryReader reader)
    {
        int word = BinaryFieldIO.ReadWord(reader);
        this.Unpack(word);
    }

    protected override void WriteTo(BinaryWriter writer)
    {
        writer.Write(this.Pack());
    }

    #endregion

    #region Public methods

    /// <summary>
    /// Bits 0–8 give Operand, bit 9 IsSpecial, bits 10–12 Group and bits 13–15 SizeType; higher
    /// bits are dropped. For 0x4A43: Operand 0x43, IsSpecial true, Group 2, SizeType 2.
    /// </summary>
    private void Unpack(int word)
    {
        this.Operand = (short)(word & 0x1FF);
        this.IsSpecial = (word & (0x1 << 9)) == (0x1 << 9);
        this.Group = (SgcType)((int)(word >> 10) & (0x7));
        this.SizeType = (SpraType)((int)(word >> 13) & (0x7));
    }

    /// <summary>
    /// Reverses Unpack, so 0x4A43 round-trips, but only while Operand fits in 9 bits and each enum
    /// value fits in 3.
    /// </summary>
    public int Pack()
    {
        int word = (int)this.SizeType << 13 | (int)this.Group << 10;
        word |= this.IsSpecial ? 0x1 << 9 : 0;
        return word | this.Operand;
    }

    internal static SprmEntry CreateRaw(SprmEnum sprm, byte[] value)
    {
        SprmEntry prl = new SprmEntry();
        prl.SetDescriptor(new SprmDescriptor((int)sprm));
        prl.AssignPayload(value);
        return prl;
    }

    /// <summary>
    /// Only the five listed sprms are limited; sprmCHps 1 becomes 2 and 5000 becomes 3276, while
    /// any other sprm passes through unchanged.
    /// </summary>
    private static int ClampValue(SprmEnum sprm, int value)
    {
        switch (sprm)
        {
            case SprmEnum.sprmCHps:
                value = Math.Min(3276, Math.Max(2, value));
                break;
            case SprmEnum.sprmPDxaAbs:
            case SprmEnum.sprmPDyaAbs:
                value = Math.Min(31681, Math.Max(-31679, value));
                break;
            case SprmEnum.sprmPDyaBefore:
            case SprmEnum.sprmPDyaAfter:
                value = Math.Min(31680, Math.Max(0, value));
                break;
        }
        return value;
    }

    /// <summary>
    /// Every clamp range fits in a short, so casting the clamped result back cannot overflow.
    /// </summary>
    internal static SprmEntry CreateShort(SprmEnum sprm, short value)
    {
        value = (short)SprmDescriptor.ClampValue(sprm, value);
        SprmEntry prl = new SprmEntry();
        prl.SetDescriptor(new SprmDescriptor((int)sprm));
        prl.AssignPayload(BinaryFieldIO.GetBytes(value));
        return prl;
    }

    /// <summary>
    /// The clamped integer is converted to float before encoding, so the payload holds it as a
    /// float.
    /// </summary>
    internal static SprmEntry CreateInt(SprmEnum sprm, int value)
    {
        value = SprmDescriptor.ClampValue(sprm, value);
        SprmEntry prl = new SprmEntry();
        prl.SetDescriptor(new SprmDescriptor((int)sprm));
        prl.AssignPayload(BinaryFieldIO.GetBytes((float)value));
        return prl;
    }

    #endregion
}
