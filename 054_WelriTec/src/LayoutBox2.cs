/*
 * Computes and adjusts a rectangle used to lay out an item. Constructors store an original
 * rectangle and a spacing accessor, then derive content bounds by subtracting margin and padding
 * and applying table-cell and paragraph rules. The working bounds start equal to the content
 * bounds, unless a constructor is given them separately. Later calls such as AdjustLeft,
 * SetLeftEdge and AdjustTop shrink the working bounds from the left or top while keeping the right
 * or bottom edge. ResetContentBounds puts the content bounds back.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;

internal class LayoutBox2
{
	private RectangleF originalBounds;

	private RectangleF contentBounds;

	private RectangleF bounds;

	private IPairAccessor spacing;

	/// <summary>
	/// When true, positions outside the bounds that are passed to AdjustLeft and AdjustTop are
	/// clamped to the nearest edge; when false, they throw ArgumentException.
	/// </summary>
	private bool isEnabled = true;

	public RectangleF Bounds()
	{
		return bounds;
	}

	public void Bounds(RectangleF A_0)
	{
		bounds = A_0;
	}

	public double BaseWidth()
	{
		return OriginalBounds().Width;
	}

	public double BaseHeight()
	{
		return OriginalBounds().Height;
	}

	public double ContentWidth()
	{
		return ContentBounds().Width;
	}

	public double ContentHeight()
	{
		return ContentBounds().Height;
	}

	public bool IsEnabled()
	{
		return isEnabled;
	}

	public void IsEnabled(bool A_0)
	{
		isEnabled = A_0;
	}

	/// <summary>
	/// Margin is the second value of the spacing accessor and Padding is the first; both read
	/// through the spacing field.
	/// </summary>
	public FrameSpacing Margin()
	{
		return spacing.Second();
	}

	public FrameSpacing Padding()
	{
		return spacing.First();
	}

	public RectangleF OriginalBounds()
	{
		return originalBounds;
	}

	public RectangleF ContentBounds()
	{
		return contentBounds;
	}

	internal void ContentBounds(RectangleF A_0)
	{
		contentBounds = A_0;
	}

	public RectangleF ResolvedBounds()
	{
		return Bounds();
	}

	internal void SetBounds(RectangleF A_0)
	{
		Bounds(A_0);
	}

	public LayoutBox2()
		: this(default(RectangleF), null, null)
	{
	}

	public LayoutBox2(RectangleF A_0)
		: this(A_0, null, null)
	{
	}

	/// <summary>
	/// Passes null for both spacing and item, so the content bounds equal the original rectangle
	/// whichever way A_1 is set.
	/// </summary>
	public LayoutBox2(RectangleF A_0, bool A_1)
		: this(A_0, null, null, A_1)
	{
	}

	public LayoutBox2(RectangleF A_0, IPairAccessor A_1)
	{
		originalBounds = A_0;
		spacing = A_1;
		CalculateContentBounds();
	}

	/// <summary>
	/// Uses A_1 as both the original and the content bounds without applying any spacing, while A_0
	/// becomes the working bounds.
	/// </summary>
	public LayoutBox2(RectangleF A_0, RectangleF A_1, IPairAccessor A_2)
	{
		originalBounds = A_1;
		spacing = A_2;
		contentBounds = A_1;
		Bounds(A_0);
	}

	public LayoutBox2(RectangleF A_0, IPairAccessor A_1, LayoutItem A_2)
	{
		originalBounds = A_0;
		spacing = A_1;
		CalculateContentBounds(A_2);
	}

	public LayoutBox2(RectangleF A_0, IPairAccessor A_1, LayoutItem A_2, bool A_3)
	{
		originalBounds = A_0;
		spacing = A_1;
		CalculateContentBounds(A_2, A_3);
	}

	/// <summary>
	/// Moves the left edge to A_0 and keeps the right edge fixed; for example, X=10, Width=100 and
	/// A_0=30 give X=30, Width=80.
	/// </summary>
	public void AdjustLeft(double A_0)
	{
		if (A_0 < (double)Bounds().Left || A_0 > (double)Bounds().Right)
		{
			if (!IsEnabled())
			{
				throw new ArgumentException("Invalid column position");
			}
			if (A_0 < (double)Bounds().Left)
			{
				A_0 = Bounds().Left;
			}
			else
			{
				A_0 = Bounds().Right;
			}
		}
		RectangleF rectangleF = Bounds();
		rectangleF.Width = (float)((double)rectangleF.Right - A_0);
		rectangleF.X = (float)A_0;
		Bounds(rectangleF);
	}

	/// <summary>
	/// Unlike AdjustLeft, any position is accepted; past the right edge the width becomes 0, so the
	/// right edge then moves along with X.
	/// </summary>
	internal void SetLeftEdge(double A_0)
	{
		RectangleF rectangleF = Bounds();
		rectangleF.Width = (float)((!(rectangleF.Right - A_0 < 0.0)) ? (rectangleF.Right - A_0) : 0.0);
		rectangleF.X = (float)A_0;
		Bounds(rectangleF);
	}

	internal void ResetContentBounds()
	{
		bounds = contentBounds;
	}

	public void AdjustTop(double A_0)
	{
		if (A_0 > (double)Bounds().Bottom || A_0 < (double)Bounds().Top)
		{
			if (!IsEnabled())
			{
				throw new ArgumentException("Invalid row position");
			}
			if (A_0 < (double)Bounds().Top)
			{
				// A position above the top is clamped to just below it, so the height shrinks by
				// 0.1.
				A_0 = Bounds().Top + 0.1f;
			}
			else
			{
				A_0 = Bounds().Bottom;
			}
		}
		RectangleF rectangleF = Bounds();
		rectangleF.Height = (float)((double)rectangleF.Bottom - A_0);
		rectangleF.Y = (float)A_0;
		Bounds(rectangleF);
	}

	public void AlignToBottom()
	{
		// Moving the top to the bottom edge leaves a zero-height box with the same bottom.
		AdjustTop(ResolvedBounds().Bottom);
	}

	public bool FitsWithin(SizeF A_0)
	{
		// Fails when the comparer reports the given width or height as greater than the current
		// bounds.
		if (FloatComparer.aayf(A_0.Width, Bounds().Width) > 0)
		{
			return false;
		}
		if (FloatComparer.aayf(A_0.Height, Bounds().Height, false) > 0)
		{
			return false;
		}
		return true;
	}

	private void CalculateContentBounds(LayoutItem A_0, bool A_1)
	{
		RectangleF rectangleF = originalBounds;
		double num = (double)originalBounds.X;
		double num2 = (double)originalBounds.Y;
		double num3 = originalBounds.Width;
		double num4 = originalBounds.Height;
		// Without an item, the content bounds equal the original rectangle.
		if (A_0 != null)
		{
			double num5 = 0.0;
			double num6 = 0.0;
			double num7 = 0.0;
			double num8 = 0.0;
			if (spacing != null)
			{
				// Example: margin plus padding of 5 from qed, 3 from qeg and 7 from qei, and
				// padding qej of 2, on a 0,0,200,100 rectangle give 5,3,188,95 in the non-cell
				// branch.
				num5 = Margin().qed() + Padding().qed();
				num6 = Margin().qeg() + Padding().qeg();
				num7 = Margin().qei() + Padding().qei();
				num8 = Padding().qej();
			}
			// In this cell case the qed and qeg sums swap roles: qeg offsets X and qed offsets Y,
			// and the qej value comes off the width instead of the height.
			if (A_0 is TableCell && A_0.__n6b86b273ff34fce19d6b804e().__ne629fa6598d732768f7c726b())
			{
				num = (double)originalBounds.X + num6;
				num2 = (double)originalBounds.Y + num5;
				num3 = (double)originalBounds.Width - num6 - num8;
				num4 = (double)originalBounds.Height - num5 - num7;
			}
			else
			{
				num = (double)originalBounds.X + num5;
				num2 = (double)originalBounds.Y + num6;
				num3 = (double)originalBounds.Width - num5 - num7;
				num4 = (double)originalBounds.Height - num6 - num8;
			}
			TableCell tableCell = A_0 as TableCell;
			if (tableCell == null && A_0 is LayoutContainer)
			{
				tableCell = (A_0 as LayoutContainer).oyz() as TableCell;
			}
			// Positive cell spacing widens the content by twice CellSpacingEx.
			if (tableCell != null && tableCell.OwnerRow.OwnerTable.TableFormat.CellSpacing > 0f)
			{
				num3 += tableCell.OwnerRow.OwnerTable.TableFormat.CellSpacingEx * 2f;
			}
			Paragraph paragraph = A_0 as Paragraph;
			if (paragraph != null && paragraph.IsInCell && !((paragraph.OwnerTextBody as TableCell).ft as CellFormat3).jvj())
			{
				num4 -= Margin().qej();
			}
			if (num3 < 0.0)
			{
				num3 = 0.0;
			}
			if (num4 < 0.0)
			{
				num4 = 0.0;
			}
			// For a paragraph whose layout box returns a non-empty rectangle from iqv, the left
			// edge moves to that rectangle's right and the width runs from there to iqx(), floored
			// at 0.
			if (paragraph != null)
			{
				LayoutBox layoutBox = A_0.__n6b86b273ff34fce19d6b804e() as LayoutBox;
				RectangleF rectangleF2 = layoutBox.iqv();
				if (!rectangleF2.IsEmpty || rectangleF2.Right > 0f)
				{
					float num9 = rectangleF2.Right - (float)num;
					num += (double)num9;
					num3 = layoutBox.iqx() - rectangleF2.Right;
					num3 = (num3 < 0.0) ? 0.0 : num3;
				}
			}
		}
		// When A_1 is false, only the horizontal insets apply; Y and the height stay those of the
		// original rectangle.
		if (A_1)
		{
			contentBounds = new RectangleF((float)num, (float)num2, (float)num3, (float)num4);
		}
		else
		{
			contentBounds = new RectangleF(new PointF((float)num, rectangleF.Y), new SizeF((float)num3, rectangleF.Height));
		}
		// The working bounds restart from the new content bounds, which are also handed to the
		// owning layout box for paragraphs.
		Bounds(contentBounds);
		if (A_0 is Paragraph || (A_0 is LayoutContainer && (A_0 as LayoutContainer).oyz() is Paragraph))
		{
			(A_0.__n6b86b273ff34fce19d6b804e() as LayoutBox).iqu(contentBounds);
		}
	}

	private void CalculateContentBounds(LayoutItem A_0)
	{
		CalculateContentBounds(A_0, true);
	}

	private void CalculateContentBounds()
	{
		CalculateContentBounds(null);
	}
}
