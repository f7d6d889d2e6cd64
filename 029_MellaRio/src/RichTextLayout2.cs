/*
 * Turns a list of styled text segments into positioned, drawable text elements for a cell range.
 * The constructor splits segments at newlines and builds the lines from them. It works out
 * direction and alignment from the range, which may swap the X/Y origins and the two scale
 * factors, then pads each line and stacks the lines vertically. Draw reads the finished lines and
 * emits one text element per visible segment into a shape group. SplitRuns, SplitCharacters and
 * SplitTokens are static helpers that rewrite a segment list in place into finer pieces.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text.RegularExpressions;

internal class RichTextLayout2
{
	/// <summary>
	/// The scales array is cloned because ResolveAlignment may swap its two entries, and that swap
	/// must not reach the caller's array. ResolveDirection runs before ResolveAlignment, so the
	/// direction is read before any origin swap.
	/// </summary>
	internal RichTextLayout2(ArrayList segments, CellRange4 range, float originX, float originY, double[] scales, bool isCompact)
	{
		this.Lines = new ArrayList();
		this.OriginX = originX;
		this.OriginY = originY;
		this.scaleFactors = (double[])scales.Clone();
		this.ResolveDirection(range);
		this.ResolveAlignment(range);
		this.IsCompact = isCompact;
		for (int i = 0; i < segments.Count; i++)
		{
			Segment2 segment = (Segment2)segments[i];
			if (segment != null)
			{
				if (segment.Text == null || segment.Text.Length == 0)
				{
					continue;
				}
				// Carriage returns become spaces so that only '\n' counts as a break. Text
				// "a\r\nb" becomes "a \nb", which splits into "a ", a break marker and "b".
				segment.Text = segment.Text.Replace('\r', ' ');
				int num = segment.Text.IndexOf('\n');
				if (num >= 0)
				{
					Segment2 item = new Segment2
					{
						Token = segment.Token,
						Text = segment.Text.Substring(0, num)
					};
					segment.Text = segment.Text.Substring(num + 1);
					Segment2 item2 = new Segment2
					{
						Token = segment.Token,
						Text = "",
						Limit = BorderStyle2.LineBreak
					};
					// The two inserts go in at index i, so the order ends up as head, break
					// marker, remainder. The loop then reaches the empty break marker, skips it,
					// and rescans the remainder for further newlines.
					segments.Insert(i, item2);
					segments.Insert(i, item);
				}
			}
		}
		if (segments.Count > 0)
		{
			// Lines is still empty at this point, so the first-line flag passed here is true. The
			// whole segment list becomes this single layout.
			this.Lines.Add(new TextLayout3(segments, this.Lines.Count == 0, this.OriginX - range.Zoom(), this.TextDirection, range, this.scaleFactors));
		}
		foreach (TextLayout3 line in this.Lines)
		{
			if (this.MaxWidth < line.TotalWidth)
			{
				this.MaxWidth = line.TotalWidth;
			}
			this.TotalHeight += line.TotalHeight;
		}
		// MaxWidth and TotalHeight must be summed before ArrangeLines, because the padding it
		// computes depends on MaxWidth.
		this.ArrangeLines(range);
	}

	internal void Draw(ShapeGroup target)
	{
		// index counts every non-empty segment of the line, hidden ones included, so hidden
		// segments still take up a justification gap.
		for (int lineIndex = 0; lineIndex < this.Lines.Count; lineIndex++)
		{
			TextLayout3 line = (TextLayout3)this.Lines[lineIndex];
			int index = 0;
			float left = line.Padding;
			IEnumerator enumerator = line.Segments.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					Position3D position = (Position3D)enumerator.Current;
					if (position == null)
					{
						continue;
					}
					Color color = Color.FromArgb(255, position.Owner.Token.Color());
					FontStyle fontStyle = (position.Owner.Token.IsBold() ? FontStyle.Bold : FontStyle.Regular)
						| (position.Owner.Token.IsItalic() ? FontStyle.Italic : FontStyle.Regular)
						| (position.Owner.Token.IsStrikeout() ? FontStyle.Strikeout : FontStyle.Regular)
						| ((position.Owner.Token.UnderlineKind() != 0) ? FontStyle.Underline : FontStyle.Regular);
					position.Owner.Text = position.Owner.Text.Replace('\r', ' ');
					float num = 0f;
					string text = position.Owner.Text;
					if (text.Length == 0)
					{
						continue;
					}
					TextElement2 element;
					if (this.IsCompact)
					{
						// The font size is scaled by scaleFactors[1] and floored at 0.1, and sub-
						// or superscript shrinks it to 60%. For example, size 10 at scale 1.5
						// gives 15, and 9 for a superscript.
						float num2 = Math.Max(0.1f, position.Owner.Token.IntegerSize() * (float)this.scaleFactors[1]);
						if (position.Owner.Token.IsSubscript() || position.Owner.Token.IsSuperscript())
						{
							num2 *= 0.6f;
						}
						FontCache font = FontCache.GetCached(position.Owner.Token.FontName(), num2, fontStyle);
						// In compact mode, x is measured backwards from MaxWidth: the segment's X
						// plus Y scaled, one gap per preceding segment, and a 2-unit margin.
						num = this.MaxWidth - (position.X + position.Y) * (float)this.scaleFactors[1] - index * line.awac - 2f;
						element = new TextElement2(font.ToDescriptor(), color, new PointF(num, line.LeftMargin - line.MaxBottom * (float)this.scaleFactors[1]), text, position.Owner.Token.IsSuperscript(), position.Owner.Token.IsSubscript());
					}
					else
					{
						num = line.Padding + position.X;
						if (this.TextDirection == ItemKind.Justify || this.TextDirection == ItemKind.Right)
						{
							float num2 = Math.Max(0.1f, position.Owner.Token.IntegerSize() * (float)this.scaleFactors[1]);
							if (position.Owner.Token.IsSubscript() || position.Owner.Token.IsSuperscript())
							{
								num2 *= 0.6f;
							}
							FontCache font = FontCache.GetCached(position.Owner.Token.FontName(), num2, fontStyle);
							// This is the segment's Y times the difference between the two scales,
							// shared over its characters plus one. For Y=20, scales 1.2 and 1.0
							// and three characters, it gives 20*0.2/4 = 1.
							float num3 = position.Y * (float)(this.scaleFactors[0] - this.scaleFactors[1]) / (float)(text.Length + 1);
							// The justified x is the padded position scaled by scaleFactors[0],
							// plus index times the line's gap, which ArrangeLines computed.
							element = new TextElement2(font.ToDescriptor(), color, new PointF(num * (float)this.scaleFactors[0] + index * line.awac, line.LeftMargin - line.MaxBottom * (float)this.scaleFactors[1]), text, position.Owner.Token.IsSuperscript(), position.Owner.Token.IsSubscript());
							element.__n16dc368a89b428b248548431(num3);
						}
						else if (!this.IsVertical)
						{
							float num2 = Math.Max(0.1f, position.Owner.Token.IntegerSize() * (float)this.scaleFactors[1]);
							if (position.Owner.Token.IsSubscript() || position.Owner.Token.IsSuperscript())
							{
								num2 *= 0.6f;
							}
							FontCache font = FontCache.GetCached(position.Owner.Token.FontName(), num2, fontStyle);
							// In this branch, x comes from the running left value rather than from
							// position.X, and it advances by each segment's scaled Y.
							element = new TextElement2(font.ToDescriptor(), color, new PointF(left, line.LeftMargin - line.MaxBottom * (float)this.scaleFactors[1]), text, position.Owner.Token.IsSuperscript(), position.Owner.Token.IsSubscript());
							left += position.Y * (float)this.scaleFactors[1];
							// The spacing adjustment is applied only when the line holds exactly
							// one segment.
							if (position.Owner != null && position.Owner.Text.Length > 0 && line.Segments.Count == 1)
							{
								element.__n16dc368a89b428b248548431((float)(position.Y * (this.scaleFactors[0] - this.scaleFactors[1]) / (position.Owner.Text.Length + 1)));
							}
						}
						else
						{
							float num2 = Math.Max(0.1f, position.Owner.Token.IntegerSize() * (float)this.scaleFactors[1]);
							if (position.Owner.Token.IsSubscript() || position.Owner.Token.IsSuperscript())
							{
								num2 *= 0.6f;
							}
							FontCache font = FontCache.GetCached(position.Owner.Token.FontName(), num2, fontStyle);
							element = new TextElement2(font.ToDescriptor(), color, new PointF(num * (float)this.scaleFactors[1], line.LeftMargin - line.MaxBottom * (float)this.scaleFactors[1]), text, position.Owner.Token.IsSuperscript(), position.Owner.Token.IsSubscript());
						}
					}
					element.__n8527a891e224136950ff32ca = (int)position.Owner.Token.UnderlineKind();
					// Hidden segments are still built and counted, but they are not added to the
					// target.
					if (position.Owner.Limit != BorderStyle2.Hidden)
					{
						((PaintTarget)target).Add((DrawingElement)element);
					}
					index++;
				}
			}
			finally
			{
				// This is the same dispose-if-possible cleanup that foreach would perform on the
				// enumerator.
				IDisposable disposable = enumerator as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
		}
	}

	internal static void SplitRuns(ArrayList segments, bool excludeBreaks)
	{
		ArrayList arrayList = new ArrayList();
		bool flag = false;
		for (int i = 0; i < segments.Count; i++)
		{
			Segment2 source = (Segment2)segments[i];
			FontInfo2 token = source.Token;
			int length = source.Text.Length;
			int j = 0;
			while (j < length)
			{
				Match match = RichTextLayout2.splitPattern.Match(source.Text.Substring(j));
				j += match.Length;
				Segment2 part = new Segment2();
				if (match.Groups[1].Success)
				{
					// On the first separator only, the piece just before it is also excluded if
					// its text starts with the marker string.
					if (!flag && arrayList.Count > 0)
					{
						Segment2 previous = (Segment2)arrayList[arrayList.Count - 1];
						if (previous.Text.StartsWith("â"))
						{
							previous.Limit |= BorderStyle2.Excluded;
						}
					}
					flag = true;
					part.Limit |= BorderStyle2.Excluded;
				}
				// A CRLF piece is excluded when excludeBreaks is set or a separator has already
				// been seen.
				if (match.Groups[2].Success && (excludeBreaks || flag))
				{
					part.Limit |= BorderStyle2.Excluded;
				}
				part.Text = match.Value;
				part.Token = token;
				arrayList.Add(part);
			}
		}
		// The list is rebuilt in place, so the caller's reference sees the new pieces.
		segments.Clear();
		segments.AddRange(arrayList);
	}

	/// <summary>
	/// This emits one segment per char and keeps each source segment's token and limit. "ab"
	/// becomes "a" and "b".
	/// </summary>
	internal static void SplitCharacters(ArrayList segments)
	{
		ArrayList arrayList = new ArrayList();
		for (int i = 0; i < segments.Count; i++)
		{
			Segment2 segment = (Segment2)segments[i];
			string text = segment.Text;
			for (int j = 0; j < text.Length; j++)
			{
				char value = text[j];
				Segment2 part = new Segment2();
				part.Text = "" + value;
				part.Token = segment.Token;
				part.Limit = segment.Limit;
				arrayList.Add(part);
			}
		}
		segments.Clear();
		segments.AddRange(arrayList);
	}

	internal static void SplitTokens(ArrayList segments)
	{
		ArrayList arrayList = new ArrayList();
		for (int i = 0; i < segments.Count; i++)
		{
			Segment2 segment = (Segment2)segments[i];
			FontInfo2 token = segment.Token;
			int length = segment.Text.Length;
			int num = 0;
			while (num < length)
			{
				// Each match starts at num and num advances by the match length. Scanning stops at
				// the first position where no match is found.
				Match match = RichTextLayout2.tokenPattern.Match(segment.Text, num);
				if (!match.Success)
				{
					break;
				}
				Segment2 part = new Segment2();
				part.Text = match.Value;
				part.Token = token;
				part.Limit = segment.Limit;
				arrayList.Add(part);
				num += match.Length;
			}
		}
		segments.Clear();
		segments.AddRange(arrayList);
	}

	/// <summary>
	/// The sign of amjn chooses the mapping. A positive value maps Left to None and Right to
	/// General, a negative value maps Left to General and Right to None, and any other value passes
	/// through. A zero value takes amjp unchanged and returns early, with no swap.
	/// </summary>
	private void ResolveAlignment(CellRange4 range)
	{
		if (range.Parent().amjn() > 0)
		{
			ItemKind kind = range.Parent().amjq();
			if (kind == ItemKind.Left)
			{
				this.AlignmentMode = ItemKind.None;
			}
			else if (kind == ItemKind.Right)
			{
				this.AlignmentMode = ItemKind.General;
			}
			else
			{
				this.AlignmentMode = range.Parent().amjq();
			}
		}
		else if (range.Parent().amjn() < 0)
		{
			ItemKind kind = range.Parent().amjq();
			if (kind == ItemKind.Left)
			{
				this.AlignmentMode = ItemKind.General;
			}
			else if (kind == ItemKind.Right)
			{
				this.AlignmentMode = ItemKind.None;
			}
			else
			{
				this.AlignmentMode = range.Parent().amjq();
			}
		}
		else
		{
			this.AlignmentMode = range.Parent().amjp();
			return;
		}
		// For a nonzero sign, the origins and scaleFactors[0]/[1] are exchanged, so later code
		// reads the axes the other way round.
		float origin = this.OriginY;
		this.OriginY = this.OriginX;
		this.OriginX = origin;
		double scale = this.scaleFactors[0];
		this.scaleFactors[0] = this.scaleFactors[1];
		this.scaleFactors[1] = scale;
	}

	/// <summary>
	/// The result starts from range.Format(). A positive sign maps None to Left and General to
	/// Right, a negative sign does the reverse, and other amjp values are copied as they are. A
	/// zero sign folds Distributed into Justify and Fill into Left.
	/// </summary>
	private void ResolveDirection(CellRange4 range)
	{
		this.TextDirection = range.Format();
		if (range.Parent().amjn() > 0)
		{
			ItemKind kind = range.Parent().amjp();
			if (kind == ItemKind.None)
			{
				this.TextDirection = ItemKind.Left;
			}
			else if (kind != ItemKind.General)
			{
				this.TextDirection = range.Parent().amjp();
			}
			else
			{
				this.TextDirection = ItemKind.Right;
			}
		}
		else if (range.Parent().amjn() >= 0)
		{
			switch (this.TextDirection)
			{
			case ItemKind.Distributed:
			case ItemKind.Justify:
				this.TextDirection = ItemKind.Justify;
				break;
			case ItemKind.Fill:
				this.TextDirection = ItemKind.Left;
				break;
			}
		}
		else
		{
			ItemKind kind = range.Parent().amjp();
			if (kind == ItemKind.None)
			{
				this.TextDirection = ItemKind.Right;
			}
			else if (kind != ItemKind.General)
			{
				this.TextDirection = range.Parent().amjp();
			}
			else
			{
				this.TextDirection = ItemKind.Left;
			}
		}
	}

	private void ArrangeLines(CellRange4 range)
	{
		float offset = 0f;
		for (int i = this.Lines.Count - 1; i >= 0; i--)
		{
			TextLayout3 line = (TextLayout3)this.Lines[i];
			line.LeftMargin -= offset;
			offset += line.TotalHeight;
			switch (this.TextDirection)
			{
			case ItemKind.Center:
			case ItemKind.CenterAcross:
				line.Padding = (this.MaxWidth - line.TotalWidth) / 2f;
				break;
			case ItemKind.Justify:
				line.Padding = 1f;
				// Justify replaces MaxWidth with OriginX*72/96 scaled by scaleFactors[0]. For
				// example, 192 at scale 1 gives 144.
				this.MaxWidth = this.OriginX / 96f * 72f * (float)this.scaleFactors[0];
				if (line.Segments.Count >= 2)
				{
					// The gap spreads the spare width over the spaces between segments.
					// (144-2-100)/3 = 14 for four segments.
					line.awac = (this.MaxWidth - 2f - line.TotalWidth) / (line.Segments.Count - 1);
				}
				// The last line is visited first, and a non-negative gap there is reset to zero.
				if (line.awac >= 0f && i == this.Lines.Count - 1)
				{
					line.awac = 0f;
				}
				break;
			case ItemKind.Left:
				line.Padding = 1f + range.Zoom();
				break;
			case ItemKind.Right:
				line.Padding = this.MaxWidth - line.TotalWidth - 1f - range.Zoom();
				break;
			}
		}
		// The zoom is added after the padding is worked out, so it widens only the reported width.
		this.MaxWidth += range.Zoom();
	}

	internal float OriginX;

	internal float OriginY;

	internal float MaxWidth;

	internal float TotalHeight;

	internal ItemKind AlignmentMode;

	internal ItemKind TextDirection;

	internal ArrayList Lines;

	/// <summary>
	/// Index 0 and index 1 hold the two axis scales. They may be swapped by ResolveAlignment.
	/// </summary>
	private double[] scaleFactors;

	internal bool IsCompact;

	/// <summary>
	/// When this is set and the direction is neither Justify nor Right, Draw takes the branch that
	/// scales x by scaleFactors[1].
	/// </summary>
	internal bool IsVertical;

	private static Regex splitPattern = new Regex("((\\\r\n)|(\u007f)+|\f)|([^\u007f\\\r\n\f]+)");

	private static Regex tokenPattern = new Regex("((\\\r\n)|(\u007f)+|\f)|([^\u007f\\\r\n\f]+)");
}
