/// <summary>
/// Keeps an ordered list of ColorEntry items for an owning FillStyle, and each entry is created
/// with this collection as its parent. Both AddStyle overloads set a position, a color and a
/// transparency. One reuses the baef color of a CellsColor, and the other wraps a
/// System.Drawing.Color's ARGB value in a new ColorSpec with mode 2. Add, Insert and the indexer
/// work on InnerList, so CollectionBase's On* hooks do not run. CopyFrom clears the list and fills
/// it with fresh copies parented to this collection.
/// </summary>
internal class StyleCollection3 : System.Collections.CollectionBase
{
    private FillStyle owner;
    [System.Runtime.CompilerServices.SpecialName]
    internal FillStyle Owner()
    {
        return this.owner;
    }
    internal StyleCollection3(FillStyle owner)
    {
        this.owner = owner;
    }
    public void AddStyle(double position, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor color, int transparency)
    {
        ColorEntry entry = new ColorEntry(this);
        entry.SetPosition(position);
        entry.Color = color.baef;
        entry.SetAlpha(transparency);
        this.Add(entry);
    }
    public void AddStyle(double position, System.Drawing.Color color, int transparency)
    {
        ColorEntry entry = new ColorEntry(this);
        entry.SetPosition(position);
        entry.Color = new ColorSpec(true);
        entry.Color.SetMode((ColorMode)2, color.ToArgb());
        entry.SetAlpha(transparency);
        this.Add(entry);
    }
    internal void Add(ColorEntry entry)
    {
        base.InnerList.Add(entry);
    }
    public ColorEntry this[int index]
    {
        get
        {
            return (ColorEntry)base.InnerList[index];
        }
        set
        {
            base.InnerList[index] = value;
        }
    }
    internal void Insert(int index, ColorEntry entry)
    {
        base.InnerList.Insert(index, entry);
    }
    internal void CopyFrom(StyleCollection3 source)
    {
        base.InnerList.Clear();
        for (int i = 0; i < source.Count; i++)
        {
            ColorEntry entry = new ColorEntry(this);
            entry.CopyFrom(source[i]);
            base.InnerList.Add(entry);
        }
    }
}
