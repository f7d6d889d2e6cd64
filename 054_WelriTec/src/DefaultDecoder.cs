/// <summary>
/// Adds no members of its own, so every instance has only inherited behavior.
/// </summary>
internal class DefaultDecoder : oq
{
}
