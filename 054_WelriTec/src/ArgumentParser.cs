/// <summary>
/// Parses one argument text into either a name or a value. Text holding a marker substring yields a
/// name from a regex capture; other text yields a value from plain or double-quoted input. A null
/// text leaves both unset and HasName false.
/// </summary>
internal class ArgumentParser {
	private bool hasName;

	private string name;

	private string value;

	private System.Text.RegularExpressions.Regex namePattern;

	[System.Runtime.CompilerServices.SpecialName]
	internal string Name() {
		return name;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal string Value() {
		return value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetValue(string newValue) {
		value = newValue;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool HasName() {
		return hasName;
	}

	[System.Runtime.CompilerServices.SpecialName]
	private System.Text.RegularExpressions.Regex NamePattern() {
		// The regex is built on first use and then reused for this instance.
		if (namePattern == null) {
			namePattern = new System.Text.RegularExpressions.Regex(WelriTec.BookmarkStart.b("", 14));
		}
		return namePattern;
	}

	internal ArgumentParser(string text) {
		if (text == null) {
			return;
		}
		if (text.IndexOf(WelriTec.BookmarkStart.b("", 0)) != -1) {
			System.Text.RegularExpressions.Match match = NamePattern().Match(text);
			// Groups.Count comes from the pattern's groups, not from whether the match succeeded,
			// so this test depends on the pattern alone.
			if (match.Groups.Count > 1) {
				name = match.Groups[1].Value;
				hasName = true;
			}
			return;
		}
		// With no quote the trimmed text is the value. Exactly two quotes (three parts) give the
		// text between them, so a "b c" d gives b c. Any other quote count gives an empty value.
		string[] array = text.Split('"');
		if (array.Length == 1) {
			value = text.Trim();
		} else if (array.Length == 3) {
			value = array[1];
		} else {
			value = string.Empty;
		}
	}
}
