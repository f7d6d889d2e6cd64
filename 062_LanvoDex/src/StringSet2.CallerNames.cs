// The lock/unlock/clear/remove members of StringSet2 (015) under the names the watched fonts call them by
// (CacheWrapper, ObservedPdfFont: mtw after construction and in every finally = Lock, mtv before a change = Unlock).
internal partial class StringSet2
{
    internal void mtw() { Lock(); }
    internal void mtv() { Unlock(); }
    internal void mtu() { Clear(); }
    internal void mts(string item) { Remove(item); }
}
