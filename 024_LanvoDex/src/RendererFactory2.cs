/*
 * Maps a kind, compared with == against three FontFactory4 values, to a new instance of the
 * matching class; any other kind throws NotSupportedException.
 */
using System;

internal class RendererFactory2 : RendererBase
{
	public IComparer2 __n5feceb66ffc86f38d952786c(KeyedItem kind)
	{
		if (kind == FontFactory4.ogv())
		{
			return new Type1FontWriter2();
		}
		if (kind == FontFactory4.ogw())
		{
			return new ContentStreamParser2();
		}
		if (kind == FontFactory4.ogx())
		{
			return new DocumentReader();
		}
		throw new NotSupportedException();
	}
}
