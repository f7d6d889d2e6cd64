/// <summary>
/// Declares Toggle, which takes an enabled flag, and a parameterless Reset method.
/// </summary>
internal interface IToggleable
{
    void Toggle(bool enabled);
    void Reset();
}
