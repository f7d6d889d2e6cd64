/// <summary>
/// Complete only marks the passed handler state as completed, drawing nothing.
/// </summary>
internal class CompletionHandler : HandlerBase
{
    public void Complete(GraphicsContext graphics, HandlerState state)
    {
        state.SetCompleted(true);
    }
}
