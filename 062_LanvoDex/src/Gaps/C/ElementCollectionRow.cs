using System;
using System.Collections;
using System.Drawing;
using System.Reflection;
using LanvoDex.Actions;

// The row class of the element group ElementCollection2 (ElementAt(row), FindNeighbours, CollectRows),
// taken from 062 Converted.cs, where it is named PointPath (not compiled; that name is held by other
// classes): the same class as 015 RowCollection : ContentNode2. Store and member names lined up with
// the compiled ElementCollection2 (elementStore = TextFlow) and LayoutElement (.2 names by position).
[DefaultMember("Item")]
internal class ElementCollectionRow : ElementCollection2
{
	private static readonly float UnsetY;

	private float baselineY;

	static ElementCollectionRow()
	{
		UnsetY = -1f;
	}

	internal ElementCollectionRow()
	{
		this.baselineY = ElementCollectionRow.UnsetY;
	}

	internal ElementCollectionRow(ArrayList list)
	{
		this.baselineY = ElementCollectionRow.UnsetY;
		base.elementStore.AddLine(list);
	}

	internal ElementCollectionRow(BaseElement element)
	{
		this.baselineY = ElementCollectionRow.UnsetY;
		ElementCollectionRow path = element as ElementCollectionRow;
		if (path != null)
		{
			for (int i = 0; i < path.TotalCount; i++)
			{
				this.AddElement(path.ElementAt(i));
			}
		}
		else
		{
			this.AddElement(element);
		}
	}

	internal ElementWrapper GetSegment(int index)
	{
		return new ElementWrapper(0, index, base.elementStore);
	}

	internal override bool AddElement(BaseElement element)
	{
		PageElementSequence inline = element as PageElementSequence;
		if (inline != null)
		{
			this.AlignToBaseline(inline);
		}
		return base.AddElement(element);
	}

	private void AlignToBaseline(PageElementSequence element)
	{
		if (this.baselineY != ElementCollectionRow.UnsetY)
		{
			PointF current = element.IsEnabled();
			if (current.Y == this.baselineY)
			{
				return;
			}
			PointF anchor = element.IsEnabled();
			element.SetPosition(new PointF(anchor.X, this.baselineY));
			return;
		}
		this.baselineY = element.IsEnabled().Y;
	}

	internal void Translate(PointF offset)
	{
		for (int i = 0; i < this.TotalCount; i++)
		{
			PointF anchor = this.ElementAt(i).IsEnabled();
			this.ElementAt(i).SetPosition(new PointF(anchor.X + offset.X, anchor.Y + offset.Y));
		}
	}

	internal override float Width()
	{
		float total = this.TotalCount > 0 ? this.ElementAt(this.TotalCount - 1).Width() : 0f;
		for (int i = 0; i < this.TotalCount - 1; i++)
		{
			total += (float)GeometryHelper.Distance(this.ElementAt(i), this.ElementAt(i + 1));
			total += this.ElementAt(i).Width();
		}
		if (this.TotalCount > 0)
		{
			return total / (2 * this.TotalCount - 1);
		}
		return 0f;
	}

	internal new BaseElement ElementAt(int index)
	{
		int messageKey = 18;
		if (this.ResolveCount() == 1)
		{
			if (index < 0 || index >= base.elementStore[0].Count)
			{
				throw new InvalidOperationException(PdfNamedAction.b("", messageKey));
			}
			return (BaseElement)base.elementStore[0][index];
		}
		if (this.ResolveCount() <= 1)
		{
			throw new InvalidOperationException(PdfNamedAction.b("", messageKey));
		}
		for (int i = 0; i < base.elementStore.GetLineCount(); i++)
		{
			if (index < 0)
			{
				throw new InvalidOperationException(PdfNamedAction.b("", messageKey));
			}
			if (index < base.elementStore[i].Count)
			{
				return (BaseElement)base.elementStore[i][index];
			}
			index -= base.elementStore[i].Count;
		}
		throw new InvalidOperationException(PdfNamedAction.b("", messageKey));
	}

	internal override float Weight()
	{
		float total = 0f;
		foreach (ElementWrapper wrapper in this)
		{
			total += wrapper.GetElement().Weight();
		}
		return total;
	}

	internal int ResolveCount()
	{
		return this.Count();
	}

	internal override PointF IsEnabled()
	{
		return this.ElementAt(0).IsEnabled();
	}

	internal override void SetPosition(PointF value)
	{
		base.SetPosition(value);
	}

	internal int TotalCount
	{
		get
		{
			if (base.elementStore.GetLineCount() == 1)
			{
				return base.elementStore[0].Count;
			}
			int total = 0;
			for (int i = 0; i < base.elementStore.GetLineCount(); i++)
			{
				total += base.elementStore[i].Count;
			}
			return total;
		}
	}
}
