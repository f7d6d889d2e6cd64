/*
 * Holds the data for one digital signature on a PDF page: reason, location, contact, date, signer,
 * display labels and graphic settings. The constructors that take a page check their arguments,
 * then create a signature field or take a supplied widget, and add it to the document's form. They
 * mark the form as holding signatures and register two begin-save handlers. They also build a
 * SignatureHandler, add its element to the document's objects and point the field dictionary at
 * it. At save time, Catalog_BeginSave may add the handler to a catalog dictionary, and
 * Dictionary_BeginSave copies the document's security state onto the field. The certificate can be
 * loaded lazily from the document by signature name.
 */
using System;
using LanvoDex.Annotations.Appearance;

namespace LanvoDex.Security
{
    /// <summary>
    /// Represents a digital signature in PDF document.
    /// </summary>
    public class PdfSignature
    {
        /// <summary>
        /// Created in each page-taking constructor from the document, this instance and the
        /// certificate; its element is added to the document's objects, the field dictionary refers
        /// to it, and Catalog_BeginSave may also refer to it when Certificated is true.
        /// </summary>
        SignatureHandler signatureHandler;

        /// <summary>
        /// The widget constructor sets only signatureFieldWidget, and the other page-taking
        /// constructors set only signatureField; Field and Dictionary_BeginSave choose between them
        /// by testing signatureField for null.
        /// </summary>
        LanvoDex.Fields.PdfSignatureField signatureField;
        LanvoDex.Widget.PdfSignatureFieldWidget signatureFieldWidget;
        PdfCertificate certificate;
        /// <summary>
        /// Reason of signature.
        /// </summary>
        string reason;
        PdfPageBase page;
        /// <summary>
        /// Location of signature.
        /// </summary>
        string locationInfo;
        /// <summary>
        /// Contact ingfomation.
        /// </summary>
        string contactInfo;

        /// <summary>
        /// Read at save time by Catalog_BeginSave, so changing it after construction still changes
        /// what is written; the setter refuses changes once the catalog already holds the entry.
        /// </summary>
        bool certificated;
        private PdfCertificationFlags documentPermissions = PdfCertificationFlags.ForbidChanges;
        /// <summary>
        /// Set by the constructors or by PdfDocBase; the Certificated setter, the Certificate
        /// getter, both save handlers and VerifySignature all read it.
        /// </summary>
        PdfDocumentBase document;

        Uri timeStampServer;
        /// <summary>
        /// Only the parameterless constructor sets this to true; the page-taking constructors leave
        /// it at the default false.
        /// </summary>
        bool drawFieldAppearance;

        System.DateTime date;

        /// <summary>
        /// The key passed to GetSignatureContents and VerifySignature; the constructors hand their
        /// signatureName to the field but do not store it here, so it is set only through
        /// SignatureName.
        /// </summary>
        string signatureName;

        string digitalSigner;
        string digitalSignerLable;
        string distinguishedName;
        bool isTag;

        ConfiguerGraphicType confiurGraphicType;

        string  m_strConfiguerGraphicPath;

        string reasonlabel;
        string datelabel;
        string contactinfolabel;
        string locationinfolabel;

        bool m_bConfiguerGraphicFilledBounds;



        /// <summary>
        /// Returns signatureField when present, otherwise the widget; it is null when neither was
        /// set, as after the parameterless constructor.
        /// </summary>
        internal LanvoDex.Fields.PdfField Field
        {
            get
            {
                if (signatureField == null)
                {
                    return  this.signatureFieldWidget;

                }

                return  this.signatureField;
            }
        }

        /// <summary>
        /// Gets signature appearence.
        /// </summary>
        public PdfAppearance Appearence
        {
            get
            {
                return this.signatureField.Appearance;
            }
        }

        /// <summary>
        /// Get or set the location of the signature.
        /// </summary>
        public System.Drawing.PointF Location
        {
            get
            {
                return  this.signatureField.Location;
            }
            set
            {
                this.signatureField.Location = value;
            }
        }

        /// <summary>
        /// Get or set the size of the signature.
        /// </summary>
        public System.Drawing.RectangleF Bounds
        {
            get
            {
                return  this.signatureField.Bounds;
            }
            set
            {
                this.signatureField.Bounds = value;
            }
        }

        public string ContactInfo
        {
            get
            {
                return contactInfo;
            }
            set
            {
                contactInfo = value;
            }
        }

        public string Reason
        {
            get
            {
                return reason;
            }
            set
            {
                reason = value;
            }
        }

        public string LocationInfo
        {
            get
            {
                return locationInfo;
            }
            set
            {
                locationInfo = value;
            }
        }

        public bool Certificated
        {
            get
            {
                return this.certificated;
            }
            set
            {
                // Reads a catalog entry and dereferences it to a dictionary. If that dictionary
                // already contains the key, the setter throws and certificated keeps its old
                // value, whether the new value is true or false. This needs document to be set.
                PdfDictionary dictionary
        = PdfDocumentWriter2.Dereference(document.Catalog.GetValue(LanvoDex.Actions.PdfNamedAction.DecryptString("", 8))) as PdfDictionary;
                if (dictionary != null && dictionary
        .ContainsKey(LanvoDex.Actions.PdfNamedAction.DecryptString("", 8)))
                {
                    throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 8));
                }

                this.certificated = value;
            }
        }

        public PdfCertificationFlags DocumentPermissions
        {
            get
            {
                return  this.documentPermissions;
            }
            set
            {
                this.documentPermissions = value;
            }
        }

        public PdfCertificate Certificate
        {
            get
            {


                // Loads the certificate once: it casts the cross table's document to
                // LoadedNorvoTor and asks for the contents stored under signatureName. A result is
                // cached, but a null result is returned without caching, so a later call tries
                // again.
                if (this.certificate == null)
                {
                    LoadedNorvoTor loadedDocument
            = document.CrossTable.Document as LoadedNorvoTor;
                    byte[] contents
            = loadedDocument
            .GetSignatureContents(signatureName);
                    if (contents
            != null)
                    {
                        this.certificate = new PdfCertificate(contents
            );
                    }
                    else
                    {
                        return null;
                    }

                }
                return this.certificate;
            }
            set
            {
                this.certificate = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether signature visible.
        /// </summary>
        public bool Visible
        {
            get
            {

                // The signature counts as visible only when both dimensions are non-zero; for
                // example, a 0 by 50 field returns false at the width check.
                if (this.signatureField.Size.Width == 0.0f)
                {
                    return false;
                }
                if (this.signatureField.Size.Height == 0.0f)
                {
                    return false;
                }

                return true;
            }
        }

        // Check time stamp server address.
        internal Uri TimeStampServer
        {
            get
            {
                return timeStampServer
        ;
            }
            set
            {
                timeStampServer
        = value;
            }
        }

        // Check draw signature field visual appearance or not.
	    internal bool DrawFieldAppearance
	    {
		    get
		    {
                return drawFieldAppearance;
		    }
	    }

        // Get or set the signature date.
        public DateTime Date
        {
            get
            {
                return date;
            }
            set
            {
                date = value;
            }
        }

        internal string SignatureName
        {
            get
            {
                return  this.signatureName;
            }
            set
            {
                this.signatureName = value;
            }
        }

        /// <summary>
        /// Write-only; within this class, this is the only way to give a document to an instance
        /// built by the parameterless constructor.
        /// </summary>
        internal PdfDocumentBase PdfDocBase
        {
            set
            {
                this.document = value;
            }
        }

        /// <summary>
        /// Gets or sets the digital signer.
        /// </summary>
        /// <value>The digital signer.</value>
        public string DigitalSigner
        {
            get
            {
                return this.digitalSigner;
            }
            set
            {
                this.digitalSigner = value;
            }
        }

        /// <summary>
        /// Gets or sets the digital signer lable.
        /// </summary>
        /// <value>The digital signer lable.</value>
        public string DigitalSignerLable
        {
            get
            {
                return this.digitalSignerLable;
            }
            set
            {
                this.digitalSignerLable = value;
            }
        }

        /// <summary>
        /// Gets or sets the distinguished name from the certificate.
        /// </summary>
        /// <value>The distinguished name.</value>
        public string DistinguishedName
        {
            get
            {
                return this.distinguishedName;
            }
            set
            {
                this.distinguishedName = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is tag.
        /// </summary>
        /// <value><c>true</c> if this instance is tag; otherwise, <c>false</c>.</value>
        public bool IsTag
        {
            get
            {
                return this.isTag;
            }
            set
            {
                this.isTag = value;
            }
        }

        public ConfiguerGraphicType ConfigGraphicType
        {
            get
            {
                return this.confiurGraphicType;
            }
            set
            {
                this.confiurGraphicType = value;
            }
        }

        public string ConfiguerGraphicPath
        {
            get
            {
               return  this.m_strConfiguerGraphicPath;
            }
            set
            {
               this.m_strConfiguerGraphicPath = value;
            }
        }

        public bool IsConfiguerGraphicFilledBounds
        {
            get
            {
                return this.m_bConfiguerGraphicFilledBounds;
            }
            set
            {
                this.m_bConfiguerGraphicFilledBounds = value;
            }
        }

        public string ReasonLabel
        {
            get { return this.reasonlabel; }
            set { this.reasonlabel = value; }
        }

        public string DateLabel
        {
            get { return this.datelabel; }
            set { this.datelabel = value; }
        }

        public string ContactInfoLabel
        {
            get { return this.contactinfolabel; }
            set { this.contactinfolabel = value; }
        }

        public string LocationInfoLabel
        {
            get { return this.locationinfolabel; }
            set { this.locationinfolabel = value; }
        }


        /// <summary>
        /// PdfSignature constructor. Used to construct a PdfSignature instance.
        /// </summary>
        public PdfSignature()
        {
            // Creates no field, document or handler, and registers no save handlers; only
            // drawFieldAppearance is set.
            this.drawFieldAppearance = true;
           
        }

        /// <summary>
        /// PdfSignature constructor. Used to construct a PdfSignature instance.
        /// </summary>
        /// <param name="page">Page which signature relative to.</param>
        /// <param name="cert">Signature certificate.</param>
        /// <param name="signatureName">Signature name.</param>
        public PdfSignature(PdfNewPage page, PdfCertificate cert, string signatureName)
        {
            PdfDocumentBase doc;
            // All checks run before any state changes, so a null argument leaves the document's
            // form untouched.
            if (page == null)
                throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 5));

            if (cert == null)
                throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 5));

            this.page = page;
            this.certificate = cert;
            // The field is built first because its dictionary receives the begin-save handler and
            // the handler reference below.
            signatureField = new LanvoDex.Fields.PdfSignatureField(page, signatureName);
            // Unlike the other constructors, this one takes the document from the page rather than
            // from a parameter.
            doc = page.Document;
            this.document = doc;
            //  Register signature field to document.
            doc.Form.Fields.Add(signatureField);

            //  We have signatures.
            doc.Form.SignatureFlags = SignatureFlags.SignaturesExists | SignatureFlags.AppendOnly;
            // The catalog entry is decided in Catalog_BeginSave at save time rather than here, so
            // Certificated can still be set after construction.
            doc.Catalog.AddBeginSaveHandler(new ChangeHandler(Catalog_BeginSave));

            // This keeps the field dictionary's encryption state in step with the document's
            // security when it is saved.
            signatureField.Dictionary.AddBeginSaveHandler(new ChangeHandler(Dictionary_BeginSave));

            // The handler receives this instance, so it can read the signature properties set
            // after construction.
            signatureHandler = new SignatureHandler(doc, this, cert);
            //  Register signature to document.
            doc.PdfObjects.Add(signatureHandler.GetElement());
            // The first property links the field dictionary to the handler by an indirect
            // reference; the second stores the number zero.
            signatureField.Dictionary.SetProperty(LanvoDex.Actions.PdfNamedAction.DecryptString("", 5), new PdfReferenceHolder(signatureHandler));
            signatureField.Dictionary.SetProperty(LanvoDex.Actions.PdfNamedAction.DecryptString("", 5), new PdfNumber(0));

            // Security is switched off on the handler only after it has been added to the
            // document's objects and linked from the field.
            signatureHandler.SecurityEnabled = false;

        }

        /// <summary>
        /// PdfSignature constructor. Used to construct a PdfSignature instance.
        /// </summary>
        /// <param name="document">PdfDocument to be signed.</param>
        /// <param name="page">Page which signature relative to.</param>
        /// <param name="certificate">Signature certificate.</param>
        /// <param name="signatureName">Signature name.</param>
        public PdfSignature(PdfDocumentBase document, PdfPageBase page, PdfCertificate certificate, string signatureName)
        {
            if (document == null)
                throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 1));

            if (page == null)
                throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 1));

            if (certificate == null)
                throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 1));

            this.page = page;
            this.certificate = certificate;
            this.document = document;
            // This constructor passes this instance to the field, which the PdfNewPage constructor
            // does not.
            signatureField = new LanvoDex.Fields.PdfSignatureField(page, signatureName, this);
            Fields.PdfForm form = document.GetForm();


            // A PdfFormWidget keeps its fields in FieldsWidget, so the new field is added there;
            // any other form takes it through Fields.
            if (form is LanvoDex.Widget.PdfFormWidget)
            {
                ((LanvoDex.Widget.PdfFormWidget)form).FieldsWidget.Add(signatureField);

            }
            else
            {
                form.Fields.Add(signatureField);
            }


            //  We have signatures.
            form.SignatureFlags = SignatureFlags.SignaturesExists | SignatureFlags.AppendOnly;
            // The same save-time catalog handling as the PdfNewPage constructor; it is registered
            // on this document's catalog.
            document.Catalog.AddBeginSaveHandler(new ChangeHandler(Catalog_BeginSave));

            signatureField.Dictionary.AddBeginSaveHandler(new ChangeHandler(Dictionary_BeginSave));

            signatureHandler = new SignatureHandler(document, this, certificate);
            //  Register signature to document.
            document.PdfObjects.Add(signatureHandler.GetElement());

            // The key for both properties comes from the same DecryptString call; the first links
            // to the handler by reference, and the second stores zero.
            signatureField.Dictionary.SetProperty(LanvoDex.Actions.PdfNamedAction.DecryptString("", 1), new PdfReferenceHolder(signatureHandler));
            signatureField.Dictionary.SetProperty(LanvoDex.Actions.PdfNamedAction.DecryptString("", 1), new PdfNumber(0));

            signatureHandler.SecurityEnabled = false;

        }

        public PdfSignature(PdfDocumentBase document, PdfPageBase page, PdfCertificate certificate, string signatureName, LanvoDex.Widget.PdfSignatureFieldWidget fieldWidget)
        {
            if (document == null)
                throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 6));

            if (page == null)
                throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 6));

            if (certificate == null)
                throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 6));

            this.page = page;
            this.certificate = certificate;
            this.document = document;
            // The caller's widget is used as is and signatureField stays null, so Field,
            // Dictionary_BeginSave and the dictionary properties below all act on the widget.
            this.signatureFieldWidget = fieldWidget;
            Fields.PdfForm form = document.GetForm();


            // The widget goes to FieldsWidget for a PdfFormWidget form, and to Fields otherwise,
            // as in the field constructor.
            if (form is LanvoDex.Widget.PdfFormWidget)
            {
                ((LanvoDex.Widget.PdfFormWidget)form).FieldsWidget.Add(signatureFieldWidget);

            }
            else
            {
                form.Fields.Add(signatureFieldWidget);
            }


            //  We have signatures.
            form.SignatureFlags = SignatureFlags.SignaturesExists | SignatureFlags.AppendOnly;
            document.Catalog.AddBeginSaveHandler(new ChangeHandler(Catalog_BeginSave));

            signatureFieldWidget.Dictionary.AddBeginSaveHandler(new ChangeHandler(Dictionary_BeginSave));

            signatureHandler = new SignatureHandler(document, this, certificate);
            //  Register signature to document.
            document.PdfObjects.Add(signatureHandler.GetElement());

            // These two properties are written on the widget's dictionary, since no separate
            // signature field is created here.
            signatureFieldWidget.Dictionary.SetProperty(LanvoDex.Actions.PdfNamedAction.DecryptString("", 6), new PdfReferenceHolder(signatureHandler));
            signatureFieldWidget.Dictionary.SetProperty(LanvoDex.Actions.PdfNamedAction.DecryptString("", 6), new PdfNumber(0));

            // As in the other constructors, security is turned off on the handler after it is
            // registered.
            signatureHandler.SecurityEnabled = false;
        }


        /// <summary>
        /// PdfSignature constructor. Used to construct a PdfSignature instance.
        /// </summary>
        /// <param name="document">PdfDocument to be signed.</param>
        /// <param name="page">Page which signature relative to.</param>
        /// <param name="certificate">Signature certificate.</param>
        /// <param name="signatureName">Signature name.</param>
        public PdfSignature(PdfDocument document, PdfPageBase page, PdfCertificate certificate, string signatureName):this(document.AllocatedDocument,page,certificate,signatureName)
        {
        }


        /// <summary>
        /// Passes the document's AllocatedDocument to the widget constructor, which does all the
        /// checks and registration.
        /// </summary>
        public PdfSignature(PdfDocument document, PdfPageBase page, PdfCertificate certificate, string signatureName, LanvoDex.Widget.PdfSignatureFieldWidget fieldWidget)
            : this(document.AllocatedDocument, page, certificate, signatureName, fieldWidget)
        {
        }


        /// <summary>
        /// Handle signature before store document.
        /// </summary>
        private void Catalog_BeginSave(object sender, ResourceEventArgs e)
        {
            // Does nothing unless certificated is true. With no catalog dictionary, a new one is
            // created holding the handler reference and stored in the catalog. An existing
            // dictionary without the key gets the reference added. An existing dictionary that
            // already has the key is left as it is.
            if (this.certificated != false)
            {                
                PdfDictionary dictionary = PdfDocumentWriter2.Dereference(document.Catalog.GetValue(LanvoDex.Actions.PdfNamedAction.DecryptString("", 8))) as PdfDictionary;
                if (dictionary == null)
                {
                    dictionary = new PdfDictionary();
                    dictionary.SetValue(LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), new PdfReferenceHolder(signatureHandler));
                    document.Catalog.SetValue(LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), dictionary);
                }
                else if (!dictionary.ContainsKey(LanvoDex.Actions.PdfNamedAction.DecryptString("", 8)))
                {
                    dictionary
            .SetProperty(LanvoDex.Actions.PdfNamedAction.DecryptString("", 8), new PdfReferenceHolder(signatureHandler));
                }
            }
        }

        private void Dictionary_BeginSave(object sender, ResourceEventArgs e)
        {
            // Encryption follows document.Security.Enabled at save time, so enabling security
            // after construction still applies. The field takes priority, and the widget is used
            // only when no field exists.
            if (signatureField != null)
            {
                signatureField.Dictionary.SetEncrypted(document.Security.Enabled);
                return;
            }
            this.signatureFieldWidget.Dictionary.SetEncrypted(document.Security.Enabled);
        }
        

        /// <summary>
        /// Determine if document has been modified at signature.
        /// </summary>
        /// <returns>Boolean indicate determine result.</returns>
        public bool VerifySignature()
        {
            // An instance built by the parameterless constructor has no document until PdfDocBase
            // is set, so this throws instead of verifying.
            if (document == null)
            {
                throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 6));
            }
            return document.VerifySignature(this.signatureName);
        }
    }
}
