/*
 * Holds one value together with its kind byte, prefix, local name, default value and owning
 * DeclarationOwner. Only the constructor assigns the fields, and the getters just return them.
 */
using System.Runtime.CompilerServices;

internal class ValueEntry
{
    private byte kind;
    private string prefix;
    private string localName;
    private object value;
    private object defaultValue;
    private DeclarationOwner owner;
    /// <summary>
    /// Stores the arguments as given, with no null checks; the object arguments are kept as
    /// references.
    /// </summary>
    internal ValueEntry(byte entryKind, string entryPrefix, string entryLocalName, object entryValue, object entryDefaultValue, DeclarationOwner entryOwner)
    {
        kind = entryKind;
        prefix = entryPrefix;
        localName = entryLocalName;
        value = entryValue;
        defaultValue = entryDefaultValue;
        owner = entryOwner;
    }
    [SpecialName]
    public byte Kind()
    {
        return kind;
    }
    [SpecialName]
    public string Prefix()
    {
        return prefix;
    }
    [SpecialName]
    public string LocalName()
    {
        return localName;
    }
    [SpecialName]
    public object Value()
    {
        return value;
    }
    [SpecialName]
    public object DefaultValue()
    {
        return defaultValue;
    }
    [SpecialName]
    public DeclarationOwner Owner()
    {
        return owner;
    }
}
