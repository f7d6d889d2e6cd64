/*
 * Scans a shared byte array recursively. A node's Locate walks forward from an offset and hands
 * control to the first enabled child whose start marker matches. It resumes where that child ended
 * and stops at one of its own end markers or at the end of the data. SetChildren makes this node
 * the owner of each child, so a child's finish reaches this node's OnNotify; an optional listener
 * is told when scanning begins. Nodes that also implement ICharStringHost count their scan steps
 * against a number popped from a ContainerNode parent, and hold back end-marker matches until that
 * count is reached.
 */
using System;

internal abstract class PatternNode : IByteWriter
{
    /// <summary>
    /// Set only through SetChildren, so each entry's owner points back at this node.
    /// </summary>
    private PatternNode[] m_children;
    /// <summary>
    /// Assigned by subclasses; ExtractSegment tries these in order, and the first one matching at
    /// the scan index ends this node.
    /// </summary>
    protected byte[][] EndMarkers;
    /// <summary>
    /// Assigned by subclasses; a parent tests these through FindMatch to decide whether to hand
    /// scanning to this node.
    /// </summary>
    protected byte[][] StartMarkers;
    protected int Position;
    protected byte[] Data;
    private bool m_enabled;
    private bool m_complete;
    private PatternNode m_parent;
    private bool m_finished;
    private bool m_resolved;
    private IByteWriter m_owner;
    private IByteWriter m_listener;

    public PatternNode(PatternNode parent, byte[] data)
    {
        Data = data;
        m_children = new PatternNode[0];
        m_enabled = true;
        m_resolved = false;
        m_complete = false;
        m_finished = false;
        m_parent = parent;
    }

    public PatternNode GetParent()
    {
        return m_parent;
    }

    public byte[][] GetStartMarkers()
    {
        return StartMarkers;
    }

    public byte[][] GetEndMarkers()
    {
        return EndMarkers;
    }

    public PatternNode[] GetChildren()
    {
        return m_children;
    }

    /// <summary>
    /// Old children lose their owner before the new array is attached, so a node dropped from the
    /// list no longer reports here.
    /// </summary>
    public void SetChildren(PatternNode[] value)
    {
        DetachChildren();
        m_children = value;
        AttachChildren();
    }

    public bool GetEnabled()
    {
        return m_enabled;
    }

    public void SetEnabled(bool value)
    {
        m_enabled = value;
    }

    protected bool GetResolved()
    {
        return m_resolved;
    }

    protected void SetResolved(bool value)
    {
        m_resolved = value;
    }

    public bool GetFinished()
    {
        return m_finished;
    }

    public void SetFinished(bool value)
    {
        m_finished = value;
    }

    protected bool GetComplete()
    {
        return m_complete;
    }

    protected void SetComplete(bool value)
    {
        m_complete = value;
    }

    public IByteWriter GetOwner()
    {
        return m_owner;
    }

    public void SetOwner(IByteWriter value)
    {
        m_owner = value;
    }

    public IByteWriter GetListener()
    {
        return m_listener;
    }

    public void SetListener(IByteWriter value)
    {
        m_listener = value;
    }

    /// <summary>
    /// The index returned in next is where the caller resumes: the value from ExtractSegment, or
    /// the last index reached when the data ran out without an end marker.
    /// </summary>
    public virtual void Locate(int offset, out int next)
    {
        Reset();
        ProcessContent();
        Position = offset;
        int index = offset;
        next = -1;
        // When finished is set, an end marker right at the start offset ends the node before any
        // byte is visited.
        bool found = GetFinished() && ExtractSegment(offset, out next) != null;
        while (!found)
        {
            AdvancePosition(index);
            PatternNode matched = null;
            PatternNode[] items = GetChildren();
            for (int k = 0; k < items.Length; k++)
            {
                PatternNode item = items[k];
                byte[] marker;
                int start;
                // Only the first enabled child that matches at this index is used; later children
                // are not tried.
                if (item.GetEnabled() && item.FindMatch(index, out marker, out start))
                {
                    matched = item;
                    int end;
                    // The child scans from just past its start marker, and its end index becomes
                    // this node's position.
                    matched.Locate(start, out end);
                    index = end;
                    break;
                }
            }
            // An incomplete child's end index points at the last byte of its end marker, so one
            // step moves past it. A complete child leaves the index on its end marker, so this
            // node also tests that marker. With no match, the step just advances one byte.
            if (matched == null || !matched.GetComplete())
            {
                index++;
            }
            // With no end marker found, the loop still stops once index reaches the last byte of
            // Data.
            found = ExtractSegment(index, out next) != null || index >= Data.Length - 1;
        }
        if (next == -1 && index >= Data.Length - 1)
        {
            next = index;
        }
        // The owner is told before the trailing Reset, so state a subclass built during the scan
        // is still in place inside OnNotify.
        NotifyOwner();
        Reset();
    }

    public virtual void Reset()
    {
        SetResolved(false);
        ICharStringHost host = this as ICharStringHost;
        if (host != null)
        {
            host.ReadCount = 0;
            // Int32.MinValue makes ReadCount < ExpectedCount false, so end markers are not held
            // back until ProcessContent pops a count.
            host.ExpectedCount = Int32.MinValue;
        }
    }

    /// <summary>
    /// Tests start markers in order at offset. On the first match, nextOffset is the byte after it:
    /// a two-byte marker at 5 gives 7.
    /// </summary>
    protected virtual bool FindMatch(int offset, out byte[] matchedKey, out int nextOffset)
    {
        matchedKey = null;
        nextOffset = -1;
        byte[][] markers = GetStartMarkers();
        for (int i = 0; i < markers.Length; i++)
        {
            byte[] b = markers[i];
            if (ByteArrayHelper.MatchesAt(Data, offset, b))
            {
                nextOffset = offset + b.Length;
                matchedKey = b;
                return true;
            }
        }
        return false;
    }

    protected virtual byte[] ExtractSegment(int offset, out int continueIndex)
    {
        byte[][] markers = GetEndMarkers();
        for (int i = 0; i < markers.Length; i++)
        {
            byte[] matchedVal = markers[i];
            // A resolved node ends at once with an empty segment, but only if it has at least one
            // end marker to loop over.
            if (GetResolved())
            {
                continueIndex = offset;
                return new byte[0];
            }
            if (!ByteArrayHelper.MatchesAt(Data, offset, matchedVal))
            {
                continue;
            }
            ICharStringHost host = this as ICharStringHost;
            // For a character-string host, an end marker is skipped until ReadCount reaches
            // ExpectedCount.
            if (host != null && host.ReadCount < host.ExpectedCount)
            {
                continue;
            }
            if (GetComplete())
            {
                continueIndex = offset;
            }
            else
            {
                // A three-byte marker at offset 10 gives 12, its last byte; the caller's one-step
                // increment then lands on 13.
                continueIndex = offset + matchedVal.Length - 1;
            }
            return matchedVal;
        }
        continueIndex = -1;
        return null;
    }

    protected virtual void ProcessContent()
    {
        ICharStringHost host = this as ICharStringHost;
        if (host != null)
        {
            ContainerNode parent = GetParent() as ContainerNode;
            // The top entry is popped whatever its type; only a double sets the expected count,
            // truncated toward zero by the int cast.
            if (parent != null && parent.PendingNames.Count > 0)
            {
                object obj = parent.PendingNames.Pop();
                if (obj is double)
                {
                    host.ExpectedCount = (int)(double)obj;
                }
            }
        }
        if (GetListener() != null)
        {
            // The listener hears about the node when scanning starts; the owner hears through
            // NotifyOwner when it ends.
            GetListener().OnNotify(this);
        }
    }

    protected virtual void NotifyOwner()
    {
        if (GetOwner() != null)
        {
            GetOwner().OnNotify(this);
        }
    }

    protected virtual void AdvancePosition(int offset)
    {
        ICharStringHost host = this as ICharStringHost;
        if (host != null)
        {
            // Runs once per loop step, before child matching. ReadCount therefore counts positions
            // this node visits, not bytes a child consumes.
            host.ReadCount = host.ReadCount + 1;
        }
    }

    private void AttachChildren()
    {
        PatternNode[] kids = m_children;
        for (int i = 0; i < kids.Length; i++)
        {
            PatternNode item = kids[i];
            item.SetOwner(this);
        }
    }

    private void DetachChildren()
    {
        if (m_children == null)
        {
            return;
        }
        PatternNode[] items = m_children;
        for (int i = 0; i < items.Length; i++)
        {
            PatternNode item = items[i];
            item.SetOwner(null);
        }
    }

    /// <summary>
    /// The default ignores notifications; subclasses override it to react when an owned child
    /// finishes.
    /// </summary>
    public virtual void OnNotify(object content)
    {

    }
}
