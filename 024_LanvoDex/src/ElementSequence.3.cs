/*
 * Groups layout elements into one ordered sequence of text runs and shapes, plus two side lists of
 * runs that AddLeading and AddTrailing fill and that later become superscript and subscript
 * segments. Constructors and TryAppend gather elements, flattening nested sequences, collections
 * and groups; appends and side-list additions recompute a cached bounding box that is widened to
 * cover the side lists. SplitIntoSegments turns the content into sorted TextSegment objects and
 * merges neighbouring ones into text with computed spacing, with shapes ending a run. Style is
 * worked out lazily from character counts and cached until TryAppend clears it.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;

/// <summary>
/// Main items live in the base collection; the leadingItems and trailingItems side lists are
/// optional and created on first use, so they may only be read when the matching flag is set.
/// </summary>
internal class ElementSequence : ElementCollection
{
	/// <summary>
	/// Set by AddTrailing and never cleared; guards every access to trailingItems.
	/// </summary>
	private bool hasLeading;

	/// <summary>
	/// Set by AddLeading and never cleared; guards every access to leadingItems.
	/// </summary>
	private bool hasTrailing;

	internal ElementCollection leadingItems;

	internal ElementCollection trailingItems;

	/// <summary>
	/// Cached box over the main items and both side lists; returned by Bounds without
	/// recomputation.
	/// </summary>
	private RectangleF bounds;

	/// <summary>
	/// Undefined means "not computed yet", which makes the Style getter call DetermineFontStyle.
	/// </summary>
	private LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle fontStyle;

	/// <summary>
	/// Share of characters (0 to 1) a style must exceed in DetermineFontStyle to count for the
	/// whole sequence.
	/// </summary>
	private static float SpaceThreshold;

	/// <summary>
	/// Orders the mixed TextSegment and ShapeElement list built by CollectSegments.
	/// </summary>
	private static IComparer segmentComparer;

	internal ElementSequence(ElementCollection collection)
	{
		for (int i = 0; i < collection.GetCount(); i++)
		{
			((IElementWriter)this).Append(collection.GetItem(i));
			// Both side-list flags are still false here, so each refresh only reflects the base
			// items.
			UpdateBounds();
		}
		fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	internal ElementSequence(LayoutNodeList nodes)
	{
		IEnumerator enumerator = nodes.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				LayoutNode node = (LayoutNode)enumerator.Current;
				((IElementWriter)this).Append(node.GetElement());
				// The element is taken from the node before the node is detached.
				node.Detach();
				UpdateBounds();
			}
		}
		finally
		{
			// Expanded foreach: the enumerator is disposed if it supports IDisposable, even when
			// the loop throws.
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	internal ElementSequence(ArrayList elements)
		: base(elements)
	{
		// The base constructor has already stored the list, so only the cached box and style need
		// setting.
		UpdateBounds();
		fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	internal ElementSequence(TextRun run)
		: base((Element)run)
	{
		UpdateBounds();
		fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	internal override void Render(RenderContext2 context)
	{
		base.Render(context);
		BoundsRenderer.Draw(context, Bounds, BoundsRenderer.SequenceColor);
		// hasLeading guards trailingItems and hasTrailing guards leadingItems; each side list is
		// drawn over the sequence with its own colour.
		if (hasLeading)
		{
			trailingItems.Render(context);
			BoundsRenderer.Draw(context, trailingItems.Bounds, BoundsRenderer.TrailingColor);
		}
		if (hasTrailing)
		{
			leadingItems.Render(context);
			BoundsRenderer.Draw(context, leadingItems.Bounds, BoundsRenderer.LeadingColor);
		}
	}

	/// <summary>
	/// Returns false and changes nothing when the element is none of the handled kinds; on success
	/// the bounds are refreshed and the cached style is cleared.
	/// </summary>
	internal override bool TryAppend(Element element)
	{
		bool flag = true;
		if (element is TextRun || element is ShapeElement)
		{
			// The base result is not used, so text runs and shapes always report success here.
			base.TryAppend(element);
		}
		else
		{
			ElementSequence sequence = element as ElementSequence;
			if (sequence != null)
			{
				for (int i = 0; i < sequence.GetCount(); i++)
				{
					((IElementWriter)this).Append(sequence.GetItem(i));
				}
				// A nested sequence's side lists are merged into this sequence's side lists on the
				// same side, not into the main items.
				if (sequence.hasLeading)
				{
					for (int j = 0; j < sequence.trailingItems.GetCount(); j++)
					{
						AddTrailing(sequence.trailingItems.GetItem(j));
					}
				}
				if (sequence.hasTrailing)
				{
					for (int k = 0; k < sequence.leadingItems.GetCount(); k++)
					{
						AddLeading(sequence.leadingItems.GetItem(k));
					}
				}
			}
			else
			{
				ElementCollection collection = element as ElementCollection;
				if (collection != null)
				{
					// Collections and groups are unpacked node by node, so only their elements are
					// appended and they leave no nesting behind.
					IEnumerator enumerator = collection.GetEnumerator();
					try
					{
						while (enumerator.MoveNext())
						{
							LayoutNode node = (LayoutNode)enumerator.Current;
							((IElementWriter)this).Append(node.GetElement());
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
				else
				{
					ElementGroup group = element as ElementGroup;
					if (group == null)
					{
						// Any other element type is rejected; the caller must handle it some other
						// way.
						flag = false;
					}
					else
					{
						IEnumerator enumerator2 = group.GetEnumerator();
						try
						{
							while (enumerator2.MoveNext())
							{
								LayoutNode node2 = (LayoutNode)enumerator2.Current;
								((IElementWriter)this).Append(node2.GetElement());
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
					}
				}
			}
		}
		if (flag)
		{
			UpdateBounds();
			fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
		}
		return flag;
	}

	/// <summary>
	/// Accepts a TextRun directly, or flattens an ElementSequence so that its main items and both
	/// of its side lists all land in leadingItems; any other type throws InvalidOperationException.
	/// The cached style is not cleared here.
	/// </summary>
	internal void AddLeading(Element element)
	{
		// This flag, not hasLeading, is what marks leadingItems as filled for every other member.
		hasTrailing = true;
		if (leadingItems == null)
		{
			leadingItems = new ElementCollection();
		}
		if (element is TextRun)
		{
			((IElementWriter)leadingItems).Append(element);
		}
		else
		{
			ElementSequence sequence = element as ElementSequence;
			if (sequence == null)
			{
				throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.DecodeString("", 9));
			}
			for (int i = 0; i < sequence.GetCount(); i++)
			{
				((IElementWriter)leadingItems).Append(sequence.GetItem(i));
			}
			// The nested sequence's side lists are read under its own flags, since they may be
			// null.
			if (sequence.hasLeading)
			{
				for (int j = 0; j < sequence.trailingItems.GetCount(); j++)
				{
					((IElementWriter)leadingItems).Append(sequence.trailingItems.GetItem(j));
				}
			}
			if (sequence.hasTrailing)
			{
				for (int k = 0; k < sequence.leadingItems.GetCount(); k++)
				{
					((IElementWriter)leadingItems).Append(sequence.leadingItems.GetItem(k));
				}
			}
		}
		UpdateBounds();
	}

	/// <summary>
	/// Mirror of AddLeading: fills trailingItems and sets hasLeading, flattening a nested sequence
	/// fully into trailingItems.
	/// </summary>
	internal void AddTrailing(Element element)
	{
		hasLeading = true;
		if (trailingItems == null)
		{
			trailingItems = new ElementCollection();
		}
		if (element is TextRun)
		{
			((IElementWriter)trailingItems).Append(element);
		}
		else
		{
			ElementSequence sequence = element as ElementSequence;
			if (sequence == null)
			{
				throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.DecodeString("", 13));
			}
			for (int i = 0; i < sequence.GetCount(); i++)
			{
				((IElementWriter)trailingItems).Append(sequence.GetItem(i));
			}
			if (sequence.hasLeading)
			{
				for (int j = 0; j < sequence.trailingItems.GetCount(); j++)
				{
					((IElementWriter)trailingItems).Append(sequence.trailingItems.GetItem(j));
				}
			}
			if (sequence.hasTrailing)
			{
				for (int k = 0; k < sequence.leadingItems.GetCount(); k++)
				{
					((IElementWriter)trailingItems).Append(sequence.leadingItems.GetItem(k));
				}
			}
		}
		UpdateBounds();
	}

	/// <summary>
	/// Starts from the base box, then grows it: leadingItems may extend it upward, left and right,
	/// trailingItems downward, left and right. Example: a base Top of 100 and a leading item Top of
	/// 95 give Height += 5 and Y = 95.
	/// </summary>
	private void UpdateBounds()
	{
		base.RefreshBounds();
		bounds = boundsBox.ToRectangleF();
		if (hasTrailing)
		{
			for (int i = 0; i < leadingItems.GetCount(); i++)
			{
				RectangleF itemBounds = leadingItems.GetItem(i).Bounds;
				// Leading items never extend the bottom edge, and trailing items never extend the
				// top, which matches their use as raised and lowered text.
				if (bounds.Top > itemBounds.Top)
				{
					bounds.Height += bounds.Top - itemBounds.Top;
					bounds.Y = itemBounds.Y;
				}
				if (bounds.Left > itemBounds.Left)
				{
					bounds.Width += bounds.Left - itemBounds.Left;
					bounds.X = itemBounds.X;
				}
				if (bounds.Right < itemBounds.Right)
				{
					bounds.Width += itemBounds.Right - bounds.Right;
				}
			}
		}
		if (hasLeading)
		{
			for (int j = 0; j < trailingItems.GetCount(); j++)
			{
				RectangleF itemBounds2 = trailingItems.GetItem(j).Bounds;
				if (bounds.Bottom < itemBounds2.Bottom)
				{
					bounds.Height += itemBounds2.Bottom - bounds.Bottom;
				}
				if (bounds.Left > itemBounds2.Left)
				{
					bounds.Width += bounds.Left - itemBounds2.Left;
					bounds.X = itemBounds2.X;
				}
				if (bounds.Right < itemBounds2.Right)
				{
					bounds.Width += itemBounds2.Right - bounds.Right;
				}
			}
		}
	}

	/// <summary>
	/// Adds up the characters of main items carrying each of Regular, Bold and Italic, divides by
	/// the total length, and ORs in every style whose share exceeds SpaceThreshold. Example: 10
	/// characters with 8 bold give 0.8 &gt; 0.7, so Bold is set. When no share passes, the result
	/// is Mixed.
	/// </summary>
	private void DetermineFontStyle()
	{
		float[] array = new float[3];
		int num = 0;
		for (int i = 0; i < GetCount(); i++)
		{
			Element item = GetItem(i);
			if ((item.Style & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular)
			{
				array[0] += item.Text.Length;
			}
			if ((item.Style & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold)
			{
				array[1] += item.Text.Length;
			}
			if ((item.Style & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic)
			{
				array[2] += item.Text.Length;
			}
			num += item.Text.Length;
		}
		for (int j = 0; j < 3; j++)
		{
			// With no characters at all, num is 0 and each share becomes NaN, which fails every
			// comparison below and leads to Mixed.
			array[j] /= num;
		}
		bool flag = false;
		for (int k = 0; k < 3; k++)
		{
			if (array[k] > SpaceThreshold)
			{
				switch (k)
				{
					case 0:
						fontStyle |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular;
						flag = true;
						break;
					case 1:
						fontStyle |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold;
						flag = true;
						break;
					case 2:
						fontStyle |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic;
						flag = true;
						break;
				}
			}
		}
		if (!flag)
		{
			fontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Mixed;
		}
	}

	internal override RectangleF Bounds
	{
		get
		{
			return bounds;
		}
	}

	/// <summary>
	/// Returns an empty list for an empty sequence. Otherwise walks the sorted segments: a segment
	/// that continues the previous one has the previous text plus spacing added to the buffer, a
	/// segment that does not continue it flushes the buffer into the previous segment and emits
	/// that segment, and a shape flushes pending text and is then emitted on its own.
	/// </summary>
	internal ArrayList SplitIntoSegments(bool segmentOption, LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode mode, float lineStart, float tolerance)
	{
		ArrayList arrayList = new ArrayList();
		if (IsEmpty())
		{
			return arrayList;
		}
		ArrayList segments = CollectSegments(segmentOption);
		StringBuilder stringBuilder = new StringBuilder(GetCount());
		TextSegment current = null;
		TextSegment previous = null;
		// Counts spacing characters inserted since the last flush; it is added to the flushed
		// segment's inserted count.
		int num = 0;
		// The same spaceWidth variable is passed by ref to every GetSpacing call in this pass, so
		// a value one call stores is seen by later calls.
		float spaceWidth = 0f;
		for (int index = 0; index < segments.Count; index++)
		{
			TextSegment segment = segments[index] as TextSegment;
			if (segment != null)
			{
				if (index == 0)
				{
					// Only the first segment is spaced against lineStart; the others are spaced
					// against the right edge of the segment before them.
					string leading = segment.GetSpacing(lineStart, tolerance, ref spaceWidth);
					if (leading.Length > 0)
					{
						segment.SetText(leading + segment.GetText());
					}
				}
				if (current != null)
				{
					stringBuilder.Append(current.GetText());
					string spacing = segment.GetSpacing(current.GetLeft() + current.GetSize().Width, tolerance, ref spaceWidth);
					num += spacing.Length;
					if (spacing.Length > 0)
					{
						stringBuilder.Append(spacing);
					}
					// When the segment continues current, current is not emitted; its text stays
					// in the buffer and ends up in a later segment.
					if (!segment.Continues(current))
					{
						current.SetText(stringBuilder.ToString());
						current.SetInsertedCount(current.GetInsertedCount() + num);
						stringBuilder.Length = 0;
						num = 0;
						if (current.GetSuperscriptState() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
						{
							current.SetFormat(segment.GetFormat());
						}
						arrayList.Add(current);
					}
				}
			}
			else
			{
				ShapeElement shape = segments[index] as ShapeElement;
				if (shape != null)
				{
					if (current != null)
					{
						stringBuilder.Append(current.GetText());
						// Padding is added only in the default recognition mode. It is measured in
						// characters between the two right edges. Example: a gap of 2.7 gives
						// whole = 2, and the fraction 0.7 > 0.6 rounds it up to 3 spaces; 2.5
						// gives 2; anything up to 0.6 gives none.
						if (mode == default(LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode))
						{
							StringBuilder spaces = new StringBuilder();
							double gap = (shape.Bounds.Right - current.GetBounds().Right) / current.GetCharWidth();
							if (gap > 0.6f)
							{
								int whole = (int)Math.Floor(gap);
								int count = (gap - whole > 0.6f) ? (whole + 1) : whole;
								for (int k = 0; k < count; k++)
								{
									spaces.Append(' ');
								}
							}
							stringBuilder.Append(spaces.ToString());
						}
						current.SetText(stringBuilder.ToString());
						current.SetInsertedCount(current.GetInsertedCount() + num);
						if (current.GetSuperscriptState() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
						{
							current.SetFormat(segment.GetFormat());
						}
						arrayList.Add(current);
					}
					// Resetting both references keeps text from before the shape from being merged
					// with text after it.
					previous = null;
					current = null;
					arrayList.Add(shape);
					stringBuilder.Length = 0;
					num = 0;
				}
			}
			if (current != null)
			{
				previous = current;
			}
			// In the shape branch segment is null, so the next text segment starts with no
			// current.
			current = segment;
		}
		if (current != null)
		{
			// Pending buffer text is prefixed to the last segment together with a spacing string
			// from previous; that string counts as one inserted character when it equals a fixed
			// decoded value.
			if (stringBuilder.Length != 0 && previous != null)
			{
				string trailing = previous.GetSpacing(current.GetLeft() + current.GetSize().Width, tolerance, ref spaceWidth);
				if (trailing == LanvoDex.Actions.PdfNamedAction.DecodeString("", 15))
				{
					num++;
				}
				current.SetInsertedCount(current.GetInsertedCount() + num);
				current.SetText(string.Concat(stringBuilder.ToString(), trailing, current.GetText()));
			}
			arrayList.Add(current);
		}
		return arrayList;
	}

	/// <summary>
	/// Side-list runs are tagged Superscript (leadingItems) or Subscript (trailingItems), main runs
	/// Regular, shapes are added unwrapped, and anything else is dropped. The comparer then fixes
	/// the final order, so the add order here does not matter.
	/// </summary>
	private ArrayList CollectSegments(bool segmentOption)
	{
		ArrayList arrayList = new ArrayList();
		if (hasTrailing)
		{
			IEnumerator enumerator = leadingItems.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					LayoutNode node = (LayoutNode)enumerator.Current;
					TextRun run = node.GetElement() as TextRun;
					if (run == null)
					{
						continue;
					}
					arrayList.Add(new TextSegment(run, segmentOption, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Superscript));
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
		if (hasLeading)
		{
			IEnumerator enumerator2 = trailingItems.GetEnumerator();
			try
			{
				while (enumerator2.MoveNext())
				{
					LayoutNode node2 = (LayoutNode)enumerator2.Current;
					TextRun run2 = node2.GetElement() as TextRun;
					if (run2 == null)
					{
						continue;
					}
					arrayList.Add(new TextSegment(run2, segmentOption, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Subscript));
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
		}
		IEnumerator enumerator3 = GetEnumerator();
		try
		{
			while (enumerator3.MoveNext())
			{
				LayoutNode node3 = (LayoutNode)enumerator3.Current;
				TextRun run3 = node3.GetElement() as TextRun;
				if (run3 != null)
				{
					arrayList.Add(new TextSegment(run3, segmentOption, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular));
				}
				else
				{
					ShapeElement shape = node3.GetElement() as ShapeElement;
					if (shape != null)
					{
						arrayList.Add(shape);
					}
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
		arrayList.Sort(segmentComparer);
		return arrayList;
	}

	/// <summary>
	/// Holds only the nodes of the two side lists, trailingItems first; main items are not
	/// included.
	/// </summary>
	internal LayoutNodeList Copy
	{
		get
		{
			LayoutNodeList copy = new LayoutNodeList();
			if (hasLeading)
			{
				IEnumerator enumerator = trailingItems.GetEnumerator();
				try
				{
					while (enumerator.MoveNext())
					{
						LayoutNode item = (LayoutNode)enumerator.Current;
						copy.Add(item);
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
			if (hasTrailing)
			{
				IEnumerator enumerator2 = leadingItems.GetEnumerator();
				try
				{
					while (enumerator2.MoveNext())
					{
						LayoutNode item2 = (LayoutNode)enumerator2.Current;
						copy.Add(item2);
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
			}
			return copy;
		}
	}

	/// <summary>
	/// Without side lists this is just the base text. Otherwise all items from the three lists are
	/// sorted with ElementOrder, their texts joined, and a fixed decoded string appended.
	/// </summary>
	internal override string Text
	{
		get
		{
			string result;
			if (!(hasLeading | hasTrailing))
			{
				result = base.Text;
			}
			else
			{
				ArrayList arrayList = new ArrayList();
				for (int i = 0; i < GetCount(); i++)
				{
					arrayList.Add(base.GetItem(i));
				}
				if (hasLeading)
				{
					for (int j = 0; j < trailingItems.GetCount(); j++)
					{
						arrayList.Add(trailingItems.GetItem(j));
					}
				}
				if (hasTrailing)
				{
					for (int k = 0; k < leadingItems.GetCount(); k++)
					{
						arrayList.Add(leadingItems.GetItem(k));
					}
				}
				ElementOrder.Sort(arrayList);
				StringBuilder stringBuilder = new StringBuilder();
				for (int l = 0; l < arrayList.Count; l++)
				{
					stringBuilder.Append(((Element)arrayList[l]).Text);
				}
				stringBuilder.Append(LanvoDex.Actions.PdfNamedAction.DecodeString("▴摸渲湰㔹卻原匽", 1));
				result = stringBuilder.ToString();
			}
			return result;
		}
	}

	/// <summary>
	/// Computed on first read and cached; TryAppend and the constructors reset the cache to
	/// Undefined.
	/// </summary>
	internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle Style
	{
		get
		{
			if (fontStyle == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined)
			{
				DetermineFontStyle();
			}
			return fontStyle;
		}
	}

	/// <summary>
	/// Falls back to the first trailing item and then the first leading item when the main list is
	/// empty, and throws when all lists are empty.
	/// </summary>
	internal override PointF Location
	{
		get
		{
			if (GetCount() != 0)
			{
				return base.Location;
			}
			if (hasLeading)
			{
				return trailingItems.GetItem(0).Location;
			}
			if (hasTrailing)
			{
				return leadingItems.GetItem(0).Location;
			}
			throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.DecodeString("", 12));
		}
		set
		{
			PointF current = base.Location;
			// The offset is taken from base.Location, not from this getter, and the same shift is
			// applied to the main items, both side lists and the cached box, which is moved rather
			// than rebuilt.
			PointF offset = new PointF(value.X - current.X, value.Y - current.Y);
			Offset(offset);
			if (hasLeading)
			{
				trailingItems.Offset(offset);
			}
			if (hasTrailing)
			{
				leadingItems.Offset(offset);
			}
			bounds.X += offset.X;
			bounds.Y += offset.Y;
		}
	}

	/// <summary>
	/// True once AddTrailing has run, meaning trailingItems is filled.
	/// </summary>
	internal bool HasLeading
	{
		get
		{
			return hasLeading;
		}
	}

	/// <summary>
	/// True once AddLeading has run, meaning leadingItems is filled.
	/// </summary>
	internal bool HasTrailing
	{
		get
		{
			return hasTrailing;
		}
	}

	static ElementSequence()
	{
		// 0.7 means a style must cover more than 70% of the characters to be reported.
		SpaceThreshold = 0.7f;
		segmentComparer = TextSegment.CreateComparer();
	}
}
