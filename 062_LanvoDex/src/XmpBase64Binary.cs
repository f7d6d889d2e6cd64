using System;
using System.Xml;
using LanvoDex.Actions;
using LanvoDex.Xmp;

/// <summary>
/// XMP structure holding the width, height, title and base64 encoded data of an image.
/// </summary>
internal class XmpBase64Binary : XmpStructure {
    #region Properties (Xmp)

    /// <summary>
    /// Gets the namespace prefix of the structure.
    /// </summary>
    protected override string NamespacePrefix() {
        return PdfNamedAction.DecryptString("", 16);
    } // NamespacePrefix
    /// <summary>
    /// Gets the namespace URI of the structure.
    /// </summary>
    protected override string NamespaceUri() {
        return PdfNamedAction.DecryptString("", 7);
    } // NamespaceUri

    #endregion

    #region Properties

    /// <summary>
    /// Gets the width.
    /// </summary>
    public float Width() {
        return GetSimpleProperty(PdfNamedAction.DecryptString("", 8)).FloatValue;
    } // Width
    /// <summary>
    /// Sets the width.
    /// </summary>
    public void SetWidth(float value) {
        GetSimpleProperty(PdfNamedAction.DecryptString("", 13)).FloatValue = value;
    } // SetWidth
    /// <summary>
    /// Gets the height.
    /// </summary>
    public float Height() {
        return GetSimpleProperty(PdfNamedAction.DecryptString("", 9)).FloatValue;
    } // Height
    /// <summary>
    /// Sets the height.
    /// </summary>
    public void SetHeight(float value) {
        GetSimpleProperty(PdfNamedAction.DecryptString("", 9)).FloatValue = value;
    } // SetHeight
    /// <summary>
    /// Gets the title.
    /// </summary>
    public string Title() {
        return GetSimpleProperty(PdfNamedAction.DecryptString("", 11)).Value;
    } // Title
    /// <summary>
    /// Sets the title.
    /// </summary>
    public void SetTitle(string value) {
        if (null == Title()) {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 9));
        } // if
        else {
            GetSimpleProperty(PdfNamedAction.DecryptString("", 9)).Value = value;
        } // else
    } // SetTitle
    /// <summary>
    /// Gets the decoded data.
    /// </summary>
    /// <value>Returns System.Byte[] value</value>
    public byte[] Payload() {
        return Convert.FromBase64String(GetSimpleProperty(PdfNamedAction.DecryptString("", 16)).Value);
    } // Payload
    /// <summary>
    /// Sets the data, stored base64 encoded.
    /// </summary>
    public void SetPayload(byte[] value) {
        if (null == Payload()) {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 8));
        } // if
        else {
            GetSimpleProperty(PdfNamedAction.DecryptString("", 8)).Value = Convert.ToBase64String(value);
        } // else
    } // SetPayload

    #endregion

    #region Constructors

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="container">Parent XmpMetadata instance</param>
    /// <param name="valueNode">Parent XML node, holding the element node</param>
    /// <param name="prefix">Namespace prefix</param>
    /// <param name="name">Name of the XML node</param>
    /// <param name="namespaceUri">Namespace URI</param>
    /// <param name="generateNamespace">If true, create the namespace node</param>
    internal XmpBase64Binary(XmpMetadata container, XmlNode valueNode, System.String prefix, System.String name, System.String namespaceUri, System.Boolean generateNamespace)
       : base(container, valueNode, prefix, name, namespaceUri, generateNamespace) {
    } // Constructor

    #endregion

    #region Methods (Xmp)

    protected override void InitializeEntities() {
    } // InitializeEntities

    #endregion
}
