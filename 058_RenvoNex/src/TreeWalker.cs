/*
 * Walks a NodeTable tree depth-first without recursion. It keeps the ancestors of the current node
 * as an explicit stack of Frame values and fires virtual predicates and hooks that subclasses
 * override. A Ready node is tested by ShouldProcessCurrent and then either descended into or
 * passed over. Once its children are done it becomes Suspended, VisitCurrent fires its per-kind
 * hook after those of all its descendants, and it becomes Failed. MoveNext then pops to the parent
 * and pushes the next sibling. Initialize or Start must run first, and the walk ends when the
 * frame at depth zero reaches Failed.
 */
using System;
using System.Text;
abstract class TreeWalker : IDisposable
{
    string label;
    /// <summary>
    /// Frame of the node being worked on, kept outside the stack array, which holds only its
    /// ancestors, so depth is zero while the start node is current.
    /// </summary>
    Frame current;
    NodeTable table;
    /// <summary>
    /// Saved ancestor frames. The array is null until the first Push and again after Dispose.
    /// </summary>
    Frame[] stack;
    int depth;
    /// <summary>
    /// Start node remembered by Start so ResetToRoot can restart from it; this is whatever node was
    /// passed to Start, not necessarily the table's root.
    /// </summary>
    TreeCursor root;
    SearchScope3 context;
    protected TreeWalker()
    {
    }
    /// <summary>
    /// Checked by TryRun before every step; an override returning false stops the loop with the
    /// current frame left as it is, and TryRun then returns false.
    /// </summary>
    internal virtual bool IsActive()
    {
        return true;
    }
    internal virtual bool CanAdvance()
    {
        return false;
    }
    /// <summary>
    /// The base version always throws InvalidOperationException, so only an override supports it.
    /// </summary>
    internal virtual void SetEncoding(Encoding encoding)
    {
        throw new System.InvalidOperationException();
    }
    protected string GetLabel()
    {
        return label;
    }
    protected NodeTable GetDocument()
    {
        return table;
    }
    protected SearchScope3 GetContext()
    {
        return context;
    }
    /// <summary>
    /// Drives the state machine until the walk ends or IsActive turns false, and returns true only
    /// when the walk ended.
    /// </summary>
    public virtual bool TryRun()
    {
        while (IsActive() && current.State != VisitState.Failed)
        {
            if (current.State == VisitState.Ready)
            {
                if (ShouldProcessCurrent())
                {
                    Descend();
                }
                else
                {
                    MoveNext();
                }
            }
            else if (current.State == VisitState.Completed)
            {
                // A Completed node reaches this test only when Descend found no child and
                // IsSpecialKind held; it stays Completed, tested again on each pass, until
                // ShouldEnter allows it to be visited.
                if (CanEnterCurrent())
                {
                    current.State = VisitState.Suspended;
                }
            }
            else
            {
                // A Suspended frame has all its children done, so its per-kind hook fires now,
                // after every descendant's hook.
                VisitCurrent();
                current.State = VisitState.Failed;
                // At depth zero there is no parent, so the Failed state just set ends the loop.
                if (depth != 0)
                {
                    MoveNext();
                }
            }
        }
        return current.State == VisitState.Failed;
    }
    void IDisposable.Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
    /// <summary>
    /// Must run before TryRun or Step, because Push and Pop write flags into the table stored here.
    /// </summary>
    internal virtual void Initialize(NodeTable nodeTable, SearchScope3 scope, string name)
    {
        context = scope;
        label = name;
        table = nodeTable;
        Start(table.GetRoot());
    }
    /// <summary>
    /// Same state machine as TryRun but without the IsActive check, so it runs until the frame at
    /// depth zero is Failed.
    /// </summary>
    internal void Step()
    {
        while (current.State != VisitState.Failed)
        {
            switch (current.State)
            {
                case VisitState.Ready:
                    if (ShouldProcessCurrent())
                    {
                        Descend();
                    }
                    else
                    {
                        MoveNext();
                    }
                    break;
                case VisitState.Completed:
                    if (CanEnterCurrent())
                    {
                        current.State = VisitState.Suspended;
                    }
                    break;
                default:
                    VisitCurrent();
                    current.State = VisitState.Failed;
                    if (depth != 0)
                    {
                        MoveNext();
                    }
                    break;
            }
        }
    }
    internal bool IsAtLeaf()
    {
        return current.Node.IsSelectable();
    }
    /// <summary>
    /// Resets to a single Ready frame with Index and ChildCount zero; the stack array is kept, and
    /// later pushes overwrite its old entries.
    /// </summary>
    internal void Start(TreeCursor node)
    {
        depth = 0;
        current.Node = node;
        current.State = VisitState.Ready;
        current.Index = 0;
        current.ChildCount = 0;
        root = node;
    }
    protected virtual bool ShouldEnter(TreeCursor node, int index)
    {
        return true;
    }
    /// <summary>
    /// After this the table is null and Push writes to it, so Initialize must run again before
    /// another walk.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        current.Node = TreeCursor.Empty;
        stack = null;
        table = null;
    }
    protected virtual void OnNodeEntered(TreeCursor node, int index)
    {
    }
    protected virtual void OnNodeExited(TreeCursor node, int index)
    {
        return;
    }
    protected virtual void OnTextFound(TreeCursor node, int index)
    {
    }
    protected virtual void OnSectionFound(TreeCursor node, int index)
    {
    }
    protected virtual void OnAttributeFound(TreeCursor node, int index)
    {
    }
    protected virtual void OnFragmentFound(TreeCursor node, int index)
    {
        return;
    }
    protected virtual void OnSkipped(TreeCursor node, int index)
    {
    }
    protected virtual void OnPrefixFound(TreeCursor node, int index)
    {
        return;
    }
    protected virtual void OnEntityFound(TreeCursor node, int index)
    {
        return;
    }
    protected virtual void OnGroupFound(TreeCursor node, int index)
    {
        return;
    }
    protected virtual void OnProcessingInstruction(TreeCursor node, int index)
    {
        return;
    }
    protected virtual void OnDeclarationFound(TreeCursor node, int index)
    {
        return;
    }
    protected virtual void OnCommentFound(TreeCursor node, int index)
    {
        return;
    }
    protected virtual void OnWhitespaceFound(TreeCursor node, int index)
    {
        return;
    }
    protected virtual void OnFinished(TreeCursor node, int index)
    {
    }
    protected virtual void OnCdataFound(TreeCursor node, int index)
    {
        return;
    }
    protected virtual void OnDocTypeFound(TreeCursor node, int index)
    {
        return;
    }
    protected virtual void OnErrorFound(TreeCursor node, int index)
    {
    }
    protected virtual void OnLeafFound(TreeCursor node, int index)
    {
    }
    protected virtual void OnDocumentEnd(TreeCursor node, int index)
    {
    }
    protected void ResetToRoot()
    {
        Start(root);
        return;
    }
    protected virtual bool ShouldDescend(TreeCursor node, int index)
    {
        return true;
    }
    protected virtual bool ShouldContinue(TreeCursor node, int index)
    {
        return true;
    }
    /// <summary>
    /// Unlike the other predicates this defaults to false, so DocumentTitle nodes, which
    /// ShouldProcessCurrent routes here, are passed over unless a subclass overrides it.
    /// </summary>
    protected virtual bool ShouldSkip(TreeCursor node, int index)
    {
        return false;
    }
    protected virtual void OnOpenFound(TreeCursor node, int index)
    {
        return;
    }
    protected virtual void OnLeave(TreeCursor node, int index)
    {
        return;
    }
    protected virtual void OnBeforeEnter(TreeCursor node, int index)
    {
        return;
    }
    protected virtual void OnAfterLeave(TreeCursor node, int index)
    {
        return;
    }
    protected virtual void OnValueSet(TreeCursor node, int index)
    {
        return;
    }
    protected virtual bool ShouldVisitDocType(TreeCursor node, int index)
    {
        return true;
    }
    protected virtual bool ShouldVisitElement(TreeCursor node, int index)
    {
        return true;
    }
    protected virtual bool ShouldVisitFragment(TreeCursor node, int index)
    {
        return true;
    }
    protected virtual bool ShouldVisitAttributes(TreeCursor node, int index)
    {
        return true;
    }
    protected virtual bool ShouldVisitText(TreeCursor node, int index)
    {
        return true;
    }
    protected virtual bool ShouldVisitChildren(TreeCursor node, int index)
    {
        return true;
    }
    protected virtual bool ShouldVisitGroup(TreeCursor node, int index)
    {
        return true;
    }
    protected virtual bool ShouldReadName(TreeCursor node, int index)
    {
        return true;
    }
    protected virtual bool ShouldReadPrefix(TreeCursor node, int index)
    {
        return true;
    }
    protected virtual bool ShouldIgnoreNamespace(TreeCursor node, int index)
    {
        return true;
    }
    protected virtual bool ShouldVisitEntities(TreeCursor node, int index)
    {
        return true;
    }
    protected virtual bool ShouldVisitNode(TreeCursor node, int index)
    {
        return true;
    }
    protected virtual bool ShouldVisitComments(TreeCursor node, int index)
    {
        return true;
    }
    protected virtual bool ShouldVisitCdata(TreeCursor node, int index)
    {
        return true;
    }
    protected virtual bool ShouldVisitDeclaration(TreeCursor node, int index)
    {
        return true;
    }
    protected virtual bool ShouldVisitLeaf(TreeCursor node, int index)
    {
        return true;
    }
    protected virtual bool ShouldVisitSection(TreeCursor node, int index)
    {
        return true;
    }
    /// <summary>
    /// Gate for a Completed frame, given its node and its position among its siblings.
    /// </summary>
    bool CanEnterCurrent()
    {
        return ShouldEnter(current.Node, current.Index);
    }
    /// <summary>
    /// Post-order dispatch, reached once for each node whose frame becomes Suspended; a kind not
    /// listed fires no hook, but the node still finishes and the walk moves on.
    /// </summary>
    void VisitCurrent()
    {
        switch (current.Node.CurrentKind())
        {
            case CalendarType.HyperLink:
                OnFragmentFound(current.Node, current.Index);
                return;
            case CalendarType.List:
                OnPrefixFound(current.Node, current.Index);
                return;
            case CalendarType.DocumentTitle:
                OnTextFound(current.Node, current.Index);
                return;
            case CalendarType.Select:
                OnCommentFound(current.Node, current.Index);
                return;
            case CalendarType.Fragment:
                OnAttributeFound(current.Node, current.Index);
                return;
            case CalendarType.Map:
                OnGroupFound(current.Node, current.Index);
                return;
            case CalendarType.Text:
                OnLeafFound(current.Node, current.Index);
                return;
            case CalendarType.TableCell:
                OnCdataFound(current.Node, current.Index);
                return;
            case CalendarType.Block:
                OnNodeEntered(current.Node, current.Index);
                return;
            case CalendarType.Option:
                OnProcessingInstruction(current.Node, current.Index);
                return;
            case CalendarType.Symbol:
                OnDocumentEnd(current.Node, current.Index);
                return;
            case CalendarType.TableCaption:
                OnFinished(current.Node, current.Index);
                return;
            case CalendarType.Document:
                OnNodeExited(current.Node, current.Index);
                return;
            case CalendarType.Table:
                OnWhitespaceFound(current.Node, current.Index);
                return;
            case CalendarType.TableDefinition:
                OnDocTypeFound(current.Node, current.Index);
                return;
            case CalendarType.Form:
                OnSectionFound(current.Node, current.Index);
                return;
            case CalendarType.Inline:
                OnSkipped(current.Node, current.Index);
                return;
            case CalendarType.TableRow:
                OnErrorFound(current.Node, current.Index);
                return;
            case CalendarType.Root:
                OnDeclarationFound(current.Node, current.Index);
                return;
            case CalendarType.ListItem:
                OnEntityFound(current.Node, current.Index);
                return;
            default:
                return;
        }
    }
    void Pop()
    {
        if (depth != 0)
        {
            // Clears the on-stack bit (2, NodeTable.NodeFlags.Dirty; NodeWalker.OnStackFlag) set in Push. Between them, the bit is set only on nodes that
            // have a frame on the path from the root to the current node.
            table.Nodes[current.Node.Index()].Options = (NodeTable.NodeFlags)((byte)table.Nodes[current.Node.Index()].Options & ~(byte)NodeTable.NodeFlags.Dirty);
            // Restores the parent frame exactly as Push saved it, including its Completed state
            // and its ChildCount.
            current = stack[--depth];
        }
    }
    void MoveNext()
    {
        // A root that is left has no parent or next node to move to, so the walk ends there.
        if (depth == 0)
        {
            current.State = VisitState.Failed;
            return;
        }
        // The sibling is read before Pop because Pop replaces current with the parent frame.
        TreeCursor next = current.Node.NextSibling();
        Pop();
        // Counts the finished child on the parent; Push copies this count into the sibling's
        // Index, so children of one parent get Index 0, 1, 2 in order.
        ++current.ChildCount;
        if (!next.IsRoot())
        {
            Push(next);
            return;
        }
        // No sibling left, so the parent becomes Suspended and the next pass fires its hook.
        current.State = VisitState.Suspended;
    }
    void Push(TreeCursor node)
    {
        // Allocated with 32 frames on first use; when all are in use the array doubles, e.g. 32 to
        // 64, copying only the depth live frames.
        if (stack == null)
        {
            stack = new Frame[32];
        }
        else if (depth == stack.Length)
        {
            Frame[] grown = new Frame[stack.Length * 2];
            Array.Copy(stack, 0, grown, 0, depth);
            stack = grown;
        }
        // The parent frame is saved as it stands, so the state it holds here is what Pop restores
        // later.
        stack[depth++] = current;
        current.Node = node;
        current.State = VisitState.Ready;
        // The child's position comes from how many of the parent's children already finished, e.g.
        // 2 for the third child.
        current.Index = current.ChildCount;
        current.ChildCount = 0;
        table.Nodes[node.Index()].Options = (NodeTable.NodeFlags)((byte)table.Nodes[node.Index()].Options | (byte)NodeTable.NodeFlags.Dirty);
    }
    void Descend()
    {
        // The walk takes the node PreviousSibling returns as this node's first child, and an
        // IsRoot result as no child.
        TreeCursor child = current.Node.PreviousSibling();
        if (!child.IsRoot())
        {
            // The parent waits in Completed while the pushed child and its siblings run.
            current.State = VisitState.Completed;
            Push(child);
            return;
        }
        // A childless node of a special kind must wait for ShouldEnter; any other childless node
        // is Suspended and visited on the next pass.
        if (current.Node.IsSpecialKind())
        {
            current.State = VisitState.Completed;
            return;
        }
        current.State = VisitState.Suspended;
    }
    /// <summary>
    /// Decides for a Ready node whether to descend (true) or move on at once (false); on false
    /// neither its children nor its VisitCurrent hook run, and at depth zero the whole walk ends.
    /// </summary>
    bool ShouldProcessCurrent()
    {
        // Area, HorizontalLine, TableColumn, BaseFont and Image only fire their hook and return false, so
        // the node is passed over without going deeper. Kinds not listed here are always
        // processed.
        switch (current.Node.CurrentKind())
        {
            case CalendarType.Root:
                return ShouldReadPrefix(current.Node, current.Index);
            case CalendarType.Area:
                OnOpenFound(current.Node, current.Index);
                return false;
            case CalendarType.Inline:
                return ShouldVisitAttributes(current.Node, current.Index);
            case CalendarType.Block:
                return ShouldDescend(current.Node, current.Index);
            case CalendarType.Form:
                return ShouldVisitDocType(current.Node, current.Index);
            case CalendarType.Fragment:
                return ShouldVisitElement(current.Node, current.Index);
            case CalendarType.HorizontalLine:
                OnBeforeEnter(current.Node, current.Index);
                return false;
            case CalendarType.Text:
                return ShouldVisitLeaf(current.Node, current.Index);
            case CalendarType.ListItem:
                return ShouldVisitChildren(current.Node, current.Index);
            case CalendarType.Table:
                return ShouldVisitEntities(current.Node, current.Index);
            case CalendarType.Select:
                return ShouldIgnoreNamespace(current.Node, current.Index);
            case CalendarType.Symbol:
                return ShouldVisitSection(current.Node, current.Index);
            case CalendarType.TableColumn:
                OnValueSet(current.Node, current.Index);
                return false;
            case CalendarType.DocumentTitle:
                return ShouldSkip(current.Node, current.Index);
            case CalendarType.Document:
                return ShouldContinue(current.Node, current.Index);
            case CalendarType.TableDefinition:
                return ShouldVisitCdata(current.Node, current.Index);
            case CalendarType.BaseFont:
                OnLeave(current.Node, current.Index);
                return false;
            case CalendarType.Map:
                return ShouldVisitGroup(current.Node, current.Index);
            case CalendarType.TableCell:
                return ShouldVisitComments(current.Node, current.Index);
            case CalendarType.TableRow:
                return ShouldVisitDeclaration(current.Node, current.Index);
            case CalendarType.HyperLink:
                return ShouldVisitFragment(current.Node, current.Index);
            case CalendarType.TableCaption:
                return ShouldVisitNode(current.Node, current.Index);
            case CalendarType.Option:
                return ShouldReadName(current.Node, current.Index);
            case CalendarType.List:
                return ShouldVisitText(current.Node, current.Index);
            case CalendarType.Image:
                OnAfterLeave(current.Node, current.Index);
                return false;
            default:
                return true;
        }
    }
    /// <summary>
    /// Per-node walk record: Index is the node's position among its parent's children, and
    /// ChildCount counts its children already finished.
    /// </summary>
    struct Frame
    {
        internal VisitState State;
        internal TreeCursor Node;
        internal int Index;
        internal int ChildCount;
    }
    /// <summary>
    /// Ready means not yet tested, Completed means children pending or waiting for ShouldEnter,
    /// Suspended means due for its hook, Failed means done; Ready is 0, so a default Frame starts
    /// Ready.
    /// </summary>
    enum VisitState : byte
    {
        Failed = 3,
        Suspended = 2,
        Ready = 0,
        Completed = 1
    }
}
