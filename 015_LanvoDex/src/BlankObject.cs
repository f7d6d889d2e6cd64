/*
 * Holds a metafile GDI object that reports itself as a palette. Read fills an identifier and an
 * array of RecordHeader2 values taken from the reader in sequence, and GetEntries returns that
 * same array.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.MfObjects;

/// <summary>
/// Logical pallet.
/// </summary>
internal class BlankObject: MfObject
{
    int identifier;
    RecordHeader2 [] entries;

    internal RecordHeader2 [] GetEntries()
    {
        return entries;
    }

    public int Identifier
    {
        get
        {
            return identifier;
        }
        set
        {
            identifier = value;
        }
    }

    MfGdiObjectType MfObject.ObjectType ()
    {
        return MfGdiObjectType.Palette;
    }

    internal void Read (MetafileReader reader)
    {
        identifier = reader.ReadInt32 ();
        reader.ReadInt16 (); // reserved

        // The count is a signed 16-bit value, so zero yields an empty array and a negative count
        // makes the array allocation throw.
        var entryNumber = reader.ReadInt16 ();
        entries = new RecordHeader2 [entryNumber];

        for(var i=0; i<entryNumber; i++)
        {
            // Each entry takes four bytes from the reader.
            entries[i] = new RecordHeader2(reader.ReadInt32());
        }
    }
}
