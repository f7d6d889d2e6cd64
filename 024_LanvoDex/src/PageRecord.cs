/// <summary>
/// Pairs a NativePoint page setting with a page number.
/// </summary>
internal struct PageRecord
{
    public NativePoint pageSettings;
    public int pageNumber;
}
