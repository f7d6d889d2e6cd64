/*
 * Chooses the path entry type for a path. When the path has a pen and extrusion is off,
 * NeedsConversion selects PathConverter and a non-solid dash style selects DashedStrokeNode. Every
 * other path gets DefaultRenderNode.
 */
#region Using

using WelriTec.Fields;

using System.Drawing.Drawing2D;

#endregion

internal class PathElementFactory
{
	internal PathEntry CreateNode(spr䟞 path, PathElementFactoryContext context)
	{
		if (path.ᜀ() != null && !context.IsExtrusionOn())
		{
			if (NeedsConversion(path))
			{
				return new PathConverter(path, context);
			}
			if (path.ᜀ().ᜊ() != DashStyle.Solid)
			{
				return new DashedStrokeNode(path, context);
			}
		}
		return new DefaultRenderNode(path, context);
	}

	private bool NeedsConversion(spr䟞 path)
	{
		if (path.ᜀ() != null)
		{
			if (path.ᜀ().ᜀ() == PenAlignment.Inset || path.ᜀ().ᜌ() == null || path.ᜀ().ᜌ().Length == 0 || path.ᜀ().ᜌ() == new float[0] || (path.ᜀ().ᜌ().Length == 2 && path.ᜀ().ᜌ()[0] == 0f && path.ᜀ().ᜌ()[1] == 1f))
			{
				return false;
			}
			// Round-capped dots skip conversion, so they reach DashedStrokeNode, whose applier
			// turns them into CreateDot shapes.
			if (path.ᜀ().ᜊ() == DashStyle.Dot && path.ᜀ().ᜉ() == DashCap.Round)
			{
				return false;
			}
			return true;
		}
		return false;
	}
}
