/*
 * Gathers text elements into a block of lines and derives line gaps and spacing from the vertical
 * anchors of its children. AddElement routes each incoming element by type: words and text groups
 * that overlap the block merge into a child group on the same line or become new children, text
 * runs are wrapped in a TextGroup, and nested collections are flattened by re-adding their
 * children. The gap lists feed LineSpacing and RelativeLineSpacing, and LineSpacing falls back to
 * the parent block, child heights or 12.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal class LineBlock : ElementCollection2
{
	internal override void Accept(ElementVisitor A_0)
	{
		base.Accept(A_0);
		ElementWriter.DrawBounds(A_0, this.Bounds, ElementWriter.BlockStyle);
	}

	internal override bool AddElement(BaseElement A_0)
	{
		// Stays true for every handled type, because the results of the recursive adds are not
		// passed up, so only an unsupported element returns false.
		bool flag = true;
		if (A_0 is TextGroup || A_0 is WordElement)
		{
			// Overlap is tested in both argument orders, and either ratio reaching 0.75 is enough.
			if (GeometryHelper.OverlapRatio(A_0, this) >= LineBlock.OverlapThreshold || GeometryHelper.OverlapRatio(this, A_0) >= LineBlock.OverlapThreshold)
			{
				bool added = false;
				IEnumerator enumerator = this.GetEnumerator();
				try
				{
					while (enumerator.MoveNext())
					{
						ElementWrapper wrapper = (ElementWrapper)enumerator.Current;
						PointF anchor = wrapper.Element.Anchor;
						if (!GeometryHelper.AreClose(anchor.Y, A_0.Anchor.Y))
						{
							continue;
						}
						RectangleF bounds = wrapper.Element.Bounds;
						// The anchors must be close and the bounds' Y within 1.5 of each other,
						// and only a TextGroup child can absorb the element, so the first match
						// wins.
						if (GeometryHelper.AreClose(bounds.Y, A_0.Bounds.Y, 1.5) && wrapper.Element is TextGroup)
						{
							((TextGroup)wrapper.Element).AddElement(A_0);
							added = true;
							break;
						}
					}
				}
				finally
				{
					IDisposable disposable;
					if ((disposable = (enumerator as IDisposable)) != null)
					{
						disposable.Dispose();
					}
				}
				if (!added)
				{
					base.AddElement(A_0);
				}
			}
			else
			{
				base.AddElement(A_0);
			}
		}
		else
		{
			// A LineBlock is also an ElementCollection2, so it is checked first, and each of its
			// children goes back through AddElement and may merge into existing groups.
			LineBlock lineBlock = A_0 as LineBlock;
			if (lineBlock != null)
			{
				IEnumerator enumerator2 = lineBlock.GetEnumerator();
				try
				{
					while (enumerator2.MoveNext())
					{
						ElementWrapper wrapper2 = (ElementWrapper)enumerator2.Current;
						this.AddElement(wrapper2.Element);
					}
				}
				finally
				{
					IDisposable disposable2;
					if ((disposable2 = (enumerator2 as IDisposable)) != null)
					{
						disposable2.Dispose();
					}
				}
			}
			else
			{
				TextRun textRun = A_0 as TextRun;
				if (textRun != null)
				{
					// Wrapping the run lets the recursive call take the overlap and merge path
					// above.
					TextGroup textGroup = new TextGroup(textRun);
					this.AddElement(textGroup);
				}
				else
				{
					ElementCollection2 collection = A_0 as ElementCollection2;
					if (collection != null)
					{
						IEnumerator enumerator3 = collection.GetEnumerator();
						try
						{
							while (enumerator3.MoveNext())
							{
								ElementWrapper wrapper3 = (ElementWrapper)enumerator3.Current;
								this.AddElement(wrapper3.Element);
							}
						}
						finally
						{
							IDisposable disposable3;
							if ((disposable3 = (enumerator3 as IDisposable)) != null)
							{
								disposable3.Dispose();
							}
						}
					}
					else
					{
						flag = false;
					}
				}
			}
		}
		return flag;
	}

	internal override void AddRange(ArrayList A_0)
	{
		IEnumerator enumerator = A_0.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				BaseElement element = (BaseElement)enumerator.Current;
				// Each item must be a BaseElement or the cast throws, and the results of
				// AddElement are ignored.
				this.AddElement(element);
			}
		}
		finally
		{
			IDisposable disposable;
			if ((disposable = (enumerator as IDisposable)) != null)
			{
				disposable.Dispose();
			}
		}
	}

	internal float RelativeLineSpacing
	{
		get
		{
			double num = 0.0;
			// Needs at least three children, that is two gaps, or the result is 0: anchors at 0,
			// 12 and 24 average 12, which is then divided by AverageArea.
			bool flag = this.Count > 2;
			if (flag)
			{
				num = StatisticsHelper.Average(this.GetLineGaps());
				num /= (double)this.AverageArea;
			}
			else
			{
				num = 0.0;
			}
			return (float)num;
		}
	}

	internal ArrayList GetLineGaps(int A_0, int A_1)
	{
		int num3 = 14;
		// Only the outer limits are checked, and an A_1 at or below A_0 + 1 just yields an empty
		// list.
		if (A_0 < 0 || A_1 > this.Count)
		{
			throw new ArgumentException(PdfNamedAction.b("", num3) + this.ToString());
		}
		ArrayList arrayList = new ArrayList();
		// Children A_0 up to but not including A_1 give A_1 - A_0 - 1 gaps: A_0 = 1 and A_1 = 4
		// give the gaps from child 1 to 2 and from 2 to 3.
		int num = A_1 - A_0 - 1;
		for (int i = 0; i < num; i++)
		{
			double num2 = (double)(this.ElementAt(i + A_0 + 1).Anchor.Y - this.ElementAt(i + A_0).Anchor.Y);
			arrayList.Add(num2);
		}
		return arrayList;
	}

	internal ArrayList GetLineGaps()
	{
		ArrayList arrayList = new ArrayList();
		// Anchors at 100, 112 and 126 give gaps 12 and 14, and a child above its predecessor gives
		// a negative gap.
		if (this.Count > 1)
		{
			double num;
			double num2 = this.ElementAt(0).Anchor.Y;
			for (int i = 1; i < this.Count; i++)
			{
				num = this.ElementAt(i).Anchor.Y;
				double num3 = num - num2;
				arrayList.Add(num3);
				num2 = num;
			}
		}
		return arrayList;
	}

	internal int GetGapIndex(BaseElement A_0)
	{
		// Starts at 1 because gap i - 1 ends at child i, so a match only on child 0, or no exact
		// float match, returns -1.
		int i = 1;
		while (i < this.Count)
		{
			if (this.ElementAt(i).Anchor.Y != A_0.Anchor.Y)
			{
				i++;
			}
			else
			{
				return i - 1;
			}
		}
		return -1;
	}

	internal float LineSpacing
	{
		get
		{
			double num = 0.0;
			if (this.Count > 1)
			{
				ArrayList gaps = this.GetLineGaps();
				num = StatisticsHelper.Average(gaps);
				// Rounds the average to the nearest half unit with Math.Round's to-even midpoints,
				// so 12.3 becomes 12.5 and 12.25 becomes 12, and the int cast at the end truncates
				// 12.5 to 12.
				num *= 2.0;
				num = Math.Round(num);
				num /= 2.0;
			}
			else if (this.Parent != null)
			{
				// A single-line block takes the parent's gap that ends at its own anchor, or else
				// the parent's whole LineSpacing, which can in turn climb further up.
				LineBlock lineBlock = this.Parent as LineBlock;
				if (lineBlock != null)
				{
					ArrayList array = lineBlock.GetLineGaps();
					int num2 = lineBlock.GetGapIndex(this);
					if (num2 > -1)
					{
						num = (double)array[num2];
					}
					else
					{
						num = lineBlock.LineSpacing;
					}
					// A gap under 6 that is more than 1 below the block height is replaced by the
					// height, so gap 4 with height 10 gives 10.
					if (num < 6.0)
					{
						if (this.Bounds.Height - num > 1.0)
						{
							num = (double)this.Bounds.Height;
						}
					}
				}
			}
			if (num == 0.0)
			{
				// With one child, each WordElement in it counts as 1 and any other element as its
				// height plus 0.5, and the largest value is kept.
				if (this.Count == 1)
				{
					for (int i = 0; i < this.ElementAt(0).get_TotalCount(); i++)
					{
						WordElement word = this.ElementAt(0).ElementAt(i) as WordElement;
						if (word != null)
						{
							num = Math.Max(num, 1.0);
						}
						else
						{
							num = Math.Max(num, (double)this.ElementAt(0).ElementAt(i).Bounds.Height + 0.5);
						}
					}
				}
				if (num == 0.0)
				{
					num = 12.0;
				}
			}
			// Negative spacing clamps to 0.
			if (num < 0.0)
			{
				return 0;
			}
			int num3 = (int)num;
			return num3;
		}
	}

	internal HorizontalAlignmentEnum Alignment
	{
		get
		{
			return this.ResolveAlignment();
		}
	}

	private HorizontalAlignmentEnum ResolveAlignment()
	{
		return HorizontalAlignmentEnum.Left;
	}

	public static float OverlapThreshold = 0.75f;

	public static float LineTolerance = 1.5f;
}
