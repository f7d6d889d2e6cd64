/*
 * Collects sprῙ elements into a flat list of children and measures the vertical spacing between
 * them. When an element is added, overlap-qualified sprᣝ or sprἉ elements go into a matching sprᣝ
 * child or onto this container. Nested containers are broken up into their children, and a sprẽ
 * element is wrapped in a new sprᣝ first. The spacing value comes from the start-Y gaps between
 * consecutive children, and falls back to the parent's gaps, the item heights or 12.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Runtime.CompilerServices;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal class spr᷿ : spr᭰
{
	private static readonly float OverlapThreshold;

	private static readonly float PositionTolerance;

	internal override void ᜀ(sprᱬ A0)
	{
		base.ᜀ(A0);
		sd.ᜀ(A0, this.ᜆ(), sd.ᜃ);
	}

	internal override bool ᜀ(sprῙ A0)
	{
		if (A0 is sprᣝ || A0 is sprἉ)
		{
			// Either argument order reaching 0.75 qualifies.
			if (tf.ᜑ(A0, this) >= OverlapThreshold || tf.ᜑ(this, A0) >= OverlapThreshold)
			{
				bool handled = false;
				foreach (sprᦴ item in this)
				{
					PointF start = item.ᜇ().ᜂ();
					if (!tf.ᜀ(start.Y, A0.ᜂ().Y))
					{
						continue;
					}
					RectangleF bounds = item.ᜇ().ᜆ();
					if (!tf.ᜀ(bounds.Y, A0.ᜆ().Y, 1.5))
					{
						continue;
					}
					// Only the first child that passes both Y checks and is a sprᣝ receives A0. A
					// passing child of another type is skipped.
					if (item.ᜇ() is sprᣝ)
					{
						((spr᭰)(sprᣝ)item.ᜇ()).ᜀ(A0);
						handled = true;
						break;
					}
				}
				// With no match, or below the threshold, A0 is appended to this container. Both
				// paths return true.
				if (!handled)
				{
					base.ᜀ(A0);
				}
				return true;
			}
			base.ᜀ(A0);
			return true;
		}

		// Another block is broken up, so its children are merged one by one instead of being
		// nested.
		spr᷿ block = A0 as spr᷿;
		if (block != null)
		{
			foreach (sprᦴ item in block)
			{
				ᜀ(item.ᜇ());
			}
			return true;
		}

		sprẽ element = A0 as sprẽ;
		if (element != null)
		{
			// The wrapper goes back through this method, so it gets the overlap handling.
			sprᣝ line = new sprᣝ(element);
			ᜀ((sprῙ)line);
			return true;
		}

		// Any other container is broken up too. Unrecognised elements return false and are not
		// added.
		spr᭰ container = A0 as spr᭰;
		if (container == null)
		{
			return false;
		}
		foreach (sprᦴ item in container)
		{
			ᜀ(item.ᜇ());
		}
		return true;
	}

	internal override void ᜀ(ArrayList A0)
	{
		foreach (sprῙ item in A0)
		{
			ᜀ(item);
		}
	}

	[SpecialName]
	internal float ᜁ()
	{
		double num;
		// ᜃ yields one gap fewer than the child count, so at least two gaps are needed.
		if (dsx() > 2)
		{
			num = sprᩋ.ᜀ(ᜃ());
			num /= ᜍ();
		}
		else
		{
			num = 0.0;
		}
		return (float)num;
	}

	internal ArrayList ᜀ(int A_0, int A_1)
	{
		if (A_0 < 0 || A_1 > this.dsx())
		{
			throw new ArgumentException(PdfNamedAction.b("\u0340\u2540႒ᑔᕖᤘ", 18) + base.ToString());
		}
		ArrayList arrayList = new ArrayList();
		// Yields the gaps among children A_0 through A_1-1. For example, A_0=1 and A_1=4 give
		// child2-child1 and child3-child2.
		int num = A_1 - A_0 - 1;
		for (int i = 0; i < num; i++)
		{
			PointF pointF = base.ᜀ(i + A_0 + 1).ᜂ();
			float y = pointF.Y;
			PointF t = base.ᜀ(i + A_0).ᜂ();
			double value = y - t.Y;
			arrayList.Add(value);
		}
		return arrayList;
	}

	internal ArrayList ᜃ()
	{
		ArrayList result = new ArrayList();
		if (this.dsx() > 1)
		{
			// Start Y values of 10, 24 and 38 give the gaps 14 and 14. With fewer than two
			// children the list is empty.
			double num = base.ᜀ(0).ᜂ().Y;
			for (int i = 1; i < this.dsx(); i++)
			{
				PointF pointF = base.ᜀ(i).ᜂ();
				double num2 = pointF.Y;
				double value = num2 - num;
				result.Add(value);
				num = num2;
			}
		}
		return result;
	}

	internal int ᜁ(sprῙ A0)
	{
		for (int i = 1; i < this.dsx(); i++)
		{
			PointF pointF = base.ᜀ(i).ᜂ();
			if (pointF.Y == A0.ᜂ().Y)
			{
				// Returns i-1 so the result indexes ᜃ's gap list. Child 0 is never matched, and
				// the comparison uses exact float equality.
				return i - 1;
			}
		}
		return -1;
	}

	[SpecialName]
	internal float ᜄ()
	{
		double height = 0.0;
		if (this.dsx() > 1)
		{
			ArrayList gaps = ᜃ();
			height = sprᩋ.ᜀ(gaps);
			// Rounds to the nearest 0.5 (13.3 becomes 13.5), but the final int cast truncates this
			// to 13.
			height *= 2.0;
			height = Math.Round(height);
			height /= 2.0;
		}
		else if (ᜦ() != null)
		{
			spr᷿ parent = ᜦ() as spr᷿;
			if (parent != null)
			{
				ArrayList parentGaps = parent.ᜃ();
				// Uses the parent's gap that ends at this block, or the parent's own value if no
				// child matches.
				int index = parent.ᜁ(this);
				if (index <= -1)
				{
					height = parent.ᜄ();
				}
				else
				{
					height = (double)parentGaps[index];
				}
				if (height < 6.0)
				{
					RectangleF bounds = ᜆ();
					if (bounds.Height - height > 1.0)
					{
						height = ᜆ().Height;
					}
				}
			}
		}
		if (height == 0.0)
		{
			if (this.dsx() == 1)
			{
				for (int i = 0; i < base.ᜀ(0).ᜌ(); i++)
				{
					sprἉ item = base.ᜀ(0).ᜀ(i) as sprἉ;
					if (item == null)
					{
						// sprἉ items count as 1. Other items count as their height plus 0.5.
						height = Math.Max(height, base.ᜀ(0).ᜀ(i).ᜆ().Height + 0.5);
					}
					else
					{
						height = Math.Max(height, 1.0);
					}
				}
			}
			if (height == 0.0)
			{
				height = 12.0;
			}
		}
		if (height < 0.0)
		{
			return 0f;
		}
		return (int)height;
	}

	[SpecialName]
	internal HorizontalAlignmentEnum ᜇ()
	{
		return this.GetHorizontalAlignment();
	}

	private HorizontalAlignmentEnum GetHorizontalAlignment()
	{
		return HorizontalAlignmentEnum.Left;
	}

	private bool TryGetLineOffsets(out ArrayList leftOffsets, out ArrayList centerOffsets, out ArrayList rightOffsets)
	{
		bool result = true;
		leftOffsets = new ArrayList();
		centerOffsets = new ArrayList();
		rightOffsets = new ArrayList();
		// Any sprἉ item anywhere makes the method return false.
		for (int i = 0; i < this.dsx(); i++)
		{
			for (int j = 0; j < base.ᜀ(i).ᜌ(); j++)
			{
				if (base.ᜀ(i).ᜀ(j) is sprἉ)
				{
					result = false;
					break;
				}
			}
		}
		if (!result)
		{
			return result;
		}
		result = false;
		for (int k = 0; k < this.dsx(); k++)
		{
			RectangleF rectangleF = base.ᜀ(k).ᜆ();
			double left = rectangleF.Left;
			RectangleF rectangleF2 = this.ᜆ();
			leftOffsets.Add(Math.Abs(left - rectangleF2.Left));
			// The last child adds no right or center offset unless it is the only child, so three
			// children give 3 left offsets and 2 of each other kind.
			if (k != this.dsx() - 1 || this.dsx() == 1)
			{
				rectangleF = base.ᜀ(k).ᜆ();
				double right = rectangleF.Right;
				rectangleF2 = this.ᜆ();
				rightOffsets.Add(Math.Abs(right - rectangleF2.Right));
				PointF pointF = base.ᜀ(k).ᜧ();
				double x = pointF.X;
				PointF t = this.ᜧ();
				centerOffsets.Add(Math.Abs(x - t.X));
				result = true;
			}
		}
		return result;
	}

	public spr᷿()
	{
	}

	static spr᷿()
	{
		OverlapThreshold = 0.75f;
		PositionTolerance = 1.5f;
	}
}
