// Joined from src/NumberFormatter.cs (out of the build, a struct copy of the class): the member its callers use, on the built partial class NumberFormatter.
internal partial class NumberFormatter
{
	internal static string FormatWithContext(FormatContext context, object value, string format) {
		if (format == "") {
			format = null;
		}
		StyledText text = context.ResolveByName(format, value, false);
		return text.PadToWidth(0, true);
	}
}
