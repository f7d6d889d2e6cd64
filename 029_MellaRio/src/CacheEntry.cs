/// <summary>
/// Holds a cached value with its owner node, cell, count, dirty flag and version.
/// </summary>
internal class CacheEntry {
    internal DocumentNode owner;
    internal int count;
    internal object value;
    internal bool dirty;
    internal int version;
    internal Cell cell;
}
