/// <summary>
/// Sorts shapes by ascending ZOrder and breaks ties by ascending Id; both arguments must be
/// ShapeBase, or the casts throw.
/// </summary>
internal class ShapeZOrderComparer : System.Collections.IComparer
{
    public int Compare(object x, object y)
    {
        WelriTec.Fields.Shape.ShapeBase first = (WelriTec.Fields.Shape.ShapeBase)x;
        WelriTec.Fields.Shape.ShapeBase second = (WelriTec.Fields.Shape.ShapeBase)y;
        long zOrder = first.ZOrder;
        int result = zOrder.CompareTo(second.ZOrder);
        if (result != 0)
        {
            return result;
        }
        int id = first.Id;
        result = id.CompareTo(second.Id);
        return result;
    }
}
