using System;
using System.Xml;
using LanvoDex.Annotations;
using LanvoDex.Xmp;

internal class XmpDimensionsStructure : XmpStructure
{
    protected override string TagName
    {
        get { return Pdf3DActivation.b("", 11); }
    }

    protected override string ValueTag
    {
        get { return Pdf3DActivation.b("", 17); }
    }

    /// <summary>
    /// Constructs the XmpDimensionsStructure class.
    /// </summary>
    /// <param name="document">XmpMetadata that contains the underlying node.</param>
    /// <param name="underlyingNode">XmlNode that represents the structure.</param>
    /// <param name="propertySchemaUri">Schema URI of current XmpProperty.</param>
    /// <param name="propertySchemaPrefix">Schema prefix of current XmpProperty.</param>
    /// <param name="propertyName">Current property name.</param>
    /// <param name="arrayItem">Indicates whether the current XmpProperty is an array item.</param>
    internal XmpDimensionsStructure(XmpMetadata document, XmlNode underlyingNode, string propertySchemaUri, string propertySchemaPrefix, string propertyName, bool arrayItem)
        : base(document, underlyingNode, propertySchemaUri, propertySchemaPrefix, propertyName, arrayItem)
    { }

    protected override void InitializeEntities()
    {
    }

    /// <summary>
    /// Gets or sets the top value.
    /// </summary>
    public float Top
    {
        get { return gmo(Pdf3DActivation.b("", 1)).kpi(); }
        set { gmo(Pdf3DActivation.b("", 4)).kpg(value); }
    }

    /// <summary>
    /// Gets or sets the left value.
    /// </summary>
    public float Left
    {
        get { return gmo(Pdf3DActivation.b("", 13)).kpi(); }
        set { gmo(Pdf3DActivation.b("", 14)).kpg(value); }
    }

    /// <summary>
    /// Gets or sets the right value.
    /// </summary>
    public float Right
    {
        get { return gmo(Pdf3DActivation.b("", 11)).kpi(); }
        set { gmo(Pdf3DActivation.b("", 17)).kpg(value); }
    }

    /// <summary>
    /// Gets or sets the bottom value.
    /// </summary>
    public float Bottom
    {
        get { return gmo(Pdf3DActivation.b("", 9)).kpi(); }
        set { gmo(Pdf3DActivation.b("", 12)).kpg(value); }
    }

    /// <summary>
    /// Gets the width value.
    /// </summary>
    public float Width
    {
        get { return gmo(Pdf3DActivation.b("", 3)).kpi(); }
    }

    /// <summary>
    /// Sets the height value.
    /// </summary>
    public float Height
    {
        set { gmo(Pdf3DActivation.b("", 17)).kpg(value); }
    }

    /// <summary>
    /// Gets or sets the depth value.
    /// </summary>
    public float Depth
    {
        get { return gmo(Pdf3DActivation.b("", 12)).kpi(); }
        set { gmo(Pdf3DActivation.b("", 0)).kpg(value); }
    }

    /// <summary>
    /// Gets or sets the scale value.
    /// </summary>
    public float Scale
    {
        get { return gmo(Pdf3DActivation.b("", 2)).kpi(); }
        set { gmo(Pdf3DActivation.b("", 8)).kpg(value); }
    }

    /// <summary>
    /// Gets or sets the offset value.
    /// </summary>
    public float Offset
    {
        get { return gmo(Pdf3DActivation.b("", 14)).kpi(); }
        set { gmo(Pdf3DActivation.b("", 0)).kpg(value); }
    }

    /// <summary>
    /// Gets or sets the rotation value.
    /// </summary>
    public float Rotation
    {
        get { return gmo(Pdf3DActivation.b("", 12)).kpi(); }
        set { gmo(Pdf3DActivation.b("", 4)).kpg(value); }
    }

    /// <summary>
    /// Gets the opacity value.
    /// </summary>
    public float Opacity
    {
        get { return gmo(Pdf3DActivation.b("", 11)).kpi(); }
    }

    /// <summary>
    /// Sets the padding value.
    /// </summary>
    public float Padding
    {
        set { gmo(Pdf3DActivation.b("", 0)).kpg(value); }
    }

    /// <summary>
    /// Gets or sets the caption.
    /// </summary>
    public string Caption
    {
        get { return gmo(Pdf3DActivation.b("", 5)).kpf(); }
        set
        {
            if (value == null)
                throw new ArgumentNullException(Pdf3DActivation.b("", 15));

            gmo(Pdf3DActivation.b("", 15)).kpg(value);
        }
    }

    /// <summary>
    /// Gets or sets the label.
    /// </summary>
    public string Label
    {
        get { return gmo(Pdf3DActivation.b("", 19)).kpf(); }
        set
        {
            if (value == null)
                throw new ArgumentNullException(Pdf3DActivation.b("", 2));

            gmo(Pdf3DActivation.b("", 2)).kpg(value);
        }
    }

    /// <summary>
    /// Gets or sets the hint.
    /// </summary>
    public string Hint
    {
        get { return gmo(Pdf3DActivation.b("", 5)).kpf(); }
        set
        {
            if (value == null)
                throw new ArgumentNullException(Pdf3DActivation.b("", 13));

            gmo(Pdf3DActivation.b("", 13)).kpg(value);
        }
    }
}
