/// <summary>
/// Holds lock, visibility, enabled and level state, which the constructor clears through
/// ResetState; ComputeVisibility returns true while locked and the stored visibility flag
/// otherwise.
/// </summary>
internal class StateHolder
{
    internal bool IsLocked;

    internal bool IsVisible;

    internal bool IsEnabled;

    internal int Level;

    internal StateHolder()
    {
        ResetState();
    }

    internal void ResetState()
    {
        IsLocked = false;
        IsVisible = false;
        IsEnabled = false;
        Level = 0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool ComputeVisibility()
    {
        if (!IsLocked)
        {
            return IsVisible;
        }

        return true;
    }
}
