/*
 * Shifts wrapped floating tables and pictures vertically, keeps wrapped pictures inside the page
 * height, and resets wrapping flags on tables and pictures across a layout block tree. The offset
 * and clamp helpers work on the active item's floating shapes and page size, and the recursive
 * walkers visit each child block depth-first. A nested visitor forwards page layout callbacks to
 * this paginator's header and footer methods, with a flag set at construction choosing which ones.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class DocumentPaginator : System.IDisposable
{
	static DocumentPaginator()
	{
		// Runs once, before the first use of the class, so IsInitialized is true from then on.
		IsInitialized = true;
	}

	/// <summary>
	/// Moves each wrapped floating shape by A_0, but only for shapes whose position follows the
	/// text flow. Shapes that are not wrapped, or whose parent is neither a Table nor a DocPicture,
	/// stay where they are.
	/// </summary>
	private void OffsetFloatingObjects(float A_0)
	{
		if (GetActiveItem().FloatingShapes.Count <= 0)
		{
			return;
		}
		foreach (WrapShape _pair in GetActiveItem().FloatingShapes)
		{
			if (!_pair.IsWrapped)
			{
				continue;
			}
			IHasIdentity _entity = _pair.Parent as IHasIdentity;
			if (_entity is Table)
			{
				Table _table = _entity as Table;
				// A table moves only when it is absolutely positioned and measured vertically from
				// its paragraph.
				if (((ITableModel)_table).Layout().UseAbsolutePosition
					&& ((ITableModel)_table).Layout().TablePosition.VertRelationTo == VerticalRelation.Paragraph)
				{
					OffsetItemVertically(_pair, A_0);
				}
			}
			else if (_entity is DocPicture)
			{
				DocPicture _pic = _entity as DocPicture;
				// Inline pictures flow with the text, so they are skipped.
				if (_pic.TextWrappingStyle == TextWrappingStyle.Inline)
				{
					continue;
				}
				if (_pic.VerticalOrigin == VerticalOrigin.Paragraph
					|| _pic.VerticalOrigin == VerticalOrigin.Line
					|| _pic.VerticalOrigin == VerticalOrigin.BottomMarginArea)
				{
					OffsetItemVertically(_pair, A_0);
				}
			}
		}
	}

	private void OffsetItemVertically(WrapShape A_0, float A_1)
	{
		if (null == A_0)
		{
			return;
		}
		RectangleF _itemrect = A_0.Bounds;
		// Only Y changes; X and the size are kept. For example, Y 120 with A_1 15 becomes 135.
		A_0.Bounds = new RectangleF(new PointF(_itemrect.X, _itemrect.Y + A_1), _itemrect.Size);
		A_0.ClipRegion = null;
	}

	private void KeepObjectOnPage(LayoutBlock A_0)
	{
		for (int _idx = 0; _idx < A_0.Children().Count; _idx++)
		{
			LayoutBlock _child = A_0.Children().ItemAt(_idx);
			DocPicture _pic = _child.Owner() as DocPicture;
			// Children that are not pictures, or that are inline, behind or in front of text, are
			// searched recursively. The children of a wrapped picture are not visited.
			if (_pic == null
				|| _pic.TextWrappingStyle == TextWrappingStyle.Inline
				|| _pic.TextWrappingStyle == TextWrappingStyle.Behind
				|| _pic.TextWrappingStyle == TextWrappingStyle.InFrontOfText)
			{
				KeepObjectOnPage(_child);
				continue;
			}
			// HeightScale is a percentage, so a height of 200 at 50 gives 100.
			float _imageheight = _pic.Height * _pic.HeightScale / 100f;
			RectangleF _r = _child.Bounds();
			if (_r.Y + _imageheight > GetActiveItem().lif().PageSize.Height && _imageheight <= GetActiveItem().lif().PageSize.Height)
			{
				// With a page height of 1000, a picture 100 high at Y 950 would reach 1050, so it
				// moves up to Y 900.
				_child.Bounds(new RectangleF(_child.Bounds().X, GetActiveItem().lif().PageSize.Height - _imageheight, _child.Bounds().Width, _child.Bounds().Height));
			}
			else if (_child.Bounds().Y < 0f || _imageheight > GetActiveItem().lif().PageSize.Height)
			{
				// A picture above the page top, or taller than the page, is placed at Y 0.
				_child.Bounds(new RectangleF(_child.Bounds().X, 0f, _child.Bounds().Width, _child.Bounds().Height));
			}
		}
	}

	/// <summary>
	/// Walks the tree depth-first and clears WrapTextAround on every table child.
	/// </summary>
	internal void ApplyWrappingRules(LayoutBlock A_0)
	{
		for (int idx = 0; idx < A_0.Children().Count; idx++)
		{
			LayoutBlock _child = A_0.Children().ItemAt(idx);
			if (_child == null)
			{
				continue;
			}
			if (_child.Owner() is Table)
			{
				Table _tb = _child.Owner() as Table;
				if (_tb.TableFormat.WrapTextAround)
				{
					_tb.TableFormat.WrapTextAround = false;
				}
				if (_tb.IsTextBox && _tb.TextBoxFormat.TextWrappingStyle == TextWrappingStyle.InFrontOfText)
				{
					_tb.TableFormat.WrapTextAround = false;
				}
			}
			// The test is on the parent block's owner, while the cast uses the child's owner.
			if (A_0.Owner() is DocPicture)
			{
				DocPicture _pic = _child.Owner() as DocPicture;
				if (_pic != null && _pic.TextWrappingStyle != TextWrappingStyle.Inline)
				{
					_pic.TextWrappingStyle = TextWrappingStyle.Square;
				}
			}
			ApplyWrappingRules(_child);
		}
	}

	internal class DualPassVisitor : IPageLayoutVisitor
	{
		private DocumentPaginator owner;
		private bool useAlternate;
		private int counter;

		public int Counter
		{
			get
			{
				return counter;
			}
			set
			{
				counter = value;
			}
		}

		public DocumentPaginator Owner
		{
			get
			{
				return owner;
			}
		}

		public bool UseAlternate
		{
			get
			{
				return useAlternate;
			}
		}

		public DualPassVisitor(DocumentPaginator A_0, bool A_1)
		{
			owner = A_0;
			useAlternate = A_1;
		}

		/// <summary>
		/// Without the flag, both rectangles come from GetHeaderFooterRects; with it, they come
		/// from GetFooterRects. The ref and bool arguments are not used.
		/// </summary>
		public bool Arrange(out RectangleF A_0, out RectangleF A_1, ref int A_2, ref bool A_3, bool A_4)
		{
			if (false == useAlternate)
			{
				return owner.GetHeaderFooterRects(out A_0, out A_1);
			}
			return owner.GetFooterRects(out A_0, out A_1);
		}

		/// <summary>
		/// Without the flag, the block is laid out as a footer; with it, as a header.
		/// </summary>
		public void Process(LayoutBlock A_0)
		{
			if (false == useAlternate)
			{
				owner.LayoutFooter(A_0);
				return;
			}
			owner.LayoutHeader(A_0);
		}

		public bool TryHandle(ParagraphHolder A_0, LayoutState A_1, LayoutBlock A_2, ref bool A_3)
		{
			// Always returns false and does nothing for paragraphs.
			return false;
		}

		public void Visit(LayoutBlock A_0)
		{
		}
	}
}
