internal partial class ExternalFileSpecification : LanvoDex.General.PdfFileSpecificationBase {
    /// <summary>
    /// The body runs after the base constructor and sets the fileName field to empty, so FileName
    /// reads empty until it is assigned.
    /// </summary>
    public ExternalFileSpecification(string fileName) : base(fileName) {
        this.fileName = string.Empty;
    }
    public override string FileName {
        get {
            return fileName;
        }
        // Null throws ArgumentNullException and empty throws ArgumentException, while an equal
        // value leaves the field untouched.
        set {
            if (value == null) {
                throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 3));
            }
            if (value.Length == 0) {
                throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 3));
            }
            if (fileName != value) {
                fileName = value;
            }
        }
    }
    /// <summary>
    /// Base initialization runs first, and then a PdfName entry is added to Dictionary through jrl.
    /// </summary>
    protected override void Initialize() {
        base.Initialize();
        Dictionary.jrl(LanvoDex.Actions.PdfNamedAction.b("", 19), (IEnabledCheck)new PdfName(LanvoDex.Actions.PdfNamedAction.b("", 19)));
    }
    /// <summary>
    /// Stores the current FileName as a PdfString entry in Dictionary through jrl.
    /// </summary>
    protected override void Save() {
        Dictionary.jrl(LanvoDex.Actions.PdfNamedAction.b("", 7), (IEnabledCheck)new PdfString(FileName));
    }
}
