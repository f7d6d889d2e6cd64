/// <summary>
/// Exception for parse failures. Each of its four constructors only passes its arguments to
/// ParseException2, including the one used for deserialization.
/// </summary>
internal class ParserException : ParseException2 {
	public ParserException() : 
		base() {
		
	}
	public ParserException(
	string message) : 
		base(message) {
		
	}
	public ParserException(
	string message, 
	System.Exception innerException) : 
		base(message, innerException) {
		
	}
	public ParserException(
	System.Runtime.Serialization.SerializationInfo info, 
	System.Runtime.Serialization.StreamingContext context) : 
			base(info, context) {
		
	}
}
