internal class KeyEntry
{
private ContextHandles handles;
private KeyHandle key;
private EntryKind kind;
[System.Runtime.CompilerServices.SpecialName]
public ContextHandles Handles(

)
{
    return handles;
}

[System.Runtime.CompilerServices.SpecialName]
public KeyHandle Key(

)
{
    return key;
}

[System.Runtime.CompilerServices.SpecialName]
public EntryKind Kind(

)
{
    return kind;
}

public KeyEntry(EntryKind kind, ContextHandles handles, KeyHandle key)
{
    this.handles = handles;
    this.key = key;
    this.kind = kind;
}

}
