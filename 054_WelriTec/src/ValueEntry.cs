/// <summary>
/// Holds one string as a serializable entry: the string constructor gives the base
/// StringReader.acvd of the value as its length, and the two overrides read or write it through
/// StringReader.
/// </summary>
internal class ValueEntry : SerializableEntry
{
    /// <summary>
    /// Value stays null until the reader overload runs.
    /// </summary>
    internal ValueEntry(int id, int length) :
        base(id, length)
    {
    }

    internal ValueEntry(int id, string value) :
        base(id, StringReader.acvd(value))
    {
this.value = value;
    }

    internal override void __n5feceb66ffc86f38d952786c(System.IO.BinaryReader reader)
    {
this.value = StringReader.acvb(reader, this.izi());
        return;
    }

    internal override void __n5feceb66ffc86f38d952786c(System.IO.BinaryWriter writer)
    {
StringReader.acvc(this.value, writer);
        return;
    }

    private string value;
    internal string Value
    {
        get
        {
            return this.value;
        }
    }
}
