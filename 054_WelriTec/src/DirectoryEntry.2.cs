/// <summary>
/// Mutable value type that holds an index, a size, and left and right sibling indexes, where -1
/// means no sibling. The constructor and every setter set the modified flag, and nothing here
/// clears it, so each entry built through the constructor reports IsModified as true. A default
/// instance has siblings 0 and the flag false. Because this is a struct, setting a property on a
/// copy leaves the original unchanged.
/// </summary>
internal struct DirectoryEntry
{
    private int index;
    private int size;
    private int leftSibling;
    private int rightSibling;
    private bool isModified;

    public DirectoryEntry(int index, int size)
    {
        this.index = index;
        this.size = size;
        this.leftSibling = -1;
        this.rightSibling = -1;
        this.isModified = true;
    }

    public int Index
    {
        get { return index; }
        set { index = value; isModified = true; }
    }

    public int LeftSibling
    {
        get { return leftSibling; }
        set { leftSibling = value; isModified = true; }
    }

    public int RightSibling
    {
        get { return rightSibling; }
        set { rightSibling = value; isModified = true; }
    }

    public int Size
    {
        get { return size; }
        set { size = value; isModified = true; }
    }

    public bool IsModified
    {
        get { return isModified; }
    }
}
