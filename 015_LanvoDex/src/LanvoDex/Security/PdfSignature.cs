/*
 * Builds a digital signature over a PDF document and draws the visible appearance of its signature
 * field. Each non-default constructor attaches a signature field or existing field widget to the
 * document form, creates a PdfSignatureHandler and links it from the field's V entry. Save hooks
 * then set the field's attachment state, draw the appearance from the configured graphic type,
 * fonts, labels and values, and, when Certificated is true, put a reference to the handler into
 * the catalog's Legal dictionary. Most properties are plain stores read by the drawing code at
 * save time, so they must be set before the document is saved. Certificates, Certificate and the
 * two verification methods read back from an EditablePdfDocument by signature name.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Fields;
using System.Drawing;
using LanvoDex.Graphics;
using LanvoDex.Widget;
using LanvoDex.Actions;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using LanvoDex.Annotations.Appearance;
using LanvoDex.Annotations;

namespace LanvoDex.Security
{
    /// <summary>
    /// Represents a digital PDF signature.
    /// </summary>
    public  class PdfSignature
    {
        #region Field
        /// <summary>
        /// Created by each non-default constructor; its content object is added to the document
        /// objects and referenced indirectly from the field's V entry and, when certified, from the
        /// catalog's Legal dictionary.
        /// </summary>
        internal PdfSignatureHandler SignatureHandler;
        /// <summary>
        /// The non-default constructors set either field or fieldWidget, never both, so the Field
        /// property and the save hooks choose their target by checking which one is null.
        /// </summary>
        PdfSignatureField field;//signature field
        PdfSignatureFieldWidget fieldWidget;//signature fieldWidget
        PdfCertificate certificate;// certificate
        SignImageLayout signImageLayout;//image layout mode
        string reason;// reason for signing
        /// <summary>
        /// Stays ForbidChanges unless DocumentPermissions is assigned.
        /// </summary>
        PdfCertificationFlags documentPermissions = PdfCertificationFlags.ForbidChanges;
        GraphicMode graphicsMode;
        /// <summary>
        /// DateTime.MinValue marks "no date", and CreateSignDetail then leaves the date value out
        /// of the appearance.
        /// </summary>
        DateTime date = DateTime.MinValue;//date
        PdfPageBase fieldPage;//The page to be signed
        byte[] certData;
        bool certificated;
        Uri timeStampServer;
        PdfDocumentBase doc;
        bool isDrawDefaultState;
        /// <summary>
        /// Holds fonts keyed by SignInfoType: the DigitalSigner entry sets the name font and the
        /// SignInformation entry sets the details font; the drawing code uses Helvetica defaults
        /// when a key is absent.
        /// </summary>
        Dictionary<SignInfoType, object> signInfoFont;
        string signatureName;
        string digitalSigner;
        string digitalSignerLable;
        string distinguishedName;
        string distinguishedNameLabel;
        /// <summary>
        /// The drawing code reads only this value; GraphicsMode and ConfigGraphicType both read and
        /// write it.
        /// </summary>
        ConfiguerGraphicType config_Graphic;
        /// <summary>
        /// When non-empty, CreateSignImage loads the image from this path instead of using
        /// imgSource.
        /// </summary>
        string configPath;
        PdfImage imgSource;
        string contactInfoLabel;
        string reasonLabel;
        string dateLabel;
        string locationInfo ;
        string locationInfoLabel;
        string contactInfo;
        X509Certificate2Collection certificates;
        /// <summary>
        /// Starts true, so non-empty labels are put in front of their values unless IsTag is set to
        /// false.
        /// </summary>
        bool isTag = true;
        SignatureConfiguerText shouldShowText = SignatureConfiguerText.Default;
        /// <summary>
        /// Gets the X509 certificates.
        /// </summary>
        public X509Certificate2Collection Certificates
        {
            get
            {
                // Reads the certificates only once a lookup succeeds; if the document is not an
                // EditablePdfDocument or the decoded signature is not a PkcsSignature, the field
                // stays null, the lookup runs again on the next read, and null is returned.
                if (certificates == null)
                {
                    if (doc is EditablePdfDocument)
                    {
                        ISignatureProvider signature = PdfStreamDecoder.ReadSignature((doc as EditablePdfDocument).FindSignatureDictionary(signatureName));
                        if (signature is SignatureStructures.PkcsSignature)
                        {
                            certificates = (signature as SignatureStructures.PkcsSignature).Certificates();
                        }
                    }
                }
                return certificates;
            }
        }
        /// <summary>
        /// Gets the appearance of the form field annotation.
        /// </summary>
        public PdfAppearance Appearence { get { return field.Appearance; } }

        /// <summary>
        /// Gets/sets the location of the form field annotation.
        /// </summary>
        public PointF Location { get { return field.Location; } set { field.Location = value; } }

        /// <summary>
        /// Gets or sets the boundaries of the annotation.
        /// </summary>
        public RectangleF Bounds { get { return field.Bounds; } set { field.Bounds = value; } }

        /// <summary>
        /// Gets or sets the contact information of the signer.
        /// </summary>
        public string ContactInfo { get { return contactInfo; } set { contactInfo = value; } }

        /// <summary>
        /// Gets or sets the reason of the signing.
        /// </summary>
        public string Reason { get { return reason; } set { reason = value; } }

        /// <summary>
        /// Gets or sets the location of the signing.
        /// </summary>
        public string LocationInfo { get { return locationInfo; } set { locationInfo = value; } }
        /// <summary>
        /// Gets or sets the certification flag.
        /// </summary>
        public bool Certificated
        {
            get { return certificated; }
            set
            {
                // The check runs before any assignment, so if the catalog's Legal dictionary
                // already contains ContentsOf, even setting false throws.
                PdfObjectDictionary cat = PdfFileWriter.ResolveObject(doc.Catalog[PdfDictionary.Keys.Legal]) as PdfObjectDictionary;
                if (cat != null && cat.ContainsName(PdfDictionary.Keys.ContentsOf))
                {
                    throw new ArgumentException("The document has already been certified.");
                }
                // Catalog_BeginSave reads this flag on save and only then writes the handler
                // reference into the catalog.
                certificated = value;
            }
        }

        /// <summary>
        /// Gets or sets DocumentPermissions
        /// </summary>
        public PdfCertificationFlags DocumentPermissions { get { return documentPermissions; } set { documentPermissions = value; } }

        /// <summary>
        /// Gets or sets the X509 certificate.
        /// </summary>
        public PdfCertificate Certificate
        {
            get
            {
                // Loads lazily from the signature bytes stored under signatureName; empty or
                // missing bytes return null without caching, so a later read tries again.
                if (certificate == null)
                {
                    byte[] bytCert = (doc.CrossTable.GetDocument() as EditablePdfDocument).GetSignatureBytes(signatureName);
                    if (bytCert == null || bytCert.Length == 0)
                    {
                        return null;
                    }
                    else
                    {
                        certificate = new PdfCertificate(bytCert);
                    }
                }
                return certificate;
            }
            set
            {
                this.certificate = value;
            }
        }
        /// <summary>
        /// Gets Visible
        /// </summary>
        public bool Visible {
            get
            {
                SizeF size = field.Size;
                // Only a field with both width and height zero counts as invisible; a 0 by 10
                // field still reports true.
                if (size.Width == 0 && size.Height == 0)
                {
                    return false;
                }
                return true;
            }
        }

        internal Uri TimeStampServer { get { return timeStampServer; } set { timeStampServer = value; } }

        /// <summary>
        /// Falls back to the existing widget when the signature was built on a
        /// PdfSignatureFieldWidget.
        /// </summary>
        internal PdfField Field { get { return field == null ? fieldWidget : field as PdfField; } }

        /// <summary>
        /// True only for instances made by the parameterless constructor.
        /// </summary>
        internal bool DrawFieldAppearance { get { return isDrawDefaultState; } }

        /// <summary>
        /// Gets or sets Date
        /// </summary>
        public DateTime Date { get { return date; } set { date = value; } }
        internal string SignatureName { get { return signatureName; } set { signatureName = value; } }
        internal PdfDocumentBase PdfDocBase { set { doc = value; } }
        /// <summary>
        /// Sets the font for displaying signed person name.
        /// </summary>
        public PdfFont SignNameFont
        {
            set
            {
                // The dictionary is created even when the value is null, so SignInfoFont then
                // reads as empty rather than missing.
                if (signInfoFont == null)
                {
                    signInfoFont = new Dictionary<SignInfoType, object>();
                }
                if (value != null)
                {
                    // Dictionary.Add throws ArgumentException when the key is already present, so
                    // assigning a second non-null name font, or one after SignInfoFont already has
                    // a DigitalSigner entry, throws.
                    signInfoFont.Add(SignInfoType.DigitalSigner, value);
                }
            }
        }
        /// <summary>
        /// Sets the font for displaying the sign's detailed information.
        /// </summary>
        public PdfFont SignDetailsFont
        {
            set
            {
                if (signInfoFont == null)
                {
                    signInfoFont = new Dictionary<SignInfoType, object>();
                }
                if (value != null)
                {
                    // Same Add rule as SignNameFont: a second non-null details font for
                    // SignInformation throws ArgumentException.
                    signInfoFont.Add(SignInfoType.SignInformation, value);
                }
            }
        }
        /// <summary>
        /// Gets the font for displaying information.
        /// </summary>
        [Obsolete("This property may be removed in the future, please use the SignDetailsFont and SignNameFont property to set font directly instead.")]
        public Dictionary<SignInfoType, object> SignInfoFont { get { if (signInfoFont == null) { signInfoFont = new Dictionary<SignInfoType, object>(); } return signInfoFont; } set { signInfoFont = value; } }

        /// <summary>
        /// Gets or sets Digital Signer Name.
        /// </summary>
        [Obsolete("This property may be removed in the future, please use the Name property instead.")]
        public string DigitalSigner { get { return digitalSigner; } set { digitalSigner = value; } }

        /// <summary>
        /// Gets or sets Digital Signer Name Lable.
        /// </summary>
        [Obsolete("This property may be removed in the future, please use the NameLabel property instead.")]
        public string DigitalSignerLable { get { return digitalSignerLable; } set { digitalSignerLable = value; } }
        /// <summary>
        ///  Gets or sets the Name.
        /// </summary>
        public string Name { get { return digitalSigner; } set { digitalSigner = value; } }

        /// <summary>
        /// Gets or sets the Name Label.
        /// </summary>
        public string NameLabel { get { return digitalSignerLable; } set { digitalSignerLable = value; } }

        /// <summary>
        /// Gets or sets Distinguished Name Lable
        /// </summary>
        public string DistinguishedNameLabel { get { return distinguishedNameLabel; } set { distinguishedNameLabel = value; } }

        /// <summary>
        /// Gets or sets distinguished name
        /// </summary>
        public string DistinguishedName { get { return distinguishedName; } set { distinguishedName = value; } }

        /// <summary>
        /// Specifies whether the label is required or not.        
        /// </summary>
        [Obsolete("This property may be removed in the future.To achieve the same function,simply setting labels enables displaying labels,if not set, labels will not dispaly.")]
        public bool IsTag
        {
            get
            {
                return isTag;
            }
            set
            {
                // Besides storing the flag, the setter keeps the Labels bit of shouldShowText in
                // step: true ORs it in, and false XORs it.
                isTag = value;
                if (value)
                { shouldShowText |= SignatureConfiguerText.Labels; }
                else
                {
                    shouldShowText = shouldShowText ^ SignatureConfiguerText.Labels;
                }
            }
        }
        
        /// <summary>
        /// Specifies the sign information attributes. It's a collection of flags.
        /// </summary>
        [Obsolete("This property may be removed in the future. To achieve the same function,simply setting Signature details, such as Location,ContactInfo,Reason etc., enables to display it; if not set, not display")]
        public SignatureConfiguerText ShowConfiguerText { get { return shouldShowText; } set { if (IsTag) { shouldShowText = value; shouldShowText |= SignatureConfiguerText.Labels; } else { shouldShowText = value; } } }
        /// <summary>
        /// Gets or sets the graphic mode
        /// </summary>
        public GraphicMode GraphicsMode
        {
            get
            {
                // The result is derived from config_Graphic on each read; a value with no case
                // here leaves graphicsMode at whatever it last held, so the getter returns that.
                switch (config_Graphic)
                {
                    case ConfiguerGraphicType.No:
                        {
                            graphicsMode = GraphicMode.SignDetail;
                            break;
                        }
                    case ConfiguerGraphicType.Picture:
                        {
                            graphicsMode = GraphicMode.SignImageOnly;
                            break;
                        }
                    case ConfiguerGraphicType.Text:
                        {
                            graphicsMode = GraphicMode.SignNameOnly;
                            break;
                        }
                    case ConfiguerGraphicType.TextSignInformation:
                        {
                            graphicsMode = GraphicMode.SignNameAndSignDetail;
                            break;
                        }
                    case ConfiguerGraphicType.SignInformationPicture:
                        {
                            graphicsMode = GraphicMode.SignImageAndSignDetail;
                            break;
                        }
                }

                return graphicsMode;
            }
            set
            {
                graphicsMode = value;
                // Translates the mode into config_Graphic, which is the value
                // CreateAppearanceState switches on; a mode with no case leaves config_Graphic
                // unchanged.
                switch (graphicsMode)
                {
                    case GraphicMode.SignNameAndSignDetail:
                        {
                            config_Graphic = ConfiguerGraphicType.TextSignInformation; 
                            break;
                        }
                    case GraphicMode.SignImageAndSignDetail:
                        {
                            // SignImageAndSignDetail maps to PictureSignInformation, which draws
                            // the image at the left padding and then the details.
                            config_Graphic= ConfiguerGraphicType.PictureSignInformation; 
                            break;
                        }
                    case GraphicMode.SignImageOnly:
                        {
                            config_Graphic = ConfiguerGraphicType.Picture;
                            break;
                        }
                    case GraphicMode.SignNameOnly:
                        {
                            config_Graphic = ConfiguerGraphicType.Text;
                            break;
                        }
                    case GraphicMode.SignDetail:
                        {
                            config_Graphic = ConfiguerGraphicType.No;
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Gets or sets a value that indicates whether to display a signature. 
        /// </summary>
        [Obsolete("This property may be removed in the future, please use the GraphicMode property instead.")]
        public ConfiguerGraphicType ConfigGraphicType { get { return config_Graphic; } set { config_Graphic = value; } }
        /// <summary>
        /// Gets the location of the Graphic got.
        /// </summary>
        [Obsolete("This property may be removed in the future, please use the SignImageSource property instead.")]
        public string ConfiguerGraphicPath { get { return configPath; } set { configPath = value; } }

        /// <summary>
        /// Gets or sets the image source
        /// </summary>
        public PdfImage SignImageSource { get { return imgSource; } set { imgSource = value; } }

        bool isGraphicStretch;
        /// <summary>
        /// Gets a value that indicates whether to fill signature field bounds.
        /// </summary>
        [Obsolete("This property may be removed in the future, please use the SignImageLayout property instead.")]
        public bool IsConfiguerGraphicFilledBounds { get { return isGraphicStretch; } set { isGraphicStretch = value; } }

        /// <summary>
        /// Gets or sets  the layout of image in the signature field.
        /// </summary>
        public SignImageLayout SignImageLayout
        {
            get
            {
                // The layout is recomputed from isGraphicStretch on every read, so any value other
                // than Stretch reads back as None.
                if (isGraphicStretch)
                {
                    signImageLayout = SignImageLayout.Stretch;
                }
                else
                {
                    signImageLayout = SignImageLayout.None;
                }
                return signImageLayout;
            }
            set
            {
                // Values other than Stretch and None are stored in signImageLayout but leave
                // isGraphicStretch as it was, so the getter overwrites them on the next read.
                if (value == SignImageLayout.Stretch)
                {
                    isGraphicStretch = true;
                }
                else if (value == SignImageLayout.None)
                {
                    isGraphicStretch = false;
                }
              
                signImageLayout = value;
            }
        }
        /// <summary>
        /// Gets or sets reason label
        /// </summary>
        public string ReasonLabel { get { return reasonLabel; } set { reasonLabel = value; } }
        /// <summary>
        /// Gets or sets date label
        /// </summary>
        public string DateLabel { get { return dateLabel; } set { dateLabel = value; } }

        /// <summary>
        /// Gets or sets contact info label
        /// </summary>
        public string ContactInfoLabel { get { return contactInfoLabel; } set { contactInfoLabel = value; } }

        /// <summary>
        /// Gets or sets the location info label.
        /// </summary>
        public string LocationInfoLabel { get { return locationInfoLabel; } set { locationInfoLabel = value; } }
        #endregion
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfSignature"/> class.
        /// </summary>
        public PdfSignature()
        {
            // No field, document or handler is set up here, and doc stays null unless PdfDocBase
            // is assigned; in that case VerifySignature throws ArgumentNullException and
            // VerifyDocModified throws as well.
            isDrawDefaultState = true;
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfSignature"/> class.
        /// </summary>
        /// <param name="page">The page.</param>
        /// <param name="cert">The X509 certificate.</param>
        /// <param name="signatureName">Name of the signature.</param>
        public PdfSignature(PdfNewPage page, PdfCertificate cert, string signatureName)
        {
            if (page == null)
            {
                throw new System.ArgumentNullException("page");
            }
            if (cert == null)
            {
                // The parameter name reported is "certificate", although the argument is named
                // cert.
                throw new System.ArgumentNullException("certificate");
            }
            this.fieldPage = page;
            this.certificate = cert;
            // Creating the field before the next steps matters, because the form registration, the
            // hooks and the V entry below all act on it.
            field = new PdfSignatureField(page, signatureName);
            PdfDocumentBase doc = page.Document;
            this.doc = doc;
            doc.Form.Fields.Add(field);
            // Marks the form so that signatures exist and later changes are appended, set each
            // time a signature is built.
            doc.Form.SignatureFlags = SignatureFlags.SignaturesExists | SignatureFlags.AppendOnly;
            // Catalog_BeginSave writes the certification entry on save, but only when Certificated
            // is true by then.
            doc.Catalog.AddChanging(new ChangeHandler(Catalog_BeginSave));
            field.Dictionary.AddChanging(new ChangeHandler(Dictionary_BeginSave));
            // The widget's BeforeSave runs the EventArgs overload, which draws the appearance; the
            // dictionary hook only sets the attachment state for a new field.
            field.Widget.BeforeSave += new EventHandler(Dictionary_BeginSave);
            // The handler must exist before its content is added to the document objects and
            // before the V entry can refer to it indirectly.
            SignatureHandler = new PdfSignatureHandler(doc, this, cert);
            doc.PdfObjects.Add(((IProvider2)SignatureHandler).Content());

            field.Dictionary.PutEntry(PdfDictionary.Keys.V, new IndirectObjectEntry(SignatureHandler));
            // Writes a flags value of 0 into the field dictionary under the Ff key.
            field.Dictionary.PutEntry(PdfDictionary.Keys.Ff.Value, new PdfNumber(0));
            // Runs last, after the handler is registered and referenced from the field.
            SignatureHandler.SetSuspended(false);
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfSignature"/> class.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="page">The page.</param>
        /// <param name="certificate">The X509 certificate.</param>
        /// <param name="signatureName">Name of the signature.</param>
        public PdfSignature(PdfDocumentBase document, PdfPageBase page, PdfCertificate certificate, string signatureName)
        {
            if (document == null)
            {
                throw new System.ArgumentNullException("document");
            }
            if (page == null)
            {
                throw new System.ArgumentNullException("page");
            }
            if (certificate == null) throw new System.ArgumentNullException("certificate");

            fieldPage = page;
            this.certificate = certificate;
            this.doc = document;
            // Passes this instance to the field, unlike the PdfNewPage constructor.
            field = new PdfSignatureField(page, signatureName, this);
            PdfForm form = document.GetForm();
            // A PdfFormWidget keeps its fields in FieldsWidget, so the new field goes there; any
            // other form takes it in Fields.
            if (form as PdfFormWidget != null)
                (form as PdfFormWidget).FieldsWidget.Add(field);
            else form.Fields.Add(field);
            // The following steps repeat the PdfNewPage constructor's order: flags, save hooks,
            // handler, registered content, V entry, Ff of 0, then SetSuspended(false).
            form.SignatureFlags = SignatureFlags.SignaturesExists | SignatureFlags.AppendOnly;
            document.Catalog.AddChanging(new ChangeHandler(Catalog_BeginSave));
            field.Dictionary.AddChanging(new ChangeHandler(Dictionary_BeginSave));
            field.Widget.BeforeSave += new EventHandler(Dictionary_BeginSave);
            SignatureHandler = new PdfSignatureHandler(document, this, certificate);

            document.PdfObjects.Add(((IProvider2)SignatureHandler).Content());
            field.Dictionary.PutEntry(PdfDictionary.Keys.V, new IndirectObjectEntry(SignatureHandler));

            field.Dictionary.PutEntry(PdfDictionary.Keys.Ff.Value, new PdfNumber(0));
            SignatureHandler.SetSuspended(false);
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="PdfSignature"/> class for an existing signature field widget.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="page">The page.</param>
        /// <param name="certificate">The X509 certificate.</param>
        /// <param name="signatureName">Name of the signature.</param>
        /// <param name="fieldWidget">The signature field widget.</param>
        public PdfSignature(PdfDocumentBase document, PdfPageBase page, PdfCertificate certificate, string signatureName, PdfSignatureFieldWidget fieldWidget)
        {
            if (document == null)
            {
                throw new System.ArgumentNullException("document");
            }
            if (page == null)
            {
                throw new System.ArgumentNullException("page");
            }
            if (certificate == null) throw new System.ArgumentNullException("certificate");

            fieldPage = page;
            this.certificate = certificate;
            doc = document;
            // No new field is created; the given widget is used and the field member stays null,
            // which sends the save hooks down their widget branch.
            this.fieldWidget = fieldWidget;
            PdfForm form = document.GetForm();
            form.SignatureFlags = SignatureFlags.SignaturesExists | SignatureFlags.AppendOnly;
            document.Catalog.AddChanging(new ChangeHandler(Catalog_BeginSave));
            // Only the dictionary hook is added here, and for a widget that hook both sets the
            // attachment state and draws the appearance.
            this.fieldWidget.Dictionary.AddChanging(new ChangeHandler(Dictionary_BeginSave));
            SignatureHandler = new PdfSignatureHandler(document, this, certificate);

            document.PdfObjects.Add(((IProvider2)SignatureHandler).Content());
            // The V entry goes into the existing widget's dictionary, pointing indirectly at the
            // new handler.
            this.fieldWidget.Dictionary.PutEntry(PdfDictionary.Keys.V, new IndirectObjectEntry(SignatureHandler));

            this.fieldWidget.Dictionary.PutEntry(PdfDictionary.Keys.Ff.Value, new PdfNumber(0));
            SignatureHandler.SetSuspended(false);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfSignature"/> class.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="page">The page.</param>
        /// <param name="certificate">The X509 certificate.</param>
        /// <param name="signatureName">Name of the signature.</param>
        public PdfSignature(PdfDocument document, PdfPageBase page, PdfCertificate certificate, string signatureName)
            : this(document.AllocatedDocument, page, certificate, signatureName)
        {
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfSignature"/> class.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="page">The page.</param>
        /// <param name="certificate">The X509 certificate.</param>
        /// <param name="signatureName">Name of the signature.</param>
        /// <param name="fieldWidget">The signature field widget.</param>
        public PdfSignature(PdfDocument document, PdfPageBase page, PdfCertificate certificate, string signatureName,PdfSignatureFieldWidget fieldWidget)
            : this(document.AllocatedDocument, page, certificate, signatureName, fieldWidget)
        {
        }
        #endregion
        #region Methods

        /// <summary>
        /// Runs when the catalog changes during save; when not certificated it returns without
        /// touching the catalog.
        /// </summary>
        private void Catalog_BeginSave(object sender, PayloadEventArgs e)
        {
            PdfObjectDictionary cat;
            if (!certificated)
            {
                return;
            }
            // The Legal entry may be stored indirectly, so it is resolved first; anything that is
            // not a PdfObjectDictionary is treated as missing and replaced.
            cat = PdfFileWriter.ResolveObject(doc.Catalog[PdfDictionary.Keys.Legal]) as PdfObjectDictionary;
            if (cat == null)
            {
                // With no Legal dictionary, a new one is built holding only the ContentsOf
                // reference to this handler and stored in the catalog.
                cat = new PdfObjectDictionary();
                cat[PdfDictionary.Keys.ContentsOf] = new IndirectObjectEntry(SignatureHandler);
                doc.Catalog[PdfDictionary.Keys.Legal] = cat;
                return;
            }
            // An existing ContentsOf entry is kept, so a second certified signature does not
            // replace the first one's reference.
            if (!cat.ContainsName(PdfDictionary.Keys.ContentsOf))
            {
                cat.PutEntry(PdfDictionary.Keys.ContentsOf, new IndirectObjectEntry(SignatureHandler));
            }
        }
        /// <summary>
        /// Runs when the field or widget dictionary changes during save; it sets that dictionary's
        /// attachment state from doc.Security.Enabled and, for a widget, redraws the appearance.
        /// </summary>
        private void Dictionary_BeginSave(object sender, PayloadEventArgs e)
        {
            if (field != null)
            {
                field.Dictionary.SetIsAttached(doc.Security.Enabled);
            }
            else
            {
                fieldWidget.Dictionary.SetIsAttached(doc.Security.Enabled);
            }
            if (fieldWidget != null)
            {
                CreateAppearanceState(fieldWidget);
            }
        }

        /// <summary>
        /// Raised by the new field's widget BeforeSave; only this path draws the appearance for a
        /// field created by a constructor.
        /// </summary>
        private void Dictionary_BeginSave(object sender, EventArgs e)
        {
            if (field != null)
            {
                CreateAppearanceState(field);
            }
        }
        /// <summary>
        /// Draws into the widget's normal appearance template.
        /// </summary>
        private void CreateAppearanceState(PdfSignatureField field)
        {

            CreateAppearanceState(field.Widget.Appearance.Normal);
        }
        /// <summary>
        /// Draws into the normal template and then applies it to the widget, which the new field
        /// path does not need.
        /// </summary>
        private void CreateAppearanceState(PdfSignatureFieldWidget field)
        {
            CreateAppearanceState(field.Widget.Appearance.Normal);
            field.ApplyTemplate(field.Widget.Appearance.Normal);
        }
        private void CreateAppearanceState(PdfTemplate template)
        {
            // Saving and restoring around the drawing keeps the template's graphics state the same
            // before and after the appearance is drawn.
            PdfGraphicsState state = template.Graphics.Save();
            PdfCanvas canvas = template.Graphics;
            PdfSolidBrush brush = new PdfSolidBrush(Color.Black);
            // The null format is passed on but replaced inside each drawing method with a
            // left-aligned, top-aligned format.
            PdfStringFormat format = null;
            // x and y give a 5-point padding from the top-left corner.
            float x = 5f;
            float y = 5f;
            // The text column is half the client width less the padding; for a 200-wide template
            // maxWidth is 95.
            float maxWidth = template.Graphics.ClientSize.Width / 2 - 5;
            // Reads the obsolete property, because config_Graphic alone decides which parts are
            // drawn.
            ConfiguerGraphicType temType = ConfigGraphicType;
            switch (temType)
            {
                case ConfiguerGraphicType.No:
                    CreateSignDetail(canvas, brush, format, maxWidth, x, y);
                    break;
                case ConfiguerGraphicType.Picture:
                     CreateSignImage(canvas, ConfiguerGraphicPath, x, y);
                    break;
                case ConfiguerGraphicType.Text:
                    CreateSigner(canvas, brush, format, maxWidth, x, y);
                    break;
                case ConfiguerGraphicType.PictureSignInformation:
                    CreateSignImage(canvas, ConfiguerGraphicPath, x, y);
                    CreateSignDetail(canvas, brush, format, maxWidth, x, y);
                    break;
                case ConfiguerGraphicType.TextSignInformation:
                    CreateSigner(canvas, brush, format, maxWidth, x, y);
                    CreateSignDetail(canvas, brush, format, maxWidth, x, y);
                    break;
                case ConfiguerGraphicType.SignInformationPicture:
                  
                    // The image is placed at x = maxWidth, which is 95 for a 200-wide template, so
                    // it sits in the right half while the details start at x = 5.
                    CreateSignImage(canvas, ConfiguerGraphicPath, maxWidth, y);
                    CreateSignDetail(canvas, brush, format, maxWidth, x, y);
                    break;
            }
            // Restores the state saved at the start.
            template.Graphics.Restore(state);
        }
        /// <summary>
        /// Draws the signer name in the top-left area; the px and py values passed in are ignored
        /// and reset to 5.
        /// </summary>
        private void CreateSigner(PdfCanvas ca, PdfSolidBrush brush, PdfStringFormat f, float maxWidth, float px, float py)
        {
            f = new PdfStringFormat(PdfTextAlignment.Left, PdfVerticalAlignment.Top);
            PdfFont font;

            // The font comes from the DigitalSigner entry when present; since SignInfoFont creates
            // the dictionary on read, the null test never applies, and a value that is not a
            // PdfFont yields a null font.
            if (SignInfoFont != null && SignInfoFont.Count > 0 && SignInfoFont.ContainsKey(SignInfoType.DigitalSigner))
            {
                font = SignInfoFont[SignInfoType.DigitalSigner] as PdfFont;
            }
            else
            {
                // Default name font is 16-point Helvetica.
                font = new PdfFont(PdfFontFamily.Helvetica, 16);
            }
            px = 5;
            py = 5;
            if (!string.IsNullOrEmpty(Name))
            {
                // The wrap width is narrowed by 25 more points: with maxWidth 95, lines break at
                // 70.
                DrawString(ca, font, brush, f, Name, px, ref py, maxWidth - 25);
            }
        }
        /// <summary>
        /// Draws up to six lines of details in a fixed order (name, distinguished name, reason,
        /// location, contact, date), each advancing py through DrawString so they stack.
        /// </summary>
        private void CreateSignDetail(PdfCanvas c, PdfSolidBrush b, PdfStringFormat f, float maxWidth, float px, float py)
        {
            string name = string.Empty;
            PdfFontBase font;
            // The details font defaults to 8-point Helvetica unless a SignInformation entry
            // exists; its value is read with an "as" cast, so a non-font entry yields null.
            if (SignInfoFont == null)
            {
                font = new PdfFont(PdfFontFamily.Helvetica, 8);
            }
            else
            {
                if (SignInfoFont.Count > 0)
                {
                    if (SignInfoFont.ContainsKey(SignInfoType.SignInformation))
                    {
                        font = SignInfoFont[SignInfoType.SignInformation] as PdfFontBase;
                    }
                    else
                    {
                        font = new PdfFont(PdfFontFamily.Helvetica, 8);
                    }
                }
                else
                {
                    font = new PdfFont(PdfFontFamily.Helvetica, 8);
                }
            }
            f = new PdfStringFormat(PdfTextAlignment.Left, PdfVerticalAlignment.Top);
            // With no image or name on the left, the details start at the left padding; otherwise
            // they start at half the client width, 100 for a 200-wide template.
            if (ConfigGraphicType == ConfiguerGraphicType.No || ConfigGraphicType == ConfiguerGraphicType.SignInformationPicture)
            {
                px = 5;
            }
            else
            {
                px = c.ClientSize.Width / 2;
            }
            py = 5;

            // Each item is drawn only when its flag is set in ShowConfiguerText, and the enum
            // comparison with zero tests that bit.
            if ((ShowConfiguerText & SignatureConfiguerText.Name) > 0)
            {
                // The label is put in front only when IsTag is true and the label is non-empty; a
                // label with an empty value is still drawn on its own, and nothing is drawn when
                // both are empty.
                if (!string.IsNullOrEmpty(NameLabel) && IsTag)
                {
                    name = NameLabel;
                }
                if (!string.IsNullOrEmpty(Name))
                {
                    name += Name;
                }
                if (!string.IsNullOrEmpty(name))
                {
                    DrawString(c, font, b, f, name, px, ref py, maxWidth);
                }
            }
            name = string.Empty;

            if ((ShowConfiguerText & SignatureConfiguerText.DistinguishedName) > 0)
            {
                if (!string.IsNullOrEmpty(DistinguishedNameLabel) && IsTag)
                {
                    name = DistinguishedNameLabel;
                }
                if (!string.IsNullOrEmpty(DistinguishedName))
                {
                    name += DistinguishedName;
                }
                if (!string.IsNullOrEmpty(name))
                {
                    DrawString(c, font, b, f, name, px, ref py, maxWidth);
                }
            }
            name = string.Empty;

            if ((ShowConfiguerText & SignatureConfiguerText.Reason) > 0)
            {
                if (!string.IsNullOrEmpty(ReasonLabel) && IsTag)
                {
                    name = ReasonLabel;
                }
                if (!string.IsNullOrEmpty(Reason))
                {
                    name += Reason;
                }
                if (!string.IsNullOrEmpty(name))
                {
                    DrawString(c, font, b, f, name, px, ref py, maxWidth);
                }
            }
            name = string.Empty;

            if ((ShowConfiguerText & SignatureConfiguerText.Location) > 0)
            {
                if (!string.IsNullOrEmpty(LocationInfoLabel) && IsTag)
                {
                    name = LocationInfoLabel;
                }
                if (!string.IsNullOrEmpty(LocationInfo))
                {
                    name += LocationInfo;
                }
                if (!string.IsNullOrEmpty(name))
                {
                    DrawString(c, font, b, f, name, px, ref py, maxWidth);
                }
            }
            name = string.Empty;

            if ((ShowConfiguerText & SignatureConfiguerText.Contact) > 0)
            {
                if (!string.IsNullOrEmpty(ContactInfoLabel) && IsTag)
                {
                    name = ContactInfoLabel;
                }
                if (!string.IsNullOrEmpty(ContactInfo))
                {
                    name += ContactInfo;
                }
                if (!string.IsNullOrEmpty(name))
                {
                    DrawString(c, font, b, f, name, px, ref py, maxWidth);
                }
            }
            name = string.Empty;

            if ((ShowConfiguerText & SignatureConfiguerText.Date) > 0)
            {
                if (!string.IsNullOrEmpty(DateLabel) && IsTag)
                {
                    name = DateLabel;
                }
                // MinValue is the "not set" value, so only a label can appear then.
                if (Date != DateTime.MinValue)
                {
                    // The date is appended with DateTime's default string form, so its text
                    // follows the current culture.
                    name += Date;
                }
                if (!string.IsNullOrEmpty(name))
                {
                    DrawString(c, font, b, f, name, px, ref py, maxWidth);
                }
            }
        }
       
        /// <summary>
        /// A non-empty filePath wins over SignImageSource.
        /// </summary>
        private void CreateSignImage(PdfCanvas canvas, string filePath,float pX,float pY)
        {
            PdfImage image;
            
            if (!string.IsNullOrEmpty(filePath))
            {
                image = PdfImage.FromFile(filePath);
            }
            else
            {
                image = SignImageSource;
            }
            // Stretch mode fills the whole annotation bounds from the origin and ignores pX and
            // pY.
            if (IsConfiguerGraphicFilledBounds)
            {
                canvas.DrawImage(image, 0f, 0f, Bounds.Width, Bounds.Height);
            }
            else
            {
                // Otherwise the image is inset by the padding on each side: a 100 by 40 image at
                // pX = pY = 5 is drawn 90 by 30 at (5, 5).
                canvas.DrawImage(image, pX, pY, image.Width - (pX * 2), image.Height - (pY * 2));
            }
           

        }
        /// <summary>
        /// Greedy line wrap that grows each line one character at a time until its measured width
        /// reaches maxWdith, draws it, moves py down and carries on with the rest; because py is by
        /// ref, the caller's next item starts below the last line.
        /// </summary>
        private void DrawString(PdfCanvas canvas, PdfFontBase font, PdfSolidBrush brush, PdfStringFormat format, string str, float pX, ref float py,float maxWdith)
        {
            int totalLength = 0;
            int count = 0;
            int length = 0;
            string s = string.Empty;
            while (count < str.Length)
            {
                // The character that makes the width reach the limit stays in the line: with
                // 12-point-wide characters and a limit of 50, the fourth character gives 48 and
                // the fifth gives 60, so five characters are drawn.
                while (count < str.Length)
                {
                    count++;
                    length++;
                    s = str.Substring(totalLength, length);
                    SizeF size = font.MeasureString(s);
                    if (!(size.Width < maxWdith))
                    {
                        break;
                    }
                }
                // Trimming only affects what is drawn; the untrimmed length still advances the
                // start index below, so no characters are skipped or repeated.
                canvas.DrawString(s.Trim(), font, brush, pX, py, format);
                // Moves down by 0.83 of the line height (half plus a third), so a 10-point-high
                // line moves py by 8.3.
                py += font.MeasureString(s).Height / 2 + font.MeasureString(s).Height * 0.33f;
                // Advances the start of the next substring past this line.
                totalLength += s.Length;
                s = string.Empty;
                length = 0;
            }

        }
        /// <summary>
        /// Verifies a signature.
        /// </summary>
        /// <returns>
        /// The result of the verification is returned as a successful compare to the specified PublicKey.
        /// </returns>
        public bool VerifySignature()
        {
            // The reported parameter name is "document", since doc is only set by the constructors
            // or PdfDocBase.
            if (doc == null)
                throw new ArgumentNullException("document");
            // Verification is left to the document, matched by signatureName.
            return doc.VerifySignature(signatureName);
        }

        /// <summary>
        /// Checks whether the document has been modified after it was signed.
        /// </summary>
        /// <returns>
        /// The result reported for the signature of this instance.
        /// </returns>
        public bool VerifyDocModified()
        {
            // The reported parameter name is "byteRange", although doc is the value checked.
            if (doc == null)
                throw new ArgumentNullException("byteRange");
            if (doc is EditablePdfDocument)
                return (doc as EditablePdfDocument).IsSignatureBroken(signatureName);
            // Any document that is not an EditablePdfDocument reports true without a check.
            return true;
        }
        #endregion
    }

}
