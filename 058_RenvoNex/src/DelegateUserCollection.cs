/*
 * Ordered, indexable list of DelegateUser entries with no behavior beyond Collection<T>.
 */
using System.Collections.ObjectModel;

internal sealed class DelegateUserCollection : Collection<DelegateUser>
{
    public DelegateUserCollection()
    {
    }
}
