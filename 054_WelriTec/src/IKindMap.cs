/// <summary>
/// Two-way mapping between an int index and a spr㔁 kind value.
/// </summary>
internal interface IKindMap
{
    spr㔁 GetKind(int index);

    int GetKindIndex(spr㔁 kind);
}
