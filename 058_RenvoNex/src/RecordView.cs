/*
 * Wraps a ByteSegment and exposes its bytes, its size and the fields of one element of gov(), the
 * element at index gok().
 */
using System;
internal struct RecordView
{

    ByteSegment segment;

    internal RecordView(ByteSegment segment)
    {
        this.segment = segment;
    }

    [System.Runtime.CompilerServices.SpecialName]
internal byte[] Bytes()
    {
        return segment.goi();
    }

    [System.Runtime.CompilerServices.SpecialName]
internal int Size()
    {
        return segment.gol();
    }

    /// <summary>
    /// Each accessor reads gok() again on every call, so it returns fields of whichever element
    /// that index selects at call time.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
internal int Position()
    {
        return segment.gov()[segment.gok()].sfx();
    }

    [System.Runtime.CompilerServices.SpecialName]
internal short Code()
    {
        return segment.gov()[segment.gok()].sfu();
    }

    [System.Runtime.CompilerServices.SpecialName]
internal int Span()
    {
        return segment.gov()[segment.gok()].sfy();
    }

    [System.Runtime.CompilerServices.SpecialName]
internal bool IsFirst()
    {
        return segment.gov()[segment.gok()].sfv();
    }

    [System.Runtime.CompilerServices.SpecialName]
internal bool IsLast()
    {
        return segment.gov()[segment.gok()].sfw();
    }


}
