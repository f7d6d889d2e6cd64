/// <summary>
/// Combines the paths of all child elements, walked depth-first, into one cached GraphicsPath,
/// applying each element's matrices first, and returns a new Region built from that path on each
/// call to BuildClipRegion.
/// </summary>
internal class ClipPathBuilder : DrawingElement
{
	private System.Drawing.Drawing2D.GraphicsPath clipPath;
	private LanvoDex.General.Paper.Svg.Rendering.SvgClipRule clipRule;
	private bool needsRebuild = true;
	private System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
	private void AddElementPath(DrawingElement element, System.Drawing.Drawing2D.GraphicsPath target)
	{
		if (element == null)
		{
			return;
		}
		if (element.itn() != null)
		{
			// Each element overwrites the target's fill mode, so the combined path ends up with
			// the rule of the last element that has a path; NonZero maps to Winding, any other
			// rule to Alternate.
			target.FillMode = element.GetClipRule() == LanvoDex.General.Paper.Svg.Rendering.SvgClipRule.NonZero
				? System.Drawing.Drawing2D.FillMode.Winding
				: System.Drawing.Drawing2D.FillMode.Alternate;
			System.Drawing.Drawing2D.GraphicsPath elementPath = element.itn();
			if (element.itk != null)
			{
				foreach (System.Collections.DictionaryEntry entry in element.itk)
				{
					// Each matrix transforms the path in place, in the dictionary's enumeration
					// order, before the path is appended.
					elementPath.Transform((System.Drawing.Drawing2D.Matrix)entry.Value);
				}
			}
			target.AddPath(elementPath, false);
		}
		foreach (DrawingElement child in element.iss)
		{
			AddElementPath(child, target);
		}
	}
	public System.Drawing.Region BuildClipRegion(DrawingElement A_0)
	{
		if (clipPath == null || needsRebuild)
		{
			clipPath = new System.Drawing.Drawing2D.GraphicsPath();
			foreach (DrawingElement child in iss)
			{
				AddElementPath(child, clipPath);
			}
			needsRebuild = false;
		}
		return new System.Drawing.Region(clipPath);
	}
	public override LanvoDex.General.Paper.Svg.Rendering.SvgClipRule GetClipRule()
	{
		return clipRule;
	}
	public override System.Drawing.Drawing2D.GraphicsPath GetPath()
	{
		return path;
	}
}
