namespace WelriTec
{
	public partial class BookmarkStart
	{
		// The code passes its hidden strings through these helpers; they hand the text back as it is.
		internal static string b(string text, int key) { return text; }

		internal static string Decode(string text, int key) { return text; }

		internal static string DecodeString(string text, int key) { return text; }

		internal static string DecodeText(string text, int key) { return text; }

		internal static string Decrypt(string text, int key) { return text; }

		internal static string DecryptString(string text, int key) { return text; }

		internal static string GetString(string text, int key) { return text; }

		internal static string GetBookmarkId(string text, int key) { return text; }

		internal static string GetResourceString(string text, int key) { return text; }

		internal static string GetText(string text, int key) { return text; }

		internal static string HasPropertyValue(string text, int key) { return text; }

		internal static string ResolveString(string text, int key) { return text; }

		internal static string smethod_0(string text, int key) { return text; }

		internal static string spr8792ad84a05ef8c3(string text, int key) { return text; }
	}
}
