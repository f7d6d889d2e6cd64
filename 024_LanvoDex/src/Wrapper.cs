/// <summary>
/// Holds one NativePoint value inside a struct.
/// </summary>
internal struct Wrapper
{
    public NativePoint Inner;
}
