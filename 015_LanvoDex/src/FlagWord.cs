/*
 * Packs four boolean flags into the low four bits of a 16-bit word and stores the remaining upper
 * bits as a number. Two reserved bytes follow the word.
 */
using System.IO;

internal partial class FlagWord : SerializableBase
{
    [System.Runtime.CompilerServices.SpecialName]
    public bool IsActive()
    {
        return adce;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetIsActive(bool A_0)
    {
        adce = A_0;
    }

    protected override void SerializeBody(System.IO.BinaryReader A_0)
    {
        ushort ag16BitValue = A_0.ReadUInt16();
        adce = ((ag16BitValue & 1) == 1);
        adcf = ((ag16BitValue & 2) == 2);
        adcg = ((ag16BitValue & 4) == 4);
        adch = ((ag16BitValue & 8) == 8);
        adci = (ushort)(ag16BitValue >> 4);
        // The two reserved bytes are discarded on read and written back as zero.
        A_0.ReadBytes(2);
    }
    protected override void SerializeBody(System.IO.BinaryWriter A_0)
    {
        // For example, adci 2 with the first and third flags set gives 32|1|4 = 37; the ushort
        // cast drops any adci bits shifted past bit 15.
        ushort Value = (ushort)((adci << 4) | (adce ? 1 : 0) | (adcf ? 2 : 0) | (adcg ? 4 : 0) | (adch ? 8 : 0));
        A_0.Write(Value);
        A_0.Write((ushort)0);
    }

    public FlagWord()
    {
    }
}
