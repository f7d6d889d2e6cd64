/// <summary>
/// Packs a tab stop's justification into bits 0 to 2 of a byte and its leader into bits 3 to 5.
/// </summary>
internal class TabDescriptor
{
    /// <summary>
    /// Static field, set to 1 when the type is first initialized.
    /// </summary>
    internal static int Version;
    private WelriTec.Documents.TabJustification justification;
    private WelriTec.Documents.TabLeader leader;

    internal WelriTec.Documents.TabJustification Justification
    {
        get
        {
            return justification;
        }
        set
        {
            if (value == justification)
            {
                return;
            }
            justification = value;
        }
    }

    internal WelriTec.Documents.TabLeader Leader
    {
        get
        {
            return leader;
        }
        set
        {
            if (value == leader)
            {
                return;
            }
            leader = value;
        }
    }

    internal TabDescriptor(byte value)
    {
        justification = (WelriTec.Documents.TabJustification)(value & 7);
        // Mask 56 selects bits 3 to 5. For example, byte 26 gives justification 26 & 7 = 2 and
        // leader (26 & 56) >> 3 = 3.
        leader = (WelriTec.Documents.TabLeader)((value & 56) >> 3);
    }

    internal TabDescriptor(WelriTec.Documents.TabJustification justification, WelriTec.Documents.TabLeader leader)
    {
        this.justification = justification;
        this.leader = leader;
    }

    internal byte ToByte()
    {
        // Reverses the byte constructor, so leader 3 and justification 2 give 3 << 3 | 2 = 26.
        // Neither value is masked before the two are combined.
        int value = (int)leader << 3 | (int)justification;
        return (byte)value;
    }

    static TabDescriptor()
    {
        Version = 1;
    }
}
