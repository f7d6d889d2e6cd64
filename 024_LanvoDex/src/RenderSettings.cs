/// <summary>
/// Holds a DPI defaulting to 150, an enabled flag, and two LineStyle buffers created on first
/// access, so their getters never return null.
/// </summary>
internal class RenderSettings {
	
	private int dpi = 150;
	private LineStyle primaryBuffer;
	private LineStyle secondaryBuffer;
	private bool isEnabled;
	
	internal int GetDpi() {
		return dpi;
	}
	
	internal void SetDpi(int value) {
		// Values outside 0 to 500 are ignored, so SetDpi(600) keeps the previous DPI.
		if (value >= 0 && value <= 500) {
			dpi = value;
		}
	}
	
	internal LineStyle GetSecondaryBuffer() {
		if (secondaryBuffer == null) {
			secondaryBuffer = new LineStyle();
		}
		return secondaryBuffer;
	}
	
	internal LineStyle GetPrimaryBuffer() {
		if (primaryBuffer == null) {
			primaryBuffer = new LineStyle();
		}
		return primaryBuffer;
	}
	
	internal bool GetIsEnabled() {
		return isEnabled;
	}
	
	internal void SetIsEnabled(bool value) {
		isEnabled = value;
	}
}
