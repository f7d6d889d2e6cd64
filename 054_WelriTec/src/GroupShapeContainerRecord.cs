/*
 * Wraps a shape group container and exposes its root shape, which is the record of the first child
 * when that child is a ShapeContainer, and null otherwise.
 */
using WelriTec;
using WelriTec.Core.Escher;

internal class GroupShapeContainerRecord : ShapeGroup2
{
    internal ShapeRecord RootShape
    {
        get
        {
            ShapeContainer container = Shapes[0] as ShapeContainer;
            if (container != null)
            {
                return container.GetShapeRecord();
            }
            return null;
        }
    }

    internal GroupShapeContainerRecord(Document document)
        : base(MSOFBT.msofbtSpgrContainer, document)
    {

    }
}
