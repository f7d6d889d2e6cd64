/// <summary>
/// Operation with no fields of its own; Clone returns a brand-new instance.
/// </summary>
internal class PlaceholderNode : AsyncOperation {
    internal override AsyncOperationBase Clone()
    {
        return new PlaceholderNode();
    }
}
