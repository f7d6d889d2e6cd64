using System.Collections.ObjectModel;

/// <summary>
/// A typed, mutable list of TelephoneProperty items with the standard Collection behaviour.
/// </summary>
internal sealed class ItemCollection2 : System.Collections.ObjectModel.Collection<TelephoneProperty>
{
    public ItemCollection2()
    {
    }
}
