/*
 * Holds one vertical-alignment choice and exposes it through lhn as a single ChildNode, with no
 * sub-items. Its ljp writes two ActionEntry items to an ElementWriter for Superscript or
 * Subscript, and nothing for Baseline or NullValue.
 */
using System.ComponentModel;

internal class VerticalAlignRun : ActionBase4
{
	internal enum OmlverticalAlignRunType
	{
		[Description("baseline")]
		Baseline,
		[Description("superscript")]
		Superscript,
		[Description("subscript")]
		Subscript,
		[Description("null value")]
		NullValue
	}

	/// <summary>
	/// Defaults to NullValue, but the only constructor overwrites it.
	/// </summary>
	private OmlverticalAlignRunType _alignType = OmlverticalAlignRunType.NullValue;

	internal VerticalAlignRun(OmlverticalAlignRunType alignType)
	{
		_alignType = alignType;
	}

	public ChildNode[] lhn()
	{
		int num = 9;
		return new ChildNode[1]
		{
			new ChildNode(spr6307.ytu(465, num), _alignType)
		};
	}

	public FormField[] GetSubItems()
	{
		return new FormField[0];
	}

	internal void ljp(ElementWriter writer)
	{
		int num = 11;
		switch (_alignType)
		{
		case OmlverticalAlignRunType.Superscript:
			writer.akem(new ActionEntry(spr6307.ytu(422, num), spr6307.ytu(274, num)));
			writer.akem(new ActionEntry(spr6307.ytu(405, num), spr6307.ytu(166, num)));
			break;
		case OmlverticalAlignRunType.Subscript:
			writer.akem(new ActionEntry(spr6307.ytu(319, num), spr6307.ytu(270, num)));
			writer.akem(new ActionEntry(spr6307.ytu(310, num), spr6307.ytu(141, num)));
			break;
		}
	}
}
