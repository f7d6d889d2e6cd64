using System.Windows;
using System.Windows.Media;

internal class VisualHost : FrameworkElement
{
    private readonly VisualCollection visuals;

    #region Constructors

    public VisualHost()
    {
        // Passing this as parent makes added visuals children of this element.
        visuals = new VisualCollection(this);
    }

    #endregion

    #region Methods

    public void AddVisual(Visual visual)
    {
        // Any exception from Add is passed to the caller, such as one for a visual that already has
        // a parent.
        try
        {
            visuals.Add(visual);
        }
        catch
        {
            throw;
        }
    }

    /// <summary>
    /// WPF renders and hit-tests children through these two overrides, so they must read the same
    /// collection.
    /// </summary>
    protected override Visual GetVisualChild(int index)
    {
        return visuals[index];
    }

    protected override int VisualChildrenCount
    {
        get
        {
            return visuals.Count;
        }
    }

    #endregion
}
