/// <summary>
/// Derives from IntListException and forwards its message or serialization data to the base
/// constructors.
/// </summary>
internal class IntListStateException : IntListException
{
	public IntListStateException()
	{
	}

	public IntListStateException(string A_0)
		: base(A_0)
	{
	}

	protected IntListStateException(System.Runtime.Serialization.SerializationInfo A_0, System.Runtime.Serialization.StreamingContext A_1)
		: base(A_0, A_1)
	{
	}
}
