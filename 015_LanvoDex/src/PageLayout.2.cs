/*
 * Groups page elements into a layout by vertical position and derives line spacing and height from
 * the gaps between its items' Y coordinates. ResolveChildren is the entry point for adding
 * content. VisitEach sends each element through it, and it flattens layouts and containers
 * recursively, wraps child nodes in a NodeGroup, and merges a group into an existing child group
 * on the same line when the two overlap enough. ComputeOffsets feeds AverageSpacing and
 * PreferredHeight. FindIndex lets a child look up its own gap in its parent's offsets.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal class PageLayout : ElementContainer
{
	public PageLayout()
	{
	}

	internal override void Render(RenderContext A_0)
	{
		base.Render(A_0);
		ElementRenderer.DrawBounds(A_0, this.Bounds, ElementRenderer.LayoutColor);
	}

	/// <summary>
	/// Only group and break elements are placed directly. If either overlap ratio reaches
	/// OverlapThreshold, the element goes into the first child group whose Location.Y and Bounds.Y
	/// Comparer.AreClose matches. Otherwise base.ResolveChildren adds it. Layouts and other
	/// containers are flattened item by item, and a ChildNode is wrapped in a NodeGroup so it
	/// re-enters the first branch. It returns false only for an element that is none of these
	/// types.
	/// </summary>
	internal override bool ResolveChildren(DocumentElement A_0)
	{
		bool flag = true;
		if (A_0 is NodeGroup || A_0 is BreakElement)
		{
			if (Comparer.OverlapRatio(A_0, this) >= PageLayout.OverlapThreshold || Comparer.OverlapRatio(this, A_0) >= PageLayout.OverlapThreshold)
			{
				bool flag2 = false;
				IEnumerator enumerator = this.GetEnumerator();
				try
				{
					while (enumerator.MoveNext())
					{
						LayoutItem op = (LayoutItem)enumerator.Current;
						if (Comparer.AreClose(op.Element().Location.Y, A_0.Location.Y))
						{
							float y = op.Element().Bounds.Y;
							if (Comparer.AreClose(y, A_0.Bounds.Y, 1.5) && op.Element() is NodeGroup)
							{
								((ElementContainer)(NodeGroup)op.Element()).ResolveChildren(A_0);
								flag2 = true;
								break;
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
				// No same-line child group took the element, so it is added to this layout itself.
				if (!flag2)
				{
					base.ResolveChildren(A_0);
				}
			}
			else
			{
				base.ResolveChildren(A_0);
			}
			return flag;
		}
		ChildNode childNode = A_0 as ChildNode;
		PageLayout layout = A_0 as PageLayout;
		bool flag3 = true;
		if (layout != null)
		{
			foreach (LayoutItem op3 in layout)
			{
				this.ResolveChildren(op3.Element());
			}
		}
		else if (childNode != null)
		{
			NodeGroup a_ = new NodeGroup(childNode);
			this.ResolveChildren(a_);
		}
		else
		{
			ElementContainer container = A_0 as ElementContainer;
			if (container == null)
			{
				flag3 = false;
			}
			else
			{
				IEnumerator enumerator4 = container.GetEnumerator();
				try
				{
					while (enumerator4.MoveNext())
					{
						LayoutItem op4 = (LayoutItem)enumerator4.Current;
						this.ResolveChildren(op4.Element());
					}
				}
				finally
				{
					IDisposable disposable2 = enumerator4 as IDisposable;
					if (disposable2 != null)
					{
						disposable2.Dispose();
					}
				}
			}
		}
		return flag3;
	}

	internal override void VisitEach(ArrayList A_0)
	{
		foreach (DocumentElement a_ in A_0)
		{
			this.ResolveChildren(a_);
		}
	}

	/// <summary>
	/// Needs more than two items. It returns the mean gap between neighbouring items divided by
	/// Margin, and 0 otherwise.
	/// </summary>
	internal float AverageSpacing
	{
		get
		{
			double num;
			if (this.Count() > 2)
			{
				num = Statistics.Mean(this.ComputeOffsets()) / (double)this.Margin;
			}
			else
			{
				num = 0.0;
			}
			return (float)num;
		}
	}

	/// <summary>
	/// Returns the Y gaps between consecutive items from index A_0 up to A_1 - 1. For example, A_0
	/// = 2 and A_1 = 5 gives Y3 - Y2 and Y4 - Y3. The list is empty when A_1 &lt;= A_0 + 1.
	/// </summary>
	internal ArrayList ComputeDifferences(int A_0, int A_1)
	{
		if (A_0 < 0 || A_1 > this.Count())
		{
			throw new ArgumentException(PdfNamedAction.DecodeString("Statement", 16) + this.ToString());
		}
		ArrayList arrayList = new ArrayList();
		int num = A_1 - A_0 - 1;
		int num2 = 0;
		while (num2 < num)
		{
			PointF pointF = this.ItemAt(num2 + A_0 + 1).Location;
			float y = pointF.Y;
			PointF pointF2 = this.ItemAt(num2 + A_0).Location;
			double value = y - pointF2.Y;
			arrayList.Add(value);
			num2++;
		}
		return arrayList;
	}

	/// <summary>
	/// Entry k is item k+1's Y minus item k's Y. With fewer than two items the list is empty.
	/// </summary>
	internal ArrayList ComputeOffsets()
	{
		ArrayList arrayList;
		if (this.Count() > 1)
		{
			arrayList = new ArrayList();
			double num = (double)this.ItemAt(0).Location.Y;
			int num2 = 1;
			while (num2 < this.Count())
			{
				double num3 = (double)this.ItemAt(num2).Location.Y;
				double value = num3 - num;
				arrayList.Add(value);
				num = num3;
				num2++;
			}
			return arrayList;
		}
		arrayList = new ArrayList();
		return arrayList;
	}

	/// <summary>
	/// Item 0 is never tested. A match at item n returns n - 1, which is the ComputeOffsets index
	/// of the gap leading into that item. It returns -1 when there is no match.
	/// </summary>
	internal int FindIndex(DocumentElement A_0)
	{
		int num = 1;
		while (num < this.Count())
		{
			if ((double)this.ItemAt(num).Location.Y == (double)A_0.Location.Y)
			{
				return num - 1;
			}
			num++;
		}
		return -1;
	}

	/// <summary>
	/// With several items it rounds the mean gap to the nearest half: gaps of 12 and 13 give a mean
	/// of 12.5, doubled to 25, rounded to 25, then 12.5, and the final int cast truncates that to
	/// 12. A lone layout takes its gap from its parent, or the parent's own height if FindIndex
	/// finds nothing. It uses its own height when that value is under 6 and short by more than 1.
	/// </summary>
	internal float PreferredHeight
	{
		get
		{
			double a = 0.0;
			if (this.Count() > 1)
			{
				ArrayList arrayList = this.ComputeOffsets();
				a = Statistics.Mean(arrayList) * 2.0;
				a = Math.Round(a);
				a /= 2.0;
			}
			else if (this.Parent() != null)
			{
				PageLayout parent = this.Parent() as PageLayout;
				if (parent != null)
				{
					ArrayList arrayList3 = parent.ComputeOffsets();
					int num3 = parent.FindIndex(this);
					if (num3 > -1)
					{
						a = (double)arrayList3[num3];
					}
					else
					{
						a = parent.PreferredHeight;
					}
					if (a < 6.0)
					{
						double num2 = (double)this.Bounds.Height;
						if (num2 - a > 1.0)
						{
							a = num2;
						}
					}
				}
			}
			// With no gap found, a single item's tallest child plus 0.5 is used, or 1 for a break.
			// Failing that, 12 is used, and negative results become 0.
			if (a == 0.0)
			{
				if (this.Count() == 1)
				{
					for (int i = 0; i < this.ItemAt(0).ChildCount(); i++)
					{
						BreakElement breakElement = this.ItemAt(0).ItemAt(i) as BreakElement;
						if (breakElement == null)
						{
							a = Math.Max(a, this.ItemAt(0).ItemAt(i).Bounds.Height + 0.5);
						}
						else
						{
							a = Math.Max(a, 1.0);
						}
					}
				}
				if (a == 0.0)
				{
					a = 12.0;
				}
			}
			int result;
			if (a < 0.0)
			{
				result = 0;
			}
			else
			{
				result = (int)a;
			}
			return result;
		}
	}

	internal HorizontalAlignmentEnum Alignment
	{
		get
		{
			return this.DefaultAlignment();
		}
	}

	private HorizontalAlignmentEnum DefaultAlignment()
	{
		return HorizontalAlignmentEnum.Left;
	}


	public static float OverlapThreshold = 0.75f;


	public static float LineTolerance = 1.5f;
}
