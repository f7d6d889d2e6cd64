/// <summary>
/// A step of the conversion into rich text.
/// </summary>
internal abstract class RtfConversionStep
{
    /// <summary>
    /// Reports whether the step has finished, which may advance it.
    /// </summary>
    public abstract bool IsComplete();

    public abstract void Process();
}
