/// <summary>
/// Holds one byte array, which stays null until SetData replaces it.
/// </summary>
class Subroutine
{
    private byte[] data;

    public byte[] GetData()
    {
        return data;
    }

    public void SetData(byte[] value)
    {
        data = value;
    }

}
