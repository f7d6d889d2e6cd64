/// <summary>
/// Subclass of FatalParseException that adds no members; each constructor passes its arguments
/// unchanged to the matching base constructor.
/// </summary>
internal class ChainedException : FatalParseException {
    public ChainedException() {
    }
    public ChainedException(string message) : base(message) {
    }
    public ChainedException(string message, System.Exception innerException) : base(message, innerException) {
    }
    /// <summary>
    /// Takes the standard serialization pair and lets the base constructor read the stored state.
    /// </summary>
    public ChainedException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) {
    }
}
