/// <summary>
/// Pairs a string key with an INumericEvaluator payload; both are set by the constructor and can be
/// reassigned later.
/// </summary>
internal class NamedEntry
{
	private string key;

	private INumericEvaluator payload;

	public NamedEntry(string key, INumericEvaluator payload)
	{
		this.Key = key;
		this.Payload = payload;
	}

	public string Key
	{
		get
		{
			return this.key;
		}
		set
		{
			this.key = value;
		}
	}

	public INumericEvaluator Payload
	{
		get
		{
			return this.payload;
		}
		set
		{
			this.payload = value;
		}
	}
}
