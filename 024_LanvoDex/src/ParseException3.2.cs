/// <summary>
/// A member-free subclass of FatalParseException whose constructors forward their arguments to the
/// base; the parameterless one implicitly calls the base's parameterless constructor.
/// </summary>
internal class ParseException3 : FatalParseException {
	public ParseException3 ( ) {
	}
	public ParseException3 ( string message ) : base(message) {
	}
	public ParseException3 ( string message, System.Exception innerException ) : base(message, innerException) {
	}
	public ParseException3 ( System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context ) : base(info, context) {
	}
}
