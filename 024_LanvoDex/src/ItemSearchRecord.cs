internal partial class ItemSearchRecord : RecordBase
{
    internal RecordTable Primary
    {
        get
        {
            return this.primary;
        }
    }
    internal SecondaryRecord2 Secondary
    {
        get
        {
            return this.secondary;
        }
    }
    /// <summary>
    /// Primary is read before Secondary and written in the same order.
    /// </summary>
    protected override void Read(System.IO.BinaryReader reader)
    {
        this.primary.__n5feceb66ffc86f38d952786c(reader);
        this.secondary.__n5feceb66ffc86f38d952786c(reader);
    }
    protected override void Write(System.IO.BinaryWriter writer)
    {
        this.primary.__n06de973bb45531d52cdbd483(writer);
        this.secondary.__n06de973bb45531d52cdbd483(writer);
    }
    /// <summary>
    /// Searches the contents list that secondary.apxw() yields, starting at index 1 so index 0 is
    /// never checked, and returns the first match or null, also null when contents is null. Entries
    /// that are not RecordReader2 or have no child are skipped. A ContainerRecord2 child matches
    /// when Objects.ailg() equals key and is itself returned; a HeaderRecord3 child matches through
    /// the ContainerRecord2 at its index 0, and then the group is returned, not the container.
    /// </summary>
    public object FindByKey(int key)
    {
        HeaderRecord3 contents;
        RecordReader2 entry;
        ContainerRecord2 container;
        HeaderRecord3 group;
        contents = this.secondary.apxw().contents;
        if (contents == null)
        {
            return null;
        }
        for (int i = 0x1; i < contents.nzt().Count; i++)
        {
            entry = contents.nzt()[i] as RecordReader2;
            if ((entry == null) || (entry.get_Child() == null))
            {
                continue;
            }
            container = entry.get_Child() as ContainerRecord2;
            if (container != null)
            {
                if (container.Objects.ailg() == key)
                {
                    return container;
                }
                continue;
            }
            group = entry.get_Child() as HeaderRecord3;
            if (group == null)
            {
                continue;
            }
            container = group.nzt()[0x0] as ContainerRecord2;
            if ((container != null) && (container.Objects.ailg() == key))
            {
                return group;
            }
        }
        return null;
    }
    public ItemSearchRecord()
    {
        this.primary = new RecordTable();
        this.secondary = new SecondaryRecord2();
    }
}
