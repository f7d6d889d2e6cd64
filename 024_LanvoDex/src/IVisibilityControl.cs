/// <summary>
/// Switches visibility and resets state through two methods.
/// </summary>
internal interface IVisibilityControl
{
    void SetVisible(bool visible);
    void Reset();
}
