/*
 * Presents part of another element list as its own list: index 0 returns a separate owner element,
 * and every later index reads from the source list shifted by a fixed offset. Length is recomputed
 * from the source on every read, so the range grows or shrinks with its source. Layout and
 * relayout calls go to the innermost non-range source. Before layout is delegated, LayoutRuns may
 * line up the items of a line so that each one starts where the one before it ends.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal class ElementRange : IElementList
{
	private IElementList source;
	private DocumentElement owner;
	private int offset;
	private int length;

	/// <summary>
	/// Starts the range at the current end of the source with no owner, so it is empty at first.
	/// For example, a source of length 5 gives offset 5 and Length 0; if the source grows to 7,
	/// Length becomes 2.
	/// </summary>
	public ElementRange(IElementList source)
	{
		this.source = source;
		this.owner = null;
		this.offset = this.source.Length;
		this.length = 0;
	}

	/// <summary>
	/// Requires a non-null source and owner and a non-negative offset. The length field is left
	/// unset because Length recomputes it from the source on every read.
	/// </summary>
	public ElementRange(IElementList source, DocumentElement owner, int offset)
	{
		if (source == null)
		{
			throw new ArgumentNullException("sec");
		}
		if (owner == null)
		{
			throw new ArgumentNullException("footnote");
		}
		if (offset < 0)
		{
			throw new ArgumentOutOfRangeException("rowIndex", offset, "rowIndex");
		}
		this.source = source;
		this.owner = owner;
		this.offset = offset;
	}

	internal DocumentElement Owner
	{
		get
		{
			return this.owner;
		}
	}

	public IElementList Source
	{
		get
		{
			// Walks down chains of nested ranges recursively and returns the first list that is
			// not an ElementRange.
			ElementRange range = this.source as ElementRange;
			if (range == null)
			{
				return this.source;
			}
			return range.Source;
		}
	}

	public ElementRoot Root
	{
		get
		{
			// Uses the immediate source, not the innermost one; the cast throws
			// InvalidCastException if that source is not a DocumentElement.
			return ((DocumentElement)this.source).Root;
		}
	}

	ElementRoot DocumentElement.Root
	{
		get
		{
			return this.Root;
		}
	}

	public void LayoutRuns(IShapeVisitor visitor, LayoutBox box)
	{
		// Acts only when this box and its first child are both owned by ranges. It then works on
		// the last line of that child, and only if the line is non-empty, its first item is not
		// Distributed and its last item is text.
		if (box.Owner is ElementRange && box.EnsureChildren().Count > 0)
		{
			LayoutBox first = box.EnsureChildren()[0];
			if (first.Owner is ElementRange && first.EnsureChildren().Count > 0)
			{
				LayoutBox line = first.EnsureChildren()[first.EnsureChildren().Count - 1];
				int count = line.EnsureChildren().Count;
				if (count > 0
					&& line.EnsureChildren()[0].Alignment != Spire.Layouting.HorizontalAlignment.Distributed
					&& (line.EnsureChildren()[count - 1].Owner is TextSegment || line.EnsureChildren()[count - 1].Owner is TextRange))
				{
					for (int k = 0; k < line.EnsureChildren().Count; k++)
					{
						line.EnsureChildren()[k].KeepTogether = true;
					}

					LayoutBox head = line.EnsureChildren()[0];
					RectangleF headBounds = head.Bounds;
					// The first item only loses ColumnIndex times LeftIndent from its width; its
					// position stays the same.
					head.Bounds = new RectangleF(headBounds.X, headBounds.Y, headBounds.Width - Convert.ToSingle(head.ColumnIndex * head.LeftIndent), headBounds.Height);

					for (int i = 1; i < line.EnsureChildren().Count; i++)
					{
						LayoutBox previous = line.EnsureChildren()[i - 1];
						LayoutBox current = line.EnsureChildren()[i];
						// A table or picture that floats keeps its own bounds, and so does the
						// item right after it, because that pair is skipped as well.
						if (IsFloating(previous) || IsFloating(current))
						{
							continue;
						}
						RectangleF bounds = current.Bounds;
						Single value = current.FirstLineIndent != 0f ? Convert.ToSingle(current.ColumnIndex * current.LeftIndent) : 0f;
						Single width = bounds.Width - value;
						RectangleF previousBounds = previous.Bounds;
						// Places each item at the right edge of the item before it. For example, a
						// previous X of 10 and width of 30 gives X = 40; with a nonzero
						// FirstLineIndent, ColumnIndex 2 and LeftIndent 5, the width also shrinks
						// by 10.
						current.Bounds = new RectangleF(previousBounds.X + previousBounds.Width, bounds.Y, width, bounds.Height);
					}
				}
			}
		}
		((DocumentElement)this.Source).LayoutRuns(visitor, box);
	}

	/// <summary>
	/// True only for a table whose text box wrapping is not inline, or a picture whose wrapping is
	/// not inline.
	/// </summary>
	private static bool IsFloating(LayoutBox box)
	{
		Table table = box.Owner as Table;
		if (table != null && table.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.Inline)
		{
			return true;
		}
		DocPicture picture = box.Owner as DocPicture;
		return picture != null && picture.TextWrappingStyle != TextWrappingStyle.Inline;
	}

	void DocumentElement.LayoutRuns(IShapeVisitor visitor, LayoutBox box)
	{
		this.LayoutRuns(visitor, box);
	}

	public void RelayoutOwner(IShapeVisitor visitor, LayoutBox box)
	{
		((DocumentElement)this.Source).RelayoutOwner(visitor, box);
	}

	void DocumentElement.RelayoutOwner(IShapeVisitor visitor, LayoutBox box)
	{
		this.RelayoutOwner(visitor, box);
	}

	public int Length
	{
		get
		{
			if (this.source != null)
			{
				// Caches the difference in the field; the stored field is returned unchanged only
				// when there is no source.
				this.length = this.source.Length - this.offset;
			}
			return this.length;
		}
	}

	public int Offset
	{
		get
		{
			return this.offset;
		}
	}

	public DocumentElement this[int index]
	{
		get
		{
			// For example, with offset 3, index 1 reads source[4]. source[3] is never reached
			// because the owner takes its place.
			if (index == 0)
			{
				return this.owner;
			}
			return this.source[index + this.offset];
		}
	}

	DocumentElement IElementList.this[int index]
	{
		get
		{
			return this[index];
		}
	}
}
