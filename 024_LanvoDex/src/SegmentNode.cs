/*
 * Scans a byte array for nested segments. A node walks forward from a start offset and hands
 * control to the first open child whose end pattern matches at the current position. It resumes
 * after that child's end and stops when one of its own start patterns matches or the data runs
 * out. SetChildren links each child to its container through an owner reference; a node notifies
 * its handler when a scan begins and its owner when it finishes. Nodes that also implement
 * IIndexPair count scan steps and reject closing matches until the count reaches a limit popped
 * from a parent StackHolder.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing.Imaging;
using Spire.License;
using System.Web;
using System.Security.Cryptography;
using System.ComponentModel;

internal  abstract class SegmentNode : IContainer
{
    private SegmentNode[] children;

    /// <summary>
    /// Tested by ReadSegment; a match here ends this node's own scan.
    /// </summary>
    protected byte[][] StartMarkers;

    /// <summary>
    /// Tested by TryMatchMarker; the parent enters this node when one of these matches.
    /// </summary>
    protected byte[][] EndMarkers;

    protected int Position;

    protected byte[] Data;

    private bool isOpen;

    /// <summary>
    /// When set, a closing match ends on the marker's first byte and the parent does not step past
    /// it, so the parent sees that marker again.
    /// </summary>
    private bool isTerminated;

    private SegmentNode parent;

    /// <summary>
    /// When set, FindMarker returns at once if a closing pattern already matches at the start
    /// offset.
    /// </summary>
    private bool isSkipped;

    /// <summary>
    /// While set, ReadSegment reports an end at the offset it was given, provided at least one
    /// start pattern exists.
    /// </summary>
    private bool isSealed;

    private IContainer owner;

    private IVisitor handler;


    public SegmentNode(SegmentNode parent,byte[] data)
    {
        this.Data = data;
        this.children = new SegmentNode[0];
        this.isOpen = true;
        this.isSealed = false;
        this.isTerminated = false;
        this.isSkipped = false;
        this.parent = parent;
    }
	[System.Runtime.CompilerServices.SpecialName]
    public SegmentNode Parent(   )
    {
        return this.parent;
    }
	[System.Runtime.CompilerServices.SpecialName]
    public byte[][] EndPatterns(   )
    {
        return this.EndMarkers;
    }
	[System.Runtime.CompilerServices.SpecialName]
    public byte[][] StartPatterns(   )
    {
        return this.StartMarkers;
    }
	[System.Runtime.CompilerServices.SpecialName]
    public SegmentNode[] Children(   )
    {
        return this.children;
    }
	[System.Runtime.CompilerServices.SpecialName]
    public void SetChildren(	SegmentNode[] value)
    {
        this.DetachChildren();
        this.children = value;
        this.AttachChildren();
    }
	[System.Runtime.CompilerServices.SpecialName]
    public bool IsOpen(   )
    {
        return this.isOpen;
    }
	[System.Runtime.CompilerServices.SpecialName]
    public void SetOpen(	bool value)
    {
        this.isOpen = value;
    }
	[System.Runtime.CompilerServices.SpecialName]
    protected bool IsSealed(   )
    {
        return this.isSealed;
    }
	[System.Runtime.CompilerServices.SpecialName]
    protected void SetSealed(	bool value)
    {
        this.isSealed = value;
    }
	[System.Runtime.CompilerServices.SpecialName]
    public bool IsSkipped(   )
    {
        return this.isSkipped;
    }
	[System.Runtime.CompilerServices.SpecialName]
    public void SetSkipped(	bool value)
    {
        this.isSkipped = value;
    }
	[System.Runtime.CompilerServices.SpecialName]
    protected bool IsTerminated(   )
    {
        return this.isTerminated;
    }
	[System.Runtime.CompilerServices.SpecialName]
    protected void SetTerminated(	bool value)
    {
        this.isTerminated = value;
    }
	[System.Runtime.CompilerServices.SpecialName]
    public IContainer Owner(   )
    {
        return this.owner;
    }
	[System.Runtime.CompilerServices.SpecialName]
    public void SetOwner(	IContainer value)
    {
        this.owner = value;
    }
	[System.Runtime.CompilerServices.SpecialName]
    public IVisitor Handler(   )
    {
        return this.handler;
    }
	[System.Runtime.CompilerServices.SpecialName]
    public void SetHandler(	IVisitor value)
    {
        this.handler = value;
    }
    /// <summary>
    /// end is the last byte of the closing marker, or -1 if none was found before the data ran out.
    /// For example, with 10 bytes, no children and no match, position climbs from 0 to 9, the loop
    /// stops and end becomes 9.
    /// </summary>
    public virtual void FindMarker(	int start,out int end)
    {
        SegmentNode matched;
        SegmentNode child;
        SegmentNode[] nodes;
        int index;
        int position;
        int next;
        int childEnd;
        byte[] pattern;

        this.InitializeState();
        this.ProcessStack();
        this.Position = start;
        position = start;

        if ( !this.IsSkipped(  ) || this.ReadSegment(start,out end) == null )
        {
            while ( true )
            {
                this.Advance(position);
                matched = null;
                nodes = this.Children(  );
                for ( index = 0;index < nodes.Length;index++ )
                {
                    child = nodes[index];
                    // Only the first matching open child in array order is entered during one
                    // step.
                    if ( child.IsOpen(  ) && child.TryMatchMarker(position,out pattern,out next) )
                    {
                        matched = child;
                        // Recursion continues the scan at the child's end, so the nested bytes are
                        // never examined by this node.
                        matched.FindMarker(next,out childEnd);
                        position = childEnd;
                        break;
                    }
                }

                // A terminated child left its marker unconsumed, so position stays on it.
                if ( matched == null || !matched.IsTerminated(  ) )
                {
                    position++;
                }

                if ( this.ReadSegment(position,out end) != null )
                    break;

                if ( position >= (this.Data.Length - 1) )
                    break;
            }
        }

        // Reaching the data's end without a closing marker counts as closing there.
        if ( end == -1 && position >= (this.Data.Length - 1) )
        {
            end = position;
        }

        // Resetting again afterwards clears the step count and the popped limit, so the node can
        // be scanned again.
        this.Finish();
        this.InitializeState();
    }

    public virtual void InitializeState(   )
    {
        IIndexPair pair;

        this.SetSealed(false);
        pair = this as IIndexPair;

        if ( pair != null )
        {
            // First at int.MinValue lets every closing match through until ProcessStack supplies a
            // limit.
            pair.SetSecond( 0 );
            pair.SetFirst( int.MinValue );
        }
    }

    /// <summary>
    /// Returns the first end pattern in array order found at offset. For example, offset 4 with a
    /// 3-byte pattern gives next 7.
    /// </summary>
    protected virtual bool TryMatchMarker(	int offset,out byte[] marker,out int next)
    {
        byte[] pattern;
        byte[][] patterns;
        int index;

        marker = null;
        next = -1;
        patterns = this.EndPatterns(  );

        for ( index = 0;index < patterns.Length;index++ )
        {
            pattern = patterns[index];
            if ( ByteMatcher.Matches(this.Data,offset,pattern) )
            {
                next = offset + pattern.Length;
                marker = pattern;
                return true;
            }
        }

        return false;
    }
    /// <summary>
    /// For example, offset 5 and a 2-byte pattern give end 6, or end 5 when terminated.
    /// </summary>
    protected virtual byte[] ReadSegment(	int offset,out int end)
    {
        byte[] pattern;
        IIndexPair pair;
        byte[][] patterns;
        int index;

        patterns = this.StartPatterns(  );

        for ( index = 0;index < patterns.Length;index++ )
        {
            pattern = patterns[index];

            if ( this.IsSealed(  ) )
            {
                end = offset;
                return new byte[0];
            }

            if ( !ByteMatcher.Matches(this.Data,offset,pattern) )
                continue;

            pair = this as IIndexPair;
            // The closing match is refused while the step count is below the limit. For example,
            // with First 3 it is refused until the third Advance.
            if ( pair != null && pair.Second(  ) < pair.First(  ) )
                continue;

            if ( this.IsTerminated(  ) )
            {
                end = offset;
            }
            else
            {
                end = offset + pattern.Length - 1;
            }

            return pattern;
        }

        end = -1;
        return null;
    }
    /// <summary>
    /// A non-double value is still popped but then discarded, leaving First unchanged.
    /// </summary>
    protected virtual void ProcessStack(   )
    {
        IIndexPair pair;
        StackHolder holder;
        object value;

        pair = this as IIndexPair;

        if ( pair != null )
        {
            holder = this.Parent(  ) as StackHolder;

            if ( holder != null && holder.Stack(  ).Count > 0 )
            {
                value = holder.Stack(  ).Pop(  );

                if ( value is double )
                {
                    pair.SetFirst( (int)(double)value );
                }
            }
        }

        if ( this.Handler(  ) != null )
        {
            this.Handler(  ).Notify(this);
        }
    }

    /// <summary>
    /// The owner is the container that attached this node through SetChildren.
    /// </summary>
    protected virtual void Finish(   )
    {
        if ( this.Owner(  ) != null )
        {
            this.Owner(  ).Notify(this);
        }
    }
    protected virtual void Advance(	int offset)
    {
        IIndexPair pair;

        pair = this as IIndexPair;

        if ( pair != null )
        {
            pair.SetSecond( pair.Second(  ) + 1 );
        }
    }

    private void AttachChildren(	)
    {
        SegmentNode[] nodes;
        int index;

        nodes = this.children;

        for ( index = 0;index < nodes.Length;index++ )
        {
            nodes[index].SetOwner((IContainer)this);
        }
    }

    private void DetachChildren(	)
    {
        SegmentNode[] nodes;
        int index;

        // The null check covers a value of null passed to SetChildren earlier.
        if ( this.children == null || this.children.Length <= 0 )
            return;

        nodes = this.children;

        for ( index = 0;index < nodes.Length;index++ )
        {
            nodes[index].SetOwner((IContainer)null);
        }
    }

    /// <summary>
    /// The base node ignores child notifications.
    /// </summary>
    public virtual void Notify(	object item)
    {
    }
}
