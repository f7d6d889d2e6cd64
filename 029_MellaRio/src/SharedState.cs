/// <summary>
/// Pairs an arbitrary payload object with an active flag and holds no logic.
/// </summary>
internal class SharedState
{
    internal object Payload;
    internal bool IsActive;
}
