/*
 * Empty typed list of VCardAddress items with standard Collection behaviour.
 */
using System.Collections.ObjectModel;

internal sealed class ItemCollection2 : Collection<VCardAddress>
{
    public ItemCollection2()
    {
    }
}
