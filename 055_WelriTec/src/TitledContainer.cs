/// <summary>
/// Extends ChildContainer with a settable title and float ratio, stored as given, so title starts
/// null and ratio zero; one constructor passes a layout direction to the base, the other calls the
/// base parameterless constructor.
/// </summary>
internal class TitledContainer : ChildContainer
{
    private string title;

    private float ratio;

    internal float Ratio
    {
        get
        {
            return ratio;
        }
        set
        {
            ratio = value;
        }
    }

    internal string Title
    {
        get
        {
            return title;
        }
        set
        {
            title = value;
        }
    }

    public TitledContainer(Spire.Layouting.ChildrenLayoutDirection direction)
        : base(direction)
    {

    }

    public TitledContainer()
    {

    }
}
