/// <summary>
/// Hands out a non-generic System.Collections.Hashtable.
/// </summary>
internal interface IHashtableSource
{
	System.Collections.Hashtable GetHashtable();
}
