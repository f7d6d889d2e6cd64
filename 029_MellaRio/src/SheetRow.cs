/*
 * Keeps a text string with its base font, alignment, border and fill settings, plus Segment runs
 * that give parts of the text their own font. Most setters call Invalidate first, so the owner is
 * marked as having a changed text body. Runs are added by GetOrAddSegment and merged by
 * ResolveOverlaps. BuildSegments sorts them and fills gaps with the base font from BuildTable.
 */
using System;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal class SheetRow
{
	private string name;

	private FontFormat font;

	private ArrayList runs;

	private bool hidden;

	private Brush2 fill;

	private int position;

	private CellStyle9 owner;

	internal KeyedStore Layout;

	private int extent;

	private Alignment7 startKind = Alignment7.Distributed;

	private Alignment7 endKind = Alignment7.Bottom;

	private BorderStyle9 style = BorderStyle9.Medium;

	private Brush2 stroke = Brush2.Solid;

	internal bool Visible = true;

	internal SheetRow(CellStyle9 owner)
	{
		this.owner = owner;
	}

	internal int Position
	{
		get
		{
			return position;
		}
		set
		{
			position = value;
		}
	}

	public Brush2 Fill
	{
		get
		{
			return fill;
		}
		set
		{
			fill = value;
		}
	}

	internal Brush2 Stroke
	{
		get
		{
			return stroke;
		}
		set
		{
			stroke = value;
		}
	}

	private Workbook2 Workbook
	{
		get
		{
			return owner.GetFormat();
		}
	}

	/// <summary>
	/// Creates the store on first use, so Layout itself may still be null until then.
	/// </summary>
	internal KeyedStore GetLayout()
	{
		if (Layout == null)
		{
			Layout = new KeyedStore();
		}
		return Layout;
	}

	/// <summary>
	/// The font reference is shared, not cloned, and existing runs are kept. Each source run is
	/// found or added by start and length, then passed to ajsb. No Invalidate is raised.
	/// </summary>
	internal void CopyFrom(SheetRow source)
	{
		fill = source.fill;
		stroke = source.stroke;
		name = source.name;
		font = source.font;
		startKind = source.startKind;
		endKind = source.endKind;
		hidden = source.hidden;
		style = source.style;
		extent = source.extent;
		position = source.position;
		if (source.runs == null || source.runs.Count == 0)
		{
			return;
		}
		foreach (Segment run in source.runs)
		{
			Segment copy = GetOrAddSegment(run.ajsc(), run.ajsb());
			copy.ajsb(run);
		}
	}

	internal BorderStyle9 Style
	{
		get
		{
			return style;
		}
		set
		{
			Invalidate();
			style = value;
		}
	}

	internal Alignment7 StartKind
	{
		get
		{
			return startKind;
		}
		set
		{
			Invalidate();
			// Unlisted values are ignored, but Invalidate has already run, so the owner is marked
			// changed anyway.
			switch (value)
			{
				case Alignment7.Left:
				case Alignment7.Right:
				case Alignment7.CenterAcrossSelection:
				case Alignment7.Distributed:
				case Alignment7.Top:
					startKind = value;
					break;
			}
		}
	}

	internal Alignment7 EndKind
	{
		get
		{
			return endKind;
		}
		set
		{
			Invalidate();
			// Same filter with another set: General and Bottom are accepted here, Distributed and
			// Top are not.
			switch (value)
			{
				case Alignment7.General:
				case Alignment7.Left:
				case Alignment7.Right:
				case Alignment7.CenterAcrossSelection:
				case Alignment7.Bottom:
					endKind = value;
					break;
			}
		}
	}

	internal string Name
	{
		get
		{
			return name;
		}
		set
		{
			Invalidate();
			name = value;
			// Replacing the text drops all runs, since their offsets referred to the old text;
			// SetName keeps them.
			runs = null;
		}
	}

	internal string Placeholder
	{
		get
		{
			return string.Empty;
		}
		set
		{
		}
	}

	internal void SetName(string value)
	{
		Invalidate();
		name = value;
	}

	/// <summary>
	/// Created once and cached. For Comment and TextBox owners it gets a fixed name string through
	/// FontNameWithUnderline and size 8; Comment fonts are also bold.
	/// </summary>
	internal FontFormat BuildTable()
	{
		if (font != null)
		{
			return font;
		}
		font = new FontFormat(Workbook, null, true);
		if (owner == null)
		{
			return font;
		}
		if (owner.Source() == RecordKind.Comment || owner.Source() == RecordKind.TextBox)
		{
			font.FontNameWithUnderline(RecordTableEnumerator.b("/<亯鰱缳硵躷ꮹ", 19), RecordFlags.None);
			font.FontSizePoints(8);
			if (owner.Source() == RecordKind.Comment)
			{
				font.IsBold(true);
			}
		}
		return font;
	}

	internal FontFormat Table
	{
		set
		{
			Invalidate();
			font = value;
		}
	}

	internal FontFormat ReadTable()
	{
		return font;
	}

	internal bool IsHidden
	{
		get
		{
			return hidden;
		}
		set
		{
			Invalidate();
			hidden = value;
		}
	}

	internal int Extent
	{
		get
		{
			// While a font is set, its FontIndex takes precedence over the stored value.
			if (font != null)
			{
				return font.FontIndex();
			}
			return extent;
		}
		set
		{
			Invalidate();
			extent = value;
		}
	}

	/// <summary>
	/// Unlike the Extent setter, this does not call Invalidate.
	/// </summary>
	internal void SetExtent(int value)
	{
		extent = value;
	}

	/// <summary>
	/// Only an exact start and length match is reused; any other run is appended, starting from the
	/// base font with ResetFlags applied.
	/// </summary>
	internal Segment GetOrAddSegment(int start, int length)
	{
		if (runs == null)
		{
			runs = new ArrayList();
		}
		for (int i = 0; i < runs.Count; i++)
		{
			Segment segment = (Segment)runs[i];
			if (segment.ajsb() == length && segment.ajsc() == start)
			{
				return segment;
			}
		}
		Segment created = new Segment(start, length, Workbook, true);
		if (font != null)
		{
			created.ajsd().CopyFrom(font);
			created.ajsd().ResetFlags();
		}
		runs.Add(created);
		return created;
	}

	internal void ResolveOverlaps()
	{
		// Compares each run with every later run, inserting or removing entries and adjusting i
		// and j to match; runs must already be non-null.
		for (int i = 0; i < runs.Count; i++)
		{
			Segment current = (Segment)runs[i];
			bool removed = false;
			for (int j = i + 1; j < runs.Count; j++)
			{
				Segment other = (Segment)runs[j];
				// The later-listed run starts first. If it reaches into the current run, the
				// current run takes a font built from both. When the two ends differ, a run
				// between them is inserted after j.
				if (current.ajsc() > other.ajsc())
				{
					if (other.ajsc() + other.ajsb() <= current.ajsc())
					{
						continue;
					}
					int currentEnd = current.ajsc() + current.ajsb();
					int otherEnd = other.ajsc() + other.ajsb();
					other.ajsb(other.ajsc() - current.ajsc());
					FontFormat tailFont = current.ajsd();
					FontFormat merged = new FontFormat(current.ajry, null, true);
					merged.CopyFrom(current.ajsd());
					merged.CopyFontProperties(other.ajsd());
					current.ajsb(merged);
					if (currentEnd > otherEnd)
					{
						int swap = otherEnd;
						otherEnd = currentEnd;
						currentEnd = swap;
						tailFont = other.ajsd();
					}
					current.ajsb(currentEnd - current.ajsc());
					if (currentEnd != otherEnd)
					{
						Segment tail = new Segment(currentEnd, otherEnd - currentEnd, current.ajry, true);
						tail.ajsb(tailFont);
						runs.Insert(j + 1, tail);
						j++;
					}
					continue;
				}
				if (current.ajsc() + current.ajsb() <= other.ajsc())
				{
					continue;
				}
				// With the same font, the current run is stretched to the later end and the other
				// is removed; j-- revisits the shifted slot.
				if (current.ajsd().IsSameFont(other.ajsd()))
				{
					if (current.ajsc() + current.ajsb() < other.ajsc() + other.ajsb())
					{
						current.ajsb(other.ajsc() + other.ajsb() - current.ajsc());
					}
					runs.RemoveAt(j--);
					continue;
				}
				int firstEnd = current.ajsc() + current.ajsb();
				int secondEnd = other.ajsc() + other.ajsb();
				// If the current run starts first, it is cut at the other's start. With equal
				// starts, it is removed from the list once and i and j step back.
				if (other.ajsc() != current.ajsc())
				{
					current.ajsb(other.ajsc() - current.ajsc());
				}
				else if (!removed)
				{
					runs.RemoveAt(i);
					i--;
					j--;
					removed = true;
				}
				// The overlap gets the current font overlaid with the other's properties, and the
				// leftover keeps the font of the run ending later. Example: current (0,10) A and
				// other (4,3) B become (0,4) A, (4,3) A+B and a new (7,3) A.
				FontFormat combined = new FontFormat(current.ajry, null, true);
				combined.CopyFrom(current.ajsd());
				combined.CopyFontProperties(other.ajsd());
				FontFormat remainderFont = other.ajsd();
				if (firstEnd > secondEnd)
				{
					int swap = firstEnd;
					firstEnd = secondEnd;
					secondEnd = swap;
					remainderFont = current.ajsd();
				}
				other.ajsb(firstEnd - other.ajsc());
				other.ajsb(combined);
				if (secondEnd != firstEnd)
				{
					Segment rest = new Segment(firstEnd, secondEnd - firstEnd, current.ajry, true);
					rest.ajsb(remainderFont);
					runs.Insert(j + 1, rest);
					j++;
				}
			}
		}
	}

	internal ArrayList Runs
	{
		get
		{
			return runs;
		}
		set
		{
			Invalidate();
			runs = value;
		}
	}

	internal bool HasRuns
	{
		get
		{
			if (Runs == null)
			{
				return false;
			}
			if (Runs.Count <= 0)
			{
				return false;
			}
			return true;
		}
	}

	internal ArrayList BuildSegments()
	{
		if (!HasRuns)
		{
			return null;
		}
		// Bubble sort of runs by start offset, in place, stopping after a pass with no swap.
		for (int pass = 0; pass < runs.Count; pass++)
		{
			bool swapped = false;
			for (int k = runs.Count - 2; k >= pass; k--)
			{
				Segment next = (Segment)runs[k + 1];
				Segment previous = (Segment)runs[k];
				if (next.ajsc() < previous.ajsc())
				{
					runs[k + 1] = previous;
					runs[k] = next;
					swapped = true;
				}
			}
			if (!swapped)
			{
				break;
			}
		}
		ArrayList segments = new ArrayList();
		int offset = 0;
		FontFormat baseFont = BuildTable();
		// Example: Name "Hello world" (11 chars) with run (6,5) gives a base-font gap (0,6), then
		// the run; offset reaches 11, so no tail.
		for (int n = 0; n < runs.Count; n++)
		{
			Segment run = (Segment)runs[n];
			if (run.ajsc() != offset)
			{
				Segment gap = new Segment(offset, run.ajsc() - offset, Workbook, true);
				gap.ajsd().CopyFrom(baseFont);
				segments.Add(gap);
			}
			segments.Add(run);
			offset = run.ajsc() + run.ajsb();
		}
		string text = Name;
		if (offset < text.Length)
		{
			Segment tail = new Segment(offset, text.Length - offset, Workbook, true);
			tail.ajsd().CopyFrom(baseFont);
			segments.Add(tail);
		}
		return segments;
	}

	internal void Invalidate()
	{
		if (owner != null)
		{
			owner.MarkChanged(CellFlags.TextBody);
		}
	}
}
