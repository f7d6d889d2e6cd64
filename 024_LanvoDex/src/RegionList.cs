/*
 * Groups item keys into regions and merges regions whose bounds overlap. The constructor builds a
 * RegionModel over a RectSplitter, sets its position to -1 and gathers text elements from the
 * render context. Insert puts each key into the first region that already contains it, or into a
 * new region. Clip then folds overlapping regions together and drops the absorbed ones. Cache is
 * built from the model on first access.
 */
using System;
using System.Collections;
using System.Drawing;

internal class RegionList
{
	internal RegionList(RenderContext context)
	{
		this.model = new RegionModel(new RectSplitter(context));
		((ITreeCursor)this.model).SetPosition(-1);
		this.CollectTextElements(context);
	}

	internal RegionModel Model
	{
		get
		{
			return this.model;
		}
	}

	internal NodeCache Cache
	{
		get
		{
			// The cache is created once and reused on later reads.
			bool flag = this.cache == null;
			if (flag)
			{
				bool flag2 = this.Model != null;
				if (!flag2)
				{
					throw new InvalidOperationException("");
				}
				this.cache = this.Model.CreateCache();
			}
			return this.cache;
		}
	}

	internal int Count
	{
		get
		{
			return this.items.Count;
		}
	}

	internal RegionItem this[int index]
	{
		get
		{
			return (RegionItem)this.items[index];
		}
	}

	internal ArrayList Children
	{
		get
		{
			return this.children;
		}
	}

	internal void MergeShapes(ShapeCollection shapes)
	{
		for (int i = 0; i < shapes.Count; i++)
		{
			this.Insert(shapes.GetItem(i));
		}
	}

	/// <summary>
	/// A key already held by a region is added to the first such region, so no duplicate region is
	/// created.
	/// </summary>
	internal void Insert(ItemKey key)
	{
		int num = this.IndexOf(key);
		bool flag = num != -1;
		if (flag)
		{
			this[num].Add(key);
		}
		else
		{
			RegionItem item = new RegionItem();
			item.Add(key);
			this.Add(item);
		}
	}

	/// <summary>
	/// Passes repeat until none merges, because a merge grows region i's bounds and can make it
	/// overlap regions already checked. Absorbed regions are only flagged, so indexes stay valid
	/// until the backward removal at the end.
	/// </summary>
	internal void Clip()
	{
		bool[] array = new bool[this.Count];
		bool flag = true;
		while (flag)
		{
			flag = false;
			for (int i = this.Count - 1; i >= 0; i--)
			{
				bool flag2 = array[i];
				if (flag2)
				{
					continue;
				}
				for (int j = i - 1; j >= 0; j--)
				{
					bool flag3 = array[j];
					if (flag3)
					{
						continue;
					}
					RectangleF rectangleF = RectangleF.Intersect(this[i].Bounds, this[j].Bounds);
					// Rectangles that only share an edge give, for example, width 0 and height 10,
					// which still counts as overlap and merges them.
					bool flag4 = rectangleF.Width != 0f || rectangleF.Height != 0f;
					if (flag4)
					{
						this[i].Merge(this[j]);
						array[j] = true;
						flag = true;
					}
				}
			}
		}
		for (int k = this.Count - 1; k >= 0; k--)
		{
			bool flag5 = array[k];
			if (flag5)
			{
				this.items.RemoveAt(k);
			}
		}
	}

	internal void Reset()
	{
		for (int i = 0; i < this.Count; i++)
		{
			this[i].Reset();
		}
	}

	internal void Close()
	{
		for (int i = 0; i < this.Count; i++)
		{
			this[i].Close();
		}
	}

	private int IndexOf(ItemKey key)
	{
		int result = -1;
		int i = 0;
		while (i < this.Count)
		{
			bool flag = this[i].Contains(key);
			if (flag)
			{
				result = i;
				break;
			}
			i++;
		}
		return result;
	}

	private void Add(RegionItem item)
	{
		this.items.Add(item);
	}

	private void CollectTextElements(RenderContext context)
	{
		this.children = new ArrayList();
		ElementContainer container = context;
		bool flag = container.ChildCount > 0;
		if (flag)
		{
			// If the first child is a ShapeGroup, only that group's children are scanned for text
			// elements.
			bool flag2 = container.GetChild(0) is ShapeGroup;
			if (flag2)
			{
				container = (container.GetChild(0) as ElementContainer);
			}
			for (int i = 0; i < container.ChildCount; i++)
			{
				TextElement element = container.GetChild(i) as TextElement;
				bool flag3 = element != null;
				if (flag3)
				{
					this.children.Add(element);
				}
			}
		}
	}

	private RegionModel model;

	private NodeCache cache;

	private readonly ArrayList items = new ArrayList();

	private ArrayList children;
}
