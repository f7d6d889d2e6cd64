/// <summary>
/// Pairs a string name with a byte array; both start null and are set and read through paired
/// get/set methods.
/// </summary>
internal class NamedBinary
{
    #region Fields

    private string name;
    private byte[] data;

    #endregion

    public string Name()
    {
        return name;
    }

    public void Name(string A_0)
    {
        name = A_0;
    }

    public byte[] Data()
    {
        return data;
    }

    public void Data(byte[] A_0)
    {
        data = A_0;
    }
}
