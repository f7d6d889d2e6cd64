/// <summary>
/// Pairs a native handle pointer with an ownership flag and an spr4587 value.
/// </summary>
internal struct HandleRecord
{
    public System.IntPtr handle;
    public bool isOwned;
    public spr4587 data;
}
