/// <summary>
/// Supplies data sources for a name by wrapping each string Guard.GetFiles returns for it in a
/// NameRecord. The recursive flag is passed through to GetFiles.
/// </summary>
internal class NamedResourceSource : FontSourceBase {
    private readonly string name;
    private readonly bool recursive;

    public NamedResourceSource(string name, bool recursive) {
        this.name = name;
        this.recursive = recursive;
    }

    public string Name {
        get { return name; }
    }

    public bool Recursive {
        get { return recursive; }
    }

    internal override DataSourceBase[] GetResources() {
        DataSourceBase[] result;
        try {
            // A name that Guard.Exists rejects yields an empty array, and any exception from the
            // lookup also yields an empty array instead of propagating.
            if (Guard.Exists(name)) {
                System.Collections.ArrayList list = new System.Collections.ArrayList();
                foreach (string file in Guard.GetFiles(name, recursive)) {
                    list.Add(new NameRecord(file));
                }
                result = (DataSourceBase[])list.ToArray(typeof(DataSourceBase));
            } else {
                result = new DataSourceBase[0];
            }
        } catch (System.Exception) {
            result = new DataSourceBase[0];
        }
        return result;
    }
}
