/// <summary>
/// Represents an Escher group-shape container tied to a document. Shape reads the first child
/// record and returns that record's shape when it is a ShapeRecord2, otherwise null.
/// </summary>
internal class GroupShapeContainer : EscherContainer
{
    internal EscherShape Shape
    {
        get
        {
            ShapeRecord2 record = GetChildRecords()[0] as ShapeRecord2;
            if (record != null)
            {
                return record.GetShape();
            }
            return null;
        }
    }

    internal GroupShapeContainer(WelriTec.Document document)
        : base(WelriTec.Core.Escher.MSOFBT.msofbtSpgrContainer, document)
    {
    }
}
