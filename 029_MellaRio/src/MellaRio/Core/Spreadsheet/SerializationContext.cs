// Class held by no folder: the shape ids of a workbook being saved (the drawing group's id clusters: each
// drawing - a sheet's shape collection, by its CollectionIndex - owns whole clusters of 1024 ids, cluster n
// holding ids n*1024 .. n*1024+1023, from cluster 1 on). Written from its callers, the workbook's save steps:
// Register the ids the shapes already have (false when an id lies in another drawing's cluster), count each
// drawing's shapes, give the room left in a drawing's clusters, drop a drawing's clusters before it is
// renumbered, and allocate new clusters for a run of ids. The drawing group record is written from it.
using System.Collections.Generic;

namespace MellaRio.Core.Spreadsheet
{
    internal class SerializationContext
    {
        internal const int ClusterSize = 1024;

        // Owner (collection index) of each cluster in use.
        private readonly SortedDictionary<int, int> clusterOwners = new SortedDictionary<int, int>();
        // Ids used in each cluster (the largest id - cluster start + 1).
        private readonly Dictionary<int, int> clusterUsage = new Dictionary<int, int>();
        // Shapes counted for each drawing.
        private readonly SortedDictionary<int, int> shapeCounts = new SortedDictionary<int, int>();

        // Marks ids firstId..lastId as used by the drawing; false when one lies in a cluster of another drawing.
        public bool Register(int firstId, int lastId, int collectionIndex)
        {
            for (int id = firstId; id <= lastId; id++)
            {
                int cluster = id / ClusterSize;
                int owner;
                if (clusterOwners.TryGetValue(cluster, out owner))
                {
                    if (owner != collectionIndex)
                    {
                        return false;
                    }
                }
                else
                {
                    clusterOwners.Add(cluster, collectionIndex);
                    clusterUsage[cluster] = 0;
                }
                int used = id - cluster * ClusterSize + 1;
                if (used > clusterUsage[cluster])
                {
                    clusterUsage[cluster] = used;
                }
            }
            return true;
        }

        // Counts shapes of the drawing (its shapes, or the objects it holds beside them).
        public void Register(int collectionIndex, int count)
        {
            int current;
            shapeCounts.TryGetValue(collectionIndex, out current);
            shapeCounts[collectionIndex] = current + count;
        }

        // Ids the drawing's clusters hold.
        public int GetReservedIdCount(int collectionIndex)
        {
            int count = 0;
            foreach (KeyValuePair<int, int> pair in clusterOwners)
            {
                if (pair.Value == collectionIndex)
                {
                    count += ClusterSize;
                }
            }
            return count;
        }

        // Gives up the drawing's clusters (its shapes are numbered again).
        public void ClearLocalShapeStorage(int collectionIndex)
        {
            List<int> owned = new List<int>();
            foreach (KeyValuePair<int, int> pair in clusterOwners)
            {
                if (pair.Value == collectionIndex)
                {
                    owned.Add(pair.Key);
                }
            }
            foreach (int cluster in owned)
            {
                clusterOwners.Remove(cluster);
                clusterUsage.Remove(cluster);
            }
        }

        // Takes new clusters after the last one in use for count ids of the drawing; returns the first id.
        public int AllocateIds(int count, int collectionIndex)
        {
            int first = 1;
            foreach (int cluster in clusterOwners.Keys)
            {
                if (cluster >= first)
                {
                    first = cluster + 1;
                }
            }
            int left = count;
            for (int cluster = first; left > 0; cluster++)
            {
                clusterOwners.Add(cluster, collectionIndex);
                clusterUsage[cluster] = left < ClusterSize ? left : ClusterSize;
                left -= ClusterSize;
            }
            return first * ClusterSize;
        }

        // Counts the shapes written for a drawing numbered from scratch.
        public void AppendSpRecordsToZeroHeader(int collectionIndex, int count)
        {
            Register(collectionIndex, count);
        }

        // The drawing group's figures: the largest id in use, the clusters (owner drawing and ids used),
        // the shapes and drawings saved.
        public int MaxShapeId
        {
            get
            {
                int max = 0;
                foreach (KeyValuePair<int, int> pair in clusterUsage)
                {
                    int last = pair.Key * ClusterSize + pair.Value - 1;
                    if (last > max)
                    {
                        max = last;
                    }
                }
                return max;
            }
        }

        public IEnumerable<KeyValuePair<int, int>> Clusters
        {
            get { return clusterOwners; }
        }

        public int GetClusterUsage(int cluster)
        {
            int used;
            clusterUsage.TryGetValue(cluster, out used);
            return used;
        }

        public int ShapesSaved
        {
            get
            {
                int total = 0;
                foreach (int count in shapeCounts.Values)
                {
                    total += count;
                }
                return total;
            }
        }

        public int DrawingsSaved
        {
            get { return shapeCounts.Count; }
        }
    }
}
