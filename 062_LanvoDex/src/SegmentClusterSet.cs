/*
 * Groups a page's line segments into clusters, then merges clusters whose bounds overlap. The
 * constructor wraps the page in a root ShapeNode with index -1 and records the page's path
 * elements. Populate sends each segment to the first cluster that accepts it, or to a new one.
 * Prune merges overlapping clusters, and ReindexAll and RebuildAll then visit each remaining
 * cluster in list order. The root's shape collection is fetched on first use and cached.
 */
using System;
using System.Collections;
using System.Drawing;

internal class SegmentClusterSet
{
	private readonly ArrayList clusters = new ArrayList();
	private ShapeNode root;
	private HighlightShapeCollection shapes;
	private ArrayList paths;

	internal SegmentClusterSet(PageContent page)
	{
		this.root = new ShapeNode(new HighlightShape(page));
		this.root.SetIndex(-1);
		this.CollectPaths(page);
	}

	internal ShapeNode Root()
	{
		return this.root;
	}

	internal HighlightShapeCollection CurrentCursor()
	{
		if (this.shapes != null)
		{
			return this.shapes;
		}
		if (this.Root() == null)
		{
			throw new InvalidOperationException("");
		}
		this.shapes = this.Root().GetShapes();
		return this.shapes;
	}

	internal int SlotCount()
	{
		return this.clusters.Count;
	}

	internal SegmentCluster GetSlot(int index)
	{
		return (SegmentCluster)this.clusters[index];
	}

	internal ArrayList Matches()
	{
		return this.paths;
	}

	internal void Populate(LineSegmentCollection segments)
	{
		for (int index = 0; index < segments.Count(); index++)
		{
			this.Insert(segments.GetAt(index));
		}
	}

	internal void Insert(LineSegment segment)
	{
		// Clusters are tried in list order and the first that accepts wins, so a segment that
		// several clusters would accept always joins the earliest one.
		int index = this.FindSlot(segment);
		if (index != -1)
		{
			this.GetSlot(index).Add(segment);
			return;
		}
		SegmentCluster cluster = new SegmentCluster();
		cluster.Add(segment);
		this.AddSlot(cluster);
	}

	internal void Prune()
	{
		// These flags are indexed by the slot positions at entry. No slot is removed until all
		// merging is done, so the indices stay valid throughout.
		bool[] merged = new bool[this.SlotCount()];
		bool changed;
		do
		{
			// The scan repeats while any merge happened, because an absorbing cluster's bounds can
			// grow enough to overlap clusters it missed on an earlier pass.
			changed = false;
			for (int outer = this.SlotCount() - 1; outer >= 0; outer--)
			{
				if (merged[outer])
				{
					continue;
				}
				for (int inner = outer - 1; inner >= 0; inner--)
				{
					if (merged[inner])
					{
						continue;
					}
					RectangleF overlap = RectangleF.Intersect(this.GetSlot(outer).Bounds(), this.GetSlot(inner).Bounds());
					// Disjoint rectangles intersect to an empty rectangle, but two that only share
					// an edge give a zero-width or zero-height strip, so they still count as
					// overlapping and merge.
					if (overlap.Width != 0f || overlap.Height != 0f)
					{
						// The later slot absorbs the earlier one, and the earlier one is skipped
						// for the rest of Prune.
						this.GetSlot(outer).Merge(this.GetSlot(inner));
						merged[inner] = true;
						changed = true;
					}
				}
			}
		}
		while (changed);
		// Removing from the end keeps the positions of the lower slots, which are not yet checked,
		// unchanged.
		for (int index = this.SlotCount() - 1; index >= 0; index--)
		{
			if (merged[index])
			{
				this.clusters.RemoveAt(index);
			}
		}
	}

	internal void ReindexAll()
	{
		for (int index = 0; index < this.SlotCount(); index++)
		{
			this.GetSlot(index).Reindex();
		}
	}

	internal void RebuildAll()
	{
		for (int index = 0; index < this.SlotCount(); index++)
		{
			this.GetSlot(index).Rebuild();
		}
	}

	private int FindSlot(LineSegment segment)
	{
		int found = -1;
		int index = 0;
		while (index < this.SlotCount())
		{
			if (this.GetSlot(index).Accepts(segment))
			{
				found = index;
				break;
			}
			index++;
		}
		return found;
	}

	private void AddSlot(SegmentCluster cluster)
	{
		this.clusters.Add(cluster);
	}

	private void CollectPaths(PageContent page)
	{
		this.paths = new ArrayList();
		ContentGroup group = page;
		// When the page's first item is a DocumentNode, that node's children are scanned instead
		// of the page's. Only direct children that are PathElement objects are collected, with no
		// deeper descent.
		if (group.GetCount() > 0 && group.GetItem(0) is DocumentNode)
		{
			group = group.GetItem(0) as ContentGroup;
		}
		for (int index = 0; index < group.GetCount(); index++)
		{
			PathElement path = group.GetItem(index) as PathElement;
			if (path != null)
			{
				this.paths.Add(path);
			}
		}
	}
}
