/*
 * Holds named byte arrays in a dictionary that callers read and change through Entries.
 */
using System.Collections.Generic;
internal sealed class BlobStore
{
	private Dictionary<string, byte[]> entries;

	public Dictionary<string, byte[]> Entries()
	{
		return entries;
	}

	/* constructor */
	public BlobStore()
		: base()
	{
		entries = new Dictionary<string, byte[]>();
	}
}
