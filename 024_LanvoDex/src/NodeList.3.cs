/*
 * Keeps child elements in the groups held by Groups and addresses them by one flat index that runs
 * across all groups. The baselineY field starts at UnsetBaseline. The first text run added sets
 * it, and later runs are moved onto that Y. GetChild, GetLeafCount and the enumerator feed the
 * aggregate queries: average spacing, total length, first point and the tallest measured text run.
 * The list also shifts all leaves by an offset.
 */
using LanvoDex.Actions;
using System;
using System.Collections;
using System.Drawing;
using System.Reflection;
using System.Runtime.CompilerServices;

[DefaultMember("Item")]
internal partial class NodeList : CompositeElement
{
	internal NodeList()
	{
		// Starting at the sentinel lets the first TextRunEnumerator passed to AddNode fix the
		// baseline.
		baselineY = UnsetBaseline;
	}

	internal NodeList(ArrayList group)
	{
		baselineY = UnsetBaseline;
		// The whole list goes in as one group through Groups.AddGroup rather than through a
		// per-item AddNode call.
		Groups.AddGroup(group);
	}

	internal NodeList(ElementEnumerator node)
	{
		baselineY = UnsetBaseline;
		// A NodeList argument is flattened: each of its leaves is added on its own through
		// AddNode, so runs inside it are baseline-aligned too.
		NodeList list = node as NodeList;
		if (list != null)
		{
			for (int i = 0; i < list.GetLeafCount(); i++)
			{
				AddNode(list.GetChild(i));
			}
			return;
		}
		AddNode(node);
	}

	internal NodeSegment CreateSegment(int length)
	{
		// The segment always starts at 0 and covers the requested length of this list's groups.
		return new NodeSegment(0, length, Groups);
	}

	internal override bool AddNode(ElementEnumerator node)
	{
		TextRunEnumerator run = node as TextRunEnumerator;
		if (run != null)
		{
			AlignToBaseline(run);
		}
		return base.AddNode(node);
	}

	private void AlignToBaseline(TextRunEnumerator run)
	{
		// The first run sets the baseline from its own Y. A later run at (30,52) after a baseline
		// of 50 is moved to (30,50), keeping X. A first run at Y exactly -1 leaves the baseline
		// unset.
		if (baselineY == UnsetBaseline)
		{
			NodeList list = this;
			PointF location = run.GetLocation();
			list.baselineY = location.Y;
			return;
		}
		PointF current = run.GetLocation();
		if (current.Y != baselineY)
		{
			PointF point = run.GetLocation();
			run.SetLocation(new PointF(point.X, baselineY));
		}
	}

	internal void OffsetAll(PointF offset)
	{
		// Each leaf's first point is moved by the offset, so (5,5) with offset (2,-1) becomes
		// (7,4).
		for (int i = 0; i < GetLeafCount(); i++)
		{
			PointF point = GetChild(i).GetFirstPoint();
			GetChild(i).SetPoint(new PointF(point.X + offset.X, point.Y + offset.Y));
		}
	}

	[SpecialName]
	internal override float GetAverageSpacing()
	{
		// Averages 2n-1 values: the spacing of each of the n children plus the n-1 gaps between
		// neighbours. Three children with spacing 1 and gaps of 4 give (3+8)/5 = 2.2. An empty
		// list returns 0.
		float result = GetLeafCount() > 0 ? GetChild(GetLeafCount() - 1).GetAverageSpacing() : 0f;
		for (int i = 0; i < GetLeafCount() - 1; i++)
		{
			result += (float)ElementMath.GetGap(GetChild(i), GetChild(i + 1));
			result += GetChild(i).GetAverageSpacing();
		}
		if (GetLeafCount() > 0)
		{
			return result / (2 * GetLeafCount() - 1);
		}
		return 0f;
	}

	[SpecialName]
	internal RectangleF GetBounds()
	{
		return base.GetBounds();
	}

	[SpecialName]
	internal ElementEnumerator GetChild(int index)
	{
		// With a child count of 1 only the first group is indexed. Otherwise the index is reduced
		// by each group's size until it falls inside one. For groups of sizes 2 and 3, index 3
		// becomes 1 in the second group. Negative or too-large indexes throw
		// InvalidOperationException.
		if (GetChildCount() == 1)
		{
			if (index < 0)
			{
				throw new InvalidOperationException(PdfNamedAction.DecodeString("", 18));
			}
			if (index < Groups.GetGroup(0).Count)
			{
				return (ElementEnumerator)Groups.GetGroup(0)[index];
			}
			throw new InvalidOperationException(PdfNamedAction.DecodeString("", 18));
		}
		if (GetChildCount() <= 1)
		{
			throw new InvalidOperationException(PdfNamedAction.DecodeString("", 18));
		}
		for (int group = 0; group < Groups.GetGroupCount(); group++)
		{
			if (index < 0)
			{
				throw new InvalidOperationException(PdfNamedAction.DecodeString("", 18));
			}
			if (index < Groups.GetGroup(group).Count)
			{
				return (ElementEnumerator)Groups.GetGroup(group)[index];
			}
			index -= Groups.GetGroup(group).Count;
		}
		throw new InvalidOperationException(PdfNamedAction.DecodeString("", 18));
	}

	[SpecialName]
	internal override float GetTotalLength()
	{
		float result = 0f;
		// Sums the total length of each segment's element, disposing the enumerator in finally
		// when it supports IDisposable.
		IEnumerator enumerator = GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				NodeSegment segment = (NodeSegment)enumerator.Current;
				result += segment.GetElement().GetTotalLength();
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		return result;
	}

	[SpecialName]
	internal int GetChildCount()
	{
		return GetItemCount();
	}

	[SpecialName]
	internal override PointF GetFirstPoint()
	{
		// Uses the first leaf, so an empty list throws from GetChild.
		return GetChild(0).GetFirstPoint();
	}

	[SpecialName]
	internal override void SetPoint(PointF point)
	{
		base.SetPoint(point);
	}

	[SpecialName]
	internal int GetLeafCount()
	{
		// Adds up the item counts of all groups, with a shortcut for the single-group case.
		if (Groups.GetGroupCount() == 1)
		{
			return Groups.GetGroup(0).Count;
		}
		int result = 0;
		for (int i = 0; i < Groups.GetGroupCount(); i++)
		{
			result += Groups.GetGroup(i).Count;
		}
		return result;
	}

	[SpecialName]
	internal float GetMaxHeight()
	{
		// Takes the tallest measured text among direct runs and, for a TextBlock, among both its
		// enumerated segments and AllRuns. Other element types are skipped, and the result is 0
		// when there are no runs.
		float result = 0f;
		IEnumerator enumerator = GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				NodeSegment segment = (NodeSegment)enumerator.Current;
				TextRunEnumerator run = segment.GetElement() as TextRunEnumerator;
				if (run != null)
				{
					SizeF size = run.GetFont().MeasureString(run.GetName());
					result = Math.Max(result, size.Height);
					continue;
				}
				TextBlock block = segment.GetElement() as TextBlock;
				if (block == null)
				{
					continue;
				}
				IEnumerator blockEnumerator = block.GetEnumerator();
				try
				{
					while (blockEnumerator.MoveNext())
					{
						NodeSegment child = (NodeSegment)blockEnumerator.Current;
						result = MaxRunHeight(result, child);
					}
				}
				finally
				{
					IDisposable disposable = blockEnumerator as IDisposable;
					if (disposable != null)
					{
						disposable.Dispose();
					}
				}
				TextRunCollection runs = block.AllRuns();
				IEnumerator runEnumerator = runs.GetEnumerator();
				try
				{
					while (runEnumerator.MoveNext())
					{
						NodeSegment child = (NodeSegment)runEnumerator.Current;
						result = MaxRunHeight(result, child);
					}
				}
				finally
				{
					IDisposable disposable = runEnumerator as IDisposable;
					if (disposable != null)
					{
						disposable.Dispose();
					}
				}
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		return result;
	}

	private static float MaxRunHeight(float height, NodeSegment segment)
	{
		// Segments that are not text runs leave the height unchanged.
		TextRunEnumerator run = segment.GetElement() as TextRunEnumerator;
		if (run != null)
		{
			SizeF size = run.GetFont().MeasureString(run.GetName());
			height = Math.Max(height, size.Height);
		}
		return height;
	}

	static NodeList()
	{
		// -1 serves as the "no baseline yet" marker compared against baselineY.
		UnsetBaseline = -1f;
	}
}
