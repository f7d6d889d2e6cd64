/*
 * Groups layout elements into one block that keeps separate superscript and subscript lists beside
 * its main content, and caches a combined bounding rectangle. Constructors and TryAdd flatten
 * incoming lists, node lists, arrays, paragraphs or other blocks into the block and then call
 * MeasureBounds. AddLeadingElement and AddTrailingElement fill the superscript and subscript
 * lists. BuildSegments takes the sorted output of CollectSegments and joins continuing segments
 * into text runs, inserting gap or space text. Style is computed lazily by DetectStyle and cached
 * until TryAdd resets it.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal class StyledTextBlock : ElementList2
{
	/// <summary>
	/// Set only by AddLeadingElement; it guards every access to superscriptList, which stays null
	/// until then.
	/// </summary>
	private bool bHasSuperscript;

	/// <summary>
	/// Set only by AddTrailingElement; it guards every access to subscriptList, which stays null
	/// until then.
	/// </summary>
	private bool bHasSubscript;

	private ElementList2 superscriptList;

	private ElementList2 subscriptList;

	/// <summary>
	/// Cached bounds returned by Bounds; rebuilt by MeasureBounds and shifted directly by the
	/// Location setter.
	/// </summary>
	private RectangleF rectBounds;

	/// <summary>
	/// Cached result of DetectStyle; Undefined means it must be recomputed on the next Style read.
	/// </summary>
	private FontStyle eFontStyle;

	/// <summary>
	/// Share of text length, set to 0.7 in the static constructor, that a style must exceed to
	/// count for the block.
	/// </summary>
	private static float floatStyleRate;

	private static IComparer ipicComparer;

	internal StyledTextBlock(ElementList2 listSource)
	{
		for (int i = 0; i < listSource.GetCount(); i++)
		{
			((IElementSink)this).Add(listSource.GetElement(i));
			// Bounds are recomputed after every element, so they are current even partway through
			// the copy.
			MeasureBounds();
		}
		this.eFontStyle = FontStyle.Undefined;
	}

	internal StyledTextBlock(ElementNodeList nodeList)
	{
		IEnumerator enumerator = nodeList.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				ElementNode2 node = (ElementNode2)enumerator.Current;
				((IElementSink)this).Add(node.GetContent());
				// Each node is detached after its content is copied, so the source list gives up
				// its elements to this block.
				node.Detach();
				MeasureBounds();
			}
		}
		finally
		{
			// The finally block disposes the enumerator if it supports it, which is what a foreach
			// loop would do.
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		this.eFontStyle = FontStyle.Undefined;
	}

	internal StyledTextBlock(ArrayList arrayPageElement)
		: base(arrayPageElement)
	{
		MeasureBounds();
		this.eFontStyle = FontStyle.Undefined;
	}

	internal StyledTextBlock(Paragraph paragraph)
		: base((LayoutElement)paragraph)
	{
		MeasureBounds();
		this.eFontStyle = FontStyle.Undefined;
	}

	internal override void Render(LayoutContext context)
	{
		base.Render(context);
		// The block outline is drawn first, then each script list is rendered and outlined in its
		// own colour.
		ElementPrinter.DrawBounds(context, Bounds, ElementPrinter.BlockColor);
		if (bHasSubscript)
		{
			((LayoutElement)subscriptList).Render(context);
			ElementPrinter.DrawBounds(context, subscriptList.Bounds, ElementPrinter.SubscriptColor);
		}
		if (bHasSuperscript)
		{
			((LayoutElement)superscriptList).Render(context);
			ElementPrinter.DrawBounds(context, superscriptList.Bounds, ElementPrinter.SuperscriptColor);
		}
	}

	/// <summary>
	/// Returns false and leaves the block unchanged when the element is none of the handled types.
	/// Every accepted element triggers a bounds update and a style reset.
	/// </summary>
	internal override bool TryAdd(LayoutElement element)
	{
		bool added = true;
		if (element is Paragraph || element is SpacerElement)
		{
			// The result of base.TryAdd is not checked, so added stays true for paragraphs and
			// spacers.
			base.TryAdd(element);
		}
		else
		{
			StyledTextBlock block = element as StyledTextBlock;
			if (block != null)
			{
				for (int i = 0; i < block.GetCount(); i++)
				{
					((IElementSink)this).Add(((ElementList2)block).GetElement(i));
				}
				if (block.bHasSubscript)
				{
					for (int i = 0; i < block.subscriptList.GetCount(); i++)
					{
						// Items of the merged block's subscript list go in one at a time.
						// AddTrailingElement accepts a Paragraph as it is and throws for anything
						// other than a StyledTextBlock.
						AddTrailingElement(block.subscriptList.GetElement(i));
					}
				}
				if (block.bHasSuperscript)
				{
					for (int i = 0; i < block.superscriptList.GetCount(); i++)
					{
						AddLeadingElement(block.superscriptList.GetElement(i));
					}
				}
			}
			else
			{
				ElementList2 list = element as ElementList2;
				if (list != null)
				{
					foreach (ElementNode2 node in list)
					{
						((IElementSink)this).Add(node.GetContent());
					}
				}
				else
				{
					TextLineGroup group = element as TextLineGroup;
					if (group != null)
					{
						foreach (ElementNode2 node in group)
						{
							((IElementSink)this).Add(node.GetContent());
						}
					}
					else
					{
						added = false;
					}
				}
			}
		}
		if (added)
		{
			MeasureBounds();
			this.eFontStyle = FontStyle.Undefined;
		}
		return added;
	}

	/// <summary>
	/// Flattens the element into superscriptList. A Paragraph is added as it is. A StyledTextBlock
	/// adds its main elements and both its script lists, so all of them become superscripts here.
	/// Any other type throws InvalidOperationException.
	/// </summary>
	internal void AddLeadingElement(LayoutElement element)
	{
		bHasSuperscript = true;
		if (superscriptList == null)
		{
			superscriptList = new ElementList2();
		}
		if (element is Paragraph)
		{
			((IElementSink)superscriptList).Add(element);
		}
		else
		{
			if (!(element is StyledTextBlock))
			{
				throw new InvalidOperationException(PdfNamedAction.b("", 7));
			}
			StyledTextBlock block = (StyledTextBlock)element;
			for (int i = 0; i < block.GetCount(); i++)
			{
				((IElementSink)superscriptList).Add(((ElementList2)block).GetElement(i));
			}
			if (block.bHasSubscript)
			{
				for (int i = 0; i < block.subscriptList.GetCount(); i++)
				{
					((IElementSink)superscriptList).Add(block.subscriptList.GetElement(i));
				}
			}
			if (block.bHasSuperscript)
			{
				for (int i = 0; i < block.superscriptList.GetCount(); i++)
				{
					((IElementSink)superscriptList).Add(block.superscriptList.GetElement(i));
				}
			}
		}
		MeasureBounds();
	}

	/// <summary>
	/// Mirror of AddLeadingElement for subscriptList. A StyledTextBlock's main, subscript and
	/// superscript elements all land in the subscript list.
	/// </summary>
	internal void AddTrailingElement(LayoutElement element)
	{
		bHasSubscript = true;
		if (subscriptList == null)
		{
			subscriptList = new ElementList2();
		}
		if (element is Paragraph)
		{
			((IElementSink)subscriptList).Add(element);
		}
		else
		{
			if (!(element is StyledTextBlock))
			{
				throw new InvalidOperationException(PdfNamedAction.b("", 12));
			}
			StyledTextBlock block = (StyledTextBlock)element;
			for (int i = 0; i < block.GetCount(); i++)
			{
				((IElementSink)subscriptList).Add(((ElementList2)block).GetElement(i));
			}
			if (block.bHasSubscript)
			{
				for (int i = 0; i < block.subscriptList.GetCount(); i++)
				{
					((IElementSink)subscriptList).Add(block.subscriptList.GetElement(i));
				}
			}
			if (block.bHasSuperscript)
			{
				for (int i = 0; i < block.superscriptList.GetCount(); i++)
				{
					((IElementSink)subscriptList).Add(block.superscriptList.GetElement(i));
				}
			}
		}
		MeasureBounds();
	}

	/// <summary>
	/// Superscripts can widen the rectangle upward, left and right; subscripts can widen it
	/// downward, left and right. For example, with Top 10 and an element Top of 4, Height grows by
	/// 6 and Y becomes 4.
	/// </summary>
	private void MeasureBounds()
	{
		base.UpdateBounds();
		// The rectangle starts from RectangleFactory.CreateEmpty and is only widened by the script
		// lists below.
		rectBounds = RectangleFactory.CreateEmpty();
		if (bHasSuperscript)
		{
			for (int i = 0; i < superscriptList.GetCount(); i++)
			{
				RectangleF elementBounds = superscriptList.GetElement(i).Bounds;
				if (rectBounds.Top > elementBounds.Top)
				{
					rectBounds.Height += rectBounds.Top - elementBounds.Top;
					rectBounds.Y = elementBounds.Y;
				}
				if (rectBounds.Left > elementBounds.Left)
				{
					rectBounds.Width += rectBounds.Left - elementBounds.Left;
					rectBounds.X = elementBounds.X;
				}
				if (rectBounds.Right < elementBounds.Right)
				{
					rectBounds.Width += elementBounds.Right - rectBounds.Right;
				}
			}
		}
		if (bHasSubscript)
		{
			for (int i = 0; i < subscriptList.GetCount(); i++)
			{
				RectangleF elementBounds = subscriptList.GetElement(i).Bounds;
				if (rectBounds.Bottom < elementBounds.Bottom)
				{
					rectBounds.Height += elementBounds.Bottom - rectBounds.Bottom;
				}
				if (rectBounds.Left > elementBounds.Left)
				{
					rectBounds.Width += rectBounds.Left - elementBounds.Left;
					rectBounds.X = elementBounds.X;
				}
				if (rectBounds.Right < elementBounds.Right)
				{
					rectBounds.Width += elementBounds.Right - rectBounds.Right;
				}
			}
		}
	}

	private void DetectStyle()
	{
		// Holds one slot each for regular, bold and italic. An element whose Style has several
		// flags adds its text length to each matching slot.
		float[] shares = new float[3];
		int totalLength = 0;
		for (int i = 0; i < GetCount(); i++)
		{
			LayoutElement element = base.GetElement(i);
			if ((element.Style & FontStyle.Regular) == FontStyle.Regular)
			{
				shares[0] += element.Text.Length;
			}
			if ((element.Style & FontStyle.Bold) == FontStyle.Bold)
			{
				shares[1] += element.Text.Length;
			}
			if ((element.Style & FontStyle.Italic) == FontStyle.Italic)
			{
				shares[2] += element.Text.Length;
			}
			totalLength += element.Text.Length;
		}
		for (int i = 0; i < 3; i++)
		{
			// Turns the summed lengths into shares of the total text length.
			shares[i] /= totalLength;
		}
		bool matched = false;
		for (int i = 0; i < 3; i++)
		{
			// For example, with 8 bold and 2 regular characters the shares are 0.8 and 0.2, so
			// only Bold passes 0.7. When no share passes, the style becomes Mixed.
			if (shares[i] > floatStyleRate)
			{
				switch (i)
				{
					case 0:
						eFontStyle |= FontStyle.Regular;
						matched = true;
						break;
					case 1:
						eFontStyle |= FontStyle.Bold;
						matched = true;
						break;
					case 2:
						eFontStyle |= FontStyle.Italic;
						matched = true;
						break;
				}
			}
		}
		if (!matched)
		{
			eFontStyle = FontStyle.Mixed;
		}
	}

	internal override RectangleF Bounds
	{
		get
		{
			return rectBounds;
		}
	}

	/// <summary>
	/// Walks the sorted segments, holding a segment as current until the next one arrives. While
	/// segments continue one another, their text and gap text pile up in pending. When a segment
	/// does not continue, or a spacer appears, pending is written into current and current is added
	/// to the result. Spacers are copied into the result as they are.
	/// </summary>
	internal ArrayList BuildSegments(bool bFlag, RecognitionMode mode, float startX, float tolerance)
	{
		ArrayList result = new ArrayList();
		if (IsEmpty())
		{
			return result;
		}
		ArrayList segments = CollectSegments(bFlag);
		StringBuilder pending = new StringBuilder(GetCount());
		TextSegment current = null;
		TextSegment previous = null;
		int pendingLength = 0;
		float gapState = 0f;
		for (int index = 0; index < segments.Count; index++)
		{
			TextSegment segment = segments[index] as TextSegment;
			if (segment != null)
			{
				if (index == 0)
				{
					// Only the first segment gets gap text measured from startX, and that text is
					// prefixed to it.
					string leadingText = segment.GetGapText(startX, tolerance, ref gapState);
					if (leadingText.Length > 0)
					{
						segment.SetText(string.Concat(leadingText, segment.GetText()));
					}
				}
				if (current != null)
				{
					pending.Append(current.GetText());
					// The gap is measured from the right edge of current, its X plus its width, to
					// this segment.
					string gapText = segment.GetGapText(current.GetX() + current.GetSize().Width, tolerance, ref gapState);
					pendingLength += gapText.Length;
					if (gapText.Length > 0)
					{
						pending.Append(gapText);
					}
					if (!segment.Continues((object)current))
					{
						current.SetText(pending.ToString());
						current.SetExtraLength(current.GetExtraLength() + pendingLength);
						pending.Length = 0;
						pendingLength = 0;
						if (current.GetScriptState() != SuperscriptStateEnum.Regular)
						{
							// Non-regular segments take the anchor of the segment that ends their
							// run.
							current.SetAnchor(segment.GetAnchor());
						}
						result.Add(current);
					}
				}
			}
			else
			{
				SpacerElement spacer = segments[index] as SpacerElement;
				if (spacer != null)
				{
					if (current != null)
					{
						pending.Append(current.GetText());
						if (mode == RecognitionMode.Fixed)
						{
							StringBuilder spaces = new StringBuilder();
							// The gap to the spacer is converted to a space count, rounding up
							// only past a fraction of 0.6. A ratio of 2.5 gives 2 spaces, 2.7
							// gives 3, and 0.5 gives none.
							float gap = spacer.Bounds.Right - current.GetBounds().Right;
							float spaceWidth = current.GetSpaceWidth();
							double ratio = gap / spaceWidth;
							if (ratio > 0.6f)
							{
								int whole = (int)Math.Floor(ratio);
								int count = (ratio - whole > 0.6f) ? (whole + 1) : whole;
								for (int i = 0; i < count; i++)
								{
									spaces.Append(' ');
								}
							}
							pending.Append(spaces.ToString());
						}
						current.SetText(pending.ToString());
						current.SetExtraLength(current.GetExtraLength() + pendingLength);
						if (current.GetScriptState() != SuperscriptStateEnum.Regular)
						{
							current.SetAnchor(segment.GetAnchor());
						}
						result.Add(current);
					}
					// A spacer ends the run, so the next segment starts fresh with no previous or
					// pending text.
					previous = null;
					current = null;
					result.Add(spacer);
					pending.Length = 0;
					pendingLength = 0;
				}
			}
			if (current != null)
			{
				previous = current;
			}
			// After a spacer, segment is null, so current becomes null too.
			current = segment;
		}
		if (current == null)
		{
			return result;
		}
		// With no pending text or no earlier segment, the last segment is added unchanged.
		if (pending.Length == 0 || previous == null)
		{
			result.Add(current);
			return result;
		}
		// The final gap is measured from previous to the right edge of current and placed between
		// the pending text and current's own text.
		string lastGapText = previous.GetGapText(current.GetX() + current.GetSize().Width, tolerance, ref gapState);
		if (lastGapText == PdfNamedAction.b("", 3))
		{
			pendingLength++;
		}
		current.SetExtraLength(current.GetExtraLength() + pendingLength);
		current.SetText(string.Concat(pending.ToString(), lastGapText, current.GetText()));
		result.Add(current);
		return result;
	}

	/// <summary>
	/// Superscript, subscript and main paragraphs become TextSegments tagged with their script
	/// state. Main-list spacers are added as they are, and other content is skipped. The final
	/// order comes from the comparer, not from the order of insertion.
	/// </summary>
	private ArrayList CollectSegments(bool bFlag)
	{
		ArrayList segments = new ArrayList();
		if (bHasSuperscript)
		{
			foreach (ElementNode2 node in superscriptList)
			{
				Paragraph paragraph = node.GetContent() as Paragraph;
				if (paragraph != null)
				{
					segments.Add(new TextSegment(paragraph, bFlag, SuperscriptStateEnum.Superscript));
				}
			}
		}
		if (bHasSubscript)
		{
			foreach (ElementNode2 node in subscriptList)
			{
				Paragraph paragraph = node.GetContent() as Paragraph;
				if (paragraph != null)
				{
					segments.Add(new TextSegment(paragraph, bFlag, SuperscriptStateEnum.Subscript));
				}
			}
		}
		foreach (ElementNode2 node in this)
		{
			Paragraph paragraph = node.GetContent() as Paragraph;
			if (paragraph != null)
			{
				segments.Add(new TextSegment(paragraph, bFlag, SuperscriptStateEnum.Regular));
			}
			else
			{
				SpacerElement spacer = node.GetContent() as SpacerElement;
				if (spacer != null)
				{
					segments.Add(spacer);
				}
			}
		}
		segments.Sort(ipicComparer);
		return segments;
	}

	/// <summary>
	/// Returns only the subscript nodes and then the superscript nodes; the main elements are not
	/// included.
	/// </summary>
	internal ElementNodeList AllElements
	{
		get
		{
			ElementNodeList nodes = new ElementNodeList();
			if (bHasSubscript)
			{
				foreach (ElementNode2 node in subscriptList)
				{
					nodes.Add(node);
				}
			}
			if (bHasSuperscript)
			{
				foreach (ElementNode2 node in superscriptList)
				{
					nodes.Add(node);
				}
			}
			return nodes;
		}
	}

	internal override string Text
	{
		get
		{
			// Without any script elements, the base text is used as it is.
			if (!(bHasSubscript | bHasSuperscript))
			{
				return base.Text;
			}
			ArrayList elements = new ArrayList();
			for (int i = 0; i < GetCount(); i++)
			{
				elements.Add(base.GetElement(i));
			}
			if (bHasSubscript)
			{
				for (int i = 0; i < subscriptList.GetCount(); i++)
				{
					elements.Add(subscriptList.GetElement(i));
				}
			}
			if (bHasSuperscript)
			{
				for (int i = 0; i < superscriptList.GetCount(); i++)
				{
					elements.Add(superscriptList.GetElement(i));
				}
			}
			// All main and script elements are sorted together, so script text is interleaved by
			// position rather than appended at the end.
			ElementSorter.Sort(elements);
			StringBuilder text = new StringBuilder();
			for (int i = 0; i < elements.Count; i++)
			{
				text.Append(((LayoutElement)elements[i]).Text);
			}
			text.Append(PdfNamedAction.b("", 17));
			return text.ToString();
		}
	}

	internal RectangleF ContentBounds
	{
		get
		{
			return GetContentBounds();
		}
	}

	internal override FontStyle Style
	{
		get
		{
			if (eFontStyle == FontStyle.Undefined)
			{
				DetectStyle();
			}
			return eFontStyle;
		}
	}

	internal override PointF Location
	{
		get
		{
			// Falls back to the first subscript, then the first superscript, when the main list is
			// empty. It throws when all three lists are empty.
			if (GetCount() != 0)
			{
				return base.Location;
			}
			if (bHasSubscript)
			{
				return subscriptList.GetElement(0).Location;
			}
			if (bHasSuperscript)
			{
				return superscriptList.GetElement(0).Location;
			}
			throw new InvalidOperationException(PdfNamedAction.b("{x\u007f{Ar{\u0182}\u0080w}@\u0003\u0018루\u1874佟\ud843뭳䫕䚗ٙ؛˝", 6));
		}
		set
		{
			// The offset is taken from the main content's location and applied to every list.
			// rectBounds is shifted by the same amount instead of being remeasured.
			PointF offset = new PointF(value.X - base.Location.X, value.Y - base.Location.Y);
			Offset(offset);
			if (bHasSubscript)
			{
				subscriptList.Offset(offset);
			}
			if (bHasSuperscript)
			{
				superscriptList.Offset(offset);
			}
			rectBounds.X += offset.X;
			rectBounds.Y += offset.Y;
		}
	}

	/// <summary>
	/// Reports whether the block holds subscript elements.
	/// </summary>
	internal bool IsLeading
	{
		get
		{
			return bHasSubscript;
		}
	}

	/// <summary>
	/// Reports whether the block holds superscript elements.
	/// </summary>
	internal bool IsTrailing
	{
		get
		{
			return bHasSuperscript;
		}
	}

	static StyledTextBlock()
	{
		StyledTextBlock.floatStyleRate = 0.7f;
		StyledTextBlock.ipicComparer = TextSegment.CreateComparer();
	}
}
