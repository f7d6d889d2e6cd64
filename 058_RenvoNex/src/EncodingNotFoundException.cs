/// <summary>
/// A CodePageNotFoundException subtype whose constructors all pass their arguments straight to the
/// base class and add no state of their own. A caller can name the missing encoding by code page
/// number, by charset name, or by both.
/// </summary>
internal class EncodingNotFoundException : CodePageNotFoundException {
    public EncodingNotFoundException(int codePage) : base(codePage) {}
    public EncodingNotFoundException(string charsetName) : base(charsetName) {}
    public EncodingNotFoundException(int codePage, string message) : base(codePage, message) {}
    /// <summary>
    /// The protected serialization constructor lets the base class restore its state when the
    /// exception is deserialized.
    /// </summary>
    protected EncodingNotFoundException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) {}
    /// <summary>
    /// Passes the fixed text NotInstalledCharsetCodePage as the message argument along with the
    /// name and number.
    /// </summary>
    internal EncodingNotFoundException(string charsetName, int codePage) : base(charsetName, codePage, "NotInstalledCharsetCodePage") {}
    public EncodingNotFoundException(string charsetName, string message) : base(charsetName, message) {}
    public EncodingNotFoundException(int codePage, string message, System.Exception innerException) : base(codePage, message, innerException) {}
    public EncodingNotFoundException(string charsetName, string message, System.Exception innerException) : base(charsetName, message, innerException) {}
}
