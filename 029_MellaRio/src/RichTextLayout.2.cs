/*
 * Lays out formatted text segments as lines and turns each line's pieces into positioned text
 * elements. The constructor clones the scale pair and resolves justification and alignment from
 * the cell's rotation; for nonzero rotation it also swaps the two extents and the two scales. It
 * then cuts segments at newline characters, builds the line, records the widest width and the
 * summed height, and sets baselines and indents in ArrangeLines. RenderLines runs after
 * construction and reads that state. The static splitters rewrite a segment list in place into
 * runs, single characters or break-pattern matches.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Text.RegularExpressions;
using MellaRio.Core.Spreadsheet.Collections;

internal class RichTextLayout
{
	internal float PrimaryExtent;
	internal float SecondaryExtent;
	/// <summary>
	/// Width of the widest line, replaced in the distributed case by the converted primary extent;
	/// ArrangeLines then adds the range's Scale.
	/// </summary>
	internal float MaxExtent;
	internal float TotalExtent;
	internal Alignment7 Alignment;
	internal Alignment7 Justification;
	internal ArrayList Lines;
	/// <summary>
	/// Private copy of the caller's two scale factors; index 1 scales font sizes and vertical
	/// placement, index 0 drives horizontal stretching, and the two swap under rotation.
	/// </summary>
	private double[] scales;
	internal bool IsVerticalText;
	internal bool IsMirrored;
	private static Regex runPattern;
	private static Regex breakPattern;

	/// <summary>
	/// Builds one element per non-empty node and adds it to the target unless the segment is
	/// hidden; num2 counts the built elements and multiplies the line's word spacing, and num3
	/// advances from the line's indent in the default path.
	/// </summary>
	internal void RenderLines(ShapeGroup A_0)
	{
		for (int idx=0;idx<Lines.Count; idx++)
		{
			TextLine line = (TextLine)Lines[idx];
			int num2 = 0;
			float num3 = line.Indent;
			foreach (NodeOffset node in line.Nodes)
			{
				TextElement2 element;
				if (node == null)
				{
					continue;
				}
				Color color = Color.FromArgb(255, node.Segment.Owner.Color);
				int num4 = (node.Segment.Owner.IsBold ? 1 : 0);
				// Bits follow System.Drawing FontStyle: 1 bold, 2 italic, 8 strikeout (set from
				// HasNoOutline) and 4 underline (set from a nonzero FontFamily).
				FontStyle f = (FontStyle)(num4 | (node.Segment.Owner.IsItalic ? 2 : 0) | (node.Segment.Owner.HasNoOutline ? 8 : 0) | (((int)node.Segment.Owner.FontFamily != 0) ? 4 : 0));
				node.Segment.Text = node.Segment.Text.Replace('\r', ' ');
				float num5 = 0f;
				string text = node.Segment.Text;
				if (text.Length == 0)
				{
					continue;
				}
				float num6;
				if (IsVerticalText)
				{
					// Size is points times the second scale, kept at 0.1 or above, then cut to 60
					// percent for sub- or superscript; 10 pt at scale 1 gives 6 pt.
					num6 = Math.Max(0.1f, node.Segment.Owner.FontSizePoints * (float)scales[1]);
					if (node.Segment.Owner.IsSubscript || node.Segment.Owner.IsSuperscript)
					{
						num6 *= 0.6f;
					}
					FontDescriptor g = FontDescriptor.Create(node.Segment.Owner.FontName, num6, f);
					// Places from the right edge; MaxExtent 100, offset 10, width 20, scale 1 and
					// no prior nodes give 100 - 30 - 0 - 2 = 68.
					num5 = MaxExtent - (node.Offset + node.Width) * (float)scales[1] - num2 * line.WordSpacing - 2f;
					element = new TextElement2(g.ToFont(), color, new PointF(num5, line.Baseline - line.Ascent * (float)scales[1]), text, node.Segment.Owner.IsSuperscript, node.Segment.Owner.IsSubscript);
				}
				else
				{
					num5 = line.Indent + node.Offset;
					if (Justification == Alignment7.Distributed || Justification == Alignment7.Right)
					{
						num6 = Math.Max(0.1f, node.Segment.Owner.FontSizePoints * (float)scales[1]);
						if (node.Segment.Owner.IsSubscript || node.Segment.Owner.IsSuperscript)
						{
							num6 *= 0.6f;
						}
						FontDescriptor g = FontDescriptor.Create(node.Segment.Owner.FontName, num6, f);
						// Spreads the width gained between the two scales over length plus one
						// gaps; width 30, scales 1.2 and 1.0, five characters give 30 * 0.2 / 6 =
						// 1.
						float spacing = node.Width * (float)(scales[0] - scales[1]) / (text.Length + 1);
						element = new TextElement2(g.ToFont(), color, new PointF(num5 * (float)scales[0] + num2 * line.WordSpacing, line.Baseline - line.Ascent * (float)scales[1]), text, node.Segment.Owner.IsSuperscript, node.Segment.Owner.IsSubscript);
						element.SetCharacterSpacing(spacing);
					}
					else if (IsMirrored)
					{
						num6 = Math.Max(0.1f, node.Segment.Owner.FontSizePoints * (float)scales[1]);
						if (node.Segment.Owner.IsSubscript || node.Segment.Owner.IsSuperscript)
						{
							num6 *= 0.6f;
						}
						FontDescriptor g = FontDescriptor.Create(node.Segment.Owner.FontName, num6, f);
						PointF po = new PointF(num5 * (float)scales[1], line.Baseline - line.Ascent * (float)scales[1]);
						element = new TextElement2(g.ToFont(), color, po, text, node.Segment.Owner.IsSuperscript, node.Segment.Owner.IsSubscript);
					}
					else
					{
						num6 = Math.Max(0.1f, node.Segment.Owner.FontSizePoints * (float)scales[1]);
						if (node.Segment.Owner.IsSubscript || node.Segment.Owner.IsSuperscript)
						{
							num6 *= 0.6f;
						}
						FontDescriptor g = FontDescriptor.Create(node.Segment.Owner.FontName, num6, f);
						element = new TextElement2(g.ToFont(), color, new PointF(num3, line.Baseline - line.Ascent * (float)scales[1]), text, node.Segment.Owner.IsSuperscript, node.Segment.Owner.IsSubscript);
						num3 += node.Width * (float)scales[1];
						// Only a line with a single node gets stretched character spacing in this
						// path.
						if (node.Segment != null && node.Segment.Text.Length > 0 && line.Nodes.Count == 1)
						{
							element.SetCharacterSpacing((float)(node.Width * (scales[0] - scales[1]) / (node.Segment.Text.Length + 1)));
						}
					}
				}
				element.UnderlineType = (int)node.Segment.Owner.FontFamily;
				if (node.Segment.Mode != ItemKind.Hidden)
				{
					((PaintTarget)A_0).Add((ChartPageData)element);
				}
				// Hidden nodes still advance the counter, so later nodes keep their word-spacing
				// offset.
				num2++;
			}
		}
	}

	/// <summary>
	/// Cuts each segment into successive regex matches that share its format; each part starts from
	/// the default mode rather than the source mode. Group 1 marks a break opportunity and sets a
	/// flag that lasts across segments; the first such hit also marks the previous part if it
	/// starts with the given prefix. Group 2 marks a break only when A_1 or the flag is set.
	/// </summary>
	internal static void SplitFormattedRuns(ArrayList A_0, bool A_1)
	{
		ArrayList arrayList = new ArrayList();
		bool flag = false;
		for (int idx=0;idx<A_0.Count; idx++)
		{
			SplitSegment segment = (SplitSegment)A_0[idx];
			FontFormat format = segment.Owner;
			int length = segment.Text.Length;
			int num = 0;
			while (num < length)
			{
				Match match = runPattern.Match(segment.Text.Substring(num));
				num += match.Length;
				SplitSegment part = new SplitSegment();
				if (match.Groups[1].Success)
				{
					if (!flag && arrayList.Count > 0)
					{
						SplitSegment previous = (SplitSegment)arrayList[arrayList.Count - 1];
						if (previous.Text.StartsWith(RecordTableEnumerator.b("", 3)))
						{
							previous.Mode |= ItemKind.BreakOpportunity;
						}
					}
					flag = true;
					part.Mode |= ItemKind.BreakOpportunity;
				}
				if (match.Groups[2].Success)
				{
					if (A_1 || flag)
					{
						part.Mode |= ItemKind.BreakOpportunity;
					}
				}
				part.Text = match.Value;
				part.Owner = format;
				arrayList.Add(part);
			}
		}
		A_0.Clear();
		A_0.AddRange(arrayList);
	}

	/// <summary>
	/// Replaces each segment with one segment per UTF-16 char, copying format and mode; empty texts
	/// contribute nothing.
	/// </summary>
	internal static void SplitIntoCharacters(ArrayList A_0)
	{
		ArrayList arrayList = new ArrayList();
		for (int idx=0;idx<A_0.Count; idx++)
		{
			SplitSegment segment = (SplitSegment)A_0[idx];
			string text = segment.Text;
			for (int i = 0; i < text.Length; i++)
			{
				char c = text[i];
				SplitSegment part = new SplitSegment();
				part.Text = string.Concat(c);
				part.Owner = segment.Owner;
				part.Mode = segment.Mode;
				arrayList.Add(part);
			}
		}
		A_0.Clear();
		A_0.AddRange(arrayList);
	}

	/// <summary>
	/// Replaces each segment with the successive break-pattern matches, copying format and mode;
	/// scanning stops at the first failed match and emits no more of that segment.
	/// </summary>
	internal static void SplitAtBreaks(ArrayList A_0)
	{
		ArrayList arrayList = new ArrayList();
		for (int idx=0;idx<A_0.Count; idx++)
		{
			SplitSegment segment = (SplitSegment)A_0[idx];
			FontFormat format = segment.Owner;
			int length = segment.Text.Length;
			int startat = 0;
			while (startat < length)
			{
				Match match = breakPattern.Match(segment.Text, startat);
				if (!match.Success)
				{
					break;
				}
				SplitSegment part = new SplitSegment();
				part.Text = match.Value;
				part.Owner = format;
				part.Mode = segment.Mode;
				arrayList.Add(part);
				startat += match.Length;
			}
		}
		A_0.Clear();
		A_0.AddRange(arrayList);
	}

	internal RichTextLayout(ArrayList A_0, CellRange6 A_1, float A_2, float A_3, double[] A_4, bool A_5)
	{
		Lines = new ArrayList();
		PrimaryExtent = A_2;
		SecondaryExtent = A_3;
		// Cloning keeps the swaps made in ApplyOrientation out of the caller's array.
		scales = (double[])A_4.Clone();
		// Justification is resolved before orientation because both read rotation, and the swapped
		// extents and scales must be in place before the line is built.
		ResolveJustification(A_1);
		ApplyOrientation(A_1);
		IsVerticalText = A_5;
		for (int idx=0;idx<A_0.Count; idx++)
		{
			SplitSegment segment = (SplitSegment)A_0[idx];
			if (segment == null)
			{
				continue;
			}
			if (segment.Text == null)
			{
				continue;
			}
			if (segment.Text.Length == 0)
			{
				continue;
			}
			segment.Text = segment.Text.Replace('\r', ' ');
			// For each newline the text before it and an empty LineBreak segment are inserted
			// ahead of the remainder, so the loop visits them and then re-examines the remainder
			// for further newlines.
			int num = segment.Text.IndexOf('\n');
			if (num < 0)
			{
				continue;
			}
			SplitSegment head = new SplitSegment();
			head.Owner = segment.Owner;
			head.Text = segment.Text.Substring(0, num);
			segment.Text = segment.Text.Substring(num + 1);
			SplitSegment lineBreak = new SplitSegment();
			lineBreak.Owner = segment.Owner;
			lineBreak.Text = "";
			lineBreak.Mode = ItemKind.LineBreak;
			A_0.Insert(idx, lineBreak);
			A_0.Insert(idx, head);
		}
		if (A_0.Count > 0)
		{
			// The available width is the primary extent less the range's Scale.
			Lines.Add(new TextLine(A_0, Lines.Count == 0, PrimaryExtent - A_1.Scale, Justification, A_1, scales));
		}
		foreach (TextLine current in Lines)
		{
			if (MaxExtent < current.Width)
			{
				MaxExtent = current.Width;
			}
			TotalExtent += current.Height;
		}
		ArrangeLines(A_1);
	}

	/// <summary>
	/// A positive rotation maps horizontal Left to Top and Right to Bottom, a negative one the
	/// reverse; both swap the extents and scales. Zero rotation takes the vertical alignment
	/// instead.
	/// </summary>
	private void ApplyOrientation(CellRange6 A_0)
	{
		if (A_0.Parent.GetRotation() > 0)
		{
			switch (A_0.Parent.GetHorizontalAlignment())
			{
			case Alignment7.Left:
				Alignment = Alignment7.Top;
				break;
			case Alignment7.Right:
				Alignment = Alignment7.Bottom;
				break;
			default:
				Alignment = A_0.Parent.GetHorizontalAlignment();
				break;
			}
			float num = SecondaryExtent;
			SecondaryExtent = PrimaryExtent;
			PrimaryExtent = num;
			double num2 = scales[0];
			scales[0] = scales[1];
			scales[1] = num2;
		}
		else if (A_0.Parent.GetRotation() < 0)
		{
			switch (A_0.Parent.GetHorizontalAlignment())
			{
			case Alignment7.Left:
				Alignment = Alignment7.Bottom;
				break;
			case Alignment7.Right:
				Alignment = Alignment7.Top;
				break;
			default:
				Alignment = A_0.Parent.GetHorizontalAlignment();
				break;
			}
			float num = SecondaryExtent;
			SecondaryExtent = PrimaryExtent;
			PrimaryExtent = num;
			double num2 = scales[0];
			scales[0] = scales[1];
			scales[1] = num2;
		}
		if (A_0.Parent.GetRotation() == 0)
		{
			Alignment = A_0.Parent.GetVerticalAlignment();
		}
	}

	/// <summary>
	/// Starts from the range's StartLine. Positive rotation maps vertical Top to Left and Bottom to
	/// Right and keeps other vertical values; negative maps Top to Right and Bottom to Left. Zero
	/// rotation turns Justify into Distributed and General into Left.
	/// </summary>
	private void ResolveJustification(CellRange6 A_0)
	{
		Justification = A_0.StartLine;
		if (A_0.Parent.GetRotation() > 0)
		{
			Alignment7 vertical = A_0.Parent.GetVerticalAlignment();
			if (vertical == Alignment7.Top)
			{
				Justification = Alignment7.Left;
			}
			else if (vertical != Alignment7.Bottom)
			{
				Justification = A_0.Parent.GetVerticalAlignment();
			}
			else
			{
				Justification = Alignment7.Right;
			}
		}
		else if (A_0.Parent.GetRotation() >= 0)
		{
			switch (Justification)
			{
			case Alignment7.Justify:
			case Alignment7.Distributed:
				Justification = Alignment7.Distributed;
				break;
			case Alignment7.General:
				Justification = Alignment7.Left;
				break;
			}
		}
		else
		{
			Alignment7 vertical = A_0.Parent.GetVerticalAlignment();
			if (vertical == Alignment7.Top)
			{
				Justification = Alignment7.Right;
			}
			else if (vertical != Alignment7.Bottom)
			{
				Justification = A_0.Parent.GetVerticalAlignment();
			}
			else
			{
				Justification = Alignment7.Left;
			}
		}
	}

	private void ArrangeLines(CellRange6 A_0)
	{
		float num = 0f;
		float num2 = num;
		// Walks from last line to first, lowering each baseline by the heights already passed;
		// three 12-unit lines shift by 0, 12 and 24.
		for (int i = Lines.Count - 1; i >= 0; i--)
		{
			TextLine line = (TextLine)Lines[i];
			line.Baseline -= num2;
			num2 += line.Height;
			switch (Justification)
			{
			case Alignment7.Center:
			case Alignment7.CenterAcrossSelection:
				line.Indent = (MaxExtent - line.Width) / 2f;
				break;
			case Alignment7.Justify:
			case Alignment7.General:
			case Alignment7.Fill:
				break;
			case Alignment7.Distributed:
				line.Indent = 1f;
				// Converts by 72/96 and the first scale; a primary extent of 192 at scale 1 gives
				// 144.
				MaxExtent = PrimaryExtent / 96f * 72f * (float)scales[0];
				if (line.Nodes.Count >= 2)
				{
					// Spreads the remaining width over the gaps between nodes, so a line needs two
					// nodes to get spacing.
					line.WordSpacing = (MaxExtent - 2f - line.Width) / (float)(line.Nodes.Count - 1);
				}
				// The last line drops non-negative spacing and keeps its natural width.
				if (line.WordSpacing >= 0f && i == Lines.Count - 1)
				{
					line.WordSpacing = 0f;
				}
				break;
			case Alignment7.Left:
				line.Indent = 1f + A_0.Scale;
				break;
			case Alignment7.Right:
				line.Indent = MaxExtent - line.Width - 1f - A_0.Scale;
				break;
			}
		}
		MaxExtent += A_0.Scale;
	}

	static RichTextLayout()
	{
		runPattern = new Regex(RecordTableEnumerator.b("", 5));
		breakPattern = new Regex(RecordTableEnumerator.b("", 5));
	}
}
