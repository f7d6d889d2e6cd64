/// <summary>
/// Keeps an ordered list of sheet shapes for one workbook. Shapes are added by appending or by
/// creation, found by position or by name, and deep-copied from another list into this workbook.
/// The index each append method returns is the shape's position in the list.
/// </summary>
internal class SheetItemList
{
    private Workbook2 workbook;

    private System.Collections.ArrayList items;

    internal SheetItemList(Workbook2 workbook)
    {
        items = new System.Collections.ArrayList();
        this.workbook = workbook;
    }

    /// <summary>
    /// Returns a shape set up from the workbook's settings but does not add it to the list; the
    /// address is cast to int when it is stored with value.
    /// </summary>
    public SheetShape CreateSheet(CellAddress address, double value)
    {
        SheetShape shape = new SheetShape(workbook);
        shape.ChildShapes().vgh(workbook.rfn().vgm(), workbook.rfn().vhi());
        shape.ChildShapes().vgo(workbook.rfn().vhb());
        shape.ChildShapes().vfs.fnq(workbook.rfn().vfs);
        shape.SetChangeFlag((NodeFlag)16);
        shape.Placement((AlignmentCode)1);
        shape.SetChangeFlag((NodeFlag)34);
        shape.amfi.fnp((ColorMode)4, (int)address);
        shape.amfi.fnq(value);
        return shape;
    }

    public SheetShape CreateSheetFromSource(SourceRange2 source)
    {
        return AuxiliaryResolver.auxa(source, workbook);
    }

    public int AppendNew()
    {
        // Returns the position the new shape takes, e.g. 3 when three items were already present;
        // the increment and the later subtraction cancel out.
        int num = items.Count;
        SheetShape shape = new SheetShape(workbook);
        shape.Attach(workbook, 15);
        items.Add(shape);
        num++;
        return num - 1;
    }

    internal int Append(SheetShape shape)
    {
        items.Add(shape);
        return items.Count - 1;
    }

    public SheetShape this[int index] => (SheetShape)items[index];

    public SheetShape this[string name]
    {
        get
        {
            // A linear scan that returns the first shape whose name matches exactly, or null if
            // none does; with duplicate names the lowest index wins.
            for (int i = 0; i < GetCount(); i++)
            {
                SheetShape shape = this[i];
                if (shape.Name() == name)
                {
                    return shape;
                }
            }
            return null;
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int GetCount()
    {
        return items.Count;
    }

    internal void AddItem(SheetShape shape)
    {
        items.Add(shape);
    }

    internal void Clear()
    {
        items.Clear();
    }

    internal void CopyFrom(SheetItemList source)
    {
        // Appends copies without clearing first, so existing items remain; each copy is built
        // against this list's workbook rather than the source's.
        for (int i = 0; i < source.items.Count; i++)
        {
            SheetShape original = (SheetShape)source.items[i];
            SheetShape copy = new SheetShape(workbook);
            copy.CopyFrom(original);
            // The name is applied only when the original has one, so a null name leaves the copy
            // with whatever CopyFrom gave it.
            if (original.Name() != null)
            {
                copy.RawName(original.Name());
            }
            items.Add(copy);
        }
    }
}
