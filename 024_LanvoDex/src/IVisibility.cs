/// <summary>
/// Reports whether the implementer is visible.
/// </summary>
internal interface IVisibility
{
    bool IsVisible();
}
