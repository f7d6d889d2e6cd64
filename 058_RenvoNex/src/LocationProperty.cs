/*
 * Holds the LOCATION calendar property as one string. Each constructor that takes a value sends it
 * through the string-setter override. The base class receives only the name and, in one overload,
 * the NamedNodeList.
 */
using RenvoNex;

class LocationProperty : CalendarProperty, IPostalCode
{
    private string location;

    /// <summary>
    /// location stays null until a value is set.
    /// </summary>
    public LocationProperty()
        : base("LOCATION")
    {
    }

    public LocationProperty(string A_0)
        : base("LOCATION")
    {
        this.__n5feceb66ffc86f38d952786c(A_0);
    }

    public LocationProperty(NamedNodeList A_0, string A_1)
        : base("LOCATION", A_0)
    {
        this.__n5feceb66ffc86f38d952786c(A_1);
    }

    protected internal override void __n5feceb66ffc86f38d952786c(string A_0)
    {
        this.location = A_0;
    }

    protected internal override string __n5feceb66ffc86f38d952786c()
    {
        return this.location;
    }
}
