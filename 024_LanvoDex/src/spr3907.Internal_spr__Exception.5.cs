/*
 * Holds layout items in one or more rows and treats them as one flat sequence. GetItem and
 * TotalCount index across the rows in order, and Offset, Length and StartPoint work over that
 * sequence. Accepted items that report points are snapped to the Y of the first such item. That Y
 * is kept in currentY, and UnsetValue (-1) means none has been seen yet.
 */
using LanvoDex.Actions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Reflection;
using System.Runtime.CompilerServices;

[DefaultMember("Item")]
internal partial class LayoutGroup : LayoutContainer
{
	internal LayoutGroup()
	{
		currentY = UnsetValue;
	}

	internal LayoutGroup(ArrayList row)
	{
		currentY = UnsetValue;
		rows.add(row);
	}

	/// <summary>
	/// A group argument is flattened, not nested. Each of its items goes through Accept, so each
	/// one is also aligned.
	/// </summary>
	internal LayoutGroup(LayoutItem item)
	{
		currentY = UnsetValue;
		LayoutGroup group = item as LayoutGroup;
		if (group != null)
		{
			for (int i = 0; i < group.TotalCount(); i++)
			{
				Accept(group.GetItem(i));
			}
			return;
		}
		Accept(item);
	}

	internal LayoutRun CreateRun(int index)
	{
		return new LayoutRun(0, index, rows);
	}

	internal override bool Accept(LayoutItem item)
	{
		PointVisitor visitor = item as PointVisitor;
		if (visitor != null)
		{
			alignToLine(visitor);
		}
		return base.Accept(item);
	}

	private void alignToLine(PointVisitor item)
	{
		// The first point-bearing item only fixes the line and is not moved.
		if (currentY == UnsetValue)
		{
			currentY = item.StartPoint().Y;
			return;
		}
		PointF position = item.StartPoint();
		if (position.Y == currentY)
		{
			return;
		}
		// Only Y is changed, and X is kept.
		PointF start = item.StartPoint();
		item.SetOrigin(new PointF(start.X, currentY));
	}

	internal void Offset(PointF delta)
	{
		for (int i = 0; i < TotalCount(); i++)
		{
			PointF position = GetItem(i).StartPoint();
			GetItem(i).SetOrigin(new PointF(position.X + delta.X, position.Y + delta.Y));
		}
	}

	[SpecialName]
	internal override float Length()
	{
		// Adds every item length and the spacing between each neighbouring pair, then divides by
		// the number of terms (n lengths plus n−1 gaps). For example, lengths 10 and 20 with a gap
		// of 4 give 34 / 3 ≈ 11.33.
		float total = TotalCount() > 0 ? GetItem(TotalCount() - 1).Length() : 0f;
		for (int i = 0; i < TotalCount() - 1; i++)
		{
			total += (float)SpanSpacing.getSpanSpace(GetItem(i), GetItem(i + 1));
			total += GetItem(i).Length();
		}
		if (TotalCount() > 0)
		{
			return total / (float)(2 * TotalCount() - 1);
		}
		return 0f;
	}

	[SpecialName]
	internal LayoutItem GetItem(int index)
	{
		int key = 17;
		if (GetCount() == 1)
		{
			if (index < 0 || index >= rows.get(0).Count)
			{
				throw new InvalidOperationException(PdfNamedAction.DecodeString(string.Empty, key));
			}
			return (LayoutItem)rows.get(0)[index];
		}
		// This point is reached with no rows reported, so any index is out of range.
		if (GetCount() <= 1)
		{
			throw new InvalidOperationException(PdfNamedAction.DecodeString(string.Empty, key));
		}
		// Maps a flat index to a row by subtracting each row's size in turn. For example, rows of
		// 3 and 2 with index 4 give index 1 of the second row. A negative or too-large index
		// throws.
		for (int row = 0; row < rows.size(); row++)
		{
			if (index < 0)
			{
				throw new InvalidOperationException(PdfNamedAction.DecodeString(string.Empty, key));
			}
			if (index < rows.get(row).Count)
			{
				return (LayoutItem)rows.get(row)[index];
			}
			index -= rows.get(row).Count;
		}
		throw new InvalidOperationException(PdfNamedAction.DecodeString(string.Empty, key));
	}

	[SpecialName]
	internal override float TotalWeight()
	{
		float total = 0f;
		// The enumerator yields LayoutRun objects, and the weights of their contents are summed.
		IEnumerator enumerator = GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				LayoutRun run = (LayoutRun)enumerator.Current;
				total += run.getContent().TotalWeight();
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
		return total;
	}

	[SpecialName]
	internal int GetCount()
	{
		return getRowCount();
	}

	[SpecialName]
	internal override PointF StartPoint()
	{
		// Throws through GetItem when the group is empty.
		return GetItem(0).StartPoint();
	}

	[SpecialName]
	internal override void SetOrigin(PointF origin)
	{
		base.SetOrigin(origin);
	}

	[SpecialName]
	internal int TotalCount()
	{
		if (rows.size() == 1)
		{
			return rows.get(0).Count;
		}
		int total = 0;
		for (int i = 0; i < rows.size(); i++)
		{
			total += rows.get(i).Count;
		}
		return total;
	}

	static LayoutGroup()
	{
		UnsetValue = -1f;
	}
}
