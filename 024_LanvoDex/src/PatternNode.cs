/// <summary>
/// Abstract node in a tree that scans a shared byte buffer for nested patterns. FindMatch walks
/// forward from a start index: at each position it tries the suffixes of each active child in
/// order, hands control to the first child that matches, and then resumes after that child's end,
/// until one of this node's own prefixes matches or the buffer's end is reached. SetChildren makes
/// this node the owner of its children, so a child reports to this node's Visit when its FindMatch
/// ends. Nodes that are also Cursor objects count loop steps, and they can take a limit from a
/// parent that holds history; that limit gates when a prefix is accepted.
/// </summary>
internal abstract class PatternNode : IObjectVisitor
{
    protected int startIndex;

    protected byte[] data;

    private PatternNode[] children;

    protected byte[][] prefixes;

    protected byte[][] suffixes;

    private bool isActive;

    private bool isLocked;

    private PatternNode parent;

    private bool isTerminal;

    private bool isFinal;

    private IObjectVisitor owner;

    private MatchContext context;

    public PatternNode(PatternNode parent, byte[] data)
    {
        this.data = data;
        // Starts as an empty array so the child loop in FindMatch runs zero times before
        // SetChildren is called.
        this.children = new PatternNode[0];
        this.isActive = true;
        this.isFinal = false;
        this.isLocked = false;
        this.isTerminal = false;
        this.parent = parent;
    }

    public PatternNode GetParent()
    {
        return this.parent;
    }

    public byte[][] GetSuffixes()
    {
        return this.suffixes;
    }

    public byte[][] GetPrefixes()
    {
        return this.prefixes;
    }

    public PatternNode[] GetChildren()
    {
        return this.children;
    }

    public void SetChildren(PatternNode[] value)
    {
        // The old children are released before the new ones are owned, so a replaced child no
        // longer notifies this node.
        this.DetachChildren();
        this.children = value;
        this.AttachChildren();
    }

    public bool GetIsActive()
    {
        return this.isActive;
    }

    public void SetIsActive(bool value)
    {
        this.isActive = value;
    }

    protected bool GetIsFinal()
    {
        return this.isFinal;
    }

    protected void SetIsFinal(bool value)
    {
        this.isFinal = value;
    }

    public bool GetIsTerminal()
    {
        return this.isTerminal;
    }

    public void SetIsTerminal(bool value)
    {
        this.isTerminal = value;
    }

    protected bool GetIsLocked()
    {
        return this.isLocked;
    }

    protected void SetIsLocked(bool value)
    {
        this.isLocked = value;
    }

    public IObjectVisitor GetOwner()
    {
        return this.owner;
    }

    public void SetOwner(IObjectVisitor value)
    {
        this.owner = value;
    }

    public MatchContext GetContext()
    {
        return this.context;
    }

    public void SetContext(MatchContext value)
    {
        this.context = value;
    }

    public virtual void FindMatch(int index, out int endIndex)
    {
        this.ResetState();
        this.RestoreCursor();
        this.startIndex = index;
        int num = index;
        // A terminal node whose prefix already matches at the start index ends right there, with
        // endIndex taken from FindPrefix, and never tries its children.
        if (!this.GetIsTerminal() || this.FindPrefix(index, out endIndex) == null)
        {
            while (true)
            {
                this.AdvanceCursor(num);
                PatternNode matched = null;
                PatternNode[] array = this.GetChildren();
                for (int i = 0; i < array.Length; i++)
                {
                    PatternNode child = array[i];
                    if (child.GetIsActive())
                    {
                        byte[] suffix;
                        int next;
                        if (child.TryMatchSuffix(num, out suffix, out next))
                        {
                            matched = child;
                            // The child starts just past the matched suffix and writes its end
                            // back into num, so this node resumes scanning where the child
                            // stopped.
                            matched.FindMatch(next, out num);
                            break;
                        }
                    }
                }
                // An unlocked child whose two-byte prefix matched at 5 returns 6, the prefix's
                // last byte, and the increment makes the scan resume at 7. A locked child returns
                // 5, so this node rescans that byte.
                if (matched == null || !matched.GetIsLocked())
                {
                    num++;
                }
                // The scan stops at data.Length - 1, so the last byte is never tried as a scan
                // position.
                if (this.FindPrefix(num, out endIndex) != null || num >= this.data.Length - 1)
                {
                    break;
                }
            }
        }
        // If no prefix closed the scan, the position where it ran out of data becomes the end.
        if (endIndex == -1 && num >= this.data.Length - 1)
        {
            endIndex = num;
        }
        this.NotifyOwnerChanged();
        // Resetting again clears the final flag and cursor counters, so they do not carry into the
        // next FindMatch call.
        this.ResetState();
    }

    public virtual void ResetState()
    {
        this.SetIsFinal(false);
        Cursor cursor = this as Cursor;
        if (cursor != null)
        {
            cursor.SetPosition(0);
            // With the limit at int.MinValue, position >= limit always holds, so a prefix is
            // accepted until a limit is restored.
            cursor.SetLimit(int.MinValue);
        }
    }

    /// <summary>
    /// Suffixes are tried in array order and the first match wins. For example, a three-byte suffix
    /// found at index 4 gives nextIndex 7.
    /// </summary>
    protected virtual bool TryMatchSuffix(int index, out byte[] suffix, out int nextIndex)
    {
        suffix = null;
        nextIndex = -1;
        byte[][] array = this.GetSuffixes();
        for (int i = 0; i < array.Length; i++)
        {
            byte[] array2 = array[i];
            if (ByteArrayUtil.MatchesAt(this.data, index, array2))
            {
                nextIndex = index + array2.Length;
                suffix = array2;
                return true;
            }
        }
        return false;
    }

    protected virtual byte[] FindPrefix(int index, out int endIndex)
    {
        byte[][] array = this.GetPrefixes();
        for (int i = 0; i < array.Length; i++)
        {
            byte[] array2 = array[i];
            // When the final flag is set, any call with at least one prefix ends the scan at index
            // and returns an empty array. With no prefixes, the flag has no effect.
            if (this.GetIsFinal())
            {
                endIndex = index;
                return new byte[0];
            }
            if (ByteArrayUtil.MatchesAt(this.data, index, array2))
            {
                Cursor cursor = this as Cursor;
                // A cursor node accepts a prefix only after its position has reached its limit.
                if (cursor == null || cursor.GetPosition() >= cursor.GetLimit())
                {
                    if (this.GetIsLocked())
                    {
                        endIndex = index;
                    }
                    else
                    {
                        endIndex = index + array2.Length - 1;
                    }
                    return array2;
                }
            }
        }
        endIndex = -1;
        return null;
    }

    protected virtual void RestoreCursor()
    {
        Cursor cursor = this as Cursor;
        if (cursor != null)
        {
            IHistoryHolder holder = this.GetParent() as IHistoryHolder;
            if (holder != null && holder.History().Count > 0)
            {
                // The top history entry is popped even when it is not a double. Only a double
                // changes the limit, and it is cast to int.
                object value = holder.History().Pop();
                if (value is double)
                {
                    cursor.SetLimit((int)(double)value);
                }
            }
        }
        if (this.GetContext() != null)
        {
            this.GetContext().Visit(this);
        }
    }

    protected virtual void NotifyOwnerChanged()
    {
        if (this.GetOwner() != null)
        {
            this.GetOwner().Visit(this);
        }
    }

    protected virtual void AdvanceCursor(int index)
    {
        Cursor cursor = this as Cursor;
        if (cursor != null)
        {
            // The position counts loop steps, not bytes; the index argument is not used.
            cursor.SetPosition(cursor.GetPosition() + 1);
        }
    }

    private void AttachChildren()
    {
        PatternNode[] array = this.children;
        for (int i = 0; i < array.Length; i++)
        {
            PatternNode child = array[i];
            child.SetOwner(this);
        }
    }

    private void DetachChildren()
    {
        if (this.children == null || this.children.Length <= 0)
        {
            return;
        }
        PatternNode[] array = this.children;
        for (int i = 0; i < array.Length; i++)
        {
            PatternNode child = array[i];
            child.SetOwner(null);
        }
    }

    /// <summary>
    /// The base node ignores notifications from children and from the context. The method is
    /// virtual, so a derived node can override it.
    /// </summary>
    public virtual void Visit(object value)
    {
    }
}
