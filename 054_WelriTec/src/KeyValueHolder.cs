/*
 * Pairs a string key with an ArrayList of items that starts empty.
 */
using System.Collections;

internal class KeyValueHolder
{
	internal string Key;
	internal ArrayList Items = new ArrayList();
}
