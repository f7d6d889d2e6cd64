using System;
using System.Linq;
using System.Drawing;
using LanvoDex.Graphics;

/// <summary>
/// Represents the rendered <see cref="LanvoDex.PdfPageLink"/> location and the associated Url.
/// </summary>
internal class RectangleUnitHolder
{
    #region Fileds
    /// <summary>
    /// Rectangle location.
    /// </summary>
    private RectangleF rectangle;

    /// <summary>
    /// Url of this rectangle.
    /// </summary>
    private string url;

    #endregion

    #region Constructor
    /// <summary>
    /// Initializes a new instance of the RectangleUnitHolder class.
    /// </summary>
    /// <param name="rectangle">Rectangle Location</param>
    /// <param name="url">String Url</param>
    public RectangleUnitHolder(RectangleF rectangle,string url)
    {
        this.rectangle = rectangle;
        this.url = url;
        ConvertToPoints();
    }
    #endregion
    #region Public
    /// <summary>
    /// Gets or sets rectangle location.
    /// </summary>
    public RectangleF Bounds
    {
        get { return rectangle; }
        set { rectangle = value; }
    }
    /// <summary>
    /// Gets url.
    /// </summary>
    public string Label
    {
        get { return url; }
    }
    #endregion
    #region Internal Method
    /// <summary>
    /// Convert the URL rectangle from pixels to point.
    /// </summary>
    internal void ConvertToPoints()
    {
        PdfUnitConvertor convertor = new PdfUnitConvertor();
        this.rectangle = convertor.ConvertFromPixels(this.rectangle, PdfGraphicsUnit.Point);
    }
    #endregion
}
