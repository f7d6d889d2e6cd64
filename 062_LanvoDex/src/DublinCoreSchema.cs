using System;
using LanvoDex.Actions;
using LanvoDex.Xmp;

#nullable disable


/// <summary>
/// Dublin Core schema class.
/// </summary>
internal class DublinCoreSchema : XmpSchema {
    #region Properties (Xmp)

    /// <summary>
    /// Returns a XmpSchemaType value indicating the schema type.
    /// </summary>
    public override XmpSchemaType SchemaType {
        get {
            return XmpSchemaType.DublinCoreSchema;
        } // get
    } //SchemaType

    /// <summary>
    /// Gets the schema comment.
    /// </summary>
    protected override string KeyComment {
        get {
            return "Dublin Core schema";
        } // get
    } //KeyComment
    /// <summary>
    /// Gets the schema identifier.
    /// </summary>
    protected override string KeyIdentifier {
        get {
            return "DublinCore Schema";
        } // get
    } //KeyIdentifier

    #endregion

    #region Properties

    /// <summary>
    /// Returns an XmpArray object, holding Contributor values
    /// </summary>
    public XmpArray Contributors {
        get {
            return CreateArray(PdfNamedAction.DecryptString("", 0), XmpArrayType.Bag);
        } // get
    } //Contributors
    /// <summary>
    /// Gets or sets the Creator property.
    /// </summary>
    public string Creator {
        get {
            return GetSimpleProperty(PdfNamedAction.DecryptString("", 7)).Value;
        } // get
        set {
            if (null == value) {
                throw new ArgumentNullException(PdfNamedAction.DecryptString("", 0));
            } // if
            else {
                GetSimpleProperty(PdfNamedAction.DecryptString("", 0)).Value = value;
            } // else
        } // set
    } //Creator
    /// <summary>
    /// Returns an XmpArray object, holding Creator values
    /// </summary>
    public XmpArray Creators {
        get {
            return CreateArray(PdfNamedAction.DecryptString("", 7), XmpArrayType.Seq);
        } // get
    } //Creators
    /// <summary>
    /// Gets or sets the Format property.
    /// </summary>
    public string Format {
        get {
            return GetSimpleProperty(PdfNamedAction.DecryptString("", 2)).Value;
        } // get
        set {
            if (null == value) {
                throw new ArgumentNullException(PdfNamedAction.DecryptString("", 9));
            } // if
            else {
                GetSimpleProperty(PdfNamedAction.DecryptString("", 9)).Value = value;
            } // else
        } // set
    } //Format
    /// <summary>
    /// Returns an XmpArray object, holding Source values
    /// </summary>
    public XmpArray Sources {
        get {
            XmpArray retValue;

            if (XmlData.InnerXml.Contains(PdfNamedAction.DecryptString("", 11))) {
                retValue = CreateArray(PdfNamedAction.DecryptString("", 11), XmpArrayType.Bag);
            } // if
            else {
                retValue = CreateArray(PdfNamedAction.DecryptString("", 11), XmpArrayType.Seq);
            } // else

            return retValue;
        } // get
    } //Sources
    /// <summary>
    /// Gets the Title property.
    /// </summary>
    public XmpLanguageAlternative Title {
        get {
            XmpLanguageAlternative retValue;

            // Create language node
            retValue = CreateLanguageAlternative(PdfNamedAction.DecryptString("", 10));

            return retValue;
        } // get
    } //Title
    /// <summary>
    /// Gets the Description property.
    /// </summary>
    public XmpLanguageAlternative Description {
        get {
            return CreateLanguageAlternative(PdfNamedAction.DecryptString("", 9));
        } // get
    } //Description
    /// <summary>
    /// Gets or sets the Language property.
    /// </summary>
    public string Language {
        get {
            return GetSimpleProperty(PdfNamedAction.DecryptString("", 19)).Value;
        } // get
        set {
            if (null == value) {
                throw new ArgumentNullException(PdfNamedAction.DecryptString("", 15));
            } // if
            else {
                GetSimpleProperty(PdfNamedAction.DecryptString("", 15)).Value = value;
            } // else
        } // set
    } //Language
    /// <summary>
    /// Returns an XmpArray object, holding Subject values
    /// </summary>
    public XmpArray Subjects {
        get {
            return CreateArray(PdfNamedAction.DecryptString("", 5), XmpArrayType.Bag);
        } // get
    } //Subjects
    /// <summary>
    /// Returns an XmpArray object, holding Relation values
    /// </summary>
    public XmpArray Relations {
        get {
            return CreateArray(PdfNamedAction.DecryptString("", 19), XmpArrayType.Bag);
        } // get
    } //Relations
    /// <summary>
    /// Gets the Rights property.
    /// </summary>
    public XmpLanguageAlternative Rights {
        get {
            XmpLanguageAlternative retValue;

            // Create language node
            retValue = CreateLanguageAlternative(PdfNamedAction.DecryptString("", 0));

            return retValue;
        } // get
    } //Rights
    /// <summary>
    /// Returns an XmpArray object, holding Publisher values
    /// </summary>
    public XmpArray Publishers {
        get {
            return CreateArray(PdfNamedAction.DecryptString("", 2), XmpArrayType.Bag);
        } // get
    } //Publishers
    /// <summary>
    /// Returns an XmpArray object, holding Type values
    /// </summary>
    public XmpArray Types {
        get {
            return CreateArray(PdfNamedAction.DecryptString("", 16), XmpArrayType.Bag);
        } // get
    } //Types

    #endregion

    #region Constructors

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="container">XmpMetadata instance</param>
    protected internal DublinCoreSchema(XmpMetadata container)
       : base(container) {
    }// constructor

    #endregion

    #region Methods (Xmp)

    /// <summary>
    /// Creates the schema node.
    /// </summary>
    protected override void CreateEntity() {
        base.CreateEntity();

        GetSimpleProperty(PdfNamedAction.DecryptString("", 12)).Value = PdfNamedAction.DecryptString("", 12);
    }//CreateEntity

    #endregion
}
