/*
 * Presents a window onto another IRange that starts at a start offset, shifting indices by that
 * offset and reporting the source length left after it. Views may wrap other views, and Root walks
 * down to the innermost range. Both layout calls are forwarded to that range, but LayoutRows first
 * repositions the items in one line when the block is owned by a view.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Runtime.CompilerServices;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;
using Spire.Layouting;

[DefaultMember("Item")]
internal class RangeView : IRange
{
	private IRange source;

	private LayoutElement2 owner;

	private int startOffset;

	private int length;

	/// <summary>
	/// The view starts at the source's current end, so Length stays 0 until the source grows. Owner
	/// stays null, so ItemAt(0) returns null.
	/// </summary>
	public RangeView(IRange source)
	{
		this.source = source;
		owner = null;
		startOffset = this.source.Length();
		length = 0;
	}

	public RangeView(IRange source, LayoutElement2 owner, int startOffset)
	{
		int keyIndex = 18;
		if (source == null)
		{
			throw new ArgumentNullException(BookmarkStart.b("", keyIndex));
		}
		if (owner == null)
		{
			throw new ArgumentNullException(BookmarkStart.b("", keyIndex));
		}
		if (startOffset < 0)
		{
			throw new ArgumentOutOfRangeException(BookmarkStart.b("", keyIndex), startOffset, BookmarkStart.b("", keyIndex));
		}
		this.source = source;
		this.owner = owner;
		this.startOffset = startOffset;
	}

	[SpecialName]
	internal LayoutElement2 Owner()
	{
		return owner;
	}

	[SpecialName]
	internal void Owner(LayoutElement2 value)
	{
		owner = value;
	}

	[SpecialName]
	public IRange Root()
	{
		RangeView view = source as RangeView;
		if (view == null)
		{
			return source;
		}
		return view.Root();
	}

	public int IndexOf(IDocumentObject item)
	{
		// Converts a source index to a view index. For example, an item at source position 7 with
		// start offset 5 gives 2.
		return source.IndexOf(item) - StartOffset();
	}

	[SpecialName]
	public LayoutContainer Container()
	{
		// Casts the direct source, not Root, and throws InvalidCastException if the source is not
		// a LayoutElement2.
		return ((LayoutElement2)source).Container();
	}

	LayoutContainer LayoutElement2.Container()
	{
		return Container();
	}

	public void LayoutRows(ParagraphLayouter layouter, LayoutBlock block)
	{
		if (block.Owner() is RangeView && block.Children().Count > 0)
		{
			LayoutBlock first = block.Children().ItemAt(0);
			if (first.Owner() is RangeView && first.Children().Count > 0)
			{
				LayoutBlock line = first.Children().ItemAt(first.Children().Count - 1);
				int count = line.Children().Count;
				if (count > 0 && line.Children().ItemAt(0).Alignment() != Spire.Layouting.HorizontalAlignment.Distributed)
				{
					LayoutBlock last = line.Children().ItemAt(count - 1);
					if (last.Owner() is DrawingShape || last.Owner() is TextRange)
					{
						// When the line's last item is a shape or text run, every item in the line
						// is flagged. The first item's width then shrinks by NestingLevel times
						// AbsoluteOffset, whatever its line spacing.
						for (int i = 0; i < line.Children().Count; i++)
						{
							line.Children().ItemAt(i).IsPageBreak(true);
						}
						LayoutBlock head = line.Children().ItemAt(0);
						RectangleF headBounds = head.Bounds();
						head.Bounds(new RectangleF(headBounds.X, headBounds.Y, headBounds.Width - Convert.ToSingle(head.NestingLevel() * head.AbsoluteOffset()), headBounds.Height));
						// Items are placed left to right, each starting at the previous item's
						// right edge as already updated. For example, a previous item at X 10 with
						// width 30 puts the current one at X 40.
						for (int i = 1; i < line.Children().Count; i++)
						{
							LayoutBlock previous = line.Children().ItemAt(i - 1);
							LayoutBlock current = line.Children().ItemAt(i);
							// Any pair that touches a non-inline table or picture keeps its
							// bounds, so the item right after such an object is not moved either.
							if (previous.Owner() is Table && (previous.Owner() as Table).TextBoxFormat.TextWrappingStyle != TextWrappingStyle.Inline)
							{
								continue;
							}
							if (current.Owner() is Table && (current.Owner() as Table).TextBoxFormat.TextWrappingStyle != TextWrappingStyle.Inline)
							{
								continue;
							}
							if (previous.Owner() is DocPicture && (previous.Owner() as DocPicture).TextWrappingStyle != TextWrappingStyle.Inline)
							{
								continue;
							}
							if (current.Owner() is DocPicture && (current.Owner() as DocPicture).TextWrappingStyle != TextWrappingStyle.Inline)
							{
								continue;
							}
							RectangleF bounds = current.Bounds();
							// A line spacing of zero leaves the width unchanged. Otherwise,
							// nesting level 2 with absolute offset 1.5 shrinks the width by 3.
							float offset = ((current.LineSpacing() == 0f) ? 0f : Convert.ToSingle(current.NestingLevel() * current.AbsoluteOffset()));
							float width = bounds.Width - offset;
							RectangleF previousBounds = previous.Bounds();
							current.Bounds(new RectangleF(previousBounds.X + previousBounds.Width, bounds.Y, width, bounds.Height));
						}
					}
				}
			}
		}
		((LayoutElement2)Root()).LayoutRows(layouter, block);
	}

	void LayoutElement2.LayoutRows(ParagraphLayouter layouter, LayoutBlock block)
	{
		LayoutRows(layouter, block);
	}

	public void ApplyLayout(ParagraphLayouter layouter, LayoutBlock block)
	{
		((LayoutElement2)Root()).ApplyLayout(layouter, block);
	}

	void LayoutElement2.ApplyLayout(ParagraphLayouter layouter, LayoutBlock block)
	{
		ApplyLayout(layouter, block);
	}

	[SpecialName]
	public int Length()
	{
		if (source != null)
		{
			// Length is recomputed on every call from the source's current length. For example,
			// source length 14 with start offset 10 gives 4.
			length = source.Length() - startOffset;
		}
		return length;
	}

	int IRange.Length()
	{
		return Length();
	}

	[SpecialName]
	public int StartOffset()
	{
		return startOffset;
	}

	[SpecialName]
	internal void StartOffset(int value)
	{
		startOffset = value;
	}

	[SpecialName]
	public LayoutElement2 ItemAt(int index)
	{
		// Index 0 is reserved for the owner. Other indices map to the source index plus the start
		// offset, so with offset 5, index 3 reads source item 8.
		if (index == 0)
		{
			return owner;
		}
		return source.ItemAt(index + startOffset);
	}
}
