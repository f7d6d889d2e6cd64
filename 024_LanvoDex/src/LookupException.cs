/// <summary>
/// Adds no state to FatalParseException: its four constructors pass a message, an inner exception
/// or serialization data unchanged to the base constructor.
/// </summary>
internal class LookupException : FatalParseException {
	public LookupException ( ) {
	}
	public LookupException ( string message ) : base(message) {
	}
	public LookupException ( string message, System.Exception innerException ) : base(message, innerException) {
	}
	public LookupException ( System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context ) : base(info, context) {
	}
}
