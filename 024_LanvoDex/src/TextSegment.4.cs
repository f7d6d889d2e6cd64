/*
 * Groups text runs and inline elements into one segment that also keeps separate superscript and
 * subscript lists. Constructors and AddElement fill the main list and reset the cached style to
 * Undefined. AddSuperscript and AddSubscript flatten incoming runs into the side lists. Each of
 * these paths ends in RecalculateBounds, which keeps the cached rectangle in step with the side
 * lists. Style() works out the dominant font style lazily from text lengths. SplitIntoLines merges
 * runs that follow one another into single TextWrapper items, with gap text between them, and
 * keeps inline elements as separators.
 */
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using System;
using System.Collections;
using System.Drawing;
using System.Text;

internal partial class TextSegment : ElementList
{
	internal TextSegment(ElementList A_0)
	{
		// Copies each element of the source list into the main list and recomputes the bounds
		// after every addition, so the bounds are valid even for a single element.
		for (int i = 0; i < A_0.Count(); i++)
		{
			((IElementWriter)this).Add(A_0.ElementAt(i));
			RecalculateBounds();
		}
		style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	/// <summary>
	/// Takes each referenced element from the collection and detaches its reference once the
	/// element has been added. Each element therefore ends up held by this segment rather than by
	/// the source collection.
	/// </summary>
	internal TextSegment(ElementRefCollection A_0)
	{
		IEnumerator enumerator = A_0.GetEnumerator();
		ElementRef elementRef;
		try
		{
			while (enumerator.MoveNext())
			{
				elementRef = (ElementRef)enumerator.Current;
				((IElementWriter)this).Add(elementRef.Element());
				elementRef.Detach();
				RecalculateBounds();
			}
		}
		finally
		{
			// The enumerator is disposed only when it implements IDisposable, matching what a
			// foreach over a non-generic collection does.
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	/// <summary>
	/// The base constructor takes the list contents, so only the bounds and the style cache need
	/// setting here.
	/// </summary>
	internal TextSegment(ArrayList A_0)
		: base(A_0)
	{
		RecalculateBounds();
		style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	internal TextSegment(TextRun A_0)
		: base((LayoutElement)A_0)
	{
		RecalculateBounds();
		style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	internal override void Render(GraphicsContext A_0)
	{
		base.Render(A_0);
		// Draws an outline of the whole segment, then separately coloured frames for each side
		// list, so the main text, superscripts and subscripts can be told apart when drawn.
		PaintHelper.DrawFrame(A_0, Bounds(), PaintHelper.OutlineColor);
		if (hasSuperscript)
		{
			((LayoutElement)superscripts).Render(A_0);
			PaintHelper.DrawFrame(A_0, superscripts.Bounds(), PaintHelper.SuperscriptColor);
		}
		if (hasSubscript)
		{
			((LayoutElement)subscripts).Render(A_0);
			PaintHelper.DrawFrame(A_0, subscripts.Bounds(), PaintHelper.SubscriptColor);
		}
	}

	/// <summary>
	/// Returns false and leaves the segment untouched when the argument is none of the accepted
	/// kinds. Any accepted kind recomputes the bounds and clears the cached style.
	/// </summary>
	internal override bool AddElement(LayoutElement A_0)
	{
		bool result = true;
		if (A_0 is TextRun || A_0 is InlineElement)
		{
			base.AddElement(A_0);
		}
		else
		{
			// The TextSegment test must come before the ElementList test, because a TextSegment is
			// also an ElementList. Testing the other way round would copy only its enumerated
			// elements and drop its superscripts and subscripts.
			TextSegment textSegment = A_0 as TextSegment;
			if (textSegment != null)
			{
				for (int i = 0; i < textSegment.Count(); i++)
				{
					((IElementWriter)this).Add(textSegment.ElementAt(i));
				}
				if (textSegment.hasSuperscript)
				{
					// The other segment's superscripts go through AddSuperscript, so they stay in
					// this segment's superscript list rather than joining the main text.
					for (int i = 0; i < textSegment.superscripts.Count(); i++)
					{
						AddSuperscript(textSegment.superscripts.ElementAt(i));
					}
				}
				if (textSegment.hasSubscript)
				{
					for (int i = 0; i < textSegment.subscripts.Count(); i++)
					{
						AddSubscript(textSegment.subscripts.ElementAt(i));
					}
				}
			}
			else
			{
				ElementList elementList = A_0 as ElementList;
				if (elementList != null)
				{
					foreach (ElementRef elementRef in elementList)
					{
						((IElementWriter)this).Add(elementRef.Element());
					}
				}
				else
				{
					// A PageLayoutBuilder is enumerated as ElementRef items in the same way as an
					// element list.
					PageLayoutBuilder builder = A_0 as PageLayoutBuilder;
					if (builder != null)
					{
						foreach (ElementRef elementRef in builder)
						{
							((IElementWriter)this).Add(elementRef.Element());
						}
					}
					else
					{
						result = false;
					}
				}
			}
		}
		if (result)
		{
			RecalculateBounds();
			style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
		}
		return result;
	}

	internal void AddSubscript(LayoutElement A_0)
	{
		// The flag and the list are set before the type check. A rejected argument still leaves
		// hasSubscript true and the list created.
		hasSubscript = true;
		if (subscripts == null)
		{
			subscripts = new ElementList();
		}
		if (A_0 is TextRun)
		{
			((IElementWriter)subscripts).Add(A_0);
		}
		else
		{
			if (!(A_0 is TextSegment))
			{
				throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 1));
			}
			// A whole segment is flattened: its main runs, superscripts and subscripts all land in
			// this segment's subscript list, so nesting is not kept.
			TextSegment textSegment = (TextSegment)A_0;
			for (int i = 0; i < textSegment.Count(); i++)
			{
				((IElementWriter)subscripts).Add(textSegment.ElementAt(i));
			}
			if (textSegment.hasSuperscript)
			{
				for (int i = 0; i < textSegment.superscripts.Count(); i++)
				{
					((IElementWriter)subscripts).Add(textSegment.superscripts.ElementAt(i));
				}
			}
			if (textSegment.hasSubscript)
			{
				for (int i = 0; i < textSegment.subscripts.Count(); i++)
				{
					((IElementWriter)subscripts).Add(textSegment.subscripts.ElementAt(i));
				}
			}
		}
		RecalculateBounds();
	}

	internal void AddSuperscript(LayoutElement A_0)
	{
		// Works in the same way as AddSubscript but fills the superscript list.
		hasSuperscript = true;
		if (superscripts == null)
		{
			superscripts = new ElementList();
		}
		if (A_0 is TextRun)
		{
			((IElementWriter)superscripts).Add(A_0);
		}
		else
		{
			if (!(A_0 is TextSegment))
			{
				throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 2));
			}
			TextSegment textSegment = (TextSegment)A_0;
			for (int i = 0; i < textSegment.Count(); i++)
			{
				((IElementWriter)superscripts).Add(textSegment.ElementAt(i));
			}
			if (textSegment.hasSuperscript)
			{
				for (int i = 0; i < textSegment.superscripts.Count(); i++)
				{
					((IElementWriter)superscripts).Add(textSegment.superscripts.ElementAt(i));
				}
			}
			if (textSegment.hasSubscript)
			{
				for (int i = 0; i < textSegment.subscripts.Count(); i++)
				{
					((IElementWriter)superscripts).Add(textSegment.subscripts.ElementAt(i));
				}
			}
		}
		RecalculateBounds();
	}

	/// <summary>
	/// Starts from the base bounds update and then from GeometryFactory.EmptyRectangle(), and grows
	/// the rectangle from the side lists. Subscripts can raise the top and widen left or right;
	/// superscripts can lower the bottom and widen left or right. For example, with X=10 and
	/// Width=20 (right edge 30) and an item from 5 to 35, X becomes 5 and Width becomes 25. The
	/// right edge is then 30 against the item's 35, so Width becomes 30.
	/// </summary>
	private void RecalculateBounds()
	{
		base.UpdateBounds();
		bounds = GeometryFactory.EmptyRectangle();
		if (hasSubscript)
		{
			for (int i = 0; i < subscripts.Count(); i++)
			{
				RectangleF itemBounds = subscripts.ElementAt(i).Bounds();
				if (bounds.Top > itemBounds.Top)
				{
					// The height grows by the amount the top moves up, so the bottom edge stays
					// where it was.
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
		if (!hasSuperscript)
		{
			return;
		}
		for (int i = 0; i < superscripts.Count(); i++)
		{
			RectangleF itemBounds = superscripts.ElementAt(i).Bounds();
			if (bounds.Bottom < itemBounds.Bottom)
			{
				bounds.Height += itemBounds.Bottom - bounds.Bottom;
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

	/// <summary>
	/// Adds each run's text length to every style flag the run carries; a run can count toward
	/// several flags. A flag is kept only when its share is strictly above dominantRatio. With 7
	/// regular characters out of 10 the share is exactly 0.7, which does not pass; if nothing
	/// passes, the style becomes Mixed.
	/// </summary>
	private void DetermineStyle()
	{
		float[] array = new float[3];
		int total = 0;
		for (int i = 0; i < Count(); i++)
		{
			LayoutElement element = base.ElementAt(i);
			int length = element.Text().Length;
			if ((element.Style() & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular)
			{
				array[0] += length;
			}
			if ((element.Style() & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold)
			{
				array[1] += length;
			}
			if ((element.Style() & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic)
			{
				array[2] += length;
			}
			total += length;
		}
		for (int j = 0; j < 3; j++)
		{
			// When the segment holds no text, total is zero and each share becomes NaN. No
			// comparison below passes, so the style ends up Mixed.
			array[j] /= total;
		}
		bool flag = false;
		for (int k = 0; k < 3; k++)
		{
			if (!(array[k] > dominantRatio))
			{
				continue;
			}
			switch (k)
			{
			case 0:
				style |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular;
				flag = true;
				break;
			case 1:
				style |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold;
				flag = true;
				break;
			case 2:
				style |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic;
				flag = true;
				break;
			}
		}
		if (!flag)
		{
			style = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Mixed;
		}
	}

	/// <summary>
	/// Returns the cached rectangle, which is kept current by RecalculateBounds and Translate
	/// rather than worked out on each call.
	/// </summary>
	internal override RectangleF Bounds()
	{
		return bounds;
	}

	/// <summary>
	/// Walks the position-sorted wrappers and inline elements and joins consecutive wrappers for
	/// which Follows holds. The joined text and the gap text between the pieces gather in
	/// stringBuilder, while num counts the gap characters added to the length. The shared position
	/// value is threaded by reference through every GapText call. The result is returned in input
	/// order.
	/// </summary>
	internal System.Collections.ArrayList SplitIntoLines(bool A_0, LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode A_1, float A_2, float A_3)
	{
		System.Collections.ArrayList arrayList = new ArrayList();
		// An empty segment returns an empty list before any runs are collected.
		if (IsEmpty())
		{
			return arrayList;
		}
		System.Collections.ArrayList arrayList2 = CollectRuns(A_0);
		System.Text.StringBuilder stringBuilder = new StringBuilder(Count());
		TextWrapper current = null;
		TextWrapper previous = null;
		int num = 0;
		float position = 0f;
		for (int i = 0; i < arrayList2.Count; i++)
		{
			TextWrapper wrapper = arrayList2[i] as TextWrapper;
			if (wrapper == null)
			{
				InlineElement inline = arrayList2[i] as InlineElement;
				if (inline != null)
				{
					if (current != null)
					{
						stringBuilder.Append(current.Text());
						// Only in recognition mode 0 is the horizontal gap before an inline
						// element filled with spaces. Spaces are added only for gaps wider than
						// 0.6 of a space width. A fraction above 0.6 rounds up: a ratio of 2.6
						// gives 2 spaces and 2.7 gives 3.
						if ((int)A_1 == 0)
						{
							System.Text.StringBuilder spaces = new StringBuilder();
							double ratio = (inline.Bounds().Right - current.Bounds().Right) / current.SpaceWidth();
							if (ratio > 0.6f)
							{
								int whole = (int)Math.Floor(ratio);
								int count = (ratio - whole > 0.6f) ? (whole + 1) : whole;
								for (int j = 0; j < count; j++)
								{
									spaces.Append(' ');
								}
							}
							stringBuilder.Append(spaces.ToString());
						}
						current.SetText(stringBuilder.ToString());
						current.SetLength(current.Length() + num);
						if (current.State() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
						{
							current.SetBaseline(wrapper.Baseline());
						}
						arrayList.Add(current);
					}
					// An inline element ends any pending merge, so the next wrapper starts a new
					// item.
					previous = null;
					current = null;
					arrayList.Add(inline);
					stringBuilder.Length = 0;
					num = 0;
				}
			}
			else
			{
				// The first item is given leading gap text measured from A_2. This lets text that
				// starts away from the reference position keep its offset.
				if (i == 0)
				{
					string head = wrapper.GapText(A_2, A_3, ref position);
					if (head.Length > 0)
					{
						wrapper.SetText(string.Concat(head, wrapper.Text()));
					}
				}
				if (current != null)
				{
					stringBuilder.Append(current.Text());
					string s = wrapper.GapText(current.Left() + current.Size().Width, A_3, ref position);
					num += s.Length;
					if (s.Length > 0)
					{
						stringBuilder.Append(s);
					}
					// When the next run does not follow the current one, the gathered text and
					// extra length are written into the current wrapper, which is then emitted.
					// The buffers are reset for the next group.
					if (!wrapper.Follows((object)current))
					{
						current.SetText(stringBuilder.ToString());
						current.SetLength(current.Length() + num);
						stringBuilder.Length = 0;
						num = 0;
						if (current.State() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
						{
							current.SetBaseline(wrapper.Baseline());
						}
						arrayList.Add(current);
					}
				}
			}
			if (current != null)
			{
				previous = current;
			}
			current = wrapper;
		}
		// The last wrapper is emitted after the loop. Any text still pending is placed before it,
		// together with the gap measured from the previous wrapper.
		if (current != null)
		{
			if (stringBuilder.Length != 0 && previous != null)
			{
				string text = previous.GapText(current.Left() + current.Size().Width, A_3, ref position);
				if (text == LanvoDex.Actions.PdfNamedAction.b("", 15))
				{
					num++;
				}
				current.SetLength(current.Length() + num);
				current.SetText(string.Concat(stringBuilder.ToString(), text, current.Text()));
			}
			arrayList.Add(current);
		}
		return arrayList;
	}

	/// <summary>
	/// Wraps the subscript, superscript and main runs as TextWrapper items, each with a state tag;
	/// main-list runs are tagged Regular. Inline elements from the main list are added as they are.
	/// Everything is sorted with the shared runComparer, so SplitIntoLines sees one ordered
	/// sequence.
	/// </summary>
	private System.Collections.ArrayList CollectRuns(bool A_0)
	{
		System.Collections.ArrayList arrayList = new ArrayList();
		if (hasSubscript)
		{
			foreach (ElementRef elementRef in subscripts)
			{
				TextRun run = elementRef.Element() as TextRun;
				if (run != null)
				{
					arrayList.Add(new TextWrapper(run, A_0, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Superscript));
				}
			}
		}
		if (hasSuperscript)
		{
			foreach (ElementRef elementRef in superscripts)
			{
				TextRun run = elementRef.Element() as TextRun;
				if (run != null)
				{
					arrayList.Add(new TextWrapper(run, A_0, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Subscript));
				}
			}
		}
		foreach (ElementRef elementRef in this)
		{
			TextRun run = elementRef.Element() as TextRun;
			if (run != null)
			{
				arrayList.Add(new TextWrapper(run, A_0, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular));
			}
			else
			{
				InlineElement inline = elementRef.Element() as InlineElement;
				if (inline != null)
				{
					arrayList.Add(inline);
				}
			}
		}
		arrayList.Sort(runComparer);
		return arrayList;
	}

	/// <summary>
	/// Returns the superscript references followed by the subscript references. Main-list elements
	/// are not included.
	/// </summary>
	internal ElementRefCollection Runs()
	{
		ElementRefCollection runs = new ElementRefCollection();
		if (hasSuperscript)
		{
			foreach (ElementRef elementRef in superscripts)
			{
				runs.Add(elementRef);
			}
		}
		if (hasSubscript)
		{
			foreach (ElementRef elementRef in subscripts)
			{
				runs.Add(elementRef);
			}
		}
		return runs;
	}

	internal override string Text()
	{
		string dest = "";
		// With side lists present, every element from all three lists is sorted by position before
		// the texts are joined, so raised and lowered text falls in reading order. A fixed
		// terminator string is then added.
		if (hasSuperscript | hasSubscript)
		{
			System.Collections.ArrayList arrayList = new ArrayList();
			for (int j = 0; j < Count(); j++)
			{
				arrayList.Add(base.ElementAt(j));
			}
			if (hasSuperscript)
			{
				for (int j = 0; j < superscripts.Count(); j++)
				{
					arrayList.Add(superscripts.ElementAt(j));
				}
			}
			if (hasSubscript)
			{
				for (int j = 0; j < subscripts.Count(); j++)
				{
					arrayList.Add(subscripts.ElementAt(j));
				}
			}
			ListUtil.SortByPosition(arrayList);
			System.Text.StringBuilder stringBuilder = new StringBuilder();
			for (int j = 0; j < arrayList.Count; j++)
			{
				stringBuilder.Append(((LayoutElement)arrayList[j]).Text());
			}
			stringBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("", 2));
			dest = stringBuilder.ToString();
		}
		else
		{
			dest = base.Text();
		}
		return dest;
	}

	internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle Style()
	{
		// Style is worked out only while the cache reads Undefined. Every mutator that resets the
		// cache forces a fresh calculation on the next call.
		if (style == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined)
		{
			DetermineStyle();
		}
		return style;
	}

	internal override PointF Origin()
	{
		PointF pointF;
		// With an empty main list the origin falls back to the first superscript, then the first
		// subscript. It throws only when all three lists are empty.
		if (Count() != 0)
		{
			pointF = base.Origin();
		}
		else if (hasSuperscript)
		{
			pointF = superscripts.ElementAt(0).Origin();
		}
		else if (hasSubscript)
		{
			pointF = subscripts.ElementAt(0).Origin();
		}
		else
		{
			throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 3));
		}
		return pointF;
	}

	internal override void Translate(PointF A_0)
	{
		// The delta is the target minus the current base origin. For example, a target of (50,20)
		// and an origin of (30,15) give a shift of (20,5), which is applied to all three lists.
		PointF pointF = new PointF(A_0.X - base.Origin().X, A_0.Y - base.Origin().Y);
		Offset(pointF);
		if (hasSuperscript)
		{
			superscripts.Offset(pointF);
		}
		if (hasSubscript)
		{
			subscripts.Offset(pointF);
		}
		// The cached bounds are shifted by the same delta instead of being recalculated, because
		// moving everything together does not change their size.
		bounds.X += pointF.X;
		bounds.Y += pointF.Y;
	}

	internal bool HasSuperscript()
	{
		return hasSuperscript;
	}

	internal bool HasSubscript()
	{
		return hasSubscript;
	}

	static TextSegment()
	{
		// dominantRatio is the share a style must exceed in DetermineStyle. runComparer orders the
		// items built by CollectRuns.
		dominantRatio = 0.7f;
		runComparer = TextWrapper.CreateComparer();
	}
}
