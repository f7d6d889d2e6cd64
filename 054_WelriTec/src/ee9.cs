/*
 * Lays out elements in lines and maps field text back to document positions. LayoutLine is a list
 * of LayoutElement objects: ExpandBounds grows the line's rectangle from each new element,
 * AddElement re-parents it, and Offset moves the line and each element by the same amount.
 * FieldTextBuilder joins text runs into one string, recording each run's character span and the
 * document position it came from. LocateRangeIn then turns a span of that joined text into a
 * PositionRange by finding the runs that hold its first and last characters.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;

internal class LayoutLine : List<LayoutElement>
{
    /// <summary>
    /// The element that every added element is re-parented to; it may be null, and then AddElement
    /// only stores and re-parents.
    /// </summary>
    private LayoutElement owner;

    public LayoutLine()
        : this((LayoutElement)null)
    {
    }

    /// <summary>
    /// Bounds and origin stay empty until ExpandBounds adds the first element, which then sets
    /// both.
    /// </summary>
    private RectangleF bounds = new RectangleF();
    private PointF origin = new PointF();

    public LayoutLine(LayoutElement owner)
    {
        this.owner = owner;
    }

    public RectangleF Bounds
    {
        get { return this.bounds; }
    }

    public LayoutElement Owner
    {
        get { return this.owner; }
    }

    /// <summary>
    /// The four nested branches call the same thing. They do so only when the element and the owner
    /// each either return a Paragraph from skh() or return a LayoutSlice whose Parent is a
    /// Paragraph. In that case the owner's skh is passed the larger of its skg() and the element's
    /// sli() height. Any other mix of types just stores and re-parents.
    /// </summary>
    public void AddElement(LayoutElement element)
    {
        this.Add(element);
        element.SetParent(this.Owner);
        if (this.Owner != null)
        {
            if (element.skh() is WelriTec.Documents.Paragraph)
            {
                if (this.Owner.skh() is WelriTec.Documents.Paragraph)
                {
                    LayoutElement ownerElement = this.Owner;
                    ownerElement.skh(Math.Max(this.Owner.skg(), element.sli().Height));
                    return;
                }
                else if (this.Owner.skh() is LayoutSlice)
                {
                    if ((this.Owner.skh() as LayoutSlice).Parent is WelriTec.Documents.Paragraph)
                    {
                        LayoutElement ownerElement = this.Owner;
                        ownerElement.skh(Math.Max(this.Owner.skg(), element.sli().Height));
                        return;
                    }
                }
            }
            else if (element.skh() is LayoutSlice)
            {
                if ((element.skh() as LayoutSlice).Parent is WelriTec.Documents.Paragraph)
                {
                    if (this.Owner.skh() is WelriTec.Documents.Paragraph)
                    {
                        LayoutElement ownerElement = this.Owner;
                        ownerElement.skh(Math.Max(this.Owner.skg(), element.sli().Height));
                        return;
                    }
                    else if (this.Owner.skh() is LayoutSlice)
                    {
                        if ((this.Owner.skh() as LayoutSlice).Parent is WelriTec.Documents.Paragraph)
                        {
                            LayoutElement ownerElement = this.Owner;
                            ownerElement.skh(Math.Max(this.Owner.skg(), element.sli().Height));
                            return;
                        }
                    }
                }
            }
        }
    }

    public void ExpandBounds(LayoutElement element)
    {
        // An element already in the line is ignored, so adding it again neither grows the bounds
        // nor re-parents it.
        if (Contains(element))
        {
            return;
        }
        // After the first element, the top-left corner stays at origin. Width keeps the widest
        // element seen, and height runs from origin down to the new element's bottom. For example,
        // with origin Y 10 and a new element whose bottom is 40, the height becomes 30.
        if (this.Count != 0)
        {
            this.bounds = new RectangleF(this.origin,
                new SizeF(Math.Max(this.bounds.Width, element.sli().Width), element.sli().Bottom - this.origin.Y));
        }
        else
        {
            // The first element sets both the bounds and the origin that later elements measure
            // from.
            this.bounds = element.sli();
            this.origin = element.sli().Location;
        }
        this.AddElement(element);
    }

    /// <summary>
    /// Moves the bounds, the origin and every element by the same offsets, so the line and its
    /// contents stay aligned; the two flags are only passed on to each element's MoveWithin.
    /// </summary>
    public void Offset(double offsetX, double offsetY, bool firstFlag, bool secondFlag)
    {
        this.bounds = new RectangleF(new PointF((float)(this.bounds.X + offsetX), (float)(this.bounds.Y + offsetY)), this.bounds.Size);
        this.origin = new PointF((float)(this.origin.X + offsetX), (float)(this.origin.Y + offsetY));
        for (int i = 0; i < this.Count; i++)
        {
            this[i].MoveWithin(offsetX, offsetY, firstFlag, secondFlag);
        }
    }
}

internal class FieldTextBuilder : IDisposable
{
    /// <summary>
    /// runs is filled in step with either indexes or positions, so entry i of a side list describes
    /// run i.
    /// </summary>
    private List<TextRun2> runs = new List<TextRun2>();
    private List<int> indexes = new List<int>();
    private List<DocPosition> positions = new List<DocPosition>();
    private WelriTec.Fields.Field field;
    private DocPosition startPosition;
    private DocPosition endPosition;
    /// <summary>
    /// int.MinValue marks the length as not yet computed; the Text getter overwrites it on each
    /// read.
    /// </summary>
    private int length = int.MinValue;
    private bool isDirty;

    public bool IsDirty
    {
        get { return isDirty; }
        set { isDirty = value; }
    }

    public string Text
    {
        // Rebuilds the joined string from every run on each call, so this costs time in proportion
        // to all the text so far.
        get
        {
            StringBuilder stringBuilder = new StringBuilder();
            foreach (TextRun2 run in runs)
            {
                stringBuilder.Append(run.Text);
            }
            length = stringBuilder.Length;
            return stringBuilder.ToString();
        }
    }

    public int Length
    {
        get
        {
            // Computes the length once from Text when it has never been read; later calls return
            // the value left by the last Text read.
            if (length == int.MinValue)
            {
                length = Text.Length;
            }
            return length;
        }
    }

    public DocPosition EndPosition
    {
        get { return endPosition; }
        internal set { endPosition = value; }
    }

    public DocPosition StartPosition
    {
        get { return startPosition; }
        internal set { startPosition = value; }
    }

    public FieldTextBuilder(WelriTec.Fields.Field field)
    {
        if (field == null)
        {
            throw new ArgumentNullException("field");
        }
        else
        {
            this.field = field;
            // When the field's owner is not an ICompositeObject, StartPosition and EndPosition
            // stay default, so their IsValid is false.
            WelriTec.Interface.ICompositeObject compositeObject = field.Owner as WelriTec.Interface.ICompositeObject;
            if (compositeObject != null)
            {
                int itemIndex = compositeObject.ChildObjects.IndexOf(field);
                // Stays -1 when the owner has no owner of its own.
                int ownerIndex = -1;
                if (field.Owner.Owner != null)
                {
                    ownerIndex = (field.Owner.Owner as WelriTec.Interface.ICompositeObject).ChildObjects.IndexOf(field.Owner);
                }
                StartPosition = new DocPosition(ownerIndex, itemIndex);
                // The end item is first looked up among the field owner's children. If mrj() is a
                // ParagraphBase, the end shares the start's owner index. If it is a Paragraph, the
                // index of field.End within that paragraph's Items is used instead, with the
                // paragraph's own index in its owner as the owner index.
                int endItemIndex = compositeObject.ChildObjects.IndexOf(field.Range.mrj());
                int endOwnerIndex = -1;
                if (field.Range.mrj() is WelriTec.Fields.ParagraphBase)
                {
                    endOwnerIndex = ownerIndex;
                }
                else if (field.Range.mrj() is WelriTec.Documents.Paragraph)
                {
                    WelriTec.Documents.Paragraph paragraph = field.Range.mrj() as WelriTec.Documents.Paragraph;
                    endItemIndex = paragraph.Items.IndexOf(field.End);
                    endOwnerIndex = paragraph.Owner.ChildObjects.IndexOf(paragraph);
                }
                endPosition = new DocPosition(endOwnerIndex, endItemIndex);
            }
        }
    }

    /// <summary>
    /// Releases the run and index lists and the field reference; after this the builder must not be
    /// used, because runs is null.
    /// </summary>
    public void Dispose()
    {
        if (runs != null)
        {
            runs.Clear();
            runs = null;
        }
        if (indexes != null)
        {
            indexes.Clear();
            indexes = null;
        }
        if (field != null)
        {
            field = null;
        }
    }

    /// <summary>
    /// Each run's span begins at the current joined length and ends after its own text. For
    /// example, after "ab", adding "cde" records 2 to 5.
    /// </summary>
    public void AddTextRun(string text, int position)
    {
        TextRun2 item = default(TextRun2);
        item.Text = text;
        item.StartIndex = Text.Length;
        item.EndIndex = item.StartIndex + text.Length;
        runs.Add(item);
        indexes.Add(position);
    }

    /// <summary>
    /// Same span logic as AddTextRun, but it records a DocPosition, which is what LocateRangeIn
    /// reads.
    /// </summary>
    public void AddPositionedRun(string text, DocPosition position)
    {
        TextRun2 item = default(TextRun2);
        item.Text = text;
        item.StartIndex = Text.Length;
        item.EndIndex = item.StartIndex + text.Length;
        runs.Add(item);
        positions.Add(position);
    }

    public PositionRange LocateRange(TextRun2 run)
    {
        return LocateRangeIn(run, this);
    }

    internal PositionRange LocateRangeIn(TextRun2 run, FieldTextBuilder builder)
    {
        PositionRange result = default(PositionRange);
        // An empty run yields a default range whose IsSet is false.
        if (run.IsEmpty)
        {
            return default(PositionRange);
        }
        result = default(PositionRange);
        // Only the text between the marker characters is searched for, with indices shifted into
        // joined-text coordinates.
        TextRun2 target = run.ExtractResult();
        bool found = false;
        int foundIndex = -1;
        int i = 0;
        int count = builder.runs.Count;
        while (i < count)
        {
            TextRun2 current = builder.runs[i];
            // A run holds the target's first character when StartIndex falls inside its half-open
            // span; that run's position goes into End.
            if (target.StartIndex >= current.StartIndex && target.StartIndex < current.EndIndex)
            {
                result.End = builder.positions[i];
                foundIndex = i;
                found = true;
            }
            // The last-character check applies only once a start run has been found. Start is
            // taken from that run if the target ends inside it, and from the next run if it ends
            // exactly at its end. For the final run, Start is endPosition unless the first match
            // was also the final run, in which case it equals End.
            if (found && target.EndIndex > current.StartIndex && target.EndIndex <= current.EndIndex)
            {
                // Example: with runs 0 to 2 and 2 to 5 and a target of 3 to 5, both checks match
                // run 1. That run is last and was also the first match, so Start equals End.
                if (i < count - 1 && target.EndIndex < current.EndIndex)
                {
                    result.Start = builder.positions[i];
                }
                else if (i < count - 1 && target.EndIndex == current.EndIndex)
                {
                    result.Start = builder.positions[i + 1];
                }
                else if (foundIndex != count - 1)
                {
                    result.Start = endPosition;
                }
                else
                {
                    result.Start = result.End;
                }
            }
            i++;
        }
        return result;
    }
}

internal class FieldSegment
{
    private string text = string.Empty;
    private int startIndex = -1;
    private int endIndex = -1;
    private int level = -1;

    public string Text
    {
        get { return text; }
    }

    public int StartIndex
    {
        get { return startIndex; }
    }

    public int EndIndex
    {
        get { return endIndex; }
    }

    public int Level
    {
        get { return level; }
    }

    public FieldSegment()
    {
    }

    public FieldSegment(string text, int startIndex, int endIndex, int level)
    {
        this.text = text;
        this.startIndex = startIndex;
        this.endIndex = endIndex;
        this.level = level;
    }

    public void Assign(string text, int startIndex, int endIndex, int level)
    {
        this.text = text;
        this.startIndex = startIndex;
        this.endIndex = endIndex;
        this.level = level;
    }
}

/// <summary>
/// Holds a piece of text and its half-open character span inside a FieldTextBuilder's joined text.
/// </summary>
internal struct TextRun2
{
    public int EndIndex;
    public int StartIndex;
    public string Text;

    public bool IsEmpty
    {
        get
        {
            // A run counts as empty only when both indices are zero and the text is null or empty.
            // A run with text at 0 to 0 is not empty.
            if (StartIndex == 0 && EndIndex == 0)
            {
                return string.IsNullOrEmpty(Text);
            }
            return false;
        }
    }

    public TextRun2 ExtractResult()
    {
        if (IsEmpty)
        {
            return default(TextRun2);
        }
        // When the marker is missing, IndexOf gives -1, so start becomes 0 and the search starts
        // at the first character.
        int start = Text.IndexOf(Spire.CompoundFile.Doc.ClipboardData.b("", 8)) + 1;
        // With the marker at offsets 1 and 4 of a run starting at index 10, start is 2 and end is
        // 4. The result is the two characters between, spanning 12 to 14.
        int end = Text.LastIndexOf(Spire.CompoundFile.Doc.ClipboardData.b("", 8));
        if (end < 0)
        {
            end = start + Text.Length;
        }
        // A negative length, such as when the only marker found is also the last one, is clamped
        // to zero.
        int length = ((end - start < 0) ? 0 : (end - start));
        TextRun2 result = default(TextRun2);
        result.Text = Text.Substring(start, length);
        result.StartIndex = StartIndex + start;
        result.EndIndex = result.StartIndex + result.Text.Length;
        return result;
    }
}

/// <summary>
/// IsSet turns true once either end is assigned; default(PositionRange) reports false.
/// </summary>
internal struct PositionRange
{
    private DocPosition start;
    private DocPosition end;
    private bool isSet;

    public DocPosition Start
    {
        get { return start; }
        set
        {
            start = value;
            isSet = true;
        }
    }

    public DocPosition End
    {
        get { return end; }
        set
        {
            end = value;
            isSet = true;
        }
    }

    public bool IsSet
    {
        get { return isSet; }
    }
}

/// <summary>
/// The constructor and either setter mark the position valid, so only default(DocPosition) reports
/// IsValid false. A value of -1 built by the constructor still counts as valid.
/// </summary>
internal struct DocPosition
{
    private int ownerIndex;
    private int itemIndex;
    private bool isValid;

    public int OwnerIndex
    {
        get { return ownerIndex; }
        set
        {
            ownerIndex = value;
            isValid = true;
        }
    }

    public int ItemIndex
    {
        get { return itemIndex; }
        set
        {
            itemIndex = value;
            isValid = true;
        }
    }

    public bool IsValid
    {
        get { return isValid; }
    }

    public DocPosition(int ownerIndex, int itemIndex)
    {
        this.ownerIndex = ownerIndex;
        this.itemIndex = itemIndex;
        isValid = true;
    }
}
