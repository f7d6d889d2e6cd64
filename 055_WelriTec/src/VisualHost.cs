/*
 * Lets plain WPF Visual objects join the element tree: visuals go into a VisualCollection owned by
 * this element, and both overrides expose it for rendering and hit testing.
 */
using System.Windows;
using System.Windows.Media;

class VisualHost : FrameworkElement {
	private readonly VisualCollection _children;
	public VisualHost() {
		_children = new VisualCollection(this);
	}
	public void AddVisual(Visual visual) {
        try
        {
            _children.Add(visual);
        }
        catch
        {
            throw;
        }
	}
	protected override Visual GetVisualChild(int index) {
		return _children[index];
	}
	protected override int VisualChildrenCount {
		get { return _children.Count; }
	}
}
