/// <summary>
/// Stores one ParentNode reference, read and replaced through GetParent and SetParent.
/// </summary>
internal abstract class ParentedObject
{
    private ParentNode parent;

    protected ParentedObject()
    {
    }

    #region Properties

    public ParentNode GetParent()
    {
        return parent;
    }

    public void SetParent(ParentNode value)
    {
        parent = value;
    }

    #endregion
}
