/// <summary>
/// A series container that is never interactive, built with a RangeSlot and a FixedSlot, each given
/// FirstValue and SecondValue.
/// </summary>
internal class SeriesContainer : SeriesContainerBase
{
    public SeriesContainer(SeriesOwner owner, int index) : base(owner, index)
    {
    }
    protected override SeriesSlot[] CreateSlots()
    {
        return new SeriesSlot[] { new RangeSlot(3, 10, FirstValue, SecondValue), new FixedSlot(3, 1, FirstValue, SecondValue) };
    }

    public override bool IsInteractive => 
        false;
}
