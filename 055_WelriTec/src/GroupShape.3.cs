/*
 * Models a shape paragraph of type Group: the constructor sets its shape type to Group, it reports
 * ShapeGroup, creates no layout info, and keeps its EditAs mode under key 1280.
 */
using WelriTec;
using WelriTec.Documents;

internal class GroupShape : ShapeParagraph
{
    public GroupShape(WelriTec.Document doc)
        : base(doc)
    {
        this.ShapeType = WelriTec.Fields.Shape.ShapeType.Group;
    }

    #region Properties

    public override DocumentObjectType GetObjectType()
    {
        return DocumentObjectType.ShapeGroup;
    }

    #endregion


    protected override void CreateLayoutInfo()
    {
        return;
    }

    internal EditAs GetEditAs()
    {
        return (EditAs)GetValue(1280);
    }

    internal void SetEditAs(EditAs value)
    {
        SetValue(1280, value);
    }
}
