/*
 * Holds a rectangle and a label string; the constructor converts the incoming rectangle from
 * pixels to points with PdfUnitConvertor, so Bounds reads back in points, while the Bounds setter
 * stores a value unconverted.
 */
using System.Drawing;
using LanvoDex.Graphics;

internal class ElementPlacement
{
    private System.Drawing.RectangleF mRect;
    private string mLastOperation;

    #region Coter
    public ElementPlacement(System.Drawing.RectangleF rect, string lastOperation)
    {
        mRect = rect;
        mLastOperation = lastOperation;
        ConvertToPoints();
        return;
    }
    #endregion

    #region Public
    public RectangleF Bounds
    {
        get { return mRect; }
        set { mRect = value; }
    }

    public string Label
    {
        get { return mLastOperation; }
    }
    #endregion

    #region methods
    // convert pixels to point
    internal void ConvertToPoints()
    {
        PdfUnitConvertor unitConvertor = new PdfUnitConvertor();
        mRect = unitConvertor.ConvertFromPixels(mRect, PdfGraphicsUnit.Point);
    }
    #endregion
}
