/// <summary>
/// Shared 256-entry table mapping each byte value to itself, filled once by the static constructor
/// and returned by GetTable.
/// </summary>
internal class IdentityCurve : FunctionBase
{
    public static byte[] IdentityTable;

    public virtual byte[] GetTable()
    {
        return IdentityTable;
    }

    static IdentityCurve()
    {
        IdentityTable = new byte[256];
        for (var i = 0; i <= 255; i++)
        {
            IdentityTable[i] = (byte)i;
        }
    }
}
