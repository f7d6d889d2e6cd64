/*
 * Places elements left to right. Each element is wrapped in a group shifted by the running offset,
 * and the offset grows by that element's width. The total height is the tallest height seen so
 * far.
 */
using System;
using System.Drawing;

partial class SequentialLayout
{
    SizeF totalSize;
    float offset;

    internal SequentialLayout()
    {
        totalSize = SizeF.Empty;
        elements = new VisualElement();
    }

    internal void AddElement(VisualElement element, SizeF size)
    {
        element.Parent = new ElementGroup();
        element.Parent.Translate(offset, 0.0f);
        elements.AddChild(element);
        offset += size.Width;
        totalSize = new SizeF(offset, Math.Max(totalSize.Height, size.Height));
    }

    internal VisualElement GetElements()
    {
        return elements;
    }

    internal SizeF GetTotalSize()
    {
        return totalSize;
    }
}
