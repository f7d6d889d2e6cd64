/*
 * Pairs a TransformMatrix2 extent with an MWT_DATA payload as two public fields.
 */
using LanvoDex.Native;


using LanvoDex.General;

internal struct MwtEntry
{
    public TransformMatrix2 Extent;

    public MWT_DATA Payload;
}
