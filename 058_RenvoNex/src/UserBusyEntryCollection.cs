/*
 * A plain Collection of UserBusyEntry items with no added behaviour.
 */
using System.Collections.ObjectModel;

internal sealed class UserBusyEntryCollection : Collection<UserBusyEntry>
{
	public UserBusyEntryCollection()
	{
	}
}
