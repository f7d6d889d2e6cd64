/// <summary>
/// Adds no members of its own and only forwards the given context to the ActionBase constructor.
/// </summary>
internal class PlaceholderAction : ActionBase
{
    internal PlaceholderAction(ActionContext2 page)
        : base(page)
    { }
}
