/// <summary>
/// Holds two flags that are both true on creation; CopyFrom overwrites both from another instance.
/// </summary>
internal class VisibilityState
{
    internal VisibilityState(){
        IsVisible = true;
        IsActive = true;
    }
    public bool IsActive;
    public bool IsVisible;
    internal void CopyFrom(VisibilityState A_0)
    {
        this.IsVisible = A_0.IsVisible;
        this.IsActive = A_0.IsActive;
    }
}
