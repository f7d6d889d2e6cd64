/// <summary>
/// Pairs a 64-entry short array, allocated with each instance and never replaced, with a settable
/// dirty flag.
/// </summary>
class SegmentInfo
{
    private bool isDirty;

    internal readonly short[] coefficients = new short[64];

    internal SegmentInfo()
    {
    }

    public bool IsDirty
    {
        get
        {
            return this.isDirty;
        }
        set
        {
            this.isDirty = value;
        }
    }
}
