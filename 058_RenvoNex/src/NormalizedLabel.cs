/// <summary>
/// Stores a named parameter whose text is passed through ValueEscaper.Unquote once and returned
/// unchanged.
/// </summary>
internal class NormalizedLabel : ParameterBase {
	
	private string value;
	
	public NormalizedLabel(string name, string text) : base(name) {
		this.value = ValueEscaper.Unquote(text);
	}
	
	protected internal override string GetValue() {
		return this.value;
	}
}
