/// <summary>
/// Holds one DataEntry. The constructor creates it, so Data() returns an object until the setter
/// replaces it.
/// </summary>
internal class DataHolder
{
    private DataEntry data;

    public DataHolder()
    {
        this.Data(new DataEntry());
    }

    [System.Runtime.CompilerServices.SpecialName]
    public DataEntry Data()
    {
        return this.data;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Data(DataEntry value)
    {
        this.data = value;
    }
}
