/*
 * A read-only view over an EscapeDecoder: Bytes and Size forward straight to it, and every other
 * accessor reads one field of the segment selected by the decoder's current SegmentIndex.
 */
using Microsoft.Win32;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

internal struct RecordRef
{
    // Fields
    private EscapeDecoder impl;

    internal RecordRef(EscapeDecoder impl)
    {

        this.impl = impl;

    }

    internal byte[] Bytes()
    {
        return this.impl.InputBytes();
    }

    internal int Size()
    {
        return this.impl.SegmentBase();
    }

    internal int Id()
    {
        // Each call indexes Segments() afresh, so the value reflects the segment selected at call
        // time, not at construction.
        return this.impl.Segments()[this.impl.SegmentIndex()].xpv();
    }

    internal ushort Kind()
    {
        return this.impl.Segments()[this.impl.SegmentIndex()].xpr();
    }

    internal short Rank()
    {
        return this.impl.Segments()[this.impl.SegmentIndex()].xps();
    }

    internal int Score()
    {
        return this.impl.Segments()[this.impl.SegmentIndex()].xpw();
    }

    internal bool IsActive()
    {
        return this.impl.Segments()[this.impl.SegmentIndex()].xpt();
    }

    internal bool IsHidden()
    {
        return this.impl.Segments()[this.impl.SegmentIndex()].xpu();
    }

}
