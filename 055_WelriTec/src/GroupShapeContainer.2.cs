/// <summary>
/// MsofbtSpgrContainer record.
/// </summary>
internal class GroupShapeContainer : EscherContainer
{
    /// <summary>
    /// Only the first child is examined; if it is not a ShapeContainerRecord, the result is null
    /// even when a later child is one.
    /// </summary>
    internal ShapeRecord Shape
    {
        get
        {
            ShapeContainerRecord container = GetChildRecords()[0] as ShapeContainerRecord;
            if (container != null)
            {
                return container.GetShapeRecord();
            }
            return null;
        }
    }

    internal GroupShapeContainer(WelriTec.Document document)
        : base(WelriTec.Core.Escher.MSOFBT.msofbtSpgrContainer, document)
    {
    }
}
