abstract partial class NodeFrameVisitor : ElementVisitor
{
    /// <summary>
    /// Lets the node accept this visitor.
    /// </summary>
    /// <param name="state">The node.</param>
    protected void AcceptVisitor(ElementNode state)
    {
        ((IVisitable) state).Accept(this);
    }


    /// <summary>
    /// Pushes a new frame for the node.
    /// </summary>
    /// <param name="state">The node.</param>
    public override void EnterNode(ElementNode state)
    {
        // Each frame takes the level offset at entry time; subclasses can override it to change
        // nesting depth.
        VisitFrame status = new VisitFrame(state, GetLevelOffset());
        frameStack.Add(status);
        currentFrame = status;
    }

    /// <summary>
    /// Closes the current frame.
    /// </summary>
    /// <param name="state">The node.</param>
    public override void ExitNode(ElementNode state)
    {
        // The frame is finished before it is removed, so Finish runs while the frame is still on
        // the stack.
        currentFrame.Finish(ShouldSkipChildren());

        //Removes it from the list and, if any remain, moves to the parent.
        int i = frameStack.Count;
        frameStack.RemoveAt(i - 1);
        // When the root frame is popped the list is empty, so currentFrame keeps pointing at that
        // finished frame.
        if (i - 1 > 0)
            currentFrame = (VisitFrame) frameStack[i - 2];
    }

    /// <summary>
    /// Adds the item to the current frame.
    /// </summary>
    public override void VisitItem(Shape2 previousSegment)
    {
        Shape2[] bookmarks = GetChildItems(previousSegment);

        // Items always go to the innermost open frame, so EnterNode must precede any VisitItem.
        currentFrame.AddItem(previousSegment, bookmarks);
    }

    /// <summary>
    /// Gets the level offset.
    /// </summary>
    /// <returns></returns>
    protected virtual int GetLevelOffset()
    {
        return 1;
    }

    /// <summary>
    /// Gets a value indicating whether children are skipped.
    /// </summary>
    /// <returns></returns>
    protected virtual bool ShouldSkipChildren()
    {
        return false;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="NodeFrameVisitor"/> class.
    /// </summary>
    protected NodeFrameVisitor()
    {
        frameStack = new System.Collections.ArrayList();
    }
}
