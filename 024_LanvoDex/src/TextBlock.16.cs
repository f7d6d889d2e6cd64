/*
 * Builds a layout block from paragraph and graphic elements, with two more element lists, ajid
 * (flag ajib) and ajie (flag ajic), that are merged in from other blocks and kept apart from the
 * main list. Each mutator recomputes the cached bounds ajif; Add also clears the cached font style
 * ajig so that GetFontStyle recomputes it on demand. Drawing, text extraction, origin moves and
 * span building all walk the main list and then whichever secondary lists are flagged. The span
 * builder sorts every paragraph and graphic into one sequence and joins neighbouring spans into
 * runs, filling gaps with padding text.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;

internal partial class TextBlock : ElementList
{

	/// <summary>
	/// Copies each element of source through the overridden Add, so nested blocks and lists are
	/// flattened rather than stored whole.
	/// </summary>
	internal TextBlock(ElementList source)
	{
		for (int index = 0; index < source.vnl(); index++)
		{
			Add(source.__n5feceb66ffc86f38d952786c(index));
			RecalculateBounds();
		}
		ajig = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	/// <summary>
	/// Each child's element goes through Add before mle is called on that child.
	/// </summary>
	internal TextBlock(ChildElementList children)
	{
		foreach (ChildElement child in children)
		{
			Add(child.mli());
			child.mle();
			RecalculateBounds();
		}
		ajig = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	internal TextBlock(ArrayList items) : base(items)
	{
		RecalculateBounds();
		ajig = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	/// <summary>
	/// Bounds must be computed here because the base constructor stores the element without going
	/// through this class's Add.
	/// </summary>
	internal TextBlock(ParagraphSource source) : base((ILayoutElement)source)
	{
		RecalculateBounds();
		ajig = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	/// <summary>
	/// Draws the base content, then a frame from DrawHelper around the block's bounds, then each
	/// flagged secondary list with its own bounds and a different DrawHelper constant.
	/// </summary>
	internal override void __n5feceb66ffc86f38d952786c(DrawContext context)
	{
		base.kbm(context);
		DrawHelper.ahzz(context, __n7902699be42c8a8e46fbbb45(), DrawHelper.ahzt);
		if (ajic)
		{
			ajie.__n5feceb66ffc86f38d952786c(context);
			DrawHelper.ahzz(context, ajie.__n7902699be42c8a8e46fbbb45(), DrawHelper.ahzu);
		}
		if (ajib)
		{
			ajid.__n5feceb66ffc86f38d952786c(context);
			DrawHelper.ahzz(context, ajid.__n7902699be42c8a8e46fbbb45(), DrawHelper.ahzv);
		}
	}

	/// <summary>
	/// Paragraphs and graphics are stored directly; a TextBlock is taken apart, with its main
	/// elements re-added here, its ajie items passed to MergeSuperscripts and its ajid items passed
	/// to MergeFrom. Other ElementList or TextLineGroup inputs are added child by child. Any other
	/// type returns false and leaves bounds and the style cache untouched.
	/// </summary>
	internal override bool Add(ILayoutElement element)
	{
		bool added = true;
		if (element is ParagraphSource || element is GraphicElement)
		{
			base.Add(element);
		}
		else
		{
			TextBlock block = element as TextBlock;
			if (block != null)
			{
				for (int index = 0; index < block.vnl(); index++)
				{
					Add(block.__n5feceb66ffc86f38d952786c(index));
				}
				if (block.ajic)
				{
					for (int index = 0; index < block.ajie.vnl(); index++)
					{
						MergeSuperscripts(block.ajie.__n5feceb66ffc86f38d952786c(index));
					}
				}
				if (block.ajib)
				{
					for (int index = 0; index < block.ajid.vnl(); index++)
					{
						MergeFrom(block.ajid.__n5feceb66ffc86f38d952786c(index));
					}
				}
			}
			else
			{
				ElementList list = element as ElementList;
				if (list != null)
				{
					foreach (ChildElement child in list)
					{
						Add(child.mli());
					}
				}
				else
				{
					TextLineGroup group = element as TextLineGroup;
					if (group != null)
					{
						foreach (ChildElement child in group)
						{
							Add(child.mli());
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
			RecalculateBounds();
			// Clears the cached style so the next GetFontStyle call recomputes it over the new
			// content.
			ajig = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
		}
		return added;
	}

	/// <summary>
	/// Puts the element into ajid and sets ajib; a TextBlock is flattened so that all three of its
	/// lists land in ajid. Any type other than ParagraphSource or TextBlock throws, but only after
	/// ajib has been set and ajid created.
	/// </summary>
	internal void MergeFrom(ILayoutElement element)
	{
		ajib = true;
		if (ajid == null)
		{
			ajid = new ElementList();
		}
		if (element is ParagraphSource)
		{
			ajid.Add(element);
		}
		else
		{
			TextBlock block = element as TextBlock;
			if (block == null)
			{
				throw new InvalidOperationException("199DA781");
			}
			for (int index = 0; index < block.vnl(); index++)
			{
				ajid.Add(block.__n5feceb66ffc86f38d952786c(index));
			}
			if (block.ajic)
			{
				for (int index = 0; index < block.ajie.vnl(); index++)
				{
					ajid.Add(block.ajie.__n5feceb66ffc86f38d952786c(index));
				}
			}
			if (block.ajib)
			{
				for (int index = 0; index < block.ajid.vnl(); index++)
				{
					ajid.Add(block.ajid.__n5feceb66ffc86f38d952786c(index));
				}
			}
		}
		RecalculateBounds();
	}

	/// <summary>
	/// Same flattening as MergeFrom, but everything goes into ajie and ajic is set.
	/// </summary>
	internal void MergeSuperscripts(ILayoutElement element)
	{
		ajic = true;
		if (ajie == null)
		{
			ajie = new ElementList();
		}
		if (element is ParagraphSource)
		{
			ajie.Add(element);
		}
		else
		{
			TextBlock block = element as TextBlock;
			if (block == null)
			{
				throw new InvalidOperationException("76688504");
			}
			for (int index = 0; index < block.vnl(); index++)
			{
				ajie.Add(block.__n5feceb66ffc86f38d952786c(index));
			}
			if (block.ajic)
			{
				for (int index = 0; index < block.ajie.vnl(); index++)
				{
					ajie.Add(block.ajie.__n5feceb66ffc86f38d952786c(index));
				}
			}
			if (block.ajib)
			{
				for (int index = 0; index < block.ajid.vnl(); index++)
				{
					ajie.Add(block.ajid.__n5feceb66ffc86f38d952786c(index));
				}
			}
		}
		RecalculateBounds();
	}

	/// <summary>
	/// Starts from the base bounds and then only grows ajif. ajid items may extend the top, left
	/// and right edges; ajie items may extend the bottom, left and right. For example, with Y 10
	/// and Height 20, an ajid item whose top is 4 gives Height 26 and Y 4, so the bottom stays at
	/// 30.
	/// </summary>
	private void RecalculateBounds()
	{
		base.__neb1e33e8a81b697b75855af6();
		ajif = GeometryHelper.anka();
		if (ajib)
		{
			for (int index = 0; index < ajid.vnl(); index++)
			{
				RectangleF bounds = ajid.__n5feceb66ffc86f38d952786c(index).__n7902699be42c8a8e46fbbb45();
				if (ajif.Top > bounds.Top)
				{
					ajif.Height += ajif.Top - bounds.Top;
					ajif.Y = bounds.Y;
				}
				if (ajif.Left > bounds.Left)
				{
					ajif.Width += ajif.Left - bounds.Left;
					ajif.X = bounds.X;
				}
				if (ajif.Right < bounds.Right)
				{
					ajif.Width += bounds.Right - ajif.Right;
				}
			}
		}
		if (ajic)
		{
			for (int index = 0; index < ajie.vnl(); index++)
			{
				RectangleF bounds = ajie.__n5feceb66ffc86f38d952786c(index).__n7902699be42c8a8e46fbbb45();
				if (ajif.Bottom < bounds.Bottom)
				{
					ajif.Height += bounds.Bottom - ajif.Bottom;
				}
				if (ajif.Left > bounds.Left)
				{
					ajif.Width += ajif.Left - bounds.Left;
					ajif.X = bounds.X;
				}
				if (ajif.Right < bounds.Right)
				{
					ajif.Width += bounds.Right - ajif.Right;
				}
			}
		}
	}

	/// <summary>
	/// Adds up the text length of the main elements carrying each of Regular, Bold and Italic, then
	/// divides by the total length. Every style whose share exceeds ajih (0.7) is OR-ed into ajig.
	/// For example, 80 bold characters out of 100 give 0.8 and set Bold, while 20 regular
	/// characters give 0.2 and are ignored. If no share passes the threshold, the result is Mixed.
	/// </summary>
	private void ComputeFontStyle()
	{
		float[] shares = new float[3];
		int totalLength = 0;
		for (int index = 0; index < vnl(); index++)
		{
			if ((base.__n5feceb66ffc86f38d952786c(index).GetFontStyle() & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular)
			{
				shares[0] += base.__n5feceb66ffc86f38d952786c(index).GetText().Length;
			}
			if ((base.__n5feceb66ffc86f38d952786c(index).GetFontStyle() & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold)
			{
				shares[1] += base.__n5feceb66ffc86f38d952786c(index).GetText().Length;
			}
			if ((base.__n5feceb66ffc86f38d952786c(index).GetFontStyle() & LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic) == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic)
			{
				shares[2] += base.__n5feceb66ffc86f38d952786c(index).GetText().Length;
			}
			totalLength += base.__n5feceb66ffc86f38d952786c(index).GetText().Length;
		}
		for (int index = 0; index < 3; index++)
		{
			shares[index] /= totalLength;
		}
		bool styleFound = false;
		for (int index = 0; index < 3; index++)
		{
			if (shares[index] > ajih)
			{
				switch (index)
				{
				case 0:
					ajig |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Regular;
					styleFound = true;
					break;
				case 1:
					ajig |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Bold;
					styleFound = true;
					break;
				case 2:
					ajig |= LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Italic;
					styleFound = true;
					break;
				}
			}
		}
		if (!styleFound)
		{
			ajig = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Mixed;
		}
	}

	internal override System.Drawing.RectangleF __n7902699be42c8a8e46fbbb45()
	{
		return ajif;
	}

	/// <summary>
	/// Returns an empty list when kbz() is true. Otherwise it walks the sorted spans and graphics,
	/// collecting text into a run. Before a span is appended, the filler from oyz covers the gap
	/// between the current span's end (oze plus ozl().Width) and the next span. When the next
	/// span's oyz(current) check is false, the run is written into current and emitted. A graphic
	/// ends the run and is emitted itself.
	/// </summary>
	internal ArrayList __n5feceb66ffc86f38d952786c(bool exact, LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode mode, float startPosition, float tolerance)
	{
		ArrayList result = new ArrayList();
		if (kbz())
		{
			return result;
		}
		ArrayList items = CreateSpans(exact);
		StringBuilder text = new StringBuilder(vnl());
		TextSpan current = null;
		TextSpan previous = null;
		int extraLength = 0;
		float gap = 0f;
		for (int index = 0; index < items.Count; index++)
		{
			TextSpan span = items[index] as TextSpan;
			if (span != null)
			{
				if (index == 0)
				{
					// Only the first span gets leading filler, measured from startPosition.
					string leading = span.oyz(startPosition, tolerance, ref gap);
					if (leading.Length > 0)
					{
						span.oyz(string.Concat(leading, span.ozc()));
					}
				}
				if (current != null)
				{
					text.Append(current.ozc());
					string filler = span.oyz(current.oze() + current.ozl().Width, tolerance, ref gap);
					extraLength += filler.Length;
					if (filler.Length > 0)
					{
						text.Append(filler);
					}
					if (!span.oyz((object)current))
					{
						current.oyz(text.ToString());
						// extraLength counts the filler characters added, so ozb grows by the
						// amount of inserted padding.
						current.oyz(current.ozb() + extraLength);
						text.Length = 0;
						extraLength = 0;
						if (current.ozf() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
						{
							current.oyz(span.oza());
						}
						result.Add(current);
					}
				}
			}
			else
			{
				GraphicElement graphic = items[index] as GraphicElement;
				if (graphic != null)
				{
					if (current != null)
					{
						text.Append(current.ozc());
						// In Accurate mode, spaces are added for the distance to the graphic's
						// right edge in units of ozm. A ratio of 2.7 gives whole 2 and a fraction
						// of 0.7, above 0.6, so 3 spaces. A ratio of 2.5 gives 2 spaces, and a
						// ratio of 0.5 or less gives none.
						if (mode == LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode.Accurate)
						{
							StringBuilder spaces = new StringBuilder();
							float distance = graphic.__n7902699be42c8a8e46fbbb45().Right - current.ozj().Right;
							double ratio = distance / current.ozm();
							if (ratio > 0.6000000238418579)
							{
								int whole = (int)Math.Floor(ratio);
								int count = ratio - whole > 0.6000000238418579 ? whole + 1 : whole;
								for (int spaceIndex = 0; spaceIndex < count; spaceIndex++)
								{
									spaces.Append(' ');
								}
							}
							text.Append(spaces.ToString());
						}
						current.oyz(text.ToString());
						current.oyz(current.ozb() + extraLength);
						if (current.ozf() != LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular)
						{
							current.oyz(span.oza());
						}
						result.Add(current);
					}
					previous = null;
					current = null;
					result.Add(graphic);
					text.Length = 0;
					extraLength = 0;
				}
			}
			if (current != null)
			{
				previous = current;
			}
			// Always advances, so after a graphic current becomes null and the next span starts a
			// new run.
			current = span;
		}
		if (current == null)
		{
			return result;
		}
		// Flushes the last run with filler computed from previous. When that filler equals the
		// string returned by PdfNamedAction.b, one extra character is counted.
		if (text.Length != 0 && previous != null)
		{
			string filler = previous.oyz(current.oze() + current.ozl().Width, tolerance, ref gap);
			if (filler == LanvoDex.Actions.PdfNamedAction.b("", 1))
			{
				extraLength++;
			}
			current.oyz(current.ozb() + extraLength);
			current.oyz(string.Concat(text.ToString(), filler, current.ozc()));
		}
		result.Add(current);
		return result;
	}

	/// <summary>
	/// ajid paragraphs are tagged Superscript, ajie paragraphs Subscript and main-list paragraphs
	/// Regular; graphics come only from the main list. The whole list is then ordered by the ajii
	/// comparer.
	/// </summary>
	private ArrayList CreateSpans(bool exact)
	{
		ArrayList spans = new ArrayList();
		if (ajib)
		{
			foreach (ChildElement child in ajid)
			{
				ParagraphSource source = child.mli() as ParagraphSource;
				if (source != null)
				{
					spans.Add(new TextSpan(source, exact, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Superscript));
				}
			}
		}
		if (ajic)
		{
			foreach (ChildElement child in ajie)
			{
				ParagraphSource source = child.mli() as ParagraphSource;
				if (source != null)
				{
					spans.Add(new TextSpan(source, exact, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Subscript));
				}
			}
		}
		foreach (ChildElement child in this)
		{
			ParagraphSource source = child.mli() as ParagraphSource;
			if (source != null)
			{
				spans.Add(new TextSpan(source, exact, LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.SuperscriptStateEnum.Regular));
				continue;
			}
			GraphicElement graphic = child.mli() as GraphicElement;
			if (graphic != null)
			{
				spans.Add(graphic);
			}
		}
		spans.Sort(ajii);
		return spans;
	}

	/// <summary>
	/// Returns only the children of the secondary lists, ajie first and then ajid; the main list is
	/// not included.
	/// </summary>
	internal ChildElementList GetChildElements()
	{
		ChildElementList children = new ChildElementList();
		if (ajic)
		{
			foreach (ChildElement child in ajie)
			{
				children.Add(child);
			}
		}
		if (ajib)
		{
			foreach (ChildElement child in ajid)
			{
				children.Add(child);
			}
		}
		return children;
	}

	/// <summary>
	/// With no secondary list flagged, the base text is returned. Otherwise all elements are
	/// pooled, sorted by ListSorter.acsm, concatenated and given a trailing newline.
	/// </summary>
	internal override string GetText()
	{
		if (!(ajic | ajib))
		{
			return base.GetText();
		}
		ArrayList elements = new ArrayList();
		for (int index = 0; index < vnl(); index++)
		{
			elements.Add(base.__n5feceb66ffc86f38d952786c(index));
		}
		if (ajic)
		{
			for (int index = 0; index < ajie.vnl(); index++)
			{
				elements.Add(ajie.__n5feceb66ffc86f38d952786c(index));
			}
		}
		if (ajib)
		{
			for (int index = 0; index < ajid.vnl(); index++)
			{
				elements.Add(ajid.__n5feceb66ffc86f38d952786c(index));
			}
		}
		ListSorter.acsm(elements);
		StringBuilder builder = new StringBuilder();
		for (int index = 0; index < elements.Count; index++)
		{
			builder.Append(((ILayoutElement)elements[index]).GetText());
		}
		builder.Append("\n");
		return builder.ToString();
	}

	internal System.Drawing.RectangleF GetBoundingBox()
	{
		return vnj();
	}

	/// <summary>
	/// ajig serves as a lazy cache, and Undefined marks it as stale.
	/// </summary>
	internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle GetFontStyle()
	{
		if (ajig == LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined)
		{
			ComputeFontStyle();
		}
		return ajig;
	}

	/// <summary>
	/// Uses the main list's origin when it has elements, otherwise the first ajie item, then the
	/// first ajid item. It throws when all three are empty.
	/// </summary>
	internal override PointF GetOrigin()
	{
		if (vnl() != 0)
		{
			return base.__nd4735e3a265e16eee03f5971();
		}
		if (ajic)
		{
			return ajie.__n5feceb66ffc86f38d952786c(0).__nd4735e3a265e16eee03f5971();
		}
		if (ajib)
		{
			return ajid.__n5feceb66ffc86f38d952786c(0).__nd4735e3a265e16eee03f5971();
		}
		throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 7));
	}

	/// <summary>
	/// Moves every list and the cached bounds by the same offset from the current base origin. For
	/// example, base (10, 20) moved to (15, 18) gives offset (5, -2).
	/// </summary>
	internal override void __n5feceb66ffc86f38d952786c(PointF origin)
	{
		System.Drawing.PointF offset = new PointF(origin.X - base.__nd4735e3a265e16eee03f5971().X, origin.Y - base.__nd4735e3a265e16eee03f5971().Y);
		vni(offset);
		if (ajic)
		{
			ajie.vni(offset);
		}
		if (ajib)
		{
			ajid.vni(offset);
		}
		ajif.X += offset.X;
		ajif.Y += offset.Y;
	}

	internal bool IsSuperscripted()
	{
		return ajic;
	}

	internal bool IsSubscripted()
	{
		return ajib;
	}

	static TextBlock()
	{
		// ajih is the share of text length a style must exceed in ComputeFontStyle, and ajii is
		// the comparer CreateSpans sorts with.
		ajih = 0.7f;
		ajii = TextSpan.oyz();
	}

}
