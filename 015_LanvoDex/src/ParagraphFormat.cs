/*
 * A paragraph-level format node that records its list depth when built. It writes that depth with
 * its attributes to a document writer. It also checks whether another attribute set agrees with
 * its own on font style and on list and tab positions.
 */
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

internal class ParagraphFormat : FormatContainer
{
    private readonly int depth;

    internal ParagraphFormat(AttributeCollection attributes, ListLevel level) : base(attributes)
    {
      // Depth is read once here, so later changes to level do not reach this node.
      depth = level.Depth();
    }

    internal override void Write(IDocumentWriter writer)
    {
      writer.__n5feceb66ffc86f38d952786c(depth, GetAttributes());
    }

    internal bool Matches(AttributeCollection other, bool compare)
    {
      bool result = true;
      // With compare false, any attribute set counts as a match.
      if (!compare)
        return result;
      // An attribute is compared only when both sides have it; if either lacks it, that check
      // passes.
      if (GetAttributes().HasAttribute(FormatAttributeEnum.FontStyle) && other.HasAttribute(FormatAttributeEnum.FontStyle))
        result = (FontStyle) GetAttributes().GetAttribute(FormatAttributeEnum.FontStyle) == (FontStyle) other.GetAttribute(FormatAttributeEnum.FontStyle);
      // Each later check runs only while result is still true, so the first mismatch decides.
      // Positions are cast to float and the match is left to GeometryComparer.ajmd.
      if (result && GetAttributes().HasAttribute(FormatAttributeEnum.ListNumberPosition) && other.HasAttribute(FormatAttributeEnum.ListNumberPosition))
        result = GeometryComparer.ajmd((float) GetAttributes().GetAttribute(FormatAttributeEnum.ListNumberPosition), (float) other.GetAttribute(FormatAttributeEnum.ListNumberPosition));
      if (result && GetAttributes().HasAttribute(FormatAttributeEnum.ListTextPosition) && other.HasAttribute(FormatAttributeEnum.ListTextPosition))
        result = GeometryComparer.ajmd((float) GetAttributes().GetAttribute(FormatAttributeEnum.ListTextPosition), (float) other.GetAttribute(FormatAttributeEnum.ListTextPosition));
      if (result && GetAttributes().HasAttribute(FormatAttributeEnum.TabPosition) && other.HasAttribute(FormatAttributeEnum.TabPosition))
        result = GeometryComparer.ajmd((float) GetAttributes().GetAttribute(FormatAttributeEnum.TabPosition), (float) other.GetAttribute(FormatAttributeEnum.TabPosition));
      if (result && GetAttributes().HasAttribute(FormatAttributeEnum.ListNumberFormat) && other.HasAttribute(FormatAttributeEnum.ListNumberPosition))
        result = (string) GetAttributes().GetAttribute(FormatAttributeEnum.ListNumberFormat) == (string) other.GetAttribute(FormatAttributeEnum.ListNumberFormat);
      return result;
    }
}
