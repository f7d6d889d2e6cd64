/// <summary>
/// Holds two ushort arrays, a primary and a secondary map, exposed through plain get/set properties
/// that store and return the same array reference.
/// </summary>
internal class GlyphMapping
{
    private ushort[] primaryMap;

    private ushort[] secondaryMap;

    public ushort[] PrimaryMap
    {
        get
        {
            return this.primaryMap;
        }
        set
        {
            this.primaryMap = value;
        }
    }

    public ushort[] SecondaryMap
    {
        get
        {
            return this.secondaryMap;
        }
        set
        {
            this.secondaryMap = value;
        }
    }
}
