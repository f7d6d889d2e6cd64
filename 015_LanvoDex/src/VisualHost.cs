using System.Windows;
using System.Windows.Media;

/// <summary>
/// An element that hosts a collection of visuals
/// </summary>
internal class VisualHost : FrameworkElement
{
    //the hosted visuals
    private readonly VisualCollection visuals;

    public VisualHost()
    {
        visuals = new VisualCollection(this);
    }

    /// <summary>
    /// add a visual to the host
    /// </summary>
    public void AddVisual(Visual visual)
    {
        try
        {
            visuals.Add(visual);
        }
        catch
        {
            throw;
        }
    }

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
}
