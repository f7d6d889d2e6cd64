/*
 * Tracks the drawing position for a MetafileRenderer by keeping a stack of MetafileRenderer2
 * nodes. PushNode saves the current node and continues on its clone, and PopNode restores the
 * saved node. AdvanceTo only records the offset, while Commit also moves the renderer there.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class PositionTracker {
    private readonly Canvas4 canvas;

    private readonly Stack nodeStack = new Stack();

    private readonly MetafileRenderer renderer;

    private MetafileRenderer2 currentNode;

    private PointF offset = PointF.Empty;

    public PositionTracker(Bounds3 bounds, MetafileRenderer renderer, bool ignoreBounds) {
        // The canvas gets a value from bounds only when ignoreBounds is false, and the first node
        // shares this canvas.
        canvas = new Canvas4(ignoreBounds);
        if (!ignoreBounds) {
            Canvas.ᜁ(bounds.ᜋ());
        } else {
            Canvas.ᜂ();
        }
        currentNode = new MetafileRenderer2(Canvas, bounds, ignoreBounds);
        this.renderer = renderer;
    }

    public PointF Offset {
        get { return offset; }
        set { offset = value; }
    }

    public MetafileRenderer2 CurrentNode {
        get { return currentNode; }
    }

    public Canvas4 Canvas {
        get { return canvas; }
    }

    public void PushNode() {
        nodeStack.Push(currentNode);
        currentNode = currentNode.Clone();
    }

    /// <summary>
    /// Each PopNode needs an earlier PushNode; popping an empty Stack throws
    /// InvalidOperationException.
    /// </summary>
    public void PopNode() {
        currentNode = (MetafileRenderer2)nodeStack.Pop();
    }

    public void AdvanceTo(PointF point, bool disableAntialiasing) {
        Offset = point;
        // Antialiasing is only ever turned off here, never back on.
        if (disableAntialiasing) {
            renderer.SetAntialiasing(false);
        }
    }

    public void Commit(PointF point) {
        renderer.MoveTo(point);
        Offset = point;
    }
}
