/// <summary>
/// Summary description for FontLoadException.
/// </summary>
internal class FontLoadException : StorageException
{
	/// <summary>
	/// Constructor.
	/// </summary>
	public FontLoadException()
	{}
	/// <summary>
	/// Constructor.
	/// </summary>
	public FontLoadException( string message ) : base(message)
	{}
	/// <summary>
	/// Constructor.
	/// </summary>
	public FontLoadException( string message, System.Exception innerException ) : base(message, innerException)
	{}
	/// <summary>
	/// Called by the runtime when a serialized instance is restored; the StorageException
	/// constructor reads the saved state back.
	/// </summary>
	public FontLoadException( System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context ) : base (info, context)
	{}
}
