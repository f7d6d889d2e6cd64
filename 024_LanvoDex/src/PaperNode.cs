/// <summary>
/// Writes one page: BeginPage receives the Width and Height attributes, each child then writes
/// itself in enumeration order, and EndPage closes the page. Width and Height are both required,
/// and Write and PageSize throw ArgumentException when either is missing. When a TopMargin
/// attribute exists, the whole attribute set is also passed to BeginPage.
/// </summary>
internal class PaperNode : ElementList2
{
    internal PaperNode(FormatAttributes attributes)
        : base(attributes)
    {
    }

    internal override void Write(IPageWriter writer)
    {
        // Both attributes are checked before BeginPage, so an incomplete node writes nothing. The
        // exception message ends with this node's ToString text.
        if (!AttributeSet().HasAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.Width)
            || !AttributeSet().HasAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.Height))
        {
            throw new System.ArgumentException(string.Concat(LanvoDex.Actions.PdfNamedAction.b("æÂÀÙÌÌÂÃÃÓÑÊÄÕÖÅÇÈåà", 6), ToString()));
        }

        // Only TopMargin selects the overload that also receives the attribute set. Other
        // attributes alone lead to the size-only call.
        if (AttributeSet().HasAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.TopMargin))
        {
            writer.BeginPage((float)AttributeSet().GetAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.Width), (float)AttributeSet().GetAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.Height), AttributeSet());
        }
        else
        {
            writer.BeginPage((float)AttributeSet().GetAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.Width), (float)AttributeSet().GetAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.Height));
        }

        // The children are written between BeginPage and EndPage, so their output belongs to this
        // page.
        foreach (ElementList2 child in this)
        {
            child.Write(writer);
        }

        writer.EndPage();
    }

    /// <summary>
    /// Applies the same Width and Height requirement as Write, but returns the size instead of
    /// writing anything.
    /// </summary>
    internal System.Drawing.SizeF PageSize
    {
        get
        {
            if (!AttributeSet().HasAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.Width)
                || !AttributeSet().HasAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.Height))
            {
                throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("æÂÀÙÌÙÕÕÑãÓÐÚÜËеÞÙÝÕâÞßÜëãÜ×íâèßìñåáéæàø÷ñöííîôòú÷òò÷ïäýÿôøîùííéë", 3));
            }

            return new System.Drawing.SizeF((float)AttributeSet().GetAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.Width), (float)AttributeSet().GetAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.Height));
        }
    }
}
