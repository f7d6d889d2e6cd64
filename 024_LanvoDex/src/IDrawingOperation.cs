/// <summary>
/// Executes against a graphics context, options and state, and Clone returns another operation.
/// </summary>
internal interface IDrawingOperation
{
    void Execute(IGraphicsContext context, IDrawOptions options, IDrawState state);
    IDrawingOperation Clone();
}
