/// <summary>
/// Untyped enumerable collection whose Add, Contains and Remove each return a bool.
/// </summary>
internal interface IObjectCollection : System.Collections.IEnumerable {
    bool Add(object item);
    bool Contains(object item);
    bool Remove(object item);
}
