/*
 * A delegate that turns a CacheItem into a Connection.
 */
using Spire.License;

internal delegate Connection ItemConverter(CacheItem item);
