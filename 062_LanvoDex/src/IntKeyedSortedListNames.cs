// 024's names of the int-keyed sorted list (024 AttributeList = 015 IntKeyedSortedList, alias in RenamedTypes.Front.cs).
// Lined up by the twins: 024 CidFont / 015 StyledFont (altu(0, 0) = Add(0, 0); altq = Count, alto(i) = GetKeyAt(i),
// altx(i) = GetValueAt(i); altt(k, v) = 015's other setter ahnt, the key's value set or replaced: the reverse glyph -> code
// map, where several codes can share a glyph) and 024 GlyphLoader / 062 GlyphLoader (alts(k) = GetValueByKey(k), the value
// or null).
internal static class IntKeyedSortedListNames
{
    internal static int altq(this IntKeyedSortedList list)
    {
        return list.Count;
    }

    internal static int alto(this IntKeyedSortedList list, int index)
    {
        return list.GetKeyAt(index);
    }

    internal static object altx(this IntKeyedSortedList list, int index)
    {
        return list.GetValueAt(index);
    }

    internal static object alts(this IntKeyedSortedList list, int key)
    {
        return list[key];
    }

    internal static void altu(this IntKeyedSortedList list, int key, object value)
    {
        list.Add(key, value);
    }

    internal static void altt(this IntKeyedSortedList list, int key, object value)
    {
        list[key] = value;
    }

    // 015 EncodedTable.Parse (cmap format 4): the code's glyph set or replaced, as altt.
    internal static void SetValue(this IntKeyedSortedList list, int key, object value)
    {
        list[key] = value;
    }

    // 062 PostTable.cs (PostScriptTable).RemapGlyphNames (= 024 StringTable.Remap: alto(i)/altx(i)): the i-th old glyph id and its new id.
    internal static int GetSourceGlyph(this IntKeyedSortedList list, int index)
    {
        return list.GetKeyAt(index);
    }

    internal static object GetTargetGlyph(this IntKeyedSortedList list, int index)
    {
        return list.GetValueAt(index);
    }
}
