/// <summary>
/// Groups four font table objects, each created once in the constructor. The read-only properties
/// return those same instances on every call, so all callers share and change the same objects
/// rather than getting copies.
/// </summary>
internal class FontTableSet
{
    private FilterOptions primaryTable;
    private SpanInfo nameTable;
    private IdHolder index;
    private IndexTable glyphTable;

    public FontTableSet(bool flag)
    {
        primaryTable = new FilterOptions();
        nameTable = new SpanInfo();
        index = new IdHolder();
        glyphTable = new IndexTable();
    }

    public FilterOptions PrimaryTable
    {
        get
        {
            return primaryTable;
        }
    }

    public SpanInfo NameTable
    {
        get
        {
            return nameTable;
        }
    }

    public IdHolder Index
    {
        get
        {
            return index;
        }
    }

    public IndexTable GlyphTable
    {
        get
        {
            return glyphTable;
        }
    }
}
