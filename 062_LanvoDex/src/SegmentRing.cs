/// <summary>
/// Builds a chain of nine ParagraphSettings with Indent 0 through 8, where each slot is bound to
/// the one before it and starts with a copy of that slot's tabs. Slot 0 is bound to a separate
/// sentinel, so the chain runs from the sentinel through slot 8. Tabs are copied once, during
/// construction. The numbered accessors and GetSlot return these same objects, and GetSlot throws
/// for an index outside 0 to 8.
/// </summary>
internal class SegmentRing
{
    private readonly ParagraphSettings sentinel;

    private readonly ParagraphSettings[] slots = new ParagraphSettings[9];

    public SegmentRing()
    {
        for (int i = 0; i < slots.Length; i++)
        {
            slots[i] = new ParagraphSettings();
            slots[i].Indent = i;
            if (i <= 0)
            {
                continue;
            }
            slots[i].BindParagraph(slots[i - 1]);
            slots[i].Tabs.CopyFrom(slots[i - 1].Tabs);
        }
        sentinel = new ParagraphSettings();
        slots[0].BindParagraph(sentinel);
        slots[0].Tabs.CopyFrom(sentinel.Tabs);
    }

    public ParagraphSettings Sentinel()
    {
        return sentinel;
    }

    public ParagraphSettings Slot0()
    {
        return slots[0];
    }

    public ParagraphSettings Slot1()
    {
        return slots[1];
    }

    public ParagraphSettings Slot2()
    {
        return slots[2];
    }

    public ParagraphSettings Slot3()
    {
        return slots[3];
    }

    public ParagraphSettings Slot4()
    {
        return slots[4];
    }

    public ParagraphSettings Slot5()
    {
        return slots[5];
    }

    public ParagraphSettings Slot6()
    {
        return slots[6];
    }

    public ParagraphSettings Slot7()
    {
        return slots[7];
    }

    public ParagraphSettings Slot8()
    {
        return slots[8];
    }

    public ParagraphSettings GetSlot(int index)
    {
        return slots[index];
    }
}
