// Written from its callers: the identifier and name accessors of a property-set entry (MS-OLEPS property
// identifier and its dictionary name) that PropertyEntry.cs's own vector test, comparer and writer (GetId, SetId) and
// the section reader and writer PropertySet.cs call; the fields behind IPropertyData.Id and IPropertyData.Name.
internal partial class PropertyEntry
{
    public int GetId()
    {
        return this.id;
    }

    public void SetId(int value)
    {
        this.id = value;
    }

    public string GetName()
    {
        return this.name;
    }
}
