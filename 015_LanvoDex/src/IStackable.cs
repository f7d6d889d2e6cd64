/// <summary>
/// Checks stacking compatibility with another IStackable and gets or sets its IEnabledState.
/// </summary>
internal interface IStackable
{
    bool CanStackWith(IStackable other);

    IEnabledState State();

    void SetState(IEnabledState state);
}
