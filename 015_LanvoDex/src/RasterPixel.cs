/// <summary>
/// Value type holding three channels with get/set pairs. Red and green are ints, while blue is a
/// byte and so is the only channel limited to 0–255.
/// </summary>
struct RasterPixel
{
    int red;
    int green;
    byte blue;
    public int GetRed()
    {
        return red;
    }
    public void SetRed(int value)
    {
        red = value;
    }
    public int GetGreen()
    {
        return green;
    }
    public void SetGreen(int value)
    {
        green = value;
    }
    public byte GetBlue()
    {
        return blue;
    }
    public void SetBlue(byte value)
    {
        blue = value;
    }
}
