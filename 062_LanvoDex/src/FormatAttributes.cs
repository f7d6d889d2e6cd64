internal partial class FormatAttributes {
    /// <summary>
    /// Keyed by attribute kind. Hashtable.Add throws ArgumentException when the key is already
    /// present, so each attribute can be added only once per instance.
    /// </summary>
    private readonly System.Collections.Hashtable attributes = new System.Collections.Hashtable();
    internal void Add(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum key, object value) {
        attributes.Add(key, value);
    }
    internal bool Contains(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum key) {
        return attributes.ContainsKey(key);
    }
    internal object this[LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum key] {
        get {
            // For an absent key the Hashtable indexer returns null instead of throwing, so call
            // Contains first when null could also be a stored value.
            return attributes[key];
        }
    }
    internal int Count {
        get {
            return attributes.Count;
        }
    }
    internal void Remove(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum key) {
        int a = 10;
        // Hashtable.Remove does nothing for a missing key, but this method throws
        // ArgumentException for an absent attribute.
        if (Contains(key)) {
            attributes.Remove(key);
            return;
        }
        throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.DecryptString("  T      ", a));
    }
}
