// Hidden-string helper WorkbookLoader calls on its (blanked) literals as "".b(key): returns its text argument unchanged.
internal static class HiddenStringExtensions
{
	internal static string b(this string A_0, int A_1)
	{
		return A_0;
	}
}
