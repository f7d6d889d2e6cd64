/// <summary>
/// Holds an integer id, a name and a value. HasName treats both a null name and an empty name as no
/// name.
/// </summary>
internal class TagInfo
{
    internal int Id;
    internal string Name;
    internal object Value;

    internal TagInfo(int A_0, string A_1, object A_2)
    {
        this.Id = A_0;
        this.Name = A_1;
        this.Value = A_2;
    }

    internal bool HasName()
    {
        if (this.Name != null)
        {
            return this.Name != "";
        }
        return false;
    }
}
