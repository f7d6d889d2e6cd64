/*
 * Reads the post table header from FontFile's current position and converts only the italic angle
 * to a float.
 */
using System;

internal class PostTable : FontTable
{
    public const string PostTag = "post";

    public int Format;

    public float ItalicAngle;

    public short UnderlinePosition;

    public short UnderlineThickness;

    public ulong IsFixedPitch;

    public ulong MinMemType42;

    public ulong MaxMemType42;

    public ulong MinMemType1;

    public ulong MaxMemType1;

    public void Read()
    {
        try
        {
            this.Format = FontFile.ReadFixed();
            // Divides the 16.16 fixed value by 65536, so a raw -786432 gives -12.0.
            this.ItalicAngle = FontFile.ReadFixed() / 65536f;
            this.UnderlinePosition = FontFile.ReadFWord();
            UnderlineThickness = FontFile.ReadFWord();
            // Each 32-bit field is widened into a ulong, while Format stays the undivided fixed
            // value.
            IsFixedPitch = FontFile.ReadUInt32();
            MinMemType42 = FontFile.ReadUInt32();
            this.MaxMemType42 = FontFile.ReadUInt32();
            this.MinMemType1 = FontFile.ReadUInt32();
            this.MaxMemType1 = FontFile.ReadUInt32();
        }
        catch (Exception ex)
        {
            throw ex;
        }
    }
}
