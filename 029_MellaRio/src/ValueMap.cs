/// <summary>
/// Keeps one value per ContentKind. SetValue removes an existing key before adding, so it
/// overwrites instead of throwing, and GetValue returns null for an absent kind.
/// </summary>
internal class ValueMap
{
    internal System.Collections.Hashtable Values = new System.Collections.Hashtable();

    internal void SetValue(ContentKind A_0, object A_1)
    {
        if (this.Values.ContainsKey(A_0))
        {
            this.Values.Remove(A_0);
        }
        this.Values.Add(A_0, A_1);
    }

    internal object GetValue(ContentKind A_0)
    {
        return this.Values[A_0];
    }
}
