/*
 * Wraps one layout element for a page writer: the constructor keeps the conversion flags and the
 * shared attribute set, and Visit later passes everything to the writer in one call.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

class ElementRenderer : ElementList2
{
    private readonly LayoutElement element;
    private readonly bool convertForSilverlight;
    private readonly FormatAttributes attributes;
    private readonly bool useVectorGraphics;
    private readonly bool convertImageToVector;
    internal ElementRenderer(LayoutElement pdf, bool convertForSilverlight, bool useVectorGraphics, bool convertImagToVector, FormatAttributes pro)
    {
        element = pdf;
        this.convertForSilverlight = convertForSilverlight;
        this.useVectorGraphics = useVectorGraphics;
        attributes = pro;
        // Tags the passed attribute set with this element's index as ZId; because
        // FormatAttributes.SetAttribute uses Hashtable.Add, a set that already holds ZId makes
        // construction throw.
        attributes.SetAttribute(FormatAttributeEnum.ZId, element.Index());
        convertImageToVector = convertImagToVector;
    }

    internal override void Visit(IPageWriter writer)
    {
        // The writer gets the bounds' top-left corner as a PointF plus the size separately.
        writer.Write(new PointF(element.Bounds().Left, element.Bounds().Top), element.Bounds().Size, element.Data(), convertForSilverlight, useVectorGraphics, convertImageToVector, attributes);
    }
    
}
