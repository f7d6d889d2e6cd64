/*
 * Hosts WPF Visual objects inside a FrameworkElement. AddVisual appends to a VisualCollection, and
 * the two overrides report that collection's count and items, so WPF treats them as this element's
 * children.
 */
using System.Windows;
using System.Windows.Media;

internal class VisualHost : FrameworkElement
{
    private readonly VisualCollection visuals;

    #region 构造方法

    public VisualHost()
    {
        // Passing this as the parent ties added visuals to this element.
        visuals = new VisualCollection(this);
    }

    #endregion

    #region 公开方法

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

    #endregion

    #region 受保护的方法

    protected override Visual GetVisualChild(int index)
    {
        return visuals[index];
    }

    #endregion

    #region 受保护的属性

    protected override int VisualChildrenCount
    {
        get
        {
            return visuals.Count;
        }
    }

    #endregion
}
