/*
 * Gives a value-type handle onto one entry of a NodeTable: every accessor reads or writes
 * Store.Nodes[index], so copies of a cursor address the same node. Index 0 stands for no node, so
 * Parent returns Empty when the stored parent is 0, and Empty is the default cursor with a null
 * Store. A parent's children form a circular list through Link, where the parent's FirstChild
 * field holds the ring's tail and the tail's Link holds the head. Lookup and AssignValue send keys
 * 1 to 16 to the packed SlotFlags and keep all other keys in a ValueEntry array sorted by key.
 */
using System;
using System.Runtime.CompilerServices;

internal struct TreeCursor
{
    internal NodeTable Store;

    private int index;

    internal static readonly TreeCursor Empty;

    internal TreeCursor(NodeTable store, int index)
    {
        this.Store = store;
        this.index = index;
    }

    [SpecialName]
    internal int Index()
    {
        return this.index;
    }

    [SpecialName]
    internal bool IsRoot()
    {
        return this.index == 0;
    }

    [SpecialName]
    internal bool IsCollapsed()
    {
        // Returns true while the Closed flag is clear. Collapse sets that flag, so after Collapse
        // this returns false.
        return (this.Store.Nodes[this.index].Options & NodeTable.NodeFlags.Closed) == 0;
    }

    [SpecialName]
    internal bool IsVisible()
    {
        return (this.Store.Nodes[this.index].Options & NodeTable.NodeFlags.Open) != 0;
    }

    [SpecialName]
    internal bool IsEnabled()
    {
        return (this.Store.Nodes[this.index].Options & NodeTable.NodeFlags.Dirty) != 0;
    }

    [SpecialName]
    internal bool IsSelectable()
    {
        return (this.Store.Nodes[this.index].Options & NodeTable.NodeFlags.Visible) != 0;
    }

    [SpecialName]
    internal CalendarType Kind()
    {
        return this.Store.Nodes[this.index].Type;
    }

    [SpecialName]
    internal void SetKind(CalendarType kind)
    {
        this.Store.Nodes[this.index].Type = kind;
    }

    [SpecialName]
    internal CalendarType CurrentKind()
    {
        return this.Store.Nodes[this.index].Type;
    }

    [SpecialName]
    internal bool IsSpecialKind()
    {
        return this.Store.Nodes[this.index].Type == CalendarType.Text;
    }

    [SpecialName]
    internal TreeCursor Parent()
    {
        if (this.Store.Nodes[this.index].Parent != 0)
        {
            return new TreeCursor(this.Store, this.Store.Nodes[this.index].Parent);
        }
        return Empty;
    }

    [SpecialName]
    internal bool IsSingleSibling()
    {
        return this.Store.Nodes[this.index].Link == this.index;
    }

    [SpecialName]
    internal TreeCursor PreviousSibling()
    {
        // When called on a parent, this returns the node after the tail, which is the head that
        // NextSibling walks from. Successor relies on that.
        NodeTable.NodeEntry[] nodes = this.Store.Nodes;
        if (nodes[this.index].FirstChild != 0)
        {
            return new TreeCursor(this.Store, nodes[nodes[this.index].FirstChild].Link);
        }
        return Empty;
    }

    [SpecialName]
    internal TreeCursor FirstChild()
    {
        // Returns the node stored in FirstChild, which is the ring's tail and the node most
        // recently added by AddChild.
        NodeTable.NodeEntry[] nodes = this.Store.Nodes;
        if (nodes[this.index].FirstChild != 0)
        {
            return new TreeCursor(this.Store, nodes[this.index].FirstChild);
        }
        return Empty;
    }

    [SpecialName]
    internal TreeCursor NextSibling()
    {
        NodeTable.NodeEntry[] nodes = this.Store.Nodes;
        int parent = nodes[this.index].Parent;
        // Stopping at the parent's FirstChild node ends a walk at the tail instead of looping
        // around the ring.
        if (parent != 0 && this.index != nodes[parent].FirstChild)
        {
            return new TreeCursor(this.Store, nodes[this.index].Link);
        }
        return Empty;
    }

    /// <summary>
    /// Returns the sibling just before this one by walking from the head, and the head itself
    /// yields Empty. Example: for ring A, B, C with C as the tail, calling this on C starts at A
    /// and stops at B.
    /// </summary>
    [SpecialName]
    internal TreeCursor Successor()
    {
        TreeCursor parent = this.Parent();
        TreeCursor cursor = parent.PreviousSibling();
        if (TreeCursor.IsSameAs(this, cursor))
        {
            return Empty;
        }
        while (TreeCursor.IsNotSameAs(cursor.NextSibling(), this))
        {
            cursor = cursor.NextSibling();
        }
        return cursor;
    }

    [SpecialName]
    internal uint Size()
    {
        return this.Store.Nodes[this.index].TextStart;
    }

    [SpecialName]
    internal void SetSize(uint size)
    {
        this.Store.Nodes[this.index].TextStart = size;
    }

    [SpecialName]
    internal uint Offset()
    {
        return this.Store.Nodes[this.index].TextEnd;
    }

    [SpecialName]
    internal void SetOffset(uint offset)
    {
        this.Store.Nodes[this.index].TextEnd = offset;
    }

    [SpecialName]
    internal SlotTable Attribute()
    {
        return this.Store.Nodes[this.index].Table;
    }

    [SpecialName]
    internal void SetAttribute(SlotTable attribute)
    {
        this.Store.Nodes[this.index].Table = attribute;
    }

    [SpecialName]
    internal SlotFlags Flags()
    {
        return this.Store.Nodes[this.index].State;
    }

    [SpecialName]
    internal void SetFlags(SlotFlags flags)
    {
        this.Store.Nodes[this.index].State = flags;
    }

    [SpecialName]
    internal FlagSet Keys()
    {
        return this.Store.Nodes[this.index].Flags;
    }

    [SpecialName]
    internal void SetKeys(FlagSet keys)
    {
        this.Store.Nodes[this.index].Flags = keys;
    }

    [SpecialName]
    internal ValueEntry[] Slots()
    {
        return this.Store.Nodes[this.index].Values;
    }

    [SpecialName]
    internal void SetSlots(ValueEntry[] slots)
    {
        this.Store.Nodes[this.index].Values = slots;
    }

    [SpecialName]
    internal EntryEnumerator2 Children()
    {
        return new EntryEnumerator2(this);
    }

    [SpecialName]
    internal EntryEnumerator Siblings()
    {
        return new EntryEnumerator(this);
    }

    internal Operand Lookup(ushort key)
    {
        NodeTable.NodeEntry[] nodes = this.Store.Nodes;
        // Keys 1 to 16 never touch the value array and are read from the packed State bits.
        if (SlotFlags.IsValidIndex(key))
        {
            return nodes[this.index].State.GetState(key);
        }
        // The array scan runs only when Flags.IsNotSet(key) returns true; otherwise the key reads
        // as Undefined.
        if (!nodes[this.index].Flags.IsNotSet(key))
        {
            return Operand.Undefined;
        }
        ValueEntry[] slots = nodes[this.index].Values;
        for (int i = 0; i < slots.Length; i++)
        {
            ValueEntry entry = slots[i];
            if (entry.GetKey() == key)
            {
                return entry.GetValue();
            }
            // AssignValue keeps Values sorted by ascending key, so reaching a larger key means the
            // key is absent.
            if (entry.GetKey() > key)
            {
                return Operand.Undefined;
            }
        }
        return Operand.Undefined;
    }

    internal void AssignValue(ushort key, Operand value)
    {
        NodeTable.NodeEntry[] nodes = this.Store.Nodes;
        if (SlotFlags.IsValidIndex(key))
        {
            // SetStateValue drops an Undefined value, so the slot keeps its earlier state.
            nodes[this.index].State.SetStateValue(key, value);
            return;
        }
        int i = 0;
        ValueEntry[] slots = nodes[this.index].Values;
        if (slots == null)
        {
            nodes[this.index].Values = new ValueEntry[1];
            nodes[this.index].Values[0].Set(key, value);
            nodes[this.index].Flags.SetBit(key);
            return;
        }
        for (i = 0; i < slots.Length; i++)
        {
            ValueEntry entry = slots[i];
            if (entry.GetKey() == key)
            {
                // An existing key is overwritten in place without resizing the array.
                slots[i].Set(key, value);
                return;
            }
            if (entry.GetKey() > key)
            {
                break;
            }
        }
        // i is now the insertion point. Example: keys 20 and 40 with new key 30 stop at i=1, so 20
        // is copied to position 0, 40 moves to position 2 and 30 fills position 1. A key above all
        // others leaves i at Length, and the second copy moves nothing.
        ValueEntry[] array = new ValueEntry[slots.Length + 1];
        Array.Copy(slots, 0, array, 0, i);
        Array.Copy(slots, i, array, i + 1, slots.Length - i);
        array[i].Set(key, value);
        nodes[this.index].Values = array;
        nodes[this.index].Flags.SetBit(key);
    }

    internal static void AttachChild(NodeTable table, int parent, int child)
    {
        // InsertSibling places the child right after the current FirstChild, and pointing
        // FirstChild at the child then makes it the new tail, so children are appended in call
        // order.
        TreeCursor.InsertSibling(table, parent, child);
        table.Nodes[parent].FirstChild = child;
    }

    internal static void InsertSibling(NodeTable table, int parent, int child)
    {
        NodeTable.NodeEntry[] nodes = table.Nodes;
        if (nodes[parent].FirstChild != 0)
        {
            int num = nodes[parent].FirstChild;
            nodes[child].Link = nodes[num].Link;
            nodes[num].Link = child;
            nodes[child].Parent = parent;
            return;
        }
        // With no existing children the node links to itself, forming a one-node ring.
        nodes[child].Link = child;
        nodes[child].Parent = parent;
    }

    internal void AddChild(TreeCursor child)
    {
        TreeCursor.AttachChild(this.Store, this.index, child.Index());
    }

    internal void AddSibling(TreeCursor child)
    {
        // Unlike AddChild, this leaves FirstChild unchanged, so the node lands after the tail and
        // becomes the head in walk order.
        TreeCursor.InsertSibling(this.Store, this.index, child.Index());
    }

    /// <summary>
    /// Inserts node immediately after this node in the same parent's ring. If this node was the
    /// tail, node becomes the new tail.
    /// </summary>
    internal void Detach(TreeCursor node)
    {
        NodeTable.NodeEntry[] nodes = this.Store.Nodes;
        int other = node.index;
        int parent = nodes[this.index].Parent;
        nodes[other].Parent = parent;
        nodes[other].Link = nodes[this.index].Link;
        nodes[this.index].Link = other;
        if (this.index == nodes[parent].FirstChild)
        {
            nodes[parent].FirstChild = other;
        }
    }

    internal void Remove()
    {
        NodeTable.NodeEntry[] nodes = this.Store.Nodes;
        int parent = nodes[this.index].Parent;
        int next = nodes[this.index].Link;
        // A node whose Link points to itself is the only child, so the parent is left with no
        // children.
        if (this.index == next)
        {
            nodes[parent].FirstChild = 0;
        }
        else
        {
            // Walks the ring from the tail to find the predecessor, so this node must be in that
            // ring for the loop to end.
            int previous = nodes[parent].FirstChild;
            while (nodes[previous].Link != this.index)
            {
                previous = nodes[previous].Link;
            }
            nodes[previous].Link = nodes[this.index].Link;
            // Removing the tail makes its predecessor the new tail, which keeps FirstChild inside
            // the ring.
            if (nodes[parent].FirstChild == this.index)
            {
                nodes[parent].FirstChild = previous;
            }
        }
        nodes[this.index].Parent = 0;
    }

    internal void Collapse()
    {
        this.Store.Nodes[this.index].Options |= NodeTable.NodeFlags.Closed;
    }

    [SpecialName]
    public static bool IsSameAs(TreeCursor left, TreeCursor right)
    {
        // Equality compares the Store reference and the index, so Empty matches only a cursor with
        // a null Store and index 0.
        return object.ReferenceEquals(left.Store, right.Store) && left.index == right.index;
    }

    [SpecialName]
    public static bool IsNotSameAs(TreeCursor left, TreeCursor right)
    {
        return !object.ReferenceEquals(left.Store, right.Store) || left.index != right.index;
    }

    public override bool Equals(object obj)
    {
        return obj is TreeCursor && object.ReferenceEquals(this.Store, ((TreeCursor)obj).Store) && this.index == ((TreeCursor)obj).index;
    }

    public override int GetHashCode()
    {
        // Hashing by index alone stays consistent with Equals, because equal cursors always share
        // an index.
        return this.index;
    }

    static TreeCursor()
    {
        TreeCursor.Empty = default(TreeCursor);
    }
}
