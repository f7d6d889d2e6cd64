/*
 * Emits one page to a document visitor. The style sheet's Width and Height set the page size, and
 * the visitor also gets the style sheet when it has a TopMargin. Each child element visits inside
 * the BeginPage and EndPage pair. PageSize reads the same two attributes as a SizeF.
 */
using System.Drawing;
using System;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal class PageSizer : ElementGroup
{
    internal PageSizer(ColumnLayout layout) : base(layout)
    {
    }

    /// <summary>
    /// 根据给定的Tag生成Canvas,设置Width、Height.
    /// </summary>
    internal override void Accept(IDocumentVisitor visitor)
    {
        // Width and Height must both be present, or ArgumentException is thrown before anything
        // reaches the visitor.
        if (!this.GetStyleSheet().HasAttribute(FormatAttributeEnum.Width) || !this.GetStyleSheet().HasAttribute(FormatAttributeEnum.Height))
        {
            throw new ArgumentException("Page size is not defined: " + this.ToString());
        }
        // With no TopMargin only the size goes to BeginPage; otherwise the whole style sheet is
        // passed along with it.
        if (!this.GetStyleSheet().HasAttribute(FormatAttributeEnum.TopMargin))
        {
            visitor.BeginPage((float)this.GetStyleSheet().GetAttribute(FormatAttributeEnum.Width), (float)this.GetStyleSheet().GetAttribute(FormatAttributeEnum.Height));
        }
        else
        {
            visitor.BeginPage((float)this.GetStyleSheet().GetAttribute(FormatAttributeEnum.Width), (float)this.GetStyleSheet().GetAttribute(FormatAttributeEnum.Height), this.GetStyleSheet());
        }
        // foreach casts every child to ElementGroup, and children visit in enumeration order.
        foreach (ElementGroup element in this)
        {
            element.Accept(visitor);
        }
        visitor.EndPage();
    }

    /// <summary>
    /// 获取整个FlowDocument的可视区域.
    /// </summary>
    internal SizeF PageSize
    {
        get
        {
            // Uses the same check as Accept, so a page lacking either dimension fails here too.
            if (!this.GetStyleSheet().HasAttribute(FormatAttributeEnum.Width) || !this.GetStyleSheet().HasAttribute(FormatAttributeEnum.Height))
            {
                throw new ArgumentException("Page size is not defined.");
            }
            return new SizeF((float)this.GetStyleSheet().GetAttribute(FormatAttributeEnum.Width), (float)this.GetStyleSheet().GetAttribute(FormatAttributeEnum.Height));
        }
    }
}
