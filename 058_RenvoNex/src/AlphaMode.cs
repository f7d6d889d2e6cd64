/// <summary>
/// Holds the TRANSP calendar property's value as a plain string, with shared Opaque and Transparent
/// instances; SetValue and GetValue let the base class store and read that text unchanged.
/// </summary>
internal class AlphaMode : CalendarProperty {
	
	public static readonly AlphaMode Opaque = new AlphaMode("OPAQUE");
	public static readonly AlphaMode Transparent = new AlphaMode("TRANSPARENT");
	
	private string value;
	
	public AlphaMode() : base("TRANSP") {
	}
	
	public AlphaMode(string t) : base("TRANSP") {
		this.value = t;
	}
	
	public AlphaMode(ParameterList decoder, string t) : base("TRANSP", decoder) {
		this.value = t;
	}
	
	protected internal override void SetValue(string t) {
		this.value = t;
	}

	protected internal override string GetValue() {
		return this.value;
	}
}
