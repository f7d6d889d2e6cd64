/// <summary>
/// Extends a list of integer keys with the values a hashtable maps them to, skipping keys that have
/// no entry.
/// </summary>
internal abstract class KeyedSerializer : SerializerBase {
    private readonly System.Collections.Hashtable map;
    protected KeyedSerializer(System.Collections.Hashtable map) {
        this.map = map;
    }
    internal override void AppendMapped(System.Collections.ArrayList items) {
        System.Collections.ArrayList mapped = new System.Collections.ArrayList();
        foreach (int key in items) {
            if (map.ContainsKey(key)) {
                mapped.Add(map[key]);
            }
        }
        // Values are appended after the scan because adding to an ArrayList during its own foreach
        // throws.
        foreach (int value in mapped) {
            items.Add(value);
        }
    }
}
