/*
 * Walks a tree from one start node in post-order, keeping an explicit stack of frames so the walk
 * can stop and resume between calls. Each node passes through New, Ready, Active and Finished. In
 * New, a hook chosen by the node's kind decides whether it is entered; Descend then pushes its
 * last child; LeaveNode moves to the previous sibling or back to the parent. In Active, the node
 * is visited through a kind-dispatched hook. While a node is pushed, a flag bit is set on its
 * entry in the tree's kee table and cleared when it is popped. Initialize or EnterNode must run
 * before Advance or Run.
 */
using System.Text;

internal abstract class NodeWalker : System.IDisposable
{
    /// <summary>
    /// Bit OR-ed into a node's kfg in Push and removed in Pop, so it marks the nodes currently held
    /// by the walker's stack.
    /// </summary>
    private const CodeBackend.NodeFlags OnStackFlag = (CodeBackend.NodeFlags)2;

    private string name;
    /// <summary>
    /// Top frame, kept outside the array; stack holds only its ancestors.
    /// </summary>
    private Frame current;
    private CodeBackend tree;
    /// <summary>
    /// Saved ancestor frames; allocated on the first Push and null until then, and again after
    /// Dispose.
    /// </summary>
    private Frame[] stack;
    /// <summary>
    /// Number of frames saved in stack; zero means current is the start node.
    /// </summary>
    private int depth;
    /// <summary>
    /// Start node recorded by EnterNode, so ResetToRoot can restart the same walk.
    /// </summary>
    private TreeCursor root;
    private RoundingMode context;

    protected string GetName() => name;
    protected CodeBackend GetTree() => tree;
    protected RoundingMode GetContext() => context;

    /// <summary>
    /// A node moves New to Ready or Active, then to Finished. Advance and Run treat every value
    /// other than New, Ready and Finished as Active.
    /// </summary>
    private enum NodeState : byte
    {
        Finished = 3,
        Active = 2,
        New = 0,
        Ready = 1
    }

    /// <summary>
    /// Copied by value into stack on Push and copied back on Pop.
    /// </summary>
    private struct Frame
    {
        internal NodeState State;
        internal TreeCursor Node;
        /// <summary>
        /// Index passed to every hook for this node: the parent's ChildCount when it was pushed, so
        /// the last child gets 0, the one before it 1, and so on.
        /// </summary>
        internal int SavedCount;
        /// <summary>
        /// Children of this node already left, whether they were visited or skipped.
        /// </summary>
        internal int ChildCount;
    }

    internal virtual bool ShouldContinue()
    {
        return true;
    }

    internal virtual bool IsTerminal() => false;

    /// <summary>
    /// Throws unless a derived walker overrides it.
    /// </summary>
    internal virtual void SetEncoding(Encoding encoding)
    {
        throw new System.InvalidOperationException();
    }

    /// <summary>
    /// Same steps as Run, but checks ShouldContinue before each step. All progress is kept in
    /// fields, so returning false pauses the walk and the next call resumes where it stopped.
    /// </summary>
    public virtual bool Advance()
    {
        while (ShouldContinue())
        {
            // Only the start node stays Finished, because deeper nodes are popped right after they
            // finish, so this means the whole walk is done.
            if (current.State == NodeState.Finished)
                break;

            // A node that is not entered is left at once: neither it nor its children are visited.
            if (current.State == NodeState.New)
            {
                if (CanEnterCurrent())
                    Descend();
                else
                    LeaveNode();
            }
            else if (current.State == NodeState.Ready)
            {
                // If the hook declines, the state stays Ready and the same check repeats on the
                // next step.
                if (ShouldEnterCurrent())
                    current.State = NodeState.Active;
            }
            else
            {
                // Post-order: by now every child has been left, so the node is visited after its
                // subtree.
                VisitCurrent();
                current.State = NodeState.Finished;
                // At depth zero there is nothing to pop, so the start node keeps the Finished
                // state that ends both loops.
                if (depth != 0)
                    LeaveNode();
            }
        }
        // True only when the start node has finished; false when ShouldContinue paused the walk.
        return current.State == NodeState.Finished;
    }

    void System.IDisposable.Dispose()
    {
        Dispose(true);
        System.GC.SuppressFinalize(this);
    }

    internal virtual void Initialize(CodeBackend tree, RoundingMode context, string name)
    {
        this.context = context;
        this.name = name;
        this.tree = tree;
        // The walk begins at the node returned by kex, with an empty stack.
        EnterNode(this.tree.kex());
    }

    /// <summary>
    /// Runs to completion without consulting ShouldContinue.
    /// </summary>
    internal void Run()
    {
        while (current.State != NodeState.Finished)
        {
            if (current.State == NodeState.New)
            {
                if (CanEnterCurrent())
                    Descend();
                else
                    LeaveNode();
            }
            else if (current.State == NodeState.Ready)
            {
                if (ShouldEnterCurrent())
                    current.State = NodeState.Active;
            }
            else
            {
                VisitCurrent();
                current.State = NodeState.Finished;
                if (depth != 0)
                    LeaveNode();
            }
        }
    }

    internal bool IsAtEnd() => current.Node.IsPinned();

    internal void EnterNode(TreeCursor node)
    {
        // Restarts at the given node. The stack array is kept for reuse; depth and the root frame's
        // counts are reset.
        // The root itself is never marked with OnStackFlag because it is not pushed.
        depth = 0;
        current.Node = node;
        current.State = NodeState.New;
        current.SavedCount = 0;
        current.ChildCount = 0;
        root = node;
    }

    protected virtual bool ShouldEnterNode(TreeCursor node, int index)
    {
        return true;
    }

    /// <summary>
    /// Drops the cursor, stack and tree references. After this, Run or Advance on a node that is
    /// not Finished reaches tree or stack.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        current.Node = TreeCursor.Empty;
        stack = null;
        tree = null;
    }

    /// <summary>
    /// The visit hooks from here on are called only by VisitCurrent, one per node kind, after all
    /// the node's children have been left.
    /// </summary>
    protected virtual void OnBeforeVisit(TreeCursor node, int index)
    {
    }

    protected virtual void OnVisitLeaf(TreeCursor node, int index)
    {
    }

    protected virtual void OnVisitBranch(TreeCursor node, int index)
    {
    }

    protected virtual void OnVisitText(TreeCursor node, int index)
    {
    }

    protected virtual void OnVisitAttribute(TreeCursor node, int index)
    {
    }

    protected virtual void OnVisitComment(TreeCursor node, int index)
    {
    }

    protected virtual void OnVisitElement(TreeCursor node, int index)
    {
    }

    protected virtual void OnVisitDocument(TreeCursor node, int index)
    {
    }

    protected virtual void OnEnterScope(TreeCursor node, int index)
    {
    }

    protected virtual void OnVisitSymbol(TreeCursor node, int index)
    {
    }

    protected virtual void OnLeaveBlock(TreeCursor node, int index)
    {
    }

    protected virtual void OnVisitNull(TreeCursor node, int index)
    {
    }

    protected virtual void OnVisitNumber(TreeCursor node, int index)
    {
    }

    protected virtual void OnVisitString(TreeCursor node, int index)
    {
    }

    protected virtual void OnVisitBoolean(TreeCursor node, int index)
    {
    }

    protected virtual void OnVisitDate(TreeCursor node, int index)
    {
    }

    protected virtual void OnVisitRef(TreeCursor node, int index)
    {
    }

    protected virtual void OnVisitTag(TreeCursor node, int index)
    {
    }

    protected virtual void OnVisitKey(TreeCursor node, int index)
    {
    }

    protected virtual void OnVisitValue(TreeCursor node, int index)
    {
    }

    protected void ResetToRoot()
    {
        EnterNode(root);
    }

    /// <summary>
    /// The Can hooks are called only by CanEnterCurrent, in state New, with the node's kind
    /// deciding which one. Returning false skips the node and its whole subtree.
    /// </summary>
    protected virtual bool CanEnterChild(TreeCursor node, int index)
    {
        return true;
    }

    protected virtual bool CanEnterSibling(TreeCursor node, int index)
    {
        return true;
    }

    /// <summary>
    /// Unlike the other gates this defaults to false, so nodes of kind 4 are skipped unless a
    /// derived walker overrides it.
    /// </summary>
    protected virtual bool HasPendingChildren(TreeCursor node, int index)
    {
        return false;
    }

    /// <summary>
    /// This hook and the next four are notifications for kinds that CanEnterCurrent never enters;
    /// such nodes are reported here and then left without a visit.
    /// </summary>
    protected virtual void OnVisitOpaque(TreeCursor node, int index)
    {
    }

    protected virtual void OnEndNode(TreeCursor node, int index)
    {
    }

    protected virtual void OnAbortNode(TreeCursor node, int index)
    {
    }

    protected virtual void OnFinish(TreeCursor node, int index)
    {
    }

    protected virtual void OnFail(TreeCursor node, int index)
    {
    }

    protected virtual bool CanEnterMap(TreeCursor node, int index)
    {
        return true;
    }

    protected virtual bool CanEnterList(TreeCursor node, int index)
    {
        return true;
    }

    protected virtual bool CanEnterPair(TreeCursor node, int index)
    {
        return true;
    }

    protected virtual bool CanEnterRoot(TreeCursor node, int index)
    {
        return true;
    }

    protected virtual bool CanExitMap(TreeCursor node, int index)
    {
        return true;
    }

    protected virtual bool CanExitList(TreeCursor node, int index)
    {
        return true;
    }

    protected virtual bool CanEnterSymbol(TreeCursor node, int index)
    {
        return true;
    }

    protected virtual bool CanExitNode(TreeCursor node, int index)
    {
        return true;
    }

    protected virtual bool CanSkipNode(TreeCursor node, int index)
    {
        return true;
    }

    protected virtual bool CanContinue(TreeCursor node, int index)
    {
        return true;
    }

    protected virtual bool CanSkipValue(TreeCursor node, int index)
    {
        return true;
    }

    protected virtual bool CanEnterLeaf(TreeCursor node, int index)
    {
        return true;
    }

    protected virtual bool CanExitLeaf(TreeCursor node, int index)
    {
        return true;
    }

    protected virtual bool CanExitBranch(TreeCursor node, int index)
    {
        return true;
    }

    protected virtual bool CanHandleUnknown(TreeCursor node, int index)
    {
        return true;
    }

    protected virtual bool CanEnterKey(TreeCursor node, int index)
    {
        return true;
    }

    protected virtual bool CanVisitFallback(TreeCursor node, int index)
    {
        return true;
    }

    /// <summary>
    /// Gate from Ready to Active. It is reached only for childless nodes that Descend left in
    /// Ready.
    /// </summary>
    private bool ShouldEnterCurrent()
    {
        return ShouldEnterNode(current.Node, current.SavedCount);
    }

    /// <summary>
    /// Kinds with no case here, for example 5, are visited without any hook call.
    /// </summary>
    private void VisitCurrent()
    {
        ByteCategory kind = current.Node.GetKindValue();
        switch (kind)
        {
            case (ByteCategory)1:
                OnVisitNull(current.Node, current.SavedCount);
                break;
            case (ByteCategory)2:
                OnVisitAttribute(current.Node, current.SavedCount);
                break;
            case (ByteCategory)3:
                OnVisitLeaf(current.Node, current.SavedCount);
                break;
            case (ByteCategory)4:
                OnVisitBranch(current.Node, current.SavedCount);
                break;
            case (ByteCategory)6:
                OnBeforeVisit(current.Node, current.SavedCount);
                break;
            case (ByteCategory)7:
                OnVisitString(current.Node, current.SavedCount);
                break;
            case (ByteCategory)8:
                OnVisitBoolean(current.Node, current.SavedCount);
                break;
            case (ByteCategory)9:
                OnVisitRef(current.Node, current.SavedCount);
                break;
            case (ByteCategory)13:
                OnVisitTag(current.Node, current.SavedCount);
                break;
            case (ByteCategory)14:
                OnVisitDate(current.Node, current.SavedCount);
                break;
            case (ByteCategory)15:
                OnVisitDocument(current.Node, current.SavedCount);
                break;
            case (ByteCategory)16:
                OnEnterScope(current.Node, current.SavedCount);
                break;
            case (ByteCategory)18:
                OnVisitElement(current.Node, current.SavedCount);
                break;
            case (ByteCategory)19:
                OnVisitComment(current.Node, current.SavedCount);
                break;
            case (ByteCategory)24:
                OnVisitSymbol(current.Node, current.SavedCount);
                break;
            case (ByteCategory)26:
                OnVisitText(current.Node, current.SavedCount);
                break;
            case (ByteCategory)27:
                OnVisitNumber(current.Node, current.SavedCount);
                break;
            case (ByteCategory)28:
                OnLeaveBlock(current.Node, current.SavedCount);
                break;
            case (ByteCategory)30:
                OnVisitKey(current.Node, current.SavedCount);
                break;
            case (ByteCategory)32:
                OnVisitValue(current.Node, current.SavedCount);
                break;
        }
    }

    /// <summary>
    /// Restores the parent frame. It does nothing at depth zero, where the start node was never
    /// pushed or flagged.
    /// </summary>
    private void Pop()
    {
        if (depth == 0)
            return;
        // Clears the on-stack bit before current is overwritten by the parent's saved frame.
        tree.kee[current.Node.GetIndex()].kfg &= ~OnStackFlag;
        current = stack[--depth];
    }

    /// <summary>
    /// Children are walked from last to first: when a node is left, its previous sibling is pushed
    /// in its place under the same parent.
    /// </summary>
    private void LeaveNode()
    {
        // A root that is left has no parent or sibling to move to, so the walk ends there.
        if (depth == 0)
        {
            current.State = NodeState.Finished;
            return;
        }
        // Read before Pop, because after Pop current holds the parent.
        TreeCursor previous = current.Node.GetPreviousSibling();
        Pop();
        // This increment becomes the next sibling's SavedCount. For children A, B and C, C gets 0,
        // B 1 and A 2.
        current.ChildCount++;
        // No earlier sibling, so every child is done and the parent goes straight to Active to be
        // visited.
        if (previous.IsRoot())
        {
            current.State = NodeState.Active;
            return;
        }
        Push(previous);
    }

    /// <summary>
    /// Saves current as the parent and makes node the new current frame in state New.
    /// </summary>
    private void Push(TreeCursor node)
    {
        // Starts with 32 frames and doubles when full, so the 33rd nested push grows it to 64,
        // copying the 32 saved frames.
        if (stack == null)
        {
            stack = new Frame[32];
        }
        else if (depth == stack.Length)
        {
            Frame[] array = new Frame[stack.Length * 2];
            System.Array.Copy(stack, 0, array, 0, depth);
            stack = array;
        }
        // The parent frame is stored with the state it had just before; LeaveNode passes it
        // straight to Active or saves it again.
        stack[depth++] = current;
        current.Node = node;
        current.State = NodeState.New;
        // The parent's count of children already left gives this child's index among its siblings.
        current.SavedCount = current.ChildCount;
        current.ChildCount = 0;
        // Marks the pushed node in the shared tree table; Pop removes it.
        tree.kee[node.GetIndex()].kfg |= OnStackFlag;
    }

    /// <summary>
    /// Chooses what follows entry: the node's last child is walked first, a childless plain node is
    /// visited next, and a childless special-kind node waits in Ready for ShouldEnterNode.
    /// </summary>
    private void Descend()
    {
        // IsRoot() on the returned cursor is the no-child case, here and in LeaveNode.
        TreeCursor child = current.Node.GetLastChild();
        if (!child.IsRoot())
        {
            current.State = NodeState.Ready;
            Push(child);
            return;
        }
        // Childless and not special: nothing gates the visit, so the node becomes Active at once.
        if (!current.Node.IsSpecialKind())
        {
            current.State = NodeState.Active;
            return;
        }
        current.State = NodeState.Ready;
    }

    /// <summary>
    /// Kinds 10, 20, 22, 23 and 25 call a notification hook and always refuse entry. The other
    /// listed kinds ask a gate hook, whose result decides.
    /// </summary>
    private bool CanEnterCurrent()
    {
        ByteCategory kind = current.Node.GetKindValue();
        switch (kind)
        {
            case (ByteCategory)1:
                return CanSkipNode(current.Node, current.SavedCount);
            case (ByteCategory)2:
                return CanEnterList(current.Node, current.SavedCount);
            case (ByteCategory)3:
                return CanEnterSibling(current.Node, current.SavedCount);
            case (ByteCategory)4:
                return HasPendingChildren(current.Node, current.SavedCount);
            case (ByteCategory)6:
                return CanEnterChild(current.Node, current.SavedCount);
            case (ByteCategory)7:
                return CanSkipValue(current.Node, current.SavedCount);
            case (ByteCategory)8:
                return CanEnterLeaf(current.Node, current.SavedCount);
            case (ByteCategory)9:
                return CanExitBranch(current.Node, current.SavedCount);
            case (ByteCategory)10:
                OnFail(current.Node, current.SavedCount);
                return false;
            case (ByteCategory)13:
                return CanHandleUnknown(current.Node, current.SavedCount);
            case (ByteCategory)14:
                return CanExitLeaf(current.Node, current.SavedCount);
            case (ByteCategory)15:
                return CanExitMap(current.Node, current.SavedCount);
            case (ByteCategory)16:
                return CanExitList(current.Node, current.SavedCount);
            case (ByteCategory)18:
                return CanEnterRoot(current.Node, current.SavedCount);
            case (ByteCategory)19:
                return CanEnterPair(current.Node, current.SavedCount);
            case (ByteCategory)20:
                OnFinish(current.Node, current.SavedCount);
                return false;
            case (ByteCategory)22:
                OnAbortNode(current.Node, current.SavedCount);
                return false;
            case (ByteCategory)23:
                OnVisitOpaque(current.Node, current.SavedCount);
                return false;
            case (ByteCategory)24:
                return CanEnterSymbol(current.Node, current.SavedCount);
            case (ByteCategory)25:
                OnEndNode(current.Node, current.SavedCount);
                return false;
            case (ByteCategory)26:
                return CanEnterMap(current.Node, current.SavedCount);
            case (ByteCategory)27:
                return CanContinue(current.Node, current.SavedCount);
            case (ByteCategory)28:
                return CanExitNode(current.Node, current.SavedCount);
            case (ByteCategory)30:
                return CanEnterKey(current.Node, current.SavedCount);
            case (ByteCategory)32:
                return CanVisitFallback(current.Node, current.SavedCount);
            // Kinds with no case, for example 5, are always entered.
            default:
                return true;
        }
    }
}
