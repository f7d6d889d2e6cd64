/// <summary>
/// Passes data to HashDigest.ComputeHash and returns whatever that produces.
/// </summary>
internal class DigestHelper
{
    public static byte[] ComputeDigest(byte[] data)
    {
        return HashDigest.ComputeHash(data);
    }
}
