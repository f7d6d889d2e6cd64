/// <summary>
/// Derives from ServiceException rather than FatalParseException and adds nothing, forwarding
/// message, inner exception or serialization info and context to the base.
/// </summary>
internal class StateException : ServiceException {
	public StateException ( ) {
	}
	public StateException ( string message ) : base(message) {
	}
	public StateException ( string message, System.Exception innerException ) : base(message, innerException) {
	}
	public StateException ( System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context ) : base(info, context) {
	}
}
