/*
 * Builds shadow parameters from a shape once, in the constructor, and forwards every BuildNodes
 * call to the same ShadowNodeBuilder.
 */
#region Using

using WelriTec.Fields;
using System.Collections;

#endregion

internal class PathExtractor
{
	private readonly ShadowNodeBuilder builder;

	internal PathExtractor(ShapeObject shape)
	{
		ShapeShadowParameters source = new ShapeShadowParameters(shape);
		builder = new ShadowNodeBuilder(source);
	}

	internal ArrayList BuildNodes(spr䟎 path, bool enabled)
	{
		return builder.method_0(path, enabled);
	}
}
