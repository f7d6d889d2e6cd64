/// <summary>
/// Contract with one member, Release, which takes no arguments and returns nothing.
/// </summary>
internal interface IDisposableHolder
{
    void Release();
}
