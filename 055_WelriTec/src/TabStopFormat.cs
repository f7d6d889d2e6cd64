/*
 * Packs a tab stop's justification and leader into one byte, with justification in bits 0 to 2 and
 * leader in bits 3 to 5.
 */
using WelriTec.Documents;

internal class TabStopFormat
{
    internal static int DefaultFlags;
    private TabJustification justification;
    private TabLeader leader;

    static TabStopFormat()
    {
        DefaultFlags = 1;
    }

    internal TabStopFormat(byte value)
    {
        justification = (TabJustification)(value & 7);
        // For example, 26 gives justification 2 and leader 3, and ToByte rebuilds 26; bits 6 and 7
        // of the input are dropped.
        leader = (TabLeader)((value & 56) >> 3);
    }

    internal TabStopFormat(TabJustification justification, TabLeader leader)
    {
        this.justification = justification;
        this.leader = leader;
    }

    internal TabJustification Justification()
    {
        return justification;
    }

    internal void SetJustification(TabJustification value)
    {
        if (value == justification)
        {
            return;
        }
        justification = value;
    }

    internal TabLeader Leader()
    {
        return leader;
    }

    internal void SetLeader(TabLeader value)
    {
        if (value == leader)
        {
            return;
        }
        leader = value;
    }

    internal byte ToByte()
    {
        // Reverses the byte constructor's split, so decoding and re-encoding returns the same low
        // six bits.
        int value = (int)leader << 3 | (int)justification;
        return (byte)value;
    }
}
