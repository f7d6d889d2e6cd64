/// <summary>
/// Mutable holder for two int values and a bool, read and written through paired GetDepth/SetDepth,
/// GetLimit/SetLimit and GetStrict/SetStrict methods over private fields.
/// </summary>
internal sealed class ValidationOptions
{
    private int _partIndex;
    private int _locOfPartEnd;
    private bool _decoded;

    public ValidationOptions()
    {
    }

    public int GetDepth()
    {
        return _partIndex;
    }

    public void SetDepth(int value)
    {
        _partIndex = value;
    }

    public int GetLimit()
    {
        return _locOfPartEnd;
    }

    public void SetLimit(int value)
    {
        _locOfPartEnd = value;
    }

    public bool GetStrict()
    {
        return _decoded;
    }

    public void SetStrict(bool value)
    {
        _decoded = value;
    }
}
