/*
 * Groups laid-out page elements into paragraphs of text lines and derives line spacing, gaps,
 * content height and indents from the vertical positions of those lines. Paragraph.Accept routes
 * each incoming element: overlapping lines and blanks are merged into a line at the same height or
 * added as new items, while nested paragraphs, other nodes and loose fragments are flattened or
 * wrapped first. The spacing methods all read each line's first point, so GetLineDeltas feeds
 * Leading and ContentHeight, and IndexOf maps a child back to its delta. PageCollection is a
 * fixed-geometry element that holds a hashtable of integer attributes and enumerates that table
 * rather than itself.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal class Paragraph : ContentNode
{
	/// <summary>
	/// Minimum overlap ratio, checked in both directions, for a line or blank to be tested for
	/// merging into an existing line rather than added directly.
	/// </summary>
	internal static float OverlapThreshold;

	internal static float LineTolerance;

	static Paragraph()
	{
		OverlapThreshold = 0.75f;
		LineTolerance = 1.5f;
	}

	public Paragraph()
	{
	}

	internal override void Draw(RenderContext context)
	{
		base.Draw(context);
		Painter.DrawBounds(context, Bounds(), Painter.ParagraphColor);
	}

	internal override bool Accept(LayoutElement element)
	{
		bool accepted = true;
		// Text lines and blanks are the leaf case; every other branch breaks its input down and
		// ends up back here.
		if (element is TextLine || element is BlankElement)
		{
			if (Geometry.OverlapRatio(element, this) >= OverlapThreshold || Geometry.OverlapRatio(this, element) >= OverlapThreshold)
			{
				bool merged = false;
				foreach (ContentItem item in this)
				{
					PointF location = item.Element().Location();
					// An item counts as the same line only if both its location Y and its bounds Y
					// are close to the new element's; a match that is not a TextLine is skipped
					// and the search goes on.
					if (!Geometry.AreClose(location.Y, element.Location().Y))
					{
						continue;
					}
					RectangleF bounds = item.Element().Bounds();
					if (!Geometry.AreClose(bounds.Y, element.Bounds().Y, 1.5))
					{
						continue;
					}
					if (item.Element() is TextLine)
					{
						((ContentNode)(TextLine)item.Element()).Accept(element);
						merged = true;
						break;
					}
				}
				if (!merged)
				{
					// No matching line was found, so the element becomes a separate item of this
					// paragraph.
					base.Accept(element);
				}
			}
			else
			{
				base.Accept(element);
			}
			return accepted;
		}

		Paragraph paragraph = element as Paragraph;
		if (paragraph != null)
		{
			foreach (ContentItem item in paragraph)
			{
				Accept(item.Element());
			}
			return accepted;
		}

		TextFragment fragment = element as TextFragment;
		if (fragment != null)
		{
			// A loose fragment is wrapped in its own line so that it goes through the line-merging
			// path above.
			TextLine line = new TextLine(fragment);
			Accept(line);
			return accepted;
		}

		ContentNode node = element as ContentNode;
		// Elements that are neither lines, blanks, fragments nor nodes are rejected with false;
		// nodes are flattened item by item.
		if (node == null)
		{
			accepted = false;
			return accepted;
		}
		foreach (ContentItem item in node)
		{
			Accept(item.Element());
		}
		return accepted;
	}

	internal override void AcceptEach(ArrayList elements)
	{
		foreach (LayoutElement element in elements)
		{
			Accept(element);
		}
	}

	internal float Leading()
	{
		double leading;
		// With two or fewer lines the result is 0; otherwise it is the mean of the line-to-line
		// deltas divided by the rotation value.
		if (LineCount() > 2)
		{
			leading = MathHelper.Average(GetLineDeltas());
			leading /= Rotation();
		}
		else
		{
			leading = 0d;
		}
		return (float)leading;
	}

	internal ArrayList GetGaps(int start, int end)
	{
		// Requires 0 <= start and end <= LineCount; gaps cover consecutive lines from start to end
		// - 1, so start 1, end 4 gives line2-line1 and line3-line2, and end - start <= 1 gives an
		// empty list.
		if (start < 0 || end > LineCount())
		{
			throw new ArgumentException(PdfNamedAction.Decode("", 7) + ToString());
		}
		ArrayList gaps = new ArrayList();
		int count = end - start - 1;
		for (int i = 0; i < count; i++)
		{
			float y = LineAt(i + start + 1).FirstPoint().Y;
			double gap = y - LineAt(i + start).FirstPoint().Y;
			gaps.Add(gap);
		}
		return gaps;
	}

	internal ArrayList GetLineDeltas()
	{
		ArrayList deltas = new ArrayList();
		// Each delta is the Y distance from one line's first point to the next, so n lines give n
		// - 1 deltas and fewer than two lines give none.
		if (LineCount() > 1)
		{
			double previous = LineAt(0).FirstPoint().Y;
			for (int i = 1; i < LineCount(); i++)
			{
				double y = LineAt(i).FirstPoint().Y;
				double delta = y - previous;
				deltas.Add(delta);
				previous = y;
			}
		}
		return deltas;
	}

	internal int IndexOf(LayoutElement element)
	{
		for (int i = 1; i < LineCount(); i++)
		{
			PointF point = LineAt(i).FirstPoint();
			double y = point.Y;
			if (y == element.Location().Y)
			{
				return i - 1;
			}
		}
		return -1;
	}

	internal float ContentHeight()
	{
		double height = 0d;
		if (LineCount() > 1)
		{
			ArrayList deltas = GetLineDeltas();
			// The mean delta is rounded to the nearest half point, e.g. 13.3 becomes 26.6, then
			// 27, then 13.5, before the final cast truncates it to 13.
			height = MathHelper.Average(deltas);
			height *= 2d;
			height = Math.Round(height);
			height /= 2d;
		}
		else if (Parent() != null)
		{
			Paragraph parent = Parent() as Paragraph;
			if (parent != null)
			{
				ArrayList deltas = parent.GetLineDeltas();
				int index = parent.IndexOf(this);
				// A child not found among the parent's lines takes the parent's own content height
				// instead of a single delta.
				if (index <= -1)
				{
					height = parent.ContentHeight();
				}
				else
				{
					height = (double)deltas[index];
				}
				// A delta below 6 that is more than 1 short of the real bounds height is replaced
				// by that height.
				if (height < 6d && Bounds().Height - height > 1d)
				{
					height = Bounds().Height;
				}
			}
		}

		// A single line with no spacing yet takes its tallest element plus 0.5, with blanks
		// counting as 1.
		if (height == 0d && LineCount() == 1)
		{
			for (int i = 0; i < LineAt(0).PointCount(); i++)
			{
				BlankElement blank = LineAt(0).ElementAt(i) as BlankElement;
				if (blank == null)
				{
					height = Math.Max(height, LineAt(0).ElementAt(i).Bounds().Height + 0.5);
				}
				else
				{
					height = Math.Max(height, 1d);
				}
			}
		}

		if (height == 0d)
		{
			// With nothing measured, 12 is used as the default.
			height = 12d;
		}
		if (height < 0d)
		{
			return 0;
		}
		return (int)height;
	}

	internal HorizontalAlignmentEnum Alignment()
	{
		return DefaultAlignment();
	}

	private HorizontalAlignmentEnum DefaultAlignment()
	{
		return HorizontalAlignmentEnum.Left;
	}

	private bool MeasureIndents(out ArrayList leftOffsets, out ArrayList centerOffsets, out ArrayList rightOffsets)
	{
		bool result = true;
		leftOffsets = new ArrayList();
		centerOffsets = new ArrayList();
		rightOffsets = new ArrayList();
		// Any blank element on any line stops the measurement and returns false with empty lists.
		for (int i = 0; i < LineCount(); i++)
		{
			for (int j = 0; j < LineAt(i).PointCount(); j++)
			{
				if (LineAt(i).ElementAt(j) is BlankElement)
				{
					result = false;
					break;
				}
			}
		}
		if (!result)
		{
			return result;
		}

		result = false;
		for (int i = 0; i < LineCount(); i++)
		{
			double left = LineAt(i).Bounds().Left;
			leftOffsets.Add(Math.Abs(left - Bounds().Left));
			// The last line is left out of right and center offsets unless it is the only line,
			// since a final line may end short.
			if (i != LineCount() - 1 || LineCount() == 1)
			{
				double right = LineAt(i).Bounds().Right;
				rightOffsets.Add(Math.Abs(right - Bounds().Right));
				double centerX = LineAt(i).Origin().X;
				centerOffsets.Add(Math.Abs(centerX - Origin().X));
				result = true;
			}
		}
		return result;
	}
}

internal class PageCollection : LayoutElement, IEnumerable, IEnumerator
{
	private RectangleF bounds;

	private ElementStyle layout;

	private Hashtable attributes;

	/// <summary>
	/// Bounds start empty, so Location, Bounds and Center report zero until SetLocation moves the
	/// origin.
	/// </summary>
	internal PageCollection()
	{
		attributes = new Hashtable();
		layout = new ElementStyle();
		bounds = RectangleF.Empty;
	}

	internal override PointF Location()
	{
		return bounds.Location;
	}

	internal override void SetLocation(PointF point)
	{
		bounds.Location = point;
	}

	internal override RectangleF Bounds()
	{
		return bounds;
	}

	internal override string Label()
	{
		return "";
	}

	internal override float Opacity()
	{
		return 0f;
	}

	internal override PointF Center()
	{
		RectangleF rect = Bounds();
		return new PointF(rect.Width / 2f + Bounds().X, Bounds().Height / 2f + Bounds().Y);
	}

	internal override float Rotation()
	{
		return 0f;
	}

	internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle Style()
	{
		return LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
	}

	internal override string Title()
	{
		return "";
	}

	internal override float Scale()
	{
		return 1f;
	}

	public override IEnumerator GetEnumerator()
	{
		// Enumeration yields the entries of the attribute table, not the collection's own cursor.
		return Attributes().GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}

	public override bool MoveNext()
	{
		// The collection's own IEnumerator members all throw; callers must go through
		// GetEnumerator instead.
		throw new InvalidOperationException(PdfNamedAction.Decode("성ᛝꗑᰓゕүꯙeᖛᯝ㑟Ꙡ鹣쵥ṧᐩᱫ枭ḯ냱靳⵵⡷堹偻⽽⽾㽀㽂⽄⽆㽈㽊⽌⽎㽐脒㽔慖摘㙚歜⡞公䩠换楤氦⁨⭪⡬⡮攰眲愴Ｖあうぇきくさしすぞそぼどばばぴぇへべけむねぷへえぜえくえすえ-えるうぁうぃえしうぉええˍえˎあËËŞË ĎĂḉĄ⁋Ű∱⁑Ź™Ů–", 8));
	}

	bool IEnumerator.MoveNext()
	{
		return MoveNext();
	}

	public override void Reset()
	{
		throw new InvalidOperationException(PdfNamedAction.Decode("੯湱凳奵期烷槹活弽怿慁徃故愇椉攋汍", 0));
	}

	void IEnumerator.Reset()
	{
		Reset();
	}

	internal override void Draw(RenderContext context)
	{
	}

	internal void AddEntry(PropertyKey key, int value)
	{
		// Hashtable.Add throws on a key that is already present, so each key can be added only
		// once.
		Attributes().Add(key, value);
	}

	internal ElementStyle Layout()
	{
		return layout;
	}

	internal void SetLayout(ElementStyle style)
	{
		layout = style;
	}

	internal override bool IsSelected()
	{
		return false;
	}

	public override object Current()
	{
		throw new InvalidOperationException(PdfNamedAction.Decode("ꉕ鍗鍙鍛鍝鍟鍡鍣鍥鍧鍩鍫鍭鍯鍿鎁鍶九杫鍾鍹鍻鍽鍿鎁鍵鎀鎂獳鍶鍸鍺鍼鎀鍾鍸鍺鍼鎀鎂鍴鍼鎁兵癳Ăˁﾏ➱Պ", 10));
	}

	internal override float Weight()
	{
		return 0f;
	}

	internal override bool IsLocked()
	{
		return false;
	}

	internal Hashtable Attributes()
	{
		return attributes;
	}
}
