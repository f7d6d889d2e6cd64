/*
 * Keeps a string together with a default font and a list of formatted runs. Each CellReference run
 * stores its start offset in Row(), its length in Column() and its font in Target(). Runs are
 * found or added through FindOrAddSegment, and MergeSegments resolves overlaps between them.
 * SplitByText sorts the runs and fills the gaps with the default font, so the result covers the
 * whole text. Most setters call NotifyChanged first, so the owning DrawingObject is bound with
 * CellFlags.TextBody before the value changes; Position, Start, End, Title and SetSpanSilently
 * skip that.
 */
using System;
using System.Collections;

internal class RangeSegmenter
{
    /// <summary>
    /// The owner receives change notifications through NotifyChanged and supplies, through Context,
    /// the context used for every new font and run.
    /// </summary>
    internal RangeSegmenter(DrawingObject owner)
    {
        this.owner = owner;
    }

    /// <summary>
    /// Copies every field except owner, visible and styles; runs already on this object are kept,
    /// not cleared first.
    /// </summary>
    internal void CopyFrom(RangeSegmenter cell)
    {
        this.start = cell.start;
        this.end = cell.end;
        this.text = cell.text;
        // FontInfo2 is a class, so the default font is shared by reference and edits to it through
        // either object show in both.
        this.range = cell.range;
        this.kind = cell.kind;
        this.alignment = cell.alignment;
        this.isDirty = cell.isDirty;
        this.mode = cell.mode;
        this.span = cell.span;
        this.position = cell.position;

        // An empty or null source list leaves this object's runs as they are.
        if (cell.segments == null || cell.segments.Count == 0)
        {
            return;
        }
        // Runs are cloned through FindOrAddSegment, so a run here with the same start and length
        // is reused and overwritten, not duplicated; because range was assigned above, new runs
        // start from the copied default font before CopyFrom replaces it.
        foreach (CellReference datarange in cell.segments)
        {
            CellReference uc = this.FindOrAddSegment(datarange.Row(), datarange.Column());
            uc.CopyFrom(datarange);
        }
    }

    internal BlendMode Mode()
    {
        return this.mode;
    }

    /// <summary>
    /// NotifyChanged runs before the assignment, so the owner is flagged even when the value does
    /// not change.
    /// </summary>
    internal void Mode(BlendMode value)
    {
        this.NotifyChanged();
        this.mode = value;
    }

    internal ItemKind Kind()
    {
        return this.kind;
    }

    /// <summary>
    /// Only Left, Right, CenterSelection, Distributed and Top are stored; any other value is
    /// ignored, although the owner has already been notified.
    /// </summary>
    internal void Kind(ItemKind value)
    {
        this.NotifyChanged();
        switch (value)
        {
            case ItemKind.Left:
            case ItemKind.Right:
            case ItemKind.CenterSelection:
            case ItemKind.Distributed:
            case ItemKind.Top:
                this.kind = value;
                break;
        }
    }

    internal ItemKind Alignment()
    {
        return this.alignment;
    }

    /// <summary>
    /// Only General, Left, Right, CenterSelection and Bottom are stored; other values are ignored
    /// after notifying.
    /// </summary>
    internal void Alignment(ItemKind value)
    {
        this.NotifyChanged();
        switch (value)
        {
            case ItemKind.General:
            case ItemKind.Left:
            case ItemKind.Right:
            case ItemKind.CenterSelection:
            case ItemKind.Bottom:
                this.alignment = value;
                break;
        }
    }

    internal string Text()
    {
        return this.text;
    }

    /// <summary>
    /// Replacing the text drops every run, because their offsets refer to the old string;
    /// UpdateText keeps them.
    /// </summary>
    internal void Text(string value)
    {
        this.NotifyChanged();
        this.text = value;
        this.segments = null;
    }

    /// <summary>
    /// Always reads as empty, and the setter discards what it is given.
    /// </summary>
    internal string Title
    {
        get
        {
            return string.Empty;
        }
        set
        {
        }
    }

    internal void UpdateText(string value)
    {
        this.NotifyChanged();
        this.text = value;
    }

    /// <summary>
    /// Builds the default font once, on first call; comment and check-box owners get size 8, and
    /// comments are also bold.
    /// </summary>
    internal FontInfo2 Range()
    {
        if (this.range == null)
        {
            this.range = new FontInfo2(this.Context, null, true);
            if (this.owner != null)
            {
                if (this.owner.Mode() == ShapeKind.Comment || this.owner.Mode() == ShapeKind.CheckBox)
                {
                    this.range.SetNameMode(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), default(ConnectorKind2));
                    this.range.SetIntegerSize(8);
                    if (this.owner.Mode() == ShapeKind.Comment)
                    {
                        this.range.SetIsBold(true);
                    }
                }
            }
        }
        return this.range;
    }

    internal void Range(FontInfo2 value)
    {
        this.NotifyChanged();
        this.range = value;
    }

    /// <summary>
    /// Reads the field without creating it, so this is null until Range() runs or a font is
    /// assigned.
    /// </summary>
    internal FontInfo2 CurrentRange()
    {
        return this.range;
    }

    internal bool IsDirty
    {
        get
        {
            return this.isDirty;
        }
        set
        {
            this.NotifyChanged();
            this.isDirty = value;
        }
    }

    /// <summary>
    /// Once a default font exists, its Index() takes precedence and the value stored by Span(int)
    /// is not returned.
    /// </summary>
    internal int Span()
    {
        if (this.range != null)
        {
            return this.range.Index();
        }
        return this.span;
    }

    internal void Span(int value)
    {
        this.NotifyChanged();
        this.span = value;
    }

    /// <summary>
    /// Same as Span(int), but the owner is not notified.
    /// </summary>
    internal void SetSpanSilently(int value)
    {
        this.span = value;
    }

    /// <summary>
    /// colx becomes the run's start (Row) and last_col its length (Column); both must match, so
    /// asking for (3,4) while (3,5) exists adds a new run.
    /// </summary>
    internal CellReference FindOrAddSegment(int colx, int last_col)
    {
        CellReference uc = null;
        if (this.segments != null)
        {
            for (int index = 0; index < this.segments.Count; ++index)
            {
                uc = (CellReference)this.segments[index];
                if (uc.Column() != last_col)
                {
                    continue;
                }
                if (uc.Row() != colx)
                {
                    continue;
                }
                return uc;
            }
        }
        else
        {
            this.segments = new ArrayList();
        }
        uc = new CellReference(colx, last_col, this.Context, true);
        // Reads the field rather than Range(), so no default font is created here; without one,
        // the new run keeps the font its constructor gives it.
        if (this.range != null)
        {
            uc.Target().CopyFrom(this.range);
            uc.Target().ResetExtraFlags();
        }
        this.segments.Add(uc);
        return uc;
    }

    /// <summary>
    /// Requires a non-null run list. Compares each run with every later one, and where they overlap
    /// it splits them so the overlap carries a font combining both.
    /// </summary>
    internal void MergeSegments()
    {
        for (int index = 0; index < this.segments.Count; index++)
        {
            CellReference out_data = (CellReference)this.segments[index];
            bool removed = false;
            for (int index2 = index + 1; index2 < this.segments.Count; index2++)
            {
                CellReference datarange = (CellReference)this.segments[index2];
                // The later run starts first; with no overlap (it ends at or before out_data's
                // start) nothing changes.
                if (out_data.Row() > datarange.Row())
                {
                    if (datarange.Row() + datarange.Column() <= out_data.Row())
                    {
                        continue;
                    }
                    int outEnd = out_data.Row() + out_data.Column();
                    int dataEnd = datarange.Row() + datarange.Column();
                    // The earlier-starting run is cut to end where out_data begins.
                    datarange.Column(out_data.Row() - datarange.Row());
                    FontInfo2 tailFont = out_data.Target();
                    FontInfo2 out_font = new FontInfo2(out_data.Owner, null, true);
                    out_font.CopyFrom(out_data.Target());
                    out_font.CopyPropertiesFrom(datarange.Target());
                    out_data.Target(out_font);
                    // Ends are ordered so outEnd is the smaller; tailFont stays out_data's font
                    // from before the merge unless this swap picks datarange's.
                    if (outEnd > dataEnd)
                    {
                        int swap = dataEnd;
                        dataEnd = outEnd;
                        outEnd = swap;
                        tailFont = datarange.Target();
                    }
                    out_data.Column(outEnd - out_data.Row());
                    if (outEnd != dataEnd)
                    {
                        // The part between the two ends becomes its own run, inserted after index2
                        // and skipped by the increment.
                        CellReference tail = new CellReference(outEnd, dataEnd - outEnd, out_data.Owner, true);
                        tail.Target(tailFont);
                        this.segments.Insert(index2 + 1, tail);
                        index2++;
                    }
                }
                else
                {
                    // out_data starts first or at the same offset.
                    if (out_data.Row() + out_data.Column() <= datarange.Row())
                    {
                        continue;
                    }
                    // Equal fonts are joined: [0,5) and [3,9) become [0,9), and index2-- lets the
                    // run that moves into this slot be checked.
                    if (out_data.Target().IsEquivalentTo(datarange.Target()))
                    {
                        if (out_data.Row() + out_data.Column() < datarange.Row() + datarange.Column())
                        {
                            out_data.Column(datarange.Row() + datarange.Column() - out_data.Row());
                        }
                        this.segments.RemoveAt(index2--);
                        continue;
                    }
                    int outEnd = out_data.Row() + out_data.Column();
                    int dataEnd = datarange.Row() + datarange.Column();
                    // out_data is cut at datarange's start; with equal starts it is removed
                    // instead, and only once per outer pass, guarded by removed.
                    if (datarange.Row() != out_data.Row())
                    {
                        out_data.Column(datarange.Row() - out_data.Row());
                    }
                    else if (!removed)
                    {
                        this.segments.RemoveAt(index);
                        index--;
                        index2--;
                        removed = true;
                    }
                    FontInfo2 merged = new FontInfo2(out_data.Owner, null, true);
                    merged.CopyFrom(out_data.Target());
                    merged.CopyPropertiesFrom(datarange.Target());
                    FontInfo2 tailFont = datarange.Target();
                    // Example: out_data [0,10), datarange [4,6) gives out_data [0,4), datarange
                    // [4,6) with the merged font, and a tail [6,10) with out_data's font.
                    if (outEnd > dataEnd)
                    {
                        int swap = outEnd;
                        outEnd = dataEnd;
                        dataEnd = swap;
                        tailFont = out_data.Target();
                    }
                    datarange.Column(outEnd - datarange.Row());
                    datarange.Target(merged);
                    if (dataEnd != outEnd)
                    {
                        CellReference tail = new CellReference(outEnd, dataEnd - outEnd, out_data.Owner, true);
                        tail.Target(tailFont);
                        this.segments.Insert(index2 + 1, tail);
                        index2++;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns the live list, so changes by the caller do not notify the owner.
    /// </summary>
    internal ArrayList Segments()
    {
        return this.segments;
    }

    internal void Segments(ArrayList value)
    {
        this.NotifyChanged();
        this.segments = value;
    }

    internal bool HasSegments
    {
        get
        {
            if (this.Segments() == null || this.Segments().Count <= 0)
            {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Returns null when there are no runs; otherwise the returned list covers offsets from 0 to
    /// the text length.
    /// </summary>
    internal ArrayList SplitByText()
    {
        if (!this.HasSegments)
        {
            return null;
        }

        // Bubble sort by start offset, done in place on the stored list; it stops after a pass
        // with no swaps.
        for (int index2 = 0; index2 < this.segments.Count; index2++)
        {
            bool has_con_ranges_out = false;
            for (int index = this.segments.Count - 2; index >= index2; index--)
            {
                CellReference second_range = (CellReference)this.segments[index + 1];
                CellReference out_range = (CellReference)this.segments[index];
                if (second_range.Row() < out_range.Row())
                {
                    this.segments[index + 1] = out_range;
                    this.segments[index] = second_range;
                    has_con_ranges_out = true;
                }
            }
            if (!has_con_ranges_out)
            {
                break;
            }
        }

        // Gaps are filled with runs in the default font: with text length 10 and runs [2,5) and
        // [7,8), the result is [0,2), [2,5), [5,7), [7,8), [8,10).
        ArrayList conformats = new ArrayList();
        int colx = 0;
        FontInfo2 stream = this.Range();
        for (int x = 0; x < this.segments.Count; x++)
        {
            CellReference range = (CellReference)this.segments[x];
            if (range.Row() != colx)
            {
                CellReference newRange = new CellReference(colx, range.Row() - colx, this.Context, true);
                newRange.Target().CopyFrom(stream);
                conformats.Add(newRange);
            }
            conformats.Add(range);
            colx = range.Row() + range.Column();
        }

        // Text() must be non-null here; any text past the last run gets one more default-font run.
        string formula = this.Text();
        if (colx < formula.Length)
        {
            CellReference newRange2 = new CellReference(colx, formula.Length - colx, this.Context, true);
            newRange2.Target().CopyFrom(stream);
            conformats.Add(newRange2);
        }
        return conformats;
    }

    /// <summary>
    /// Does nothing without an owner.
    /// </summary>
    internal void NotifyChanged()
    {
        if (this.owner != null)
        {
            this.owner.Bind(CellFlags.TextBody);
        }
    }

    #region Fields

    private string text;
    private FontInfo2 range;
    private ArrayList segments;
    /// <summary>
    /// Defaults match values the Kind and Alignment setters accept.
    /// </summary>
    private ItemKind kind = ItemKind.Distributed;
    private ItemKind alignment = ItemKind.Bottom;
    private bool isDirty;
    private BlendMode mode = BlendMode.GeneralBorder;
    private CommentVisibility start;
    private CommentVisibility end = CommentVisibility.Mask;
    private int position;
    private DrawingObject owner;
    internal bool visible = true;
    /// <summary>
    /// Created on demand by EnsureStyles.
    /// </summary>
    internal ValueMap styles;
    private int span;
    #endregion

    #region Public properties

    internal int Position
    {
        get
        {
            return this.position;
        }
        set
        {
            this.position = value;
        }
    }

    public CommentVisibility Start
    {
        get
        {
            return this.start;
        }
        set
        {
            this.start = value;
        }
    }

    internal CommentVisibility End
    {
        get
        {
            return this.end;
        }
        set
        {
            this.end = value;
        }
    }

    /// <summary>
    /// Comes from the owner's GetColumnInfo and is passed to every FontInfo2 and CellReference
    /// created here.
    /// </summary>
    private WorkbookContext Context
    {
        get
        {
            return this.owner.GetColumnInfo();
        }
    }

    internal ValueMap EnsureStyles()
    {
        if (this.styles == null)
        {
            this.styles = new ValueMap();
        }
        return this.styles;
    }
    #endregion
}
