internal class SegmentRing
{
    private readonly ListLevel sentinel;

    private readonly ListLevel[] slots = new ListLevel[9];

    public SegmentRing()
    {
        for (int i = 0; i < slots.Length; i++)
        {
            slots[i] = new ListLevel();
            slots[i].SetLevel(i);
            if (i <= 0)
            {
                continue;
            }
            slots[i].SetBase(slots[i - 1]);
            slots[i].Properties().SetBase(slots[i - 1].Properties());
        }
        sentinel = new ListLevel();
        slots[0].SetBase(sentinel);
        slots[0].Properties().SetBase(sentinel.Properties());
    }

    public ListLevel Sentinel()
    {
        return sentinel;
    }

    public ListLevel Slot0()
    {
        return slots[0];
    }

    public ListLevel Slot1()
    {
        return slots[1];
    }

    public ListLevel Slot2()
    {
        return slots[2];
    }

    public ListLevel Slot3()
    {
        return slots[3];
    }

    public ListLevel Slot4()
    {
        return slots[4];
    }

    public ListLevel Slot5()
    {
        return slots[5];
    }

    public ListLevel Slot6()
    {
        return slots[6];
    }

    public ListLevel Slot7()
    {
        return slots[7];
    }

    public ListLevel Slot8()
    {
        return slots[8];
    }

    public ListLevel GetSlot(int index)
    {
        return slots[index];
    }
}
