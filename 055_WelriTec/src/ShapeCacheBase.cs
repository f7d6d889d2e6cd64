/*
 * A base class for shape builders that share a Hashtable supplied by the caller. Resolve looks up
 * request.ᜁ(), and on a hit copies the entry's values into the request and returns entry.ᜀ().ᜂ().
 * A miss returns null. Register keys entries by shape. Unregister stores null under the key rather
 * than removing it, and Resolve treats that as a miss too.
 */
using System.Collections;
using System.Drawing;

internal abstract class ShapeCacheBase
{
	internal const float CoordinateSize = 21600f;
	protected readonly ReaderOptions Context;
	private readonly Hashtable cache;
	internal ShapeCacheBase(ReaderOptions context, Hashtable cache)
	{
		this.Context = context;
		this.cache = cache;
	}
	protected BorderSet Resolve(ShapeRequest request, bool useBoundsSize)
	{
		BorderSet result = null;
		CacheEntry entry = (CacheEntry)this.cache[request.ᜁ()];
		if (entry != null)
		{
			request.ᜀ(entry.ᜂ());
			// Only when useBoundsSize is set does the request also receive the size of the entry's
			// bounds.
			if (useBoundsSize)
			{
				RectangleF bounds = entry.ᜂ();
				request.ᜀ(bounds.Size);
			}
			request.ᜀ(entry.ᜁ());
			result = entry.ᜀ().ᜂ();
		}
		return result;
	}
	protected void Register(ShapeObject2 shape, CacheEntry entry)
	{
		this.cache[shape] = entry;
	}
	protected void Unregister(ShapeObject2 shape)
	{
		this.cache[shape] = null;
	}
}
