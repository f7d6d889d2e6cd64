/*
 * Holds named byte arrays in one dictionary, created at construction and exposed directly.
 */
using System.Collections.Generic;

internal sealed class BlobCache
{
	private Dictionary<string, byte[]> _blobs;

	public Dictionary<string, byte[]> Blobs
	{
		get
		{
			return this._blobs;
		}
	}

	public BlobCache()
	{
		this._blobs = new Dictionary<string, byte[]>();
	}
}
