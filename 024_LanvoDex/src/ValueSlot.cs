/// <summary>
/// Holds an arbitrary object in Value, and Accept passes the visitor on to base.hwg only when the
/// visitor's own call on this slot returns true.
/// </summary>
internal class ValueSlot : SlotBase
{
    public object Value
    {
        get { return xpy; }
        set { xpy = value; }
    }

    public override void Accept(IVisitor A_0)
    {
        // A false result here skips base.hwg completely, so nothing further happens for this slot.
        if (A_0.__n9400f1b21cb527d7fa3d3eab(this))
        {
            base.hwg(A_0);
        }
    }
}
