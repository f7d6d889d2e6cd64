/// <summary>
/// Static-only helper returning a double's own GetHashCode value.
/// </summary>
internal class HashHelper
{
    private HashHelper()
    {
    }

    public static int HashOf(double value)
    {
        return value.GetHashCode();
    }
}
