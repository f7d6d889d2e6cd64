/*
 * Keeps CalendarProperty items as an ordered list, adding nothing to the base collection.
 */
using System.Collections.ObjectModel;
using System.Security.Cryptography;

sealed class CalendarPropertyCollection : Collection<CalendarProperty>
{
	public CalendarPropertyCollection()
	{
	}
}
