// The /ToUnicode CMap of a font as 062 PDFFontEncoding keeps it (ToUnicodeCMapEncoding): code to Unicode through
// glyphTable. Written from its callers (construction from the parsed CMap, glyphTable.GetUnicode).
internal class ToUnicodeCMap
{
    internal readonly CMap glyphTable;

    internal ToUnicodeCMap(CMap cmap)
    {
        glyphTable = cmap;
    }
}
