#nullable disable
using System.IO;

internal interface IRecordParser
{
    /// <summary>
    /// <para>Fix escher records offsets on shape text settings change.</para>
    /// </summary>
    void Parse(BinaryReader reader, int length, int offset);
}
