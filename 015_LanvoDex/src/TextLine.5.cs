/*
 * Groups layout elements into a line stored in ebt as a series of lists, which the line addresses
 * as one flat index. Constructors start currentY at UnsetY, and every BlockElement added through
 * TryAdd is moved to the Y of the first block. Offset shifts every element. Length averages
 * element lengths together with the values spr៎.mvt gives between neighbours. TotalLength sums the
 * totals of the wrapped segments.
 */
using LanvoDex.Actions;
using System;
using System.Collections;
using System.Drawing;

internal partial class TextLine : sprό
{
	internal TextLine()
	{
		this.currentY = TextLine.UnsetY;
	}

	internal TextLine(ArrayList elements)
	{
		this.currentY = TextLine.UnsetY;
		this.ebt.ᜀ(elements);
	}

	/// <summary>
	/// Another TextLine is taken apart and its elements are added one by one, so each one passes
	/// through TryAdd's Y alignment. Any other element is added as a single item.
	/// </summary>
	internal TextLine(sprᰦ element)
	{
		this.currentY = TextLine.UnsetY;
		TextLine line = element as TextLine;
		if (line != null)
		{
			int num = 0;
			while (num < line.PointCount())
			{
				this.TryAdd(line.GetPoint(num));
				num++;
			}
			return;
		}
		this.TryAdd(element);
	}

	internal IElementWrapper GetSegment(int index)
	{
		return new IElementWrapper(0, index, this.ebt);
	}

	internal override bool TryAdd(sprᰦ element)
	{
		BlockElement block = element as BlockElement;
		if (block != null)
		{
			this.AlignToLine(block);
		}
		return base.TryAdd(element);
	}

	/// <summary>
	/// The first block fixes currentY. A later block at a different Y is moved to it and keeps its
	/// X. If the first block sits at Y = -1, currentY still equals UnsetY, so the next block sets
	/// it instead.
	/// </summary>
	private void AlignToLine(BlockElement block)
	{
		if (this.currentY == TextLine.UnsetY)
		{
			this.currentY = block.Location().Y;
		}
		else if (block.Location().Y != this.currentY)
		{
			PointF pointF = block.Location();
			block.Location(new PointF(pointF.X, this.currentY));
		}
	}

	internal void Offset(PointF offset)
	{
		int i = 0;
		while (i < this.PointCount())
		{
			PointF pointF = this.GetPoint(i).Location();
			this.GetPoint(i).Location(new PointF(pointF.X + offset.X, pointF.Y + offset.Y));
			i++;
		}
	}

	/// <summary>
	/// With n elements, it sums all n lengths plus spr៎.mvt for each of the n-1 adjacent pairs,
	/// then divides by 2n-1, the number of terms. For example, 3 elements give 5 terms. An empty
	/// line returns 0 before any division.
	/// </summary>
	internal override float Length()
	{
		float num = 0f;
		if (this.PointCount() > 0)
		{
			num = this.GetPoint(this.PointCount() - 1).Length();
		}
		int num3 = 0;
		while (num3 < this.PointCount() - 1)
		{
			num += (float)spr៎.mvt(this.GetPoint(num3), this.GetPoint(num3 + 1));
			num += this.GetPoint(num3).Length();
			num3++;
		}
		if (this.PointCount() <= 0)
		{
			return 0f;
		}
		return num / (float)(2 * this.PointCount() - 1);
	}

	/// <summary>
	/// Subtracts each list's count from index until the index falls inside a list. For example,
	/// lists of 3 and 4 with index 5 give item 1 of the second list. A negative index, an index
	/// past the end, or a SegmentCount below 1 throws.
	/// </summary>
	internal sprᰦ GetPoint(int index)
	{
		if (this.SegmentCount() == 1)
		{
			if (index >= 0 && index < this.ebt.ᜀ(0).Count)
			{
				return (sprᰦ)this.ebt.ᜀ(0)[index];
			}
			throw new InvalidOperationException(PdfNamedAction.b("屏展屗層履屟属屣尮尨尪尦尠屒屚屐尶屩屗唈層屖屜尰屩屟尛尙屙屓唆尜伀屇展尞尴尧属", 10));
		}
		if (this.SegmentCount() <= 1)
		{
			throw new InvalidOperationException(PdfNamedAction.b("屏展屗層履屟属屣尮尨尪尦尠屒屚屐尶屩屗唈層屖屜尰屩屟尛尙屙屓唆尜伀屇展尞尴尧属", 10));
		}
		int num = 0;
		if (index >= 0)
		{
			while (num < this.ebt.ᜋ())
			{
				if (index < this.ebt.ᜀ(num).Count)
				{
					return (sprᰦ)this.ebt.ᜀ(num)[index];
				}
				index -= this.ebt.ᜀ(num).Count;
				num++;
			}
			throw new InvalidOperationException(PdfNamedAction.b("屏展屗層履屟属屣尮尨尪尦尠屒屚屐尶屩屗唈層屖屜尰屩屟尛尙屙屓唆尜伀屇展尞尴尧属", 10));
		}
		throw new InvalidOperationException(PdfNamedAction.b("屏展屗層履屟属屣尮尨尪尦尠屒屚屐尶屩屗唈層屖屜尰屩屟尛尙屙屓唆尜伀屇展尞尴尧属", 10));
	}

	internal override float TotalLength()
	{
		float num = 0f;
		foreach (IElementWrapper wrapper in this)
		{
			num += wrapper.ᜇ().TotalLength();
		}
		return num;
	}

	internal int SegmentCount()
	{
		return this.ecb();
	}

	/// <summary>
	/// On an empty line this throws through GetPoint.
	/// </summary>
	internal override PointF Location()
	{
		return this.GetPoint(0).Location();
	}

	internal override void Location(PointF location)
	{
		base.Location(location);
	}

	/// <summary>
	/// A single list returns its own count; otherwise the counts of all lists are summed.
	/// </summary>
	internal int PointCount()
	{
		if (this.ebt.ᜋ() == 1)
		{
			return this.ebt.ᜀ(0).Count;
		}
		int num = 0;
		int num2 = 0;
		while (num2 < this.ebt.ᜋ())
		{
			num += this.ebt.ᜀ(num2).Count;
			num2++;
		}
		return num;
	}

	/// <summary>
	/// UnsetY marks that no block has fixed the line's Y yet.
	/// </summary>
	static TextLine()
	{
		TextLine.UnsetY = -1f;
	}
}
