/// <summary>
/// Fills a 256-entry byte table in ReadTable and answers Lookup by character code; ReadTable must
/// run first, and codes above 255 return 0.
/// </summary>
class CharMap : FontTableBase
{
    #region Members  
    private byte[] charWidths;

    #endregion

    #region Constructor
    public CharMap(ushort firstId, ushort secondId)
        : base(firstId, secondId)
    {
    }
    #endregion

    internal override void ReadTable(TableReader reader)
    {
        reader.hvw();
        reader.hvw();

        charWidths = new byte[256];
        for (int i = 0; i < charWidths.Length; i++)
        {
            // Each value from hvv is cast to byte, so only its low 8 bits are kept.
            charWidths[i] = (byte)reader.hvv();
        }

        base.hwb(reader);
    }

    public override int Lookup(char character)
    {
        if (character < 0 || character > 255)
        {
            return 0;
        }
        return charWidths[character];
    }
}
