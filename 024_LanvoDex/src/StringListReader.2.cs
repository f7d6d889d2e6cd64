/// <summary>
/// Returns the owner list's strings one per call in cyclic order, ignoring the index argument, and
/// yields an empty string when the list is empty.
/// </summary>
internal class StringListReader : StringListBase
{
    private int m_index;

    public StringListReader(StringListOwner owner)
        : base(owner)
    {
    }

    public override string __n5feceb66ffc86f38d952786c(int index)
    {
        if (this.rgv().wyq().Count == 0)
        {
            return string.Empty;
        }

        string value = this.rgv().wyq()[m_index];
        m_index++;
        if (m_index == this.rgv().wyq().Count)
        {
            m_index = 0;
        }
        return value;
    }
}
