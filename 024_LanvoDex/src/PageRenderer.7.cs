/*
 * Wraps one DrawingSurface that is created along with the renderer. It reports that surface as its
 * only child, reports no properties, and passes Draw on to the surface.
 */
using LanvoDex.Actions;

internal class PageRenderer : ContentElement2
{
	private DrawingSurface surface = new DrawingSurface();

	public DrawingSurface Surface
	{
		get
		{
			return surface;
		}
	}

	public ActionEntry2[] GetProperties()
	{
		return new ActionEntry2[0];
	}

	public ActionEntry[] GetChildren()
	{
		System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
		// The child's name comes from PdfNamedAction.b, and the entry holds the same instance that
		// the Surface property returns.
		arrayList.Add(new ActionEntry(PdfNamedAction.b("", 3), surface));
		return (ActionEntry[])arrayList.ToArray(typeof(ActionEntry));
	}

	public void Draw(RenderContext2 context, RenderOptions2 options)
	{
		surface.arzm(context, options);
	}
}
