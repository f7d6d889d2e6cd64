/// <summary>
/// Static text helpers. Quote wraps a value in double quotes, and null gives an empty pair. Unquote
/// strips one pair only when both ends are quotes. Escape handles the backslash first, so
/// backslashes it adds are not doubled again.
/// </summary>
internal class ValueEscaper {
	private ValueEscaper() {
		//Prevent Instantiation.
	}

	public static string Quote(object value) {
		return value != null ? string.Format("\"{0}\"", value) : "\"\"";
	}

	public static string Unquote(string value) {
		if (value != null && value.Length > 1)
			if (value[0] == '\"' && value[value.Length - 1] == '\"')
				return value.Substring(1, value.Length - 2);
		return value;
	}

	public static string Escape(string text) {
		return text.Replace("\\", @"\\")
			.Replace(";", @"\;")
			.Replace(",", @"\,")
			.Replace("\n", @"\n")
			.Replace("\"", @"\""");
	}

	/// <summary>
	/// One pass, so an escaped backslash followed by n stays a backslash and an n.
	/// </summary>
	public static string Unescape(string text) {
		// Both \n and \N become a newline. Any other listed character just loses its backslash, so
		// \; becomes ;.
		return System.Text.RegularExpressions.Regex.Replace(text, @"\\([\\;,""nN])",
			m => (m.Groups[1].Value == "n" || m.Groups[1].Value == "N") ? "\n" : m.Groups[1].Value);
	}

	public const string NewLine = "\r\n";

	public static string ToText(object value) {
		return value != null ? value.ToString() : "";
	}
}
