/*
 * Records the transforms and clips pushed onto a canvas's active context for one graphics state,
 * so that Restore can pop exactly that many. PushTransform and PushClip push onto the context and
 * increase per-instance counters, and Restore pops the counted entries, resets the counters and
 * marks the state finished. Transforms are also mirrored on one static stack that every instance
 * shares.
 */
using System.Collections.Generic;
using LanvoDex.General.Render.Graphics;
using System.Windows;
using System.Windows.Media;

class GraphicsStateTracker
{
    private Geometry m_clipBounds;
    internal Geometry Clip
    {
        get { return m_clipBounds; }
        set { this.m_clipBounds = value; }
    }

    /// <summary>
    /// Static, so the TransformStack setter replaces the stack for all trackers.
    /// </summary>
    internal static Stack<Transform> transformStack = new Stack<Transform>();
    internal Stack<Transform> TransformStack
    {
        get { return transformStack; }
        set { transformStack = value; }
    }

    private Matrix m_currentMatrix = new Matrix();
    public Matrix CurrentMatrix
    {
        get { return m_currentMatrix; }
        set { this.m_currentMatrix = value; }
    }

    internal bool isFinished;
    private int TransfromsCount;
    private int ClipsCount;
    internal PdfGraphicsCanvas renderContext;
    internal WPFGraphicsState graphicsState;
    public GraphicsStateTracker(PdfGraphicsCanvas page)
    {
        this.renderContext = page;
    }
    public GraphicsStateTracker(PdfGraphicsCanvas page, WPFGraphicsState state)
    {
        this.renderContext = page;
        this.graphicsState = state;
        // Links the WPF state back to this tracker.
        state.nativeState = this;
    }
    public GraphicsStateTracker(PdfGraphicsCanvas page, StateLink p)
    {
        this.renderContext = page;
        p.owner = this;
    }
    public void Restore()
    {
        this.isFinished = true;
        // Transform pops come first and clip pops follow, whatever the push order; the shared
        // stack loses one entry per transform.
        for (int j = 0;  j < TransfromsCount; j++)
        {
            renderContext.ActiveContext.Pop();
            transformStack.Pop();
        }
        TransfromsCount = 0;
        int i = 0;
        while (!(i >= ClipsCount))
        {
            renderContext.ActiveContext.Pop();
            i++;
        }
        ClipsCount = 0;
    }
    public void Initialize()
    {
    }
    public void PushTransform(MatrixTransform transfrom)
    {
        this.renderContext.ActiveContext.PushTransform(transfrom);
        transformStack.Push(transfrom);
        this.TransfromsCount += 1;
    }

    public void PushClip(PathGeometry clip)
    {
        this.renderContext.ActiveContext.PushClip(clip);
        this.ClipsCount += 1;
    }
}
