/*
 * Exposes a DocPicture under other property names. Scale, display size, image bytes and the
 * rendered image all forward to base-class members. Crop offsets, a grouped flag and two group
 * origins are kept only in fields of this class.
 */
using System.Drawing;

using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;

internal class DocPictureSharp : DocPicture
{
    #region Fields
    /// <summary>
    /// Only the CropLeft accessors read or write this field.
    /// </summary>
    float m_leftScaling;
    float m_topScaling;
    /// <summary>
    /// Only the IsGrouped accessors read or write this field.
    /// </summary>
    bool m_isOld;
    GroupedShapeOrigin m_shapeOrigin;
    /// <summary>
    /// Only the ParentOrigin accessors read or write this field.
    /// </summary>
    GroupedShapeOrigin m_actualOrigin;
    #endregion

    #region PropertiesPublic

    /// <summary>
    /// Reads and writes the base WidthScale, so a value set here is the one the base class holds.
    /// </summary>
    public float HorizontalScale
    {
        get
        {
            return WidthScale;
        }
        set
        {
            WidthScale = value;
        }
    }

    public float VerticalScale
    {
        get
        {
            return HeightScale;
        }
        set
        {
            HeightScale = value;
        }
    }
    #endregion

    #region PropertiesInternal

    internal bool IsGrouped
    {
        get { return m_isOld; }
        set { m_isOld = value; }
    }

    public float CropLeft
    {
        get { return m_leftScaling; }
        set { m_leftScaling = value; }
    }

    public float CropTop
    {
        get { return m_topScaling; }
        set { m_topScaling = value; }
    }

    /// <summary>
    /// Reads and writes the base Width, so there is no separate display size to keep in sync.
    /// </summary>
    public float DisplayWidth
    {
        get
        {
            return Width;
        }
        set
        {
            Width = value;
        }
    }

    public float DisplayHeight
    {
        get
        {
            return Height;
        }
        set
        {
            Height = value;
        }
    }

    public GroupedShapeOrigin ShapeOrigin
    {
        get { return m_shapeOrigin; }
        set { m_shapeOrigin = value; }
    }

    public GroupedShapeOrigin ParentOrigin
    {
        get { return m_actualOrigin; }
        set { m_actualOrigin = value; }
    }

    internal byte[] GetImageBytes
    {
        get { return ImageBytes; }
    }

    internal Image GetRenderedImage
    {
        get
        {
            return Image;
        }
    }
    #endregion

    /// <summary>
    /// The parent is cast to Document, so any other IDocumentObject throws InvalidCastException
    /// here.
    /// </summary>
    public DocPictureSharp(IDocumentObject parent) : base((Document)parent)
    {
    }
}
