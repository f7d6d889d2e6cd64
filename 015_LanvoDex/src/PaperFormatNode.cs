/*
 * Writes one page: requires Width and Height attributes, opens a page of that size on the document
 * writer, has each child container write itself in enumeration order, then closes the page.
 * PageSize exposes the same size with the same check.
 */
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;
using System;
using System.Drawing;

class PaperFormatNode : FormatContainer
{
    internal PaperFormatNode(AttributeCollection attributes) : base(attributes)
    {
    }

    internal override void Write(IDocumentWriter writer)
    {
        if (!GetAttributes().HasAttribute(FormatAttributeEnum.Width) || !GetAttributes().HasAttribute(FormatAttributeEnum.Height))
        {
            throw new ArgumentException("a" + ToString());
        }
        // When a top margin is set, the whole attribute collection is passed to BeginPage along
        // with the size; otherwise only width and height are passed.
        if (GetAttributes().HasAttribute(FormatAttributeEnum.TopMargin))
        {
            writer.BeginPage((float)GetAttributes().GetAttribute(FormatAttributeEnum.Width), (float)GetAttributes().GetAttribute(FormatAttributeEnum.Height), GetAttributes());
        }
        else
        {
            writer.BeginPage((float)GetAttributes().GetAttribute(FormatAttributeEnum.Width), (float)GetAttributes().GetAttribute(FormatAttributeEnum.Height));
        }
        foreach (FormatContainer item in this)
        {
            item.Write(writer);
        }
        writer.EndPage();
    }

    internal SizeF PageSize
    {
        get
        {
            if (!GetAttributes().HasAttribute(FormatAttributeEnum.Width) || !GetAttributes().HasAttribute(FormatAttributeEnum.Height))
            {
                throw new ArgumentException("");
            }
            return new SizeF((float)GetAttributes().GetAttribute(FormatAttributeEnum.Width), (float)GetAttributes().GetAttribute(FormatAttributeEnum.Height));
        }
    }
}
