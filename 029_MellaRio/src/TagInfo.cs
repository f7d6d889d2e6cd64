internal class TagInfo
{
    internal int Id;
    internal string name;
    internal object value;

    internal TagInfo(int A_0, string A_1, object A_2)
    {
        this.Id = A_0;
        this.name = A_1;
        this.value = A_2;
    }

    /// <summary>
    /// True only for a non-null, non-empty name. A name of spaces still counts as having a name.
    /// </summary>
    internal bool HasName()
    {
        if (this.name != null)
        {
            return this.name != "";
        }
        return false;
    }
}
