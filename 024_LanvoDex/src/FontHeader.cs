/*
 * Holds a header record that is either read from a BigEndianReader or filled with defaults. Read
 * takes the magic number first and throws NotSupportedException unless it equals 0x774F4646, so
 * nothing more is read from a mismatched stream. The other twelve fields then follow in
 * declaration order, one reader call each, so reordering the reads changes the layout. Initialize
 * sets only magic, fontVersion and majorVersion and leaves every other field unchanged.
 */
using System;
using LanvoDex.Actions;


internal class FontHeader
{
    internal uint magic;
    internal uint fontVersion;
    internal uint revision;
    internal ushort unitsPerEm;
    internal ushort flagsValue;
    internal uint created;
    internal ushort majorVersion;
    internal ushort minorVersion;
    internal uint modified;
    internal uint xMin;
    internal uint yMin;
    internal uint xMax;
    internal uint yMax;

    internal void Read(BigEndianReader reader)
    {
        int offset = 1;
        magic = reader.absu();

        if (magic != 0x774F4646)
        {
            throw (new NotSupportedException(PdfNamedAction.b("", offset)));
        }

        fontVersion = reader.absu();
        revision = reader.absu();
        unitsPerEm = reader.absw();
        flagsValue = reader.absw();
        created = reader.absu();
        majorVersion = reader.absw();
        minorVersion = reader.absw();
        modified = reader.absu();
        xMin = reader.absu();
        yMin = reader.absu();
        xMax = reader.absu();
        yMax = reader.absu();
    }

    internal void Initialize()
    {
        magic = 0x774F4646;
        fontVersion = 0x10000;
        majorVersion = 1;
    }
}
