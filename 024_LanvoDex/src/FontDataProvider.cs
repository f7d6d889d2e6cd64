/*
 * Maps integer indices to values by looking them up in a list of IntSequence ranges, and falls
 * back to the value given at construction when no range covers an index. Ranges are appended with
 * Add. ToPdfArray writes each range in insertion order into one flat PdfArray through that range's
 * own CopyTo. Duplicate deep-copies the list so the copy can change independently.
 */
using System;
using System.Collections.Generic;

internal class FontDataProvider : ArraySequence
{
    private List<IntSequence> sequences;
    private int startIndex;

    public FontDataProvider( int startIndex )
    {
        sequences = new List<IntSequence>();
        this.startIndex = startIndex;
    }

    public int StartIndex
    {
        get
        {
            return startIndex;
        }
    }

    public override int this[ int index ]
    {
        get
        {
            int result = StartIndex;
            // Every range is checked and none ends the loop, so where ranges overlap the one added
            // last wins; with ranges 0–9 and then 5–5, index 5 takes the second range's value.
            foreach ( IntSequence sequence in sequences )
            {
                if ( index < sequence.Start || index > sequence.End )
                    continue;

                result = sequence[ index ];
            }
            return result;
        }
    }

    public override int Length
    {
        get
        {
            // Counts ranges, not the indices they cover.
            return sequences.Count;
        }
    }

    public void Add( IntSequence sequence )
    {
        if ( sequence == null )
            throw new ArgumentNullException( "sequence" );

        sequences.Add( sequence );
    }

    public override ArraySequence Duplicate()
    {
        FontDataProvider result = MemberwiseClone() as FontDataProvider;
        // A fresh list of cloned ranges, since MemberwiseClone alone would leave both objects
        // sharing one list.
        result.sequences = new List<IntSequence>( sequences.Count );
        foreach ( IntSequence sequence in sequences )
        {
            result.sequences.Add( sequence.Clone() );
        }
        return result;
    }

    internal override PdfArray ToPdfArray()
    {
        PdfArray result = new PdfArray();
        foreach ( IntSequence sequence in sequences )
        {
            sequence.CopyTo( result );
        }
        return result;
    }
}
