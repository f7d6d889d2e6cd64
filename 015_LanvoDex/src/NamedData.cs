/// <summary>
/// Pairs a name with a byte array, each stored and returned through a plain getter and setter.
/// </summary>
internal class NamedData
{
    private string name;

    private byte[] data;

    [System.Runtime.CompilerServices.SpecialName]
    public string Name()
    {
        return name;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetName(string value)
    {
        name = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public byte[] Data()
    {
        return data;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetData(byte[] value)
    {
        // The array is kept by reference, so later changes made through the caller's array show up
        // in Data().
        data = value;
    }
}
