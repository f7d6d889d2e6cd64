/*
 * Element of fixed size: GetSize ignores the resolver and returns the constructor's size. Target
 * exposes a cell list created with FormatFlags.None, and Render and Layout do nothing.
 */
using System.Drawing;

internal class SizedElement : Document2
{
	private SizeF size;

	private CellRunList cells;

	public SizedElement(SizeF size)
	{
		cells = new CellRunList(FormatFlags.None);
		this.size = size;
	}

	public SizeF GetSize(FontResolver resolver)
	{
		return size;
	}

	public CellBoxMetrics Target
	{
		get
		{
			return cells;
		}
	}

	public void Render(FontResolver resolver, LayoutItem item)
	{
	}

	public void Layout(FontResolver resolver, LayoutItem item)
	{
	}
}
