/*
 * Builds a list shape from a container: it takes the container's attributes, adds each child
 * container in iteration order, and then removes the LeftMargin attribute from the new shape's
 * attributes when present.
 */
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal class FormatChildList : BoundedShape
{
    internal FormatChildList(AttributeCollection attributes) : base(attributes)
    {
    }

    internal static FormatChildList CreateFromChildren(FormatContainer container)
    {
        FormatChildList rst = new FormatChildList(container.GetAttributes());

        foreach (FormatContainer child in container)
        {
            rst.Add(child);
        }

        if (rst.GetAttributes().HasAttribute(FormatAttributeEnum.LeftMargin))
            rst.GetAttributes().RemoveAttribute(FormatAttributeEnum.LeftMargin);

        return rst;
    }
}
