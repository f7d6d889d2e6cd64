/*
 * Groups eight long fields, Part1 through Part8 in order, into one 64-byte value.
 */
using LanvoDex.Security.Crypto.Math;


internal struct Int64Block
{
    public long Part1;

    public long Part2;

    public long Part3;

    public long Part4;

    public long Part5;

    public long Part6;

    public long Part7;

    public long Part8;
}
