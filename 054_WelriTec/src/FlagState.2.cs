/// <summary>
/// Holds three boolean flags and a depth counter, all cleared by Reset, which the constructor
/// calls; IsEnabled is true when Locked or Pending is set.
/// </summary>
internal class FlagState
{
    internal bool Locked;

    internal bool Pending;

    internal bool Dirty;

    internal int Depth;

    internal FlagState()
    {
        this.Reset();
    }

    internal void Reset()
    {
        this.Locked = false;
        this.Pending = false;
        this.Dirty = false;
        this.Depth = 0;
    }

    internal bool IsEnabled
    {
        get
        {
            return this.Locked ? true : this.Pending;
        }
    }
}
