/*
 * Gathers layout nodes into one flat group and derives line spacing from the Y differences between
 * consecutive children. Add is the way in for all content. Nested groups and other sinks are
 * flattened, blocks are wrapped as styled text, and text or leaf nodes that overlap an existing
 * styled text line at the same height are merged into it. CollectDeltas supplies the gaps that
 * AverageGap and ContentHeight summarize. IndexOf maps a child back to its gap, so a one-item
 * group can borrow spacing from its parent group.
 */
using System;
using System.Collections;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal class ElementGroup : IElementSink
{
	/// <summary>
	/// Runs the base visit first, then records this group's bounds in the layout log under the
	/// group kind.
	/// </summary>
	internal override void Accept(LayoutVisitor A_0)
	{
		base.Accept(A_0);
		LayoutLog.Record(A_0, this.Bounds(), LayoutLog.GroupKind);
	}

	internal override bool Add(LayoutNode A_0)
	{
		if (A_0 is StyledTextBlock || A_0 is Leaf)
		{
			// When neither overlap measure reaches Tolerance (0.75), the node is appended as is;
			// otherwise it becomes a candidate for merging into an existing line.
			if (!(LayoutMath.Overlap(A_0, this) >= ElementGroup.Tolerance) && !(LayoutMath.Overlap(this, A_0) >= ElementGroup.Tolerance))
			{
				base.Add(A_0);
				return true;
			}
			bool flag = false;
			IEnumerator enumerator3 = this.GetEnumerator();
			try
			{
				while (enumerator3.MoveNext())
				{
					ContentNode content = (ContentNode)enumerator3.Current;
					// A node merges only into a styled text child whose location Y matches and
					// whose bounds Y lies within 1.5; the first match wins and the remaining
					// children are not checked.
					if (LayoutMath.NearlyEqual(content.Node().Location().Y, A_0.Location().Y)
						&& LayoutMath.NearlyEqual(content.Node().Bounds().Y, A_0.Bounds().Y, 1.5)
						&& content.Node() is StyledTextBlock)
					{
						((StyledTextBlock)content.Node()).Add(A_0);
						flag = true;
						break;
					}
				}
			}
			finally
			{
				IDisposable disposable3 = enumerator3 as IDisposable;
				if (disposable3 != null)
				{
					disposable3.Dispose();
				}
			}
			// No matching line was found, so the overlapping node is appended on its own; either
			// way the call reports success.
			if (!flag)
			{
				base.Add(A_0);
			}
			return true;
		}
		ElementGroup group = A_0 as ElementGroup;
		if (group != null)
		{
			// Each child of the nested group is re-added through this method, so the same merge
			// and wrap rules apply to it instead of the group staying one child.
			IEnumerator enumerator = group.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					ContentNode content = (ContentNode)enumerator.Current;
					this.Add(content.Node());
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
			return true;
		}
		Block2 block = A_0 as Block2;
		if (block != null)
		{
			// The wrapped block is re-added, so it then takes the styled text path above.
			StyledTextBlock styled = new StyledTextBlock(block);
			this.Add((LayoutNode)styled);
			return true;
		}
		IElementSink sink = A_0 as IElementSink;
		if (sink != null)
		{
			IEnumerator enumerator2 = sink.GetEnumerator();
			try
			{
				while (enumerator2.MoveNext())
				{
					ContentNode content = (ContentNode)enumerator2.Current;
					this.Add(content.Node());
				}
			}
			finally
			{
				IDisposable disposable2 = enumerator2 as IDisposable;
				if (disposable2 != null)
				{
					disposable2.Dispose();
				}
			}
			return true;
		}
		// Any other node kind is refused and the caller gets false.
		return false;
	}

	/// <summary>
	/// Adds nodes in list order through Add and ignores its results, so nodes of a refused kind are
	/// left out without error.
	/// </summary>
	internal override void AddRange(ArrayList A_0)
	{
		IEnumerator enumerator = A_0.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				LayoutNode node = (LayoutNode)enumerator.Current;
				this.Add(node);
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
	}

	/// <summary>
	/// Divides the average gap between consecutive children by Margin(); groups with two or fewer
	/// children report 0.
	/// </summary>
	internal float AverageGap()
	{
		double num;
		if (this.Count() > 2)
		{
			num = (double)SequenceStats.Average(this.CollectDeltas());
			num /= (double)this.Margin();
		}
		else
		{
			num = 0.0;
		}
		return (float)num;
	}

	/// <summary>
	/// Returns the Y gaps between consecutive children from index A_0 up to but not including A_1,
	/// so A_0 = 2 and A_1 = 5 give Y3 - Y2 and Y4 - Y3. An A_1 beyond Count or a negative A_0
	/// throws ArgumentException.
	/// </summary>
	internal ArrayList GetDeltas(int A_0, int A_1)
	{
		if (A_1 > this.Count())
		{
			throw new ArgumentException("" + this.ToString());
		}
		if (A_0 >= 0)
		{
			ArrayList arrayList = new ArrayList();
			int num = A_1 - A_0 - 1;
			int num2 = 0;
			while (num2 < num)
			{
				double value = this.ItemAt(num2 + A_0 + 1).Location().Y - this.ItemAt(num2 + A_0).Location().Y;
				arrayList.Add(value);
				num2++;
			}
			return arrayList;
		}
		throw new ArgumentException("" + this.ToString());
	}

	/// <summary>
	/// Gap k is child k+1's Y minus child k's Y, so n children give n - 1 gaps and fewer than two
	/// give an empty list.
	/// </summary>
	internal ArrayList CollectDeltas()
	{
		ArrayList result;
		if (this.Count() > 1)
		{
			double num = (double)this.ItemAt(0).Location().Y;
			int num2 = 1;
			ArrayList arrayList = new ArrayList();
			while (num2 < this.Count())
			{
				double pValue = (double)this.ItemAt(num2).Location().Y - num;
				arrayList.Add(pValue);
				num = (double)this.ItemAt(num2).Location().Y;
				num2++;
			}
			result = arrayList;
		}
		else
		{
			result = new ArrayList();
		}
		return result;
	}

	/// <summary>
	/// Finds the first child from index 1 onward whose Y equals the node's Y exactly and returns
	/// the index of the gap leading into it in CollectDeltas. A match at child 0 is never reported,
	/// and -1 means none was found.
	/// </summary>
	internal int IndexOf(LayoutNode A_0)
	{
		int num = 1;
		while (num < this.Count())
		{
			if ((double)this.ItemAt(num).Location().Y == (double)A_0.Location().Y)
			{
				return num - 1;
			}
			num++;
		}
		return -1;
	}

	/// <summary>
	/// With several children, the average gap is rounded to the nearest half (an average of 13.8
	/// becomes 27.6, then 28, then 14) and truncated to int at the end.
	/// </summary>
	internal float ContentHeight()
	{
		double val = 0.0;
		if (this.Count() > 1)
		{
			ArrayList arrayList = this.CollectDeltas();
			double num = SequenceStats.Average(arrayList);
			num *= 2.0;
			num = Math.Round(num);
			val = num / 2.0;
		}
		else if (this.Parent() != null)
		{
			// A lone child borrows the gap its parent group has at this group's position, or the
			// parent's own height when the position is not found.
			ElementGroup parent = this.Parent() as ElementGroup;
			if (parent != null)
			{
				ArrayList arrayList2 = parent.CollectDeltas();
				int index = parent.IndexOf((LayoutNode)this);
				if (index > -1)
				{
					val = (double)arrayList2[index];
				}
				else
				{
					val = parent.ContentHeight();
				}
				// A borrowed value under 6 that is more than 1 below this group's own height is
				// replaced by that height.
				if (val < 6.0 && this.Bounds().Height - val > 1.0)
				{
					val = this.Bounds().Height;
				}
			}
		}
		if (val == 0.0)
		{
			// If the value is still zero, a single child's parts decide it: leaf parts count 1 and
			// other parts their height plus 0.5, with 12 as the last default.
			if (this.Count() == 1)
			{
				for (int i = 0; i < this.ItemAt(0).ChildCount(); i++)
				{
					Leaf leaf = this.ItemAt(0).ItemAt(i) as Leaf;
					if (leaf != null)
					{
						val = Math.Max(val, 1.0);
					}
					else
					{
						val = Math.Max(val, this.ItemAt(0).ItemAt(i).Bounds().Height + 0.5);
					}
				}
			}
			if (val == 0.0)
			{
				val = 12.0;
			}
		}
		// Negative results, which descending Y positions produce, are clamped to 0.
		if (val < 0.0)
		{
			return 0;
		}
		return (int)val;
	}

	internal HorizontalAlignmentEnum Alignment()
	{
		return this.ComputeAlignment();
	}

	private HorizontalAlignmentEnum ComputeAlignment()
	{
		return HorizontalAlignmentEnum.Left;
	}

	static ElementGroup()
	{
		// Tolerance is the overlap limit that Add compares against.
		ElementGroup.Tolerance = 0.75f;
		ElementGroup.Threshold = 1.5f;
	}

	internal static float Tolerance;

	internal static float Threshold;
}
