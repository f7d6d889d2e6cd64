/// <summary>
/// Holds up to three pending entries, each a tag code with a string value, and serves them through
/// the WriterBase part accessors. Names and command codes come from EntityTable by each slot's
/// code, values are read back in chunks, and writes go to the HtmlWriter's output. PushEntry fills
/// slots in order, FlushPending or WriteEntry emits them, and WriteEntry or Reset sets the count
/// back to zero so slots are refilled from index zero.
/// </summary>
internal class MarkupWriter : WriterBase {
    internal struct PartSlot {
        internal TagCode Code;
        internal string Value;
        internal int Position;
    }

    /// <summary>
    /// Built once in the static constructor and shared by all instances.
    /// </summary>
    private static AttributePart completeAttributePart;
    private static TagPart nameWithAttributesPart;
    private static TagPart namePart;

    private PartSlot[] slots;
    private int count;
    private HtmlWriter writer;

    internal MarkupWriter(HtmlWriter A_0)
    {
        // There are three slots, so at most three entries can be pushed before WriteEntry or Reset
        // clears the count.
        slots = new MarkupWriter.PartSlot[3];
        writer = A_0;
    }

    internal void PushEntry(TagCode A_0, string A_1)
    {
        slots[count].Code = A_0;
        slots[count].Value = A_1;
        // Position restarts at zero so ReadChars reads a reused slot's new value from its first
        // character.
        slots[count].Position = 0;
        count++;
    }

    internal override CommandCode GetPartInfo(int A_0) {
        return EntityTable.oxu[(int)slots[A_0].Code].ozc;
    }

    internal override string GetPartName(int A_0) {
        return EntityTable.oxu[(int)slots[A_0].Code].oyz;
    }

    internal override AttributePart GetAttributePart(int A_0) {
        // The same shared part is returned for every index.
        return completeAttributePart;
    }

    internal override string GetPartValue(int A_0) {
        return slots[A_0].Value;
    }

    internal override string GetCurrentPartName() {
        return EntityTable.oxu[(int)hib()].oyz;
    }

    internal void FlushPending(bool A_0) {
        // With no pushed entries the tag is reported as a bare name, otherwise as a name with
        // attributes.
        this.hhn(A_0, count, (count != 0) ? nameWithAttributesPart : namePart);
    }

    internal void WriteEntry(bool A_0, TagCode A_1, bool A_2)
    {
        this.hhn(A_0, A_1, A_2);
        count = 0;
    }

    internal override int ReadChars(int A_0, char[] A_1, int A_2, int A_3) {
        // Takes at most A_3 characters of what remains. For value "abcde" and A_3 of 3, the first
        // call copies "abc" and returns 3, the next copies "de" and returns 2, and later calls
        // return 0.
        int num = System.Math.Min(A_3, slots[A_0].Value.Length - slots[A_0].Position);
        if (num != 0) {
            slots[A_0].Value.CopyTo(slots[A_0].Position, A_1, A_2, num);
            slots[A_0].Position += num;
        }
        return num;
    }

    internal void Reset() {
        count = 0;
    }

    internal override void WriteCurrent(int A_0, bool A_1, bool A_2)
    {
        if (A_1) {
            writer.output.__n4e07408562bedb8b60ce05c1(slots[A_0].Code);
        }
        if (A_2) {
            writer.output.__n7902699be42c8a8e46fbbb45(slots[A_0].Value);
        }
    }

    internal override void WriteAll(bool A_0) {
        writer.output.__n5feceb66ffc86f38d952786c(hib(), (string)null, hhy(), false, false);
        if (A_0) {
            for (int num = 0; num < count; num++) {
                this.hhn(num, true, true);
            }
        }
    }

    static MarkupWriter() {
        completeAttributePart = new AttributePart(HtmlToken.AttrPartMajor.Complete, HtmlToken.AttrPartMinor.CompleteNameWithCompleteValue);
        nameWithAttributesPart = new TagPart(HtmlToken.TagPartMajor.Complete, HtmlToken.TagPartMinor.CompleteNameWithAttributes);
        namePart = new TagPart(HtmlToken.TagPartMajor.Complete, HtmlToken.TagPartMinor.CompleteName);
    }
}
