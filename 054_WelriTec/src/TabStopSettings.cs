/*
 * Packs a tab stop's justification into bits 0-2 and its leader into bits 3-5 of one byte; the
 * byte constructor unpacks the byte and ToByte repacks it.
 */
using WelriTec.Documents;

#pragma warning disable
#pragma warning disable 1591

internal class TabStopSettings
{
    internal static int DefaultVersion;
    TabJustification justification;
    TabLeader leader;
    internal TabJustification GetJustification()
    {
        return justification;
    }
    internal void SetJustification(TabJustification value)
    {
        if (value != justification)
        {
            justification = value;
        }
    }
    internal TabLeader GetLeader()
    {
        return leader;
    }
    internal void SetLeader(TabLeader value)
    {
        if (value != leader)
        {
            leader = value;
        }
    }
    static TabStopSettings()
    {
        DefaultVersion = 0x1;
    }
    /// <summary>
    /// Bits 6 and 7 are dropped. For example, 0x1A gives justification 2 and leader 3, and ToByte
    /// turns those back into (3 &lt;&lt; 3) | 2 = 0x1A.
    /// </summary>
    internal TabStopSettings(byte value)
    {
        justification = (TabJustification)(byte)(value & 0x7);
        leader = (TabLeader)(byte)((value & 0x38) >> 3);
    }
    internal TabStopSettings(TabJustification justificationValue, TabLeader leaderValue)
    {
        justification = justificationValue;
        leader = leaderValue;
    }
    internal byte ToByte()
    {
        int res = ((byte)leader << 3) | ((byte)justification);
        return (byte)res;
    }
}
