/*
 * Renders a page node into drawing commands. Width and Height are required. The page is started
 * with both sizes, plus the attribute set when TopMargin is present. Each child node is then
 * rendered in order with the same commands, and __nef2d127de37b942baad06145 is called once they
 * are all done. GetPageSize applies the same Width/Height check and returns them as a SizeF.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal class PageSizeWriter : LayoutNode2
{
    internal PageSizeWriter(AttributeSet attributes)
        : base(attributes)
    {
    }

    internal override void __n5feceb66ffc86f38d952786c(IDrawingCommands commands)
    {
        if (!hjn().ajkr(FormatAttributeEnum.Width) || !hjn().ajkr(FormatAttributeEnum.Height))
        {
            // ToString() is appended so the message identifies the node that lacks a size.
            throw new ArgumentException("Page size is not set." + ToString());
        }

        if (hjn().ajkr(FormatAttributeEnum.TopMargin))
        {
            commands.__n5feceb66ffc86f38d952786c((float)((float)hjn()[FormatAttributeEnum.Width]), (float)((float)hjn()[FormatAttributeEnum.Height]), hjn());
        }
        else
        {
            commands.__n5feceb66ffc86f38d952786c((float)((float)hjn()[FormatAttributeEnum.Width]), (float)((float)hjn()[FormatAttributeEnum.Height]));
        }

        // The enumerator is disposed in finally, so a child that throws does not leave it
        // undisposed.
        IEnumerator enumerator = GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                LayoutNode2 current = (LayoutNode2)enumerator.Current;
                current.__n5feceb66ffc86f38d952786c(commands);
            }
        }
        finally
        {
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
        // Runs only if every child rendered without throwing.
        commands.__nef2d127de37b942baad06145();
    }

    internal SizeF GetPageSize()
    {
        if (!hjn().ajkr(FormatAttributeEnum.Width) || !hjn().ajkr(FormatAttributeEnum.Height))
        {
            throw new ArgumentException("Page size is not set.");
        }
        return new SizeF((float)hjn()[FormatAttributeEnum.Width], (float)hjn()[FormatAttributeEnum.Height]);
    }
}
