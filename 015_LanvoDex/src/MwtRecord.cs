/*
 * Pairs an AffineMatrix2 header with native MWT_DATA in one struct.
 */
using LanvoDex.Native;

internal struct MwtRecord
{
    public AffineMatrix2 Header;
    public MWT_DATA Data;
}
