/// <summary>
/// Stores two ints and a JpegErrorHandler reference in one struct.
/// </summary>
internal struct IntIntRef
{
    public int First;
    public int Second;
    public JpegErrorHandler Target;
}
