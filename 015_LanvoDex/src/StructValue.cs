/// <summary>
/// Represents a single identifier.
/// </summary>
internal partial class StructValue<T> : CssExpression where T : struct
{
	private T value;

	/// <summary>
	/// Creates a new CSS identifier.
	/// </summary>
	/// <param name="token">The keyword token.</param>
	/// <param name="keyword">The keyword value.</param>
	internal StructValue(Token token, T keyword) : base(token)
	{
		value = keyword;
	}

	public T GetValue()
	{
		return value;
	}

	protected override string BuildText()
	{
		IEnumConverter<T> metadata = CssConverterRegistry.GetConverter<T>();
		if (metadata != null)
		{
			return metadata.GetValue(GetValue());
		}
		return GetValue().ToString();
	}
}
