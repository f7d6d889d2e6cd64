/*
 * Groups regions into layers and merges layers whose bounds intersect. AddRegion puts each region
 * into the first layer whose hlk accepts it, or into a new layer if none does. RemoveOverlaps then
 * folds intersecting layers together, and CommitAll and ResetAll apply hln or hlm to every layer
 * that remains. The constructor also wraps the document in a NodeCursor and collects the
 * document's BitmapData2 children into Groups. If the document's first child is a Node2, it
 * collects that child's children instead. Result is computed from the cursor on first access and
 * then cached.
 */
using System;
using System.Collections;
using System.Drawing;

internal class SpatialIndex
{
	private readonly ArrayList layers;

	private NodeCursor cursor;

	private TreeNode2 result;

	private ArrayList groups;

	internal SpatialIndex(Document document)
	{
		layers = new ArrayList();
		cursor = new NodeCursor(new DocumentAdapter(document));
		cursor.ejg(-1);
		CollectGroups(document);
	}

	internal NodeCursor Tree
	{
		get
		{
			return cursor;
		}
	}

	internal TreeNode2 Result
	{
		get
		{
			if (result == null)
			{
				if (Tree != null)
				{
					result = Tree.lef();
				}
				else
				{
					throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 21));
				}
			}
			return result;
		}
	}

	internal int EntryCount
	{
		get
		{
			return this.layers.Count;
		}
	}

	internal Layer this[int index]
	{
		get
		{
			return (Layer)this.layers[index];
		}
	}

	internal ArrayList Groups
	{
		get
		{
			return groups;
		}
	}

	internal void AddRange(SegmentGroup group)
	{
		for (int i = 0; i < group.SegmentCount(); i++)
		{
			AddRegion(group.ucv(i));
		}
	}

	internal void AddRegion(Bounds2 region)
	{
		int index = FindLayer(region);
		if (index != -1)
		{
			this[index].hll(region);
		}
		else
		{
			Layer layer = new Layer();
			layer.hll(region);
			AddLayer(layer);
		}
	}

	internal void RemoveOverlaps()
	{
		// Merged layers are only flagged here, so indices stay valid while merging. They are
		// removed from the list after the passes end.
		bool[] removed = new bool[EntryCount];
		bool merged;
		// A merge can enlarge layer i so that it now overlaps layers that earlier passes already
		// checked. Passes therefore repeat until one makes no merge.
		do
		{
			merged = false;
			for (int i = EntryCount - 1; i >= 0; i--)
			{
				if (removed[i])
				{
					continue;
				}
				for (int j = i - 1; j >= 0; j--)
				{
					if (removed[j])
					{
						continue;
					}
					RectangleF overlap = RectangleF.Intersect(this[i].hlo(), this[j].hlo());
					// Touching edges count as overlap. For example, (0,0,10,10) and (10,0,5,10)
					// intersect as (10,0,0,10), whose height of 10 is nonzero, so the two layers
					// merge.
					if (overlap.Width != 0f || overlap.Height != 0f)
					{
						// Layer j is absorbed into the higher-index layer i and then skipped for
						// the rest of the merging.
						this[i].__n5feceb66ffc86f38d952786c(this[j]);
						removed[j] = true;
						merged = true;
					}
				}
			}
		}
		while (merged);
		// Removing from the highest index down keeps the indices of flagged layers not yet removed
		// from shifting.
		for (int k = EntryCount - 1; k >= 0; k--)
		{
			if (removed[k])
			{
				this.layers.RemoveAt(k);
			}
		}
	}

	internal void CommitAll()
	{
		for (int i = 0; i < EntryCount; i++)
		{
			this[i].hln();
		}
	}

	internal void ResetAll()
	{
		for (int i = 0; i < EntryCount; i++)
		{
			this[i].hlm();
		}
	}

	private int FindLayer(Bounds2 region)
	{
		int found = -1;
		for (int i = 0; i < EntryCount; i++)
		{
			// The first match wins, so a region joins the lowest-index layer that accepts it, even
			// if later layers would accept it too.
			if (this[i].hlk(region))
			{
				found = i;
				break;
			}
		}
		return found;
	}

	private void AddLayer(Layer layer)
	{
		this.layers.Add(layer);
	}

	private void CollectGroups(Document document)
	{
		groups = new ArrayList();
		ContentNode node = document;
		if (node.etr() > 0 && node.etq(0) is Node2)
		{
			node = node.etq(0) as ContentNode;
		}
		for (int i = 0; i < node.etr(); i++)
		{
			BitmapData2 bitmap = node.etq(i) as BitmapData2;
			if (bitmap != null)
			{
				groups.Add(bitmap);
			}
		}
	}
}
