/*
 * Makes a shape element act as a group: the constructor sets the Group shape type, the object type
 * reports ShapeGroup, and the edit mode is read and written through one shape property key.
 */
using WelriTec;
using WelriTec.Documents;
using System.Runtime.CompilerServices;

internal class IGroupShape : ShapeElement
{
    public IGroupShape(WelriTec.Document document) : 
        base(document)
    {
        base.SetShapeType(WelriTec.Fields.Shape.ShapeType.Group);
    }

    [SpecialName]
    public override DocumentObjectType DocumentObjectType => DocumentObjectType.ShapeGroup;

    protected override void CreateLayoutInfo()
    {
    }

    [SpecialName]
    internal EditAs GetEditMode() => 
        (EditAs)this.GetShapeProperty(0x500);

    [SpecialName]
    internal void SetEditMode(EditAs mode)
    {
        this.SetShapeProperty(0x500, mode);
    }
}
