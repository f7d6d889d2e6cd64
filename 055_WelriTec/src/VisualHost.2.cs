/*
 * Hosts arbitrary Visual objects inside a FrameworkElement. AddVisual appends to a
 * VisualCollection parented to this element, and the two overrides let WPF enumerate those
 * children for rendering and hit testing.
 */
using System.Windows;
using System.Windows.Media;

internal class VisualHost : FrameworkElement
{
	private readonly VisualCollection visuals;

	public VisualHost()
	{
		// Passing this as parent makes each added visual a visual child of this element.
		visuals = new VisualCollection(this);
	}

	public void AddVisual(Visual visual)
	{
		try
		{
			visuals.Add(visual);
		}
		catch
		{
			// Rethrows unchanged, so exceptions from Add reach the caller with their original
			// stack.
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
