// Written from its callers (015 RenderNode.RenderChildren runs each child command on the canvas and the current subpath; 015 GraphicsStateSetter, the close command, is one): the base of a shape path's drawing commands.
internal abstract class ActionElement
{
    public abstract void Execute(Canvas2 canvas, PathBuilder4 path);
}
