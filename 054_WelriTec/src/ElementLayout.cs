/*
 * Holds the layout state of one element: the LayoutHost it was created with, a style set by
 * callers, and a bounds rectangle. The bounds stay empty until ComputeBounds gets them from
 * LayoutCalculator.lfn or a caller sets Bounds directly.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Drawing.Imaging;
using WelriTec.Collections;
using WelriTec.Fields.OMath;
using WelriTec.Fields;
using WelriTec.Documents;
using WelriTec.Rendering;

class ElementLayout
{
    #region field
    private readonly LayoutHost document;
    private RectangleF textIndent = RectangleF.Empty;
    private ElementStyle cellPadding;
    #endregion
    
    internal ElementLayout(LayoutHost doc)
    {
        document = doc;
        textIndent = RectangleF.Empty;
    }
    
    internal void ComputeBounds(LayoutRequest it)
    {
        textIndent = LayoutCalculator.lfn(it, document);
    }
    
    #region property

    internal LayoutHost Context
    {
        get { return document; }
    }
    
    internal ElementStyle Style
    {
        // Null until a caller assigns it.
        get { return cellPadding; }
        set { cellPadding = value; }
    }

    internal RectangleF Bounds
    {
        get { return textIndent; }
        set { textIndent = value; }
    }
    #endregion
}
