/// <summary>
/// Abstract base exposing FormatPart, which returns a StringBuilder's text for a handler.
/// </summary>
internal abstract class PartFormatter {
	public string FormatPart(ITokenHandler handler) {
		System.Text.StringBuilder builder = new System.Text.StringBuilder();
		return builder.ToString();
	}

	protected PartFormatter() {
	}
}
