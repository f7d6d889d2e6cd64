/// <summary>
/// Read-only record of a platform id, encoding id and language id with an offset, all fixed by the
/// constructor. The offset is a long, so it can hold values beyond the int range the ids use.
/// </summary>
internal class NameRecord2
{
    private readonly int encodingId;
    private readonly int languageId;
    private readonly int platformId;
    private readonly long offset;

    public NameRecord2(int platformId, int encodingId, int languageId, long offset)
    {
        this.platformId = platformId;
        this.encodingId = encodingId;
        this.languageId = languageId;
        this.offset = offset;
    }

    public int PlatformId
    {
        get
        {
            return this.platformId;
        }
    }

    public int EncodingId
    {
        get
        {
            return this.encodingId;
        }
    }

    public int LanguageId
    {
        get
        {
            return this.languageId;
        }
    }

    public long Offset
    {
        get
        {
            return this.offset;
        }
    }
}
