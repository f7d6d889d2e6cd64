internal class RangeLookup : EncodingTable
{
    private int codePage;
    private EncodingTable.EncodingRange currentRange;
    private int currentIndex;
    private EncodingTable.EncodingRange[] ranges;

    /// <summary>
    /// Switches the lookup to a code page; returns false when the code page has no range table,
    /// which leaves CanEncodeChar returning false for every character.
    /// </summary>
    public bool SelectCodePage(int newCodePage)
    {
        int index;

        if (newCodePage == codePage)
        {
            return true;
        }

        codePage = newCodePage;
        ranges = null;

        // Code page 1200 keeps ranges null, so CanEncodeChar reports false for every character.
        if (newCodePage == 1200)
        {
            return true;
        }

        for (index = EncodingTable.CodePages.Length - 1; index >= 0; index--)
        {
            if (EncodingTable.CodePages[index].CodePage == newCodePage)
            {
                ranges = EncodingTable.CodePages[index].Ranges;
                // Searches start from the middle range and move outward.
                currentIndex = ranges.Length / 2;
                currentRange = ranges[currentIndex];

                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// True when the selected code page can NOT encode the character (its callers, CharStreamWriter and TextEncodingWriter,
    /// escape the character then; the name says the opposite). Walks outward from the last range used, so runs of nearby
    /// characters take few steps.
    /// </summary>
    public bool CanEncodeChar(char ch)
    {
        int index;

        if (ranges == null)
        {
            return false;
        }

        if (ch > currentRange.Last)
        {
            index = currentIndex;

            do
            {
                index++;

                // A character beyond the last range lies outside every table and counts as
                // not encodable.
                if (index >= ranges.Length)
                {
                    return true;
                }
            }
            while (ch > ranges[index].Last);

            // A character in the gap between two ranges is not encodable.
            if (ch < ranges[index].First)
            {
                return true;
            }

            // A character equal to the range start is encodable.
            if (ch == ranges[index].First)
            {
                return false;
            }

            currentIndex = index;
            currentRange = ranges[index];
        }
        else if (ch < currentRange.First)
        {
            index = currentIndex;

            do
            {
                index--;

                if (index < 0)
                {
                    return true;
                }
            }
            while (ch < ranges[index].First);

            if (ch > ranges[index].Last)
            {
                return true;
            }

            if (ch == ranges[index].First)
            {
                return false;
            }

            currentIndex = index;
            currentRange = ranges[index];
        }

        // A range whose table offset is 65535 has no bitmask; every character in it is encodable.
        if (currentRange.MaskOffset == 65535)
        {
            return false;
        }

        // Offset plus distance from the range start picks the mask entry; a zero bit under Mask
        // means not encodable.
        return (EncodingTable.Masks[currentRange.MaskOffset + (ch - currentRange.First)] & currentRange.Mask) == 0;
    }

    public RangeLookup()
    {
    }
}
