/// <summary>
/// Represents a group shape in a document: the constructor sets the shape kind to Group, the type
/// reports the ShapeGroup object type, and its edit mode is kept as a stored property.
/// </summary>
internal class GroupShape : ShapeParagraph
{
    public GroupShape(WelriTec.Document document) : base((WelriTec.Interface.IDocument)document)
    {
        SetShapeKind(WelriTec.Fields.Shape.ShapeType.Group);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override WelriTec.Documents.DocumentObjectType GetObjectType()
    {
        return WelriTec.Documents.DocumentObjectType.ShapeGroup;
    }

    protected override void CreateLayoutInfo()
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal WelriTec.EditAs GetEditMode()
    {
        // Reads the same property key that SetEditMode writes.
        return (WelriTec.EditAs)GetPropertyOrDefault(1280);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetEditMode(WelriTec.EditAs editAs)
    {
        SetProperty(1280, editAs);
    }
}
