internal partial class EntryFactory : BaseEntries
{
    public EntryList2 GetEntries()
    {
        return this.aezv;
    }

    public void SetEntries(EntryList2 entries)
    {
        this.aezv = entries;
    }

    /// <summary>
    /// Each new entry is a LabelPart whose target starts as a new OffsetVector rather than null.
    /// </summary>
    protected override Element2 CreateEntry()
    {
        LabelPart label = new LabelPart();
        label.SetTarget(new OffsetVector());
        return label;
    }

    public EntryFactory()
    {
    }
}
