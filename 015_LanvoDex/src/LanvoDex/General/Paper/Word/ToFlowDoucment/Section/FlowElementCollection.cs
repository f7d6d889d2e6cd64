/*
 * Builds a section element from an existing element collection by taking its format and adding
 * each of its children, then removes any left-margin attribute from the new collection's format.
 */
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;
namespace LanvoDex.General.Paper.Word.ToFlowDoucment.Section
{
	internal class FlowElementCollection : SectionElement
	{
		internal FlowElementCollection(FormatAttributes format) : base(format)
		{
		}
		internal static FlowElementCollection CollectElements(ElementCollection source)
		{
			FlowElementCollection collection = new FlowElementCollection(source.Format());
			foreach (ElementCollection value in source)
			{
				collection.Add(value);
			}
			// The remove step runs only when a left margin is present; otherwise the format is
			// left as it is.
			if (collection.Format().HasAttribute(FormatAttributeEnum.LeftMargin))
			{
				collection.Format().RemoveAttribute(FormatAttributeEnum.LeftMargin);
			}
			return collection;
		}
	}
}
