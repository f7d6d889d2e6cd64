/*
 * Builds a new container that holds the source list's children and format attributes, then removes
 * the left margin attribute from that format so the result carries no left margin.
 */
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal class LeftMarginNormalizer : BlockContainer
{
	internal LeftMarginNormalizer(FormatAttributes attributes)
		: base(attributes)
	{
	}

	internal static LeftMarginNormalizer CollectWithoutLeftMargin(ElementList3 source)
	{
		LeftMarginNormalizer result = new LeftMarginNormalizer(source.Format);
		foreach (ElementList3 child in source)
		{
			result.AddChild(child);
		}
		if (result.Format.Contains(FormatAttributeEnum.LeftMargin))
		{
			result.Format.Remove(FormatAttributeEnum.LeftMargin);
		}
		return result;
	}
}
