/// <summary>
/// Empty base class with only a public parameterless constructor.
/// </summary>
internal class ModelBase
{
    public ModelBase()
    {
    }
}
