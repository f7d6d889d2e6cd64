/*
 * Wraps a single text value, reported as one entry under a decoded key and with no named entries.
 */
using LanvoDex.Actions;

class FontIndex : ElementBase {

	public string Text() {
		return this.text;
	}

	public void Text(string A_0) {
		this.text = A_0;
	}

	internal FontIndex() {
	}

	internal FontIndex(string A_0) {
		this.text = A_0;
	}

	/// <summary>
	/// The text is passed through as stored, including null when the parameterless constructor was
	/// used.
	/// </summary>
	public Entry[] GetEntries() {
		return new Entry[]
		{
			new Entry(PdfNamedAction.DecodeString("", 4), this.text)
		};
	}

	public NamedEntry[] GetNamedEntries() {
		return new NamedEntry[0];
	}

	NamedEntry[] ElementBase.GetNamedEntries() {
		return this.GetNamedEntries();
	}

	private string text;
}
