/*
 * An ordered, index-accessible list of Telephone entries with no added behaviour.
 */
using System.Collections.ObjectModel;

internal sealed class TelephoneCollection : Collection<Telephone>
{
    public TelephoneCollection()
    {
    }
}
