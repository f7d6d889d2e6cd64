// Written from its callers (CharacterFormatWriter.2, SectionPropertyHandler.2 through PropertyCodecBase.Writer): the
// sprm writer's forms for the codes named SprmOpcode; a Prl is the two-byte sprm followed by its operand ([MS-DOC] 2.2.5.1).
internal partial class SprmWriter
{
    internal void WriteSprm(SprmOpcode code)
    {
        Write((ushort)code);
    }

    internal void WriteSprm(SprmOpcode code, int value)
    {
        WriteSprmByte(code, value);
    }

    internal void WriteSprmByte(SprmOpcode code, int value)
    {
        WriteSprm(code);
        Write((byte)value);
    }

    internal void WriteSprmShort(SprmOpcode code, int value)
    {
        WriteSprm(code);
        Write((short)value);
    }

    internal void WriteSprmInt(SprmOpcode code, int value)
    {
        WriteSprm(code);
        Write(value);
    }
}
