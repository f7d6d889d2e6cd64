/// <summary>
/// Singly linked list node carrying a FileEntry and the ActionCollection2 it belongs to; both are
/// fixed at construction, and only Next, null until set, can change.
/// </summary>
internal class LinkedNode
{
    private FileEntry _value;
    private ActionCollection2 _owner;
    private LinkedNode _next;

    public LinkedNode(FileEntry value, ActionCollection2 owner)
    {
        _value = value;
        _owner = owner;
    }

    public FileEntry Value
    {
        get
        {
            return _value;
        }
    }

    public ActionCollection2 Owner
    {
        get
        {
            return _owner;
        }
    }

    internal LinkedNode Next
    {
        get
        {
            return _next;
        }
        set
        {
            _next = value;
        }
    }
}
