/*
 * Path entry that copies the dash style, cap and pattern from the path's pen when it is built. It
 * dashes the path through DashApplier only when the inherited isMerged flag is set, and otherwise
 * adds the path whole.
 */
using System.Collections;

using System.Drawing.Drawing2D;

internal class DashedStrokeNode : PathEntry
{
	private readonly DashStyle dashStyle;

	private readonly DashCap dashCap;

	private readonly float[] dashPattern;

	internal DashedStrokeNode(spr䟞 path, PathElementFactoryContext context)
		: base(path, context)
	{
		dashStyle = path.ᜀ().ᜊ();
		dashCap = path.ᜀ().ᜉ();
		dashPattern = path.ᜀ().ᜋ();
	}

	protected override void CollectOutline(ArrayList target, spr䟞 path)
	{
		if (isMerged)
		{
			DashApplier.Run(target, path, dashStyle, dashCap, dashPattern);
		}
		else
		{
			target.Add(path);
		}
	}

	protected override ArrayList MergeLists(ArrayList first, ArrayList second)
	{
		return first;
	}
}
