/// <summary>
/// Wraps a single IntRectangle value under the field name Handle.
/// </summary>
internal struct HandleWrapper
{
    public IntRectangle Handle;
}
