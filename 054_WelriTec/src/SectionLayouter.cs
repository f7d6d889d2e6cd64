/*
 * Lays out a content collection one area at a time. The area visitor supplies each rectangle, and
 * each pass builds a layouter for the current entity and lays it out into that rectangle. The
 * resulting block is either handed to the visitor at once or held back while the visitor's
 * needMargin flag is set. Handlers added through AddLayoutHandler receive every block reported
 * through the listener interface, and several properties reach through the handler delegate's
 * Target to a DocumentPaginator.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

internal class SectionLayouter : ILayoutListener2
{
    /// <summary>
    /// Multicast delegate. It is null until a handler is added and again once all are removed,
    /// which is why the listener callback checks it.
    /// </summary>
    private LayoutEventHandler layoutHandler;

    private bool isHeaderFooter;

    private TabStopLayout.TabStop options;

    private float spacing;

    private RectangleF clipBounds;

    private PointF origin;

    /// <summary>
    /// Area index passed by reference to Arrange, so the visitor advances it. It is reset to zero
    /// at the start of each LayoutContent call.
    /// </summary>
    private int lqx;

    public delegate void LayoutEventHandler(object sender, LayoutBlock block);

    public void AddLayoutHandler(LayoutEventHandler handler)
    {
        layoutHandler += handler;
    }

    public void RemoveLayoutHandler(LayoutEventHandler handler)
    {
        layoutHandler -= handler;
    }

    /// <summary>
    /// Clears the states.
    /// </summary>
    public static void ResetLayoutState()
    {
		ThreadState.GetInstance().ClearEntries();
    }

    /// <summary>
    /// The layouted area
    /// </summary>
    System.Drawing.RectangleF lqp;
    public System.Drawing.RectangleF Bounds
    {
        set { this.lqp = value; }
        get { return lqp; }
    }
    FontResolver lqq;
    public FontResolver Painter
    {
        get { return lqq; }
    }
    /// <summary>
    /// Represents the current layout area of this entity.
    /// </summary>
    System.Drawing.RectangleF lqr;

    internal List<int> PageIndices
    {
        // These properties assume the first registered handler's target is a DocumentPaginator;
        // otherwise the cast yields null and the access throws.
        get { return (layoutHandler.Target as DocumentPaginator).GetPageIndices(); }
    }

    internal bool HasOverflow
    {
        get { return (layoutHandler.Target as DocumentPaginator).collectingPageNumbers; }
    }

    internal System.Drawing.RectangleF LastBounds
    {
        get { return lqr; }
    }

    internal bool IsFloating
    {
        get { return (layoutHandler.Target as DocumentPaginator).isNewPage; }
    }

    internal RectangleF ClipBounds
    {
        get { return clipBounds; }
        set { clipBounds = value; }
    }

    internal PointF Origin
    {
        get { return origin; }
        set { origin = value; }
    }

    internal bool IsHeaderFooter
    {
        get { return isHeaderFooter; }
    }

    internal TabStopLayout.TabStop Options
    {
        get
        {
            // Created lazily so callers get a non-null TabStop even when none was assigned.
            if (options == null)
            {
                options = new TabStopLayout.TabStop();
            }
            return options;
        }
        set { options = value; }
    }

    internal float Spacing
    {
        get { return spacing; }
        set { spacing = value; }
    }

    internal int ItemIndex
    {
        get { return lqx; }
        set { lqx = value; }
    }

    public SectionLayouter Self
    {
        get { return this; }
    }

    /// <summary>
    /// Layouts the target Entity
    /// </summary>
    /// <param name="target">Entity to layout</param>
    /// <param name="layoutArea">Layout area.</param>
    /// <param name="layouter">The layouter.</param>
    public void LayoutContent(IIndexedCollection target, IPageLayoutVisitor layoutArea, FontResolver layouter)
    {
        isHeaderFooter = target is WelriTec.HeaderFooter;

        bool needMargin = false;
        bool needRepeatedMargin = true;
        IIndexedCollection entity = target;

        //节点集合
        List<IIndexedCollection> lstEntity = new List<IIndexedCollection>();
        //区域集合
        List<LayoutBlock> lstLayoutFrame = new List<LayoutBlock>();
        this.lqq = layouter;
        // Set before the loop so every layouter created below sees the header/footer state and the
        // current visitor.
        this.lqq.IsRunning = this.isHeaderFooter;
        this.lqq.Context = layoutArea;
        lqx = 0;

        for (; ; )
        {
            System.Drawing.RectangleF layoutedArea;
            System.Drawing.RectangleF layoutRect;
            // Arrange fills both rectangles and may update lqx and needMargin. A false result or
            // an empty layout rectangle ends the run.
            if (!layoutArea.Arrange(out layoutedArea, out layoutRect, ref lqx, ref needMargin, needRepeatedMargin))
            {
                return;
            }
            if (layoutRect.Equals(System.Drawing.RectangleF.Empty))
            {
                return;
            }

            lqr = layoutRect;
            this.Bounds = layoutedArea;

            // A new layouter is built on each pass for the current entity, sized to this area's
            // width, with this object as listener so the blocks it produces reach the handlers.
            LayoutBase parent = LayoutBase.ejl((LayoutElement2)entity, (ILayoutListener2)this, layoutRect.Width);
            LayoutBlock rect = parent.Relayout(layoutRect);

            // While needMargin is set, blocks are queued with their entities instead of processed.
            // A pass without it discards any queue and processes its block immediately.
            if (needMargin)
            {
                lstEntity.Insert(lstEntity.Count, entity);
                lstLayoutFrame.Insert(lstLayoutFrame.Count, rect);
            }
            else
            {
                lstEntity.Clear();
                lstLayoutFrame.Clear();
                layoutArea.Process(rect);
            }

            // The run ends here when ejp() is false, unless ejb() is NotFitted and eja() is a
            // ParagraphHolder whose first item is a Section.
            if (!parent.ejp())
            {
                if (parent.ejb() != global::LayoutState.NotFitted)
                {
                    return;
                }
                ParagraphHolder owner = parent.eja() as ParagraphHolder;
                if (owner == null || !(owner[0] is WelriTec.Section))
                {
                    return;
                }
            }

            if (parent.ejb() == global::LayoutState.NotFitted && parent.eja() != null)
            {
                (layoutHandler.Target as DocumentPaginator).SetIsDirty(true);
            }

            ParagraphHolder next = parent.eja() as ParagraphHolder;
            bool fitted = needMargin;
            if (layoutArea.TryHandle(next, parent.ejb(), rect, ref fitted))
            {
                if (fitted && needMargin)
                {
                    // Count is captured first because each pass removes item 0. With three queued
                    // blocks, the loop processes them oldest first and leaves both lists empty.
                    int count = lstLayoutFrame.Count;
                    for (int i = 0; i < count; i++)
                    {
                        layoutArea.Process(lstLayoutFrame[0]);
                        lstEntity.RemoveAt(0);
                        lstLayoutFrame.RemoveAt(0);
                    }
                }
                else if (needMargin)
                {
                    layoutArea.Visit(rect);
                }
                entity = next;
            }
            else
            {
                // When TryHandle rejects, the block is visited and layout restarts from the oldest
                // deferred entity. If the queue is empty, the same entity is laid out again in the
                // next area.
                layoutArea.Visit(rect);
                if (lstEntity.Count > 0)
                {
                    entity = lstEntity[0];
                }
            }
        }
    }

	public SectionLayouter()
    {
	}

    void ILayoutListener2.__n5feceb66ffc86f38d952786c(LayoutBlock A_0)
    {
        // Forwards each block to every registered handler with this layouter as sender. With no
        // handler registered, the block is dropped.
        if (layoutHandler != null)
        {
            layoutHandler.Invoke(this, A_0);
        }

    }
}
