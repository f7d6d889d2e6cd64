// Rest of PropertySet2 (src/PropertySet2.cs): the names under which the shape classes and record readers reach the
// table's accessors (axqi/axqh are one name each for several of them, told apart by their arguments).
internal partial class PropertySet2
{
    internal void axqi(ushort id, PropertyKind kind, object value) => Set(id, kind, value);

    internal void SetValue(ushort id, PropertyKind kind, object value) => Set(id, kind, value);

    internal string axqi(ushort id) => GetString(id);

    internal bool axqi(ushort id, int bit, bool defaultValue) => GetBool(id, bit, defaultValue);

    internal float axqi(ushort id, float defaultValue) => GetFloat(id, defaultValue);

    internal int axqh(ushort id, int defaultValue) => GetInt(id, defaultValue);

    internal int GetInt32(ushort id, int defaultValue) => GetInt(id, defaultValue);

    internal void axqh(ushort id, int bit, bool value) => SetBool(id, bit, value);

    internal void axqh(ushort id, float value) => SetFloat(id, value);

    internal PropertyRecord3 axqm(ushort id) => GetEntry(id);

    internal Hyperlink axqh() => Name();

    internal void axqg(ushort id) => Remove(id);

    internal void axqg() => Clear();
}
