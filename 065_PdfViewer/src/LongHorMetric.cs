/*
 * Reads one advance width and left side bearing pair, in that order, from FontFile's current
 * position, and its tag is a placeholder.
 */
using System;

internal class LongHorMetric : FontTable
{
    public const string PlaceholderTag = "----";

    public ushort AdvanceWidth;

    public short LeftSideBearing;

    public void Read()
    {
        try
        {
            this.AdvanceWidth = FontFile.ReadUFWord();
            this.LeftSideBearing = FontFile.ReadFWord();
        }
        catch (Exception ex)
        {
            throw ex;
        }
    }
}
