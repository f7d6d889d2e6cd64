/*
 * Gathers a field's text pieces, gives each a start and end offset within their concatenation, and
 * maps a text range back to document positions. The constructor derives the start and end
 * positions from where the field sits among its owner's children. FindMatchIn reads Segments and
 * Positions by the same index, and only AddPositionedSegment adds to both lists together;
 * AddSegment records an int index instead.
 */
using System;
using System.Collections.Generic;
using System.Text;

using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;

/// <summary>
/// Collects the text segments of a field together with their document positions
/// </summary>
internal class FieldTextBuilder : IDisposable
{
    private Field field;
    private spr⃧ startPosition;
    private spr⃧ endPosition;
    private bool isReady;

    internal List<TextSegment2> Segments = new List<TextSegment2>();
    private List<int> segmentIndexes = new List<int>();
    internal List<spr⃧> Positions = new List<spr⃧>();
    private int cachedLength = int.MinValue;

    public FieldTextBuilder(Field field)
    {
        if (field == null)
        {
            throw new ArgumentNullException("");
        }

        this.field = field;
        ICompositeObject owner = field.Owner as ICompositeObject;
        if (owner == null)
        {
            // Without a composite owner, startPosition and endPosition stay unassigned.
            return;
        }

        int fieldIndex = owner.ChildObjects.IndexOf(field);
        // Stays -1 when the owner has no owner of its own; IndexOf also gives -1 when there is no
        // match.
        int ownerIndex = -1;
        if (field.Owner.Owner != null)
        {
            ownerIndex = (field.Owner.Owner as ICompositeObject).ChildObjects.IndexOf(field.Owner);
        }
        startPosition = new spr⃧(ownerIndex, fieldIndex);

        // If the object from field.Range.ᜂ() is neither a ParagraphBase nor a Paragraph, this
        // index is kept and endOwnerIndex stays -1.
        int endIndex = owner.ChildObjects.IndexOf(field.Range.ᜂ());
        int endOwnerIndex = -1;
        if (field.Range.ᜂ() is ParagraphBase)
        {
            endOwnerIndex = ownerIndex;
        }
        else if (field.Range.ᜂ() is Paragraph)
        {
            // For a Paragraph, the end is field.End's place in the paragraph's items, and the
            // owner index is the paragraph's place among its owner's children.
            Paragraph paragraph = field.Range.ᜂ() as Paragraph;
            endIndex = paragraph.Items.IndexOf(field.End);
            endOwnerIndex = paragraph.Owner.ChildObjects.IndexOf(paragraph);
        }
        endPosition = new spr⃧(endOwnerIndex, endIndex);
    }

    public spr⃧ GetEndPosition()
    {
        return endPosition;
    }

    internal void SetEndPosition(spr⃧ value)
    {
        endPosition = value;
    }

    public bool GetIsReady()
    {
        return isReady;
    }

    public void SetIsReady(bool value)
    {
        isReady = value;
    }

    public string BuildText()
    {
        StringBuilder builder = new StringBuilder();
        foreach (TextSegment2 segment in Segments)
        {
            builder.Append(segment.Text);
        }
        cachedLength = builder.Length;
        return builder.ToString();
    }

    public int GetLength()
    {
        // int.MinValue marks that no length has been computed yet.
        if (cachedLength == int.MinValue)
        {
            cachedLength = BuildText().Length;
        }
        return cachedLength;
    }

    public spr⃧ GetStartPosition()
    {
        return startPosition;
    }

    internal void SetStartPosition(spr⃧ value)
    {
        startPosition = value;
    }

    public void Dispose()
    {
        // After Dispose, Segments is null, so BuildText and both add methods throw.
        if (field != null)
        {
            field = null;
        }
        if (Segments != null)
        {
            Segments.Clear();
            Segments = null;
        }
        if (segmentIndexes != null)
        {
            segmentIndexes.Clear();
            segmentIndexes = null;
        }
    }

    public void AddSegment(string text, int index)
    {
        TextSegment2 segment = default(TextSegment2);
        segment.Text = text;
        // Start is the length of all text added so far, so ranges are cumulative and half-open:
        // adding "ab" then "cde" gives [0,2) and [2,5).
        segment.Start = BuildText().Length;
        segment.End = segment.Start + text.Length;
        Segments.Add(segment);
        segmentIndexes.Add(index);
    }

    public void AddPositionedSegment(string text, spr⃧ position)
    {
        TextSegment2 segment = default(TextSegment2);
        segment.Text = text;
        segment.Start = BuildText().Length;
        segment.End = segment.Start + text.Length;
        Segments.Add(segment);
        Positions.Add(position);
    }

    public sprὠ FindMatch(TextSegment2 segment)
    {
        return FindMatchIn(segment, this);
    }

    internal sprὠ FindMatchIn(TextSegment2 segment, FieldTextBuilder builder)
    {
        if (segment.IsEmpty())
        {
            return default(sprὠ);
        }

        sprὠ match = default(sprὠ);
        TextSegment2 content = segment.ExtractContent();
        bool started = false;
        int startIndex = -1;
        int count = builder.Segments.Count;
        for (int i = 0; i < count; i++)
        {
            TextSegment2 current = builder.Segments[i];
            // Only the first segment whose range holds content.Start sets the start; for
            // content.Start 3 in segment [2,5), position.ᜃ gets 1.
            if (!started && content.Start >= current.Start && content.Start < current.End)
            {
                spr⃧ position = builder.Positions[i];
                position.ᜃ(content.Start - builder.Segments[i].Start);
                match.ᜀ(position);
                startIndex = i;
                started = true;
            }

            // The end is taken from a segment with Start < content.End <= End, so an end that
            // falls on a boundary belongs to the earlier segment.
            if (!started || content.End <= current.Start || content.End > current.End)
            {
                continue;
            }

            // Inside a non-last segment, that segment's own position is used; exactly at its end,
            // the next segment's position is used; otherwise endPosition is used, except when the
            // start also lay in the last segment.
            if (i < count - 1 && content.End < current.End)
            {
                match.ᜁ(builder.Positions[i]);
            }
            else if (i < count - 1 && content.End == current.End)
            {
                match.ᜁ(builder.Positions[i + 1]);
            }
            else if (startIndex == count - 1)
            {
                match.ᜁ(match.ᜁ());
            }
            else
            {
                match.ᜁ(endPosition);
            }
        }
        return match;
    }
}
