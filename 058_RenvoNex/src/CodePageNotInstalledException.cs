/// <summary>
/// Exception for a charset or code page that is not installed; each constructor only forwards its
/// arguments to CharsetException, which holds the message and serialization logic.
/// </summary>
internal class CodePageNotInstalledException : CharsetException {
    public CodePageNotInstalledException(int codePage) : base(codePage) {
    }
    public CodePageNotInstalledException(string charset) : base(charset) {
    }
    public CodePageNotInstalledException(int codePage, string message) : base(codePage, message) {
    }
    /// <summary>
    /// Serialization constructor, passing the stored state straight to the base.
    /// </summary>
    protected CodePageNotInstalledException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) {
    }
    /// <summary>
    /// Internal callers give both the name and the number but no message; the fixed string
    /// "NotInstalledCharsetCodePage" goes to the base in its place.
    /// </summary>
    internal CodePageNotInstalledException(string charset, int codePage) : base(charset, codePage, "NotInstalledCharsetCodePage") {
    }
    public CodePageNotInstalledException(string charset, string message) : base(charset, message) {
    }
    public CodePageNotInstalledException(int codePage, string message, System.Exception innerException) : base(codePage, message, innerException) {
    }
    public CodePageNotInstalledException(string charset, string message, System.Exception innerException) : base(charset, message, innerException) {
    }
}
