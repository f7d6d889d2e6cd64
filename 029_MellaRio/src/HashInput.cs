/// <summary>
/// Names a session's hash algorithm and its digest length in bytes.
/// </summary>
internal class HashInput
{
    public HashKind Algorithm;
    public uint Length;
}
