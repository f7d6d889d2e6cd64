/// <summary>
/// Maps a CacheEntry to a Channel2, with the resolving logic supplied by the caller.
/// </summary>
internal delegate Channel2 ResolverDelegate(CacheEntry entry);
