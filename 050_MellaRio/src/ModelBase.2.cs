/// <summary>
/// Empty base class with only a public parameterless constructor; HeaderFooterItem derives from it.
/// </summary>
internal class ModelBase
{
    public ModelBase()
    {
    }
}
