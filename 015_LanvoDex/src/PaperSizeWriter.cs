/*
 * Writes one page: it requires width and height, opens the page on the writer, writes each child
 * format inside it and then ends the page. GetPageSize returns the same two values as a SizeF.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal class PaperSizeWriter : FormatBase
{
    internal PaperSizeWriter(AttributeSource source) : base(source)
    {
    }

    internal override void WriteTo(PageWriter writer)
    {
        if (!Attributes.Contains(FormatAttributeEnum.Width) || !Attributes.Contains(FormatAttributeEnum.Height))
            throw new ArgumentException("The page size is not set: " + ToString());

        // The stored values are unboxed to float, so a value held as another type throws
        // InvalidCastException.
        float width = (float)Attributes.GetValue(FormatAttributeEnum.Width);
        float height = (float)Attributes.GetValue(FormatAttributeEnum.Height);
        // The whole attribute set is passed only when a top margin is present; otherwise only the
        // size is given.
        if (Attributes.Contains(FormatAttributeEnum.TopMargin))
            writer.StartPage(width, height, Attributes);
        else
            writer.StartPage(width, height);

        foreach (FormatBase child in this)
            child.WriteTo(writer);

        writer.EndPage();
    }

    internal SizeF GetPageSize()
    {
        if (!Attributes.Contains(FormatAttributeEnum.Width) || !Attributes.Contains(FormatAttributeEnum.Height))
            throw new ArgumentException("The page size is not set.");

        return new SizeF((float)Attributes.GetValue(FormatAttributeEnum.Width), (float)Attributes.GetValue(FormatAttributeEnum.Height));
    }
}
