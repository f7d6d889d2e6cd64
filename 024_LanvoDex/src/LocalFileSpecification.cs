internal partial class LocalFileSpecification : LanvoDex.General.PdfFileSpecificationBase {
    /// <summary>
    /// Stores an empty fullPath and the path type before FileName is assigned, so both fields are
    /// already set when that setter runs.
    /// </summary>
    public LocalFileSpecification(string fileName, LanvoDex.Actions.PdfFilePathType pathType) : base(fileName) {
        fullPath = string.Empty;
        this.pathType = pathType;
        FileName = fileName;
    }
    public override string FullPath {
        get {
            return fullPath;
        }
        // Null throws ArgumentNullException and empty throws ArgumentException, and for any
        // pathType other than Absolute or Relative a valid value leaves fullPath unchanged.
        set {
            if (value == null) {
                throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 16));
            }
            if (value.Length == 0) {
                throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 16));
            }
            if (pathType == LanvoDex.Actions.PdfFilePathType.Absolute) {
                // Splitting on backslash separates a bare name from a path: "report.pdf" gives one
                // part, while "dir\report.pdf" gives two parts with "dir" first.
                string[] parts = value.Split(new char[] { '\\' });
                if (parts.Length <= 1) {
                    try {
                        // A bare name is resolved against the current directory, and if
                        // GetFullPath throws, fullPath becomes empty instead of failing.
                        fullPath = System.IO.Path.GetFullPath(value);
                    } catch {
                        fullPath = string.Empty;
                    }
                } else if (!HasOnlyAllowedCharacters(parts[0])) {
                    // This call has no catch, unlike the single-part case, so an invalid path
                    // throws out of the setter.
                    fullPath = System.IO.Path.GetFullPath(value);
                } else {
                    // A first segment made only of allowed characters keeps the value exactly as
                    // given.
                    fullPath = value;
                }
            } else if (pathType == LanvoDex.Actions.PdfFilePathType.Relative) {
                fullPath = value;
            }
        }
    }
    /// <summary>
    /// Builds the allowed set from a fetched string, its lowercase form and the same string again,
    /// then checks each character, so an empty text returns true.
    /// </summary>
    private bool HasOnlyAllowedCharacters(string text) {
        string allowed = LanvoDex.Actions.PdfNamedAction.b("", 19);
        allowed = string.Concat(allowed, allowed.ToLower(), LanvoDex.Actions.PdfNamedAction.b("", 19));
        for (int i = 0; i < text.Length; i++) {
            if (!allowed.Contains(text[i].ToString())) {
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// Writes FileName rather than FullPath, formatted with a flag that is true only for Relative
    /// paths.
    /// </summary>
    protected override void Save() {
        bool relative = pathType == LanvoDex.Actions.PdfFilePathType.Relative;
        string formatted = FormatFileName(FileName, relative);
        Dictionary.jrl(LanvoDex.Actions.PdfNamedAction.b("", 4), (IEnabledCheck)new PdfString(formatted));
    }
}
