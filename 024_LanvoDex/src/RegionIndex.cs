/*
 * Indexes selection overlays for a render context. AddOrUpdate routes each line to the first
 * overlay whose IsInView accepts it, or to a new overlay, and MergeOverlaps then folds
 * intersecting overlays together. The constructor also prepares a RegionReader, whose root node
 * Root reads once and caches, and gathers the context's PdfPath2 items into Annotations.
 * RefreshAll and CommitAll walk every overlay in list order.
 */
using System;
using System.Collections;
using System.Drawing;

internal class RegionIndex
{
	private readonly ArrayList overlays = new ArrayList();

	private RegionReader reader;

	private RegionNode root;

	private ArrayList annotations;

	internal RegionIndex(RenderContext context)
	{
		reader = new RegionReader(new RectangleSplitter(context));
		reader.SetIndex(-1);
		CollectPaths(context);
	}

	internal RegionReader Reader
	{
		get
		{
			return reader;
		}
	}

	internal RegionNode Root
	{
		get
		{
			if (root == null)
			{
				if (Reader == null)
				{
					throw new InvalidOperationException("");
				}
				root = Reader.ReadRoot();
			}
			return root;
		}
	}

	internal int Count
	{
		get
		{
			return overlays.Count;
		}
	}

	internal SelectionOverlay this[int index]
	{
		get
		{
			return (SelectionOverlay)overlays[index];
		}
	}

	internal ArrayList Annotations
	{
		get
		{
			return annotations;
		}
	}

	internal void AddAll(HandleGroup lines)
	{
		for (int i = 0; i < lines.Count; i++)
		{
			AddOrUpdate(lines[i]);
		}
	}

	internal void AddOrUpdate(LineSegment line)
	{
		int index = FindIndex(line);
		if (index != -1)
		{
			this[index].UpdateLayout(line);
			return;
		}
		SelectionOverlay overlay = new SelectionOverlay();
		overlay.UpdateLayout(line);
		AddOverlay(overlay);
	}

	internal void MergeOverlaps()
	{
		// Sized once, because overlays are removed only after all passes finish, so indices stay
		// stable while the loops run.
		bool[] merged = new bool[Count];
		bool changed;
		// Passes repeat until a full pass merges nothing.
		do
		{
			changed = false;
			for (int i = Count - 1; i >= 0; i--)
			{
				if (merged[i])
				{
					continue;
				}
				for (int j = i - 1; j >= 0; j--)
				{
					if (merged[j])
					{
						continue;
					}
					RectangleF overlap = RectangleF.Intersect(this[i].GetSelectionBounds(), this[j].GetSelectionBounds());
					// Only an empty intersection is skipped, so edges that merely touch (zero
					// width, nonzero height) still merge. For example, if overlay 2 overlaps
					// overlay 0, CopyFrom is called on 2 with 0, and 0 is marked for removal.
					if (overlap.Width == 0f && overlap.Height == 0f)
					{
						continue;
					}
					this[i].CopyFrom(this[j]);
					merged[j] = true;
					changed = true;
				}
			}
		}
		while (changed);
		// Removing from the end keeps the lower indices still to be checked from shifting.
		for (int k = Count - 1; k >= 0; k--)
		{
			if (merged[k])
			{
				overlays.RemoveAt(k);
			}
		}
	}

	internal void RefreshAll()
	{
		for (int i = 0; i < Count; i++)
		{
			this[i].ResetHandles();
		}
	}

	internal void CommitAll()
	{
		for (int i = 0; i < Count; i++)
		{
			this[i].LinkHandles();
		}
	}

	private int FindIndex(LineSegment line)
	{
		int result = -1;
		for (int i = 0; i < Count; i++)
		{
			if (this[i].IsInView(line))
			{
				result = i;
				break;
			}
		}
		return result;
	}

	private void AddOverlay(SelectionOverlay overlay)
	{
		overlays.Add(overlay);
	}

	private void CollectPaths(RenderContext context)
	{
		annotations = new ArrayList();
		ContentElementCollection items = context;
		// When the first item is a ShapeGroup2, its own items are scanned instead; items that are
		// not PdfPath2 are ignored.
		if (items.Count > 0 && items[0] is ShapeGroup2)
		{
			items = items[0] as ContentElementCollection;
		}
		for (int i = 0; i < items.Count; i++)
		{
			PdfPath2 path = items[i] as PdfPath2;
			if (path != null)
			{
				annotations.Add(path);
			}
		}
	}
}
