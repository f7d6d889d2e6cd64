/// <summary>
/// Keeps AxisGroup values by integer key; a key whose lookup yields null gets a new, unstored
/// AxisGroup.
/// </summary>
internal class BandFormats
{
    internal void SetValue(int A_0, AxisGroup A_1)
    {
        this.items.SetItem(A_0, A_1);
    }

    internal AxisGroup GetValue(int A_0)
    {
        AxisGroup axisGroup = (AxisGroup)this.items.GetItem(A_0);
        if (axisGroup == null)
        {
            return new AxisGroup();
        }
        return axisGroup;
    }

    private readonly AttributeMap items = new AttributeMap();
}
