/// <summary>
/// Overrides ImmediateStreamCompression so that it always reads false and ignores any assigned
/// value.
/// </summary>
internal class DisabledFlag : ChartElement
{
    // Methods
    internal override bool ImmediateStreamCompression
    {
        get
        {
            return false;
        }
        set
        {
        }
    }
}
