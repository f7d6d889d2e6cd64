/// <summary>
/// Converts ColorValue to and from System.Drawing.Color through packed ARGB integers, giving
/// Color.Empty whenever abhl() returns true.
/// </summary>
internal class ColorConverter {
	
	private ColorConverter() {
	}
	
	internal static System.Drawing.Color ToColor(ColorValue value) {
		if (!value.abhl()) {
			return System.Drawing.Color.FromArgb(value.abhq());
		}
		return System.Drawing.Color.Empty;
	}
	
	internal static ColorValue FromColor(System.Drawing.Color value) {
		return new ColorValue(value.ToArgb());
	}
}
