/// <summary>
/// A ContentOperation3 subclass that adds nothing beyond a parameterless constructor.
/// </summary>
internal class NullContentOperation : ContentOperation3
{
    public NullContentOperation() {
    }
}
