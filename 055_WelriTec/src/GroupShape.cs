/*
 * A group shape: construction sets its shape type to Group, it reports itself as a shape group,
 * and it keeps its EditAs setting in the property table under key 1280.
 */
using WelriTec;
using WelriTec.Documents;

class GroupShape : ShapeBase
{
    private const int EditAsPropertyKey = 1280;

    #region Constructor
    public GroupShape(Document doc) : base(doc)
    {
        SetShapeType(WelriTec.Fields.Shape.ShapeType.Group);
    }
    #endregion

    #region Properties
    public override DocumentObjectType GetObjectType()
    {
        return DocumentObjectType.ShapeGroup;
    }

    internal EditAs GetEditAs()
    {
        return (EditAs)GetPropertyValue(EditAsPropertyKey);
    }

    internal void SetEditAs(EditAs value)
    {
        SetPropertyValue(EditAsPropertyKey, value);
    }
    #endregion

    #region Override Members
    /// <summary>
    /// Left empty, so a group builds no layout information here.
    /// </summary>
    protected override void CreateLayoutInfo()
    {
        return;
    }
    #endregion
}
