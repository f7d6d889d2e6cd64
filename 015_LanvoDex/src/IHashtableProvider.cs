/*
 * Supplies its contents as a non-generic Hashtable.
 */
using System.Collections;

internal interface IHashtableProvider
{
	Hashtable ToHashtable();
}
