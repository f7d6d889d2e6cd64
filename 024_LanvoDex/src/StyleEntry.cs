/// <summary>
/// Mutable holder pairing an integer level with a string label, without any validation.
/// </summary>
internal class StyleEntry {
	
	private int level;
	private string label;
	
	internal int GetLevel() {
		return level;
	}
	
	internal void SetLevel(int value) {
		level = value;
	}
	
	internal string GetLabel() {
		return label;
	}
	
	internal void SetLabel(string value) {
		label = value;
	}
}
