/// <summary>
/// Concrete subclass of om that adds no members of its own.
/// </summary>
internal class DefaultOm : om
{
}
