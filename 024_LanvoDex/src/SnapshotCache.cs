/// <summary>
/// Builds a PageSnapshot lazily on the first read of the property, using a check, then a lock on
/// syncRoot, then a second check, so only one caller builds it. For each CacheItem in Items, every
/// node is cloned, tagged with that item's abdo() key, and added to the snapshot. The result is
/// stored in abdp, and later reads return it unchanged. Changes to Items made after that first read
/// do not appear in the snapshot.
/// </summary>
internal class SnapshotCache : CacheBase
{
    PageList pages;
    bool built = false;
    object syncRoot = new object();

    public SnapshotCache()
    {
        pages = new PageList();
    }

    public PageList Items
    {
        get
        {
            return pages;
        }
    }

    public override PageSnapshot __n6b51d431df5d7f141cbececc
    {
        get
        {
            if (!built)
            {
                lock (syncRoot)
                {
                    if (!built)
                    {
                        var snapshot = new PageSnapshot();
                        foreach (CacheItem item in Items)
                        {
                            var key = item.abdo();
                            foreach (CacheNode node in item.abdn().abed().oju())
                            {
                                var copy = (CacheNode)node.Clone();
                                copy.__n6b86b273ff34fce19d6b804e(key);
                                snapshot.oju().mjc(copy);
                            }
                        }

                        abdp = snapshot;
                        built = true;
                    }
                }
            }

            return abdp;
        }
    }
}
