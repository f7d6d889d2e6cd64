using System.Drawing;
using Spire.Layouting;

/// <summary>Represents a layout setting to control child's size.</summary>
internal class FixedSizeBox : IMeasurable
{
	// Fields
	private SizeF size;
	private ChildrenLayoutConfig childrenConfig;

	// Properties
	/// <summary>Layout setting for the child views.</summary>
	public LayoutConfig Children
	{
		get
		{
			return this.childrenConfig;
		}
	}

	LayoutConfig IRenderSurface.Parent()
	{
		return this.Children;
	}

	// Methods
	/// <summary>Initialize the instance with a fixed size.</summary>
	/// <param name="size">size for the target view.</param>
	public FixedSizeBox(SizeF size)
	{
		this.childrenConfig = new ChildrenLayoutConfig(ChildrenLayoutDirection.Horizontal);
		this.size = size;
	}

	/// <summary>getting the size for the specified target view.</summary>
	/// <param name="parent">the parent view in which this layout performs.</param>
	/// <returns>the size of the child view.</returns>
	public SizeF GetSize(LayoutView parent)
	{
		return this.size;
	}

	/// <summary>Performs the layout on the specified view.</summary>
	/// <param name="view">the target view to layout.</param>
	/// <param name="provider">the metric provider to get the size.</param>
	public void MeasureChildren(LayoutView view, LayoutElement provider)
	{
	}

	/// <summary>Performs the intermediate layout of <paramref name="view" />.</summary>
	/// <param name="view">the target view to layout.</param>
	/// <param name="provider">the metric provider to get the size.</param>
	public void ArrangeChildren(LayoutView view, LayoutElement provider)
	{
	}
}
