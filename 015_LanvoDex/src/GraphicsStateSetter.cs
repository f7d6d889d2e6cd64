/// <summary>
/// Executing this action marks the supplied path as closed and leaves the canvas untouched.
/// </summary>
class GraphicsStateSetter : ActionElement
{
    public override void Execute(Canvas2 canvas, PathBuilder4 path)
    {
        path.IsClosed = true;
    }
}
