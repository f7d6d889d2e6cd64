/*
 * Lays a document node out across successive areas supplied by a PageAreaProvider, feeding each
 * leftover remainder into the next area until nothing is left to place. Layout exposes its current
 * area, content rectangle, page index and context through properties, and it passes itself to
 * LayoutOutcome.Create. Results are either committed to the provider at once or, while the
 * provider sets its ref flag, queued and later committed in order or rolled back. Page-level
 * status such as indexes, finality and continuation is read from the PageLayoutState whose handler
 * is subscribed to LayoutChanged.
 */
using System.Collections.Generic;
using System.Drawing;
using WelriTec;
using Spire.Layouting;

internal class DocumentLayouter : ILayoutElement {
    public delegate void LayoutChangedHandler(object sender, LayoutEventArgs args);

    private RectangleF bounds;

    private LayoutContext context;

    private RectangleF contentBounds;

    private bool isHeaderFooter;

    private ColumnLayouts.ColumnData columnInfo;

    private float columnWidth;

    private RectangleF clipBounds;

    private PointF location;

    private int pageIndex;

    public event LayoutChangedHandler LayoutChanged;

    public RectangleF Bounds {
        get {
            return bounds;
        }
        set {
            bounds = value;
        }
    }

    RectangleF ILayoutElement.Bounds {
        get {
            return this.Bounds;
        }
    }

    /// <summary>
    /// Reads from the target of the LayoutChanged delegate, so it relies on a PageLayoutState
    /// instance having subscribed.
    /// </summary>
    internal List<int> Indexes {
        get {
            return (LayoutChanged.Target as PageLayoutState).GetIndexes();
        }
    }

    internal bool IsFinal {
        get {
            return (LayoutChanged.Target as PageLayoutState).IsFinal;
        }
    }

    public LayoutContext Context {
        get {
            return context;
        }
    }

    LayoutContext ILayoutElement.Context {
        get {
            return this.Context;
        }
    }

    internal RectangleF ContentBounds {
        get {
            return contentBounds;
        }
    }

    internal bool IsContinued {
        get {
            return (LayoutChanged.Target as PageLayoutState).IsContinued;
        }
    }

    internal RectangleF ClipBounds {
        get {
            return clipBounds;
        }
        set {
            clipBounds = value;
        }
    }

    internal PointF Location {
        get {
            return location;
        }
        set {
            location = value;
        }
    }

    internal bool IsHeaderFooter {
        get {
            return isHeaderFooter;
        }
    }

    /// <summary>
    /// Created on first read, so a null assigned through the setter is replaced by a fresh
    /// ColumnData on the next read.
    /// </summary>
    internal ColumnLayouts.ColumnData ColumnInfo {
        get {
            if (columnInfo == null) {
                columnInfo = new ColumnLayouts.ColumnData();
            }
            return columnInfo;
        }
        set {
            columnInfo = value;
        }
    }

    internal float ColumnWidth {
        get {
            return columnWidth;
        }
        set {
            columnWidth = value;
        }
    }

    internal int PageIndex {
        get {
            return pageIndex;
        }
        set {
            pageIndex = value;
        }
    }

    public DocumentLayouter Self {
        get {
            return this;
        }
    }

    DocumentLayouter ILayoutElement.Self {
        get {
            return this.Self;
        }
    }

    /// <summary>
    /// Clears the shared LayoutCache instance, which affects every layouter and not just one.
    /// </summary>
    public static void Reset() {
        LayoutCache.Instance().Clear();
    }

    public void Layout(DocumentNode A_0, PageAreaProvider A_1, LayoutContext A_2) {
        // The result is kept on the instance and also pushed into the context, so IsHeaderFooter
        // and the context report the same value.
        isHeaderFooter = A_0 is HeaderFooter;
        // flag is set by the provider in NextArea and decides whether this pass is held back;
        // flag2 is always true here.
        bool flag = false;
        bool flag2 = true;
        // k is the node still to place; it starts as the whole input and later becomes each
        // remainder.
        DocumentNode k = A_0;
        // list and list2 stay parallel, with each queued node at the same index as its layout
        // args.
        List<DocumentNode> list = new List<DocumentNode>();
        List<LayoutEventArgs> list2 = new List<LayoutEventArgs>();
        context = A_2;
        context.SetHeaderFooter(isHeaderFooter);
        context.SetAreaProvider(A_1);
        // pageIndex restarts at zero on each call and is then advanced by the provider through
        // ref.
        pageIndex = 0;
        while (true) {
            RectangleF rectangleF;
            RectangleF rectangleF2;
            if (!A_1.NextArea(out rectangleF, out rectangleF2, ref pageIndex, ref flag, flag2)) {
                break;
            }
            // An empty content rectangle ends layout just as a false NextArea does.
            if (rectangleF2.Equals(RectangleF.Empty)) {
                break;
            }
            contentBounds = rectangleF2;
            this.Bounds = rectangleF;
            // Layout width is the content rectangle's width, not the full area's.
            LayoutOutcome outcome = LayoutOutcome.Create(k, this, rectangleF2.Width);
            LayoutEventArgs args = outcome.Layout(rectangleF2);
            // While flag is set, the node and args are appended; an unflagged pass drops any
            // earlier queue and commits at once.
            if (flag) {
                list.Insert(list.Count, k);
                list2.Insert(list2.Count, args);
            } else {
                list.Clear();
                list2.Clear();
                A_1.Commit(args);
            }
            // An unsplit result ends layout unless it did not fit and its remainder is an
            // ElementContainer whose first child is a Section, in which case that remainder goes
            // on to the next area.
            if (!outcome.IsSplit()) {
                if (outcome.State() != LayoutState.NotFitted) {
                    break;
                }
                if (outcome.Remainder() == null) {
                    break;
                }
                if (!(outcome.Remainder() is ElementContainer)) {
                    break;
                }
                if (!((outcome.Remainder() as ElementContainer).GetChild(0) is Section)) {
                    break;
                }
            }
            // Marks the subscribed page state completed when content that did not fit is left
            // over.
            if (outcome.State() == LayoutState.NotFitted && outcome.Remainder() != null) {
                (LayoutChanged.Target as PageLayoutState).SetCompleted(true);
            }
            ElementContainer container = outcome.Remainder() as ElementContainer;
            bool flag3 = flag;
            // flag3 starts as a copy of flag, so the provider's verdict on the queued passes does
            // not change flag itself.
            bool flag4 = A_1.HandleBreak(container, outcome.State(), args, ref flag3);
            // On a refused break the current args are undone and layout restarts from the earliest
            // queued node; with an empty queue k is kept, so the same node is tried in the next
            // area.
            if (!flag4) {
                A_1.Rollback(args);
                if (list.Count > 0) {
                    k = list[0];
                }
                list.Clear();
                list2.Clear();
                continue;
            }
            // Commits queued entries oldest first; each round takes index 0, so three queued args
            // commit as first, second, third and both lists end empty.
            if (flag3 && flag) {
                int count = list2.Count;
                for (int i = 0; i < count; i++) {
                    A_1.Commit(list2[0]);
                    list.RemoveAt(0);
                    list2.RemoveAt(0);
                }
            } else if (flag) {
                A_1.Rollback(args);
            }
            // The remainder becomes the next node; the as cast yields null for any remainder that
            // is not an ElementContainer.
            k = container;
        }
    }

    void ILayoutElement.RaiseLayoutChanged(LayoutEventArgs A_0) {
        if (LayoutChanged != null) {
            LayoutChanged(this, A_0);
        }
    }
}
