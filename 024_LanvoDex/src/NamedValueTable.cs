/// <summary>
/// Maps names to strings, and Set overwrites an existing name instead of failing. The empty-string
/// key is the default entry read by HasDefault and DefaultValue, and the indexer and DefaultValue
/// throw KeyNotFoundException when their key is absent.
/// </summary>
internal class NamedValueTable {
  public void Set(string name, string value) {
    if (values.ContainsKey(name)) {
      values[name] = value;
    } else {
      values.Add(name, value);
    }
  }

  public bool ContainsKey(string name) {
    return values.ContainsKey(name);
  }
  [System.Runtime.CompilerServices.IndexerName("Item")]
  public string this[string name] {
    get {
      return values[name];
    }
  }

  public bool HasDefault {
    get {
      return values.ContainsKey(string.Empty);
    }
  }

  public string DefaultValue {
    get {
      return values[string.Empty];
    }
  }

  private System.Collections.Generic.Dictionary<string, string> values = new System.Collections.Generic.Dictionary<string, string>();
}
