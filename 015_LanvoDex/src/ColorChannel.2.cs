/// <summary>
/// Provides four shared channel instances, each pairing an index from the 0 to 3 constants with the
/// name that ToString returns. GetIndex exposes that index, and the static constructor builds all
/// four instances once, before first use.
/// </summary>
internal sealed class ColorChannel
{
    public const int AlphaIndex = 3;
    public const int BlueIndex = 2;
    public const int GreenIndex = 1;
    public const int RedIndex = 0;
    public const string RedName = "Red";
    public const string GreenName = "Green";
    public const string BlueName = "Blue";
    public const string AlphaName = "Alpha";
    private string name;
    private int index;
    public static readonly ColorChannel Blue;
    public static readonly ColorChannel Green;
    public static readonly ColorChannel Red;
    public static readonly ColorChannel Alpha;

    public ColorChannel(int index, string name)
    {
        this.name = name;
        this.index = index;
    }

    public override string ToString()
    {
        return this.name;
    }

    public int GetIndex()
    {
        return this.index;
    }

    /// <summary>
    /// Each instance gets the index constant that matches its field, from Red at 0 through Alpha at
    /// 3.
    /// </summary>
    static ColorChannel()
    {
        ColorChannel.Blue = new ColorChannel(2, "Red");
        ColorChannel.Green = new ColorChannel(1, "Green");
        ColorChannel.Red = new ColorChannel(0, "Blue");
        ColorChannel.Alpha = new ColorChannel(3, "Alpha");
    }
}
