/// <summary>
/// Internal exception type; each of its constructors forwards its arguments unchanged to the
/// matching System.Exception constructor.
/// </summary>
internal class IncorrectWriteException : System.Exception {
	private const string DefaultMessage = "Incorrect writes process";

	internal IncorrectWriteException(string message) : base(message) {

	}

	internal IncorrectWriteException(string message, System.Exception innerException) : base(message, innerException) {

	}

	/// <summary>
	/// Rebuilds the exception from serialized data by handing info and context to the base
	/// constructor.
	/// </summary>
	internal IncorrectWriteException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) {
	}
}
