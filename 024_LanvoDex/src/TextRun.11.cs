/*
 * A text run on a page holds its main text and shape elements plus optional superscript and
 * subscript element lists, and keeps one bounding rectangle and a cached font style for the whole
 * group. Constructors, TryAppend and the AddSuperscript and AddSubscript methods fill these lists,
 * and each change recomputes the rectangle; TryAppend and the constructors also clear the cached
 * style so that Style() works it out again when next asked. WrapText turns the run into output
 * pieces: GetTextElements wraps and sorts every element, then chains of fragments that continue
 * one another are joined into one text with gap strings between them. Text() reads plain text from
 * all three lists, and Move shifts them together.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal class TextRun : ElementList
{
	/// <summary>
	/// A style's share of the run's characters must be above this value for EvaluateFontStyle to
	/// give that style to the whole run.
	/// </summary>
	private static readonly float ScriptRatioThreshold = 0.7f;
	/// <summary>
	/// Sorts the mixed fragments and shapes in GetTextElements, so the order in which elements were
	/// added does not matter when wrapping.
	/// </summary>
	private static readonly IComparer ElementOrder = TextFragment.CreateComparer();

	/// <summary>
	/// Each flag is set on the first add to its list and is never cleared; it guards every access
	/// to the matching list, which stays null until then.
	/// </summary>
	private bool hasSuperscript;
	private bool hasSubscript;
	private ElementList superscriptElements;
	private ElementList subscriptElements;
	/// <summary>
	/// Cached rectangle built by ResetRectangle and returned by Bounds(); Move shifts it directly
	/// instead of rebuilding it.
	/// </summary>
	private RectangleF bounds;
	/// <summary>
	/// FontStyle.Undefined means not yet worked out; Style() fills it in lazily.
	/// </summary>
	private FontStyle fontStyle;

	/// <summary>
	/// Copies each element of the given list into this run; the source list is left as it was.
	/// </summary>
	internal TextRun(ElementList vector)
	{
		for (int i = 0; i < vector.Count; i++)
		{
			((ElementBuilder)this).Add(vector[i]);
			this.ResetRectangle();
		}
		this.fontStyle = FontStyle.Undefined;
	}

	/// <summary>
	/// Unlike the ElementList constructor, this one calls Remove on each source reference once its
	/// element has been copied in.
	/// </summary>
	internal TextRun(ChildElementList elements)
	{
		foreach (ElementRef item in elements)
		{
			((ElementBuilder)this).Add(item.GetElement());
			item.Remove();
			this.ResetRectangle();
		}
		this.fontStyle = FontStyle.Undefined;
	}

	internal TextRun(ArrayList arrayList) : base(arrayList)
	{
		this.ResetRectangle();
		this.fontStyle = FontStyle.Undefined;
	}

	internal TextRun(TextElement element) : base(element)
	{
		this.ResetRectangle();
		this.fontStyle = FontStyle.Undefined;
	}

	/// <summary>
	/// Draws the elements first and then frames the run, its subscripts and its superscripts with a
	/// different pen for each, so the frames show over the content.
	/// </summary>
	internal override void Render(RenderContext context)
	{
		base.Render(context);
		RenderHelper.DrawBounds(context, this.Bounds(), RenderHelper.RegularPen);
		if (this.hasSubscript)
		{
			this.subscriptElements.Render(context);
			RenderHelper.DrawBounds(context, this.subscriptElements.Bounds(), RenderHelper.SubscriptPen);
		}
		if (this.hasSuperscript)
		{
			this.superscriptElements.Render(context);
			RenderHelper.DrawBounds(context, this.superscriptElements.Bounds(), RenderHelper.SuperscriptPen);
		}
	}

	/// <summary>
	/// Returns false only for element kinds it cannot take, and then leaves the run, its rectangle
	/// and its cached style unchanged.
	/// </summary>
	internal override bool TryAppend(LayoutElement element)
	{
		bool isVectorAdded = true;
		if (element is TextElement || element is ShapeElement)
		{
			// The result of the base call is not used, so this branch always counts as added.
			base.TryAppend(element);
		}
		else
		{
			// The TextRun check must come before the ElementList check, because a TextRun is also
			// an ElementList and would otherwise lose its script lists.
			TextRun run = element as TextRun;
			if (run != null)
			{
				for (int i = 0; i < run.Count; i++)
				{
					((ElementBuilder)this).Add(run[i]);
				}
				// The other run's script elements go into this run's matching script lists, so
				// their level is kept.
				if (run.hasSubscript)
				{
					for (int i = 0; i < run.subscriptElements.Count; i++)
					{
						this.AddSubscript(run.subscriptElements[i]);
					}
				}
				if (run.hasSuperscript)
				{
					for (int i = 0; i < run.superscriptElements.Count; i++)
					{
						this.AddSuperscript(run.superscriptElements[i]);
					}
				}
			}
			else
			{
				// Plain lists and groups are flattened: their elements join the main list with no
				// script level.
				ElementList list = element as ElementList;
				if (list != null)
				{
					foreach (ElementRef item in list)
					{
						((ElementBuilder)this).Add(item.GetElement());
					}
				}
				else
				{
					ElementGroup group = element as ElementGroup;
					if (group != null)
					{
						foreach (ElementRef item in group)
						{
							((ElementBuilder)this).Add(item.GetElement());
						}
					}
					else
						isVectorAdded = false;
				}
			}
		}
		// Style is only cleared on success; a rejected element leaves the cached value valid.
		if (isVectorAdded)
		{
			this.ResetRectangle();
			this.fontStyle = FontStyle.Undefined;
		}
		return isVectorAdded;
	}

	/// <summary>
	/// A TextElement is added as is; a TextRun is flattened, so its main, subscript and superscript
	/// elements all become superscripts of this run, which leaves one script level. Any other type
	/// throws.
	/// </summary>
	internal void AddSuperscript(LayoutElement element)
	{
		this.hasSuperscript = true;
		if (this.superscriptElements == null)
			this.superscriptElements = new ElementList();
		if (element is TextElement)
		{
			((ElementBuilder)this.superscriptElements).Add(element);
		}
		else
		{
			TextRun run = element as TextRun;
			// Thrown for any element that is neither a TextElement nor a TextRun, after the flag
			// and list are already set.
			if (run == null)
				throw new InvalidOperationException(" is empty");
			for (int i = 0; i < run.Count; i++)
				((ElementBuilder)this.superscriptElements).Add(run[i]);
			if (run.hasSubscript)
			{
				for (int i = 0; i < run.subscriptElements.Count; i++)
					((ElementBuilder)this.superscriptElements).Add(run.subscriptElements[i]);
			}
			if (run.hasSuperscript)
			{
				for (int i = 0; i < run.superscriptElements.Count; i++)
					((ElementBuilder)this.superscriptElements).Add(run.superscriptElements[i]);
			}
		}
		this.ResetRectangle();
	}

	/// <summary>
	/// Same as AddSuperscript, but everything goes into the subscript list, which the rectangle
	/// grows downward for.
	/// </summary>
	internal void AddSubscript(LayoutElement element)
	{
		this.hasSubscript = true;
		if (this.subscriptElements == null)
			this.subscriptElements = new ElementList();
		if (element is TextElement)
		{
			((ElementBuilder)this.subscriptElements).Add(element);
		}
		else
		{
			TextRun run = element as TextRun;
			if (run == null)
				throw new InvalidOperationException(" is empty");
			for (int i = 0; i < run.Count; i++)
				((ElementBuilder)this.subscriptElements).Add(run[i]);
			if (run.hasSubscript)
			{
				for (int i = 0; i < run.subscriptElements.Count; i++)
					((ElementBuilder)this.subscriptElements).Add(run.subscriptElements[i]);
			}
			if (run.hasSuperscript)
			{
				for (int i = 0; i < run.superscriptElements.Count; i++)
					((ElementBuilder)this.subscriptElements).Add(run.superscriptElements[i]);
			}
		}
		this.ResetRectangle();
	}

	/// <summary>
	/// Superscripts can only push the rectangle's top, left and right edges outward, and subscripts
	/// its bottom, left and right edges; e.g. with Top 10 and a superscript whose Top is 6, Height
	/// grows by 4 and Y becomes 6, so Bottom stays put.
	/// </summary>
	private void ResetRectangle()
	{
		base.ResetRectangle();
		// The rectangle starts from the factory's empty rectangle, not from the base list's
		// bounds.
		this.bounds = GeometryFactory.EmptyRectangle();
		if (this.hasSuperscript)
		{
			for (int i = 0; i < this.superscriptElements.Count; i++)
			{
				if (bounds.Top > superscriptElements[i].Bounds().Top)
				{
					bounds.Height += bounds.Top - superscriptElements[i].Bounds().Top;
					bounds.Y = superscriptElements[i].Bounds().Y;
				}
				if (bounds.Left > superscriptElements[i].Bounds().Left)
				{
					bounds.Width += bounds.Left - superscriptElements[i].Bounds().Left;
					bounds.X = superscriptElements[i].Bounds().X;
				}
				if (bounds.Right < superscriptElements[i].Bounds().Right)
					bounds.Width += superscriptElements[i].Bounds().Right - bounds.Right;
			}
		}
		// Runs after the superscript pass, so the bottom edge is compared against an already
		// widened rectangle.
		if (this.hasSubscript)
		{
			for (int k = 0; k < this.subscriptElements.Count; k++)
			{
				if (bounds.Bottom < subscriptElements[k].Bounds().Bottom)
					bounds.Height += subscriptElements[k].Bounds().Bottom - bounds.Bottom;
				if (bounds.Left > subscriptElements[k].Bounds().Left)
				{
					bounds.Width += bounds.Left - subscriptElements[k].Bounds().Left;
					bounds.X = subscriptElements[k].Bounds().X;
				}
				if (bounds.Right < subscriptElements[k].Bounds().Right)
					bounds.Width += subscriptElements[k].Bounds().Right - bounds.Right;
			}
		}
	}

	/// <summary>
	/// Counts characters of main elements only; e.g. 8 bold characters out of 10 give 0.8, above
	/// 0.7, so Bold is set. Flags are ORed, so text that is mostly bold and mostly italic gets
	/// both.
	/// </summary>
	private void EvaluateFontStyle()
	{
		float[] c = new float[3];
		int CharCount = 0;
		for (int k = 0; k < Count; k++)
		{
			if ((this[k].Style() & FontStyle.Regular) == FontStyle.Regular)
				c[0] += this[k].Text().Length;
			if ((this[k].Style() & FontStyle.Bold) == FontStyle.Bold)
				c[1] += this[k].Text().Length;
			if ((this[k].Style() & FontStyle.Italic) == FontStyle.Italic)
				c[2] += this[k].Text().Length;
			CharCount += this[k].Text().Length;
		}
		// With no characters this is 0/0, which is NaN for float; no comparison with NaN is true,
		// so an empty run ends as Mixed.
		for (int i = 0; i < 3; i++)
			c[i] /= CharCount;
		bool Evaluated = false;
		for (int j = 0; j < 3; j++)
		{
			if (c[j] > ScriptRatioThreshold)
			{
				switch (j)
				{
					case 0:
						fontStyle |= FontStyle.Regular;
						Evaluated = true;
						break;
					case 1:
						fontStyle |= FontStyle.Bold;
						Evaluated = true;
						break;
					case 2:
						fontStyle |= FontStyle.Italic;
						Evaluated = true;
						break;
					default:
						break;
				}
			}
		}
		// Mixed is used when no single style covers more than the threshold share of characters.
		if (!Evaluated)
			fontStyle = FontStyle.Mixed;
	}

	internal override RectangleF Bounds()
	{
		return this.bounds;
	}

	/// <summary>
	/// A continued chain's joined text is stored on the last fragment of the chain, and only that
	/// fragment is added to the result, so earlier fragments of a chain do not appear. usedCharSize
	/// is passed by ref to every FillGap call and carries over across the whole run.
	/// </summary>
	internal ArrayList WrapText(bool treatAscenders, RecognitionMode mode, float maxPageWidth, float approxCharCofft)
	{
		ArrayList result = new ArrayList();
		if (this.IsEmpty())
			return result;
		ArrayList textElements = GetTextElements(treatAscenders);
		StringBuilder sb = new StringBuilder(this.Count);

		TextFragment prevElement = null;
		TextFragment lastElement = null;
		int charCounter = 0;
		float usedCharSize = 0f;
		for (int it = 0; it < textElements.Count; it++)
		{
			TextFragment curElement = textElements[it] as TextFragment;
			if (curElement != null)
			{
				// The first piece gets a prefix measured from maxPageWidth, which indents it
				// within the page.
				if (it == 0)
				{
					string prefix = curElement.FillGap(maxPageWidth, approxCharCofft, ref usedCharSize);
					if (prefix.Length > 0)
						curElement.SetText(prefix + curElement.Text());
				}
				if (prevElement != null)
				{
					sb.Append(prevElement.Text());
					// The gap is measured from the previous fragment's right edge (Left plus
					// width), and its length is added to the character count of the chain's final
					// fragment.
					string gap = curElement.FillGap(prevElement.Left() + prevElement.Size().Width, approxCharCofft, ref usedCharSize);
					charCounter += gap.Length;
					if (gap.Length > 0)
						sb.Append(gap);
					// A break ends the chain: the buffered text goes onto the previous fragment,
					// and the counters are reset for the next chain.
					if (!curElement.Continues(prevElement))
					{
						prevElement.SetText(sb.ToString());
						prevElement.SetCharCount(prevElement.CharCount() + charCounter);
						sb.Length = 0;
						charCounter = 0;
						// Script fragments take the anchor of the fragment that follows them,
						// which ties them to the text they sit next to.
						if (prevElement.State() != SuperscriptStateEnum.Regular)
							prevElement.SetAnchor(curElement.Anchor());
						result.Add(prevElement);
					}
				}
			}
			else
			{
				ShapeElement graphicTextElement = textElements[it] as ShapeElement;
				if (graphicTextElement != null)
				{
					if (prevElement != null)
					{
						sb.Append(prevElement.Text());
						if (mode == RecognitionMode.Strict)
						{
							StringBuilder padding = new StringBuilder();
							RectangleF uRecF = graphicTextElement.Bounds();
							RectangleF pRecF = prevElement.Bounds();
							// Distance from the previous fragment's right edge to the shape's
							// right edge, in character widths; e.g. 3.7 gives floor 3 with
							// fraction 0.7 above 0.6, so 4 spaces, while 3.5 gives 3 spaces and
							// anything up to 0.6 gives none.
							double sp = (uRecF.Right - pRecF.Right) / prevElement.CharWidth();
							if (sp > 0.6f)
							{
								int UseableWidth = (int)Math.Floor(sp);
								int spaceCount = sp - UseableWidth > 0.6f ? UseableWidth + 1 : UseableWidth;
								for (int i = 0; i < spaceCount; i++)
									padding.Append(' ');
							}
							sb.Append(padding.ToString());
						}
						prevElement.SetText(sb.ToString());
						prevElement.SetCharCount(prevElement.CharCount() + charCounter);
						if (prevElement.State() != SuperscriptStateEnum.Regular)
							prevElement.SetAnchor(curElement.Anchor());
						result.Add(prevElement);
					}
					// A shape always ends the current chain; it is added as its own piece after
					// any pending text.
					lastElement = null;
					prevElement = null;
					result.Add(graphicTextElement);
					sb.Length = 0;
					charCounter = 0;
				}
			}
			// lastElement tracks the fragment before prevElement, which the tail step below uses
			// for its final gap.
			if (prevElement != null)
				lastElement = prevElement;
			prevElement = curElement;
		}
		// The last fragment is always added; if a chain is still buffered, its text plus a final
		// separator is put in front of the fragment's own text.
		if (prevElement != null)
		{
			if (sb.Length != 0 && lastElement != null)
			{
				string separated = lastElement.FillGap(prevElement.Left() + prevElement.Size().Width, approxCharCofft, ref usedCharSize);
				// Only when the separator equals this string does the count grow by one.
				if (separated == PdfNamedAction.b("", 19))
					charCounter++;
				prevElement.SetCharCount(prevElement.CharCount() + charCounter);
				prevElement.SetText(sb.ToString() + separated + prevElement.Text());
			}
			result.Add(prevElement);
		}
		return result;
	}

	/// <summary>
	/// Only TextElements are kept from the script lists, while the main list also keeps shapes;
	/// other element kinds are dropped.
	/// </summary>
	private ArrayList GetTextElements(bool treatAscenders)
	{
		ArrayList result = new ArrayList();
		if (hasSuperscript)
		{
			foreach (ElementRef item in superscriptElements)
			{
				TextElement g = item.GetElement() as TextElement;
				if (g != null)
					result.Add(new TextFragment(g, treatAscenders, SuperscriptStateEnum.Superscript));
			}
		}
		if (hasSubscript)
		{
			foreach (ElementRef item in subscriptElements)
			{
				TextElement g = item.GetElement() as TextElement;
				if (g != null)
					result.Add(new TextFragment(g, treatAscenders, SuperscriptStateEnum.Subscript));
			}
		}
		foreach (ElementRef item in this)
		{
			TextElement g = item.GetElement() as TextElement;
			if (g != null)
				result.Add(new TextFragment(g, treatAscenders, SuperscriptStateEnum.Regular));
			else
			{
				ShapeElement shape = item.GetElement() as ShapeElement;
				if (shape != null)
					result.Add(shape);
			}
		}
		// ArrayList.Sort is not stable, so elements that the comparer rates equal may come out in
		// any order.
		result.Sort(ElementOrder);
		return result;
	}

	/// <summary>
	/// Returns references to the subscript and then the superscript elements only; the main
	/// elements are not included.
	/// </summary>
	internal ChildElementList FlatElements()
	{
		ChildElementList c = new ChildElementList();
		if (hasSubscript)
		{
			foreach (ElementRef g in subscriptElements)
				c.Add(g);
		}
		if (hasSuperscript)
		{
			foreach (ElementRef g in superscriptElements)
				c.Add(g);
		}
		return c;
	}

	/// <summary>
	/// Without scripts the base text is returned unchanged; with scripts, main, subscript and
	/// superscript elements are merged and the result ends in a newline.
	/// </summary>
	internal override string Text()
	{
		if (!hasSubscript && !hasSuperscript)
			return base.Text();

		ArrayList Merged = new ArrayList();
		for (int k = 0; k < base.Count; k++)
			Merged.Add(this[k]);
		if (hasSubscript)
		{
			for (int k = 0; k < this.subscriptElements.Count; k++)
				Merged.Add(this.subscriptElements[k]);
		}
		if (hasSuperscript)
		{
			for (int k = 0; k < this.superscriptElements.Count; k++)
				Merged.Add(this.superscriptElements[k]);
		}
		// Text is read from the list after this call, so any reordering or merging it does to the
		// list shows up in the result.
		TextLineHelper.MergeSentences(Merged);
		StringBuilder sb = new StringBuilder();
		for (int k = 0; k < Merged.Count; k++)
			sb.Append(((LayoutElement)Merged[k]).Text());
		sb.Append(Environment.NewLine);
		return sb.ToString();
	}

	/// <summary>
	/// Comes from the base list, so unlike Bounds() it does not depend on the script lists.
	/// </summary>
	internal new RectangleF ContentBounds()
	{
		return base.ContentBounds();
	}

	/// <summary>
	/// The first call after a change works out the style; later calls return the cached value until
	/// TryAppend or a constructor resets it to Undefined.
	/// </summary>
	internal override FontStyle Style()
	{
		if (this.fontStyle == FontStyle.Undefined)
			this.EvaluateFontStyle();
		return this.fontStyle;
	}

	/// <summary>
	/// Falls back to the first subscript and then the first superscript when the main list is
	/// empty, and throws if all three are empty.
	/// </summary>
	internal override PointF Origin()
	{
		if (this.Count != 0)
			return base.Origin();
		if (hasSubscript)
			return subscriptElements[0].Origin();
		if (!hasSuperscript)
		{
			throw new InvalidOperationException("Element's collection is empty");
		}
		return superscriptElements[0].Origin();
	}

	/// <summary>
	/// dxDy is a target position, not a delta: e.g. base origin (10,20) and target (15,18) give
	/// offset (5,-2), applied to all three lists.
	/// </summary>
	internal override void Move(PointF dxDy)
	{
		PointF offset = new PointF(dxDy.X - base.Origin().X, dxDy.Y - base.Origin().Y);
		this.Offset(offset);
		if (hasSubscript)
			this.subscriptElements.Offset(offset);
		if (hasSuperscript)
			this.superscriptElements.Offset(offset);
		// The cached rectangle is shifted by the same offset rather than rebuilt, which keeps it
		// in step with the moved elements.
		this.bounds.X += offset.X;
		this.bounds.Y += offset.Y;
	}

	internal bool HasSubscript()
	{
		return this.hasSubscript;
	}

	internal bool HasSuperscript()
	{
		return this.hasSuperscript;
	}
}
