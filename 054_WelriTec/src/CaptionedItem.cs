/// <summary>
/// Adds to FormattedText a caption string, stored as given and null until set.
/// </summary>
internal class CaptionedItem : FormattedText {
	private string caption;

	internal string Caption {
		get {
			return caption;
		}
		set {
			caption = value;
		}
	}

	public CaptionedItem() {
	}
}
