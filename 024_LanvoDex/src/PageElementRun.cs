/*
 * Groups page text runs and spaces into one element that can also hold separate subscript and
 * superscript lists, flagged by qzi and qzh. Elements arrive through the constructors,
 * TryAddElement, AddSubscript and AddSuperscript, which call UpdateBounds so the cached rectangle
 * qzk keeps covering all three lists. The font style in qzl is reset to Undefined when elements
 * are merged and is worked out lazily by Style. BreakIntoLines turns all three lists into one
 * sorted sequence of ScriptRun and SpaceElement pieces, joining neighbouring runs' text with
 * computed gap strings.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex.General.Paper.Word.ToFlowDoucment;

internal partial class PageElementRun : ElementList
{
	internal PageElementRun(ElementList elements)
	{
		// Bounds are recomputed after every single add, so with an empty input list UpdateBounds
		// is never called here.
		for (int i = 0; i < elements.ᜍ(); i++)
		{
			((IElementSink)this).ᜀ(elements.ᜀ(i));
			UpdateBounds();
		}
		qzl = PageElement.FontStyle.Undefined;
	}

	internal PageElementRun(RunCollection runs)
	{
		foreach (ElementEntry entry in runs)
		{
			((IElementSink)this).ᜀ(entry.ᜇ());
			entry.ᜆ();
			UpdateBounds();
		}
		qzl = PageElement.FontStyle.Undefined;
	}

	internal PageElementRun(ArrayList elements)
		: base(elements)
	{
		UpdateBounds();
		qzl = PageElement.FontStyle.Undefined;
	}

	internal PageElementRun(TextRun textRun)
		: base((BaseElement)textRun)
	{
		UpdateBounds();
		qzl = PageElement.FontStyle.Undefined;
	}

	/// <summary>
	/// Paints the main run first, then each script list over it with its own painter argument, and
	/// only when its flag is set.
	/// </summary>
	internal override void Render(sprọ context)
	{
		base.Render(context);
		ElementPainter.ᜀ(context, Bounds, ElementPainter.qjj);
		if (qzi)
		{
			((BaseElement)qzj).Render(context);
			ElementPainter.ᜀ(context, qzj.Bounds, ElementPainter.ᜁ);
		}
		if (qzh)
		{
			((BaseElement)ᜆ).Render(context);
			ElementPainter.ᜀ(context, ᜆ.Bounds, ElementPainter.ᜂ);
		}
	}

	/// <summary>
	/// Returns false only for element types it cannot merge; on success the bounds are refreshed
	/// and the style is reset so Style recomputes it.
	/// </summary>
	internal override bool TryAddElement(BaseElement element)
	{
		bool result = true;
		if (element is TextRun || element is SpaceElement)
		{
			base.TryAddElement(element);
		}
		else
		{
			// A nested run is split: its main elements join ours, and its subscript and
			// superscript lists are routed into our own script lists.
			PageElementRun run = element as PageElementRun;
			if (run != null)
			{
				for (int i = 0; i < run.ᜍ(); i++)
				{
					((IElementSink)this).ᜀ(((ElementList)run).ᜀ(i));
				}
				if (run.qzi)
				{
					for (int j = 0; j < run.qzj.ᜍ(); j++)
					{
						AddSubscript(run.qzj.ᜀ(j));
					}
				}
				if (run.qzh)
				{
					for (int k = 0; k < run.ᜆ.ᜍ(); k++)
					{
						AddSuperscript(run.ᜆ.ᜀ(k));
					}
				}
			}
			else
			{
				ElementList list = element as ElementList;
				if (list != null)
				{
					foreach (ElementEntry entry in list)
					{
						((IElementSink)this).ᜀ(entry.ᜇ());
					}
				}
				else
				{
					ElementSet set = element as ElementSet;
					if (set != null)
					{
						foreach (ElementEntry entry in set)
						{
							((IElementSink)this).ᜀ(entry.ᜇ());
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
			UpdateBounds();
			qzl = PageElement.FontStyle.Undefined;
		}
		return result;
	}

	/// <summary>
	/// Everything in a nested run, including its own subscripts, is flattened into the superscript
	/// list; any other element that is not a TextRun throws.
	/// </summary>
	internal void AddSuperscript(BaseElement element)
	{
		int resourceId = 3;
		qzh = true;
		if (ᜆ == null)
		{
			ᜆ = new ElementList();
		}
		if (element is PageElementRun)
		{
			PageElementRun run = (PageElementRun)element;
			for (int i = 0; i < run.ᜍ(); i++)
			{
				((IElementSink)ᜆ).ᜀ(((ElementList)run).ᜀ(i));
			}
			if (run.qzi)
			{
				for (int j = 0; j < run.qzj.ᜍ(); j++)
				{
					((IElementSink)ᜆ).ᜀ(run.qzj.ᜀ(j));
				}
			}
			if (run.qzh)
			{
				for (int k = 0; k < run.ᜆ.ᜍ(); k++)
				{
					((IElementSink)ᜆ).ᜀ(run.ᜆ.ᜀ(k));
				}
			}
		}
		else
		{
			if (!(element is TextRun))
			{
				throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", resourceId));
			}
			((IElementSink)ᜆ).ᜀ(element);
		}
		UpdateBounds();
	}

	/// <summary>
	/// Mirrors AddSuperscript, but fills qzj and sets qzi, so a nested run's superscripts also land
	/// in the subscript list.
	/// </summary>
	internal void AddSubscript(BaseElement element)
	{
		int resourceId = 6;
		qzi = true;
		if (qzj == null)
		{
			qzj = new ElementList();
		}
		if (element is PageElementRun)
		{
			PageElementRun run = (PageElementRun)element;
			for (int i = 0; i < run.ᜍ(); i++)
			{
				((IElementSink)qzj).ᜀ(((ElementList)run).ᜀ(i));
			}
			if (run.qzi)
			{
				for (int j = 0; j < run.qzj.ᜍ(); j++)
				{
					((IElementSink)qzj).ᜀ(run.qzj.ᜀ(j));
				}
			}
			if (run.qzh)
			{
				for (int k = 0; k < run.ᜆ.ᜍ(); k++)
				{
					((IElementSink)qzj).ᜀ(run.ᜆ.ᜀ(k));
				}
			}
		}
		else
		{
			if (!(element is TextRun))
			{
				throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", resourceId));
			}
			((IElementSink)qzj).ᜀ(element);
		}
		UpdateBounds();
	}

	/// <summary>
	/// Superscripts can only raise the top edge and subscripts can only lower the bottom edge; both
	/// can widen left and right.
	/// </summary>
	private void UpdateBounds()
	{
		base.__n8e460346e8391531988bbcb9();
		qzk = RectangleFactory.ᜌ();
		if (qzh)
		{
			for (int i = 0; i < ᜆ.ᜍ(); i++)
			{
				if (qzk.Top > ᜆ.ᜀ(i).Bounds.Top)
				{
					// Growing upward keeps the bottom fixed: with top 100 and height 20, a
					// superscript at top 94 gives height 26 and Y 94.
					qzk.Height += qzk.Top - ᜆ.ᜀ(i).Bounds.Top;
					qzk.Y = ᜆ.ᜀ(i).Bounds.Y;
				}
				if (qzk.Left > ᜆ.ᜀ(i).Bounds.Left)
				{
					// Width grows by the same amount X moves left, so the right edge stays where
					// it was.
					qzk.Width += qzk.Left - ᜆ.ᜀ(i).Bounds.Left;
					qzk.X = ᜆ.ᜀ(i).Bounds.X;
				}
				if (qzk.Right < ᜆ.ᜀ(i).Bounds.Right)
				{
					qzk.Width += ᜆ.ᜀ(i).Bounds.Right - qzk.Right;
				}
			}
		}
		if (!qzi)
		{
			return;
		}
		for (int j = 0; j < qzj.ᜍ(); j++)
		{
			if (qzk.Bottom < qzj.ᜀ(j).Bounds.Bottom)
			{
				qzk.Height += qzj.ᜀ(j).Bounds.Bottom - qzk.Bottom;
			}
			if (qzk.Left > qzj.ᜀ(j).Bounds.Left)
			{
				qzk.Width += qzk.Left - qzj.ᜀ(j).Bounds.Left;
				qzk.X = qzj.ᜀ(j).Bounds.X;
			}
			if (qzk.Right < qzj.ᜀ(j).Bounds.Right)
			{
				qzk.Width += qzj.ᜀ(j).Bounds.Right - qzk.Right;
			}
		}
	}

	/// <summary>
	/// Counts characters per style flag; a run can add to more than one share when its style
	/// combines flags.
	/// </summary>
	private void DetermineStyle()
	{
		float[] shares = new float[3];
		int totalLength = 0;
		for (int i = 0; i < ᜍ(); i++)
		{
			if ((ᜀ(i).Style & PageElement.FontStyle.Regular) == PageElement.FontStyle.Regular)
			{
				shares[0] += ᜀ(i).Text.Length;
			}
			if ((ᜀ(i).Style & PageElement.FontStyle.Bold) == PageElement.FontStyle.Bold)
			{
				shares[1] += ᜀ(i).Text.Length;
			}
			if ((ᜀ(i).Style & PageElement.FontStyle.Italic) == PageElement.FontStyle.Italic)
			{
				shares[2] += ᜀ(i).Text.Length;
			}
			totalLength += ᜀ(i).Text.Length;
		}
		// Turns counts into fractions: 8 bold characters out of 10 give a bold share of 0.8.
		for (int j = 0; j < 3; j++)
		{
			shares[j] /= totalLength;
		}
		bool found = false;
		for (int k = 0; k < 3; k++)
		{
			// A flag is kept only if its share is above ᜊ, which the static constructor sets to
			// 0.7; if no flag passes, the style becomes Mixed.
			if (shares[k] > ᜊ)
			{
				switch (k)
				{
				case 0:
					qzl |= PageElement.FontStyle.Regular;
					found = true;
					break;
				case 1:
					qzl |= PageElement.FontStyle.Bold;
					found = true;
					break;
				case 2:
					qzl |= PageElement.FontStyle.Italic;
					found = true;
					break;
				}
			}
		}
		if (!found)
		{
			qzl = PageElement.FontStyle.Mixed;
		}
	}

	internal override RectangleF Bounds
	{
		get
		{
			return qzk;
		}
	}

	/// <summary>
	/// The current run is held back until the next piece shows whether its text is emitted or
	/// carried forward in pending.
	/// </summary>
	internal ArrayList BreakIntoLines(bool runOption, RecognitionMode mode, float lineStart, float tolerance)
	{
		int resourceId = 13;
		ArrayList lines = new ArrayList();
		if (ᜡ())
		{
			return lines;
		}
		ArrayList elements = CollectRuns(runOption);
		StringBuilder pending = new StringBuilder(ᜍ());
		ScriptRun current = null;
		ScriptRun previous = null;
		int addedLength = 0;
		float offset = 0f;
		for (int i = 0; i < elements.Count; i++)
		{
			ScriptRun run = elements[i] as ScriptRun;
			if (run != null)
			{
				if (i == 0)
				{
					// Only the first run gets a leading string, measured from lineStart, put in
					// front of its text.
					string leading = run.ᜀ(lineStart, tolerance, ref offset);
					if (leading.Length > 0)
					{
						run.ᜀ(leading + run.ᜊ());
					}
				}
				if (current != null)
				{
					pending.Append(current.ᜊ());
					// The gap is measured from the end of the held run, current.ᜌ() plus
					// ᜄ().Width; its length is added to addedLength, which is later added to
					// current.ᜅ().
					string gap = run.ᜀ(current.ᜌ() + current.ᜄ().Width, tolerance, ref offset);
					addedLength += gap.Length;
					if (gap.Length > 0)
					{
						pending.Append(gap);
					}
					// When this check fails, the held run gets all the pending text and is
					// emitted; otherwise pending keeps growing into the next run.
					if (!run.ᜀ((object)current))
					{
						current.ᜀ(pending.ToString());
						current.ᜀ(current.ᜅ() + addedLength);
						pending.Length = 0;
						addedLength = 0;
						if (current.ᜃ() != PageElement.SuperscriptStateEnum.Regular)
						{
							current.ᜀ(run.ᜁ());
						}
						lines.Add(current);
					}
				}
			}
			else
			{
				SpaceElement space = elements[i] as SpaceElement;
				if (space != null)
				{
					if (current != null)
					{
						pending.Append(current.ᜊ());
						if (mode == RecognitionMode.Default)
						{
							StringBuilder padding = new StringBuilder();
							// The distance to the space's right edge, divided by current.ᜆ(),
							// gives a count of spaces; 2.7 becomes 3 because its fraction 0.7 is
							// above 0.6, while 0.5 adds none.
							double spaces = (space.Bounds.Right - current.ᜋ().Right) / current.ᜆ();
							if (spaces > 0.6f)
							{
								int count = (int)Math.Floor(spaces);
								if (spaces - count > 0.6f)
								{
									count++;
								}
								for (int k = 0; k < count; k++)
								{
									padding.Append(' ');
								}
							}
							pending.Append(padding.ToString());
						}
						current.ᜀ(pending.ToString());
						current.ᜀ(current.ᜅ() + addedLength);
						if (current.ᜃ() != PageElement.SuperscriptStateEnum.Regular)
						{
							current.ᜀ(run.ᜁ());
						}
						lines.Add(current);
					}
					// A space breaks the chain, so the held run, pending text and added length are
					// all cleared before the next run.
					previous = null;
					current = null;
					lines.Add(space);
					pending.Length = 0;
					addedLength = 0;
				}
			}
			if (current != null)
			{
				previous = current;
			}
			current = run;
		}
		if (current == null)
		{
			return lines;
		}
		// The last held run takes the leftover pending text plus a tail gap; when the tail equals
		// the resource string, one more is added to the length.
		if (pending.Length != 0 && previous != null)
		{
			string tail = previous.ᜀ(current.ᜌ() + current.ᜄ().Width, tolerance, ref offset);
			if (tail == LanvoDex.Actions.PdfNamedAction.b("", resourceId))
			{
				addedLength++;
			}
			current.ᜀ(current.ᜅ() + addedLength);
			current.ᜀ(pending.ToString() + tail + current.ᜊ());
		}
		lines.Add(current);
		return lines;
	}

	/// <summary>
	/// Superscripts, subscripts and main pieces are gathered in that order, but the final sort with
	/// comparer ᜋ sets the order that is returned.
	/// </summary>
	private ArrayList CollectRuns(bool runOption)
	{
		ArrayList runs = new ArrayList();
		if (qzh)
		{
			foreach (ElementEntry entry in ᜆ)
			{
				TextRun textRun = entry.ᜇ() as TextRun;
				if (textRun != null)
				{
					runs.Add(new ScriptRun(textRun, runOption, PageElement.SuperscriptStateEnum.Superscript));
				}
			}
		}
		if (qzi)
		{
			foreach (ElementEntry entry in qzj)
			{
				TextRun textRun = entry.ᜇ() as TextRun;
				if (textRun != null)
				{
					runs.Add(new ScriptRun(textRun, runOption, PageElement.SuperscriptStateEnum.Subscript));
				}
			}
		}
		foreach (ElementEntry entry in this)
		{
			TextRun textRun = entry.ᜇ() as TextRun;
			if (textRun != null)
			{
				runs.Add(new ScriptRun(textRun, runOption, PageElement.SuperscriptStateEnum.Regular));
				continue;
			}
			SpaceElement space = entry.ᜇ() as SpaceElement;
			if (space != null)
			{
				runs.Add(space);
			}
		}
		runs.Sort(ᜋ);
		return runs;
	}

	/// <summary>
	/// Holds only the subscript entries followed by the superscript entries; the main elements are
	/// not included.
	/// </summary>
	internal RunCollection Flatten
	{
		get
		{
			RunCollection runs = new RunCollection();
			if (qzi)
			{
				foreach (ElementEntry entry in qzj)
				{
					runs.ᜄ(entry);
				}
			}
			if (qzh)
			{
				foreach (ElementEntry entry in ᜆ)
				{
					runs.ᜄ(entry);
				}
			}
			return runs;
		}
	}

	/// <summary>
	/// With no script lists the base text is used; otherwise all three lists are passed to
	/// ElementUtility.ᜁ before their texts are joined.
	/// </summary>
	internal override string Text
	{
		get
		{
			int resourceId = 17;
			if (!qzi && !qzh)
			{
				return base.Text;
			}
			ArrayList elements = new ArrayList();
			for (int i = 0; i < ᜍ(); i++)
			{
				elements.Add(ᜀ(i));
			}
			if (qzi)
			{
				for (int j = 0; j < qzj.ᜍ(); j++)
				{
					elements.Add(qzj.ᜀ(j));
				}
			}
			if (qzh)
			{
				for (int k = 0; k < ᜆ.ᜍ(); k++)
				{
					elements.Add(ᜆ.ᜀ(k));
				}
			}
			ElementUtility.ᜁ(elements);
			StringBuilder builder = new StringBuilder();
			for (int l = 0; l < elements.Count; l++)
			{
				builder.Append(((BaseElement)elements[l]).Text);
			}
			builder.Append(LanvoDex.Actions.PdfNamedAction.b("", resourceId));
			return builder.ToString();
		}
	}

	internal new RectangleF ActualBounds
	{
		get
		{
			return base.ActualBounds;
		}
	}

	internal override PageElement.FontStyle Style
	{
		get
		{
			if (qzl == PageElement.FontStyle.Undefined)
			{
				DetermineStyle();
			}
			return qzl;
		}
	}

	/// <summary>
	/// Falls back to the first subscript, then the first superscript, when the main list is empty;
	/// with all three empty it throws.
	/// </summary>
	internal override PointF Location
	{
		get
		{
			int resourceId = 4;
			PointF result;
			if (ᜍ() != 0)
			{
				result = base.Location;
			}
			else if (qzi)
			{
				result = qzj.ᜀ(0).Location;
			}
			else if (qzh)
			{
				result = ᜆ.ᜀ(0).Location;
			}
			else
			{
				ᜍ();
				throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", resourceId));
			}
			return result;
		}
		set
		{
			// Moves everything by the difference from the current base location: from (10,20) to
			// (15,18) is an offset of (5,-2), applied to all lists and the cached bounds.
			PointF offset = new PointF(value.X - base.Location.X, value.Y - base.Location.Y);
			base.ᜁ(offset);
			if (qzi)
			{
				qzj.ᜁ(offset);
			}
			if (qzh)
			{
				ᜆ.ᜁ(offset);
			}
			qzk.X += offset.X;
			qzk.Y += offset.Y;
		}
	}

	internal bool IsSubscript
	{
		get
		{
			return qzi;
		}
	}

	internal bool IsSuperscript
	{
		get
		{
			return qzh;
		}
	}

	/// <summary>
	/// Sets the style share threshold and the comparer that CollectRuns uses to sort pieces.
	/// </summary>
	static PageElementRun()
	{
		ᜊ = 0.7f;
		ᜋ = ScriptRun.ᜀ();
	}
}
