/*
 * Lets a FrameworkElement host arbitrary WPF Visual objects. Creating the VisualCollection with
 * this element as parent links each added visual into the visual tree. The two overrides let WPF
 * enumerate the children.
 */
using System;
using System.Windows;
using System.Windows.Media;

internal class VisualHost : FrameworkElement
{
    private readonly VisualCollection visuals;
    public VisualHost()
    {
        this.visuals = new VisualCollection(this);
    }
    public void AddVisual(Visual A_0)
    {
        try
        {
            this.visuals.Add(A_0);
        }
        catch (Exception)
        {
            // Rethrows unchanged and keeps the original stack trace.
            throw;
        }
    }
    /// <summary>
    /// A_0 ranges from 0 to VisualChildrenCount - 1.
    /// </summary>
    protected override Visual GetVisualChild(int A_0)
    {
        return this.visuals[A_0];
    }
    protected override int VisualChildrenCount
    {
        get
        {
            return this.visuals.Count;
        }
    }
}
