/*
 * Tracks drawing state while a metafile is played onto a graphics surface: an object table, the
 * current render state with a stack of saved states, and the current pen point. PushState saves
 * the current state and continues on a clone, so changes made afterwards vanish at the matching
 * PopState. PopState without a prior push throws, because the stack is empty.
 */
using System.Collections;
using System.Drawing;

internal class GraphicsState3
{
    private readonly MetafileObjectTable objectTable;
    private readonly IGraphicsSurface surface;
    private MetafileRenderState state;
    private readonly Stack stateStack = new Stack();
    private PointF currentPoint = PointF.Empty;

    public GraphicsState3(MetafileImage image, IGraphicsSurface surface, bool isOffScreen)
    {
        // Output reads this field, so it must be set before the calls below.
        objectTable = new MetafileObjectTable(isOffScreen);
        if (!isOffScreen)
        {
            Output.Reserve(image.GetEmbeddedCount());
        }
        else
            Output.AddSampleObjects();
        state = new MetafileRenderState(Output, image, isOffScreen);
        this.surface = surface;
    }

    public PointF CurrentPoint
    {
        get { return currentPoint; }
        set { currentPoint = value; }
    }

    public MetafileRenderState State
    {
        get { return state; }
    }

    public MetafileObjectTable Output
    {
        get { return objectTable; }
    }

    public void PushState()
    {
        stateStack.Push(state);
        state = state.CloneState();
    }

    public void PopState()
    {
        state = (MetafileRenderState)stateStack.Pop();
    }

    public void MoveTo(PointF point, bool fill)
    {
        CurrentPoint = point;
        if (fill)
        {
            surface.EndFigure(false);
        }
    }

    public void LineTo(PointF point)
    {
        surface.AddPoint(point);
        CurrentPoint = point;
    }
}
