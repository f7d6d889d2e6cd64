/*
 * Combines a tree of clip elements into one GDI+ clip region. The combined path is built by
 * walking the children in hye depth-first and appending each element's path. It is cached until
 * isDirty is set, and each BuildRegion call wraps that cached path in a new Region.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Svg.Rendering;

internal class ClipRegionBuilder : ClipElement
{
    private bool isDirty = true;

    private GraphicsPath clipPath;

    private readonly GraphicsPath path = new GraphicsPath();

    private SvgClipRule clipRule;

    /// <summary>
    /// Applies each Matrix stored in hyw to the element's path before appending it, then recurses
    /// into the element's own hye children. A GraphicsPath holds only one FillMode, so the last
    /// element appended with a path decides the fill rule for the whole result.
    /// </summary>
    private void AppendElementPath(ClipElement element, GraphicsPath target)
	{
		if (element != null && element.hyz() != null)
		{
			target.FillMode = ((element.GetClipRule() == SvgClipRule.NonZero) ? FillMode.Winding : FillMode.Alternate);
			GraphicsPath graphicsPath = element.hyz();
			if (element.hyw != null)
			{
				foreach (DictionaryEntry item in element.hyw)
				{
					graphicsPath.Transform((Matrix)item.Value);
				}
			}
			target.AddPath(graphicsPath, connect: false);
		}
		foreach (ClipElement item2 in element.hye)
		{
			this.AppendElementPath(item2, target);
		}
	}

    public override SvgClipRule GetClipRule()
	{
		return this.clipRule;
	}

    public Region BuildRegion(ClipElement element)
	{
		// Rebuilds only when marked dirty or never built; later calls reuse the cached path.
		if (this.isDirty || this.clipPath == null)
		{
			this.clipPath = new GraphicsPath();
			foreach (ClipElement item in this.hye)
			{
				this.AppendElementPath(item, this.clipPath);
			}
			this.isDirty = false;
		}
		return new Region(this.clipPath);
	}

    public override GraphicsPath GetPath()
	{
		return this.path;
	}
}
